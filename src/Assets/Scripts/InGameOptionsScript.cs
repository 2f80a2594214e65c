/*
 * Runs the options screen used both in the main menu and during play. It holds audio volumes,
 * camera pan, zoom and edge-scroll speeds, fog-of-war lightness, the minimap and squad-button
 * toggles, screen resolution and the rebindable key bindings, and moves these values between the
 * UI widgets, the live managers and the SaveMaster options record. Awake sets the static instance
 * and shows only the PC or mobile controls. Start resets the bindings to defaults, lays saved
 * values over them, then pushes everything into the UI. Rebinding is a handshake: StartAssignment
 * starts AssignKey, which waits until OnGUI captures the next key or mouse press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InGameOptionsScript : MonoBehaviour {

    /// <summary>
    /// Static access point that other scripts read bindings and toggles through; Awake assigns it,
    /// so it is only valid once this object has awoken.
    /// </summary>
    public static InGameOptionsScript instance;
    //UI etc
    public Text musicVolumeText;
    public Slider musicVolumeSlider;
    public Text soundVolumeText;
    public Slider soundVolumeSlider;
    public Text panSpeedText;
    public Slider panSpeedSlider;
    public Text zoomSpeedText;
    public Slider zoomSpeedSlider;
    public Text edgeScrollSpeedText;
    public Slider edgeScrollSpeedSlider;
    public Text fowText;
    public Slider fowSlider;
    /// <summary>
    /// Always a grey: SetFOWOtherChannelValues copies r into g and b and sets alpha to 1. Only r is
    /// saved and shown as the lightness percentage.
    /// </summary>
    public Color fogOfWarColor;
    public Image colorImage;
    /// <summary>
    /// Root of the options panel; OnSoundSliderValueChanged checks whether it is active to decide
    /// whether to play the click sound.
    /// </summary>
    public GameObject optionsMenuHolder;
    public GameObject pcBindsHolder;
    public GameObject waitingForKeyScreen;
    public GameObject bindButtonsHolder1;
    public GameObject bindButtonsHolder2;
    public GameObject bindButtonsHolder3;
    public GameObject musicMuteButton;
    public GameObject soundMuteButton;
    public GameObject edgeScrollOnOffButton;
    public GameObject minimapOnOffButton;
    public GameObject autoDeselectOnOffButton;
    public GameObject enableSquadOnOffButton;
    public GameObject fullscreenOnOffButton;
    public Button saveButton;
    public Button surrenderButton;
	public GameObject saveConfirmationWindow;
	public GameObject quitConfirmationWindow;
    public GameObject surrenderConfirmationWindow;
    public GameObject screenSettingsButton;
    public GameObject pcKeyBindsButton;
    public GameObject pcAdditionals;
    public GameObject screenSettingsMenu;
    public GameObject resolutionListParent;
    public Text selectedResolutionText;
    /// <summary>
    /// Filled on PC by StoreAvailableResolutions with one entry per distinct width and height; the
    /// Linux start-up coroutine reads its second-to-last entry.
    /// </summary>
    public Resolution[] resolutions;
    /// <summary>
    /// Pending resolution applied by OnClickAcceptScreenSettings. Zero means nothing is chosen yet,
    /// and both the defaults step and the accept step test for it.
    /// </summary>
    public int setScreenWidth;
    public int setScreenHeight;
    /// <summary>
    /// Seeded from Screen.fullScreen at start-up and flipped by the fullscreen toggle. Unlike the
    /// width and height, it is not written to the options record.
    /// </summary>
    public bool setFullScreen;
    public bool setVsync;
    public GameObject mobileAdditionals;

    //Key Assignment
    private Event keyEvent;
	/// <summary>
	/// Handshake flag. AssignKey sets it and then polls it. OnGUI clears it once it has captured an
	/// input, and that releases AssignKey to store newKey.
	/// </summary>
	public bool waitingForKey;
    private Text selectedButtonText;
	/// <summary>
	/// Input captured by OnGUI for the binding that is currently being reassigned; AssignKey reads
	/// it once waitingForKey turns false.
	/// </summary>
	private KeyCode newKey;

    /// <summary>
    /// Settings that other scripts read through instance. edgeScroll is saved and loaded only when
    /// the PC input controller is present and enabled.
    /// </summary>
    public bool edgeScroll;
    public bool moveCameraOnZoomIn;
    public bool minimapEnabled;
    public bool autoDeselectOnMoveCommand;
    public bool enableSquadButtons;

    //Key Bindings
    public KeyCode pause { get; set; }
    public KeyCode speed1X { get; set; }
    public KeyCode speed2X { get; set; }
    public KeyCode speed4X { get; set; }
    public KeyCode revealBuildButtons { get; set; }
    public KeyCode revealRepairButtons { get; set; }
    public KeyCode openReinforcementMenu { get; set; }
    public KeyCode openResearchMenu { get; set; }
    public KeyCode openUpgradeMenu { get; set; }
    public KeyCode stopSelectedUnits { get; set; }
    public KeyCode selectAllShipsInScreen { get; set; }
    public KeyCode addUnitSelection { get; set; }
    public KeyCode removeUnitSelection { get; set; }
    public KeyCode addWayPoint { get; set; }
    public KeyCode selectUnit { get; set; }
    public KeyCode action { get; set; }
    public KeyCode panMap { get; set; }
    public KeyCode panMapUp { get; set; }
    public KeyCode panMapDown { get; set; }
    public KeyCode panMapRight { get; set; }
    public KeyCode panMapLeft { get; set; }
    public KeyCode keyZoomIn { get; set; }
    public KeyCode keyZoomOut { get; set; }
    public KeyCode redefineControlGroup { get; set; }
    public KeyCode controlGroup1 { get; set; }
    public KeyCode controlGroup2 { get; set; }
    public KeyCode controlGroup3 { get; set; }
    public KeyCode controlGroup4 { get; set; }
    public KeyCode controlGroup5 { get; set; }
    public KeyCode controlGroup6 { get; set; }
    /// <summary>
    /// Flat snapshot of the current bindings, rebuilt by TrackKeyCodes. RemoveDuplicateKeyAssign
    /// searches it so that a key already in use is taken from its old action.
    /// </summary>
    private List<KeyCode> keyCodesInUse;
    /// <summary>
    /// Captured in Awake. Start and OnClickMainMenuButton compare its name with "MainMenu" and
    /// "Main" to choose between menu and in-game behaviour.
    /// </summary>
    private UnityEngine.SceneManagement.Scene currentScene;
    private static string[] resPresentation;

	// Use this for initialization
	void Awake () {
        // Set before anything else so other objects can reach the options through instance as
        // early as their own Start.
        instance = this;
        // Created here because TrackKeyCodes, called from Start, clears and refills it.
        keyCodesInUse = new List<KeyCode>();

        //Mobile Platform
        if (Application.isMobilePlatform == true && SystemInfo.deviceType == DeviceType.Handheld)
        {
            // Handheld mobile: hides the key-binding and screen-settings entry points and the
            // PC-only panel, shows the mobile panel, and turns auto-deselect on by default. Saved
            // settings loaded in Start can override that default.
            pcKeyBindsButton.SetActive(false);
            screenSettingsButton.SetActive(false);
            pcAdditionals.SetActive(false);
            mobileAdditionals.SetActive(true);
            autoDeselectOnMoveCommand = true;
        }
        //PC
        else
        {
            // PC: the minimap defaults to on and the resolution list is built now, so it is ready
            // before Start reads or applies any screen size.
            minimapEnabled = true;
            pcKeyBindsButton.SetActive(true);
            screenSettingsButton.SetActive(true);
            mobileAdditionals.SetActive(false);
            FetchScreenResolutions();
        }
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }

	/// <summary>
	/// Order matters here. Defaults are set first, saved values then replace them, the screen
	/// defaults fill only what is still zero, and only after that are the UI widgets, labels and
	/// in-use key list built from the final values.
	/// </summary>
	void Start () {

        // Every binding gets a default first, so any binding the saved record leaves empty keeps
        // its default rather than KeyCode.None.
        ResetAllBinds();
        LoadSettingsFromSavedFile();
        if (!Application.isMobilePlatform)
        {
            // Runs after loading, so a saved width and height win. Only zero values fall back to
            // the monitor's current resolution.
            SetScreenSettingsDefaults();
        }
        SetUIInformation();
        SetSettingsForKeyBindsUI();
        SetScreenSettingsUI();

        // Must follow loading so that duplicate removal during rebinding sees the bindings
        // actually in force.
        TrackKeyCodes();

        // The saved mute state was applied only to the main sound source during loading; this
        // passes it on to the pooled sources.
        if (SoundManager.instance.audioSource.mute == true)
        {
            MuteSoundSources();
        }

        UpdateMusicInformation();
        UpdateSoundInformation();

        // In the main menu there is no game to save or surrender, so those buttons are hidden and
        // the stored screen settings are applied.
        if (currentScene.name == "MainMenu")
        {
            saveButton.gameObject.SetActive(false);
            surrenderButton.gameObject.SetActive(false);

            // Windows applies the stored resolution at once through the same path as the Accept
            // button.
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                OnClickAcceptScreenSettings();
            }
            else if (Application.platform == RuntimePlatform.LinuxPlayer)
            {
                // On Linux the start-up resolution sequence runs once per session. GameStats keeps
                // the flag, so returning to the main menu later does not repeat it.
                if (!GameStats.instance.linuxResolutionChangeMade)
                {
                    StartCoroutine(SetLinuxStartScreenSettings());
                    GameStats.instance.linuxResolutionChangeMade = true;
                }
            }
        }

        // Applies the loaded toggles to the minimap and the squad buttons if they exist in this
        // scene, and in every case syncs their on/off icons.
        SetMiniMap();
        SetSquadButtons();
    }

    /// <summary>
    /// Inside the "Main" scene this opens the quit confirmation, and in any other non-menu scene it
    /// does nothing. In the main menu it behaves like OK: it saves and closes the panel.
    /// </summary>
    public void OnClickMainMenuButton()
    {
        if (currentScene.name != "MainMenu")
        {
            if (currentScene.name == "Main")
            {
                quitConfirmationWindow.SetActive(true);
            }
        }
        else
        {
            OnClickOKButton();
        }
    }

    /// <summary>
    /// The Save button stays non-interactable until OnClickSaveConfirmationOK closes the
    /// confirmation window, so repeated clicks cannot stack saves while the window is up.
    /// </summary>
    public void OnClickSaveGameButton()
    {
        this.saveButton.interactable = false;
        SaveMaster.instance.SaveInSectorPlay();
        saveConfirmationWindow.SetActive(true);
    }

	public void OnClickSaveConfirmationOK(){
		saveConfirmationWindow.SetActive (false);
        this.saveButton.interactable = true;
	}

	/// <summary>
	/// Writes options and the in-sector save before the scene change, because the scene change ends
	/// this object.
	/// </summary>
	public void OnClickQuitConfirmationSaveAndQuitButton(){
		SaveAllSettings ();
		SaveMaster.instance.SaveInSectorPlay ();
        SceneManager.LoadScene("LoadToMainMenu");
    }

    /// <summary>
    /// Quits without saving the game, but still writes the options record.
    /// </summary>
    public void OnClickQuitConfirmationQuitButton(){
		SaveAllSettings ();
        SceneManager.LoadScene("LoadToMainMenu");
    }

    public void OnClickQuitCancelQuitButton(){
		quitConfirmationWindow.SetActive (false);
	}

    /// <summary>
    /// Toggles the confirmation window, so a second press of Surrender closes it again.
    /// </summary>
    public void OnClickSurrenderButton()
    {
        if (!surrenderConfirmationWindow.activeSelf)
        {
            surrenderConfirmationWindow.SetActive(true);
        }
        else
        {
            surrenderConfirmationWindow.SetActive(false);
        }
    }

    public void OnClickSurrenderCancel()
    {
        surrenderConfirmationWindow.SetActive(false);
    }

    /// <summary>
    /// Surrender: closes the menu, moves the camera onto the player's battlestation if there is
    /// one, unpauses, then destroys the player's bases.
    /// </summary>
    public void OnClickSurrenderConfirm()
    {
        optionsMenuHolder.SetActive(false);
        SetDarkeningPanel();

        if (GameUnitsScanner.instance.battlestation != null)
        {
            // Only x and y come from the battlestation. The camera keeps its own z so the scene
            // stays in front of the orthographic camera.
            Camera.main.transform.position = new Vector3(GameUnitsScanner.instance.battlestation.transform.position.x, GameUnitsScanner.instance.battlestation.transform.position.y, Camera.main.transform.position.z);
            Camera.main.orthographicSize = 6;
        }

        // Unpausing comes before the explosions, so whatever follows them runs with the game
        // running.
        PauseScript.instance.UnPauseAndReturnToPrevious();

        // Each faction base is checked through its "ShipSprite" child's ShipUnit. Only those whose
        // faction is Player are exploded, and other factions' bases are left alone.
        for (int i = 0; i < AIController.instance.factionBases.Count; i++)
        {
            if (AIController.instance.factionBases[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player)
            {
                AIController.instance.factionBases[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShip();
            }
        }
    }

	/// <summary>
	/// Saves, hides both the options and screen-settings panels, and unpauses only when no
	/// engineer, repair, research, upgrade, reinforcement or turret-parameter panel is showing, so
	/// the game stays paused while any of them remain open.
	/// </summary>
	public void OnClickOKButton(){

        SaveAllSettings();
		optionsMenuHolder.SetActive (false);
        screenSettingsMenu.SetActive(false);
        // Both managers are checked because this also runs in the main menu, where they can be
        // absent.
        if (PauseScript.instance != null && UIVisibilityManager.instance != null)
        {
            if (!UIVisibilityManager.instance.engineerButtonsRevealed &&
                !UIVisibilityManager.instance.researchMenuItems.activeSelf &&
                !UIVisibilityManager.instance.upgradeMenuTabHolder.activeSelf &&
                !UIVisibilityManager.instance.reinforcementMenu.activeSelf &&
                !UIVisibilityManager.instance.turretParametersMenu.activeSelf &&
                !UIVisibilityManager.instance.repairButtonsRevealed)
            {
                PauseScript.instance.UnPauseAndReturnToPrevious();
            }
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        SetDarkeningPanel();
	}

    public void OnClickPCBindsButton()
    {
        pcBindsHolder.SetActive(true);
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
    }

    /// <summary>
    /// Flips the flag, then SetMiniMap applies it to the live minimap and refreshes the button
    /// icon.
    /// </summary>
    public void OnClickMiniMapOnOffButton()
    {
        minimapEnabled = !minimapEnabled;
        SetMiniMap();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// The "OffIcon" child shown on a toggle button means the feature is off; here it is hidden
    /// when auto-deselect becomes true.
    /// </summary>
    public void OnClickAutoDeselectOnMoveOnOffButton()
    {
        autoDeselectOnMoveCommand = !autoDeselectOnMoveCommand;
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        if(autoDeselectOnMoveCommand == true)
        {
            autoDeselectOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            autoDeselectOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// SetSquadButtons already updates the same icon; the lines after it set it again to the same
    /// state.
    /// </summary>
    public void OnClickEnableSquadOnOffButton()
    {
        enableSquadButtons = !enableSquadButtons;
        SetSquadButtons();
        if (enableSquadButtons == true)
        {
            enableSquadOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            enableSquadOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Raises music volume by 0.05 and snaps to 1 once above 0.96, so float drift cannot leave it
    /// stuck just under full. For example, 0.93 + 0.05 = 0.98 becomes 1.
    /// </summary>
    public void OnClickMusicPlusButton()
    {
        MusicManager.instance.currentVolume = MusicManager.instance.currentVolume + 0.05f;
        if (MusicManager.instance.currentVolume > 0.96f) { MusicManager.instance.currentVolume = 1; }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        UpdateMusicInformation();
    }

    /// <summary>
    /// Lowers by 0.05 and snaps to 0 once below 0.04. For example, 0.08 − 0.05 = 0.03 becomes 0, so
    /// music reaches true silence.
    /// </summary>
    public void OnClickMusicMinusButton()
    {
        MusicManager.instance.currentVolume = MusicManager.instance.currentVolume - 0.05f;
        if (MusicManager.instance.currentVolume < 0.04f) { MusicManager.instance.currentVolume = 0; }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        UpdateMusicInformation();
    }

    /// <summary>
    /// The slider's 0–1 range maps directly onto MusicManager.currentVolume, with no scaling.
    /// </summary>
    public void OnMusicSliderValueChanged()
    {
        MusicManager.instance.currentVolume = musicVolumeSlider.value;
        UpdateMusicInformation();
    }

    /// <summary>
    /// The mute state is read from the idle source only. The battle source follows it when one
    /// exists, and OffIcon shows while muted.
    /// </summary>
    public void OnClickMusicMuteButton()
    {
        if (!MusicManager.instance.idleAudioSource.mute)
        {
            MusicManager.instance.idleAudioSource.mute = true;
            if(MusicManager.instance.battleAudioSource)
            {
                MusicManager.instance.battleAudioSource.mute = true;
            }
            musicMuteButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
        else
        {
            MusicManager.instance.idleAudioSource.mute = false;
            if (MusicManager.instance.battleAudioSource)
            {
                MusicManager.instance.battleAudioSource.mute = false;
            }
            musicMuteButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Steps the main sound source and every pooled source by 0.05 each. Unlike music, there is no
    /// snapping here, and the pooled sources change relative to their own current volumes.
    /// </summary>
    public void OnClickSoundPlusButton()
    {
        SoundManager.instance.audioSource.volume = SoundManager.instance.audioSource.volume + 0.05f;
        // The pool manager can be absent, as in scenes without pooled sounds, so only the main
        // source changes there.
        if (SoundPoolManager.instance != null)
        {
            for (int i = 0; i < SoundPoolManager.instance.allPooledAudioSources.Count; i++)
            {
                SoundPoolManager.instance.allPooledAudioSources[i].volume = SoundPoolManager.instance.allPooledAudioSources[i].volume + 0.05f;
            }
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        UpdateSoundInformation();
    }

    public void OnClickSoundMinusButton()
    {
        SoundManager.instance.audioSource.volume = SoundManager.instance.audioSource.volume - 0.05f;
        if(SoundPoolManager.instance != null)
        {
            for (int i = 0; i < SoundPoolManager.instance.allPooledAudioSources.Count; i++)
            {
                SoundPoolManager.instance.allPooledAudioSources[i].volume = SoundPoolManager.instance.allPooledAudioSources[i].volume - 0.05f;
            }
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        UpdateSoundInformation();
    }

    /// <summary>
    /// The slider sets an absolute volume, so the main source and every pooled source end up at the
    /// same value whatever their levels were before.
    /// </summary>
    public void OnSoundSliderValueChanged()
    {
        SoundManager.instance.audioSource.volume = soundVolumeSlider.value;
        if (SoundPoolManager.instance != null)
        {
            for (int i = 0; i < SoundPoolManager.instance.allPooledAudioSources.Count; i++)
            {
                SoundPoolManager.instance.allPooledAudioSources[i].volume = soundVolumeSlider.value;
            }
        }
        // The click plays only while the options panel is open, so slider changes made while the
        // panel is hidden stay silent.
        if (optionsMenuHolder.activeSelf == true)
        {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        }
        
        UpdateSoundInformation();
    }

    /// <summary>
    /// Mute is read from the main sound source and the same state is pushed to every pooled source,
    /// keeping them in step.
    /// </summary>
    public void OnClickSoundMuteButton()
    {
        if (!SoundManager.instance.audioSource.mute)
        {
            SoundManager.instance.audioSource.mute = true;
            if (SoundPoolManager.instance != null)
            {
                for (int i = 0; i < SoundPoolManager.instance.allPooledAudioSources.Count; i++)
                {
                    SoundPoolManager.instance.allPooledAudioSources[i].mute = true;
                }
            }
            soundMuteButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
        else
        {
            SoundManager.instance.audioSource.mute = false;
            if (SoundPoolManager.instance != null)
            {
                for (int i = 0; i < SoundPoolManager.instance.allPooledAudioSources.Count; i++)
                {
                    SoundPoolManager.instance.allPooledAudioSources[i].mute = false;
                }
            }
            soundMuteButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }
    /// <summary>
    /// Pan speed runs from 0.05 to 2, and the slider shows it halved (0–1). Step up by 0.05 and cap
    /// at 2. For example, 1.98 becomes 2.03, is capped at 2, and the slider shows 1.0, labelled
    /// 100%.
    /// </summary>
    public void OnClickPanSpeedPlusButton()
    {
        if(PCInputController.instance.enabled == true)
        {
            PCInputController.instance.panSpeed = PCInputController.instance.panSpeed + 0.05f;
            if (PCInputController.instance.panSpeed > 2) { PCInputController.instance.panSpeed = 2; }
            panSpeedSlider.value = PCInputController.instance.panSpeed / 2;
        }
        // Both controllers are tried. If both are enabled, the touch controller's value is the one
        // left on the slider.
        if(TouchInputController.instance.enabled == true)
        {
            TouchInputController.instance.panSpeed = TouchInputController.instance.panSpeed + 0.05f;
            if (TouchInputController.instance.panSpeed > 2) { TouchInputController.instance.panSpeed = 2; }
            panSpeedSlider.value = TouchInputController.instance.panSpeed / 2;
        }
        // The label is the slider value times 100, truncated. A speed of 1.0 sits at slider 0.5,
        // labelled 50%.
        panSpeedText.text = (int)(panSpeedSlider.value * 100) + "%";
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Steps down by 0.05 with a floor of 0.05, so pan speed never reaches zero.
    /// </summary>
    public void OnClickPanSpeedMinusButton()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.panSpeed = PCInputController.instance.panSpeed - 0.05f;
            if (PCInputController.instance.panSpeed < 0.05f) { PCInputController.instance.panSpeed = 0.05f; }
            panSpeedSlider.value = PCInputController.instance.panSpeed / 2;
        }
        if (TouchInputController.instance.enabled == true)
        {
            TouchInputController.instance.panSpeed = TouchInputController.instance.panSpeed - 0.05f;
            if (TouchInputController.instance.panSpeed < 0.05f) { TouchInputController.instance.panSpeed = 0.05f; }
            panSpeedSlider.value = TouchInputController.instance.panSpeed / 2;
        }
        panSpeedText.text = (int)(panSpeedSlider.value * 100) + "%";
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Converts slider to speed as value × 2, clamped to 0.05–2. For example, slider 0.01 gives
    /// 0.02, which becomes 0.05. The label still comes from the raw slider value.
    /// </summary>
    public void OnPanSpeedSliderValueChanged()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.panSpeed = panSpeedSlider.value * 2;
            if (PCInputController.instance.panSpeed < 0.05f) { PCInputController.instance.panSpeed = 0.05f; }
            if (PCInputController.instance.panSpeed > 2) { PCInputController.instance.panSpeed = 2; }
        }
        if (TouchInputController.instance.enabled == true)
        {
            TouchInputController.instance.panSpeed = panSpeedSlider.value * 2;
            if (TouchInputController.instance.panSpeed < 0.05f) { TouchInputController.instance.panSpeed = 0.05f; }
            if (TouchInputController.instance.panSpeed > 2) { TouchInputController.instance.panSpeed = 2; }
        }
        panSpeedText.text = (int)(panSpeedSlider.value * 100) + "%";
    }

    /// <summary>
    /// Zoom speed uses the same scheme as pan speed: a 0.05–2 range shown halved on the slider, in
    /// steps of 0.05.
    /// </summary>
    public void OnClickZoomSpeedPlusButton()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.zoomSpeed = PCInputController.instance.zoomSpeed + 0.05f;
            if (PCInputController.instance.zoomSpeed > 2) { PCInputController.instance.zoomSpeed = 2; }
            zoomSpeedSlider.value = PCInputController.instance.zoomSpeed / 2;
        }
        if (TouchInputController.instance.enabled == true)
        {
            TouchInputController.instance.zoomSpeed = TouchInputController.instance.zoomSpeed + 0.05f;
            if (TouchInputController.instance.zoomSpeed > 2) { TouchInputController.instance.zoomSpeed = 2; }
            zoomSpeedSlider.value = TouchInputController.instance.zoomSpeed / 2;
        }
        zoomSpeedText.text = (int)(zoomSpeedSlider.value * 100) + "%";
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Floors zoom speed at 0.05, as for pan speed.
    /// </summary>
    public void OnClickZoomSpeedMinusButton()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.zoomSpeed = PCInputController.instance.zoomSpeed - 0.05f;
            if (PCInputController.instance.zoomSpeed < 0.05f) { PCInputController.instance.zoomSpeed = 0.05f; }
            zoomSpeedSlider.value = PCInputController.instance.zoomSpeed / 2;
        }
        if (TouchInputController.instance.enabled == true)
        {
            TouchInputController.instance.zoomSpeed = TouchInputController.instance.zoomSpeed - 0.05f;
            if (TouchInputController.instance.zoomSpeed < 0.05f) { TouchInputController.instance.zoomSpeed = 0.05f; }
            zoomSpeedSlider.value = TouchInputController.instance.zoomSpeed / 2;
        }
        zoomSpeedText.text = (int)(zoomSpeedSlider.value * 100) + "%";
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Slider × 2, clamped to 0.05–2, is applied to whichever controllers are enabled.
    /// </summary>
    public void OnZoomSpeedSliderValueChanged()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.zoomSpeed = zoomSpeedSlider.value * 2;
            if (PCInputController.instance.zoomSpeed < 0.05f) { PCInputController.instance.zoomSpeed = 0.05f; }
            if (PCInputController.instance.zoomSpeed > 2) { PCInputController.instance.zoomSpeed = 2; }
        }
        if (TouchInputController.instance.enabled == true)
        {
            TouchInputController.instance.zoomSpeed = zoomSpeedSlider.value * 2;
            if (TouchInputController.instance.zoomSpeed < 0.05f) { TouchInputController.instance.zoomSpeed = 0.05f; }
            if (TouchInputController.instance.zoomSpeed > 2) { TouchInputController.instance.zoomSpeed = 2; }
        }
        zoomSpeedText.text = (int)(zoomSpeedSlider.value * 100) + "%";
    }

    /// <summary>
    /// Edge scrolling exists only on the PC controller, so only that controller is changed. The
    /// label is still redrawn from the slider when the controller is disabled.
    /// </summary>
    public void OnClickEdgeScrollSpeedPlusButton()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.edgeScrollSpeed = PCInputController.instance.edgeScrollSpeed + 0.05f;
            if (PCInputController.instance.edgeScrollSpeed > 2) { PCInputController.instance.edgeScrollSpeed = 2; }
            edgeScrollSpeedSlider.value = PCInputController.instance.edgeScrollSpeed / 2;
        }
        edgeScrollSpeedText.text = (int)(edgeScrollSpeedSlider.value * 100) + "%";
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    public void OnClickEdgeScrollSpeedMinusButton()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.edgeScrollSpeed = PCInputController.instance.edgeScrollSpeed - 0.05f;
            if (PCInputController.instance.edgeScrollSpeed < 0.05f) { PCInputController.instance.edgeScrollSpeed = 0.05f; }
            edgeScrollSpeedSlider.value = PCInputController.instance.edgeScrollSpeed / 2;
        }
        edgeScrollSpeedText.text = (int)(edgeScrollSpeedSlider.value * 100) + "%";
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Slider × 2, clamped to 0.05–2, is applied to the PC controller. For example, slider 0.75
    /// gives an edge-scroll speed of 1.5.
    /// </summary>
    public void OnEdgeSpeedSliderValueChanged()
    {
        if (PCInputController.instance.enabled == true)
        {
            PCInputController.instance.edgeScrollSpeed = edgeScrollSpeedSlider.value * 2;
            if (PCInputController.instance.edgeScrollSpeed < 0.05f) { PCInputController.instance.edgeScrollSpeed = 0.05f; }
            if (PCInputController.instance.edgeScrollSpeed > 2) { PCInputController.instance.edgeScrollSpeed = 2; }
        }
        edgeScrollSpeedText.text = (int)(edgeScrollSpeedSlider.value * 100) + "%";
    }

    /// <summary>
    /// Toggles the flag that the input code reads through instance. The off icon shows whenever
    /// edge scrolling is false.
    /// </summary>
    public void ToggleEdgeScrollOnOff()
    {
        if (edgeScroll == false)
        {
            edgeScroll = true;
            edgeScrollOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            edgeScroll = false;
            edgeScrollOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Raises lightness by 0.05 and makes the colour grey again. Past 0.96 it snaps to pure white;
    /// for example, 0.95 becomes 1.0, so all three channels become 1.
    /// </summary>
    public void OnClickFOWPlusButton()
    {
        fogOfWarColor.r = fogOfWarColor.r + 0.05f;
        SetFOWOtherChannelValues();
        if (fogOfWarColor.r > 0.96f) {
            fogOfWarColor.r = 1;
            fogOfWarColor.g = 1;
            fogOfWarColor.b = 1;
        }
        UpdateFOWInformation();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// Lowers lightness and snaps all channels to black below 0.04; for example, 0.05 becomes 0.0.
    /// </summary>
    public void OnClickFOWMinusButton()
    {
        fogOfWarColor.r = fogOfWarColor.r - 0.05f;
        SetFOWOtherChannelValues();
        if (fogOfWarColor.r < 0.04f) {
            fogOfWarColor.r = 0;
            fogOfWarColor.g = 0;
            fogOfWarColor.b = 0;
        }
        UpdateFOWInformation();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// The slider drives lightness directly; SetFOWOtherChannelValues then rebuilds the grey from
    /// it.
    /// </summary>
    public void OnFOWSliderValueChanged()
    {
        fogOfWarColor.r = fowSlider.value;
        SetFOWOtherChannelValues();
        UpdateFOWInformation();
    }

    /// <summary>
    /// Copies r into g and b and forces full opacity, so the colour depends only on r. Loading uses
    /// it too, because only r is stored.
    /// </summary>
    private void SetFOWOtherChannelValues()
    {
        fogOfWarColor.g = fogOfWarColor.r;
        fogOfWarColor.b = fogOfWarColor.r;
        fogOfWarColor.a = 1;
    }

    /// <summary>
    /// Restores the default bindings and redraws the labels. Nothing is saved until Accept, which
    /// calls SaveAllSettings.
    /// </summary>
    public void OnClickResetPCBindsButton()
    {
        ResetAllBinds();
        SetSettingsForKeyBindsUI();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
	}
    /// <summary>
    /// Clearing waitingForKey also releases any AssignKey coroutine still waiting; it then stores
    /// whatever newKey already holds into its binding.
    /// </summary>
    public void OnClickAcceptPCBindsButton()
    {
        waitingForKey = false;
        pcBindsHolder.SetActive(false);
        SaveAllSettings();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
    }
    public void OnClickOpenScreenSettingsMenu()
    {
        screenSettingsMenu.SetActive(true);
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
    }

    /// <summary>
    /// Nothing is applied while either dimension is still zero. Windowed mode sets a size one pixel
    /// smaller than chosen on each axis, so a 1920 × 1080 choice opens a 1919 × 1079 window;
    /// fullscreen uses the exact size.
    /// </summary>
    public void OnClickAcceptScreenSettings()
    {
        if(setScreenWidth == 0 || setScreenHeight == 0) { return; }

        if (setFullScreen == true)
        {
            Screen.SetResolution(setScreenWidth, setScreenHeight, setFullScreen);
        }
        else
        {
            Screen.SetResolution(setScreenWidth - 1, setScreenHeight - 1, setFullScreen);
        }

        // UI scaling is deferred to a coroutine instead of being done here.
        StartCoroutine(DelayScaleUI());
    }

    /// <summary>
    /// Waits two frames, switches to the second-to-last distinct resolution in windowed mode, waits
    /// two more frames, then applies the stored settings through the normal accept path.
    /// </summary>
    IEnumerator SetLinuxStartScreenSettings()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Screen.SetResolution(resolutions[resolutions.Length-2].width, resolutions[resolutions.Length - 2].height, false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        OnClickAcceptScreenSettings();
    }

    /// <summary>
    /// Screen.SetResolution takes effect at the end of a frame, so scaling waits four frame ends
    /// before ResolutionUIScaler reads the new screen size. The scaler may be absent from the
    /// scene.
    /// </summary>
    IEnumerator DelayScaleUI()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (ResolutionUIScaler.instance != null)
        {
            ResolutionUIScaler.instance.ScaleUI();
        }
    }

    /// <summary>
    /// Closes the panel without applying anything. Pending values stay in setScreenWidth,
    /// setScreenHeight and setFullScreen until the next accept or save.
    /// </summary>
    public void OnClickCancelScreenSettings()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        screenSettingsMenu.SetActive(false);
    }

    /// <summary>
    /// Only changes the pending flag and its icon; the screen changes when
    /// OnClickAcceptScreenSettings runs.
    /// </summary>
    public void OnClickFullScreenOnOffButton()
    {
        setFullScreen = !setFullScreen;
        if (setFullScreen == true)
        {
            fullscreenOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            fullscreenOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fullscreen always starts from the actual window state. Width and height fall back to the
    /// monitor's current resolution only when loading left them at zero, for example when no
    /// options were saved yet.
    /// </summary>
    private void SetScreenSettingsDefaults()
    {
        setFullScreen = Screen.fullScreen;
        if (setScreenWidth == 0 || setScreenHeight == 0)
        {
            setScreenWidth = Screen.currentResolution.width;
            setScreenHeight = Screen.currentResolution.height;
        }
    }

    /// <summary>
    /// Labels the pending resolution as "W x H" and syncs the fullscreen icon.
    /// </summary>
    public void SetScreenSettingsUI()
    {
        selectedResolutionText.text = setScreenWidth + " x " + setScreenHeight;
        if (setFullScreen == true)
        {
            fullscreenOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            fullscreenOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Forwards to whichever darkening owner exists in the scene: the in-game UI manager, the
    /// main-menu UI, or both.
    /// </summary>
    public void SetDarkeningPanel()
    {
        if (UIVisibilityManager.instance != null)
        {
            UIVisibilityManager.instance.SetDarkeningPanel();
        }

        if (MainMenuUI.instance != null)
        {
            MainMenuUI.instance.SetDarkeningPanel();
        }
    }

    /// <summary>
    /// Shows the label as the ceiling of volume × 100, so 0.349 shows 35%. It then has MusicManager
    /// push currentVolume onto its audio sources.
    /// </summary>
    private void UpdateMusicInformation()
    {
        musicVolumeSlider.value = MusicManager.instance.currentVolume;
        musicVolumeText.text = Mathf.CeilToInt(MusicManager.instance.currentVolume * 100).ToString()+"%";
        MusicManager.instance.SetMusicVolumeForAudioSources();
    }

    /// <summary>
    /// Also rounds up, so any non-zero sound volume shows at least 1%.
    /// </summary>
    private void UpdateSoundInformation()
    {
        soundVolumeSlider.value = SoundManager.instance.audioSource.volume;
        soundVolumeText.text = Mathf.CeilToInt(SoundManager.instance.audioSource.volume * 100).ToString() + "%";
    }

    /// <summary>
    /// Applies the grey to the fog manager when one is in the scene, then updates the preview
    /// swatch, the slider and a rounded label. For example, r = 0.345 shows 35%.
    /// </summary>
    private void UpdateFOWInformation()
    {
        if(OwnFogOfWarManager.Instance != null)
        {
            OwnFogOfWarManager.Instance._fogOfWarColor = fogOfWarColor;
            OwnFogOfWarManager.Instance.UpdateFOW();
        }
        colorImage.color = fogOfWarColor;
        fowSlider.value = fogOfWarColor.r;
        fowText.text = Mathf.RoundToInt(fogOfWarColor.r * 100).ToString() + "%";
    }

    /// <summary>
    /// Brings every widget in line with the live values. The PC controller takes precedence over
    /// the touch one here, and edge scroll is shown only when the PC controller is enabled.
    /// </summary>
    private void SetUIInformation()
    {
        if(PCInputController.instance.enabled == true)
        {
            panSpeedSlider.value = PCInputController.instance.panSpeed / 2;
        }
        else if (TouchInputController.instance.enabled == true)
        {
            panSpeedSlider.value = TouchInputController.instance.panSpeed / 2;
        }
        panSpeedText.text = (int)(panSpeedSlider.value * 100) + "%";

        if (PCInputController.instance.enabled == true)
        {
            zoomSpeedSlider.value = PCInputController.instance.zoomSpeed / 2;
        }
        else if (TouchInputController.instance.enabled == true)
        {
            zoomSpeedSlider.value = TouchInputController.instance.zoomSpeed / 2;
        }
        zoomSpeedText.text = (int)(zoomSpeedSlider.value * 100) + "%";

        if (PCInputController.instance.enabled == true)
        {
            edgeScrollSpeedSlider.value = PCInputController.instance.edgeScrollSpeed / 2;
            edgeScrollSpeedText.text = (int)(edgeScrollSpeedSlider.value * 100) + "%";
        }
        
        UpdateFOWInformation();

        // Music mute is judged by the idle source alone, matching how OnClickMusicMuteButton and
        // SaveAllSettings read it.
        if (MusicManager.instance.idleAudioSource.mute)
        {
            musicMuteButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
        else
        {
            musicMuteButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }

        if (SoundManager.instance.audioSource.mute)
        {
            soundMuteButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
        else
        {
            soundMuteButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }

        if (edgeScroll == false)
        {
            edgeScrollOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
        else
        {
            edgeScrollOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }

        if (autoDeselectOnMoveCommand == true)
        {
            autoDeselectOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            autoDeselectOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }

        if (setFullScreen == true)
        {
            fullscreenOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            fullscreenOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only ever mutes. It copies a muted main source onto the pool and changes nothing when the
    /// main source is unmuted.
    /// </summary>
    private void MuteSoundSources()
    {
        if (SoundManager.instance.audioSource.mute)
        {
            if (SoundPoolManager.instance != null)
            {
                for (int i = 0; i < SoundPoolManager.instance.allPooledAudioSources.Count; i++)
                {
                    SoundPoolManager.instance.allPooledAudioSources[i].mute = true;
                }
            }
        }
    }

    /// <summary>
    /// Leaves the minimap alone where none exists, as in the main menu, but still updates the
    /// button icon so the saved choice is visible.
    /// </summary>
    private void SetMiniMap()
    {
        if (MiniMap.instance != null)
        {
            if (minimapEnabled)
            {
                MiniMap.instance.EnableMiniMap();
            }
            else
            {
                MiniMap.instance.DisableMiniMap();
            }
        }

        if (minimapEnabled)
        {
            minimapOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            minimapOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows or hides the "SquadButtons" child of the in-game UI's alternative-button holder, then
    /// syncs the toggle icon.
    /// </summary>
    private void SetSquadButtons()
    {
        if (UIVisibilityManager.instance != null)
        {
            if (enableSquadButtons)
            {
                UIVisibilityManager.instance.alternativeButtonsHolder.transform.Find("SquadButtons").gameObject.SetActive(true);
            }
            else
            {
                UIVisibilityManager.instance.alternativeButtonsHolder.transform.Find("SquadButtons").gameObject.SetActive(false);
            }
        }

        if (enableSquadButtons)
        {
            enableSquadOnOffButton.transform.Find("OffIcon").gameObject.SetActive(false);
        }
        else
        {
            enableSquadOnOffButton.transform.Find("OffIcon").gameObject.SetActive(true);
        }

    }

    //Key Assignment
    private void SetSettingsForKeyBindsUI()
    {
        //Update Text
        for (int i = 0; i < bindButtonsHolder1.transform.childCount; i++)
        {
            // Each bind button is found by a child name equal to its property name, and gets the
            // KeyCode's enum name in upper case. For example, Mouse0 shows "MOUSE0" and KeypadPlus
            // shows "KEYPADPLUS". A child whose name matches nothing is left unchanged.
            if (bindButtonsHolder1.transform.GetChild(i).name == "speed1X") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = speed1X.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "speed2X") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = speed2X.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "speed4X") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = speed4X.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "openReinforcementMenu") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = openReinforcementMenu.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "openResearchMenu") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = openResearchMenu.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "openUpgradeMenu") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = openUpgradeMenu.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "revealBuildButtons") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = revealBuildButtons.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "revealRepairButtons") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = revealRepairButtons.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "selectUnit") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = selectUnit.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "action") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = action.ToString().ToUpper(); }
            if (bindButtonsHolder1.transform.GetChild(i).name == "panMap") { bindButtonsHolder1.transform.GetChild(i).GetComponentInChildren<Text>().text = panMap.ToString().ToUpper(); }
        }
        for (int i = 0; i < bindButtonsHolder2.transform.childCount; i++)
        {
            if (bindButtonsHolder2.transform.GetChild(i).name == "pause") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = pause.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "keyZoomIn") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = keyZoomIn.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "keyZoomOut") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = keyZoomOut.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "panMapUp") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = panMapUp.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "panMapLeft") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = panMapLeft.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "panMapDown") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = panMapDown.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "panMapRight") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = panMapRight.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "stopSelectedUnits") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = stopSelectedUnits.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "selectAllShipsInScreen") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = selectAllShipsInScreen.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "addUnitSelection") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = addUnitSelection.ToString().ToUpper(); }
            if (bindButtonsHolder2.transform.GetChild(i).name == "removeUnitSelection") { bindButtonsHolder2.transform.GetChild(i).GetComponentInChildren<Text>().text = removeUnitSelection.ToString().ToUpper(); }
        }
        for (int i = 0; i < bindButtonsHolder3.transform.childCount; i++)
        {
            if (bindButtonsHolder3.transform.GetChild(i).name == "redefineControlGroup") { bindButtonsHolder3.transform.GetChild(i).GetComponentInChildren<Text>().text = redefineControlGroup.ToString().ToUpper(); }
            if (bindButtonsHolder3.transform.GetChild(i).name == "controlGroup1") { bindButtonsHolder3.transform.GetChild(i).GetComponentInChildren<Text>().text = controlGroup1.ToString().ToUpper(); }
            if (bindButtonsHolder3.transform.GetChild(i).name == "controlGroup2") { bindButtonsHolder3.transform.GetChild(i).GetComponentInChildren<Text>().text = controlGroup2.ToString().ToUpper(); }
            if (bindButtonsHolder3.transform.GetChild(i).name == "controlGroup3") { bindButtonsHolder3.transform.GetChild(i).GetComponentInChildren<Text>().text = controlGroup3.ToString().ToUpper(); }
            if (bindButtonsHolder3.transform.GetChild(i).name == "controlGroup4") { bindButtonsHolder3.transform.GetChild(i).GetComponentInChildren<Text>().text = controlGroup4.ToString().ToUpper(); }
            if (bindButtonsHolder3.transform.GetChild(i).name == "controlGroup5") { bindButtonsHolder3.transform.GetChild(i).GetComponentInChildren<Text>().text = controlGroup5.ToString().ToUpper(); }
            if (bindButtonsHolder3.transform.GetChild(i).name == "controlGroup6") { bindButtonsHolder3.transform.GetChild(i).GetComponentInChildren<Text>().text = controlGroup6.ToString().ToUpper(); }
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch after each change, so it always mirrors the bindings in their
    /// current state. A binding cleared to KeyCode.None is also added.
    /// </summary>
    private void TrackKeyCodes()
    {
        keyCodesInUse.Clear();
        keyCodesInUse.Add(pause);
        keyCodesInUse.Add(speed1X);
        keyCodesInUse.Add(speed2X);
        keyCodesInUse.Add(speed4X);
        keyCodesInUse.Add(openReinforcementMenu);
        keyCodesInUse.Add(openResearchMenu);
        keyCodesInUse.Add(openUpgradeMenu);
        keyCodesInUse.Add(revealBuildButtons);
        keyCodesInUse.Add(revealRepairButtons);
        keyCodesInUse.Add(keyZoomIn);
        keyCodesInUse.Add(keyZoomOut);
        keyCodesInUse.Add(panMapUp);
        keyCodesInUse.Add(panMapLeft);
        keyCodesInUse.Add(panMapDown);
        keyCodesInUse.Add(panMapRight);
        keyCodesInUse.Add(panMap);
        keyCodesInUse.Add(action);
        keyCodesInUse.Add(selectUnit);
        keyCodesInUse.Add(stopSelectedUnits);
        keyCodesInUse.Add(selectAllShipsInScreen);
        keyCodesInUse.Add(addUnitSelection);
        keyCodesInUse.Add(removeUnitSelection);
        keyCodesInUse.Add(redefineControlGroup);
        keyCodesInUse.Add(controlGroup1);
        keyCodesInUse.Add(controlGroup2);
        keyCodesInUse.Add(controlGroup3);
        keyCodesInUse.Add(controlGroup4);
        keyCodesInUse.Add(controlGroup5);
        keyCodesInUse.Add(controlGroup6);
    }

    /// <summary>
    /// OnGUI can run several times per frame. Once waitingForKey is false, later events are
    /// ignored, so only the first key or mouse press is captured.
    /// </summary>
    private void OnGUI()
    {
        keyEvent = Event.current;

        if (keyEvent.isKey && waitingForKey)
        {
            // The key is first taken away from whichever action already holds it, then remembered
            // for the action being assigned.
            RemoveDuplicateKeyAssign(keyEvent.keyCode);
            newKey = keyEvent.keyCode;
            waitingForKey = false;
        }
        else if (keyEvent.isMouse && keyEvent.type == EventType.MouseDown && waitingForKey)
        {
            // Event.keyCode does not name the mouse button, so the button is worked out by polling
            // Input for buttons 0 to 6, in that order.
            RemoveDuplicateKeyAssign(keyEvent.keyCode);

            if (Input.GetMouseButtonDown(0)) { newKey = KeyCode.Mouse0; }
            else if (Input.GetMouseButtonDown(1)) { newKey = KeyCode.Mouse1; }
            else if (Input.GetMouseButtonDown(2)) { newKey = KeyCode.Mouse2; }
            else if (Input.GetMouseButtonDown(3)) { newKey = KeyCode.Mouse3; }
            else if (Input.GetMouseButtonDown(4)) { newKey = KeyCode.Mouse4; }
            else if (Input.GetMouseButtonDown(5)) { newKey = KeyCode.Mouse5; }
            else if (Input.GetMouseButtonDown(6)) { newKey = KeyCode.Mouse6; }
            waitingForKey = false;
        }
    }

    /// <summary>
    /// Ignored while a capture is already under way. The button's GameObject name selects the
    /// binding, so it must equal a property name listed in AssignKey.
    /// </summary>
    public void StartAssignment(Button button)
	{
        if (!waitingForKey)
        {
            DisableEnableAllButtons(false);
            waitingForKeyScreen.SetActive(true);
            StartCoroutine(AssignKey(button.name));
        }
	}

    /// <summary>
    /// For mouse events, the pressed button's binding is cleared directly. For keys, the key is
    /// cleared only if it appears in keyCodesInUse.
    /// </summary>
    void RemoveDuplicateKeyAssign(KeyCode keyCode)
    {
        if (keyEvent.isMouse)
        {
            if (Input.GetMouseButtonDown(0)) { RemoveDuplicate(KeyCode.Mouse0); return; }
            else if (Input.GetMouseButtonDown(1)) { RemoveDuplicate(KeyCode.Mouse1); return; }
            else if (Input.GetMouseButtonDown(2)) { RemoveDuplicate(KeyCode.Mouse2); return; }
            else if (Input.GetMouseButtonDown(3)) { RemoveDuplicate(KeyCode.Mouse3); return; }
            else if (Input.GetMouseButtonDown(4)) { RemoveDuplicate(KeyCode.Mouse4); return; }
            else if (Input.GetMouseButtonDown(5)) { RemoveDuplicate(KeyCode.Mouse5); return; }
            else if (Input.GetMouseButtonDown(6)) { RemoveDuplicate(KeyCode.Mouse6); return; }
        }
        for (int i = 0; i < keyCodesInUse.Count; i++)
        {
            if (keyCode == keyCodesInUse[i])
            {
                RemoveDuplicate(keyCodesInUse[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Clears only the first action found holding the code, checking in this fixed order, and sets
    /// it to KeyCode.None so the new assignment is the only holder.
    /// </summary>
    private void RemoveDuplicate(KeyCode keyCode)
    {
        if (pause == keyCode) { pause = KeyCode.None; return; }
        else if (speed1X == keyCode) { speed1X = KeyCode.None; return; }
        else if (speed2X == keyCode) { speed2X = KeyCode.None; return; }
        else if (speed4X == keyCode) { speed4X = KeyCode.None; return; }
        else if (openReinforcementMenu == keyCode) { openReinforcementMenu = KeyCode.None; return; }
        else if (openResearchMenu == keyCode) { openResearchMenu = KeyCode.None; return; }
        else if (openUpgradeMenu == keyCode) { openUpgradeMenu = KeyCode.None; return; }
        else if (revealBuildButtons == keyCode) { revealBuildButtons = KeyCode.None; return; }
        else if (revealRepairButtons == keyCode) { revealRepairButtons = KeyCode.None; return; }
        else if (keyZoomIn == keyCode) { keyZoomIn = KeyCode.None; return; }
        else if (keyZoomOut == keyCode) { keyZoomOut = KeyCode.None; return; }
        else if (panMapUp == keyCode) { panMapUp = KeyCode.None; return; }
        else if (panMapLeft == keyCode) { panMapLeft = KeyCode.None; return; }
        else if (panMapDown == keyCode) { panMapDown = KeyCode.None; return; }
        else if (panMapRight == keyCode) { panMapRight = KeyCode.None; return; }
        else if (panMap == keyCode) { panMap = KeyCode.None; return; }
        else if (action == keyCode) { action = KeyCode.None; return; }
        else if (selectUnit == keyCode) { selectUnit = KeyCode.None; return; }
        else if (stopSelectedUnits == keyCode) { stopSelectedUnits = KeyCode.None; return; }
        else if (selectAllShipsInScreen == keyCode) { selectAllShipsInScreen = KeyCode.None; return; }
        else if (addUnitSelection == keyCode) { addUnitSelection = KeyCode.None; return; }
        else if (removeUnitSelection == keyCode) { removeUnitSelection = KeyCode.None; return; }
        else if (redefineControlGroup == keyCode) { redefineControlGroup = KeyCode.None; return; }
        else if (controlGroup1 == keyCode) { controlGroup1 = KeyCode.None; return; }
        else if (controlGroup2 == keyCode) { controlGroup2 = KeyCode.None; return; }
        else if (controlGroup3 == keyCode) { controlGroup3 = KeyCode.None; return; }
        else if (controlGroup4 == keyCode) { controlGroup4 = KeyCode.None; return; }
        else if (controlGroup5 == keyCode) { controlGroup5 = KeyCode.None; return; }
        else if (controlGroup6 == keyCode) { controlGroup6 = KeyCode.None; return; }
    }

    /// <summary>
    /// Locks the bind buttons in the first two holders during a capture and unlocks them
    /// afterwards.
    /// </summary>
    private void DisableEnableAllButtons(bool isEnabled)
    {
        for (int i = 0; i < bindButtonsHolder1.transform.childCount; i++)       
        {
            bindButtonsHolder1.transform.GetChild(i).GetComponent<Button>().interactable = isEnabled;
        }
        for (int i = 0; i < bindButtonsHolder2.transform.childCount; i++)
        {
            bindButtonsHolder2.transform.GetChild(i).GetComponent<Button>().interactable = isEnabled;
        }
    }

    /// <summary>
    /// Loads the "UIElements/ResolutionItem" prefab from Resources once per distinct resolution and
    /// labels it "W x H". Passing false to SetParent lets the item take the list's layout instead
    /// of keeping its world position.
    /// </summary>
    private void FetchScreenResolutions()
    {
        StoreAvailableResolutions();

        foreach(Resolution resolution in resolutions)
        {
            GameObject go = Instantiate(Resources.Load("UIElements/ResolutionItem")) as GameObject;
            go.transform.SetParent(resolutionListParent.transform,false);
            go.transform.Find("Text").GetComponent<Text>().text = resolution.width + " x " + resolution.height;
        }
    }

    /// <summary>
    /// Removes repeats of the same width and height, such as the same size at several refresh
    /// rates, and keeps the last occurrence of each. For example, [800×600@60, 800×600@75,
    /// 1024×768@60] becomes [800×600@75, 1024×768@60].
    /// </summary>
    private void StoreAvailableResolutions()
    {
        List<Resolution> foundResolutions = new List<Resolution>();
        List<Resolution> selectedResolutions = new List<Resolution>();

        resolutions = Screen.resolutions;
        for (int i = 0; i < resolutions.Length; i++)
        {
            foundResolutions.Add(resolutions[i]);
        }
        while(foundResolutions.Count > 0)
        {
            Resolution checkResolution = foundResolutions[0];
            bool found = false;
            // An entry is kept only if no later entry has the same width and height. Each pass
            // then drops the head, so the loop ends once the working list is empty.
            if(foundResolutions.Count > 1)
            {
                for (int i = 1; i < foundResolutions.Count; i++)
                {
                    if (checkResolution.width == foundResolutions[i].width)
                    {
                        if (checkResolution.height == foundResolutions[i].height)
                        {
                            found = true;
                            break;
                        }
                    }
                }
            }
            if(!found)
            {
                selectedResolutions.Add(checkResolution);
            }
            foundResolutions.RemoveAt(0);
        }
        // Copies the survivors back into the public array in their original relative order.
        resolutions = new Resolution[selectedResolutions.Count];
        for (int i = 0; i < selectedResolutions.Count; i++)
        {
            resolutions[i] = selectedResolutions[i];
        }
    }

    /// <summary>
    /// Defaults are given by enum names parsed with Enum.Parse, except redefineControlGroup and the
    /// control groups, which use KeyCode values directly. Both forms set the same values.
    /// </summary>
    private void ResetAllBinds()
    {
        pause = (KeyCode)System.Enum.Parse(typeof(KeyCode), "Space");
        speed1X = (KeyCode)System.Enum.Parse(typeof(KeyCode), "F1");
        speed2X = (KeyCode)System.Enum.Parse(typeof(KeyCode), "F2");
        speed4X = (KeyCode)System.Enum.Parse(typeof(KeyCode), "F3");
        openReinforcementMenu = (KeyCode)System.Enum.Parse(typeof(KeyCode), "X");
        openResearchMenu = (KeyCode)System.Enum.Parse(typeof(KeyCode), "C");
        openUpgradeMenu = (KeyCode)System.Enum.Parse(typeof(KeyCode), "V");
        revealBuildButtons = (KeyCode)System.Enum.Parse(typeof(KeyCode), "B");
        revealRepairButtons = (KeyCode)System.Enum.Parse(typeof(KeyCode), "N");
        keyZoomIn = (KeyCode)System.Enum.Parse(typeof(KeyCode), "KeypadPlus");
        keyZoomOut = (KeyCode)System.Enum.Parse(typeof(KeyCode), "KeypadMinus");
        panMapUp = (KeyCode)System.Enum.Parse(typeof(KeyCode), "W");
        panMapLeft = (KeyCode)System.Enum.Parse(typeof(KeyCode), "A");
        panMapDown = (KeyCode)System.Enum.Parse(typeof(KeyCode), "S");
        panMapRight = (KeyCode)System.Enum.Parse(typeof(KeyCode), "D");
        panMap = (KeyCode)System.Enum.Parse(typeof(KeyCode), "Mouse2");
        action = (KeyCode)System.Enum.Parse(typeof(KeyCode), "Mouse1");
        selectUnit = (KeyCode)System.Enum.Parse(typeof(KeyCode), "Mouse0");
        stopSelectedUnits = (KeyCode)System.Enum.Parse(typeof(KeyCode), "J");
        selectAllShipsInScreen = (KeyCode)System.Enum.Parse(typeof(KeyCode), "H");
        addUnitSelection = (KeyCode)System.Enum.Parse(typeof(KeyCode), "K");
        removeUnitSelection = (KeyCode)System.Enum.Parse(typeof(KeyCode), "L");
        redefineControlGroup = KeyCode.LeftShift;
        controlGroup1 = KeyCode.Alpha1;
        controlGroup2 = KeyCode.Alpha2;
        controlGroup3 = KeyCode.Alpha3;
        controlGroup4 = KeyCode.Alpha4;
        controlGroup5 = KeyCode.Alpha5;
        controlGroup6 = KeyCode.Alpha6;
    }

    /// <summary>
    /// Copies the live state into SaveMaster's options record, then writes it with SaveOptionsData.
    /// Without a SaveMaster, nothing is saved.
    /// </summary>
    public void SaveAllSettings()
    {
        if (SaveMaster.instance != null)
        {
            SaveMaster.instance.savedOptionsSettings.musicVolume = MusicManager.instance.currentVolume;
            SaveMaster.instance.savedOptionsSettings.soundVolume = SoundManager.instance.audioSource.volume;
            // With both controllers enabled, the touch controller's pan and zoom speeds are
            // written last and win. Edge-scroll settings are written only from the PC controller.
            if (PCInputController.instance != null && PCInputController.instance.enabled == true)
            {
                SaveMaster.instance.savedOptionsSettings.edgeScroll = this.edgeScroll;
                SaveMaster.instance.savedOptionsSettings.edgeScrollSpeed = PCInputController.instance.edgeScrollSpeed;
                SaveMaster.instance.savedOptionsSettings.panSpeed = PCInputController.instance.panSpeed;
                SaveMaster.instance.savedOptionsSettings.zoomSpeed = PCInputController.instance.zoomSpeed;
            }
            if (TouchInputController.instance != null && TouchInputController.instance.enabled == true)
            {
                SaveMaster.instance.savedOptionsSettings.panSpeed = TouchInputController.instance.panSpeed;
                SaveMaster.instance.savedOptionsSettings.zoomSpeed = TouchInputController.instance.zoomSpeed;
            } 
            // Only the red channel is stored; loading rebuilds green and blue from it.
            SaveMaster.instance.savedOptionsSettings.fogOfWarLightnessValue = fogOfWarColor.r;
            SaveMaster.instance.savedOptionsSettings.musicMuted = MusicManager.instance.idleAudioSource.mute;
            SaveMaster.instance.savedOptionsSettings.soundMuted = SoundManager.instance.audioSource.mute;
            SaveMaster.instance.savedOptionsSettings.minimapEnabled = minimapEnabled;
            SaveMaster.instance.savedOptionsSettings.autoDeselectOnMoveCommand = autoDeselectOnMoveCommand;
            SaveMaster.instance.savedOptionsSettings.enableSquadButtons = enableSquadButtons;
            SaveMaster.instance.savedOptionsSettings.savedCurrentScreenHeight = setScreenHeight;
            SaveMaster.instance.savedOptionsSettings.savedCurrentScreenWidth = setScreenWidth;

            //Key Bindings
            SaveMaster.instance.savedOptionsSettings.pause = pause.ToString();
            // Bindings are stored as enum names, which LoadSettingsFromSavedFile turns back into
            // values with Enum.Parse.
            SaveMaster.instance.savedOptionsSettings.speed1X = speed1X.ToString();
            SaveMaster.instance.savedOptionsSettings.speed2X = speed2X.ToString();
            SaveMaster.instance.savedOptionsSettings.speed4X = speed4X.ToString();
            SaveMaster.instance.savedOptionsSettings.openReinforcementMenu = openReinforcementMenu.ToString();
            SaveMaster.instance.savedOptionsSettings.openResearchMenu = openResearchMenu.ToString();
            SaveMaster.instance.savedOptionsSettings.openUpgradeMenu = openUpgradeMenu.ToString();
            SaveMaster.instance.savedOptionsSettings.revealBuildButtons = revealBuildButtons.ToString();
            SaveMaster.instance.savedOptionsSettings.revealRepairButtons = revealRepairButtons.ToString();
            SaveMaster.instance.savedOptionsSettings.keyZoomIn = keyZoomIn.ToString();
            SaveMaster.instance.savedOptionsSettings.keyZoomOut = keyZoomOut.ToString();
            SaveMaster.instance.savedOptionsSettings.panMapUp = panMapUp.ToString();
            SaveMaster.instance.savedOptionsSettings.panMapLeft = panMapLeft.ToString();
            SaveMaster.instance.savedOptionsSettings.panMapDown = panMapDown.ToString();
            SaveMaster.instance.savedOptionsSettings.panMapRight = panMapRight.ToString();
            SaveMaster.instance.savedOptionsSettings.panMap = panMap.ToString();
            SaveMaster.instance.savedOptionsSettings.action = action.ToString();
            SaveMaster.instance.savedOptionsSettings.selectUnit = selectUnit.ToString();
            SaveMaster.instance.savedOptionsSettings.stopSelectedUnits = stopSelectedUnits.ToString();
            SaveMaster.instance.savedOptionsSettings.selectAllShipsInScreen = selectAllShipsInScreen.ToString();
            SaveMaster.instance.savedOptionsSettings.addUnitSelection = addUnitSelection.ToString();
            SaveMaster.instance.savedOptionsSettings.removeUnitSelection = removeUnitSelection.ToString();
            SaveMaster.instance.savedOptionsSettings.redefineControlGroup = redefineControlGroup.ToString();
            SaveMaster.instance.savedOptionsSettings.controlGroup1 = controlGroup1.ToString();
            SaveMaster.instance.savedOptionsSettings.controlGroup2 = controlGroup2.ToString();
            SaveMaster.instance.savedOptionsSettings.controlGroup3 = controlGroup3.ToString();
            SaveMaster.instance.savedOptionsSettings.controlGroup4 = controlGroup4.ToString();
            SaveMaster.instance.savedOptionsSettings.controlGroup5 = controlGroup5.ToString();
            SaveMaster.instance.savedOptionsSettings.controlGroup6 = controlGroup6.ToString();
            SaveMaster.instance.SaveOptionsData();
        }
    }

    /// <summary>
    /// Lays saved options over the current defaults. Every binding and field left untouched keeps
    /// the value it had before the call.
    /// </summary>
    private void LoadSettingsFromSavedFile()
    {
        if (SaveMaster.instance != null)
        {
            // When LoadOptionsData reports no data, everything stays at its default, and
            // SetScreenSettingsDefaults later fills the screen size.
            bool seedContainsData = SaveMaster.instance.LoadOptionsData();
            if (!seedContainsData) { return; }

            //Music            
            if (SoundManager.instance != null)
            {
                // Sets only the main sound source's volume. Pooled sources are not changed here.
                SoundManager.instance.audioSource.volume = SaveMaster.instance.savedOptionsSettings.soundVolume;
            }
            // Sets both the idle source volume and currentVolume, so the slider set up later in
            // Start matches what is heard.
            MusicManager.instance.idleAudioSource.volume = SaveMaster.instance.savedOptionsSettings.musicVolume;
            MusicManager.instance.currentVolume = SaveMaster.instance.savedOptionsSettings.musicVolume;

            //Controls
            if (PCInputController.instance != null)
            {
                edgeScroll = SaveMaster.instance.savedOptionsSettings.edgeScroll;
                PCInputController.instance.edgeScrollSpeed = SaveMaster.instance.savedOptionsSettings.edgeScrollSpeed;
                PCInputController.instance.panSpeed = SaveMaster.instance.savedOptionsSettings.panSpeed;
                PCInputController.instance.zoomSpeed = SaveMaster.instance.savedOptionsSettings.zoomSpeed;
            }
            if(TouchInputController.instance != null)
            {
                TouchInputController.instance.panSpeed = SaveMaster.instance.savedOptionsSettings.panSpeed;
                TouchInputController.instance.zoomSpeed = SaveMaster.instance.savedOptionsSettings.zoomSpeed;
            } 

            //FOW
            fogOfWarColor.r = SaveMaster.instance.savedOptionsSettings.fogOfWarLightnessValue;
            // Turns the loaded red value back into the full grey colour, with alpha set to 1.
            SetFOWOtherChannelValues();

            //Other stuff
            MusicManager.instance.idleAudioSource.mute = SaveMaster.instance.savedOptionsSettings.musicMuted;
            if (SoundManager.instance != null)
            {
                SoundManager.instance.audioSource.mute = SaveMaster.instance.savedOptionsSettings.soundMuted;
            }
            this.minimapEnabled = SaveMaster.instance.savedOptionsSettings.minimapEnabled;
            this.autoDeselectOnMoveCommand = SaveMaster.instance.savedOptionsSettings.autoDeselectOnMoveCommand;
            this.enableSquadButtons = SaveMaster.instance.savedOptionsSettings.enableSquadButtons;
            setScreenHeight = SaveMaster.instance.savedOptionsSettings.savedCurrentScreenHeight;
            setScreenWidth = SaveMaster.instance.savedOptionsSettings.savedCurrentScreenWidth;

            //Key Bindings
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.pause)) { pause = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.pause); }
            // Null or empty names keep the default binding. A name that is not a KeyCode member
            // makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.speed1X)) { speed1X = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.speed1X); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.speed2X)) { speed2X = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.speed2X); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.speed4X)) { speed4X = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.speed4X); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.openReinforcementMenu)) { openReinforcementMenu = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.openReinforcementMenu); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.openResearchMenu)) { openResearchMenu = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.openResearchMenu); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.openUpgradeMenu)) { openUpgradeMenu = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.openUpgradeMenu); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.revealBuildButtons)) { revealBuildButtons = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.revealBuildButtons); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.revealRepairButtons)) { revealRepairButtons = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.revealRepairButtons); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.keyZoomIn)) { keyZoomIn = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.keyZoomIn); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.keyZoomOut)) { keyZoomOut = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.keyZoomOut); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.panMapUp)) { panMapUp = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.panMapUp); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.panMapLeft)) { panMapLeft = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.panMapLeft); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.panMapDown)) { panMapDown = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.panMapDown); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.panMapRight)) { panMapRight = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.panMapRight); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.panMap)) { panMap = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.panMap); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.action)) { action = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.action); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.selectUnit)) { selectUnit = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.selectUnit); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.stopSelectedUnits)) { stopSelectedUnits = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.stopSelectedUnits); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.selectAllShipsInScreen)) { selectAllShipsInScreen = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.selectAllShipsInScreen); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.addUnitSelection)) { addUnitSelection = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.addUnitSelection); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.removeUnitSelection)) { removeUnitSelection = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.removeUnitSelection); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.redefineControlGroup)) { redefineControlGroup = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.redefineControlGroup); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.controlGroup1)) { controlGroup1 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.controlGroup1); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.controlGroup2)) { controlGroup2 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.controlGroup2); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.controlGroup3)) { controlGroup3 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.controlGroup3); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.controlGroup4)) { controlGroup4 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.controlGroup4); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.controlGroup5)) { controlGroup5 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.controlGroup5); }
            if (!string.IsNullOrEmpty(SaveMaster.instance.savedOptionsSettings.controlGroup6)) { controlGroup6 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveMaster.instance.savedOptionsSettings.controlGroup6); }
        }
    }

    /// <summary>
    /// Yields one frame at a time until OnGUI clears waitingForKey.
    /// </summary>
    private IEnumerator WaitForKey()
    {
        while (waitingForKey)
            yield return null;
    }

    /// <summary>
    /// Raising the flag before waiting lets OnGUI start capturing on the next GUI event.
    /// </summary>
    public IEnumerator AssignKey(string keyName)
    {
        waitingForKey = true;

        // Blocks this coroutine here until OnGUI has captured an input, or until Accept clears the
        // flag.
        yield return WaitForKey();

        // The name passed in selects which binding receives newKey. A name that matches no branch
        // assigns nothing, but the steps below still run.
        if (keyName == "pause") { pause = newKey; }
        else if (keyName == "speed1X") { speed1X = newKey; }
        else if (keyName == "speed2X") { speed2X = newKey; }
        else if (keyName == "speed4X") { speed4X = newKey; }
        else if (keyName == "openReinforcementMenu") { openReinforcementMenu = newKey; }
        else if (keyName == "openResearchMenu") { openResearchMenu = newKey; }
        else if (keyName == "openUpgradeMenu") { openUpgradeMenu = newKey; }
        else if (keyName == "revealBuildButtons") { revealBuildButtons = newKey; }
        else if (keyName == "revealRepairButtons") { revealRepairButtons = newKey; }
        else if (keyName == "selectUnit") { selectUnit = newKey; }
        else if (keyName == "action") { action = newKey; }
        else if (keyName == "panMap") { panMap = newKey; }
        else if (keyName == "keyZoomIn") { keyZoomIn = newKey; }
        else if (keyName == "keyZoomOut") { keyZoomOut = newKey; }
        else if (keyName == "panMapUp") { panMapUp = newKey; }
        else if (keyName == "panMapLeft") { panMapLeft = newKey; }
        else if (keyName == "panMapDown") { panMapDown = newKey; }
        else if (keyName == "panMapRight") { panMapRight = newKey; }
        else if (keyName == "stopSelectedUnits") { stopSelectedUnits = newKey; }
        else if (keyName == "selectAllShipsInScreen") { selectAllShipsInScreen = newKey; }
        else if (keyName == "addUnitSelection") { addUnitSelection = newKey; }
        else if (keyName == "removeUnitSelection") { removeUnitSelection = newKey; }
        else if (keyName == "redefineControlGroup") { redefineControlGroup = newKey; }
        else if (keyName == "controlGroup1") { controlGroup1 = newKey; }
        else if (keyName == "controlGroup2") { controlGroup2 = newKey; }
        else if (keyName == "controlGroup3") { controlGroup3 = newKey; }
        else if (keyName == "controlGroup4") { controlGroup4 = newKey; }
        else if (keyName == "controlGroup5") { controlGroup5 = newKey; }
        else if (keyName == "controlGroup6") { controlGroup6 = newKey; }

        // Redraws the labels and rebuilds keyCodesInUse, so the next duplicate check sees this
        // assignment.
        SetSettingsForKeyBindsUI();
        TrackKeyCodes();

        waitingForKeyScreen.SetActive(false);
        // WaitForSecondsRealtime keeps counting while Time.timeScale is 0, so the bind buttons
        // unlock even when the game is paused.
        yield return new WaitForSecondsRealtime(0.1f);
        DisableEnableAllButtons(true);
    }
}
