using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Pick a sector on the star map, play it, win or lose, the score screen, and the star map after it.
public class CampaignTests
{
    static void StarMap()
    {
        Fixture.Boot();
        SceneManager.LoadScene("StarMap");
        HostGame.Settle();
    }

    static void StepUntil(string scene)
    {
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != scene; i++) PlayerLoop.Step();
    }

    // Clicks the sector as the player does: MapPCInputController selects the sector under the mouse.
    static void Click(string sector)
    {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(GameObject.Find(sector).transform.position));
        Input.PressKey(KeyCode.Mouse0);
        PlayerLoop.Step();
        Input.ReleaseKey(KeyCode.Mouse0);
        PlayerLoop.Step();
    }

    static MapSector Sector(string sector) { return GameObject.Find(sector).GetComponent<MapSector>(); }

    // The sector's battle: the enemy builds up to the sector's unit limits, the player starts with the difficulty's upgrade points.
    [Fact]
    public void SelectingAnEnemySectorShowsItAndStartLevelLoadsItsBattleWhereTheEnemyBuilds()
    {
        StarMap();
        Click("TrolgarSector2");
        Assert.Null(MapMenuUIController.instance.selectedSector);
        Click("SchillaeSector2");

        Assert.Equal("SCHILLAE", MapMenuUIController.instance.ownedByTextEdit.text);
        Assert.Equal("2", MapMenuUIController.instance.difficultyTextEdit.text);
        MapMenuUIController.instance.OnClickStartLevelButton();
        StepUntil("LoadToMain");
        Assert.Equal("LoadToMain", SceneManager.GetActiveScene().name);
        Assert.Equal("SchillaeSector2", LevelData.instance.currentSectorID);
        Assert.Equal(GameController.Faction.Schillae, LevelData.instance.factionToPlay);

        StepUntil("Main");
        PlayerLoop.Step();
        EnemyAIController enemy = AIController.instance.schillaeAIController;
        Assert.Equal((LevelData.instance.shipUnitsMaxMapSector2, LevelData.instance.stationUnitsMaxMapSector2), (enemy.aiShipUnitLimit, enemy.aiStationUnitLimit));
        Assert.True(GameController.instance.localPlayerData.currentUpgradePoints > 0);
        Func<bool> enemyShip = () => GameUnitsScanner.instance.allSchillaeShipsList.Any(unit => unit.GetComponent<ShipAI>().unitType == ShipAI.UnitType.Ship);
        for (int i = 0; i < 90 && !enemyShip(); i++) PlayerLoop.Run(1f);
        Assert.True(enemyShip());
        Assert.Equal(0, Fixture.Exceptions);
    }

    // Plays the sector into its battle, records the winner as the battle's end does, and returns to the star map.
    static void Play(string sector, GameController.Faction winner)
    {
        Click(sector);
        MapMenuUIController.instance.OnClickStartLevelButton();
        StepUntil("Main");
        LevelData.instance.factionThatWon = winner;
        SceneManager.LoadScene("LoadToStarMap");
        StepUntil("StarMap");
        HostGame.Settle();
    }

    [Fact]
    public void AfterAWinTheSectorIsThePlayersAndAfterALossTheEnemysOnTheNextStarMap()
    {
        StarMap();
        Play("SchillaeSector1", GameController.Faction.Player);
        Assert.Equal(GameController.Faction.Player, Sector("SchillaeSector1").ownedBy);

        Play("TrolgarSector1", GameController.Faction.Trolgar);
        Assert.Equal(GameController.Faction.Trolgar, Sector("TrolgarSector1").ownedBy);
        Assert.Equal(GameController.Faction.Player, Sector("SchillaeSector1").ownedBy);
        Assert.Equal(1, Sector("SchillaeSector1").turnsBeenUnderEnemyAttack);
    }

    [Fact]
    public void AfterAWinANeighbourAttacksThePlayerSectorWhichIsDefendedInAWaveBattleAndTheNextAttackerIsAnother()
    {
        StarMap();
        Play("SchillaeSector1", GameController.Faction.Player);
        // SchillaeSector2 (difficulty 2) attacks its nearest player sector; only it and the bordering sectors can be played
        Assert.Equal(GameController.Faction.Schillae, Sector("SchillaeSector1").attackedBy);
        Assert.Equal(2, Sector("SchillaeSector1").amountEnemyWavesIncoming);
        Assert.False(Sector("PlayerSector1").isSelectable);
        Assert.False(Sector("CelestialSector1").isSelectable);

        Play("SchillaeSector1", GameController.Faction.Player);
        Assert.Equal(LevelData.GameMode.WaveDefense, LevelData.instance.gameMode);
        Assert.Equal(2, LevelData.instance.enemyAttackWaveAmount);
        Assert.False(Sector("SchillaeSector1").isUnderEnemyAttack);
        Assert.True(Sector("PlayerSector2").isUnderEnemyAttack);
        Assert.Equal("SchillaeSector3", LevelData.instance.previouslySectorAttackedByEnemyID);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void AWonSectorLoadsTheScoreScreenWhichShowsTheTotalAndAddsItAsXP()
    {
        Fixture.Boot();
        LevelData.instance.capturedPoints = 3;
        LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Hard;
        int xp = GameStats.instance.currentXP;
        // the battle's bases: only the player's is left
        using (Prefab.Build())
        {
            AIController.instance = new GameObject("AIController").AddComponent<AIController>();
            GameObject battlestation = new GameObject("Battlestation");
            new GameObject("ShipSprite").AddComponent<ShipUnit>().transform.SetParent(battlestation.transform);
            battlestation.GetComponentInChildren<ShipUnit>().faction = GameController.Faction.Player;
            AIController.instance.factionBases.Add(battlestation);
        }

        LevelData.instance.unitsBuilt = 20;
        // a Steam build of the Linux player: the Steam library beside the game's folder
        string steamLibrary = Application.dataPath + "/../libsteam_api.so";
        System.IO.File.WriteAllText(steamLibrary, "");
        try
        {
            LevelData.instance.CheckSectorWinCondition();
            StepUntil("LoadToScoreScreen");
            StepUntil("ScoreScreen");
            PlayerLoop.Step();
        }
        finally { System.IO.File.Delete(steamLibrary); }

        // (3 captured points * 4 + 50 for the win) * 1.25 for Hard
        Assert.Equal("77", ScoreScreenUIManager.instance.totalTextEdit.text);
        Assert.Equal(xp + 77, GameStats.instance.currentXP);
        Assert.True(new Facepunch.Steamworks.Client(0).Achievements.Find("build_20_units_mission").State, "Steam gets the achievement");
        Assert.Equal(0, Fixture.Exceptions);
    }
}
