// The battle scene, Main: its world and controllers (the UI is in SceneTable.MainUI.cs).
using System.Collections.Generic;
using LorraNex;
using UnityEngine;
using Faction = GameController.Faction;
using UnitTier = EnemyAIController.UnitTier;

public static partial class SceneTable
{
    /// <summary>
    /// The order of creation matters here because components' Awake and OnEnable read objects built
    /// before them. The UI must exist before GameController, the UI's AbilitiesController before
    /// Battlestation, and the camera's controls come last.
    /// </summary>
    static void BuildMain()
    {
        // MusicManagerObject also gives the music manager's empty serialized references blank
        // placeholders through Fill.
        MusicManagerObject();
        // The camera, then the UI (FocusController.OnEnable reads InputController.instance, ResolutionUIScaler.Awake Camera.main),
        // then the rest: GameController's Awake takes its texts from UIVisibilityManager.instance.
        InputController input = MainCamera();
        BuildMainUI();

        // GameController, PauseScript and GameUnitsScanner share this one object. HostGame.Status
        // reads cash and upgrade points from GameController and unit counts from GameUnitsScanner.
        GameObject gameController = Obj("GameController", null, typeof(GameController), typeof(PauseScript), typeof(GameUnitsScanner));
        GameController controller = gameController.GetComponent<GameController>();
        // These are the player's inspector values. Per Boot's execution order, GameController's
        // Start runs after AIController's, so its bonuses land on top of the start cash.
        controller.setStartingCash = 2500;
        controller.setStartingUpgrPoints = 20;
        controller.cashPerSecond = 10;
        controller.setItemCashSellFactor = 2;
        controller.setItemUpgradeSellFactor = 2;

        GamePerformanceOptimizer optimizer = Obj("GamePerformanceOptimizer", null, typeof(GamePerformanceOptimizer)).GetComponent<GamePerformanceOptimizer>();
        // Each chained assignment gives the player and enemy sides the same value, so both scan on
        // the same schedule.
        optimizer.scanTimePlayerTurrets = optimizer.scanTimeEnemyTurrets = 0.5f;
        optimizer.randomizeScanPlayerTurrets = optimizer.randomizeScanEnemyTurrets = 0.3f;
        optimizer.scanTimePlayerFighters = optimizer.scanTimeEnemyFighters = 1f;
        optimizer.randomizeScanPlayerFighters = optimizer.randomizeScanEnemyFighters = 0.5f;
        optimizer.playerRevealerScanTime = 1f;
        optimizer.randomizePlayerRevealerScanTime = 0.5f;

        // The instantiated copy is given the plain name, so a lookup by that name finds it.
        Object.Instantiate(Prefabs.boltPoolManager).name = "BoltPoolManager";

        GameObject sounds = Obj("SoundPoolManager");
        // The InitialPooledObjects child is made before SoundPoolManager is added, so it already
        // exists when the component's Awake runs.
        Obj("InitialPooledObjects", sounds.transform);
        SoundPoolManager soundPool = sounds.AddComponent<SoundPoolManager>();
        // Every public GameObject field of SoundPoolManager gets the same blank sound prefab,
        // whatever sound the field names.
        foreach (var field in typeof(SoundPoolManager).GetFields())
            if (field.FieldType == typeof(GameObject)) field.SetValue(soundPool, Prefabs.soundObject);
        soundPool.numInitialSOToSpawn = 3; // three sounds of each kind at a time
        soundPool.numInitialExplosionSOToSpawn = 1;

        // This must follow BuildMainUI: Battlestation looks up the UI's AbilitiesController and
        // sets fields on it.
        Battlestation();
        // The 60 by 44 border matches the mapSizeX and mapSizeY that CameraControls gives
        // PCInputController.
        Obj("MapSizeBoxBorder", null, typeof(BoxCollider2D), typeof(MapSizeBoxBorder)).GetComponent<BoxCollider2D>().size = new Vector2(60, 44);
        GameObject points = CapturePoints();
        // MapGeneration gets the parent object that CapturePoints returns, with its 13 points as
        // children.
        Obj("MapGeneration", null, typeof(MapGeneration)).GetComponent<MapGeneration>().capturePointsParent = points;
        EnemyBases();

        Obj("LevelMaster", null, typeof(LevelMaster));
        ResearchController research = Obj("ResearchController", null, typeof(ResearchController)).GetComponent<ResearchController>();
        // The chained assignment sets all three factors to 0.1.
        research.speedImprovementFactor = research.shieldImprovementFactor = research.hullImprovementFactor = 0.1f;
        research.visionImprovementFactor = 1;
        Obj("GlobalTurretUpgrades", null, typeof(GlobalTurretUpgrades));

        RandomEvents events = Obj("RandomEvents", null, typeof(RandomEvents)).GetComponent<RandomEvents>();
        events.raceUnitSpawns.AddRange(Prefabs.unitSpawns);
        events.environmentalEvents.AddRange(Prefabs.environmentalEvents);
        events.resourceEvents.AddRange(Prefabs.resourceEvents);
        // The three category shares add up to one: 0.3 + 0.4 + 0.3 = 1.0.
        events.percentageFloatEnvironmental = 0.3f;
        events.percentageFloatRaceSpawns = 0.4f;
        events.percentageFloatResourceEvents = 0.3f;
        events.randomEventChance = 0.5f;
        events.intervalToDrawTime = 60f;

        AlliedUnitSpawn allied = Obj("AlliedUnitSpawn", null, typeof(AlliedUnitSpawn)).GetComponent<AlliedUnitSpawn>();
        // List.Find returns null when no spawn is named PlayerReinforcements, which leaves
        // playerUnitSpawn empty.
        allied.playerUnitSpawn = Prefabs.unitSpawns.Find(spawn => spawn.name == "PlayerReinforcements");
        allied.spawnTierLevel = 3;

        GameObject background = Obj("BackgroundController");
        BackgroundController backgrounds = background.AddComponent<BackgroundController>();
        // The loop makes exactly two combinations with matching tints. For i = 1 the tint is
        // (0.95, 0.95, 1); for i = 2 it is (1.0, 0.95, 1).
        for (int i = 1; i <= 2; i++)
        {
            backgrounds.backgroundCombinations.Add(Obj("Background" + i, background.transform, typeof(SpriteRenderer)));
            backgrounds.unitTintColors.Add(new Color(0.9f + 0.05f * i, 0.95f, 1f));
        }
        // The stars behind the battle, over the whole map.
        Starfield starfield = Obj("Starfield", background.transform, typeof(ParticleSystem)).AddComponent<Starfield>();
        starfield.maxStars = 1000;
        starfield.universeSize = 30;
        GameObject fog = Obj("OwnFogOfWarManager", null, typeof(OwnFogOfWarManager));
        // The fog sprite is a child of the manager, and its SpriteRenderer is handed to the
        // manager's fogOfWarSprite.
        fog.GetComponent<OwnFogOfWarManager>().fogOfWarSprite = Obj("FogOfWar", fog.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The menus the camera's input opens come with the UI; the rest are blank.
        GameObject ui = FindInScene("MainUICanvas");
        // focusMenu is copied only when MainUICanvas was built; otherwise the field keeps whatever
        // it held.
        if (ui != null) input.focusMenu = ui.GetComponent<UIVisibilityManager>().focusMenu;
        foreach (string name in new[] { "hangarFocusMenu", "capturePointCanvas", "moveIndicator" })
        {
            // Each object name is the field name with its first letter upper-cased, so the field
            // "hangarFocusMenu" looks up "HangarFocusMenu". An object that isn't found leaves the
            // field untouched.
            GameObject found = FindInScene(char.ToUpper(name[0]) + name.Substring(1));
            if (found != null) typeof(InputController).GetField(name).SetValue(input, found);
        }
        // Fill gives InputController's other serialized references blank placeholders. It leaves
        // selectedEnemyUnit and battlestation null, because these hold runtime state.
        Fill(input, "selectedEnemyUnit", "battlestation");
        // This is called last, after Battlestation and EnemyBases have made the objects its Start
        // relies on.
        CameraControls(input.gameObject);
    }

    // The camera the battle is seen through, with the input controllers on it.
    static InputController MainCamera()
    {
        GameObject cam = Obj("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        // At z = -10 the camera sits in front of the z = 0 plane that the battle is laid out on.
        // An orthographic size of 10 is half the visible height in world units.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographicSize = 10f;
        // The InputController is returned so BuildMain can fill in its menu fields and add the
        // camera controls afterwards.
        return cam.AddComponent<InputController>();
    }

    // The camera's controls wake last: their Start puts the camera on the battlestation, which AIController's Start places.
    static void CameraControls(GameObject cam)
    {
        PCInputController pc = cam.AddComponent<PCInputController>();
        pc.panSpeed = 1f;
        pc.mapSizeX = 60f;
        pc.mapSizeY = 44f;
        cam.AddComponent<TouchInputController>();
    }

    // The player's base: a station whose "ShipSprite" holds the BattlestationController and its slots, and its build turret.
    static void Battlestation()
    {
        GameObject station = Prefabs.Unit("Battlestation", "Battlestation", Faction.Player, UnitTier.Def1, typeof(StationaryAI), typeof(ShipUnit), 3f, 4, 8);
        station.GetComponent<ShipAI>().unitType = ShipAI.UnitType.Station;
        station.AddComponent<Acceleration>(); // maxSpeed 0: ResearchController's engine research reads every own unit's Acceleration
        Transform sprite = station.transform.Find("ShipSprite");
        // Four empty children tagged "Hangar" go under ShipSprite, beside the
        // BattlestationController.
        for (int i = 1; i <= 4; i++) Obj("Hangar" + i, sprite).tag = "Hangar";
        ShipUnit unit = sprite.GetComponent<ShipUnit>();
        unit.maxHullAmount = 6000f;
        unit.maxShieldAmount = 3000f;
        unit.amountMarines = 50;
        sprite.gameObject.AddComponent<BattlestationController>();
        BuildTurret(station.transform);
        // One projectile turret is instantiated into ShipSprite's TurretSlot1 and set to the
        // player faction.
        GameObject turret = Object.Instantiate((GameObject)Resources.Load("Turrets/ProjectileTurret"), sprite.Find("TurretSlot1"));
        turret.GetComponent<Turret>().faction = Faction.Player;

        // The turret beside the station that fires the ability bar's abilities (AbilitiesController.specialTurret).
        GameObject abilityTurret = Obj("AbilityTurret", station.transform);
        abilityTurret.transform.localPosition = new Vector3(0, -2f, 0);
        Obj("TurretSprite", abilityTurret.transform, typeof(SpriteRenderer));
        AbilityTurret ability = abilityTurret.AddComponent<AbilityTurret>();
        ability.gunPoint = Obj("GunPoint", abilityTurret.transform).transform;
        ability.gunPoint.localPosition = new Vector3(0.3f, 0, 0);
        ability.turretRotateSpeed = 4f;
        AbilitiesController abilities = Object.FindObjectOfType<AbilitiesController>();
        abilities.specialTurret = abilityTurret;
        // The ability bar's range circle is drawn around the whole station object.
        abilities.rangeCircle.GetComponent<CircleRenderer>().objectToDrawAround = station;
    }

    static BuildTurretScript BuildTurret(Transform parent)
    {
        // The child must be named "BuildTurret": HostGame.Status finds the station's build queue
        // with transform.Find by that exact name. The same helper equips every capture point,
        // every enemy base and the wave AI.
        BuildTurretScript build = Obj("BuildTurret", parent, typeof(LineRenderer), typeof(BuildTurretScript)).GetComponent<BuildTurretScript>();
        build.buildSparkEffect = Prefabs.buildSparkEffect;
        return build;
    }

    // The capture points MapGeneration lays out (13, the most a map uses), with the children CapturePointScript reads.
    static GameObject CapturePoints()
    {
        GameObject parent = Obj("CapturePointsController");
        CapturePointsController controller = parent.AddComponent<CapturePointsController>();
        controller.captureTime = 8f;
        controller.captureRange = 3f;
        controller.neutralColor = new Color(0.5f, 0.5f, 0.5f);
        controller.playerColor = new Color(0.3f, 0.8f, 1f);
        controller.enemyColor = new Color(1f, 0.2f, 0.2f);
        controller.alliedColor = new Color(0.2f, 1f, 0.2f);
        controller.schillaeColor = new Color(1f, 0.4f, 0.2f);
        controller.trolgarColor = new Color(0.6f, 1f, 0.2f);
        controller.celestialColor = new Color(1f, 1f, 0.5f);
        controller.unknownColor = new Color(0.7f, 0.3f, 1f);
        controller.wandererColor = new Color(1f, 0.6f, 0.8f);
        controller.guardianColor = new Color(0.9f, 0.9f, 0.9f);
        for (int i = 1; i <= 13; i++)
        {
            GameObject point = Obj("CapturePoint" + i, parent.transform, typeof(CircleCollider2D), typeof(Revealer), typeof(CapturePointScript));
            point.tag = "CapturePoint";
            point.GetComponent<CircleCollider2D>().isTrigger = true;
            // Each point reveals out to 6 units, twice its controller's capture range of 3.
            point.GetComponent<Revealer>().setRevealRadius = 6f;
            point.GetComponent<CapturePointScript>().startScale = 1f;
            point.GetComponent<CapturePointScript>().maxScale = 1.1f;
            GameObject mine = Obj("BGMine", point.transform, typeof(SpriteRenderer));
            GameObject indicator = Obj("CapturePointIndicator", mine.transform);
            for (int k = 1; k <= 3; k++) Obj("Indicator" + k, indicator.transform, typeof(SpriteRenderer));
            Obj("LightTop", Obj("CapturePointLights", mine.transform).transform, typeof(SpriteRenderer));
            GameObject positions = Obj("BuildPositions", point.transform);
            string[] corners = { "TopLeft", "TopRight", "BottomLeft", "BottomRight" };
            for (int k = 0; k < 4; k++)
                Obj(corners[k], positions.transform).transform.localPosition = new Vector3(k % 2 == 0 ? -1.5f : 1.5f, k < 2 ? 1.5f : -1.5f, 0);
            BuildTurret(point.transform);
            Obj("TutorialArrowSprite", point.transform, typeof(SpriteRenderer));
            // The mine's crane swings to a mine hole and back while the player sees the point.
            CraneRotation crane = Obj("Crane", point.transform).AddComponent<CraneRotation>();
            crane.crane1 = Obj("Crane1", crane.transform, typeof(SpriteRenderer));
            crane.rotationSpeed = 30f;
            crane.holdTime = 2f;
        }
        return parent;
    }

    // AIController with a base per faction (switched on by its Start as LevelData asks) and the wave AI.
    static void EnemyBases()
    {
        GameObject ai = Obj("AIController");
        AIController controller = ai.AddComponent<AIController>();
        // These are the three start-cash levels the AI can be given.
        controller.lowStartingCash = 4000;
        controller.mediumStartingCash = 6000;
        controller.highStartingCash = 10000;
        controller.lowWaveAmount = 5;
        controller.mediumWaveAmount = 10;
        controller.endlessWaveAmount = 1000;
        controller.cashPerSecond = 40f;
        controller.defCashPerSecond = 10f;
        controller.upgradePointsPerSecond = 0.2f;
        controller.def1Cost = 2200f;
        controller.tier1Cost = 100f;
        controller.tier2Cost = 150f;
        controller.tier3Cost = 1450f;
        controller.tier4Cost = 2500f;
        controller.tier5Cost = 3500f;
        controller.tier6Cost = 4500f;
        foreach (Faction faction in Prefabs.AIFactions)
        {
            string f = faction.ToString();
            List<GameObject>[] tiers = Prefabs.tiers[faction];
            string[] lists = { "Def1", "Tier1", "Tier2", "Tier3", "Tier4", "Tier5", "Tier6" };
            for (int i = 0; i < lists.Length; i++)
                ((List<GameObject>)typeof(AIController).GetField(f + lists[i]).GetValue(controller)).AddRange(tiers[i]);
            typeof(AIController).GetField(f.ToLower() + "WarpStation").SetValue(controller, Prefabs.warpStations[faction]);

            GameObject station = Prefabs.Unit(f + " Battlestation", "EnemyBase", faction, UnitTier.Def1, typeof(StationaryAI), typeof(ShipUnit), 3f, 3, 2);
            station.GetComponent<ShipAI>().unitType = ShipAI.UnitType.Station;
            // With worldPositionStays false, the station keeps its local placement under the
            // AIController object.
            station.transform.SetParent(ai.transform, false);
            ShipUnit unit = station.transform.Find("ShipSprite").GetComponent<ShipUnit>();
            unit.maxHullAmount = 6000f;
            unit.maxShieldAmount = 3000f;
            unit.amountMarines = 50;
            station.AddComponent<EnemyAIController>();
            BuildTurret(station.transform);
            // The base is switched off only after every component is set, so it waits inactive
            // with its full setup.
            station.SetActive(false);
        }
        GameObject wave = Obj("WaveModeAI", ai.transform);
        BuildTurret(wave.transform);
        // The wave AI's inspector values: a wave every 30 s, more squads per ten waves, the bigger tiers rarer and later.
        EnemyWaveAIController waves = wave.AddComponent<EnemyWaveAIController>();
        waves.timeBetweenWaves = 30f;
        waves.amountSquadsWaveGroup1 = 1;
        waves.amountSquadsWaveGroup2 = waves.amountSquadsWaveGroup3 = 2;
        waves.amountSquadsWaveGroup4 = waves.amountSquadsWaveGroup5 = 3;
        waves.amountEnemiesTier1 = waves.amountEnemiesTier2 = 3;
        waves.amountEnemiesTier3 = 2;
        waves.amountEnemiesTier4 = waves.amountEnemiesTier5 = waves.amountEnemiesTier6 = 1;
        waves.amountEnemiesTier1Variation = waves.amountEnemiesTier2Variation = 1;
        waves.tier1Chance = 60f;
        waves.tier2Chance = 40f;
        waves.tier3Chance = 20f;
        waves.tier4Chance = 10f;
        waves.tier5Chance = waves.tier6Chance = 5f;
        waves.tier3PerWaveAddChance = waves.tier4PerWaveAddChance = 0.5f;
        waves.waveLimitSpawnCarriers = 2;
        waves.waveLimitSpawnDestroyers = 4;
        waves.waveLimitSpawnMotherShips = 8;
        // The wave AI is built inactive and handed to AIController through waveAIController.
        wave.SetActive(false);
        controller.waveAIController = wave;
        controller.waveSpawnPositions = Obj("WaveSpawnPositions");
        // Five empty SpawnPosition children form the wave spawn points under WaveSpawnPositions.
        for (int i = 1; i <= 5; i++) Obj("SpawnPosition" + i, controller.waveSpawnPositions.transform);
    }

    // A named object anywhere in the scene being built, active or not (the UI's menus start switched off).
    static GameObject FindInScene(string name)
    {
        // Roots are searched in the order the scene returns them, and the first match wins, so a
        // name that appears twice gives the earlier one.
        foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Transform found = FindDeep(root.transform, name);
            if (found != null) return found.gameObject;
        }
        return null;
    }

    static Transform FindDeep(Transform parent, string name)
    {
        // The search checks each node itself before its children, depth first, and returns null
        // when nothing in the subtree matches.
        if (parent.name == name) return parent;
        foreach (Transform child in parent)
        {
            Transform found = FindDeep(child, name);
            if (found != null) return found;
        }
        return null;
    }
}
