// The menu scenes: MainMenu, Skirmish, StoryScreen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// Builds the main menu scene under one canvas and wires the save slots, difficulty buttons,
    /// options and language menus, credits window, cloud panel and pop-ups into MainMenuUI and its
    /// helpers.
    /// </summary>
    static void BuildMainMenu()
    {
        MusicManagerObject();
        MenuCamera();
        Obj("GeneralMenuInputController", null, typeof(GeneralMenuInputController));
        GameObject canvas = Canvas("MainMenuCanvas");
        ResolutionUIScaler scaler = canvas.AddComponent<ResolutionUIScaler>();
        GameObject saving = UI("SaveSlotsForSaving", canvas.transform);
        GameObject loading = UI("SaveSlotsForLoading", canvas.transform);
        // Runs for slots 1 to 4, adding one saving button and one loading button each time, so
        // both holders end up with four children in the same order.
        for (int slot = 1; slot <= 4; slot++)
        {
            Button forSaving = Button("SaveSlot" + slot, saving.transform);
            Text("FreeText", forSaving.transform);
            Text("InUseText", forSaving.transform);
            Button forLoading = Button("LoadSlot" + slot, loading.transform);
            GameObject explanation = UI("ExplanationHolder", forLoading.transform);
            UI("Text", explanation.transform, typeof(Text), typeof(I2.Loc.Localize));
            Text("savedGameText", explanation.transform);
            Text("noSavedGameText", explanation.transform);
        }
        MainMenuUI menu = UI("MainMenuUI", canvas.transform).AddComponent<MainMenuUI>();
        menu.saveSlotsParentForSaving = saving;
        menu.saveSlotsParentForLoading = loading;
        // GetChild(0) is SaveSlot1 and LoadSlot1, because the loop above is the first thing
        // parented under these two holders.
        menu.saveSlot1Button = saving.transform.GetChild(0).GetComponent<Button>();
        menu.saveSlot1ButtonForLoading = loading.transform.GetChild(0).GetComponent<Button>();
        // Easy, Hard and Legend are only created under the canvas; of the difficulty buttons, only
        // the Normal one is stored on a menu field.
        foreach (string difficulty in new[] { "Easy", "Hard", "Legend" }) Button(difficulty + "DifficultyButton", canvas.transform);
        menu.normalDifficultyButton = Button("NormalDifficultyButton", canvas.transform);
        // OptionsMenu and LanguageMenuObject each create their own object under the canvas and
        // return its component; the menu keeps only the holder of each.
        menu.optionsMenu = OptionsMenu(canvas.transform).optionsMenuHolder;
        menu.languageMenuHolder = LanguageMenuObject(canvas.transform).languageMenuHolder;
        GameObject credits = UI("CreditsWindow", canvas.transform);
        // The window is made inactive before CreditsWindow is added, so Unity holds back that
        // component's Awake until the window is first shown, and scrollContent is already set by
        // then.
        credits.SetActive(false);
        credits.AddComponent<CreditsWindow>().scrollContent = UI("ScrollContent", credits.transform);
        menu.creditsWindow = credits;
        Fill(menu, "selectedDifficultyButton", "selectedSaveSlotButton", "selectedSaveSlotButtonForLoading");
        // One white serves the default buttons and the title image; a selected button turns orange
        // (1, 0.75, 0), and a darkened title turns half grey.
        menu.defaultButtonColor = menu.titleImageDefaultColor = Color.white;
        menu.buttonSelectedColor = new Color(1f, 0.75f, 0f);
        menu.titleImageDarkenedColor = new Color(0.5f, 0.5f, 0.5f);
        // The holders itemHolder2 to itemHolder4 are not assigned anywhere in this method and are
        // read only after the Fill call above. Each gets a BackButton, holder 3 also gets a
        // PlayButton and holder 4 a LoadGameButton.
        foreach (GameObject holder in new[] { menu.itemHolder2, menu.itemHolder3, menu.itemHolder4 }) UI("BackButton", holder.transform);
        UI("PlayButton", menu.itemHolder3.transform);
        UI("LoadGameButton", menu.itemHolder4.transform);
        Hide(menu.itemHolder5, menu.darkeningPanel, menu.quitGameConfirmationWindow, menu.loadingScreen);
        // Only the first four item holders go to the scaler; itemHolder5 is left out of its list.
        scaler.itemHolders = new List<GameObject> { menu.itemHolder1, menu.itemHolder2, menu.itemHolder3, menu.itemHolder4 };
        // The cloud panel of the app that keeps the cloud accounts and the survey (the backend stand-in seeds its keys).
        CloudManager cloud = SurveyPrefabs(UI("CloudManager", canvas.transform).AddComponent<CloudManager>());
        cloud.publicKey = "APP_ID_PLACEHOLDER_3";
        cloud.secretKey = "SECRET_KEY_PLACEHOLDER_3";
        Fill(cloud, "currentSelectedSurveyUIItem");
        // The cloud panel takes the menu's own colours, so its side panel and survey choices
        // highlight like the menu buttons.
        cloud.sidePanelDefaultColor = cloud.choiceDefaultColor = menu.defaultButtonColor;
        cloud.sidePanelSelectedColor = cloud.choiceSelectedColor = menu.buttonSelectedColor;
        Hide(cloud.accountPage, cloud.surveysPage, cloud.messageWindow, cloud.surveyWindow);
        PopUpNotifications popUps = UI("PopUpNotifications", canvas.transform).AddComponent<PopUpNotifications>();
        // Fill returns the component it was given, so the pop-up's cloudPopUp can be hidden in the
        // same statement.
        Hide(Fill(popUps).cloudPopUp);
    }

    /// <summary>
    /// Builds the skirmish setup scene: four team slots, a hidden race picker and one button per
    /// game setting, all stored on SkirmishMenuUI.
    /// </summary>
    static void BuildSkirmish()
    {
        MusicManagerObject();
        Obj("GeneralMenuInputController", null, typeof(GeneralMenuInputController));
        Obj("SkirmishController", null, typeof(SkirmishController));
        GameObject canvas = Canvas("SkirmishCanvas");
        SkirmishMenuUI skirmish = UI("SkirmishMenuUI", canvas.transform).AddComponent<SkirmishMenuUI>();
        // The slots start as Player, Neutral, Schillae and Neutral, and each label shows its
        // faction name in upper case.
        skirmish.playerRaceButton = TeamSlot("PlayerRaceButton", canvas.transform, GameController.Faction.Player);
        skirmish.playerAllyRaceButton = TeamSlot("PlayerAllyRaceButton", canvas.transform, GameController.Faction.Neutral);
        skirmish.enemy1RaceButton = TeamSlot("Enemy1RaceButton", canvas.transform, GameController.Faction.Schillae);
        skirmish.enemy2RaceButton = TeamSlot("Enemy2RaceButton", canvas.transform, GameController.Faction.Neutral);
        skirmish.raceSelectMenu = UI("RaceSelectMenu", canvas.transform);
        skirmish.schillaeRaceSelectButton = RaceButton("Schillae", skirmish.raceSelectMenu.transform, GameController.Faction.Schillae);
        skirmish.trolgarRaceSelectButton = RaceButton("Trolgar", skirmish.raceSelectMenu.transform, GameController.Faction.Trolgar);
        skirmish.celestialRaceSelectButton = RaceButton("Celestial", skirmish.raceSelectMenu.transform, GameController.Faction.Celestial);
        skirmish.wandererRaceSelectButton = RaceButton("Wanderer", skirmish.raceSelectMenu.transform, GameController.Faction.Wanderer);
        skirmish.unknownRaceSelectButton = RaceButton("Unknown", skirmish.raceSelectMenu.transform, GameController.Faction.Unknown);
        // The None choice stands for Neutral and gets an extra NoneIcon image as a child.
        UI("NoneIcon", RaceButton("None", skirmish.raceSelectMenu.transform, GameController.Faction.Neutral).transform, typeof(Image));
        skirmish.raceSelectMenu.SetActive(false);
        // The setting buttons, named as OnClickSettingButton tells them apart, each with its "Text".
        string[] settings = { "dominationModeButton:DominationModeButton", "underSiegeModeButton:UnderSiegeModeButton",
            "oneVSoneButton:1v1", "twoVStwoButton:2v2", "easyDifficultyButton:EasyDifficultyButton",
            "normalDifficultyButton:NormalDifficultyButton", "hardDifficultyButton:HardDifficultyButton",
            "lowCashButton:LowCashButton", "mediumCashButton:MediumCashButton", "highCashButton:HighCashButton",
            "environmentalEventsButton:EnvironmentalButton", "reinforcementEventsButton:ReinforcementButton",
            "resourcesEventsButton:ResourcesButton", "lowWaveAmountButton:LowWaveAmountButton",
            "mediumWaveAmountButton:MediumWaveAmountButton", "endlessWaveAmountButton:EndlessWaveAmountButton",
            "map1Button:Map1Button", "map2Button:Map2Button", "map3Button:Map3Button", "launchButton:LaunchButton" };
        // Each entry is "field:objectName". The right part names the button object, and the left
        // part names the public SkirmishMenuUI field that reflection sets. For example,
        // "oneVSoneButton:1v1" makes a button named 1v1 with a Text child and stores it in
        // oneVSoneButton. If a left part matches no public field, GetField returns null and the
        // SetValue call throws.
        foreach (string setting in settings)
        {
            string[] pair = setting.Split(':');
            Button button = Button(pair[1], canvas.transform);
            Text("Text", button.transform);
            typeof(SkirmishMenuUI).GetField(pair[0]).SetValue(skirmish, button);
        }
        // Fill hands back the same SkirmishMenuUI, and its loading screen starts hidden.
        Hide(Fill(skirmish).loadingScreen);
        skirmish.buttonEnabledColor = skirmish.textEnabledColor = Color.white;
        // Disabled buttons and their text share one half grey (0.5, 0.5, 0.5), and enabled ones
        // are white.
        skirmish.buttonDisabledColor = skirmish.textDisabledColor = new Color(0.5f, 0.5f, 0.5f);
    }

    /// <summary>
    /// Builds the story screen with music, the menu input controller and StoryScreenUI on its own
    /// canvas; the second story text starts hidden.
    /// </summary>
    static void BuildStoryScreen()
    {
        MusicManagerObject();
        Obj("GeneralMenuInputController", null, typeof(GeneralMenuInputController));
        GameObject canvas = Canvas("StoryScreenCanvas");
        StoryScreenUI story = Fill(UI("StoryScreenUI", canvas.transform).AddComponent<StoryScreenUI>());
        Hide(story.storyText2);
    }

    // The main menu's options (InGameOptionsScript): the key bind buttons named after the binding they set, the on/off
    // buttons with their "OffIcon"; the menu and its windows start hidden.
    static InGameOptionsScript OptionsMenu(Transform parent)
    {
        // When Resources.Load already finds a ResolutionItem, no new one is built, so every
        // options menu after the first reuses the registered prefab.
        if (Resources.Load("UIElements/ResolutionItem") == null)
            using (Prefab.Build())
            {
                GameObject item = UI("ResolutionItem", null, typeof(Image), typeof(Button));
                Text("Text", item.transform);
                Resources.Register("UIElements/ResolutionItem", item);
            }
        GameObject go = UI("OptionsMenu", parent);
        InGameOptionsScript options = go.AddComponent<InGameOptionsScript>();
        options.optionsMenuHolder = UI("OptionsMenuHolder", go.transform);
        // Three rows of binding names (11, 11 and 7 entries) go one row per holder; each name
        // becomes a button of that name with a Text child.
        string[][] binds =
        {
            new[] { "speed1X", "speed2X", "speed4X", "openReinforcementMenu", "openResearchMenu", "openUpgradeMenu",
                "revealBuildButtons", "revealRepairButtons", "selectUnit", "action", "panMap" },
            new[] { "pause", "keyZoomIn", "keyZoomOut", "panMapUp", "panMapLeft", "panMapDown", "panMapRight",
                "stopSelectedUnits", "selectAllShipsInScreen", "addUnitSelection", "removeUnitSelection" },
            new[] { "redefineControlGroup", "controlGroup1", "controlGroup2", "controlGroup3", "controlGroup4",
                "controlGroup5", "controlGroup6" },
        };
        GameObject[] holders = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            holders[i] = UI("BindButtonsHolder" + (i + 1), go.transform);
            foreach (string bind in binds[i]) Text("Text", Button(bind, holders[i].transform).transform);
        }
        options.bindButtonsHolder1 = holders[0];
        options.bindButtonsHolder2 = holders[1];
        options.bindButtonsHolder3 = holders[2];
        Fill(options);
        // The seven on/off buttons are read from the options component after Fill, and each gets
        // an OffIcon child.
        foreach (GameObject onOff in new[] { options.musicMuteButton, options.soundMuteButton, options.edgeScrollOnOffButton,
            options.minimapOnOffButton, options.autoDeselectOnOffButton, options.enableSquadOnOffButton, options.fullscreenOnOffButton })
            UI("OffIcon", onOff.transform);
        // The holder and every window of the options menu start inactive, including the screen
        // settings and the confirmation windows.
        Hide(options.optionsMenuHolder, options.pcBindsHolder, options.waitingForKeyScreen, options.screenSettingsMenu,
            options.saveConfirmationWindow, options.quitConfirmationWindow, options.surrenderConfirmationWindow);
        return options;
    }

    // The cloud panel's survey prefabs, each with the Text the panel writes: a list item (SurveyItem), a question, a
    // choice holder, a choice (ChoiceObject) and a free-text answer (ChoiceObject with its "InputText").
    static CloudManager SurveyPrefabs(CloudManager cloud)
    {
        // All five prefabs are created with no parent inside one Prefab.Build scope. The choice
        // holder and the free-text prefab get no Text; the free-text prefab instead gets an
        // InputText child with an Image and an InputField.
        using (Prefab.Build())
        {
            cloud.surveyItemPrefab = UI("SurveyItem", null, typeof(Image), typeof(Button), typeof(SurveyItem));
            cloud.questionPrefab = UI("Question", null);
            cloud.choiceHolderPrefab = UI("ChoiceHolder", null);
            cloud.choicePrefab = UI("Choice", null, typeof(Image), typeof(Button), typeof(ChoiceObject));
            foreach (GameObject prefab in new[] { cloud.surveyItemPrefab, cloud.questionPrefab, cloud.choicePrefab }) Text("Text", prefab.transform);
            cloud.freeTextPrefab = UI("FreeText", null, typeof(ChoiceObject));
            UI("InputText", cloud.freeTextPrefab.transform, typeof(Image), typeof(InputField));
        }
        return cloud;
    }

    // The camera of a menu scene: the input controllers sit on it and idle outside the battle.
    static void MenuCamera()
    {
        // The camera carries both the PC and the touch input controllers, and the MainCamera tag
        // is the one Unity's Camera.main looks for.
        GameObject camera = Obj("Main Camera", null, typeof(Camera), typeof(PCInputController), typeof(TouchInputController));
        camera.tag = "MainCamera";
    }

    // The language menu: a click on a language button sets its language (I2's SetLanguage), then the menu's highlight.
    static LanguageMenu LanguageMenuObject(Transform parent)
    {
        LanguageMenu language = UI("LanguageMenu", parent).AddComponent<LanguageMenu>();
        language.languageMenuHolder = UI("LanguageMenuHolder", language.transform);
        // Each entry is "stem:language". The stem plus "Button" gives both the object name and the
        // LanguageMenu field, and the part after the colon goes to I2's SetLanguage. For example,
        // "russian:Russian" gives russianButton, which applies "Russian".
        string[] languages = { "english:English (United States)", "russian:Russian", "german:German", "portugese:Portuguese",
            "italian:Italian", "spanish:Spanish", "french:French", "chinese:Chinese (Simplified)" };
        foreach (string pair in languages)
        {
            string[] names = pair.Split(':');
            Button button = Button(names[0] + "Button", language.languageMenuHolder.transform);
            I2.Loc.SetLanguage setLanguage = button.gameObject.AddComponent<I2.Loc.SetLanguage>();
            setLanguage._Language = names[1];
            // UnityEvent listeners run in the order they were added, so the language is applied
            // before OnClickLanguageButton updates the highlight.
            button.onClick.AddListener(setLanguage.ApplyLanguage);
            button.onClick.AddListener(language.OnClickLanguageButton);
            // The field is set to the button's GameObject, not the Button itself; a stem with no
            // matching public field would make GetField return null and SetValue throw.
            typeof(LanguageMenu).GetField(names[0] + "Button").SetValue(language, button.gameObject);
        }
        language.languageMenuHolder.SetActive(false);
        language.nonSelectedColor = Color.white;
        // The selected language shows in opaque orange (255, 190, 0), and the others in white.
        language.selectedColor = new Color32(255, 190, 0, 255);
        return language;
    }

    // A team slot of the skirmish menu: its race (RaceSetHelper), "Character" picture and "RaceTextHolder/RaceText".
    static Button TeamSlot(string name, Transform parent, GameController.Faction faction)
    {
        Button slot = Button(name, parent);
        slot.gameObject.AddComponent<RaceSetHelper>().faction = faction;
        UI("Character", slot.transform, typeof(Image));
        // The slot's label is the faction's enum name in upper case, so
        // GameController.Faction.Player shows "PLAYER".
        Text("RaceText", UI("RaceTextHolder", slot.transform).transform).text = faction.ToString().ToUpper();
        return slot;
    }

    /// <summary>
    /// Makes a race picker button named race + "RaceSelectButton", gives it a BlankSprite for that
    /// race and records its faction in a RaceSetHelper.
    /// </summary>
    static Button RaceButton(string race, Transform parent, GameController.Faction faction)
    {
        Button button = Button(race + "RaceSelectButton", parent);
        // GetComponent<Image>() reads the Image on the object that Button made, and the sprite is
        // then replaced by BlankSprite for this race.
        button.GetComponent<Image>().sprite = BlankSprite(race);
        button.gameObject.AddComponent<RaceSetHelper>().faction = faction;
        return button;
    }

    /// <summary>
    /// Deactivates every object passed in, in the order given; a null entry throws when SetActive
    /// is called on it.
    /// </summary>
    static void Hide(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.SetActive(false);
    }
}
