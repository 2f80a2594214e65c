/*
 * Runs the main menu screen: it opens and closes the menu panels, stores the player's choices in
 * the LevelData and SaveMaster singletons, and loads the next scene. Awake registers the static
 * instance and picks which game-service button group to show. Start reads the save-slot buttons
 * from their parents, fills in their labels, shows only the first item holder, enlarges buttons on
 * handheld devices and applies the default Normal difficulty and Slot1. It may also start a
 * game-service login once. Click handlers swap item holders or overlay windows and then call
 * SetDarkeningPanel or SetTitleImageColor, because both read the current active states. Login
 * callbacks refresh the login button and report the achievements queued in GameStats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

public class MainMenuUI : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened menu, and other scripts reach this
    /// menu through it.
    /// </summary>
    public static MainMenuUI instance;

    public GameObject optionsMenu;
    public GameObject languageMenuHolder;
    public GameObject quitGameConfirmationWindow;
    public GameObject creditsWindow;
    /// <summary>
    /// The Android group and the Apple group are shown only when game services are available on
    /// that platform; Awake hides both first.
    /// </summary>
    public GameObject googlePlayAdditionalButtons;
    public GameObject appleAdditionalButtons;
    /// <summary>
    /// Item holders act as menu pages: Play shows holder2, the campaign button shows holder3, the
    /// load button shows holder4 and cloud save shows holder5, and each of these moves leaves
    /// holder1 hidden.
    /// </summary>
    public GameObject itemHolder1;
    public GameObject itemHolder2;
    public GameObject itemHolder3;
    public GameObject itemHolder4;
    public GameObject itemHolder5;
    /// <summary>
    /// Shown only while the options, language or credits window is open; SetDarkeningPanel
    /// recomputes it from those three windows.
    /// </summary>
    public GameObject darkeningPanel;
    public Image titleImage;
    public GameObject playButton;
    public GameObject optionsButton;
    public GameObject languageButton;
    public GameObject creditsButton;
    public GameObject campaign1Button;
    public GameObject loadCampaign1Button;
    public GameObject skirmishButton;    
    public GameObject loadSkirmishButton;
    public GameObject tutorialButton;
    public GameObject quitButton;
    public GameObject cloudSaveButton;
    public GameObject saveSlotsParentForSaving;
    public GameObject saveSlotsParentForLoading;

    public Button normalDifficultyButton;
    public Button saveSlot1Button;
    public Button saveSlot1ButtonForLoading;

    /// <summary>
    /// Currently highlighted buttons. Each handler first restores the old one to defaultButtonColor
    /// and then tints the new one, so at most one button per group stays highlighted.
    /// </summary>
    public Button selectedDifficultyButton;
    public Button selectedSaveSlotButton;
    public Button selectedSaveSlotButtonForLoading;
    public GameObject loadingScreen;
    public Slider loadingSlider;

    public Color titleImageDefaultColor;
    public Color titleImageDarkenedColor;
    public Color defaultButtonColor;
    public Color buttonSelectedColor;

    public Text debugText;
    public Text versionEditText;

    /// <summary>
    /// Filled in Start from the children of the slot parents, in child order; list index i stands
    /// for save slot number i+1 in SetSaveSlotsInfoText.
    /// </summary>
    public List<GameObject> saveSlotsForSaving;
    public List<GameObject> saveSlotsForLoading;

    //Google Play
    public Button googlePlayLogInButton;
    public Button googlePlayLogOutButton;
    public Button appleLogInButton;
    /// <summary>
    /// Decides whether the shared login button starts authentication or opens the achievements UI.
    /// Start and the authenticate and sign-out callbacks set it.
    /// </summary>
    private bool isLoggedInGameService = false;
    public Sprite googlePlayAchievementsImage;
    public Sprite googlePlayLoginImage;
    
    void Awake() {
        instance = this;
        saveSlotsForSaving = new List<GameObject>();
        saveSlotsForLoading = new List<GameObject>();

        // Time.timeScale is global and stays set across scene loads, so it is reset here in case
        // the previous scene slowed or paused time.
        Time.timeScale = 1f;

        // Keeps the device screen from dimming or locking while the menu is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Both groups are hidden first, so platforms other than Android and iPhone, or devices
        // without game services, show neither group.
        googlePlayAdditionalButtons.SetActive(false);
        appleAdditionalButtons.SetActive(false);

        //check which additional buttons are enabled
        if (NPBinding.GameServices.IsAvailable()) {
            if (Application.platform == RuntimePlatform.Android) {
                appleAdditionalButtons.SetActive(false);
                googlePlayAdditionalButtons.SetActive(true);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                googlePlayAdditionalButtons.SetActive(false);
                appleAdditionalButtons.SetActive(true);
            }
        }
    }

    void Start() {
        versionEditText.text = Application.version;
        // Child order sets slot order. The lists must be filled before SetSaveSlotsInfoText runs,
        // because it loops over them; with no children it changes nothing.
        for (int i = 0; i < saveSlotsParentForSaving.transform.childCount; i++) {
            saveSlotsForSaving.Add(saveSlotsParentForSaving.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < saveSlotsParentForLoading.transform.childCount; i++) {
            saveSlotsForLoading.Add(saveSlotsParentForLoading.transform.GetChild(i).gameObject);
        }
        SetSaveSlotsInfoText();

        // Only the root page is shown; holder5 keeps whatever state the scene gave it until cloud
        // save opens it.
        itemHolder1.SetActive(true);
        itemHolder2.SetActive(false);
        itemHolder3.SetActive(false);
        itemHolder4.SetActive(false);

        // Requires both a mobile platform and a handheld device, so tablets reported as handheld
        // are resized and desktop builds keep the scene layout.
        if (Application.isMobilePlatform && SystemInfo.deviceType == DeviceType.Handheld) {
            SetMobileButtonPositions();
        }

        // Highlights the Normal difficulty and slot-1 buttons, and writes Normal and Slot1 into
        // the singletons so a new campaign has valid choices before any click.
        SetDefaultSettingsForNewCampaign();

        //Google Play Game Services
        if (NPBinding.GameServices.IsAvailable()) {
            // The GameStats flag keeps the automatic login attempt to once while that GameStats
            // instance lives, so going back to this menu does not prompt again.
            if (!NPBinding.GameServices.LocalUser.IsAuthenticated && !GameStats.instance.userAutoGameServicesLoginIterated) {
                AuthenticateUserGameServices();
                GameStats.instance.userAutoGameServicesLoginIterated = true;
            }

            // Authentication runs asynchronously. When the user is already signed in, the button
            // is updated here; otherwise the Authenticate callback updates it on success.
            if (NPBinding.GameServices.LocalUser.IsAuthenticated) {
                isLoggedInGameService = true;
                SetLogInButtonUIGooglePlay();
            }
        }
    }    

    /// <summary>
    /// Closes the overlay windows, moves from holder1 to holder2 and darkens the title, since
    /// holder2 is now active.
    /// </summary>
    public void OnClickPlayButton() {
        SetMenusFalse();

        itemHolder1.SetActive(false);
        itemHolder2.SetActive(true);
        SetTitleImageColor();

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        SetDarkeningPanel();

        //since google play handles the achievements too, we clear the login callback, since we dont need it anymore
        //and would throw errors
        if (NPBinding.GameServices.IsAvailable()) {
            //clear authentication callback
            NPBinding.GameServices.LocalUser.ClearCallbacks();
        }        
    }

    /// <summary>
    /// SetMenusFalse closes all three overlays first. The credits visibility set afterwards decides
    /// the darkening panel through SetDarkeningPanel.
    /// </summary>
    public void OnClickCreditsButton() {
        SetMenusFalse();
        if (!creditsWindow.activeSelf) {
            creditsWindow.SetActive(true);

            SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        }
        else {
            creditsWindow.SetActive(false);
            SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        }
        SetDarkeningPanel();
    }

    /// <summary>
    /// Closes credits and recomputes the panel, which turns it off unless another overlay is still
    /// open.
    /// </summary>
    public void OnClickCreditsExitButton() {
        creditsWindow.SetActive(false);
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        SetDarkeningPanel();
    }

    /// <summary>
    /// Plays only the click sound; the login and logout actions are separate handlers.
    /// </summary>
    public void OnCLickGooglePlayServicesButton() {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Other overlays are closed first, so only the options menu is open and the darkening panel
    /// turns on.
    /// </summary>
    public void OnClickOptionsButton() {
        SetMenusFalse();

        optionsMenu.SetActive(true);
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        SetDarkeningPanel();
    }

    /// <summary>
    /// Only prepares the campaign flags and shows the difficulty and slot page (holder3); the
    /// campaign itself starts later through OnClickStartCampaignGame.
    /// </summary>
    public void OnClickCampaign1Button() {
        //We are loading from square 0 because there is no campaign map thats loaded directly
        LevelData.instance.isLoadingStarMap = false;
        LevelData.instance.currentTurn = 0;

        //iterate this on continue to star map, because we dont want to start with the intro movie
        LevelData.instance.setOutcomeIterated = true;

        itemHolder1.SetActive(false);
        itemHolder2.SetActive(false);
        itemHolder3.SetActive(true);
        SetTitleImageColor();

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
    }

    /// <summary>
    /// Resets the load-page highlight to the first slot and sets saveSlot to Slot1, then shows only
    /// holder4.
    /// </summary>
    public void OnClickLoadCampaignButton() {
        SetDefaultSettingsForLoadingGameMenu();

        itemHolder1.SetActive(false);
        itemHolder2.SetActive(false);
        itemHolder3.SetActive(false);
        itemHolder4.SetActive(true);
    }

    /// <summary>
    /// CheckIfSaveExists returns false when nothing can be loaded, and the method then returns
    /// without changing scene. Otherwise map data and level settings are loaded, and loadToScene
    /// picks the loader scene; any other loadToScene value loads no scene.
    /// </summary>
    public void OnClickLoadSelectedGame() {
        bool attemptLoad = SaveMaster.instance.CheckIfSaveExists(); //also loads save file

        if (!attemptLoad)
            return;

        if (LevelData.instance != null) {
            SaveMaster.instance.LoadMapData();
            //this includes loading the correct scene
            LevelData.instance.LoadLevelDataSettings();
        }

        if (LevelData.instance.loadToScene == LevelData.LoadToScene.InSectorPlay) {
            LevelData.instance.isLoadingToSectorPlay = true;
            SceneManager.LoadScene("LoadToMain");
        }
        else if (LevelData.instance.loadToScene == LevelData.LoadToScene.StarMap) {
            //This means the player was on the campaign map when he saved the game
            LevelData.instance.isLoadingStarMap = true; //dont set current turn, will be done in the next scene, after loading the level data
            SceneManager.LoadScene("LoadToStarMap");
        }
    }

    /// <summary>
    /// Same flow as OnClickLoadSelectedGame, except that the Skirmish slot is chosen first, so the
    /// slot picked on the load page is ignored.
    /// </summary>
    public void OnClickLoadSkirmishGame() {
        SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Skirmish;        
        bool attemptLoad = SaveMaster.instance.CheckIfSaveExists(); //also loads save file

        if (!attemptLoad)
            return;

        if (LevelData.instance != null) {
            SaveMaster.instance.LoadMapData();
            //this includes loading the correct scene
            LevelData.instance.LoadLevelDataSettings();
        }

        if (LevelData.instance.loadToScene == LevelData.LoadToScene.InSectorPlay) {
            LevelData.instance.isLoadingToSectorPlay = true;
            SceneManager.LoadScene("LoadToMain");
        }
        else if (LevelData.instance.loadToScene == LevelData.LoadToScene.StarMap) {
            //This means the player was on the campaign map when he saved the game
            LevelData.instance.isLoadingStarMap = true; //dont set current turn, will be done in the next scene, after loading the level data
            SceneManager.LoadScene("LoadToStarMap");
        }
    }

    /// <summary>
    /// The slot is set before the scene load so that the Skirmish scene saves into the skirmish
    /// slot and not into a campaign slot left over from the menu.
    /// </summary>
    public void OnClickSkirmishButton() {
        //Skirmish always has the save slot 100, so its not confirmed with the other scenes
        SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Skirmish;
        SceneManager.LoadScene("Skirmish");
    }

    /// <summary>
    /// The None slot keeps the tutorial from writing into a save slot. If LevelData is missing,
    /// neither the loading screen nor the tutorial starts.
    /// </summary>
    public void OnClickTutorialButton() {
        SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.None;

        if (LevelData.instance != null) {
            LevelData.instance.gameCategory = LevelData.GameCategory.Tutorial;
            LevelData.instance.mapType = LevelData.MapType.Tutorial;
            // The loading screen is turned on before StartTutorial so it is visible while the
            // tutorial loads.
            loadingScreen.SetActive(true);
            LevelData.instance.StartTutorial();
        }
    }

    /// <summary>
    /// The highlight is set before the menu is shown, so it opens already marking the current
    /// language.
    /// </summary>
    public void OnClickLanguageButton() {
        SetMenusFalse();
        LanguageMenu.instance.SetHighlightBasedOnCurrentLanguage();
        LanguageMenu.instance.languageMenuHolder.SetActive(true);

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        SetDarkeningPanel();
    }

    /// <summary>
    /// Title tint and darkening panel are recomputed after holder5 turns on, so the title shows the
    /// darkened colour.
    /// </summary>
    public void OnClickCloudSaveButton() {
        SetMenusFalse();

        itemHolder1.SetActive(false);
        itemHolder5.SetActive(true);

        SetDarkeningPanel();
        SetTitleImageColor();

        // CloudManager is reset, its messages hidden and its side buttons recoloured each time the
        // page opens, so state from an earlier visit does not carry over.
        CloudManager.instance.SetStartSettings();

        CloudManager.instance.DeactivateAllMessages();

        CloudManager.instance.SetSidePanelButtonColors();
    }

    /// <summary>
    /// Wired to a UI button that passes itself. The same deselect, store, select order is used by
    /// the Normal, Hard and Legend handlers below. Only the difficulty written to LevelData
    /// differs, and it is skipped when LevelData is absent.
    /// </summary>
    public void OnClickEasyDifficultyButton(Button button) {
        SetColorDeSelected();

        selectedDifficultyButton = button;

        SetColorSelected();

        if (LevelData.instance != null) {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Easy;
        }

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    public void OnClickNormalDifficultyButton(Button button) {
        SetColorDeSelected();

        selectedDifficultyButton = button;

        SetColorSelected();

        if (LevelData.instance != null) {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Normal;
        }

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    public void OnClickHardDifficultyButton(Button button) {
        SetColorDeSelected();

        selectedDifficultyButton = button;

        SetColorSelected();

        if (LevelData.instance != null) {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Hard;
        }

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    public void OnClickLegendDifficultyButton(Button button) {
        SetColorDeSelected();

        selectedDifficultyButton = button;

        SetColorSelected();

        if (LevelData.instance != null) {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Legend;
        }

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Maps the button's position under its parent to a slot: sibling index 0 gives Slot1 and index
    /// 3 gives Slot4. For example, the third child (index 2) selects Slot3. Any index above 3 moves
    /// the highlight but leaves saveSlot unchanged.
    /// </summary>
    public void OnClickSaveSlotButton(Button button) {
        SetColorDeSelectedSaveSlotButton();

        selectedSaveSlotButton = button;

        SetColorSelectedSaveSlotButton();

        if (selectedSaveSlotButton.transform.GetSiblingIndex() == 0)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot1;

        if (selectedSaveSlotButton.transform.GetSiblingIndex() == 1)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot2;

        if (selectedSaveSlotButton.transform.GetSiblingIndex() == 2)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot3;

        if (selectedSaveSlotButton.transform.GetSiblingIndex() == 3)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot4;

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Same index-to-slot mapping for the load page. Buttons of empty slots are made
    /// non-interactable by SetSaveSlotsInfoText, so only slots holding a save can be chosen.
    /// </summary>
    public void OnClickSaveSlotButtonForLoading(Button button) {
        SetColorDeSelectedSaveSlotButtonForLoading();

        selectedSaveSlotButtonForLoading = button;

        SetColorSelectedSaveSlotButtonForLoading();

        if (selectedSaveSlotButtonForLoading.transform.GetSiblingIndex() == 0)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot1;

        if (selectedSaveSlotButtonForLoading.transform.GetSiblingIndex() == 1)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot2;

        if (selectedSaveSlotButtonForLoading.transform.GetSiblingIndex() == 2)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot3;

        if (selectedSaveSlotButtonForLoading.transform.GetSiblingIndex() == 3)
            SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot4;

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Uses the difficulty and slot already stored in LevelData and SaveMaster, because this
    /// handler sets none of them.
    /// </summary>
    public void OnClickStartCampaignGame() {
        SceneManager.LoadScene("StoryScreen"); //story scene
    }

    /// <summary>
    /// Application.Quit closes the built player and has no effect in the editor.
    /// </summary>
    public void OnClickQuitGameConfirmation() {
        Application.Quit();
    }

    public void OnClickQuitGameConfirmationCancel() {
        quitGameConfirmationWindow.SetActive(false);
    }

    /// <summary>
    /// Going back is handled by GeneralMenuInputController, which keeps that logic in one place for
    /// this button and other input.
    /// </summary>
    public void OnClickBackButton() {
        GeneralMenuInputController.instance.OnClickBack();
    }

    /// <summary>
    /// The null checks cover the time before a button is first selected. The same pattern is used
    /// by the five colour helpers below.
    /// </summary>
    private void SetColorSelected() {
        if (selectedDifficultyButton != null)
            selectedDifficultyButton.GetComponent<Image>().color = buttonSelectedColor;
    }

    private void SetColorDeSelected() {
        if (selectedDifficultyButton != null)
            selectedDifficultyButton.GetComponent<Image>().color = defaultButtonColor;
    }

    private void SetColorSelectedSaveSlotButton() {
        if (selectedSaveSlotButton != null)
            selectedSaveSlotButton.GetComponent<Image>().color = buttonSelectedColor;
    }

    private void SetColorDeSelectedSaveSlotButton() {
        if (selectedSaveSlotButton != null)
            selectedSaveSlotButton.GetComponent<Image>().color = defaultButtonColor;
    }

    private void SetColorSelectedSaveSlotButtonForLoading() {
        if (selectedSaveSlotButtonForLoading != null)
            selectedSaveSlotButtonForLoading.GetComponent<Image>().color = buttonSelectedColor;
    }

    private void SetColorDeSelectedSaveSlotButtonForLoading() {
        if (selectedSaveSlotButtonForLoading != null)
            selectedSaveSlotButtonForLoading.GetComponent<Image>().color = defaultButtonColor;
    }

    /// <summary>
    /// Closes all three overlay windows, so a handler can open exactly one overlay after calling
    /// this.
    /// </summary>
    private void SetMenusFalse() {
        optionsMenu.SetActive(false);
        languageMenuHolder.SetActive(false);
        creditsWindow.SetActive(false);
    }

    /// <summary>
    /// The panel is switched off first and then on again if any overlay is open. For example, with
    /// options closed and credits open, it ends up active.
    /// </summary>
    public void SetDarkeningPanel() {
        darkeningPanel.SetActive(false);
        
        if(optionsMenu.activeSelf) {
            darkeningPanel.SetActive(true);
        }
        else if (languageMenuHolder.activeSelf) {
            darkeningPanel.SetActive(true);
        }
        else if (creditsWindow.activeSelf) {
            darkeningPanel.SetActive(true);
        }
    }    

    //This routine is completely unelegant, but in the time i had, i couldnt come up with a better solution
    void SetMobileButtonPositions() {
        // Every listed button gets the same 260 by 70 size. The root buttons are raised by 100,
        // 80, 60, 40 and 20 units from Play down to Credits, and Quit keeps its position. Buttons
        // on the play page are shifted from +40 down to -40.
        Vector2 buttonSize = new Vector2(260, 70);

        playButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        playButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(playButton.GetComponent<RectTransform>().anchoredPosition, 100);

        optionsButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        optionsButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(optionsButton.GetComponent<RectTransform>().anchoredPosition, 80);

        cloudSaveButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        cloudSaveButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(cloudSaveButton.GetComponent<RectTransform>().anchoredPosition, 60);

        languageButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        languageButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(languageButton.GetComponent<RectTransform>().anchoredPosition, 40);

        creditsButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        creditsButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(creditsButton.GetComponent<RectTransform>().anchoredPosition, 20);

        quitButton.GetComponent<RectTransform>().sizeDelta = buttonSize;

        tutorialButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        tutorialButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(tutorialButton.GetComponent<RectTransform>().anchoredPosition, 40);

        campaign1Button.GetComponent<RectTransform>().sizeDelta = buttonSize;
        campaign1Button.GetComponent<RectTransform>().anchoredPosition = SetPosition(campaign1Button.GetComponent<RectTransform>().anchoredPosition, 20);

        skirmishButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        skirmishButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(skirmishButton.GetComponent<RectTransform>().anchoredPosition, 0);

        loadCampaign1Button.GetComponent<RectTransform>().sizeDelta = buttonSize;
        loadCampaign1Button.GetComponent<RectTransform>().anchoredPosition = SetPosition(loadCampaign1Button.GetComponent<RectTransform>().anchoredPosition, -20);

        loadSkirmishButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        loadSkirmishButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(loadSkirmishButton.GetComponent<RectTransform>().anchoredPosition, -40);

        //Back buttons
        itemHolder2.transform.Find("BackButton").GetComponent<RectTransform>().sizeDelta = buttonSize;
        itemHolder3.transform.Find("BackButton").GetComponent<RectTransform>().sizeDelta = buttonSize;
        itemHolder3.transform.Find("PlayButton").GetComponent<RectTransform>().sizeDelta = buttonSize;
        itemHolder4.transform.Find("BackButton").GetComponent<RectTransform>().sizeDelta = buttonSize;
        //play on map button
        itemHolder4.transform.Find("LoadGameButton").GetComponent<RectTransform>().sizeDelta = buttonSize;

        // Only the Google Play login button is moved; the logout and Apple buttons are just
        // resized.
        googlePlayLogInButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        googlePlayLogInButton.GetComponent<RectTransform>().anchoredPosition = SetPosition(googlePlayLogInButton.GetComponent<RectTransform>().anchoredPosition, 20);

        googlePlayLogOutButton.GetComponent<RectTransform>().sizeDelta = buttonSize;

        appleLogInButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
    }

    /// <summary>
    /// The Vector2 anchored position is widened to a Vector3 with z 0 for this call, and the result
    /// is narrowed back when assigned, so only y changes. For example, (10, -30) with addY 100
    /// gives (10, 70).
    /// </summary>
    Vector3 SetPosition(Vector3 originalPosition, int addY) {
        Vector3 saveVec = originalPosition;
        saveVec.y = originalPosition.y + addY;

        return saveVec;
    }

    public void SetTitleImageColor() {
        // The title stays darkened while any page other than the root holder is shown, and returns
        // to the default colour only on holder1.
        if (itemHolder2.activeSelf || itemHolder3.activeSelf || itemHolder4.activeSelf || itemHolder5.activeSelf) {
            titleImage.color = titleImageDarkenedColor;
        }
        else {
            titleImage.color = titleImageDefaultColor;
        }
    }

    /// <summary>
    /// Slot numbers passed to SaveMaster start at 1, so list index 0 checks slot 1. The saving list
    /// only switches between its Free and In-use labels. The loading list also shows the saved
    /// difficulty and enables the button.
    /// </summary>
    public void SetSaveSlotsInfoText() {
        for (int i = 0; i < saveSlotsForSaving.Count; i++) {
            if (SaveMaster.instance.CheckIfSaveSlotInUse(i+1)) {
                saveSlotsForSaving[i].transform.Find("FreeText").gameObject.SetActive(false);
                saveSlotsForSaving[i].transform.Find("InUseText").gameObject.SetActive(true);
            }
            else {
                saveSlotsForSaving[i].transform.Find("InUseText").gameObject.SetActive(false);
                saveSlotsForSaving[i].transform.Find("FreeText").gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < saveSlotsForLoading.Count; i++) {
            if (SaveMaster.instance.CheckIfSaveSlotInUse(i + 1)) {
                // Enum.Parse throws ArgumentException if the stored difficulty string does not
                // match a MainDifficulty name.
                LevelData.MainDifficulty manageDifficulty = (LevelData.MainDifficulty)System.Enum.Parse(typeof(LevelData.MainDifficulty), SaveMaster.instance.GetDifficultyFromSavedLevelData(i + 1));
                // Each difficulty value picks the localization term for the slot's description
                // text.
                if (manageDifficulty == LevelData.MainDifficulty.Easy)
                    saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("Text").GetComponent<I2.Loc.Localize>().SetTerm("Easy");
                else if (manageDifficulty == LevelData.MainDifficulty.Normal)
                    saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("Text").GetComponent<I2.Loc.Localize>().SetTerm("Normal");
                else if (manageDifficulty == LevelData.MainDifficulty.Hard)
                    saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("Text").GetComponent<I2.Loc.Localize>().SetTerm("Hard");
                else if (manageDifficulty == LevelData.MainDifficulty.Legend)
                    saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("Text").GetComponent<I2.Loc.Localize>().SetTerm("legend");

                saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("savedGameText").gameObject.SetActive(true);
                saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("noSavedGameText").gameObject.SetActive(false);
                // Only occupied slots accept clicks on the load page; empty slots show the Empty
                // term and are disabled.
                saveSlotsForLoading[i].GetComponent<Button>().interactable = true;
            }
            else {
                saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("noSavedGameText").gameObject.SetActive(true);
                saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("savedGameText").gameObject.SetActive(false);
                saveSlotsForLoading[i].transform.Find("ExplanationHolder").transform.Find("Text").GetComponent<I2.Loc.Localize>().SetTerm("Empty");
                saveSlotsForLoading[i].GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Runs in Start, so the new-campaign page opens with Normal and slot 1 highlighted, matching
    /// the values written to LevelData and SaveMaster.
    /// </summary>
    private void SetDefaultSettingsForNewCampaign() {
        SetColorDeSelected();

        selectedDifficultyButton = normalDifficultyButton;

        SetColorSelected();

        if (LevelData.instance != null) {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Normal;
        }

        SetColorDeSelectedSaveSlotButton();

        selectedSaveSlotButton = saveSlot1Button;

        SetColorSelectedSaveSlotButton();

        SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot1;
    }

    /// <summary>
    /// Runs each time the load page opens, so the load page always starts on slot 1, whatever was
    /// picked on an earlier visit.
    /// </summary>
    private void SetDefaultSettingsForLoadingGameMenu() {
        SetColorDeSelectedSaveSlotButtonForLoading();

        selectedSaveSlotButtonForLoading = saveSlot1ButtonForLoading;

        SetColorSelectedSaveSlotButtonForLoading();

        SaveMaster.instance.saveSlot = SaveMaster.SaveSlot.Slot1;
    }

    #region Google Play Authentication

    /// <summary>
    /// On success the flag is set, the button switches to the achievements look, and achievements
    /// queued while offline are reported. On failure the state stays as it was.
    /// </summary>
    void AuthenticateUserGameServices() {
        //start authentication
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) => {
            if (_success) {
                isLoggedInGameService = true;

                //google play
                SetLogInButtonUIGooglePlay();

                ReportSavedAchievements();
            }
            else {

            }
        });
    }

    /// <summary>
    /// After a successful sign-out the flag is cleared, so the shared button shows the login icon
    /// and text again.
    /// </summary>
    void SignOutUserGameServices() {
        //sign out
        NPBinding.GameServices.LocalUser.SignOut((bool _success, string _error) => {
            if (_success) {
                isLoggedInGameService = false;                

                //google play
                SetLogInButtonUIGooglePlay();
            }
            else {

            }
        });
    }

    /// <summary>
    /// The icon is resized to the chosen sprite's rect, so each sprite is drawn at its own pixel
    /// size. The text term switches between achievements and logIn.
    /// </summary>
    void SetLogInButtonUIGooglePlay() {
        if (isLoggedInGameService) {
            googlePlayLogInButton.transform.Find("Icon").GetComponent<Image>().sprite = googlePlayAchievementsImage;
            googlePlayLogInButton.transform.Find("Icon").GetComponent<RectTransform>().sizeDelta = new Vector2(googlePlayAchievementsImage.rect.width, googlePlayAchievementsImage.rect.height);
            googlePlayLogInButton.transform.Find("Text").GetComponent<I2.Loc.Localize>().SetTerm("achievements");
        }
        else {
            googlePlayLogInButton.transform.Find("Icon").GetComponent<Image>().sprite = googlePlayLoginImage;
            googlePlayLogInButton.transform.Find("Icon").GetComponent<RectTransform>().sizeDelta = new Vector2(googlePlayLoginImage.rect.width, googlePlayLoginImage.rect.height);
            googlePlayLogInButton.transform.Find("Text").GetComponent<I2.Loc.Localize>().SetTerm("logIn");
        }
    }

    void DisplayAchievements() {
        // Any error reported by the achievements UI is ignored.
        NPBinding.GameServices.ShowAchievementsUI((string _error) => {
            //do nothing.. because unifinished functions aren't really nice
        });
    }

    #endregion

    /// <summary>
    /// One button serves both actions: it logs in while signed out and opens achievements while
    /// signed in.
    /// </summary>
    public void OnClickGameServiceLogIn() {
        if (!isLoggedInGameService) {
            AuthenticateUserGameServices();
        }
        else {
            DisplayAchievements();
        }
    }

    public void OnClickGameServiceLogOut() {
        SignOutUserGameServices();
    }

    /// <summary>
    /// Each queued achievement ID is reported as 100 percent complete. Nothing is reported when
    /// GameStats is absent.
    /// </summary>
    void ReportSavedAchievements() {
        if (GameStats.instance != null) {
            for (int i = 0; i < GameStats.instance.achievementsUnlockedList.Count; i++) {
                ReportSavedAchievement(GameStats.instance.achievementsUnlockedList[i], 100);
            }
        }
    }

    /// <summary>
    /// The ID is removed from the queue only when the service reports success, so failed reports
    /// are kept for a later login. SaveDataToDisk runs right after the request is sent, whatever
    /// the result.
    /// </summary>
    void ReportSavedAchievement(string achievementID, double percentageCompleted) {
        string GLOBAL_ACHIEVEMNT_ID = achievementID;
        double PERCENTAGE_COMPLETED = percentageCompleted;

        //Report Progress using GLOBAL ID
        NPBinding.GameServices.ReportProgressWithGlobalID(GLOBAL_ACHIEVEMNT_ID, PERCENTAGE_COMPLETED, (bool _status, string _error) => {
            //Received operation result
            if (_status) {
                GameStats.instance.achievementsUnlockedList.Remove(GLOBAL_ACHIEVEMNT_ID);
            }
            else {

            }
        });

        if (GameStats.instance != null) {
            GameStats.instance.SaveDataToDisk();
        }
    }

    /// <summary>
    /// Reports a fixed set of achievement IDs two real-time seconds apart. WaitForSecondsRealtime
    /// ignores Time.timeScale, so the spacing holds even when time is scaled.
    /// </summary>
    IEnumerator TestReportSavedAchievements() {
        yield return new WaitForSecondsRealtime(2);        
        ReportSavedAchievement("win_campaign_easy", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("win_campaign_normal", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("win_campaign_hard", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("win_campaign_legend", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("destroy_50_ships_mission", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("destroy_100_ships_mission", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("destroy_100_fighters_mission", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("destroy_200_fighters_mission", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("build_20_units_mission", 100);
        yield return new WaitForSecondsRealtime(2);
        ReportSavedAchievement("build_40_units_mission", 100);
    }
}
