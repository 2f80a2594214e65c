using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Faction = GameController.Faction;

// Level setup, economy and capture points: a skirmish launched from the menus, as the host plays it.
public class BattleTests
{
    static CapturePointScript Point(int index) { return CapturePointsController.instance.capturePoints[index].GetComponent<CapturePointScript>(); }

    static GameObject Spawn(string path, Vector3 position)
    {
        return (GameObject)Object.Instantiate(Resources.Load(path), position, Quaternion.identity);
    }

    // Steps frames until the player's cash changes; returns by how much.
    static int NextPayment()
    {
        int cash = GameController.instance.localPlayerData.currentCash;
        // Stops after 150 frames and then returns 0 if nothing was paid.
        for (int i = 0; i < 150 && GameController.instance.localPlayerData.currentCash == cash; i++) PlayerLoop.Step();
        return GameController.instance.localPlayerData.currentCash - cash;
    }

    [Fact]
    public void SkirmishPlaysAMinute_CashRisesAndBothSidesHoldUnits()
    {
        Fixture.StartSkirmish();
        int cash = GameController.instance.localPlayerData.currentCash;

        PlayerLoop.Run(60f);

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.True(GameController.instance.localPlayerData.currentCash > cash);
        Assert.Contains(GameUnitsScanner.instance.battlestation, GameUnitsScanner.instance.allPlayerShips);
        Assert.True(GameUnitsScanner.instance.allSchillaeShipsList.Count > 1);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // Factions, alliances, costs and map as the skirmish menu set them.
    [Fact]
    public void LevelSetup_FollowsTheSkirmishSettings()
    {
        Fixture.StartSkirmish(menu =>
        {
            menu.OnClickSettingButton(menu.twoVStwoButton);
            menu.OnClickSettingButton(menu.normalDifficultyButton);
            menu.OnClickSettingButton(menu.map3Button);
            menu.OnClickTeamSlot(menu.playerAllyRaceButton.gameObject);
            menu.OnClickRaceSelectSlot(menu.trolgarRaceSelectButton);
            menu.OnClickTeamSlot(menu.enemy2RaceButton.gameObject);
            menu.OnClickRaceSelectSlot(menu.celestialRaceSelectButton);
            LevelData.instance.allEnemyTiersCheaperPercentageFloat = 0.1f;
        });
        AIController ai = AIController.instance;

        // A 2v2 game has four bases, and the wanderer is not used.
        Assert.Equal(4, ai.factionBases.Count);
        Assert.False(ai.wandererAIController.gameObject.activeSelf);
        // 10% cheaper makes each tier 0.9 of its cost, compared to 3 decimal places.
        Assert.Equal(ai.tier3Cost * 0.9f, ai.celestialAIController.tier3Cost, 3);
        Assert.Equal(ai.def1Cost * 0.9f, ai.trolgarAIController.def1Cost, 3);
        // Allies share a side of the map, enemies hold the other.
        Assert.Equal(System.Math.Sign(GameUnitsScanner.instance.battlestation.transform.position.x), System.Math.Sign(ai.trolgarAIController.transform.position.x));
        Assert.Equal(System.Math.Sign(ai.schillaeAIController.transform.position.x), System.Math.Sign(ai.celestialAIController.transform.position.x));
        Assert.NotEqual(System.Math.Sign(ai.schillaeAIController.transform.position.x), System.Math.Sign(ai.trolgarAIController.transform.position.x));
        Assert.True(GameController.instance.AlliancesCheck(Faction.Player, Faction.Trolgar) && GameController.instance.AlliancesCheck(Faction.Trolgar, Faction.Player));
        Assert.True(GameController.instance.AlliancesCheck(Faction.Schillae, Faction.Celestial) && GameController.instance.AlliancesCheck(Faction.Celestial, Faction.Schillae));
        Assert.False(GameController.instance.AlliancesCheck(Faction.Player, Faction.Celestial) || GameController.instance.AlliancesCheck(Faction.Trolgar, Faction.Schillae));
        // The map: the points of CloseCPLines2v2 at their places, the rest switched off.
        var map = MapSetups.GetMap(LevelData.MapType.CloseCPLines2v2);
        Assert.Equal(map.Count, CapturePointsController.instance.capturePoints.Count(p => p.activeSelf));
        for (int i = 0; i < map.Count; i++)
            if (!map[i].isRandomized)
                Assert.Equal(new Vector2(map[i].posX, map[i].posY), (Vector2)Point(i).transform.position);
        Assert.Equal(0, Fixture.Exceptions);
    }

    // Each second GameController pays cashPerSecond and the research bonus on it, and shows the cash.
    [Fact]
    public void Economy_PaysCashPerSecondWithTheResearchBonus()
    {
        Fixture.StartSkirmish();
        GameController.instance.cashPerSecond = 100;
        ResearchController.instance.researchCashUpgrdBonus = 0.5f;

        // 100 per second * (1 + 0.5) = 150.
        Assert.Equal(150, NextPayment());
        Assert.Equal(GameController.instance.localPlayerData.currentCash.ToString(), GameController.instance.cashText.text);
    }

    // A point with a player unit alone in range turns to the player after captureTime and pays it each scan;
    // a point the player contests with a Schillae unit stays as it was; the point's popup shows income and owner.
    [Fact]
    public void CapturePoints_TakenByAUniqueMajorityThenPayTheirOwner()
    {
        Fixture.StartSkirmish(menu =>
        {
            menu.OnClickTeamSlot(menu.enemy1RaceButton.gameObject);
            menu.OnClickRaceSelectSlot(menu.trolgarRaceSelectButton);
        });
        CapturePointScript alone = Point(12), contested = Point(5);
        // Both points are first made neutral, since the map may hand them to a side at launch.
        alone.ownedByFaction = contested.ownedByFaction = Faction.Neutral;
        Spawn("Objects/Player/PlayerCorvette", alone.transform.position);
        Spawn("Objects/Player/PlayerCorvette", contested.transform.position);
        Spawn("Objects/Schillae/SchillaeTier3", contested.transform.position);
        // With no per-second cash, NextPayment sees only the point's payment.
        GameController.instance.cashPerSecond = 0;

        // Four scans past captureTime leave margin for the capture and a first payment.
        PlayerLoop.Run(alone.captureTime + 4 * alone.scanTime);

        Assert.Equal(Faction.Player, alone.ownedByFaction);
        Assert.Equal(Faction.Neutral, contested.ownedByFaction);
        // Each scan pays cashPerSecond * scanTime, truncated: 2.5 per second with 3 s scans pays
        // 7.
        Assert.Equal((int)(alone.cashPerSecond * alone.scanTime), NextPayment());
        CapturePointCanvasScript.instance.SetCapturePointInformation(alone);
        // The popup shows the income per minute, truncated to an int.
        Assert.Equal(((int)(alone.cashPerSecond * 60)).ToString(), CapturePointCanvasScript.instance.cashBonusText.text);
        Assert.Equal("Player", CapturePointCanvasScript.instance.ownedByText.text);
        Assert.Equal(0, Fixture.Exceptions);
    }
}
