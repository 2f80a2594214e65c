/*
 * Plays whole skirmishes, launched through the menus, to check the Schillae base AI and the
 * wave-defence AI. The tests step the player loop and read the controllers' public fields. The
 * helpers start either kind of skirmish, count a controller's ships, place units of a chosen tier
 * and test whether a ship is heading for a capture point its faction doesn't own. Several tests
 * set timers such as nextScan to zero or to float.MaxValue, so the AI scans only on the frame the
 * test picks. The asserts then compare cash, the build queue, ship states and UI text with the
 * values expected.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using UnitTier = EnemyAIController.UnitTier;

// The enemy base AI and wave defence in skirmishes started from the menus.
public class EnemyAITests
{
    /// <summary>
    /// Launches with the menu defaults and returns whichever EnemyAIController FindObjectOfType
    /// finds first.
    /// </summary>
    static EnemyAIController StartBaseSkirmish()
    {
        Fixture.StartSkirmish();
        return Object.FindObjectOfType<EnemyAIController>();
    }

    static EnemyWaveAIController StartWaveSkirmish()
    {
        // Clicking the under-siege button before launch is what makes the next skirmish a
        // wave-defence game, as the wave test asserts.
        Fixture.StartSkirmish(menu => menu.OnClickSettingButton(menu.underSiegeModeButton));
        return EnemyWaveAIController.instance;
    }

    static int Ships(EnemyAIController ai)
    {
        // Counts only entries whose ShipAI unitType is Ship, so list entries of any other UnitType
        // are left out of the total.
        return ai.factionShipsList.Count(unit => unit.GetComponent<ShipAI>().unitType == ShipAI.UnitType.Ship);
    }

    // A ship of the skirmish's enemy (Schillae) with the given tier, in the scene and registered by its Start.
    static ShipAI Unit(UnitTier tier, Vector3 position)
    {
        // Always instantiates the first Schillae tier-1 prefab; the requested tier is written onto
        // its ShipSprite child on the next line.
        GameObject unit = Object.Instantiate(AIController.instance.SchillaeTier1[0], position, Quaternion.identity);
        unit.transform.Find("ShipSprite").GetComponent<ShipUnit>().unitTier = tier;
        PlayerLoop.Step();
        return unit.GetComponent<ShipAI>();
    }

    static bool MovingToUnownedPoint(EnemyAIController ai, GameObject unit)
    {
        ShipAI ship = unit.GetComponent<ShipAI>();
        // True only for a ship in ExecutingMoveCommand whose vectorTarget lies under 4 units from
        // some capture point that the AI's faction doesn't own; a target 3.9 from such a point
        // counts, one at 4.0 does not.
        return ship.shipState == ShipAI.ShipState.ExecutingMoveCommand && ai.capturePointsSorted.Any(point =>
            point.GetComponent<CapturePointScript>().ownedByFaction != ai.faction && Vector2.Distance(point.transform.position, ship.vectorTarget) < 4f);
    }

    [Fact]
    public void SkirmishEnemyBaseBuildsShipsAndSendsThemToACapturePoint()
    {
        EnemyAIController ai = StartBaseSkirmish();
        Assert.Equal(GameController.Faction.Schillae, ai.faction);
        int ships = Ships(ai);
        // Up to 200 one-second runs, stopping early once any ship heads for an unowned point; the
        // bound lets a failing run end instead of looping forever.
        for (int second = 0; second < 200 && !ai.factionShipsList.Any(unit => MovingToUnownedPoint(ai, unit)); second++)
            PlayerLoop.Run(1f);

        // Compared with the count taken before the loop, this shows the base built at least one
        // ship of its own.
        Assert.True(Ships(ai) > ships);
        Assert.Contains(ai.factionShipsList, unit => MovingToUnownedPoint(ai, unit));
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void TheBaseEarnsEachFrameAndBuildsTheDrawnTierOnlyWhenItCanAffordIt()
    {
        EnemyAIController ai = StartBaseSkirmish();
        // Both timers pushed to the maximum keep the scan and the forced attack draw from running,
        // so on this step only the per-second income changes the three balances.
        ai.nextScan = ai.nextForcedAttackDraw = float.MaxValue;
        float cash = ai.cash, defCash = ai.defCash, upgradePoints = ai.upgradePoints;
        PlayerLoop.Step(0.5f);
        // Each balance grows by its rate times the frame's delta, to three decimals; a rate of 10
        // over a 0.5 s step adds 5.
        Assert.Equal(cash + ai.cashPerSecond * Time.deltaTime, ai.cash, 3);
        Assert.Equal(defCash + ai.defCashPerSecond * Time.deltaTime, ai.defCash, 3);
        Assert.Equal(upgradePoints + ai.upgradePointsPerSecond * Time.deltaTime, ai.upgradePoints, 3);

        BuildTurretScript build = ai.buildTurretScript;
        int queued = build.unitsToBuildList.Count;
        ai.buildNext = UnitTier.Tier3;
        // Ten short of the Tier3 price, with nextScan at 0 forcing a scan on the next step, so the
        // scan must decline to order.
        ai.cash = ai.tier3Cost - 10f;
        ai.nextScan = 0f;
        PlayerLoop.Step();
        Assert.Equal(queued, build.unitsToBuildList.Count);
        // The drawn tier is kept rather than redrawn when it can't be paid for.
        Assert.Equal(UnitTier.Tier3, ai.buildNext);

        // Exactly the price this time, so the scan orders the unit.
        ai.cash = ai.tier3Cost;
        ai.nextScan = 0f;
        PlayerLoop.Step();
        Assert.Equal(queued + 1, build.unitsToBuildList.Count);
        ShipUnit ordered = build.unitsToBuildList.Last().transform.Find("ShipSprite").GetComponent<ShipUnit>();
        Assert.Equal(UnitTier.Tier3, ordered.unitTier);
        // The ordered unit's cost is tier3Cost truncated to an int.
        Assert.Equal((int)ai.tier3Cost, ordered.cost);
        // The full price was paid from a balance equal to it, leaving only this frame's income;
        // with a price of 300 and cash of 300, cash ends at 0 plus cashPerSecond times delta.
        Assert.Equal(ai.cashPerSecond * Time.deltaTime, ai.cash, 3);
        // Ordering clears the draw back to None.
        Assert.Equal(UnitTier.None, ai.buildNext);
    }

    [Fact]
    public void StrongEnoughUnitsAreSentToAnUnownedCapturePointAndArriveWithinReach()
    {
        EnemyAIController ai = StartBaseSkirmish();
        Vector3 home = ai.transform.position + new Vector3(0f, -3f, 0f);
        // Three Tier6 units placed 3 below the base; the next check expects their total to be
        // enough to attack.
        ShipAI[] fleet = { Unit(UnitTier.Tier6, home), Unit(UnitTier.Tier6, home), Unit(UnitTier.Tier6, home) };
        // A zero scan time makes the next step scan and hand out orders.
        ai.nextScan = 0f;
        PlayerLoop.Step();

        Assert.True(ai.unitForceStrengthEnough);
        Assert.NotEqual(ai.faction, ai.targetCapturePointInfo.ownedByFaction);
        foreach (ShipAI ship in fleet)
        {
            Assert.Equal(ShipAI.ShipState.ExecutingMoveCommand, ship.shipState);
            Assert.Equal(ShipAI.ShipAttackBehavior.PatrolVectorTarget, ship.shipAttackBehavior);
            // Each ship's move target lies within 4 of the chosen capture point.
            Assert.InRange(Vector2.Distance(ship.vectorTarget, ai.targetCapturePointInfo.capturePoint.transform.position), 0f, 4f);
        }

        // Reach is 2.5 from the move target, or from the target ship when there is one.
        fleet[0].transform.position = fleet[0].vectorTarget + new Vector3(2.4f, 0f, 0f);
        // 2.4 from the target is inside the 2.5 reach and 2.6 is outside, so only fleet[0] counts
        // as arrived.
        fleet[1].transform.position = fleet[1].vectorTarget + new Vector3(2.6f, 0f, 0f);
        // fleet[2] now has a target ship and stands 2 from it, so it arrives even though it is far
        // from its own vectorTarget.
        fleet[2].targetShip = fleet[0].gameObject;
        fleet[2].transform.position = fleet[0].transform.position + new Vector3(0f, 2f, 0f);
        // Called directly instead of through a frame, so the ships don't move between being placed
        // and being checked.
        ai.StateCheckAndSetUnits();
        Assert.Equal(ShipAI.ShipState.ArrivedAtDestination, fleet[0].shipState);
        Assert.Equal(ShipAI.ShipState.ExecutingMoveCommand, fleet[1].shipState);
        Assert.Equal(ShipAI.ShipState.ArrivedAtDestination, fleet[2].shipState);
    }

    [Fact]
    public void ForceStrengthOfAUnitFollowsItsTier()
    {
        EnemyAIController ai = StartBaseSkirmish();
        ShipAI unit = Unit(UnitTier.Tier1, new Vector3(0f, 30f, 0f));
        ShipUnit shipUnit = unit.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        // Points per tier: Tier1 1, Tier2 2, Tier4 5, Tier6 10, Def1 6. A unit with no tier (None)
        // still counts 3, not 0.
        var expected = new[] { (UnitTier.Tier1, 1), (UnitTier.Tier2, 2), (UnitTier.Tier4, 5), (UnitTier.Tier6, 10), (UnitTier.Def1, 6), (UnitTier.None, 3) };
        foreach ((UnitTier tier, int points) in expected)
        {
            // The tier is changed on the same unit between calls, so each result must come from
            // the tier the unit has at that moment.
            shipUnit.unitTier = tier;
            Assert.Equal(points, ai.CalculateForceStrengthFromUnit(unit.gameObject));
        }
    }

    [Fact]
    public void WaveDefenceSendsAWaveThroughAJumpHoleAfterTheTimeBetweenWaves()
    {
        EnemyWaveAIController waves = StartWaveSkirmish();
        Assert.Equal(LevelData.GameMode.WaveDefense, LevelData.instance.gameMode);
        Text waveText = GameController.instance.waveText;
        int ships = Ships(waves);
        // Stops 4 s before the first wave is due, so the wave counter and its text still read 0.
        PlayerLoop.Run(waves.timeBetweenWaves - 4f);
        Assert.Equal(0, GameController.instance.localPlayerData.currentWave);
        Assert.Equal("0", waveText.text);

        // Six more seconds take the clock 2 s past the interval, which gives the wave time to
        // start.
        PlayerLoop.Run(6f);
        Assert.Equal(1, GameController.instance.localPlayerData.currentWave);
        Assert.Equal("1", waveText.text);
        Assert.True(Ships(waves) > ships);
        // The jump hole the wave came through belongs to the wave AI's faction.
        JumpInScript hole = Object.FindObjectsOfType<JumpInScript>().First();
        Assert.Equal(waves.faction, hole.faction);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void AfterTheLastWaveTheEndTimerRunsOutIntoTheWinCheck()
    {
        EnemyWaveAIController waves = StartWaveSkirmish();
        // Setting the wave counter to waveAmount makes the next step treat the game as being on
        // its last wave.
        GameController.instance.localPlayerData.currentWave = waves.waveAmount;
        PlayerLoop.Step();
        Assert.True(waves.lastWave);
        Assert.True(UIVisibilityManager.instance.endTimerText.gameObject.activeSelf);
        // The timer shows endTimeToVictory minus one, truncated to an int; an end time of 60.0
        // shows "59".
        Assert.Equal(((int)waves.endTimeToVictory - 1).ToString(), UIVisibilityManager.instance.endTimerText.text);

        // Runs 5 s past the end time, so the countdown has run out and the win check has named the
        // player.
        PlayerLoop.Run(waves.endTimeToVictory + 5f);
        Assert.Equal(GameController.Faction.Player, LevelData.instance.factionThatWon);
        // Lets the pending scene load finish, so the active scene is the score screen.
        HostGame.Settle();
        Assert.Equal("ScoreScreen", SceneManager.GetActiveScene().name);
    }
}
