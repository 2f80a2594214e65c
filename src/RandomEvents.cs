/*
 * Periodically rolls for a random event, picks an environmental, unit or resource prefab by
 * weighted chance, places it on the map and shows a notification. Update checks the timer every
 * frame. DrawRandomEvent picks the prefab into the shared randomEventToSpawn field, and
 * InstantiateEvent places and announces it. SetStartSettings, run from Start, applies the level's
 * switches and strips disabled environmental types from the list, so every later spawn path sees
 * only what remains. Other public methods spawn unit groups or specific environmental events at
 * given positions on request.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomEvents : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if there are several instances, the last one to wake is kept.
    /// </summary>
    public static RandomEvents instance;

    public enum RandomEventSpecified
    {
        AsteroidField,
        BlackHole,
        DimensionalDistortion,
        ElectronicStorm,
        ResourceStash,
    }

    public enum RandomEventClass
    {
        Environmental,
        Units,
        Resource,
    }

    public RandomEventClass randomEventClass;

    public List<GameObject> environmentalEvents;
    public List<GameObject> raceUnitSpawns;

    public List<GameObject> resourceEvents;

    /// <summary>
    /// Weights for the three classes, compared as running sums against one roll in [0,1]. They need
    /// not add up to 1; any roll above their total yields no event.
    /// </summary>
    public float percentageFloatEnvironmental;
    public float percentageFloatRaceSpawns;
    public float percentageFloatResourceEvents;

    /// <summary>
    /// Chance per draw that any event happens at all.
    /// </summary>
    public float randomEventChance;

    public float intervalToDrawTime;

    public bool blackHolesOff;
    public bool electronicStormsOff;
    public bool asteroidFieldsOff;
    public bool dimensionDistortionOff;

    public bool randomRaceSpawnsOff;
    public bool resourceEventsOff;

    private float nextTimeToDraw;

    public BoxCollider2D mapSizeBoxBorder;

    private GameObject randomEventToSpawn;

    void Awake()
    {
        instance = this;
        // Requires a scene object named MapSizeBoxBorder that has a BoxCollider2D.
        mapSizeBoxBorder = GameObject.Find("MapSizeBoxBorder").GetComponent<BoxCollider2D>();
    }

    void Start()
    {
        // The timer is set before the zero fallback below. With a zero interval, the first draw
        // comes on the first frame after start time, and later draws are 60 seconds apart.
        nextTimeToDraw = Time.time + intervalToDrawTime;

        if (intervalToDrawTime == 0.0f)
        {
            intervalToDrawTime = 60.0f; // in seconds
        }

        SetStartSettings();
    }

    void Update()
    {
        DrawEventBasedOnTime();
    }

    private void DrawEventBasedOnTime()
    {
        if (Time.time > nextTimeToDraw)
        {
            DrawRandomEvent();
            nextTimeToDraw = Time.time + intervalToDrawTime;
        }
    }

    private void DrawRandomEvent()
    {
        // Float Random.Range includes both ends, so a chance of 1 always passes and a chance of 0
        // passes only on a roll of exactly 0.
        float roll = Random.Range(0.0f, 1.0f);

        if (roll > randomEventChance)
        {
            return;
        }

        randomEventToSpawn = null;
        float randomEventClassToSpawn = Random.Range(0.0f, 1.0f);

        // Example: with weights 0.5, 0.3 and 0.2, a class roll of 0.65 fails the first test,
        // passes the 0.8 sum and picks a unit spawn.
        if (randomEventClassToSpawn <= percentageFloatEnvironmental)
        {
            if (environmentalEvents.Count > 0)
            {
                // Integer Random.Range excludes its maximum, so every index in the list can be
                // picked.
                int randomEvent = Random.Range(0, environmentalEvents.Count);
                randomEventToSpawn = environmentalEvents[randomEvent];
                randomEventClass = RandomEventClass.Environmental;
            }
        }
        else if (!randomRaceSpawnsOff && randomEventClassToSpawn <= (percentageFloatEnvironmental + percentageFloatRaceSpawns))
        {
            if (raceUnitSpawns.Count > 0)
            {
                int randomEvent = Random.Range(0, raceUnitSpawns.Count);
                randomEventToSpawn = raceUnitSpawns[randomEvent];
                randomEventClass = RandomEventClass.Units;
            }
        }
        else if (!resourceEventsOff && randomEventClassToSpawn <= (percentageFloatEnvironmental + percentageFloatRaceSpawns + percentageFloatResourceEvents))
        {
            // When race spawns are off, rolls in their band fall through to this test, whose sum
            // still includes that band, so they become resource events.
            if (resourceEvents.Count > 0)
            {
                int randomEvent = Random.Range(0, resourceEvents.Count);
                randomEventToSpawn = resourceEvents[randomEvent];
                randomEventClass = RandomEventClass.Resource;
            }
        }

        // Called even when nothing was picked; InstantiateEvent then returns early.
        InstantiateEvent();
    }

    private void InstantiateEvent()
    {
        if (randomEventToSpawn == null)
            return;

        GameObject randomEvent;
        randomEvent = Instantiate<GameObject>(randomEventToSpawn);

        if (randomEventClass == RandomEventClass.Units)
        {
            // Unit events are kept away from faction bases, while other classes may land anywhere
            // on the map.
            randomEvent.transform.position =
                SetRandomSpawnPositionOverMapBaseLimitations();

            // The integer range excludes 6, giving tier 3, 4 or 5. With fewer than three captured
            // points, the tier is held at 3.
            int reinforcementSpawnTierLevel = Random.Range(3, 6);
            
            if (LevelData.instance != null && LevelData.instance.capturedPoints < 3)
            {
                reinforcementSpawnTierLevel = 3;
            }
            randomEvent.GetComponent<UnitSpawn>().spawnTierLevel = reinforcementSpawnTierLevel;

            randomEvent.GetComponent<UnitSpawn>().SpawnUnits();

        }
        else
        {
            randomEvent.transform.position = SetRandomSpawnPositionOverMap();
        }

        // Every spawned event prefab needs a LocalizeTermHolder, whose term and title fill the
        // notification.
        UIVisibilityManager.instance.notificationInformation.GetComponent<NotificationInformation>()
            .SetNotificationInformationText(randomEvent.GetComponent<LocalizeTermHolder>()._Term,
                randomEvent.GetComponent<LocalizeTermHolder>()._Title);

        UIVisibilityManager.instance.notificationInformation.GetComponent<NotificationInformation>()
            .DisableNotificationAfterTime();
        UIVisibilityManager.instance.notificationHolder.SetActive(true);
    }

    public void
        DrawEnemyForcedAttack(float periodicalForcedAttacksChance, int spawnTierLevel,
            GameController.Faction factionAttacking, GameObject warpStation)
    {

        // Same gate as the timed draw: a roll above the given chance means no attack.
        float roll = Random.Range(0.0f, 1.0f);

        if (roll > periodicalForcedAttacksChance)
        {
            return;
        }

        List<GameController.Faction>
            factionsThatAreNotPlayer = new List<GameController.Faction>();

        //add all factions that aren't the player
        for (int i = 0; i < AIController.instance.factionBases.Count; i++)
        {
            if (AIController.instance.factionBases[i].GetComponent<ShipAI>().faction !=
                GameController.Faction.Player)
            {
                factionsThatAreNotPlayer.Add(AIController.instance.factionBases[i].GetComponent<ShipAI>().faction);
            }
        }

        // In wave defense, the faction argument is replaced by the wave controller's faction.
        if (LevelData.instance != null && LevelData.instance.gameMode == LevelData.GameMode.WaveDefense)
        {
            factionAttacking = EnemyWaveAIController.instance.faction;
        }

        for (int i = 0; i < raceUnitSpawns.Count; i++)
        {
            // Each unit-spawn prefab of that faction is created at the warp station, so several
            // matches give several groups. This path shows no notification.
            if (raceUnitSpawns[i].GetComponent<UnitSpawn>().faction == factionAttacking)
            {
                GameObject unitSpawn;
                unitSpawn = Instantiate<GameObject>(raceUnitSpawns[i]);

                unitSpawn.transform.position = warpStation.transform.position;

                unitSpawn.GetComponent<UnitSpawn>().isForcedAttack = true;
                unitSpawn.GetComponent<UnitSpawn>().spawnTierLevel = spawnTierLevel;

                unitSpawn.GetComponent<UnitSpawn>().SpawnUnits();
            }
        }
    }

    public void
        SpawnUnitSpawnSpecifiedLocation(GameController.Faction factionToSpawn, int spawnTierLevelToSpawn,
            Vector3 positionToSpawn)
    {
        // Neutral never spawns a unit group here.
        if (factionToSpawn == GameController.Faction.Neutral)
        {
            return;
        }

        randomEventToSpawn = null;
        for (int i = 0; i < raceUnitSpawns.Count; i++)
        {
            // There is no break, so the last matching prefab in the list is used.
            if (raceUnitSpawns[i].GetComponent<UnitSpawn>().faction == factionToSpawn)
            {
                randomEventToSpawn = raceUnitSpawns[i];
            }
        }

        if (randomEventToSpawn == null)
        {
            return;
        }

        if (randomEventToSpawn.GetComponent<UnitSpawn>() == null)
        {
            return;
        }

        GameObject randomEvent;
        randomEvent = Instantiate<GameObject>(randomEventToSpawn);

        randomEvent.transform.position = positionToSpawn;

        // The tier is used as given, without the captured-points cap that random unit events get.
        int reinforcementSpawnTierLevel = spawnTierLevelToSpawn;

        randomEvent.GetComponent<UnitSpawn>().spawnTierLevel = reinforcementSpawnTierLevel;

        randomEvent.GetComponent<UnitSpawn>().SpawnUnits();

        UIVisibilityManager.instance.notificationInformation.GetComponent<NotificationInformation>()
            .SetNotificationInformationText(randomEvent.GetComponent<LocalizeTermHolder>()._Term,
                randomEvent.GetComponent<LocalizeTermHolder>()._Title);

        UIVisibilityManager.instance.notificationInformation.GetComponent<NotificationInformation>()
            .DisableNotificationAfterTime();
        UIVisibilityManager.instance.notificationHolder.SetActive(true);
    }

    public void SpawnRandomEventSpecified(RandomEventSpecified randomEventType, Vector3 positionToSpawnAt)
    {
        randomEventToSpawn = null;
        // Only environmentalEvents is searched, after SetStartSettings may have removed disabled
        // types, so a switched-off type is not spawned here. The last match wins, and no
        // notification is shown.
        for (int i = 0; i < environmentalEvents.Count; i++)
        {
            if (environmentalEvents[i].GetComponent<RandomEvent>().randomEventSpecified == randomEventType)
            {
                randomEventToSpawn = environmentalEvents[i].gameObject;
            }
        }

        if (randomEventToSpawn == null)
        {
            return;
        }

        GameObject randomEvent;
        randomEvent = Instantiate<GameObject>(randomEventToSpawn);

        randomEvent.transform.position = positionToSpawnAt;
    }

    public void SetStartSettings()
    {
        // Level switches can only turn groups off. Flags already set in the Inspector still apply
        // when there is no LevelData.
        if (LevelData.instance != null)
        {
            // Turning environmental events off sets all four type flags. ResourceStash entries in
            // environmentalEvents are not affected by any flag here.
            if (!LevelData.instance.randomEnvironmentalEventsOn)
            {
                asteroidFieldsOff = true;
                blackHolesOff = true;
                dimensionDistortionOff = true;
                electronicStormsOff = true;
            }

            // The race and resource flags only gate DrawRandomEvent; their lists are left as they
            // are.
            if (!LevelData.instance.randomReinforcementEventsOn)
            {
                randomRaceSpawnsOff = true;
            }

            if (!LevelData.instance.randomResourceEventsOn)
            {
                resourceEventsOff = true;
            }
        }


        if (asteroidFieldsOff == true)
        {
            for (int i = 0; i < environmentalEvents.Count; i++)
            {
                if (environmentalEvents[i].GetComponent<RandomEvent>().randomEventSpecified ==
                    RandomEventSpecified.AsteroidField)
                {
                    // Decrementing after RemoveAt re-checks index i, which now holds the next
                    // element. For example, [AsteroidField, AsteroidField, BlackHole] loses both
                    // asteroid entries.
                    environmentalEvents.RemoveAt(i);
                    i--;
                }
            }
        }

        if (blackHolesOff == true)
        {
            for (int i = 0; i < environmentalEvents.Count; i++)
            {
                if (environmentalEvents[i].GetComponent<RandomEvent>().randomEventSpecified ==
                    RandomEventSpecified.BlackHole)
                {
                    environmentalEvents.RemoveAt(i);
                    i--;
                }
            }
        }

        if (dimensionDistortionOff == true)
        {
            for (int i = 0; i < environmentalEvents.Count; i++)
            {
                if (environmentalEvents[i].GetComponent<RandomEvent>().randomEventSpecified ==
                    RandomEventSpecified.DimensionalDistortion)
                {
                    environmentalEvents.RemoveAt(i);
                    i--;
                }
            }
        }

        if (electronicStormsOff == true)
        {
            for (int i = 0; i < environmentalEvents.Count; i++)
            {
                if (environmentalEvents[i].GetComponent<RandomEvent>().randomEventSpecified ==
                    RandomEventSpecified.ElectronicStorm)
                {
                    environmentalEvents.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    public Vector3 SetRandomSpawnPositionOverMap()
    {
        Vector3 positionToSpawnAt;

        // Samples within the border's local size divided by 2.4. A width of 120 gives x in [-50,
        // 50], about 83 percent of the half-width. TransformPoint then applies the border's
        // position, rotation and scale.
        float x = Random.Range(-mapSizeBoxBorder.size.x / 2.4f, mapSizeBoxBorder.size.x / 2.4f);
        float y = Random.Range(-mapSizeBoxBorder.size.y / 2.4f, mapSizeBoxBorder.size.y / 2.4f);

        positionToSpawnAt = mapSizeBoxBorder.transform.TransformPoint(new Vector3(x, y, 0));

        return positionToSpawnAt;
    }

    public Vector3 SetRandomSpawnPositionOverMapBaseLimitations()
    {
        // Uses the sampler on MapSizeBoxBorder.instance, not the method above.
        Vector3 positionToSpawnAt = MapSizeBoxBorder.instance.SetRandomSpawnPositionOverMap();

        bool closeEnough = false;

        // With no faction bases, the first sample is returned. Otherwise sampling repeats, with no
        // limit on attempts, until a point lies at least 10 units from every base.
        while (closeEnough == false && AIController.instance.factionBases.Count > 0)
        {
            bool tooCloseToBase = true;
            positionToSpawnAt = MapSizeBoxBorder.instance.SetRandomSpawnPositionOverMap();

            for (int i = 0; i < AIController.instance.factionBases.Count; i++)
            {
                if (Vector3.Distance(AIController.instance.factionBases[i].transform.position,
                        positionToSpawnAt) < 10.0f)
                {
                    // tooCloseToBase stays true only when no base is within 10 units, and that is
                    // what ends the loop.
                    tooCloseToBase = false;
                    break;
                }
            }

            if (tooCloseToBase)
            {
                closeEnough = true;
            }
        }

        return positionToSpawnAt;
    }
}
