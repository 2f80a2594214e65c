/*
 * Runs random events, player reinforcements, resource stashes, timed environmental events and
 * fog-of-war reveals in a skirmish built with the Battlefield helpers. The constructor clears the
 * player loop, the input axes and the pointer hits, so nothing from a previous test carries over
 * into the next. Event looks up an event prefab by its RandomEventSpecified value. The tests place
 * ships next to events on clear spots, advance time in fixed runs, then check positions, counts,
 * payouts and whether objects were destroyed. They test destruction with Unity's == null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Faction = GameController.Faction;
using static Battlefield;

// Random events and fog of war, in the host's battle scene.
public class EventTests
{
    public EventTests()
    {
        // Each test starts with an empty player loop, so scripts from the previous test's scene
        // are not stepped.
        PlayerLoop.Reset();
        Input.ResetInputAxes();
        EventSystem.objectsUnderPointer.Clear();
    }

    static GameObject Event(RandomEvents.RandomEventSpecified specified)
    {
        // The environmental list is searched before the resource list; First throws when neither
        // list has a matching prefab.
        return RandomEvents.instance.environmentalEvents.Concat(RandomEvents.instance.resourceEvents)
            .First(e => e.GetComponent<RandomEvent>().randomEventSpecified == specified);
    }

    [Fact]
    public void ARandomEventIsDrawnOnItsTimerAndSpawnsItsUnits()
    {
        Skirmish();
        RandomEvents events = RandomEvents.instance;
        // A chance of 1 makes every draw produce an event, and the two shares steer the draws away
        // from environmental events and toward race spawns.
        events.randomEventChance = 1f;
        events.percentageFloatEnvironmental = 0f;
        events.percentageFloatRaceSpawns = 1f;
        // Snapshot of the spawns already present, so the new one can be found with Except.
        List<UnitSpawn> before = Object.FindObjectsOfType<UnitSpawn>().ToList();

        UnitSpawn drawn = null;
        // At most 70 one-second runs, stopping as soon as a new UnitSpawn appears.
        for (int i = 0; i < 70 && drawn == null; i++)
        {
            PlayerLoop.Run(1f, 0.2f);
            drawn = Object.FindObjectsOfType<UnitSpawn>().Except(before).FirstOrDefault();
        }
        Assert.NotNull(drawn);
        Assert.True(UIVisibilityManager.instance.notificationHolder.activeSelf);
        // Position and faction are read now, before the 5 s run in which the spawn may go away.
        Vector3 at = drawn.transform.position;
        Faction faction = drawn.faction;
        PlayerLoop.Run(5f);

        // its units jump in around it
        Assert.Contains(Object.FindObjectsOfType<ShipUnit>(), u => u.faction == faction && Vector3.Distance(u.transform.position, at) < 6f);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // The player's reinforcements arrive where the player picked on the map, once the spawn is confirmed.
    [Fact]
    public void ConfirmedPlayerReinforcementsArriveAtThePickedPosition()
    {
        Skirmish();
        // ClearSpot gives a free position near the origin for the spawn.
        Vector3 at = ClearSpot(Vector3.zero);
        AlliedUnitSpawn.instance.spawnPosition = at;
        // The picker panel is opened first, so the next assert can show that confirming closes it.
        UIVisibilityManager.instance.chooseUnitSpawnPosition.SetActive(true);
        UIVisibilityManager.instance.OnClickSpawnUnitConfirm();
        Assert.False(UIVisibilityManager.instance.chooseUnitSpawnPosition.activeSelf);
        PlayerLoop.Run(5f);

        Assert.Contains(GameUnitsScanner.instance.playerShipsList, s => Vector3.Distance(s.transform.position, at) < 5f);

        // at tier 2 the two groups of tier-1 ships (4-8 and 4-6, one every two seconds) all jump in before the spawn removes itself
        Vector3 far = ClearSpot(at + new Vector3(16, 0, 0), 5f);
        AlliedUnitSpawn.instance.spawnTierLevel = 2;
        AlliedUnitSpawn.instance.spawnPosition = far;
        UIVisibilityManager.instance.OnClickSpawnUnitConfirm();
        PlayerLoop.Run(20f);
        // Two groups of 4-8 and 4-6 ships give between 4+4=8 and 8+6=14 ships within 5 units.
        Assert.InRange(GameUnitsScanner.instance.playerShipsList.Count(s => Vector3.Distance(s.transform.position, far) < 5f), 8, 14);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void AResourceStashPaysTheFirstShipsFactionOnce()
    {
        Skirmish();
        Vector3 at = ClearSpot(Vector3.zero);
        PlayerStatistics player = GameController.instance.localPlayerData;
        GameObject stash = Object.Instantiate(Event(RandomEvents.RandomEventSpecified.ResourceStash), at, Quaternion.identity);
        PlayerLoop.Step();
        ResourceStash resources = stash.GetComponent<ResourceStash>();
        int cash = player.currentCash, upgradePoints = player.currentUpgradePoints;
        float enemyCash = AIController.instance.schillaeAIController.cash;

        // The player's ship is placed and given 0.1 s before the enemy ship arrives, so it reaches
        // the stash first.
        Ship(Corvette, at + new Vector3(0.3f, 0, 0));
        PlayerLoop.Run(0.1f);
        Ship(AIShip(Faction.Schillae, 3), at - new Vector3(0.3f, 0, 0));
        PlayerLoop.Run(0.1f);

        // The player gains at least cashValue; the 20 of slack allows for other income over the
        // two short runs.
        Assert.InRange(player.currentCash - cash, resources.cashValue, resources.cashValue + 20);
        Assert.InRange(player.currentUpgradePoints - upgradePoints, resources.upgradePointValue, resources.upgradePointValue + 1);
        // The enemy's gain stays under cashValue, so the stash didn't pay out a second time.
        Assert.True(AIController.instance.schillaeAIController.cash - enemyCash < resources.cashValue);
        // the state its trigger leads to (StashEnd) removes the stash
        Assert.True(stash == null);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // As a loaded game restores them: the time left is set on the new event before it starts.
    [Fact]
    public void EnvironmentalEventsRunForTheirTimeLeft()
    {
        Skirmish();
        Vector3 at = ClearSpot(Vector3.zero);
        GameObject ship = Ship(Corvette, at);
        GameObject field = Object.Instantiate(Event(RandomEvents.RandomEventSpecified.AsteroidField), at + new Vector3(10, 0, 0), Quaternion.identity);
        // Lifetimes of 3 s for the field, 2 s for the black hole and 1 s for the storm. After 2.5
        // s only the black hole is gone, and after 3.5 s the field has gone too.
        field.GetComponent<AsteroidField>().eventTime = 3f;
        GameObject blackHole = Object.Instantiate(Event(RandomEvents.RandomEventSpecified.BlackHole), at - new Vector3(10, 0, 0), Quaternion.identity);
        blackHole.GetComponent<BlackHoleScript>().secondsToClosing = 2f;
        GameObject storm = Object.Instantiate(Event(RandomEvents.RandomEventSpecified.ElectronicStorm), at, Quaternion.identity);
        storm.GetComponent<AreaOfEffect>().effectDuration = 1f;
        PlayerLoop.Run(2.5f);

        Assert.True(blackHole == null);
        Assert.NotEmpty(Object.FindObjectsOfType<AsteroidScript>());
        // Only the corvette, which stands at the storm's own position, is inside its area; the
        // other two events sit 10 units to either side.
        Assert.Equal(new[] { ship }, storm.GetComponent<AreaOfEffect>().unitsWithinAOE);
        PlayerLoop.Run(1f);
        Assert.True(field == null);
        Assert.All(storm.GetComponent<ElectronicStorm>().spriteRendererList, sprite => Assert.False(sprite.enabled));
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void ARevealerInRangeRevealsAnEnemyForThePlayerAndTheFogManagerRegistersIt()
    {
        Skirmish();
        Vector3 at = ClearSpot(Vector3.zero);
        GameObject ship = Ship(Corvette, at);
        // At 4 units this enemy is within the reveal radius, while the one placed at 9 is not.
        GameObject enemy = Ship(AIShip(Faction.Schillae, 3), at + new Vector3(4, 0, 0));
        Ship(AIShip(Faction.Schillae, 3), at + new Vector3(9, 0, 0)); // beyond the reveal radius (7)
        PlayerLoop.Run(1f);

        Revealer revealer = ship.GetComponent<Revealer>();
        Assert.Equal(new[] { enemy }, revealer.iHaveRevealedTheseUnits);
        Assert.True(enemy.GetComponent<Revealer>().isRevealedByPlayer);
        OwnFogOfWarManager fog = OwnFogOfWarManager.Instance;
        Assert.Contains(revealer, fog.revealers);
        // The fog manager lists the player's revealers and not the enemy's.
        Assert.DoesNotContain(enemy.GetComponent<Revealer>(), fog.revealers);

        // the fog's colour follows the options (or the debug switch), a destroyed revealer leaves the fog
        fog._fogOfWarColor = new Color32(0, 0, 0, 0);
        PlayerLoop.Step();
        Assert.Equal(0f, fog.fogOfWarSprite.color.a);
        // Destroy takes effect at the end of the frame, hence the step before the check.
        Object.Destroy(ship);
        PlayerLoop.Step();
        Assert.DoesNotContain(revealer, fog.revealers);

        // a ship near a capture point that isn't the player's reveals it, and stops revealing it once destroyed
        Revealer point = CapturePointsController.instance.capturePoints.Select(p => p.GetComponent<Revealer>())
            .First(p => p.GetComponent<CapturePointScript>().ownedByFaction != Faction.Player);
        int revealed = point.amountRevealedByPlayer;
        // The scout is placed 5 units from the point, on the side facing the world origin.
        GameObject scout = Ship(Corvette, point.transform.position - point.transform.position.normalized * 5f);
        PlayerLoop.Run(2f);
        Assert.Equal(revealed + 1, point.amountRevealedByPlayer);
        Object.Destroy(scout);
        // Three seconds after the scout is destroyed, the point's reveal count is back where it
        // started.
        PlayerLoop.Run(3f);
        Assert.Equal(revealed, point.amountRevealedByPlayer);
        Assert.Equal(0, Fixture.Exceptions);
    }
}
