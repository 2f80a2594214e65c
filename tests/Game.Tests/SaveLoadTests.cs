/*
 * Checks that a skirmish survives a save and reload, and that in-battle options survive a restart.
 * Skirmish boots the host on a data directory and clicks through to a running battle. The first
 * test then changes the battle in several ways, saves it from the in-game options and boots again
 * on the same directory to load it. Units and Owners turn the scene into string snapshots that are
 * taken after saving and compared after loading. Each boot replaces the singleton instances, so
 * anything fetched before a boot has to be fetched again afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A battle saved from the options menu and loaded back from the main menu; options kept for the next start.
// (The save-slot browser is MenuTests.SaveSlotsShowWhetherTheyAreInUseAndTheSavedDifficulty.)
public class SaveLoadTests
{
    /// <summary>
    /// Boots on the given data directory and clicks main menu, skirmish launch and crew start,
    /// letting the host settle after each scene-changing click. The scene assert stops the test at
    /// once if the launch never reached Main.
    /// </summary>
    static void Skirmish(string data)
    {
        Fixture.Boot(data);
        MainMenuUI.instance.OnClickSkirmishButton();
        HostGame.Settle();
        SkirmishMenuUI.instance.OnClickLaunchButton();
        HostGame.Settle();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        CrewSelection.instance.OnClickStartButton();
        UIVisibilityManager.instance.OnClickExitBuildMenuButton();
    }

    static ResearchObject Research(int tree, int ability)
    {
        // The ResearchObject sits on the first child of the ability node, so tree 5, ability 1
        // resolves "ResearchTree5/Ability1" and takes child 0; callers pass its parent when
        // clicking the ability.
        return ResearchMenuScript.instance.researchTrees.transform.Find("ResearchTree" + tree + "/Ability" + ability).GetChild(0).GetComponent<ResearchObject>();
    }

    // Every unit in play (not one a build turret is constructing): its name without "(Clone)", faction, hull, the items in
    // its slots; then the battlestation's build queue.
    static string[] Units()
    {
        // A unit still being built is left out by comparing each ship's parent, the unit root,
        // with every build turret's unitUnderConstruction.
        BuildTurretScript[] builds = Object.FindObjectsOfType<BuildTurretScript>();
        BuildTurretScript station = GameUnitsScanner.instance.battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>();
        // Sorting makes the snapshot independent of FindObjectsOfType order, so two arrays can be
        // compared element by element. The queue line is appended after sorting, so it is always
        // last.
        return Object.FindObjectsOfType<ShipUnit>().Where(u => !builds.Any(b => b.unitUnderConstruction == u.transform.parent.gameObject))
            .Select(u => Name(u.transform.parent) + " " + u.faction + " " + u.hullAmount + " "
                + string.Join(",", u.turretSlots.Concat(u.pdTurretSlots).Concat(u.hangarSlots).Where(s => s.transform.childCount > 0).Select(s => Name(s.transform.GetChild(0)))))
            .OrderBy(s => s).Append("queue " + string.Join(",", station.unitsToBuildList.Select(u => Name(u.transform)))).ToArray();
    }

    /// <summary>
    /// Instantiated objects carry a "(Clone)" suffix, so stripping it lets spawned and loaded
    /// objects compare by prefab name.
    /// </summary>
    static string Name(Transform t) { return t.name.Replace("(Clone)", ""); }

    static string[] Owners()
    {
        // One faction name per capture point, in the controller's list order, which both snapshots
        // share.
        return CapturePointsController.instance.capturePoints.Select(p => p.GetComponent<CapturePointScript>().ownedByFaction.ToString()).ToArray();
    }

    [Fact]
    public void BattleSavedFromTheOptionsMenuLoadsBackFromTheMainMenu()
    {
        string data = Fixture.NewDataDir();
        Skirmish(data);
        UIVisibilityManager ui = UIVisibilityManager.instance;
        GameObject station = GameUnitsScanner.instance.battlestation;
        ui.OnClickUnitEngineeringButton(station);
        // The hangar bought into HangarSlot2 is checked after loading through that button's icon
        // child.
        ui.OnClickTurretSlot(ui.battlestationBuildMenu.transform.Find("HangarSlot2").GetComponent<Button>());
        ui.OnClicked(ui.buildSubMenu1.transform.Find("HangarItems/PlayerFighterHangar/TurretBuyButton").GetComponent<Button>());
        ui.OnClickExitBuildMenuButton();
        GameObject corvette = Object.Instantiate(Resources.Load<GameObject>("Objects/Player/PlayerCorvette"), station.transform.position + new Vector3(4, 2, 0), Quaternion.identity);
        // One frame lets the corvette's Start run before its slots are used.
        PlayerLoop.Step();
        ShipUnit corvetteUnit = corvette.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        ui.placeItem(corvetteUnit.turretSlots[1].transform, Resources.Load<GameObject>("Turrets/ProjectileTurret"));
        // A hull of 250 and a turret in slot index 1 make the snapshot show whether both are
        // restored.
        corvetteUnit.hullAmount = 250f;
        ui.OnClickUnitEngineeringButton(corvette);
        ui.OnClickSaveUnitDesign();
        ui.OnClickExitBuildMenuButton();
        BuildTurretScript build = station.transform.Find("BuildTurret").GetComponent<BuildTurretScript>();
        // Two queued units give the snapshot's queue line real contents.
        build.AddUnitToBuild(Resources.Load<GameObject>("Objects/Player/PlayerCorvette"));
        build.AddUnitToBuild(Resources.Load<GameObject>("Objects/Player/PlayerDefenceStation"));
        CapturePointsController.instance.capturePoints[2].GetComponent<CapturePointScript>().ownedByFaction = GameController.Faction.Trolgar;
        // 200 upgrade points pay for the research. Ability 1 is bought outright and ability 2 is
        // only started, so one finished and one running research are saved.
        GameController.instance.localPlayerData.currentUpgradePoints = 200;
        ui.OnClickResearchButton();
        PlayerLoop.Step();
        ResearchMenuScript.instance.OnClickAbilityInTree(Research(5, 1).transform.parent.gameObject);
        ResearchMenuScript.instance.OnClickStartResearch();
        ResearchMenuScript.instance.OnClickBuyResearch();
        ResearchMenuScript.instance.OnClickAbilityInTree(Research(5, 2).transform.parent.gameObject);
        ResearchMenuScript.instance.OnClickStartResearch();
        ui.OnClickResearchButton();
        // Twenty seconds of play advance the battle before it is saved.
        PlayerLoop.Run(20f);

        ui.OnClickShowOptionsButton();
        InGameOptionsScript.instance.OnClickSaveGameButton();
        // The snapshots are taken after saving, so they match what the save files hold.
        string[] units = Units(), owners = Owners();
        int cash = GameController.instance.localPlayerData.currentCash;
        foreach (string file in new[] { "save", "savedObjects", "savedMapObjects", "savedLevelData" })
            Assert.True(File.Exists(Path.Combine(data, "Saves/skirmish", file + ".binary")), file);
        Assert.Equal(0, Fixture.Exceptions);

        // A second boot on the same directory simulates a fresh start that reads the saved files.
        Fixture.Boot(data);
        MainMenuUI.instance.OnClickLoadSkirmishGame();
        // Loading takes several frames. The loop waits for LevelMaster to exist and report
        // gameWasLoaded, giving up after 300 frames.
        for (int i = 0; i < 300 && (LevelMaster.instance == null || !LevelMaster.instance.gameWasLoaded); i++) PlayerLoop.Step();
        ui = UIVisibilityManager.instance;
        Assert.Equal(units, Units());
        Assert.Equal(owners, Owners());
        Assert.Equal("PlayerCorvette", ui.savedUnitClones.transform.GetChild(0).name);
        Assert.Equal("PlayerFighterHangarIcon", Name(ui.battlestationBuildMenu.transform.Find("HangarSlot2").GetChild(0)));
        // the saved cash, and the income the loaded game's first frame pays
        Assert.Equal(cash + GameController.instance.cashPerSecond, GameController.instance.localPlayerData.currentCash);
        Assert.True(Research(5, 1).isResearched && Research(5, 2).isUnderResearch);
        Assert.Equal(ResearchController.ImprovedScrap.RefineryMechanics1, ResearchController.instance.improvedScrap);
        // Two more seconds of play catch exceptions raised by the restored objects.
        PlayerLoop.Run(2f);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void OptionsSavedInBattleAreReadBackAtTheNextStart()
    {
        string data = Fixture.NewDataDir();
        Skirmish(data);
        InGameOptionsScript options = InGameOptionsScript.instance;
        // The key binding is set directly, while volume and pan speed go through their buttons.
        // The resulting values are read before OK, which writes the settings file.
        options.speed1X = KeyCode.F5;
        options.OnClickMusicMinusButton();
        options.OnClickPanSpeedPlusButton();
        float music = MusicManager.instance.currentVolume, pan = PCInputController.instance.panSpeed;
        options.OnClickOKButton();
        Assert.True(File.Exists(Path.Combine(data, "settings/savedSettings.binary")));

        // Starting a new skirmish on the same directory shows whether the options were read back.
        // Music volume is checked on the idle audio source.
        Skirmish(data);
        Assert.Equal(KeyCode.F5, InGameOptionsScript.instance.speed1X);
        Assert.Equal(music, MusicManager.instance.idleAudioSource.volume);
        Assert.Equal(pan, PCInputController.instance.panSpeed);
    }
}
