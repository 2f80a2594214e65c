/*
 * Runs an AI opponent for wave-defense play that, on top of the inherited scan-and-command loop,
 * spawns timed waves of enemy squads until a wave count is reached and then starts a victory
 * countdown. Start scales wave timing and tier chances from LevelData, picks the faction's tier
 * prefab lists, places five spawn points over the map and creates one pooled jump hole per point.
 * When the wave timer runs out, Update's call to SpawnWave reshuffles closed spawn points, picks a
 * squad count by wave band, raises tier chances and starts one SpawnEnemies coroutine per squad.
 * Each squad's prefab and size come from DrawAnEnemyAndAmount, and each unit appears at a point
 * from RandomSpawnPosition, which opens that point's jump hole or keeps it open. The wave number
 * lives in GameController's local player data and is written to the save record with the wave
 * settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Customized wave version of EnemyAIController. Handles spawns
/// </summary>
public class EnemyWaveAIController : EnemyAIController
{

    /// <summary>
    /// Set in Awake to the most recently woken instance, so only one of these controllers is
    /// expected per scene.
    /// </summary>
    public static EnemyWaveAIController instance;

    /// <summary>
    /// Wave count after which no more waves spawn and the victory countdown starts; SpawnWave
    /// compares it with the current wave number.
    /// </summary>
    public int waveAmount;
    /// <summary>
    /// Seconds between waves. Start shortens it once by difficulty on a fresh game, and SpawnWave
    /// shortens it further after wave 40, never below 6 seconds.
    /// </summary>
    public float timeBetweenWaves;
    
    /// <summary>
    /// In this class difficulty and endlessMode are only copied into the save record; no spawning
    /// logic reads them here.
    /// </summary>
    public int difficulty;
    public bool endlessMode;
    /// <summary>
    /// Latches to true once the final wave count is reached, so SpawnWave starts the victory
    /// countdown a single time instead of every frame.
    /// </summary>
    public bool lastWave;

    // AMOUNTS OF SQUADS SPAWNED PER WAVE
    public int amountSquadsWaveGroup1;
    /// <summary>
    /// The five squad-count fields are picked by SetSpawnAmount in bands of ten waves: waves 0 to
    /// 10 use group 1, 11 to 20 group 2, and so on, with every wave above 40 using group 5.
    /// </summary>
    public int amountSquadsWaveGroup2;
    public int amountSquadsWaveGroup3;
    public int amountSquadsWaveGroup4;
    public int amountSquadsWaveGroup5;

    // AMOUNTS OF ENEMIES PER TIER
    public int amountEnemiesTier1;
    /// <summary>
    /// Each tier has a base unit count per squad and a variation; DrawAmountOfEnemies draws
    /// uniformly between base minus variation and base plus variation and never returns less than
    /// 1.
    /// </summary>
    public int amountEnemiesTier1Variation;
    public int amountEnemiesTier2;
    public int amountEnemiesTier2Variation;
    public int amountEnemiesTier3;
    public int amountEnemiesTier3Variation;
    public int amountEnemiesTier4;
    public int amountEnemiesTier4Variation;
    public int amountEnemiesTier5;
    public int amountEnemiesTier5Variation;
    public int amountEnemiesTier6;
    public int amountEnemiesTier6Variation;

    // TIER CHANCES
    public float tier1Chance;
    public float tier2Chance;
    public float tier3Chance;
    public float tier4Chance;
    public float tier5Chance;
    public float tier6Chance;

    /// <summary>
    /// Tier chances are percentages compared against a roll of 0 to 100. These per-wave amounts are
    /// added to the matching tier chance once for every wave spawned, so chances climb steadily
    /// over a game.
    /// </summary>
    public float tier1PerWaveAddChance;
    public float tier2PerWaveAddChance;
    public float tier3PerWaveAddChance;
    public float tier4PerWaveAddChance;
    public float tier5PerWaveAddChance;
    public float tier6PerWaveAddChance;

    // SPECIAL WAVE LIMITS FOR SPECIAL UNITS
    public int waveLimitSpawnCarriers;
    /// <summary>
    /// Tier 3 only spawns after the carrier wave limit, tier 4 after the destroyer limit, and both
    /// tiers 5 and 6 after the mothership limit; the current wave must be strictly greater than the
    /// limit.
    /// </summary>
    public int waveLimitSpawnDestroyers;
    public int waveLimitSpawnMotherShips;

    // SPAWN JUMPHOLE STATES ************
    public JumpHoleState spawn1JumpHoleState;
    /// <summary>
    /// Open means the matching pooled jump hole has been placed and activated by
    /// RandomSpawnPosition; ShuffleSpawns only moves spawn points whose state is Closed.
    /// </summary>
    public JumpHoleState spawn2JumpHoleState;
    public JumpHoleState spawn3JumpHoleState;
    public JumpHoleState spawn4JumpHoleState;
    public JumpHoleState spawn5JumpHoleState;

    /// <summary>
    /// Counts down by frame time in SpawnWave; the next wave fires once it reaches zero or below,
    /// and it is then reset to timeBetweenWaves.
    /// </summary>
    private float waveTimer;
    /// <summary>
    /// Extra seconds each SpawnEnemies coroutine waits after spawning a unit, on top of the fixed
    /// one-second wait before it.
    /// </summary>
    private float spawnBuffer;

    /// <summary>
    /// Seconds a jump hole is kept open after its latest use; every pick of a spawn point pushes
    /// that hole's close time to now plus this value.
    /// </summary>
    private float holeOpenTimer;

    /// <summary>
    /// Shared result slot for RandomSpawnPosition; it holds whichever spawn point was picked last.
    /// </summary>
    private Transform spawnPosition;
    /// <summary>
    /// Child transforms of the AI controller's wave spawn container, found by name in Start. They
    /// are moved around the map by the shuffle methods and act as parents for open jump holes.
    /// </summary>
    private Transform spawnPosition1;
    private Transform spawnPosition2;
    private Transform spawnPosition3;
    private Transform spawnPosition4;
    private Transform spawnPosition5;


    /// <summary>
    /// One pooled jump hole instance per spawn point, created inactive in SetUpSpawnJumpHoles and
    /// reused rather than recreated for every wave.
    /// </summary>
    private GameObject spawn1JumpHole;
    private GameObject spawn2JumpHole;
    private GameObject spawn3JumpHole;
    private GameObject spawn4JumpHole;
    private GameObject spawn5JumpHole;

    // LISTS OF ENEMY TIER ITEMS TO SPAWN
    private List<GameObject> enemyTier1;
    /// <summary>
    /// References to the faction's tier prefab lists on the AI controller, assigned by one of the
    /// SetEnemyAs methods in Start; the lists are shared, not copied.
    /// </summary>
    private List<GameObject> enemyTier2;
    private List<GameObject> enemyTier3;
    private List<GameObject> enemyTier4;
    private List<GameObject> enemyTier5;
    private List<GameObject> enemyTier6;

    // HOW MANY TO SPAWN OF UNIT
    private int amountToSpawn;
    /// <summary>
    /// Squad size written as a side effect by DrawAnEnemyAndAmount and read by SpawnWave straight
    /// after each draw.
    /// </summary>
    private int unitCount;
    // HOW MANY TO SPAWN OF UNIT TIERS
    private int amountToSpawnTier1;
    private int amountToSpawnTier2;
    private int amountToSpawnTier3;
    private int amountToSpawnTier4;
    private int amountToSpawnTier5;

    /// <summary>
    /// Tracks whether a spawn point's jump hole is currently placed and active.
    /// </summary>
    public enum JumpHoleState
    {
        Closed, Open
    }

    /// <summary>
    /// Length of the victory countdown in seconds; EndTimerToVictory truncates it to whole seconds
    /// and ticks once per second.
    /// </summary>
    public float endTimeToVictory = 60f;
    /// <summary>
    /// Seconds left on the victory countdown, updated every tick so SaveFunction can store it;
    /// stays 0 before the countdown starts.
    /// </summary>
    private float savedEndTimeToVictory;

    /// <summary>
    /// Replaces the base Awake: registers the static instance and looks up the Battlestation object
    /// by name, which MakeRandomMove and ChargeWithMaxForce use as their anchor and skip when it is
    /// missing.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        battlestation = GameObject.Find("Battlestation");
    }

    public override void Start()
    {
        // The base Start runs first, before any of the wave setup below.
        base.Start();

        if (LevelData.instance != null)
        {
            // A loaded game is skipped here because timeBetweenWaves is restored from the save
            // with the reduction already in it; applying it again would shorten the interval
            // twice.
            if (!LevelMaster.instance.gameWasLoaded)
            {
                // Shortens the interval by a fraction of itself: with 30 seconds, an amplifier of
                // 2 and a percentage of 0.1, the result is 30 - 2 × 0.1 × 30 = 24 seconds.
                timeBetweenWaves = timeBetweenWaves - LevelData.instance.difficultyAmplifier * LevelData.instance.waveTimeMinusPercentageFloat * timeBetweenWaves;
            }
            
        }

        // The timer starts full, so the first wave arrives one whole interval after the level
        // begins.
        waveTimer = timeBetweenWaves;

        // ADD CHANCE TO SPAWN TIERS BASED ON DIFFICULTY!! ********

        if (LevelData.instance != null)
        {
            // Each tier chance grows in proportion to itself: a chance of 20 with a bonus of 0.1
            // and an amplifier of 2 becomes 20 + 20 × 0.1 × 2 = 24. Tiers with a chance of 0 stay
            // at 0.
            tier1Chance = tier1Chance + tier1Chance * LevelData.instance.allWaveAITiersChanceBonus * LevelData.instance.difficultyAmplifier;
            tier2Chance = tier2Chance + tier2Chance * LevelData.instance.allWaveAITiersChanceBonus * LevelData.instance.difficultyAmplifier;
            tier3Chance = tier3Chance + tier3Chance * LevelData.instance.allWaveAITiersChanceBonus * LevelData.instance.difficultyAmplifier;
            tier4Chance = tier4Chance + tier4Chance * LevelData.instance.allWaveAITiersChanceBonus * LevelData.instance.difficultyAmplifier;
            tier5Chance = tier5Chance + tier5Chance * LevelData.instance.allWaveAITiersChanceBonus * LevelData.instance.difficultyAmplifier;
            tier6Chance = tier6Chance + tier6Chance * LevelData.instance.allWaveAITiersChanceBonus * LevelData.instance.difficultyAmplifier;
        }

        spawnBuffer = 3.0f;
        holeOpenTimer = 5.0f;

        lastWave = false;

        // These lookups must run before ShuffleAllSpawnPositions and RandomSpawnPosition, which
        // move and read these transforms.
        spawnPosition1 = AIController.instance.waveSpawnPositions.transform.Find("SpawnPosition1");
        spawnPosition2 = AIController.instance.waveSpawnPositions.transform.Find("SpawnPosition2");
        spawnPosition3 = AIController.instance.waveSpawnPositions.transform.Find("SpawnPosition3");
        spawnPosition4 = AIController.instance.waveSpawnPositions.transform.Find("SpawnPosition4");
        spawnPosition5 = AIController.instance.waveSpawnPositions.transform.Find("SpawnPosition5");

        ShuffleAllSpawnPositions();
        // Holes are created after the spawn points are placed; they stay inactive until
        // RandomSpawnPosition moves one to its point and opens it.
        SetUpSpawnJumpHoles();

        // All five points start Closed, so the first ShuffleSpawns in SpawnWave is free to move
        // every one of them.
        spawn1JumpHoleState = JumpHoleState.Closed;
        spawn2JumpHoleState = JumpHoleState.Closed;
        spawn3JumpHoleState = JumpHoleState.Closed;
        spawn4JumpHoleState = JumpHoleState.Closed;
        spawn5JumpHoleState = JumpHoleState.Closed;

        // Shows the stored wave number right away, which on a loaded game is the saved wave
        // instead of zero.
        GameController.instance.waveText.text = GameController.instance.localPlayerData.currentWave.ToString();

        // SET ENEMY FACTION
        if (LevelData.instance != null)
        {
            // Picks which faction's tier prefab lists the waves draw from, using the same faction
            // that GetAndSetFactionUnitLists assigns to this controller.
            if (LevelData.instance.factionToPlay == GameController.Faction.Schillae)
            {
                SetEnemyAsSchillae();
            }
            else if (LevelData.instance.factionToPlay == GameController.Faction.Trolgar)
            {
                SetEnemyAsTrolgar();
            }
            else if (LevelData.instance.factionToPlay == GameController.Faction.Celestial)
            {
                SetEnemyAsCelestial();
            }
            else if (LevelData.instance.factionToPlay == GameController.Faction.Wanderer)
            {
                SetEnemyAsWanderer();
            }
            else if (LevelData.instance.factionToPlay == GameController.Faction.Unknown)
            {
                SetEnemyAsUnknown();
            }

        }
        else
        {
            // Without LevelData the waves fall back to Trolgar prefabs, matching the default
            // faction in GetAndSetFactionUnitLists.
            SetEnemyAsTrolgar();
        }

    }


    private void Update()
    {

        // Strategy runs only every scanTime seconds, and the order matters: unit lists and capture
        // point data are refreshed and the target point is chosen before PlanAndExecuteCommand
        // acts on them.
        if (Time.time > nextScan)
        {
            AnalyzeAllCapturePoints();
            FindAndSetAvailableUnits();
            targetCapturePointInfo = GetHumanOwnedCapturePoint();
            AnalyzeAllFactionBases();
            StateCheckAndSetUnits();
            PlanAndExecuteCommand();

            // Upgrades are only tried once more than 50 upgrade points have built up.
            if (upgradePoints > 50)
            {
                UpgradeItem();
            }

            nextScan = Time.time + scanTime;
        }

        // Wave timing runs every frame, outside the scan interval, so the wave timer counts real
        // frame time.
        SpawnWave();
       

        // Separately from the scan, a spawned attack is forced every
        // periodicalForcedAttackDrawTime seconds.
        if (Time.time > nextForcedAttackDraw)
        {
            DrawARandomSpawnedAttack();
            nextForcedAttackDraw = Time.time + periodicalForcedAttackDrawTime;
        }

        GenerateResources();

    }

    /// <summary>
    /// Issues four orders in a fixed order on each scan; the later ones can send the same ships
    /// elsewhere, so ChargeWithMaxForce has the final word once the unit cap is reached.
    /// </summary>
    public override void PlanAndExecuteCommand()
    {
        MakeRandomMove();
        ChargeWithGroupWaiting();
        AttackAFactionBaseFromNearbyCapturePoints();
        ChargeWithMaxForce();
    }

    public override void FindAndSetAvailableUnits()
    {
        // Rebuilt from scratch each scan, keeping only non-station ships whose state is Available,
        // so ships already carrying out orders are not reassigned.
        availableUnits.Clear();

        for (int i = 0; i < factionShipsList.Count; i++)
        {
            if (factionShipsList[i].GetComponent<ShipAI>().unitType == ShipAI.UnitType.Station)
            {
                continue;
            }
            if (factionShipsList[i].GetComponent<ShipAI>().shipState == ShipAI.ShipState.Available)
            {
                availableUnits.Add(factionShipsList[i]);
            }
        }

    }

    // POSSIBLE ATTACK TARGET FOR ENEMY PLAYER-OWNED CAPTURE POINT :)
    private CapturePointInfo GetHumanOwnedCapturePoint() 
    {
        // Returns the first player-owned capture point in list order. If there is none, it returns
        // the first point whose nearby faction bases include a ship of another faction, and null
        // if neither exists; callers check for null before using it.
        for (int i = 0; i < capturePointInfoObjects.Count; i++)
        {
            if (capturePointInfoObjects[i].ownedByFaction == GameController.Faction.Player)
            {
                return capturePointInfoObjects[i];
            }
        }

        for (int i = 0; i < capturePointInfoObjects.Count; i++)
        {
            if (capturePointInfoObjects[i].closeToFactionBases.Count > 0)
            {
                for (int j = 0; j < capturePointInfoObjects[i].closeToFactionBases.Count; j++)
                {
                    if (capturePointInfoObjects[i].closeToFactionBases[j].GetComponent<ShipAI>().faction != faction)
                    {
                        return capturePointInfoObjects[i];
                    }
                }
            }
        }

        return null;
    }


    private void MakeRandomMove()
    {
        if (battlestation == null)
        {
            return;
        }

        // Integer Random.Range excludes its upper bound, so this gives 0, 1 or 2.
        int randomMove = UnityEngine.Random.Range(0, 3);
        // Point just in front of the battlestation: its x plus a whole number from -2 to 2, and
        // its y plus 3 or 4.
        Vector3 movePoint = new Vector3(battlestation.transform.position.x + UnityEngine.Random.Range(-2, 3), battlestation.transform.position.y + UnityEngine.Random.Range(3, 5), 0);
        
        //make a random ship unit move to a forward position
        if (randomMove == 0)
        {
            MoveUnitsToPoint(movePoint, availableUnits);
        }
        //make a random ship unit move to a capture point that is not own
        else if (randomMove == 1 && targetCapturePointInfo != null)
        {
            // When the roll is 1 but there is no target point, this branch is skipped and the
            // final else sends the units to the forward point instead.
            MoveUnitsToCapturePoint(targetCapturePointInfo.capturePoint, availableUnits);
        }
        //make a random ship unit attack a random player owned position
        else if (randomMove == 2)
        {
            // This patrol point is in world coordinates (x from -3 to 3, y from 3 to 5), not
            // relative to the battlestation.
            PatrolTarget(availableUnits, new Vector3(UnityEngine.Random.Range(-3, 4), UnityEngine.Random.Range(3, 6), 0), ShipAI.ShipState.ExecutingMoveCommand);
        }
        else
        {
            MoveUnitsToPoint(movePoint, availableUnits);
        }
        
    }

    private void ChargeWithGroupWaiting()
    {
        // Adds up the strength of every faction ship that has arrived at its destination; stations
        // are not filtered out here, so arrived stations count toward the total and are included
        // in the group.
        int unitForceStrength = 0;
        List<GameObject> unitsThatArrived = new List<GameObject>();

        for (int i = 0; i < factionShipsList.Count; i++)
        {
            if (factionShipsList[i].GetComponent<ShipAI>().shipState == ShipAI.ShipState.ArrivedAtDestination)
            {
                unitsThatArrived.Add(factionShipsList[i]);
                unitForceStrength += CalculateForceStrengthFromUnit(factionShipsList[i]);
            }
        }

        // A coin flip between taking the target capture point and charging an enemy base.
        int whatToCharge = UnityEngine.Random.Range(0, 2);

        // The capture point is only charged when the arrived group's strength reaches its required
        // strength; otherwise, or on the other coin result, control falls through to the base
        // check.
        if (whatToCharge == 0 && targetCapturePointInfo != null && unitForceStrength >= targetCapturePointInfo.unitForceStrengthNeeded)
        {
            MoveUnitsToCapturePoint(targetCapturePointInfo.capturePoint, unitsThatArrived);
        }
        else
        {
            for (int i = 0; i < factionBaseInfoObjects.Count; i++)
            {
                // IF NOT INSIDE TEAM ALLIANCES, UNIT WILL CHARGE ON ANOTHER FACTION BASE
                if (factionBaseInfoObjects[i].ownedByFaction != faction && !GameController.instance.AlliancesCheck(faction, factionBaseInfoObjects[i].ownedByFaction))
                {
                    // Unlike the capture point check, the group's strength must be strictly
                    // greater than the base's required strength, and destroyed bases are skipped.
                    // An order is issued for every base that qualifies, in list order.
                    if (unitForceStrength > factionBaseInfoObjects[i].unitForceStrengthNeeded && factionBaseInfoObjects[i].factionBase != null)
                    {
                        MoveUnitsToCapturePoint(factionBaseInfoObjects[i].factionBase, unitsThatArrived);
                    }
                }

            }
        }

    }

    // FOR MAXIMUM SCORE: MAKE SURE THAT THE ENEMY WILL HAVE SHIP UNITS CLOSE TO HIS BASE TO ATTACK THE PLAYER
    private void ChargeWithMaxForce()
    {
        // Does nothing unless the unit cap is reached; then every faction ship, stations included,
        // is ordered to a point just in front of the battlestation.
        if (battlestation == null)
        {
            return;
        }

        Vector3 movePoint = new Vector3(battlestation.transform.position.x + UnityEngine.Random.Range(-2, 3), battlestation.transform.position.y + UnityEngine.Random.Range(3, 5), 0);

        if (MaxShipUnitsReached())
        {
            MoveUnitsToPoint(movePoint, factionShipsList);
        }
    }

    // RANDOM FIGHTER TARGETS FOR ENEMY SPECIAL THREAT ATTACKS
    private GameObject GetRandomTargetUnitFromFaction(GameController.Faction faction)
    {
        // The parameter shadows the controller's own faction field. Returns a random ship from the
        // scanner's list for the given faction, or null when that list is empty or the faction has
        // no branch here; callers receive null as a possible target.
        if (faction == GameController.Faction.Player && GameUnitsScanner.instance.playerShipsList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, GameUnitsScanner.instance.playerShipsList.Count);
            return GameUnitsScanner.instance.playerShipsList[randomIndex];
        }
        else if (faction == GameController.Faction.Schillae && GameUnitsScanner.instance.schillaeShipsList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, GameUnitsScanner.instance.schillaeShipsList.Count);
            return GameUnitsScanner.instance.schillaeShipsList[randomIndex];
        }
        else if (faction == GameController.Faction.Trolgar && GameUnitsScanner.instance.trolgarShipsList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, GameUnitsScanner.instance.trolgarShipsList.Count);
            return GameUnitsScanner.instance.trolgarShipsList[randomIndex];
        }
        else if (faction == GameController.Faction.Celestial && GameUnitsScanner.instance.celestialShipsList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, GameUnitsScanner.instance.celestialShipsList.Count);
            return GameUnitsScanner.instance.celestialShipsList[randomIndex];
        }
        else if (faction == GameController.Faction.Wanderer && GameUnitsScanner.instance.wandererShipsList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, GameUnitsScanner.instance.wandererShipsList.Count);
            return GameUnitsScanner.instance.wandererShipsList[randomIndex];
        }
        else if (faction == GameController.Faction.Unknown && GameUnitsScanner.instance.unknownShipsList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, GameUnitsScanner.instance.unknownShipsList.Count);
            return GameUnitsScanner.instance.unknownShipsList[randomIndex];
        }
        else if (faction == GameController.Faction.Guardian && GameUnitsScanner.instance.guardianShipsList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, GameUnitsScanner.instance.guardianShipsList.Count);
            return GameUnitsScanner.instance.guardianShipsList[randomIndex];
        }
        else
        {
            return null;
        }
    }

    // SpawnWave is called from Update in this class
    // TIMED WAVE SPAWNING
    // WAVES COME FASTER TOWARDS THE END
    private void SpawnWave()
    {

        // Counts down every frame even between waves, so the timer reaches zero one interval after
        // the last reset.
        waveTimer -= Time.deltaTime;

        // The wave number is read before it is incremented below, so with waveAmount 20 waves
        // numbered 0 to 19 spawn and the twentieth reset lands on 20.
        if (waveTimer <= 0 && GameController.instance.localPlayerData.currentWave < waveAmount && !lastWave)
        {

            // Spawn points move before the squads are started, so each wave can come from new
            // places while open jump holes stay where they are.
            ShuffleSpawns();
            // The squad count is picked from the current wave's band before the counter goes up.
            SetSpawnAmount();
            // Chances rise by one wave's increment every wave, whether or not the unit cap lets
            // anything spawn.
            AddChanceToTiers(1);

            // The cap is checked only here, before the coroutines start; units they spawn over the
            // following seconds are not checked against it.
            if (!MaxShipUnitsReached())
            {
                for (int i = 0; i < amountToSpawn; i++)
                {
                    // DrawAnEnemyAndAmount is evaluated first and sets unitCount as a side effect;
                    // C# evaluates arguments left to right, so the unitCount passed is the size
                    // drawn for this prefab.
                    StartCoroutine(SpawnEnemies(DrawAnEnemyAndAmount(), unitCount));
                }
            }

            waveTimer = timeBetweenWaves;
            GameController.instance.localPlayerData.currentWave += 1;
            GameController.instance.waveText.text = GameController.instance.localPlayerData.currentWave.ToString();

            // After wave 40 each wave shortens the interval by a quarter second: from 10 seconds
            // it takes 16 more waves to reach the 6-second floor.
            if (GameController.instance.localPlayerData.currentWave > 40)
            {
                timeBetweenWaves -= 0.25f;

                if (timeBetweenWaves < 6.0f)
                {
                    timeBetweenWaves = 6.0f;
                }
            }
        }
        else if (GameController.instance.localPlayerData.currentWave >= waveAmount && !lastWave)
        {
            // Starts the victory countdown from zero elapsed seconds; setting lastWave right after
            // keeps this branch from running again on later frames.
            StartEndTimerToVictory(0f);
            lastWave = true;
        }

    }
    // check if max aiShipUnit limit is reached
    private bool MaxShipUnitsReached()
    {
        // Counts every faction ship that is not a station and reports true once the count reaches
        // aiShipUnitLimit. For example, with a limit of 30 and 30 non-station ships it returns
        // true.
        int totalCount = 0;

        for (int i = 0; i < factionShipsList.Count; i++)
        {
            if (factionShipsList[i].GetComponent<ShipAI>().unitType != ShipAI.UnitType.Station)
            {
                totalCount++;
            }
        }

        if (totalCount >= aiShipUnitLimit)
        {
            return true;
        }
        return false;
    }

    // SpawnEnemies delay and spawn. Called by SpawnWave
    // KEEP THIS HERE IN PURPOSE so that childs from enemyaicontrrols can be changed
    private IEnumerator SpawnEnemies(GameObject go, int amountToSpawn)
    {
        // The parameter shadows the field of the same name and is the squad size. Each unit takes
        // one second of wait plus spawnBuffer, so with the default 3-second buffer a squad of 5
        // takes 20 seconds.
        for (int i = 0; i < amountToSpawn; i++)
        {
            // The spawn point is chosen before the wait so its jump hole opens one second before
            // the unit appears; the position is a Vector3 value, so shuffling the spawn transform
            // later does not move it.
            Vector3 spawnAtPosition = RandomSpawnPosition().position;
            yield return new WaitForSeconds(1.0f);
            // Units appear rotated 180 degrees about z.
            GameObject unit = Instantiate(go, spawnAtPosition, Quaternion.Euler(0, 0, 180));
            unit.GetComponentInChildren<ShipUnit>().doLaunchAnimation = true;
            // Marked Available so the next scan's FindAndSetAvailableUnits can hand out orders to
            // the new unit.
            unit.GetComponent<ShipAI>().shipState = ShipAI.ShipState.Available;
            //set random player fighter target
            if (unit.tag == "Fighter")
            {
                // Fighters are sent at a random player ship with a forced attack; if the player
                // has no ships, the target is null.
                unit.GetComponent<ShipAI>().targetShip = GetRandomTargetUnitFromFaction(GameController.Faction.Player);
                unit.GetComponent<ShipAI>().forcedAttackOnTarget = true;
            }
            yield return new WaitForSeconds(spawnBuffer);
        }
    }


    // JUMPHOLE SYSTEM +++++ JUMPHOLE SYSTEM ++++++
    // SPAWN RELATED ****
    private void SetUpSpawnJumpHoles()
    {
        // Creates five instances of the same jump hole prefab, one per spawn point, marks them
        // pooled and deactivates them so they stay hidden until RandomSpawnPosition opens one.
        spawn1JumpHole = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
        spawn1JumpHole.GetComponent<JumpInScript>().spawnPoint = JumpInScript.SpawnPoint.Spawn1;
        spawn1JumpHole.GetComponent<JumpInScript>().pooled = true;
        spawn1JumpHole.SetActive(false);

        spawn2JumpHole = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
        spawn2JumpHole.GetComponent<JumpInScript>().spawnPoint = JumpInScript.SpawnPoint.Spawn2;
        spawn2JumpHole.GetComponent<JumpInScript>().pooled = true;
        spawn2JumpHole.SetActive(false);

        spawn3JumpHole = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
        spawn3JumpHole.GetComponent<JumpInScript>().spawnPoint = JumpInScript.SpawnPoint.Spawn3;
        spawn3JumpHole.GetComponent<JumpInScript>().pooled = true;
        spawn3JumpHole.SetActive(false);

        spawn4JumpHole = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
        spawn4JumpHole.GetComponent<JumpInScript>().spawnPoint = JumpInScript.SpawnPoint.Spawn4;
        spawn4JumpHole.GetComponent<JumpInScript>().pooled = true;
        spawn4JumpHole.SetActive(false);

        spawn5JumpHole = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
        spawn5JumpHole.GetComponent<JumpInScript>().spawnPoint = JumpInScript.SpawnPoint.Spawn5;
        spawn5JumpHole.GetComponent<JumpInScript>().pooled = true;
        spawn5JumpHole.SetActive(false);
    }

    private Transform RandomSpawnPosition()
    {
        // Picks one of the five spawn points uniformly, since integer Random.Range gives 0 to 4.
        int chance = UnityEngine.Random.Range(0, 5);

        if (chance == 0)
        {
            // A hole that is already open is reused in place and only has its close time pushed
            // out by holeOpenTimer.
            if (spawn1JumpHoleState == JumpHoleState.Open)
            {
                spawnPosition = spawnPosition1;
                spawn1JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
            }
            else if (spawn1JumpHoleState == JumpHoleState.Closed)
            {
                // A closed hole is marked Open, given this faction, moved onto the spawn point,
                // parented to it, activated and then opened.
                spawn1JumpHoleState = JumpHoleState.Open;
                spawnPosition = spawnPosition1;
                spawn1JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
                spawn1JumpHole.GetComponent<JumpInScript>().faction = faction;
                spawn1JumpHole.transform.position = spawnPosition1.position;
                // Parenting keeps the hole on its point; it is also why ShuffleSpawns never moves
                // a point whose hole is open, since the hole would move with it.
                spawn1JumpHole.transform.parent = spawnPosition1;
                spawn1JumpHole.SetActive(true);
                spawn1JumpHole.GetComponent<JumpInScript>().OpenHole();
            }
        }
        else if (chance == 1)
        {
            if (spawn2JumpHoleState == JumpHoleState.Open)
            {
                spawnPosition = spawnPosition2;
                spawn2JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
            }
            else if (spawn2JumpHoleState == JumpHoleState.Closed)
            {
                spawn2JumpHoleState = JumpHoleState.Open;
                spawnPosition = spawnPosition2;
                spawn2JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
                spawn2JumpHole.GetComponent<JumpInScript>().faction = faction;
                spawn2JumpHole.transform.position = spawnPosition2.position;
                spawn2JumpHole.transform.parent = spawnPosition2;
                spawn2JumpHole.SetActive(true);
                spawn2JumpHole.GetComponent<JumpInScript>().OpenHole();
            }
        }
        else if (chance == 2)
        {
            if (spawn3JumpHoleState == JumpHoleState.Open)
            {
                spawnPosition = spawnPosition3;
                spawn3JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
            }
            else if (spawn3JumpHoleState == JumpHoleState.Closed)
            {
                spawn3JumpHoleState = JumpHoleState.Open;
                spawnPosition = spawnPosition3;
                spawn3JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
                spawn3JumpHole.GetComponent<JumpInScript>().faction = faction;
                spawn3JumpHole.transform.position = spawnPosition3.position;
                spawn3JumpHole.transform.parent = spawnPosition3;
                spawn3JumpHole.SetActive(true);
                spawn3JumpHole.GetComponent<JumpInScript>().OpenHole();
            }
        }
        else if (chance == 3)
        {
            if (spawn4JumpHoleState == JumpHoleState.Open)
            {
                spawnPosition = spawnPosition4;
                spawn4JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
            }
            else if (spawn4JumpHoleState == JumpHoleState.Closed)
            {
                spawn4JumpHoleState = JumpHoleState.Open;
                spawnPosition = spawnPosition4;
                spawn4JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
                spawn4JumpHole.GetComponent<JumpInScript>().faction = faction;
                spawn4JumpHole.transform.position = spawnPosition4.position;
                spawn4JumpHole.transform.parent = spawnPosition4;
                spawn4JumpHole.SetActive(true);
                spawn4JumpHole.GetComponent<JumpInScript>().OpenHole();
            }
        }
        else if (chance == 4)
        {
            if (spawn5JumpHoleState == JumpHoleState.Open)
            {
                spawnPosition = spawnPosition5;
                spawn5JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
            }
            else if (spawn5JumpHoleState == JumpHoleState.Closed)
            {
                spawn5JumpHoleState = JumpHoleState.Open;
                spawnPosition = spawnPosition5;
                spawn5JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
                spawn5JumpHole.GetComponent<JumpInScript>().faction = faction;
                spawn5JumpHole.transform.position = spawnPosition5.position;
                spawn5JumpHole.transform.parent = spawnPosition5;
                spawn5JumpHole.SetActive(true);
                spawn5JumpHole.GetComponent<JumpInScript>().OpenHole();
            }
        }
        else
        {
            if (spawn1JumpHoleState == JumpHoleState.Open)
            {
                spawnPosition = spawnPosition1;
                spawn1JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
            }
            else if (spawn1JumpHoleState == JumpHoleState.Closed)
            {
                spawn1JumpHoleState = JumpHoleState.Open;
                spawnPosition = spawnPosition1;
                spawn1JumpHole.GetComponent<JumpInScript>().closeJumpHoleTimer = Time.time + holeOpenTimer;
                spawn1JumpHole.GetComponent<JumpInScript>().faction = faction;
                spawn1JumpHole.SetActive(true);
                spawn1JumpHole.transform.position = spawnPosition1.position;
                spawn1JumpHole.transform.parent = spawnPosition1;
                spawn1JumpHole.GetComponent<JumpInScript>().OpenHole();
            }
        }

        // Returns the shared field, which now holds the point chosen in this call.
        return spawnPosition;
    }


    // SHUFFLE SPAWNS
    private void ShuffleSpawns()
    {
        // If every hole is closed, all five points are moved; otherwise only points with closed
        // holes are moved, because a moved point would carry its open, parented hole along with
        // it.
        if (spawn1JumpHoleState == JumpHoleState.Closed && spawn2JumpHoleState == JumpHoleState.Closed &&
            spawn3JumpHoleState == JumpHoleState.Closed && spawn4JumpHoleState == JumpHoleState.Closed && spawn5JumpHoleState == JumpHoleState.Closed)
        {
            ShuffleAllSpawnPositions();
        }
        else
        {
            if (spawn1JumpHoleState == JumpHoleState.Closed)
            {
                ShuffleSingleSpawnPosition(spawnPosition1);
            }
            if (spawn2JumpHoleState == JumpHoleState.Closed)
            {
                ShuffleSingleSpawnPosition(spawnPosition2);
            }
            if (spawn3JumpHoleState == JumpHoleState.Closed)
            {
                ShuffleSingleSpawnPosition(spawnPosition3);
            }
            if (spawn4JumpHoleState == JumpHoleState.Closed)
            {
                ShuffleSingleSpawnPosition(spawnPosition4);
            }
            if (spawn5JumpHoleState == JumpHoleState.Closed)
            {
                ShuffleSingleSpawnPosition(spawnPosition5);
            }
        }

    }

    private void ShuffleAllSpawnPositions()
    {
        // Each point is placed independently, so two points can land close together.
        spawnPosition1.position = SetRandomSpawnPositionOverMap();
        spawnPosition2.position = SetRandomSpawnPositionOverMap();
        spawnPosition3.position = SetRandomSpawnPositionOverMap();
        spawnPosition4.position = SetRandomSpawnPositionOverMap();
        spawnPosition5.position = SetRandomSpawnPositionOverMap();
    }

    private void ShuffleSingleSpawnPosition(Transform spawnPos)
    {
        spawnPos.position = SetRandomSpawnPositionOverMap();
    }

    // RANDOM INCLUDING RANDOMIZED SIDE
    private Vector3 SetRandomSpawnPositionOverMap()
    {
        // Picks a random point in the upper half of the map box, scaled by the map border's size
        // and offset; randomX spans half the width either side and randomY half the height either
        // side.
        Vector3 point;
        float randomX = UnityEngine.Random.Range(-MapSizeBoxBorder.instance.mapSizeBoxBorder.size.x / 2, MapSizeBoxBorder.instance.mapSizeBoxBorder.size.x / 2);
        float randomY = UnityEngine.Random.Range(-MapSizeBoxBorder.instance.mapSizeBoxBorder.size.y / 2, MapSizeBoxBorder.instance.mapSizeBoxBorder.size.y / 2);

        // Integer Random.Range gives 0 to 4, selecting one of five regions.
        int randomSide = UnityEngine.Random.Range(0, 5);

        if (randomSide == 0)
        {
            // Near the top edge: with a 30 by 20 box and zero offset, x lands within ±5 and y
            // between 10 and 6.
            point = transform.TransformPoint(new Vector3(MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.x + randomX / 3, MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.y + MapSizeBoxBorder.instance.mapSizeBoxBorder.size.y / 2 - Mathf.Abs(randomY) / 2.5f, 0.0f));
        }
        else if (randomSide == 1)
        {
            // Upper left, reaching inward: with a 30 by 20 box, x runs from about -13.6 to 1.4 and
            // y from about 9.1 down to 5.8; the next region mirrors it to the right.
            point = transform.TransformPoint(new Vector3((MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.x - MapSizeBoxBorder.instance.mapSizeBoxBorder.size.x / 2.2f + Mathf.Abs(randomX)), (MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.y + MapSizeBoxBorder.instance.mapSizeBoxBorder.size.y / 2.2f - Mathf.Abs(randomY) / 3f), 0.0f));
        }
        else if (randomSide == 2)
        {
            point = transform.TransformPoint(new Vector3((MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.x + MapSizeBoxBorder.instance.mapSizeBoxBorder.size.x / 2.2f - Mathf.Abs(randomX)), (MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.y + MapSizeBoxBorder.instance.mapSizeBoxBorder.size.y / 2.2f - Mathf.Abs(randomY) / 3f), 0.0f));
        }
        else if (randomSide == 3)
        {
            // Lower left of the upper half: y runs from the box centre up to half the height
            // divided by 2.2, about 4.5 for a height of 20; the next region mirrors it to the
            // right.
            point = transform.TransformPoint(new Vector3((MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.x - MapSizeBoxBorder.instance.mapSizeBoxBorder.size.x / 2.2f + Mathf.Abs(randomX)), (MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.y + Mathf.Abs(randomY) / 2.2f), 0.0f));
        }
        else if (randomSide == 4)
        {
            point = transform.TransformPoint(new Vector3((MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.x + MapSizeBoxBorder.instance.mapSizeBoxBorder.size.x / 2.2f - Mathf.Abs(randomX)), (MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.y + Mathf.Abs(randomY) / 2.2f), 0.0f));
        }
        else
        {
            point = transform.TransformPoint(new Vector3((MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.x), (MapSizeBoxBorder.instance.mapSizeBoxBorder.offset.y + MapSizeBoxBorder.instance.mapSizeBoxBorder.size.y / 3f), 0.0f));
        }

        // The point was built in this controller's local space and converted by TransformPoint, so
        // the result depends on this object's position, rotation and scale.
        return point;
    }

    private void SetSpawnAmount()
    {

        // Bands are inclusive at the top, so wave 10 still uses group 1 and wave 11 uses group 2.
        if (GameController.instance.localPlayerData.currentWave <= 10)
        {
            amountToSpawn = amountSquadsWaveGroup1;
        }
        else if (GameController.instance.localPlayerData.currentWave > 10 && GameController.instance.localPlayerData.currentWave <= 20)
        {
            amountToSpawn = amountSquadsWaveGroup2;
        }
        else if (GameController.instance.localPlayerData.currentWave > 20 && GameController.instance.localPlayerData.currentWave <= 30)
        {
            amountToSpawn = amountSquadsWaveGroup3;
        }
        else if (GameController.instance.localPlayerData.currentWave > 30 && GameController.instance.localPlayerData.currentWave <= 40)
        {
            amountToSpawn = amountSquadsWaveGroup4;
        }
        else if (GameController.instance.localPlayerData.currentWave > 40 && GameController.instance.localPlayerData.currentWave <= 50)
        {
            amountToSpawn = amountSquadsWaveGroup5;
        }
        else
        {
            amountToSpawn = amountSquadsWaveGroup5;
        }

    }

    // ADDS CHANCE TO REAL TIER CHANCES
    public void AddChanceToTiers(int waveAmount)
    {
        // The parameter shadows the waveAmount field and is the number of waves to add: with tier
        // 3 at 10 and a per-wave add of 0.5, one call makes it 10.5.
        tier1Chance += waveAmount * tier1PerWaveAddChance;
        tier2Chance += waveAmount * tier2PerWaveAddChance;
        tier3Chance += waveAmount * tier3PerWaveAddChance;
        tier4Chance += waveAmount * tier4PerWaveAddChance;
        tier5Chance += waveAmount * tier5PerWaveAddChance;
        tier6Chance += waveAmount * tier6PerWaveAddChance;
    }


    // DRAW THEN SPAWN ENEMIES RANDOMLY FROM FACTION
    private GameObject DrawAnEnemyAndAmount()
    {
        // Tiers are tried from 6 down to 1, each with a fresh roll, so lower tiers only get the
        // rolls the higher ones missed. With tier 6 at 5 and tier 5 at 10 and both unlocked, tier
        // 6 comes up 5% of the time and tier 5 about 0.95 × 10 = 9.5%.
        GameObject drawnGo;

        // Chances are percentages: a roll of Random.value times 100 at or below the chance picks
        // the tier, so a chance of 100 or more always succeeds once the wave gate is passed.
        if (UnityEngine.Random.value * 100 <= tier6Chance && GameController.instance.localPlayerData.currentWave > waveLimitSpawnMotherShips)
        {
            drawnGo = DrawRandomlyFromList(enemyTier6);
            unitCount = DrawAmountOfEnemies(amountEnemiesTier6, amountEnemiesTier6Variation);
        }
        else if (UnityEngine.Random.value * 100 <= tier5Chance && GameController.instance.localPlayerData.currentWave > waveLimitSpawnMotherShips)
        {
            drawnGo = DrawRandomlyFromList(enemyTier5);
            unitCount = DrawAmountOfEnemies(amountEnemiesTier5, amountEnemiesTier5Variation);
        }
        else if (UnityEngine.Random.value * 100 <= tier4Chance && GameController.instance.localPlayerData.currentWave > waveLimitSpawnDestroyers)
        {
            drawnGo = DrawRandomlyFromList(enemyTier4);
            unitCount = DrawAmountOfEnemies(amountEnemiesTier4, amountEnemiesTier4Variation);
        }
        else if (UnityEngine.Random.value * 100 <= tier3Chance && GameController.instance.localPlayerData.currentWave > waveLimitSpawnCarriers)
        {
            drawnGo = DrawRandomlyFromList(enemyTier3);
            unitCount = DrawAmountOfEnemies(amountEnemiesTier3, amountEnemiesTier3Variation);
        }
        else if (UnityEngine.Random.value * 100 <= tier2Chance)
        {
            drawnGo = DrawRandomlyFromList(enemyTier2);
            unitCount = DrawAmountOfEnemies(amountEnemiesTier2, amountEnemiesTier2Variation);
        }
        else if (UnityEngine.Random.value * 100 <= tier1Chance)
        {
            drawnGo = DrawRandomlyFromList(enemyTier1);
            unitCount = DrawAmountOfEnemies(amountEnemiesTier1, amountEnemiesTier1Variation);
        }
        else
        {
            //if chances are zero, at least one Unit is spawned!
            drawnGo = DrawRandomlyFromList(enemyTier1);
            unitCount = DrawAmountOfEnemies(amountEnemiesTier1, amountEnemiesTier1Variation);
        }

        return drawnGo;
    }

    //draw amount of enemies
    private int DrawAmountOfEnemies(int amount, int variation)
    {
        // Integer Random.Range excludes its upper bound, so adding 1 makes the variation
        // symmetric: amount 4 with variation 2 gives 2 to 6.
        int count = 0;
        count = amount + UnityEngine.Random.Range(-variation, variation + 1);

        // Counts of zero or below are raised to 1, so amount 1 with variation 3 draws -2 to 4 but
        // returns 1 to 4.
        if (count <= 0)
        {
            count = 1;
        }
        return count;
    }

    //draw fom list function
    private GameObject DrawRandomlyFromList(List<GameObject> listToDrawFrom)
    {
        // Single-pass uniform pick: item i replaces the current choice with chance 1/(i+1). With
        // three items, the last is kept with 1/3 and the second is taken with 1/2 and survives
        // with 2/3, which is also 1/3. The list must hold at least one prefab.
        GameObject go = listToDrawFrom[listToDrawFrom.Count - 1];

        for (int i = 0; i < listToDrawFrom.Count; i++)
        {
            // For the first item the check always passes, since Random.value never exceeds 1, so
            // the starting last-item value is always overwritten.
            if (UnityEngine.Random.value * (i + 1) <= 1f)
            {
                go = listToDrawFrom[i];
            }
        }
        return go;
    }

    // Set enemyAI here according to their AI tier lists ***
    private void SetEnemyAsSchillae()
    {
        // Each SetEnemyAs method points all six tier slots at the matching faction lists on the AI
        // controller.
        enemyTier1 = AIController.instance.SchillaeTier1;
        enemyTier2 = AIController.instance.SchillaeTier2;
        enemyTier3 = AIController.instance.SchillaeTier3;
        enemyTier4 = AIController.instance.SchillaeTier4;
        enemyTier5 = AIController.instance.SchillaeTier5;
        enemyTier6 = AIController.instance.SchillaeTier6;
    }

    private void SetEnemyAsTrolgar()
    {
        enemyTier1 = AIController.instance.TrolgarTier1;
        enemyTier2 = AIController.instance.TrolgarTier2;
        enemyTier3 = AIController.instance.TrolgarTier3;
        enemyTier4 = AIController.instance.TrolgarTier4;
        enemyTier5 = AIController.instance.TrolgarTier5;
        enemyTier6 = AIController.instance.TrolgarTier6;
    }

    private void SetEnemyAsCelestial()
    {
        enemyTier1 = AIController.instance.CelestialTier1;
        enemyTier2 = AIController.instance.CelestialTier2;
        enemyTier3 = AIController.instance.CelestialTier3;
        enemyTier4 = AIController.instance.CelestialTier4;
        enemyTier5 = AIController.instance.CelestialTier5;
        enemyTier6 = AIController.instance.CelestialTier6;
    }

    private void SetEnemyAsWanderer()
    {
        enemyTier1 = AIController.instance.WandererTier1;
        enemyTier2 = AIController.instance.WandererTier2;
        enemyTier3 = AIController.instance.WandererTier3;
        enemyTier4 = AIController.instance.WandererTier4;
        enemyTier5 = AIController.instance.WandererTier5;
        enemyTier6 = AIController.instance.WandererTier6;
    }

    private void SetEnemyAsUnknown()
    {
        enemyTier1 = AIController.instance.UnknownTier1;
        enemyTier2 = AIController.instance.UnknownTier2;
        enemyTier3 = AIController.instance.UnknownTier3;
        enemyTier4 = AIController.instance.UnknownTier4;
        enemyTier5 = AIController.instance.UnknownTier5;
        enemyTier6 = AIController.instance.UnknownTier6;
    }


    // SET FACTION LISTS ***************
    public override void GetAndSetFactionUnitLists()
    {
        // Overrides the base lookup: the faction comes from LevelData, falling back to Trolgar
        // with a console message when no LevelData exists.
        if (LevelData.instance != null)
        {
            faction = LevelData.instance.factionToPlay;

        }
        else
        {
            faction = GameController.Faction.Trolgar;
            print("Faction could not be set. Using Trolgar as default");
        }

        // Get and set the faction lists
        if (faction == GameController.Faction.Schillae)
        {
            factionShipsList = GameUnitsScanner.instance.schillaeShipsList;
            factionFightersList = GameUnitsScanner.instance.schillaeFightersList;
        }
        else if (faction == GameController.Faction.Trolgar)
        {
            factionShipsList = GameUnitsScanner.instance.trolgarShipsList;
            factionFightersList = GameUnitsScanner.instance.trolgarFightersList;
        }
        else if (faction == GameController.Faction.Celestial)
        {
            factionShipsList = GameUnitsScanner.instance.celestialShipsList;
            factionFightersList = GameUnitsScanner.instance.celestialFightersList;
        }
        else if (faction == GameController.Faction.Wanderer)
        {
            factionShipsList = GameUnitsScanner.instance.wandererShipsList;
            factionFightersList = GameUnitsScanner.instance.wandererFightersList;
        }
        else if (faction == GameController.Faction.Unknown)
        {
            factionShipsList = GameUnitsScanner.instance.unknownShipsList;
            factionFightersList = GameUnitsScanner.instance.unknownFightersList;
        }
        else if (faction == GameController.Faction.Guardian)
        {
            factionShipsList = GameUnitsScanner.instance.guardianShipsList;
            factionFightersList = GameUnitsScanner.instance.guardianFightersList;
        }
    }

    /// <summary>
    /// timePassed is the number of seconds already counted, added to inside the countdown;
    /// SpawnWave passes 0.
    /// </summary>
    public void StartEndTimerToVictory(float timePassed)
    {
        StartCoroutine(EndTimerToVictory(timePassed));
    }

    // STARTED IN WAVE DEFENSE ENEMY WAVE LAST WAVE: END TIMER SEQUENCE, WIN CONDITIONS FOR WAVE DEFENSE!
    private IEnumerator EndTimerToVictory(float timePassed)
    {
        // Shows the countdown text, then ticks once per second for the whole-second length of
        // endTimeToVictory, storing and displaying the remaining time on each tick.
        UIVisibilityManager.instance.endTimerText.gameObject.SetActive(true);

        for (int i = 0; i < (int)endTimeToVictory; i++)
        {
            timePassed += 1f;
            // With endTimeToVictory 60 and timePassed starting at 0, the first tick shows 59 and
            // the last shows 0, about 60 seconds after the start.
            savedEndTimeToVictory = (int)(endTimeToVictory - timePassed);
            UIVisibilityManager.instance.endTimerText.text = ((int)(endTimeToVictory - timePassed)).ToString();
            yield return new WaitForSeconds(1f);
        }

        // After the countdown the win condition is checked only when LevelData exists and the game
        // mode is WaveDefense.
        if (LevelData.instance != null)
        {
            if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense)
            {

                LevelData.instance.CheckWaveDefenseWinCondition(false);
            }
        }

    }

    /// <summary>
    /// Save event handler: copies the shared AI totals plus the wave state into a new record and
    /// adds it to the current scene's save list.
    /// </summary>
    public override void SaveFunction(System.Object sender, System.EventArgs args)
    {
        SavedEnemyAIController SAIC = new SavedEnemyAIController();

        SAIC.faction = faction.ToString();
        SAIC.cash = cash;
        SAIC.defCash = defCash;
        SAIC.upgradePoints = upgradePoints;

        // Marks the record as coming from this wave controller.
        SAIC.isWaveAIController = true;

        // SAVE WAVE CONTROLLER ***************
        SAIC.waveAmount = waveAmount;
        SAIC.difficulty = difficulty;
        SAIC.endlessMode = endlessMode;
        SAIC.lastWave = lastWave;
        // The wave number is read from GameController's player data, where SpawnWave keeps it.
        SAIC.savedCurrentWave = GameController.instance.localPlayerData.currentWave;
        // The countdown's remaining seconds are stored, which stays 0 if the countdown has not
        // started.
        SAIC.savedEndTimeToVictory = savedEndTimeToVictory;
        // Stored after all reductions, which is why Start skips the difficulty reduction when
        // gameWasLoaded is set.
        SAIC.timeBetweenWaves = timeBetweenWaves;

        SaveMaster.instance.GetListForScene().savedEnemyAIControllers.Add(SAIC);

    }

}
