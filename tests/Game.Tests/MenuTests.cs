/*
 * Drives the main menu, skirmish menu, story screen, loading scene, options and language menu by
 * calling their handlers directly on the booted host. The tests then check the objects shown or
 * hidden, the LevelData written and the scenes that became active. Each test starts with
 * Fixture.Boot, sometimes on a data folder so that a second boot reads what the first saved. The
 * Scenes helper catches scene changes by listening to SceneManager.activeSceneChanged while
 * HostGame.Settle runs the frames. Key presses go through Input.PressKey and PlayerLoop.Step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menus, options, language and the Escape/back key: the menu scenes as the host builds them, driven by their handlers.
public class MenuTests
{
    // Runs the click, then two seconds of frames, and returns the scenes that became active meanwhile.
    static List<string> Scenes(Action click)
    {
        // Names are collected in the order the changes fire. A click that changes no scene yields
        // an empty list, which the story screen test relies on.
        List<string> scenes = new List<string>();
        // Only the newly active scene's name is kept, so a load through LoadToMain and then Main
        // gives two entries.
        Action<Scene, Scene> changed = (previous, next) => scenes.Add(next.name);
        SceneManager.activeSceneChanged += changed;
        // The handler is removed in finally so that a click or settle that throws does not leave
        // it attached to the static event, where it would keep filling this list during later
        // tests.
        try { click(); HostGame.Settle(); }
        finally { SceneManager.activeSceneChanged -= changed; }
        return scenes;
    }

    /// <summary>
    /// This is read fresh on each access, and the loading test polls it once per frame.
    /// </summary>
    static string Active { get { return SceneManager.GetActiveScene().name; } }

    [Fact]
    public void MainMenuButtonsShowTheirHoldersSetTheDifficultyAndLoadTheStoryScreen()
    {
        Fixture.Boot();
        MainMenuUI menu = MainMenuUI.instance;
        // Play swaps itemHolder1 for itemHolder2, and the campaign button then swaps itemHolder2
        // for itemHolder3.
        menu.OnClickPlayButton();
        Assert.True(menu.itemHolder2.activeSelf && !menu.itemHolder1.activeSelf);
        menu.OnClickCampaign1Button();
        Assert.True(menu.itemHolder3.activeSelf && !menu.itemHolder2.activeSelf);
        // GameObject.Find returns only active objects, so this lookup works only after the
        // campaign click has shown itemHolder3.
        Button hard = GameObject.Find("HardDifficultyButton").GetComponent<Button>();
        menu.OnClickHardDifficultyButton(hard);
        Assert.Equal(LevelData.MainDifficulty.Hard, LevelData.instance.mainDifficulty);
        // Choosing Hard gives the clicked button buttonSelectedColor and resets the normal
        // difficulty button to defaultButtonColor.
        Assert.Equal(menu.buttonSelectedColor, hard.GetComponent<Image>().color);
        Assert.Equal(menu.defaultButtonColor, menu.normalDifficultyButton.GetComponent<Image>().color);
        menu.OnClickOptionsButton();
        Assert.True(menu.optionsMenu.activeSelf && menu.darkeningPanel.activeSelf);
        // Credits replaces the options menu rather than stacking on it.
        menu.OnClickCreditsButton();
        Assert.True(menu.creditsWindow.activeSelf && !menu.optionsMenu.activeSelf);

        // The whole sequence is compared, so any scene activated besides StoryScreen fails the
        // test.
        Assert.Equal(new[] { "StoryScreen" }, Scenes(menu.OnClickStartCampaignGame));
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void TutorialButtonStartsTheTutorialThroughLoadToMain()
    {
        Fixture.Boot();
        List<string> scenes = Scenes(MainMenuUI.instance.OnClickTutorialButton);
        // Only the first two changes are checked, so later activations within the settled frames
        // do not matter.
        Assert.Equal(new[] { "LoadToMain", "Main" }, scenes.Take(2));
        Assert.Equal(LevelData.GameCategory.Tutorial, LevelData.instance.gameCategory);
        Assert.False(LevelData.instance.randomEnvironmentalEventsOn);
    }

    [Fact]
    public void EscapeStepsBackThroughTheMenusAndAsksBeforeQuitting()
    {
        Fixture.Boot();
        MainMenuUI menu = MainMenuUI.instance;
        menu.OnClickPlayButton();
        menu.OnClickCampaign1Button();
        // Each Escape goes back one step: from itemHolder3 to itemHolder2, then to itemHolder1,
        // and from the top level to the quit confirmation instead of quitting.
        foreach (GameObject shown in new[] { menu.itemHolder2, menu.itemHolder1, menu.quitGameConfirmationWindow })
        {
            // The key is held for exactly one frame and then released before the next press.
            Input.PressKey(KeyCode.Escape);
            PlayerLoop.Step();
            Input.ReleaseKey(KeyCode.Escape);
            Assert.True(shown.activeSelf);
        }
        // quitRequested is cleared before and after, so the assertion sees only this click and no
        // later test starts with the flag set.
        Application.quitRequested = false;
        menu.OnClickQuitGameConfirmation();
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;

        menu.OnClickSkirmishButton();
        HostGame.Settle();
        Assert.Equal(new[] { "LoadToMainMenu", "MainMenu" }, Scenes(SkirmishMenuUI.instance.OnClickBackButton));
        // ScoreScreen is loaded directly. Escape is held while the empty action lets Scenes run
        // the frames, and the first change must be StarMap.
        SceneManager.LoadScene("ScoreScreen");
        HostGame.Settle();
        Input.PressKey(KeyCode.Escape);
        Assert.Equal(new[] { "StarMap" }, Scenes(() => { }).Take(1));
        Input.ReleaseKey(KeyCode.Escape);
    }

    [Fact]
    public void SaveSlotsShowWhetherTheyAreInUseAndTheSavedDifficulty()
    {
        // The first boot on a fresh folder writes Hard into Slot2, and the second boot reads it
        // back into the menu's slots.
        string data = Fixture.NewDataDir();
        Fixture.Boot(data);
        LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Hard;
        LevelData.instance.CreateLevelDataSettings();
        SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot2;
        SaveMaster.instance.SaveMapData();

        Fixture.Boot(data);
        MainMenuUI menu = MainMenuUI.instance;
        // The slot arrays are zero-based, so index 1 is Slot2, which was just saved, and index 0
        // stays free.
        Transform used = menu.saveSlotsForSaving[1].transform, free = menu.saveSlotsForSaving[0].transform;
        Assert.True(used.Find("InUseText").gameObject.activeSelf && !used.Find("FreeText").gameObject.activeSelf);
        Assert.True(free.Find("FreeText").gameObject.activeSelf && !free.Find("InUseText").gameObject.activeSelf);
        Func<int, Text> explanation = i => menu.saveSlotsForLoading[i].transform.Find("ExplanationHolder/Text").GetComponent<Text>();
        // A used loading slot shows the saved difficulty and can be clicked. A free one shows
        // "Empty" and is disabled.
        Assert.Equal("Hard", explanation(1).text);
        Assert.Equal("Empty", explanation(0).text);
        Assert.True(menu.saveSlotsForLoading[1].GetComponent<Button>().interactable);
        Assert.False(menu.saveSlotsForLoading[0].GetComponent<Button>().interactable);
    }

    [Fact]
    public void SkirmishWithTrolgarAsEnemyLaunchesThroughLoadToMain()
    {
        Fixture.Boot();
        Assert.Equal(new[] { "Skirmish" }, Scenes(MainMenuUI.instance.OnClickSkirmishButton));
        Assert.Equal(LevelData.GameCategory.Skirmish, LevelData.instance.gameCategory);
        SkirmishMenuUI skirmish = SkirmishMenuUI.instance;
        // At launch these choices become difficultyAmplifier 2, GameMode.WaveDefense and
        // enemy1Faction Trolgar, with enemy2 Neutral.
        skirmish.OnClickSettingButton(skirmish.hardDifficultyButton);
        skirmish.OnClickSettingButton(skirmish.underSiegeModeButton);
        // A race is set in two steps: click the team slot first, then the race chosen in the
        // selection goes to that slot.
        skirmish.OnClickTeamSlot(skirmish.enemy1RaceButton.gameObject);
        skirmish.OnClickRaceSelectSlot(skirmish.trolgarRaceSelectButton);
        Assert.Equal("TROLGAR", skirmish.enemy1RaceButton.transform.Find("RaceTextHolder/RaceText").GetComponent<Text>().text);
        Assert.Equal(0, Fixture.Exceptions);

        List<string> scenes = Scenes(skirmish.OnClickLaunchButton);
        Assert.Equal(new[] { "LoadToMain", "Main" }, scenes.Take(2));
        LevelData level = LevelData.instance;
        Assert.Equal(GameController.Faction.Trolgar, level.enemy1Faction);
        Assert.Equal(GameController.Faction.Trolgar, level.factionToPlay);
        Assert.Equal(GameController.Faction.Neutral, level.enemy2Faction);
        Assert.Equal(LevelData.GameMode.WaveDefense, level.gameMode);
        Assert.Equal(2f, level.difficultyAmplifier);
    }

    [Fact]
    public void StoryScreenContinuesToTheStarMapOnTheSecondClick()
    {
        Fixture.Boot();
        // The result is ignored, because this call only brings the host to the story screen.
        Scenes(MainMenuUI.instance.OnClickStartCampaignGame);
        StoryScreenUI story = StoryScreenUI.instance;
        // The first Continue changes no scene and swaps storyText1 for storyText2. Only the second
        // Continue leaves for StarMap.
        Assert.Empty(Scenes(story.OnClickContinue));
        Assert.True(story.storyText2.activeSelf && !story.storyText1.activeSelf);
        Assert.Equal(new[] { "StarMap" }, Scenes(story.OnClickContinue).Take(1));
    }

    [Fact]
    public void LoadingSceneSliderFollowsTheAsyncLoad()
    {
        Fixture.Boot();
        SceneManager.LoadScene("LoadToMainMenu");
        // One frame lets the scene's LoadScene component exist before its slider is read.
        PlayerLoop.Step();
        Slider slider = UnityEngine.Object.FindObjectOfType<LoadScene>().loadingSlider;
        List<float> values = new List<float>();
        // The slider is sampled once per frame until the scene changes, capped at 20 frames so
        // that a stalled load cannot hang the test.
        while (Active == "LoadToMainMenu" && values.Count < 20)
        {
            PlayerLoop.Step();
            values.Add(slider.value);
        }
        Assert.Equal("MainMenu", Active);
        // Rounded to three places and de-duplicated in order, the samples must be 0, 0.333, 0.667
        // and 1, reaching full before MainMenu is active.
        Assert.Equal(new[] { 0f, 0.333f, 0.667f, 1f }, values.Select(v => (float)Math.Round(v, 3)).Distinct());
    }

    [Fact]
    public void OptionsRebindAKeyAndSetVolumesMuteAndFog()
    {
        Fixture.Boot();
        InGameOptionsScript options = InGameOptionsScript.instance;
        Button pauseButton = options.bindButtonsHolder2.transform.Find("pause").GetComponent<Button>();
        // The button is disabled while it waits for a key. A one-frame press of P plus 0.3 s
        // stores KeyCode.P as the pause key, labels the button and enables it again.
        options.StartAssignment(pauseButton);
        Assert.False(pauseButton.interactable);
        Input.PressKey(KeyCode.P);
        PlayerLoop.Step();
        Input.ReleaseKey(KeyCode.P);
        PlayerLoop.Run(0.3f);
        Assert.Equal(KeyCode.P, options.pause);
        Assert.Equal("P", pauseButton.GetComponentInChildren<Text>().text);
        Assert.True(pauseButton.interactable);

        float music = MusicManager.instance.currentVolume;
        options.OnClickMusicMinusButton();
        Assert.Equal(music - 0.05f, MusicManager.instance.idleAudioSource.volume, 3);
        options.OnClickSoundMuteButton();
        Assert.True(SoundManager.instance.audioSource.mute && options.soundMuteButton.transform.Find("OffIcon").gameObject.activeSelf);
        // Setting the value directly raises no handler, so it is called by hand, and 0.4 shows as
        // "40%".
        options.fowSlider.value = 0.4f;
        options.OnFOWSliderValueChanged();
        Assert.Equal("40%", options.fowText.text);
        options.OnClickMiniMapOnOffButton();
        Assert.False(options.minimapEnabled);
        Assert.True(options.resolutionListParent.transform.childCount > 0);
        Assert.Equal(0, Fixture.Exceptions);
    }

    [Fact]
    public void LanguageButtonSwitchesTheLanguageOfTheTextsAndItsHighlightAndTheNextStartKeepsIt()
    {
        string dataDir = Fixture.NewDataDir();
        Fixture.Boot(dataDir);
        MainMenuUI.instance.OnClickLanguageButton();
        LanguageMenu language = LanguageMenu.instance;
        Assert.True(language.languageMenuHolder.activeSelf && MainMenuUI.instance.darkeningPanel.activeSelf);
        // This localized slot text reveals which language is active.
        Text slot = MainMenuUI.instance.saveSlot1ButtonForLoading.transform.Find("ExplanationHolder/Text").GetComponent<Text>();
        Assert.Equal("Empty", slot.text);
        // Invoking onClick runs the same listeners a click would.
        language.germanButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Leer", slot.text);
        // The cast makes both sides Color values.
        Assert.Equal((Color)language.selectedColor, language.germanButton.GetComponent<Image>().color);
        Assert.Equal(language.nonSelectedColor, language.englishButton.GetComponent<Image>().color);
        language.englishButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Empty", slot.text);
        Assert.Equal((Color)language.selectedColor, language.englishButton.GetComponent<Image>().color);
        // German is chosen again before OK, so it is the language the later boot in dataDir must
        // show.
        language.germanButton.GetComponent<Button>().onClick.Invoke();
        language.OnClickOkButton();
        Assert.False(language.languageMenuHolder.activeSelf || MainMenuUI.instance.darkeningPanel.activeSelf);

        // the language is kept in the data folder: a start in a fresh one is in English, the next start in this one in German
        Fixture.Boot();
        Assert.Equal("Empty", MainMenuUI.instance.saveSlot1ButtonForLoading.transform.Find("ExplanationHolder/Text").GetComponent<Text>().text);
        Fixture.Boot(dataDir);
        Assert.Equal("Leer", MainMenuUI.instance.saveSlot1ButtonForLoading.transform.Find("ExplanationHolder/Text").GetComponent<Text>().text);
    }
}
