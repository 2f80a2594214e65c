// The prefabs the scenes hold or load (Resources), built once per boot from the game's own components, blank art.
using System;
using System.Collections.Generic;
using LorraNex;
using UnityEngine;
using UnityEngine.UI;
using Faction = GameController.Faction;
using UnitTier = EnemyAIController.UnitTier;

/// <summary>
/// Register builds every prefab here and fills the public fields and lookups that the scenes read.
/// Each builder uses prefabs that earlier steps made: the explosions are registered before BoltPool
/// loads them, the bolt pool exists before any TurretItem reads its bolts, turret and pointDefense
/// exist before Unit adds them to a selection, and hangar, laser and missileTurret exist before
/// FactionUnits arms tiers 4 and 5.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// These are the five factions that FactionUnits builds alike, Unknown included. The player's
    /// units, the Guardian units and the Neutral fighter are built one by one in Register.
    /// </summary>
    public static readonly Faction[] AIFactions = { Faction.Schillae, Faction.Trolgar, Faction.Celestial, Faction.Wanderer, Faction.Unknown };

    // What the battle scene holds: the bolt pool (a prefab, as the turrets point at it), effects, sounds, and per faction
    // the units of its build lists (index 0 is Def1, then Tier1..Tier6), its warp station and its reinforcement spawn.
    public static GameObject boltPoolManager, buildSparkEffect, soundObject;
    /// <summary>
    /// Each faction maps to seven lists. Index 0 holds the defence station and index n holds the
    /// tier n ship. Only index 3 holds a second unit, the faction's boarder, which is appended
    /// after the tier 3 ship.
    /// </summary>
    public static readonly Dictionary<Faction, List<GameObject>[]> tiers = new Dictionary<Faction, List<GameObject>[]>();
    public static readonly Dictionary<Faction, GameObject> warpStations = new Dictionary<Faction, GameObject>();
    /// <summary>
    /// After Register this holds seven spawns: one per AI faction from FactionUnits, in AIFactions
    /// order, then PlayerReinforcements, then GuardianTrap.
    /// </summary>
    public static readonly List<GameObject> unitSpawns = new List<GameObject>();
    // The random events RandomEvents draws besides the reinforcements: environmental ones and resource stashes.
    public static readonly List<GameObject> environmentalEvents = new List<GameObject>(), resourceEvents = new List<GameObject>();
    // The shop entries research reveals (RevealItem.showOnConditionMet), by item name.
    public static readonly Dictionary<string, RevealItemScript.ShowOnConditionMet> reveals = new Dictionary<string, RevealItemScript.ShowOnConditionMet>();
    // The shop's units locked until unlocked with XP in the star map (their entry's PermanenceItem), by unit name.
    public static readonly Dictionary<string, GameStats.UnlockableItem> unlocks = new Dictionary<string, GameStats.UnlockableItem>();

    /// <summary>
    /// These are the shared items that the unit and item builders read. Register assigns them
    /// before their first use. The four plain turrets and the hangar stay unnamed: they are the
    /// ones placed in the units' own selections.
    /// </summary>
    static GameObject turret, laser, missileTurret, pointDefense, hangar, explosion;

    /// <summary>
    /// Clearing every collection first keeps a second boot from adding to the previous boot's
    /// entries. HostGame.Boot clears Resources just before calling this. The private fields are
    /// simply overwritten.
    /// </summary>
    public static void Register()
    {
        tiers.Clear();
        environmentalEvents.Clear();
        resourceEvents.Clear();
        warpStations.Clear();
        unitSpawns.Clear();
        reveals.Clear();
        unlocks.Clear();
        // Every prefab below is made inside this block. The scope is disposed when the block ends,
        // even if a builder throws.
        using (Prefab.Build())
        {
            // This effect is kept in a field because Events later hands it to the resource stash
            // as its explosion. It is registered under Explosions/Explosion2 a few lines further
            // down.
            explosion = Effect("Explosion2", 1f);
            // These seven effects go under "Explosions/", MarineCloneEffect included. BoltPool
            // loads them back by these paths, so they have to be registered before BoltPool runs.
            // A duration of 1 means each one gets a ParticleSystemAutoDestroy.
            foreach (string name in new[] { "BoltExplosion", "ExplosionMobile", "ExplosionMobile2x", "FinalShipExplosionSmall",
                "FinalShipExplosionMedium", "FinalShipExplosionLarge", "MarineCloneEffect" })
                Resources.Register("Explosions/" + name, Effect(name, 1f));
            Resources.Register("Explosions/Explosion2", explosion);
            // A duration of 0 means no auto-destroy. This effect stays once made and is only
            // reachable through the public field, not through Resources.
            buildSparkEffect = Effect("BuildSparkEffect", 0f);
            Resources.Register("Misc/CaptureSparksEffect2", Effect("CaptureSparksEffect2", 0f));
            Resources.Register("Materials/SectorLineMaterial", new Material(Shader.Find("Sprites/Default")) { name = "SectorLineMaterial" });
            Resources.Register("JumpHoles/JumpInHoleSchillae", JumpHole("JumpInHoleSchillae"));
            Resources.Register("JumpHoles/JumpInHoleGuardian", JumpHole("JumpInHoleGuardian"));
            // Icons/IconGenericHangar has to be registered before the player's fighter hangar
            // loads it as its item icon.
            Resources.Register("Icons/IconGenericHangar", SceneTable.UI("IconGenericHangar", null, typeof(Image)));
            soundObject = SceneTable.Obj("SoundObject", null, typeof(AudioSource));
            // AudioClip.Create takes 44100 samples on one channel at 44100 Hz, not streamed. 44100
            // / 44100 gives a one-second clip for the sound object to play.
            soundObject.GetComponent<AudioSource>().clip = AudioClip.Create("Sound", 44100, 1, 44100, false);
            soundObject.AddComponent<SoundObjectScript>();

            // The bolt pool is built before the turrets because TurretItem reads boltPoolManager
            // and takes missileBolt or projectileBolt1 from it.
            boltPoolManager = BoltPool();
            // The arguments are range, recharge time, hull damage and shield damage. For example,
            // the laser has range 7, recharges in 4, and deals 30 to both hull and shield.
            turret = TurretItem("ProjectileTurret", "TurretProjectile", 6f, 1.5f, 20f, 15f);
            laser = TurretItem("LaserTurret", "TurretEnergy", 7f, 4f, 30f, 30f);
            // This turret's shield damage of 0 means its missiles hurt only hulls.
            missileTurret = TurretItem("MissileTurret", "TurretMissile", 8f, 3f, 40f, 0f);
            pointDefense = TurretItem("PDTurret", "PointDefenseTurret", 4f, 0.8f, 5f, 5f);
            // The shop's items: the same turrets under their names in the global turret upgrades (the units' own stay unnamed);
            // the missile turret shows once the homing research gets there.
            Resources.Register("Turrets/ProjectileTurret", TurretItem("ProjectileTurret", "TurretProjectile", 6f, 1.5f, 20f, 15f, UpgradableItem.TurretName.ProjectileTurret));
            Resources.Register("Turrets/LaserTurret", TurretItem("LaserTurret", "TurretEnergy", 7f, 4f, 30f, 30f, UpgradableItem.TurretName.LaserTurret));
            Resources.Register("Turrets/MissileTurret", TurretItem("MissileTurret", "TurretMissile", 8f, 3f, 40f, 0f, UpgradableItem.TurretName.MissileTurret));
            // reveals is keyed by the item's name, which matches the GameObject name that
            // TurretItem gives.
            reveals["MissileTurret"] = RevealItemScript.ShowOnConditionMet.MissileTurret;
            Resources.Register("Turrets/PDTurret", TurretItem("PDTurret", "PointDefenseTurret", 4f, 0.8f, 5f, 5f, UpgradableItem.TurretName.PointDefenseTurret));
            // The generic hangar launches Neutral fighters. FactionUnits puts it into each tier 4
            // ship's hangarSelection, so it must exist before the faction loop.
            hangar = HangarItem("FighterHangar", Fighter("Fighter"));
            Resources.Register("Hangars/FighterHangar", hangar);
            // The tag "Fighter" with Faction.Player makes Ship pick PlayerFighterAI and
            // PlayerFighterScript for the launched craft. The playerHangar type replaces the plain
            // Hangar component.
            GameObject playerHangarItem = HangarItem("PlayerFighterHangar", Ship("PlayerFighter", "Fighter", Faction.Player, UnitTier.Tier1, 1, 0), typeof(playerHangar));
            playerHangarItem.GetComponent<Hangar>().turretEnumName = UpgradableItem.TurretName.FighterHangar;
            playerHangarItem.GetComponent<Hangar>().itemIcon = (GameObject)Resources.Load("Icons/IconGenericHangar");
            Resources.Register("Hangars/PlayerFighterHangar", playerHangarItem);
            // The boarding hangar: on command it sends one boarder with the unit's marines to board the focused enemy.
            GameObject playerBoarder = Ship("PlayerBoarder", "Fighter", Faction.Player, UnitTier.Tier1, 1, 0);
            // The tag changes only after Ship and Unit have chosen their components from the
            // "Fighter" tag.
            playerBoarder.tag = "Boarder";
            Hangar boarding = HangarItem("PlayerBoardingHangar", playerBoarder, typeof(playerHangar)).GetComponent<Hangar>();
            boarding.turretEnumName = UpgradableItem.TurretName.BoardingHangar;
            boarding.itemIcon = playerHangarItem.GetComponent<Hangar>().itemIcon;
            boarding.hangarType = Hangar.HangarType.Boarding;
            boarding.launchMode = Hangar.LaunchMode.LaunchOnCommand;
            boarding.shipAttackBehavior = ShipAI.ShipAttackBehavior.BoardTarget;
            // This chained assignment sets both values to 1: one squad of one boarder per command.
            boarding.amountSquads = boarding.amountPerSquad = 1;
            boarding.oneBuildTime = 2f;
            Resources.Register("Hangars/PlayerBoardingHangar", boarding.gameObject);

            // This runs after laser, missileTurret and hangar exist, since FactionUnits arms the
            // defence station and tiers 4 and 5 with them.
            foreach (Faction faction in AIFactions) FactionUnits(faction);
            GameObject guardianFighter = Ship("GuardianFighter", "Fighter", Faction.Guardian, UnitTier.Tier1, 1, 0);
            GameObject guardianShip = Ship("GuardianShip", "Ship", Faction.Guardian, UnitTier.Tier3, 2, 1);
            // The trap spawns the Guardian fighter for tiers 1 and 2 and the Guardian ship for
            // tiers 3 to 5.
            GameObject guardianTrap = UnitSpawn("GuardianTrap", Faction.Guardian, guardianFighter, guardianShip);
            Resources.Register("RandomEvents/GuardianTrap", guardianTrap);
            // The same ship object also stays under "Objects/Guardian/GuardianShip", where Ship
            // registered it. This line adds a second path to it.
            Resources.Register("Objects/Tutorial/Guardian Lightscout", guardianShip);
            // The player's build list, sold in the reinforcement menu (Resources "Objects/Player/"): ships (a corvette, a harvester
            // that collects debris, shown once the scrap research gets there, a marine clone that tops up its allies' marines, sold
            // once unlocked with XP) and stations (a defence station, a teleport hub).
            GameObject playerShip = Ship("PlayerCorvette", "Ship", Faction.Player, UnitTier.Tier3, 2, 1);
            // With 1 turret slot and 0 point-defence slots, this Tier2 ship gets a collider of 1 +
            // 0.25 × (int)Tier2.
            GameObject harvester = Ship("PlayerHarvester", "Harvester", Faction.Player, UnitTier.Tier2, 1, 0);
            reveals[harvester.name] = RevealItemScript.ShowOnConditionMet.Harvester;
            GameObject marineClone = Ship("PlayerMarineClone", "Ship", Faction.Player, UnitTier.Tier3, 1, 1);
            // unlocks is keyed by the GameObject name, as reveals is.
            unlocks[marineClone.name] = GameStats.UnlockableItem.UnitMarineClone;
            // This child with LineRenderer, CircleRenderer and MarineClone sits under the clone
            // ship's root. Its circle is drawn around that root.
            GameObject clone = SceneTable.Obj("MarineClone", marineClone.transform, typeof(LineRenderer), typeof(CircleRenderer), typeof(MarineClone));
            clone.GetComponent<CircleRenderer>().objectToDrawAround = marineClone;
            GameObject playerStation = Station("PlayerDefenceStation", "Station", Faction.Player, UnitTier.Def1, 2);
            GameObject teleportHub = WarpStation("PlayerTeleportHub", Faction.Player);
            // Costs are set after building because Ship and Station leave cost unset. Each one is
            // read from the ShipUnit on the "ShipSprite" child.
            playerShip.transform.Find("ShipSprite").GetComponent<ShipUnit>().cost = 300;
            harvester.transform.Find("ShipSprite").GetComponent<ShipUnit>().cost = 400;
            harvester.transform.Find("ShipSprite").GetComponent<ShipUnit>().maxShieldAmount = 0f; // a shield would take the debris (ShipUnit)
            marineClone.transform.Find("ShipSprite").GetComponent<ShipUnit>().cost = 600;
            playerStation.transform.Find("ShipSprite").GetComponent<ShipUnit>().cost = 500;
            teleportHub.transform.Find("ShipSprite").GetComponent<ShipUnit>().cost = 1000;
            // Both player stations get the CapturePoint save list. The ships keep the default one.
            foreach (GameObject station in new[] { playerStation, teleportHub })
                station.transform.Find("ShipSprite").GetComponent<ShipUnit>().designSaveList = ShipUnit.DesignSaveList.CapturePoint;
            // The frigate is made inline: Tier4, with 3 turret slots and 2 point-defence slots.
            // Ship still registers it under Objects/Player/PlayerFrigate.
            unitSpawns.Add(UnitSpawn("PlayerReinforcements", Faction.Player, playerShip, Ship("PlayerFrigate", "Ship", Faction.Player, UnitTier.Tier4, 3, 2)));
            unitSpawns.Add(guardianTrap);
            // Events comes last. It uses the explosion field and the pool's nukeBolt, which the
            // reflection loop in BoltPool filled.
            Events();
        }
    }

    // A faction's build lists: a defence station and ships of tiers 1 to 6 (the station and tier 5 with missiles, tier 4 with
    // lasers and a hangar, a boarder beside tier 3), a warp station, and its reinforcements.
    static void FactionUnits(Faction faction)
    {
        // f is the faction's enum name. It prefixes every unit name and forms the Resources folder
        // "Objects/" + f.
        string f = faction.ToString();
        // Seven slots: index 0 is the station and indices 1 to 6 are the tiers filled in the loop.
        // Index n lines up with loop tier n.
        List<GameObject>[] lists = new List<GameObject>[7];
        lists[0] = new List<GameObject> { Station(f + "DefenceStation", "Station", faction, UnitTier.Def1, 3) };
        // Arm replaces the default projectile turret that Unit put in the station's selection,
        // leaving missiles only.
        Arm(lists[0][0], missileTurret);
        for (int tier = 1; tier <= 6; tier++)
        {
            // The unit tier is the loop index plus one, so stats scale by tier + 1. Slots use
            // integer division. Loop tier 1 gives 1 turret slot and 0 point-defence slots, tier 3
            // gives 2 and 1, tier 6 gives 4 and 2. Math.Min caps turret slots at 4. Example, loop
            // tier 2: (int) value 3, hull 450, shield 180, collider 1.75, maxSpeed 1.5.
            GameObject ship = Ship(f + "Tier" + tier, "Ship", faction, (UnitTier)(tier + 1), Math.Min(1 + tier / 2, 4), tier / 3);
            if (tier == 4)
            {
                Arm(ship, laser);
                // The hangar slot is tagged "Hangar" and placed 0.5 below the sprite's centre. The
                // generic hangar added to hangarSelection is what fills it.
                Slot("Hangar1", "Hangar", ship.transform.Find("ShipSprite"), new Vector3(0, -0.5f, 0));
                ship.transform.Find("ShipSprite").GetComponent<ShipUnit>().hangarSelection.Add(hangar);
            }
            if (tier == 5) Arm(ship, missileTurret);
            lists[tier] = new List<GameObject> { ship };
            Resources.Register("Objects/" + f + "/" + ship.name, ship);
        }
        // Tagged "Boarder", not "Fighter", this unit gets EnemyShipAI, ShipUnit and full health
        // bars. Its name's ending still gives it the short 0.1 stopping distance.
        lists[3].Add(Ship(f + "Boarder", "Boarder", faction, UnitTier.Tier3, 1, 0));
        tiers[faction] = lists;
        warpStations[faction] = WarpStation(f + "WarpStation", faction);
        // The reinforcements use the tier 1 ship as the small unit and lists[3][0] as the large
        // one. Index 0 of list 3 is the tier 3 ship, since the boarder was appended after it.
        unitSpawns.Add(UnitSpawn(f + "Reinforcements", faction, lists[1][0], lists[3][0]));
    }

    // The turret a unit's turret slots are filled with.
    static void Arm(GameObject unit, GameObject item)
    {
        // The selection is cleared rather than appended to, so only the given item remains.
        List<GameObject> selection = unit.transform.Find("ShipSprite").GetComponent<ShipUnit>().turretSelection;
        selection.Clear();
        selection.Add(item);
    }

    // A station whose "TeleportHub" charges, then warps the faction's ships ordered into its radius.
    static GameObject WarpStation(string name, Faction faction)
    {
        // The warp station is tagged "TeleportHub" and is a Tier3 station with one turret slot and
        // one point-defence slot.
        GameObject warpStation = Station(name, "TeleportHub", faction, UnitTier.Tier3, 1);
        // The hub is a child of the station. The CircleRenderer fetched below is read from this
        // hub object, not from the station.
        GameObject hub = SceneTable.UI("TeleportHub", warpStation.transform, typeof(LineRenderer));
        TeleportHub teleportHub = hub.AddComponent<TeleportHub>();
        teleportHub.radius = 3f;
        // The hub charges for 30 seconds before it warps. Its radius of 3 is the area it covers.
        teleportHub.secondsToCharge = 30;
        teleportHub.timerSlider = Bar("TimerSlider", hub.transform);
        teleportHub.engine = SceneTable.Obj("Engine", hub.transform);
        hub.GetComponent<CircleRenderer>().objectToDrawAround = warpStation;
        return warpStation;
    }

    // ---- units: a root with its AI, "ShipSprite" with the ShipUnit and its slots, the health bars and selection box ----

    static GameObject Ship(string name, string tag, Faction faction, UnitTier tier, int turretSlots, int pdSlots)
    {
        // The fighter flag comes only from the tag. A caller that later retags a fighter, as
        // Register does for the boarder, keeps the fighter setup.
        bool fighter = tag == "Fighter";
        // There are four combinations: a player fighter gets PlayerFighterAI and
        // PlayerFighterScript, another fighter gets ShipAI and EnemyFighterScript, a player ship
        // gets PlayerShipAI and PlayerShip, and any other ship gets EnemyShipAI and ShipUnit.
        Type ai = fighter ? (faction == Faction.Player ? typeof(PlayerFighterAI) : typeof(ShipAI))
            : faction == Faction.Player ? typeof(PlayerShipAI) : typeof(EnemyShipAI);
        Type unit = fighter ? (faction == Faction.Player ? typeof(PlayerFighterScript) : typeof(EnemyFighterScript))
            : faction == Faction.Player ? typeof(PlayerShip) : typeof(ShipUnit);
        // The collider's side is 0.4 for fighters, otherwise 1 + 0.25 × the tier's int value. A
        // tier value of 4 gives 2.
        GameObject root = Unit(name, tag, faction, tier, ai, unit, fighter ? 0.4f : 1f + 0.25f * (int)tier, turretSlots, pdSlots);
        Acceleration acceleration = root.AddComponent<Acceleration>();
        // Speed falls by 0.1 per tier value. A value of 7 gives 1.8 − 0.7 = 1.1. Fighters always
        // get 3.
        acceleration.maxSpeed = fighter ? 3f : 1.8f - 0.1f * (int)tier;
        acceleration.acceleration = fighter ? 2f : 0.6f;
        acceleration.brakingSpeed = fighter ? 2f : 0.8f;
        SpaceshipAI spaceshipAI = root.AddComponent<SpaceshipAI>();
        spaceshipAI.acceleration = acceleration;
        // Two keys make a straight ramp from (0,0) to (1,1), so turning eases in proportion.
        spaceshipAI.turningEase = new AnimationCurve();
        spaceshipAI.turningEase.AddKey(0f, 0f);
        spaceshipAI.turningEase.AddKey(1f, 1f);
        spaceshipAI.stoppingDistance = name.EndsWith("Boarder") ? 0.1f : 0.5f; // a boarder (the player's is a fighter) docks: it boards within 0.3 (ShipAI), 0.4 (EnemyShipAI)
        spaceshipAI.orbitDistance = 3f;
        // The lookup by ShipAI relies on each of the AI types Unit added being a ShipAI.
        ShipAI shipAI = root.GetComponent<ShipAI>();
        shipAI.shipOrbitDistance = fighter ? 1.5f : 3f;
        shipAI.shipRotationSpeed = 2f;
        shipAI.maxDefensiveDistance = 4.5f;
        Transform sprite = root.transform.Find("ShipSprite");
        // Each ship gets an engine under the sprite, with particles and a glow nested below it.
        GameObject engine = SceneTable.Obj("Engine", sprite, typeof(EngineExhaustScript));
        GameObject particles = SceneTable.Obj("EngineParticles", engine.transform, typeof(ParticleSystem));
        SceneTable.Obj("EngineGlow", particles.transform, typeof(ParticleSystem), typeof(ExtraEngineParticleScript));
        // This lookup, like all the others by "ShipSprite" in this class, relies on every chosen
        // unit type being a ShipUnit.
        ShipUnit shipUnit = sprite.GetComponent<ShipUnit>();
        // A fighter has 60 hull and no shield. A ship has 150 hull and 60 shield per tier value,
        // so value 3 gives 450 and 180.
        shipUnit.maxHullAmount = fighter ? 60f : 150f * (int)tier;
        shipUnit.maxShieldAmount = fighter ? 0f : 60f * (int)tier;
        shipUnit.maxScaleSize = 1f;
        shipUnit.growFactor = 0.2f;
        if (fighter) shipUnit.turretSelection.Add(turret);
        Resources.Register("Objects/" + faction + "/" + name, root); // where a loaded game finds its units (LevelMaster)
        return root;
    }

    static GameObject Station(string name, string tag, Faction faction, UnitTier tier, int turretSlots)
    {
        // Stations use StationaryAI, a fixed collider of size 2 and exactly one point-defence
        // slot. The player's stations get PlayerShip as their unit script.
        GameObject root = Unit(name, tag, faction, tier, typeof(StationaryAI), faction == Faction.Player ? typeof(PlayerShip) : typeof(ShipUnit), 2f, turretSlots, 1);
        root.GetComponent<ShipAI>().unitType = ShipAI.UnitType.Station;
        root.AddComponent<Acceleration>(); // maxSpeed 0: research and group speeds read every unit's Acceleration
        ShipUnit shipUnit = root.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        // Hull and shield here are the same for every station tier.
        shipUnit.maxHullAmount = 1500f;
        shipUnit.maxShieldAmount = 500f;
        SceneTable.Obj("Engine", shipUnit.transform);
        Resources.Register("Objects/" + faction + "/" + name, root);
        return root;
    }

    // The parts every unit has; the enemy bases and the player's battlestation in the scene are built with it too.
    public static GameObject Unit(string name, string tag, Faction faction, UnitTier tier, Type ai, Type unit, float size, int turretSlots, int pdSlots)
    {
        // The root carries the LineRenderer and the Revealer. Every other part hangs under it or
        // under "ShipSprite".
        GameObject root = SceneTable.Obj(name, null, typeof(LineRenderer), typeof(Revealer));
        root.tag = tag;
        Revealer revealer = root.GetComponent<Revealer>();
        // The reveal radius is set twice, as a float and as an int, both 7.
        revealer.setRevealRadius = 7f;
        revealer.radius = 7;
        // The sprite child carries the unit script passed in, so the type decides both the player
        // or enemy behaviour and the ShipUnit fields set below.
        GameObject sprite = SceneTable.Obj("ShipSprite", root.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), unit);
        sprite.GetComponent<SpriteRenderer>().sprite = SceneTable.BlankSprite(name);
        sprite.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
        // As a trigger, the collider reports overlaps and does not push other bodies.
        sprite.GetComponent<BoxCollider2D>().isTrigger = true;
        ShipUnit shipUnit = sprite.GetComponent<ShipUnit>();
        shipUnit.faction = faction;
        shipUnit.unitTier = tier;
        shipUnit.laserTint = Color.white;
        shipUnit.resourcesRaceFolder = faction.ToString();
        // What PopulateTurretSlots draws from: on its own for the AI's units, when spawned for the player's.
        shipUnit.turretSelection.Add(turret);
        shipUnit.pointDefenseSelection.Add(pointDefense);
        // Slot x is 0.3i − 0.45n for slot i of n, at y 0.2. With n = 2 the slots sit at −0.6 and
        // −0.3. With n = 1 the single slot sits at −0.15.
        for (int i = 1; i <= turretSlots; i++) Slot("TurretSlot" + i, "TurretSlot", sprite.transform, new Vector3(0.3f * i - 0.45f * turretSlots, 0.2f, 0));
        // Point-defence slots sit in a row at y −0.3, at x = 0.3, 0.6 and so on.
        for (int i = 1; i <= pdSlots; i++) Slot("PointDefense" + i, "PointDefense", sprite.transform, new Vector3(0.3f * i, -0.3f, 0));
        // Fighters skip the health canvas, shield and selection box. Only the tag decides this.
        if (tag != "Fighter")
        {
            GameObject health = SceneTable.UI("HealthCanvas", root.transform, typeof(Canvas), typeof(HealthBarControllerScript));
            // The canvas sits 0.7 × size above the root. A station of size 2 puts it at 1.4.
            health.transform.localPosition = new Vector3(0, size * 0.7f, 0);
            Bar("HullBar", health.transform);
            Bar("ShieldBar", health.transform);
            Bar("MarinesBar", health.transform);
            GameObject shield = SceneTable.Obj("Shield", sprite.transform, typeof(ShieldScript));
            // The shield holds a reference to this unit's own health canvas.
            shield.GetComponent<ShieldScript>().healthCanvas = health;
            SceneTable.Obj("ShieldLeft", shield.transform, typeof(SpriteRenderer));
            SceneTable.Obj("ShieldRight", shield.transform, typeof(SpriteRenderer));
            GameObject selected = SceneTable.Obj("UnitSelected", root.transform);
            for (int i = 1; i <= 4; i++) SceneTable.Obj("uiBoxCorner" + i, selected.transform, typeof(SpriteRenderer));
            // The selection box and its four corners are created inactive.
            selected.SetActive(false);
        }
        SceneTable.Obj("MoveIcon", root.transform, typeof(SpriteRenderer)); // the move order's marker: ShipAI gives it its MoveIconScript
        // The AI goes on last, once the sprite, slots and canvas exist. Ship and Station then
        // fetch it as ShipAI to set its fields.
        root.AddComponent(ai);
        return root;
    }

    static void Slot(string name, string tag, Transform parent, Vector3 position)
    {
        GameObject slot = SceneTable.Obj(name, parent);
        // The tag is how the slot is told apart: "TurretSlot", "PointDefense" or "Hangar".
        slot.tag = tag;
        slot.transform.localPosition = position;
    }

    // A health bar: a slider with the "Fill Area/Fill" image the units colour.
    static Slider Bar(string name, Transform parent)
    {
        Slider slider = SceneTable.UI(name, parent, typeof(Slider)).GetComponent<Slider>();
        // A value of 1 starts the bar full.
        slider.value = 1f;
        GameObject area = SceneTable.UI("Fill Area", slider.transform);
        SceneTable.UI("Fill", area.transform, typeof(Image));
        return slider;
    }

    static GameObject Fighter(string name)
    {
        // This Neutral Tier1 fighter, with one turret slot and no point-defence slot, is only used
        // as the generic hangar's craft.
        return Ship(name, "Fighter", Faction.Neutral, UnitTier.Tier1, 1, 0);
    }

    // ---- items placed in slots ----

    // A turret by its tag: projectiles (TurretProjectile, PointDefenseTurret), a laser (TurretEnergy: the beam's muzzle, end and
    // the hit point it moves onto the target), homing missiles (TurretMissile); each with the shot's sound.
    static GameObject TurretItem(string name, string tag, float range, float recharge, float hullDamage, float shieldDamage,
        UpgradableItem.TurretName turretName = UpgradableItem.TurretName.Unnamed)
    {
        // The tag decides the kind: "TurretEnergy" is a laser and "TurretMissile" is homing. Any
        // other tag gives a plain projectile turret.
        bool isLaser = tag == "TurretEnergy", isHoming = tag == "TurretMissile";
        GameObject go = SceneTable.Obj(name, null);
        go.tag = tag;
        SceneTable.Obj("TurretSprite", go.transform, typeof(SpriteRenderer));
        GameObject gunPoint = SceneTable.Obj("GunPoint", go.transform);
        gunPoint.transform.localPosition = new Vector3(0.2f, 0, 0);
        if (isLaser)
        {
            go.AddComponent<LineRenderer>();
            SceneTable.Obj("Muzzle", go.transform, typeof(SpriteRenderer));
            SceneTable.Obj("LaserEnd", go.transform, typeof(SpriteRenderer));
            GameObject hitPoint = SceneTable.Obj("HitPoint", go.transform, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(LaserHitPointScript));
            hitPoint.tag = "LaserHitPoint";
            hitPoint.GetComponent<CircleCollider2D>().radius = 0.1f;
            hitPoint.GetComponent<CircleCollider2D>().isTrigger = true;
            hitPoint.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        // A laser gets the Laser component in place of Turret. The cast below relies on this.
        Turret t = isLaser ? go.AddComponent<Laser>() : go.AddComponent<Turret>();
        if (isLaser)
        {
            Laser beam = (Laser)t;
            beam.fireLength = 1f;
            beam.igniteLaserTime = 0.3f;
            beam.laserLineWidth = 0.05f;
        }
        t.turretEnumName = turretName;
        // The sound follows the tag: laser, missile or point-defence sounds for those kinds, and
        // the projectile sound for the rest.
        t.soundObject = isLaser ? SoundPoolManager.SoundObjectEnum.laserSO : isHoming ? SoundPoolManager.SoundObjectEnum.missileSO
            : tag == "PointDefenseTurret" ? SoundPoolManager.SoundObjectEnum.pdBolterSO : SoundPoolManager.SoundObjectEnum.projectileSO;
        BoltPoolManager pool = boltPoolManager.GetComponent<BoltPoolManager>();
        // Every non-homing turret, the laser included, is handed projectileBolt1.
        t.projectile = isHoming ? pool.missileBolt : pool.projectileBolt1;
        t.boltPoolManager = boltPoolManager;
        t.isHoming = isHoming;
        // Only non-homing turrets aim ahead of the target.
        t.isPredict = !isHoming;
        t.cost = 500;
        t.range = range;
        t.rechargeTime = recharge;
        t.projectileSpeed = isHoming ? 2f : 8f;
        t.accuracy = 80f;
        t.hullDamage = hullDamage;
        t.shieldDamage = shieldDamage;
        t.burstRate = 1;
        t.burstInterval = 0.1f;
        t.turretRotateSpeed = 6f;
        // Point defence is set to target missiles. Every other turret targets large ships.
        t.turretTargetShipMode = tag == "PointDefenseTurret" ? Turret.TargetShipMode.Missile : Turret.TargetShipMode.LargeShip;
        t.itemIcon = SceneTable.UI(name + "Icon", go.transform, typeof(Image));
        // LocalizeTermHolder's term is the object's name, so each turret's term equals its prefab
        // name.
        go.AddComponent<LocalizeTermHolder>()._Term = name; // the name the shop and the XP unlock window show
        // Each stat can be upgraded three times at 20 a step. Range steps by 0.5, damage by 5,
        // recharge by 0.1, accuracy by 5 and speed by 1. Burst has no increment set here.
        t.rangeUpgrades = t.hullDamageUpgrades = t.shieldDamageUpgrades = t.rechargeUpgrades = t.accuracyUpgrades = t.burstUpgrades = t.speedUpgrades = 3;
        t.rangeUpgrCost = t.hullDamageUpgrCost = t.shieldDamageUpgrCost = t.rechargeUpgrCost = t.accuracyUpgrCost = t.burstUpgrCost = t.speedUpgrCost = 20;
        t.rangeUpgrIncr = 0.5f;
        t.hullDamageUpgrIncr = t.shieldDamageUpgrIncr = 5;
        t.rechargeUpgrIncr = 0.1f;
        t.accuracyUpgrIncr = 5;
        t.speedUpgrIncr = 1f;
        return go;
    }

    static GameObject HangarItem(string name, GameObject fighter, Type type = null)
    {
        GameObject go = SceneTable.Obj(name, null);
        go.tag = "HangarItem";
        SceneTable.Obj("HangarSprite", go.transform, typeof(SpriteRenderer));
        SceneTable.Obj("LaunchPosition", go.transform);
        // The type must be a Hangar or derive from it, or the cast throws. With null the plain
        // Hangar is used.
        Hangar h = (Hangar)go.AddComponent(type ?? typeof(Hangar));
        h.turretEnumName = UpgradableItem.TurretName.Unnamed;
        h.hangarSelection = fighter;
        h.cost = 800;
        h.amountSquads = 1;
        // One squad of three fighters, each taking 8 seconds to build.
        h.amountPerSquad = 3;
        h.unlimitedBuild = true;
        h.oneBuildTime = 8f;
        h.launchBufferTime = 0.5f;
        h.maxDefensiveDistance = 4.5f;
        h.launchMode = Hangar.LaunchMode.LaunchWhenBuilt;
        h.shipBehavior = ShipAI.ShipBehavior.Defensive;
        h.shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusAny;
        h.shipAttackBehavior = ShipAI.ShipAttackBehavior.AttackAndOrbit;
        h.range = 3f;
        h.rechargeTime = 1f;
        h.projectileSpeed = 8f;
        h.accuracy = 70f;
        h.hullDamage = 8f;
        h.shieldDamage = 8f;
        h.burstRate = 1;
        return go;
    }

    // ---- bolts, effects and the pool that hands them out ----

    static GameObject BoltPool()
    {
        GameObject go = SceneTable.Obj("BoltPoolManager", null);
        SceneTable.Obj("InitialPooledObjects", go.transform);
        BoltPoolManager pool = go.AddComponent<BoltPoolManager>();
        GameObject boltExplosion = (GameObject)Resources.Load("Explosions/BoltExplosion");
        // GetFields() with no flags returns public fields only. A field is taken only if it is
        // typed GameObject and its name holds "Bolt". The match is ordinal and case-sensitive, so
        // "missileBolt" matches while a name with only a lowercase "bolt" does not.
        foreach (var field in typeof(BoltPoolManager).GetFields())
        {
            if (field.FieldType != typeof(GameObject) || !field.Name.Contains("Bolt")) continue;
            // The first letter is capitalised, so the field "missileBolt" gives an object named
            // "MissileBolt".
            string boltName = char.ToUpper(field.Name[0]) + field.Name.Substring(1);
            if (boltName == "BlackholeBolt") boltName = "BlackHoleBolt";
            // Missiles (MissileScript) can be shot down: point defence targets them.
            bool missile = boltName == "MissileBolt";
            // Only the missile bolt gets MissileScript and the "Missile" tag. Point defence
            // targets that tag. Every other bolt is a "Projectile".
            GameObject bolt = SceneTable.Obj(boltName, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), missile ? typeof(MissileScript) : typeof(ProjectileScript));
            bolt.tag = missile ? "Missile" : "Projectile";
            if (missile) bolt.GetComponent<MissileScript>().hullAmount = 10f;
            bolt.GetComponent<BoxCollider2D>().size = missile ? new Vector2(0.4f, 0.4f) : new Vector2(0.2f, 0.2f);
            bolt.GetComponent<BoxCollider2D>().isTrigger = true;
            // On the missile this lookup finds its MissileScript, so it relies on MissileScript
            // being a ProjectileScript.
            bolt.GetComponent<ProjectileScript>().boltExplosion = boltExplosion;
            bolt.GetComponent<ProjectileScript>().smallBoltExplosion = boltExplosion;
            field.SetValue(pool, bolt);
        }
        // Only projectileBolt1 has its pooled count set here, at 20.
        pool.numProjectileBolt1ToSpawn = 20;
        pool.marineCloneEffect = (GameObject)Resources.Load("Explosions/MarineCloneEffect");
        pool.explosionMobile = (GameObject)Resources.Load("Explosions/ExplosionMobile");
        pool.explosionMobile2x = (GameObject)Resources.Load("Explosions/ExplosionMobile2x");
        pool.finalShipExplosionSmall = (GameObject)Resources.Load("Explosions/FinalShipExplosionSmall");
        pool.finalShipExplosionMedium = (GameObject)Resources.Load("Explosions/FinalShipExplosionMedium");
        pool.finalShipExplosionLarge = (GameObject)Resources.Load("Explosions/FinalShipExplosionLarge");
        // All six debris kinds are worth 10 cash and no upgrade points. The upgrade point below is
        // worth 1 upgrade and no cash.
        pool.debris1 = Resource("Debris1", 10, 0);
        pool.debris2 = Resource("Debris2", 10, 0);
        pool.debris3 = Resource("Debris3", 10, 0);
        pool.debris4 = Resource("Debris4", 10, 0);
        pool.debris5 = Resource("Debris5", 10, 0);
        pool.debris6 = Resource("Debris6", 10, 0);
        pool.upgradePoint = Resource("UpgradePoint", 0, 1);
        return go;
    }

    // Scrap and upgrade points a destroyed unit drops: they drift to the nearest base and are picked up.
    static GameObject Resource(string name, int cash, int upgrade)
    {
        GameObject go = SceneTable.Obj(name, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(ResourceScript));
        go.tag = "Debris";
        go.GetComponent<CircleCollider2D>().radius = 0.1f;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        // A drag of 2 slows the drifting pickup. ResourceScript caps its speed at 4.
        go.GetComponent<Rigidbody2D>().drag = 2f;
        ResourceScript resource = go.GetComponent<ResourceScript>();
        resource.startGravitation = 1f;
        resource.maxSpeed = 4f;
        resource.cashValue = cash;
        resource.upgradeValue = upgrade;
        return go;
    }

    // A particle effect that removes itself (duration 0: one that stays, switched on and off by its owner).
    static GameObject Effect(string name, float duration)
    {
        GameObject go = SceneTable.Obj(name, null, typeof(ParticleSystem));
        // Only a positive duration gets a ParticleSystemAutoDestroy.
        if (duration > 0f) go.AddComponent<ParticleSystemAutoDestroy>().duration = duration;
        return go;
    }

    static GameObject JumpHole(string name)
    {
        GameObject go = SceneTable.Obj(name, null);
        GameObject blackHole = SceneTable.Obj("BlackHole", go.transform, typeof(SpriteRenderer));
        SceneTable.Obj("Overlay", blackHole.transform, typeof(SpriteRenderer));
        SceneTable.Obj("StormCloud", go.transform, typeof(SpriteRenderer));
        SceneTable.Obj("Lightning", go.transform, typeof(SpriteRenderer));
        JumpInScript jump = go.AddComponent<JumpInScript>();
        // The jump hole closes after 5 seconds and grows by 0.05.
        jump.secondsToClosing = 5f;
        jump.growFactor = 0.05f;
        return go;
    }

    static GameObject UnitSpawn(string name, Faction faction, GameObject small, GameObject large)
    {
        GameObject go = SceneTable.Obj(name, null, typeof(UnitSpawn), typeof(RandomEvent), typeof(LocalizeTermHolder));
        UnitSpawn spawn = go.GetComponent<UnitSpawn>();
        spawn.faction = faction;
        // One unit each is set for tiers 3 to 5. The other tiers' counts are left as they are.
        spawn.tier3ToSpawn = spawn.tier4ToSpawn = spawn.tier5ToSpawn = 1;
        // Tiers 1 and 2 draw the small unit and tiers 3 to 5 draw the large one.
        spawn.tier1Units.Add(small);
        spawn.tier2Units.Add(small);
        foreach (List<GameObject> list in new[] { spawn.tier3Units, spawn.tier4Units, spawn.tier5Units }) list.Add(large);
        // Every spawn shares the same term and title, "Reinforcements", whatever its faction.
        go.GetComponent<LocalizeTermHolder>()._Term = "Reinforcements";
        go.GetComponent<LocalizeTermHolder>()._Title = "Reinforcements";
        return go;
    }

    // ---- random events: an electronic storm, an asteroid field and a black hole; a resource stash; the ability bolt's blast ----

    static void Events()
    {
        GameObject storm = Event("ElectronicStorm", RandomEvents.RandomEventSpecified.ElectronicStorm, typeof(AreaOfEffect), typeof(ElectronicStorm));
        SceneTable.Obj("Cloud", storm.transform, typeof(SpriteRenderer));
        SceneTable.Obj("Lightning", storm.transform, typeof(SpriteRenderer));
        AreaOfEffect stormEffect = storm.GetComponent<AreaOfEffect>();
        // The storm reaches every unit, not only enemies, and switches their turrets off within a
        // radius of 4 for 30 seconds.
        stormEffect.affectsAllUnits = stormEffect.disablesTurrets = true;
        stormEffect.effectRadius = 4f;
        stormEffect.effectDuration = 30f;
        ElectronicStorm lightning = storm.GetComponent<ElectronicStorm>();
        lightning.maxAlphaOnSprites = 0.8f;
        lightning.randomLightningPosX = lightning.randomLightningPosY = 3;
        lightning.startLightningScale = 1f;
        lightning.randomLightningScale = 0.3f;
        lightning.randomLightningRotation = 120f;
        lightning.lightningInterval = 1.5f;
        lightning.randomInterval = 0.5f;

        // The asteroid is only a template that the field holds. It is not itself added to any
        // event list.
        GameObject asteroid = SceneTable.Obj("Asteroid", null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(AsteroidScript));
        asteroid.tag = "Asteroid";
        asteroid.GetComponent<CircleCollider2D>().isTrigger = true;
        asteroid.GetComponent<Rigidbody2D>().isKinematic = true;
        GameObject field = Event("AsteroidField", RandomEvents.RandomEventSpecified.AsteroidField, typeof(AsteroidField));
        field.GetComponent<AsteroidField>().asteroidPrefab = asteroid;
        GameObject blackHole = Event("BlackHole", RandomEvents.RandomEventSpecified.BlackHole, typeof(BlackHoleScript));
        SceneTable.Obj("BlackHoleSprite", blackHole.transform, typeof(SpriteRenderer));
        blackHole.GetComponent<BlackHoleScript>().rotateZSpeed = 20f;
        // These three are the environmental events. The stash below is kept apart in
        // resourceEvents.
        environmentalEvents.AddRange(new[] { storm, field, blackHole });

        // The stash opens (animator trigger "isTriggered") when a ship reaches it; StashEnd, on the state the trigger leads to,
        // removes it.
        GameObject stash = Event("ResourceStash", RandomEvents.RandomEventSpecified.ResourceStash, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(Animator), typeof(ResourceStash));
        stash.GetComponent<CircleCollider2D>().isTrigger = true;
        stash.GetComponent<Rigidbody2D>().isKinematic = true;
        // The "isTriggered" trigger maps to a one-element list holding a new StashEnd.
        stash.GetComponent<Animator>().triggeredStates["isTriggered"] = new List<StateMachineBehaviour> { new StashEnd() };
        ResourceStash resources = stash.GetComponent<ResourceStash>();
        resources.boxSprites = SceneTable.Obj("BoxSprites", stash.transform, typeof(SpriteRenderer));
        resources.surroundingSprites = SceneTable.Obj("SurroundingSprites", stash.transform, typeof(SpriteRenderer));
        // This is the Explosion2 prefab that Register built first. Events has to run after it.
        resources.stashExplosion = explosion;
        // Both resource effects remove themselves after one second.
        resources.cashResourceEffect = Effect("CashResourceEffect", 1f);
        resources.upgradeResourceEffect = Effect("UpgradeResourceEffect", 1f);
        resourceEvents.Add(stash);

        // The ability bar's bolt bursts into an area effect on the enemies where it lands (ProjectileScript.ActivateAreaOfEffect).
        GameObject nuke = boltPoolManager.GetComponent<BoltPoolManager>().nukeBolt;
        // This chained assignment sets both flags to true.
        nuke.GetComponent<ProjectileScript>().hasAOE = nuke.GetComponent<ProjectileScript>().explodeWhenTargetReached = true;
        AreaOfEffect blast = nuke.AddComponent<AreaOfEffect>();
        blast.affectsEnemyUnits = true;
        // The blast hits enemy units only, within a radius of 2.5.
        blast.effectRadius = 2.5f;
    }

    static GameObject Event(string name, RandomEvents.RandomEventSpecified specified, params Type[] components)
    {
        // Every event has RandomEvent and LocalizeTermHolder. The extra components are added after
        // these in the order given.
        GameObject go = SceneTable.Obj(name, null, typeof(RandomEvent), typeof(LocalizeTermHolder));
        go.GetComponent<RandomEvent>().randomEventSpecified = specified;
        // The term and the title are both the event's name.
        go.GetComponent<LocalizeTermHolder>()._Term = name;
        go.GetComponent<LocalizeTermHolder>()._Title = name;
        foreach (Type component in components) go.AddComponent(component);
        return go;
    }
}
