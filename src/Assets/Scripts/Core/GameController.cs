/*
 * Runs the player's economy for a match and answers faction alliance queries. Awake sets starting
 * cash and upgrade points from LevelData difficulty and mode, binds the resource texts and turns
 * the level's alliance choices into flags. Start then applies one-shot unlock bonuses on top of
 * that starting cash. Each stats tick in Update credits base income plus a buffered research and
 * resource bonus, refreshes the texts and recomputes the displayed per-second rates from
 * player-owned capture points. Other scripts reach the shared instance to call AlliancesCheck, or
 * SaveGame and LoadGame to exchange localPlayerData with SaveMaster.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public enum Faction { Neutral, Player, Schillae, Trolgar, Celestial, Wanderer, Unknown, Guardian } 
    public enum Allies { None, Player, Schillae, Trolgar, Celestial, Wanderer, Unknown, Guardian}

    /// <summary>
    /// Assigned in Awake. Other scripts use it to reach this controller, and some methods below
    /// write through it; once Awake has run it is this same object.
    /// </summary>
    public static GameController instance;
    /// <summary>
    /// Value before SetPlayerSettings adjusts it for tutorial, difficulty and wave defense; the
    /// adjusted amount is written back here.
    /// </summary>
    public int setStartingCash;
    /// <summary>
    /// Replaced by the difficulty's value when LevelData exists; otherwise the Inspector value is
    /// used as is.
    /// </summary>
    public int setStartingUpgrPoints;
    /// <summary>
    /// Live cash, upgrade points and wave for the local player; LoadGame replaces it with
    /// SaveMaster's savedPlayerData.
    /// </summary>
    public PlayerStatistics localPlayerData = new PlayerStatistics();
    /// <summary>
    /// Base income credited every stats tick. Capture point rates are added to it only for the
    /// displayed figures in UpdatePlayerStatistics.
    /// </summary>
    [HideInInspector] public int cashPerSecond;
    public int setItemCashSellFactor;
    public int setItemUpgradeSellFactor;
    /// <summary>
    /// The per-tick formulas multiply by this, so the income per tick scales with the interval; at
    /// 1 the factor leaves amounts unchanged.
    /// </summary>
    float statsUpdateSpeed = 1f; //seconds between cash addition;

    public Text waveText;
    public Text cashText;
    public Text upgradePointText;

    /// <summary>
    /// One flag per unordered pair of the seven non-neutral factions, 21 in all. AlliancesCheck
    /// reads the same flag for either argument order. SetAlliances only sets flags to true, so
    /// Inspector values that are true stay true.
    /// </summary>
    [Header("ALLIANCES")]
    public bool alliedPlayerSchillae;
    public bool alliedPlayerTrolgar;
    public bool alliedPlayerCelestial;
    public bool alliedPlayerWanderer;
    public bool alliedPlayerUnknown;
    public bool alliedPlayerGuardian;

    public bool alliedSchillaeTrolgar;
    public bool alliedSchillaeCelestial;
    public bool alliedSchillaeWanderer;
    public bool alliedSchillaeUnknown;
    public bool alliedSchillaeGuardian;

    public bool alliedTrolgarCelestial;
    public bool alliedTrolgarWanderer;
    public bool alliedTrolgarUnknown;
    public bool alliedTrolgarGuardian;

    public bool alliedCelestialWanderer;
    public bool alliedCelestialUnknown;
    public bool alliedCelestialGuardian;

    public bool alliedWandererUnknown;
    public bool alliedWandererGuardian;

    public bool alliedUnknownGuardian;

    /// <summary>
    /// Bonus income accumulated across ticks until it exceeds 10.
    /// </summary>
    float tempCashHolder;
    /// <summary>
    /// Time.time of the next stats tick; starting at 0 makes the first Update run a tick at once.
    /// </summary>
    float nextStatsUpdate;
	
	void Awake () {

        // Set first because SetAlliances writes its flags through instance.
        instance = this;
        SetPlayerSettings();

        //text targets
        waveText = UIVisibilityManager.instance.waveText;
        // Needs UIVisibilityManager.instance to be assigned already when this Awake runs.
        cashText = UIVisibilityManager.instance.cashText;
        upgradePointText = UIVisibilityManager.instance.upgradePointsText;

        SetAlliances();
    }

    void Start() {

        // Runs in Start, after every Awake, so the bonuses add to the starting cash from
        // SetPlayerSettings instead of being overwritten by it.
        SetPlayerBonusUnlocks();
    }
	
	// Update is called once per frame
	void Update () {

        // Time.time is scaled game time, so at 2x or 4x timeScale ticks come faster in real time,
        // and at timeScale 0 they stop.
        if (Time.time > nextStatsUpdate) {

            //add cash per second
            localPlayerData.currentCash += (int)(cashPerSecond * statsUpdateSpeed);
            // Mirrors each credited amount into the level's scrap total whenever LevelData exists.
            if (LevelData.instance != null) { LevelData.instance.scrapCollected += (int)(cashPerSecond * statsUpdateSpeed); }
            //add research cash upgrade
            tempCashHolder += ResearchController.instance.researchCashUpgrdBonus * (float)(cashPerSecond * statsUpdateSpeed) + localPlayerData.resourceBonus * (cashPerSecond * statsUpdateSpeed);

            // The bonus is base tick income times the research bonus plus the resource bonus. With
            // cashPerSecond 20, research 0.1 and resource 0.05, each tick adds 3; after four ticks
            // the holder is 12, so 12 is credited and the holder reset. The int cast drops any
            // fraction, and the reset discards it.
            if(tempCashHolder > 10f) {

                localPlayerData.currentCash += (int)tempCashHolder;
                if (LevelData.instance != null) { LevelData.instance.scrapCollected += (int)tempCashHolder; }
                tempCashHolder = 0f;
            }


            //update text
            cashText.text = localPlayerData.currentCash.ToString();
            upgradePointText.text = localPlayerData.currentUpgradePoints.ToString();

            // Recomputes the display rates every tick, so capture point changes show within one
            // interval.
            UpdatePlayerStatistics();

            // Scheduled from the current time rather than the previous target, so a long frame
            // delays later ticks instead of causing catch-up ticks.
            nextStatsUpdate = Time.time + statsUpdateSpeed;
        }
	}
    /// <summary>
    /// Shows cash and upgrade totals at once, for changes made between stats ticks such as the
    /// unlock bonuses in Start.
    /// </summary>
    public void ImmediateResourceTextUpdate()
    {
        //update text
        cashText.text = localPlayerData.currentCash.ToString();
        upgradePointText.text = localPlayerData.currentUpgradePoints.ToString();
    }

    /// <summary>
    /// Starts from base cashPerSecond and adds the cash and upgrade rates of each capture point
    /// owned by Player, then scales both by the research and resource bonuses. With
    /// statsUpdateSpeed 1 that equals rate × (1 + research + resource): base 10 plus two points at
    /// 5 each, with bonuses 0.1 and 0.05, displays 23. Upgrade rate starts at 0, so only owned
    /// points contribute.
    /// </summary>
    void UpdatePlayerStatistics()
    {
        int playersControlledCapturePoints = 0;
        float playerCashPerSecond = cashPerSecond;
        float playerUpgrPerSecond = 0;

        // Each entry must carry a CapturePointScript; GetComponent is called again for every field
        // read.
        for (int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++) {
            if (CapturePointsController.instance.capturePoints[i].GetComponent<CapturePointScript>().ownedByFaction == Faction.Player) {

                playersControlledCapturePoints += 1;

                playerCashPerSecond += CapturePointsController.instance.capturePoints[i].GetComponent<CapturePointScript>().cashPerSecond;
                playerUpgrPerSecond += CapturePointsController.instance.capturePoints[i].GetComponent<CapturePointScript>().upgrPerSecond;
            }
        }
        //Research cash bonus
        playerCashPerSecond = playerCashPerSecond + ResearchController.instance.researchCashUpgrdBonus * (float)(playerCashPerSecond*statsUpdateSpeed) + localPlayerData.resourceBonus * (playerCashPerSecond * statsUpdateSpeed);
        playerUpgrPerSecond = playerUpgrPerSecond + (playerUpgrPerSecond * statsUpdateSpeed) * ResearchController.instance.researchCashUpgrdBonus + instance.localPlayerData.resourceBonus * (playerUpgrPerSecond*statsUpdateSpeed);

        //update UI
        UIVisibilityManager.instance.amountCapturePointsText.text = playersControlledCapturePoints.ToString();
        // Cash rate is truncated to a whole number, while the upgrade rate keeps two decimals.
        UIVisibilityManager.instance.cashPerSecondText.text = ((int)playerCashPerSecond).ToString();
        UIVisibilityManager.instance.upgradePointsPerSecondText.text = playerUpgrPerSecond.ToString("F2");

        //update level file intel
        if(LevelData.instance != null && LevelData.instance.capturedPoints < playersControlledCapturePoints) { LevelData.instance.capturedPoints = playersControlledCapturePoints; }
    }

    /// <summary>
    /// Returns the flag for the unordered pair, whatever the argument order. A faction paired with
    /// itself, any pair with Neutral, and values outside the enum return false. The message prints
    /// only for an out-of-range faction1 paired with a non-Neutral faction2.
    /// </summary>
    public bool AlliancesCheck(Faction faction1, Faction faction2) {//used for allied units target

        if (faction1 == GameController.Faction.Player)
        {
            if (faction2 == GameController.Faction.Schillae) { return alliedPlayerSchillae; }
            if (faction2 == GameController.Faction.Trolgar) { return alliedPlayerTrolgar; }
            if (faction2 == GameController.Faction.Celestial) { return alliedPlayerCelestial; }
            if (faction2 == GameController.Faction.Wanderer) { return alliedPlayerWanderer; }
            if (faction2 == GameController.Faction.Unknown) { return alliedPlayerUnknown; }
            if (faction2 == GameController.Faction.Guardian) { return alliedPlayerGuardian; }
            return false;
        }
        else if (faction1 == GameController.Faction.Schillae)
        {
            if (faction2 == GameController.Faction.Player) { return alliedPlayerSchillae; }
            if (faction2 == GameController.Faction.Trolgar) { return alliedSchillaeTrolgar; }
            if (faction2 == GameController.Faction.Celestial) { return alliedSchillaeCelestial; }
            if (faction2 == GameController.Faction.Wanderer) { return alliedSchillaeWanderer; }
            if (faction2 == GameController.Faction.Unknown) { return alliedSchillaeUnknown; }
            if (faction2 == GameController.Faction.Guardian) { return alliedSchillaeGuardian; }
            return false;
        }
        else if (faction1 == GameController.Faction.Trolgar)
        {
            if (faction2 == GameController.Faction.Player) { return alliedPlayerTrolgar; }
            if (faction2 == GameController.Faction.Schillae) { return alliedSchillaeTrolgar; }
            if (faction2 == GameController.Faction.Celestial) { return alliedTrolgarCelestial; }
            if (faction2 == GameController.Faction.Wanderer) { return alliedTrolgarWanderer; }
            if (faction2 == GameController.Faction.Unknown) { return alliedTrolgarUnknown; }
            if (faction2 == GameController.Faction.Guardian) { return alliedTrolgarGuardian; }
            return false;
        }
        else if (faction1 == GameController.Faction.Celestial)
        {
            if (faction2 == GameController.Faction.Player) { return alliedPlayerCelestial; }
            if (faction2 == GameController.Faction.Trolgar) { return alliedTrolgarCelestial; }
            if (faction2 == GameController.Faction.Schillae) { return alliedSchillaeCelestial; }
            if (faction2 == GameController.Faction.Wanderer) { return alliedCelestialWanderer; }
            if (faction2 == GameController.Faction.Unknown) { return alliedCelestialUnknown; }
            if (faction2 == GameController.Faction.Guardian) { return alliedCelestialGuardian; }
            return false;
        }
        else if (faction1 == GameController.Faction.Wanderer)
        {
            if (faction2 == GameController.Faction.Player) { return alliedPlayerWanderer; }
            if (faction2 == GameController.Faction.Trolgar) { return alliedTrolgarWanderer; }
            if (faction2 == GameController.Faction.Celestial) { return alliedCelestialWanderer; }
            if (faction2 == GameController.Faction.Schillae) { return alliedSchillaeWanderer; }
            if (faction2 == GameController.Faction.Unknown) { return alliedWandererUnknown; }
            if (faction2 == GameController.Faction.Guardian) { return alliedWandererGuardian; }
            return false;
        }
        else if (faction1 == GameController.Faction.Unknown)
        {
            if (faction2 == GameController.Faction.Player) { return alliedPlayerUnknown; }
            if (faction2 == GameController.Faction.Trolgar) { return alliedTrolgarUnknown; }
            if (faction2 == GameController.Faction.Celestial) { return alliedCelestialUnknown; }
            if (faction2 == GameController.Faction.Wanderer) { return alliedWandererUnknown; }
            if (faction2 == GameController.Faction.Schillae) { return alliedSchillaeUnknown; }
            if (faction2 == GameController.Faction.Guardian) { return alliedUnknownGuardian; }
            return false;
        }
        else if (faction1 == GameController.Faction.Guardian)
        {
            if (faction2 == GameController.Faction.Player) { return alliedPlayerGuardian; }
            if (faction2 == GameController.Faction.Trolgar) { return alliedTrolgarGuardian; }
            if (faction2 == GameController.Faction.Celestial) { return alliedCelestialGuardian; }
            if (faction2 == GameController.Faction.Wanderer) { return alliedWandererGuardian; }
            if (faction2 == GameController.Faction.Schillae) { return alliedSchillaeGuardian; }
            if (faction2 == GameController.Faction.Unknown) { return alliedUnknownGuardian; }
            return false;
        }
        else
        {
            if (faction1 == GameController.Faction.Neutral || faction2 == GameController.Faction.Neutral)
            {
                return false;
            }
            else
            {
                print("no such faction (GameController): " + faction1);
                return false;
            }
        }
    }

    /// <summary>
    /// Acts only in Skirmish with the default game mode. The chosen ally becomes allied with
    /// Player, and the two enemy factions become allied with each other; for example, enemies
    /// Trolgar and Celestial set alliedTrolgarCelestial. A Neutral or Guardian ally or enemy1 sets
    /// nothing. An enemy2 equal to enemy1, Player, Neutral or Guardian matches no branch and sets
    /// nothing.
    /// </summary>
    void SetAlliances() {

        if (LevelData.instance != null)
        {
            if (LevelData.instance.gameMode == default(LevelData.GameMode) && LevelData.instance.gameCategory == LevelData.GameCategory.Skirmish)
            {
                //set player alliances
                if (LevelData.instance.playerAllyFaction != Faction.Neutral && LevelData.instance.playerAllyFaction != Faction.Guardian)
                {
                    if (LevelData.instance.playerAllyFaction == Faction.Schillae) { instance.alliedPlayerSchillae = true; }
                    else if (LevelData.instance.playerAllyFaction == Faction.Trolgar) { instance.alliedPlayerTrolgar = true; }
                    else if (LevelData.instance.playerAllyFaction == Faction.Celestial) { instance.alliedPlayerCelestial = true; }
                    else if (LevelData.instance.playerAllyFaction == Faction.Wanderer) { instance.alliedPlayerWanderer = true; }
                    else if (LevelData.instance.playerAllyFaction == Faction.Unknown) { instance.alliedPlayerUnknown = true; }
                }
                //set other alliances
                if (LevelData.instance.enemy1Faction != Faction.Neutral && LevelData.instance.enemy1Faction != Faction.Guardian)
                {
                    if (LevelData.instance.enemy1Faction == Faction.Schillae)
                    {
                        if (LevelData.instance.enemy2Faction == Faction.Trolgar) { instance.alliedSchillaeTrolgar = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Celestial) { instance.alliedSchillaeCelestial = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Wanderer) { instance.alliedSchillaeWanderer = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Unknown) { instance.alliedSchillaeUnknown = true; }
                    }
                    else if (LevelData.instance.enemy1Faction == Faction.Trolgar)
                    {
                        if (LevelData.instance.enemy2Faction == Faction.Schillae) { instance.alliedSchillaeTrolgar = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Celestial) { instance.alliedTrolgarCelestial = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Wanderer) { instance.alliedTrolgarWanderer = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Unknown) { instance.alliedTrolgarUnknown = true; }
                    }
                    else if (LevelData.instance.enemy1Faction == Faction.Celestial)
                    {
                        if (LevelData.instance.enemy2Faction == Faction.Schillae) { instance.alliedSchillaeCelestial = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Trolgar) { instance.alliedTrolgarCelestial = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Wanderer) { instance.alliedCelestialWanderer = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Unknown) { instance.alliedCelestialUnknown = true; }
                    }
                    else if (LevelData.instance.enemy1Faction == Faction.Wanderer)
                    {
                        if (LevelData.instance.enemy2Faction == Faction.Schillae) { instance.alliedSchillaeWanderer = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Trolgar) { instance.alliedTrolgarWanderer = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Celestial) { instance.alliedCelestialWanderer = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Unknown) { instance.alliedWandererUnknown = true; }
                    }
                    else if (LevelData.instance.enemy1Faction == Faction.Unknown)
                    {
                        if (LevelData.instance.enemy2Faction == Faction.Schillae) { instance.alliedSchillaeUnknown = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Trolgar) { instance.alliedTrolgarUnknown = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Celestial) { instance.alliedCelestialUnknown = true; }
                        else if (LevelData.instance.enemy2Faction == Faction.Wanderer) { instance.alliedWandererUnknown = true; }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Applies LevelData in order: tutorial override, then difficulty bonus, then wave-defense
    /// halving. Tutorial on Normal with bonus 0.2 starts at 60000. Skirmish wave defense with 10000
    /// on Easy and bonus 0.5 gives 15000, then 7500. Without LevelData the Inspector values pass
    /// through unchanged.
    /// </summary>
    void SetPlayerSettings() {

        //adjust player resource depending on level and difficulty
        if(LevelData.instance != null)
        {
            //Adjust starting resources of player depending on game type
            if(LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial)
            {
                setStartingCash = 50000; //manual set for tutorial
            }

            //Adjust starting resources of player depending on difficulty
            if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
            {
                setStartingCash = (int)(setStartingCash + (float)setStartingCash * LevelData.instance.playerStartCashBonusEasy);
                // Upgrade points are replaced by the difficulty's value, not scaled like cash.
                setStartingUpgrPoints = LevelData.instance.playerStartUpgradePointsEasy;
            }
            else if(LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
            {
                setStartingCash = (int)(setStartingCash + (float)setStartingCash * LevelData.instance.playerStartCashBonusNormal);
                setStartingUpgrPoints = LevelData.instance.playerStartUpgradePointsNormal;
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
            {
                setStartingCash = (int)(setStartingCash + (float)setStartingCash * LevelData.instance.playerStartCashBonusHard);
                setStartingUpgrPoints = LevelData.instance.playerStartUpgradePointsHard;
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
            {
                setStartingCash = (int)(setStartingCash + (float)setStartingCash * LevelData.instance.playerStartCashBonusLegend);
                setStartingUpgrPoints = LevelData.instance.playerStartUpgradePointsLegend;
            }

            //for wave defence reduce player start gold by half
            if(LevelData.instance.gameMode == LevelData.GameMode.WaveDefense && LevelData.instance.gameCategory == LevelData.GameCategory.Skirmish) { setStartingCash = (int)((float)setStartingCash * 0.5f); }
        }

        // Overwrites the live totals, so this must run before anything adds to them.
        localPlayerData.currentWave = 0;
        localPlayerData.currentCash = setStartingCash;
        localPlayerData.currentUpgradePoints = setStartingUpgrPoints;
    }
    /// <summary>
    /// Each unlocked bonus is applied once and its flag cleared, and GameStats is saved with the
    /// cleared flags. Bonuses apply in Skirmish, or when no LevelData exists. Units spawn at a
    /// random point up to 3 units left or right of the battlestation and 2 to 3 above it, at z 0.
    /// </summary>
    void SetPlayerBonusUnlocks() {

        //Check if skirmish mode, only store bonuses in skirmish
        if (LevelData.instance != null && LevelData.instance.gameCategory != LevelData.GameCategory.Skirmish) {return;}

        if (GameStats.instance != null)
        {
            if (GameStats.instance.cashBonus1Unlocked == true)
            {
                localPlayerData.currentCash += 2000;
                GameStats.instance.cashBonus1Unlocked = false;
            }
            if (GameStats.instance.upgradeBonus1Unlocked == true)
            {
                localPlayerData.currentUpgradePoints += 50;
                GameStats.instance.upgradeBonus1Unlocked = false;
            }
            if (GameStats.instance.unitBonus1Unlocked == true)
            {
                RandomEvents.instance.SpawnUnitSpawnSpecifiedLocation(Faction.Player, 4, new Vector3(GameUnitsScanner.instance.battlestation.transform.position.x + UnityEngine.Random.Range(-3f, 3f), GameUnitsScanner.instance.battlestation.transform.position.y + UnityEngine.Random.Range(2f, 3f), 0)); //Mantis
                GameStats.instance.unitBonus1Unlocked = false;
            }
            if (GameStats.instance.unitBonus2Unlocked == true)
            {
                RandomEvents.instance.SpawnUnitSpawnSpecifiedLocation(Faction.Player, 5, new Vector3(GameUnitsScanner.instance.battlestation.transform.position.x + UnityEngine.Random.Range(-3f, 3f), GameUnitsScanner.instance.battlestation.transform.position.y + UnityEngine.Random.Range(2f, 3f), 0)); //Dyonis
                GameStats.instance.unitBonus2Unlocked = false;
            }

            // Shows the added cash and points without waiting for the next stats tick.
            ImmediateResourceTextUpdate();
            // Saves whenever GameStats exists, even if no bonus was applied.
            GameStats.instance.SaveDataToDisk();
        }

    }

    public void SaveGame() {

        SaveMaster.instance.savedPlayerData = localPlayerData;
    }

    /// <summary>
    /// The texts show the loaded values at the next stats tick or ImmediateResourceTextUpdate call.
    /// </summary>
    public void LoadGame() {

        localPlayerData = SaveMaster.instance.savedPlayerData;
    }
}
