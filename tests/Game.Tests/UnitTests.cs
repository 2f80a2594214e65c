using System.Linq;
using UnityEngine;
using LorraNex;
using Xunit;
using Faction = GameController.Faction;

// Ships, their AI and flight, turret combat, fighters and hangars in a skirmish.
public class UnitTests
{
    // A unit from the battle's build lists, placed; its Start has run.
    static ShipUnit Spawn(GameObject prefab, Vector3 position)
    {
        GameObject unit = Object.Instantiate(prefab, position, Quaternion.identity);
        // One frame, so the unit's Start has run before its ShipUnit is read.
        PlayerLoop.Step();
        return unit.transform.Find("ShipSprite").GetComponent<ShipUnit>();
    }

    // The point of the map farthest from every unit and capture point, where a test's units meet no one else; `away`
    // points from the nearest of them past the spot.
    static Vector3 FreeSpot(out Vector3 away)
    {
        // Every ShipUnit and capture point counts. The list must not be empty, as Min on an empty
        // sequence throws.
        Vector3[] taken = Object.FindObjectsOfType<ShipUnit>().Select(unit => unit.transform.position)
            .Concat(Object.FindObjectsOfType<CapturePointScript>().Select(point => point.transform.position)).ToArray();
        Vector3 best = Vector3.zero;
        // A 25 × 17 grid of spots two units apart over x −24..24 and y −16..16.
        for (int x = -24; x <= 24; x += 2)
            for (int y = -16; y <= 16; y += 2)
            {
                Vector3 spot = new Vector3(x, y, 0);
                // A spot wins only if it is strictly farther from its nearest neighbour, so ties
                // keep the earlier spot. The origin stands if none beats it.
                if (taken.Min(t => Vector3.Distance(t, spot)) > taken.Min(t => Vector3.Distance(t, best))) best = spot;
            }
        // A unit vector from the nearest taken point through the spot.
        away = (best - taken.OrderBy(t => Vector3.Distance(t, best)).First()).normalized;
        return best;
    }

    static Vector3 FreeSpot()
    {
        return FreeSpot(out _);
    }

    // The player's smallest reinforcement ship (it has no turrets of its own).
    static GameObject PlayerShip()
    {
        return AlliedUnitSpawn.instance.playerUnitSpawn.GetComponent<UnitSpawn>().tier1Units[0];
    }

    // A pooled bolt fired as a turret fires it, from the given faction, straight into the unit.
    static void Hit(ShipUnit unit, Faction faction, float hullDamage, float shieldDamage)
    {
        BoltPoolManager pool = BoltPoolManager.instance;
        // Taken from the pool, as a turret takes one, and it goes back there after use.
        GameObject bolt = pool.GetUsableProjectile(pool.projectileBolt1, "ProjectileBolt1");
        ProjectileScript projectile = bolt.GetComponent<ProjectileScript>();
        projectile.SetProjectileFaction(faction);
        projectile.SetProjectileParameters(10f, 5f, hullDamage, shieldDamage);
        // Placed 0.3 units left of the unit and shot right, so it reaches the unit within the 0.2
        // s run.
        bolt.transform.position = unit.transform.position + Vector3.left * 0.3f;
        bolt.SetActive(true);
        projectile.ShootProjectile(Vector3.right, 5f);
        PlayerLoop.Run(0.2f);
    }

    // Two ships of enemy factions shoot each other until one explodes and drops its debris.
    [Fact]
    public void ShipsOfTwoFactionsFightUntilOneExplodes()
    {
        Fixture.StartSkirmish();
        Vector3 spot = FreeSpot();
        ShipUnit trolgar = Spawn(AIController.instance.TrolgarTier3[0], spot);
        ShipUnit celestial = Spawn(AIController.instance.CelestialTier3[0], spot + new Vector3(3, 0, 0));
        Assert.Contains(trolgar.transform.parent.gameObject, GameUnitsScanner.instance.enemyForCelestialShips);

        // Up to 60 s of battle in 1 s steps, stopping at the first explosion.
        for (int i = 0; i < 60 && !trolgar.isExploding && !celestial.isExploding; i++) PlayerLoop.Run(1f);

        ShipUnit loser = trolgar.isExploding ? trolgar : celestial, winner = loser == trolgar ? celestial : trolgar;
        Assert.True(loser.isExploding);
        Assert.True(winner.hullAmount < winner.maxHullAmount);
        // Debris lies within 3 units of where the loser exploded.
        Assert.Contains(Object.FindObjectsOfType<ResourceScript>(), debris => Vector3.Distance(debris.transform.position, loser.transform.position) < 3f);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // A bolt of the ship's own faction passes; an enemy's takes its shield damage off the shield, then its hull damage
    // once the shield is down; the health bars follow.
    [Fact]
    public void EnemyProjectileTakesShieldThenHull()
    {
        Fixture.StartSkirmish();
        ShipUnit ship = Spawn(AIController.instance.SchillaeTier3[0], FreeSpot());
        float hull = ship.hullAmount, shield = ship.shieldAmount;

        // A bolt of the ship's own faction does nothing.
        Hit(ship, Faction.Schillae, 50f, 100f);
        Assert.Equal((hull, shield), (ship.hullAmount, ship.shieldAmount));

        Hit(ship, Faction.Player, 50f, 100f);
        Assert.Equal((hull, shield - 100f), (ship.hullAmount, ship.shieldAmount));

        // This takes exactly the rest of the shield. The shield hits 0, and the hull damage of the
        // same bolt is not applied.
        Hit(ship, Faction.Player, 50f, shield);
        Assert.Equal((hull, 0f), (ship.hullAmount, ship.shieldAmount));

        Hit(ship, Faction.Player, 50f, 100f);
        // With the shield down, only hull damage lands.
        Assert.Equal((hull - 50f, 0f), (ship.hullAmount, ship.shieldAmount));
        // The hull bar shows hull over max hull, and the shield bar reads 0.
        Assert.Equal(((hull - 50f) / ship.maxHullAmount, 0f), (ship.hullBar.value, ship.shieldBar.value));
        Assert.Equal(0, Fixture.Exceptions);
    }

    // The debris drifts to the player's harvester nearby, which collects it (within 3 s; left alone it fades for 5 s).
    [Fact]
    public void ShipAtZeroHullExplodesLeavesScannerAndDropsDebrisForAHarvester()
    {
        Fixture.StartSkirmish();
        Vector3 spot = FreeSpot();
        ShipUnit ship = Spawn(AIController.instance.SchillaeTier3[0], spot);
        GameObject unit = ship.transform.parent.gameObject;
        Assert.Contains(unit, GameUnitsScanner.instance.enemyForPlayerShips);
        // The harvester is 2 units from the ship, near enough to collect the debris.
        Spawn((GameObject)Resources.Load("Objects/Player/PlayerHarvester"), spot + new Vector3(2, 0, 0));

        // The first hit empties the shield, and the second deals exactly the remaining hull.
        Hit(ship, Faction.Player, 0f, ship.shieldAmount);
        Hit(ship, Faction.Player, ship.hullAmount, 0f);

        Assert.True(ship.isExploding);
        Assert.DoesNotContain(unit, GameUnitsScanner.instance.allSchillaeShipsList);
        Assert.DoesNotContain(unit, GameUnitsScanner.instance.enemyForPlayerShips);
        // Every ResourceScript in the scene belongs to this drop of scrap and upgrade bits.
        Assert.Equal(ship.dropScrapBits + ship.dropUpgrBits, Object.FindObjectsOfType<ResourceScript>().Length);
        PlayerLoop.Run(3f);
        // Unity's == reports a destroyed object as null while the reference is still held.
        Assert.True(unit == null);
        Assert.Empty(Object.FindObjectsOfType<ResourceScript>());
        Assert.Equal(0, Fixture.Exceptions);
    }

    // The repair button, shown by the repair reveal button, charges by the damage and mends it over up to 30 seconds.
    [Fact]
    public void RepairRestoresHullOverTimeAtItsCost()
    {
        Fixture.StartSkirmish();
        ShipUnit ship = Spawn(PlayerShip(), FreeSpot());
        // A quarter of the hull lost.
        ship.TakeDamage(ship.maxHullAmount / 4f);
        PlayerStatistics player = GameController.instance.localPlayerData;
        int cash = player.currentCash, upgradePoints = player.currentUpgradePoints;

        // The reveal button shows the repair buttons and, pressed again, hides them.
        UIVisibilityManager.instance.OnClickRepairRevealButton();
        ship.transform.parent.Find("UnitButtonCanvas").GetComponent<UnitCanvasScript>().OnClickUnitRepairButton();
        UIVisibilityManager.instance.OnClickRepairRevealButton();

        // The cash cost is cost × 0.25 damage × 0.8, and upgrade points are that over 120 in
        // integer division. A ship of cost 1000 pays 200 cash and 1 point.
        int cashCost = (int)(ship.cost * 0.25f * 0.8f);
        // A zero cost would pass the check without a charge.
        Assert.True(cashCost > 0);
        Assert.Equal((cash - cashCost, upgradePoints - cashCost / 120), (player.currentCash, player.currentUpgradePoints));
        PlayerLoop.Run(3.5f);
        // At 3.5 s the hull is between 80 % and 95 % of max, above the 75 % it started at.
        Assert.InRange(ship.hullAmount, ship.maxHullAmount * 0.8f, ship.maxHullAmount * 0.95f);
        PlayerLoop.Run(4f);
        // Fully mended within 7.5 s.
        Assert.Equal(ship.maxHullAmount, ship.hullAmount);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // ShipAI turns a move order into SpaceshipAI waypoint flight; Acceleration brakes to exactly 0 at the stop, and
    // the next order (an attack: orbit the target) gets the ship going again.
    [Fact]
    public void ShipOrderedToWaypointArrivesAndStops()
    {
        Fixture.StartSkirmish();
        Vector3 spot = FreeSpot(out Vector3 away);
        // The ship is 4 units before the spot and the enemy 9 past it along away, so the waypoint
        // 4 past the spot lies between them.
        ShipAI ship = Spawn(PlayerShip(), spot - away * 4f).transform.parent.GetComponent<ShipAI>();
        GameObject enemy = Spawn(AIController.instance.CelestialTier1[0], spot + away * 9f).transform.parent.gameObject;
        Acceleration acceleration = ship.GetComponent<Acceleration>();
        Vector3 waypoint = spot + away * 4f;

        // as a right click orders the selected units
        ship.shipAttackBehavior = ShipAI.ShipAttackBehavior.MoveToVectorTarget;
        ship.vectorTarget = waypoint;
        // changeTarget makes the AI take up the new order.
        ship.changeTarget = true;
        PlayerLoop.Run(3f);
        // Three seconds in, the ship is at full speed.
        Assert.Equal(acceleration.maxSpeed, acceleration.currentSpeed);
        PlayerLoop.Run(10f);

        Assert.Equal(0f, acceleration.currentSpeed);
        Vector3 stop = ship.transform.position;
        // The ship stops within its stopping distance of the waypoint, with 0.1 of leeway.
        Assert.InRange(Vector3.Distance(stop, waypoint), 0f, ship.spaceShipAI.stoppingDistance + 0.1f);
        PlayerLoop.Run(2f);
        // No drift after the stop.
        Assert.Equal(stop, ship.transform.position);

        ship.shipAttackBehavior = ShipAI.ShipAttackBehavior.AttackAndOrbit;
        ship.targetShip = enemy;
        ship.changeTarget = true;
        PlayerLoop.Run(8f);
        Assert.Equal(acceleration.maxSpeed, acceleration.currentSpeed);
        // Orbiting within 1 unit of shipOrbitDistance.
        Assert.InRange(Vector3.Distance(ship.transform.position, enemy.transform.position), ship.shipOrbitDistance - 1f, ship.shipOrbitDistance + 1f);

        // an attack order given while the ship brakes for a move order's stop drops the braking
        ship.shipAttackBehavior = ShipAI.ShipAttackBehavior.MoveToVectorTarget;
        ship.targetShip = null;
        ship.vectorTarget = waypoint;
        ship.changeTarget = true;
        // Steps until braking starts, at most 600 frames.
        for (int i = 0; i < 600 && !acceleration.isBraking; i++) PlayerLoop.Step();
        Assert.True(acceleration.isBraking);
        ship.shipAttackBehavior = ShipAI.ShipAttackBehavior.AttackAndOrbit;
        ship.targetShip = enemy;
        ship.changeTarget = true;
        PlayerLoop.Run(8f);
        Assert.Equal(acceleration.maxSpeed, acceleration.currentSpeed);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void BoltReturnsToThePoolAfterItsRange()
    {
        Fixture.StartSkirmish();
        Vector3 spot = FreeSpot();
        BoltPoolManager pool = BoltPoolManager.instance;
        // Pool size before the shot. The same size after shows the bolt went back and was not
        // replaced.
        int pooled = BoltPoolManager.projectileBolt1Pool.Count;
        GameObject bolt = pool.GetUsableProjectile(pool.projectileBolt1, "ProjectileBolt1");
        ProjectileScript projectile = bolt.GetComponent<ProjectileScript>();
        projectile.SetProjectileFaction(Faction.Player);
        projectile.SetProjectileParameters(3f, 6f, 10f, 10f);
        projectile.SetProjectileInitialPosition(spot);
        bolt.transform.position = spot;
        bolt.SetActive(true);
        projectile.ShootProjectile(Vector3.up, 6f);

        PlayerLoop.Run(0.3f);
        Assert.True(bolt.activeSelf);
        PlayerLoop.Run(0.4f);
        Assert.False(bolt.activeSelf);
        // A returned bolt is reset for its next use.
        Assert.Equal((0f, false), (projectile.distanceTraveled, projectile.hasBeenShot));
        Assert.Contains(bolt, BoltPoolManager.projectileBolt1Pool);
        Assert.Equal(pooled, BoltPoolManager.projectileBolt1Pool.Count);
        Assert.Equal(0, Fixture.Exceptions);
    }

    static bool BoltFlying(Faction faction)
    {
        return BoltPoolManager.projectileBolt1Pool.Any(bolt => bolt.activeSelf && bolt.GetComponent<ProjectileScript>().faction == faction);
    }

    // A turret picks the nearest revealed enemy the scanner lists for its faction and fires only within range.
    [Fact]
    public void TurretFiresAtARevealedEnemyInRangeOnly()
    {
        Fixture.StartSkirmish();
        Vector3 spot = FreeSpot(out Vector3 away);
        ShipUnit ship = Spawn(AIController.instance.CelestialTier3[0], spot);
        // An ally of the turret's faction, 3 units behind it.
        Spawn(AIController.instance.CelestialTier3[0], spot - away * 3f);
        ShipUnit enemy = Spawn(PlayerShip(), spot + away * 7.5f);
        Turret turret = ship.turretSlot1.GetComponentInChildren<Turret>();
        PlayerLoop.Run(5f);
        Assert.True(enemy.unitRevealer.isRevealedByCelestial);
        // The enemy is revealed but out of the turret's range.
        Assert.True(Vector3.Distance(turret.transform.position, enemy.transform.position) > turret.range);

        // an ally in range and an enemy out of range: no shot
        for (int i = 0; i < 60; i++)
        {
            PlayerLoop.Step();
            Assert.False(BoltFlying(Faction.Celestial));
        }
        Assert.Equal(enemy.maxShieldAmount, enemy.shieldAmount);

        // Moved to 4 units, inside range.
        enemy.transform.parent.position = spot + away * 4f;
        PlayerLoop.Run(3f);
        Assert.Equal(enemy.transform.parent.gameObject, turret.targetShip);
        Assert.True(enemy.shieldAmount < enemy.maxShieldAmount);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // A laser placed on the battlestation hits an enemy defence station (its hit point, moved onto the target, is taken by
    // the target's shield while the beam is on); the station's homing missiles pass the battlestation's shield to hit its hull,
    // and the battlestation's point defence shoots at them.
    [Fact]
    public void LasersBurnShieldsMissilesHitHullsAndPointDefenceShootsMissiles()
    {
        Fixture.StartSkirmish();
        Transform station = GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite");
        station.GetComponent<BattlestationController>().placeTurret(station.Find("TurretSlot4").gameObject, (GameObject)Resources.Load("Turrets/LaserTurret"));
        station.GetComponent<BattlestationController>().placeTurret(station.Find("PointDefense1").gameObject, (GameObject)Resources.Load("Turrets/PDTurret"));
        ShipUnit battlestation = station.GetComponent<ShipUnit>();
        // 6.5 units above or below the station, toward y = 0.
        ShipUnit enemy = Spawn(AIController.instance.SchillaeDef1[0], station.position + new Vector3(0, station.position.y > 0 ? -6.5f : 6.5f, 0));
        Laser laser = station.Find("TurretSlot4").GetComponentInChildren<Laser>();
        bool beamHit = false, hullHitPastShield = false, missileShot = false;
        // 300 frames, and each flag is set once seen in any frame.
        for (int i = 0; i < 300; i++)
        {
            PlayerLoop.Step();
            beamHit |= laser.GetComponent<LineRenderer>().enabled && !laser.laserHitPoint.activeSelf;
            // Hull lost while the shield is still up means a hit got past the shield.
            hullHitPastShield |= battlestation.shieldAmount > 0 && battlestation.hullAmount < battlestation.maxHullAmount;
            missileShot |= BoltPoolManager.missileBoltPool.Any(missile => missile.activeSelf && missile.GetComponent<MissileScript>().hullAmount < 10f);
        }

        Assert.True(beamHit && enemy.shieldAmount < enemy.maxShieldAmount);
        Assert.True(hullHitPastShield);
        Assert.True(missileShot);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // A bare SpaceshipAI as a formation spawner's prefabs are (its edit-mode Start has kept its transform); a member
    // follows something, here the leader prefab.
    static SpaceshipAI FlyingPrefab(string name, Transform follow)
    {
        using (Prefab.Build())
        {
            SpaceshipAI ai = new GameObject(name).AddComponent<SpaceshipAI>();
            ai.transform = ai.gameObject.transform;
            ai.acceleration = ai.GetComponent<Acceleration>();
            // Speed, acceleration and braking are all 1.
            ai.acceleration.maxSpeed = ai.acceleration.acceleration = ai.acceleration.brakingSpeed = 1f;
            ai.turningEase = new AnimationCurve();
            ai.turningEase.AddKey(0f, 0.5f);
            ai.turningEase.AddKey(1f, 1f);
            // A prefab given nothing to follow stays stopped.
            ai.movingType = follow == null ? SpaceshipAI.MovingType.Stopped : SpaceshipAI.MovingType.FollowTarget;
            ai.followTarget = follow;
            return ai;
        }
    }

    [Fact]
    public void FormationMemberHoldsItsOffsetFromTheLeader()
    {
        Fixture.StartSkirmish();
        FormationSpawner spawner = new GameObject("FormationSpawner").AddComponent<FormationSpawner>();
        Vector3 spot = FreeSpot();
        spawner.transform.position = spot;
        spawner.leaderPrefab = FlyingPrefab("Leader", null);
        spawner.memberPrefab = FlyingPrefab("Member", spawner.leaderPrefab.transform);
        spawner.squadSize = 3;
        Formation formation = spawner.formation;
        formation.type = Formation.Type.V;
        formation.targetSpeedWhilstForming = 0.75f;
        formation.FormationFlyingDistance = 1f;
        formation.FormationDepth = 1.5f;
        // Half a second for the spawner to place the squad.
        PlayerLoop.Run(0.5f);

        SpaceshipAI leader = formation.leader, member = formation.members[2];
        // In a V with flying distance 1 and depth 1.5, member 2 sits 1 to the side of the leader
        // and 1.5 back.
        Assert.Equal(new Vector3(1f, -1.5f, 0f), member.followingOffset);
        leader.ChangeFlyingStyle(SpaceshipAI.MovingType.WaypointMove, spot + new Vector3(7, 6, 0));
        PlayerLoop.Run(5f);

        // The leader has moved more than 2 units, so holding the offset means following it.
        Assert.True(Vector3.Distance(leader.transform.position, spot) > 2f);
        // Within 0.05 of the offset point in the leader's own frame, and turned as the leader is.
        Assert.True(Vector3.Distance(member.transform.position, leader.transform.TransformPoint(member.followingOffset)) < 0.05f);
        Assert.Equal(leader.transform.rotation, member.transform.rotation);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // A hangar builds a fighter in oneBuildTime and launches it as a fighter of its faction, home the hangar.
    [Fact]
    public void HangarLaunchesFightersWhoseHomeIsTheHangar()
    {
        Fixture.StartSkirmish();
        ShipUnit carrier = Spawn(AIController.instance.CelestialTier4[0], FreeSpot());
        Hangar hangar = carrier.hangar1.GetComponentInChildren<Hangar>();
        // One build time plus a second of margin.
        PlayerLoop.Run(hangar.oneBuildTime + 1f);

        // Exactly one fighter belongs to this hangar.
        FighterScript fighter = Object.FindObjectsOfType<FighterScript>().Single(f => f.parentHangar == hangar.gameObject);
        GameObject unit = fighter.transform.parent.gameObject;
        Assert.Equal(hangar.gameObject, unit.GetComponent<ShipAI>().home);
        Assert.Equal(new[] { unit }, hangar.hangarFighters);
        Assert.Equal(Faction.Celestial, fighter.faction);
        Assert.Contains(unit, GameUnitsScanner.instance.celestialFightersList);

        // two lethal hits in one frame destroy it once: one count, one drop of debris
        int destroyed = LevelData.instance.fightersDestroyed, debris = Object.FindObjectsOfType<ResourceScript>().Length;
        fighter.TakeDamage(fighter.maxHullAmount);
        fighter.TakeDamage(fighter.maxHullAmount);
        Assert.Equal(destroyed + 1, LevelData.instance.fightersDestroyed);
        Assert.Equal(debris + fighter.dropScrapBits + fighter.dropUpgrBits, Object.FindObjectsOfType<ResourceScript>().Length);
        Assert.Equal(0, Fixture.Exceptions);
    }
}
