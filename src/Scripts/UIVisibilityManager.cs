/*
 * Runs the in-game menus for the battlestation and player units, and each UI button's OnClick
 * handler ends up in one of the public methods here. Those methods switch panels with SetActive,
 * pause or resume play through PauseScript, and most finish with SetDarkeningPanel so the dim
 * overlay matches whatever panel is still open. The slot handlers write the shared selection
 * fields (selectedBuildSlot, selectedUnitSlot, selectedItem, selectedUpgradeSlot, selectedSlider,
 * selectedUnit), and the buy, sell, upgrade and toggle handlers read them, so a slot or item must
 * be chosen before those run. BuyItem uses shoppingForUnit to choose between a battlestation slot,
 * filled through BattlestationController, and a unit slot, filled through placeItem. Upgrades
 * change the player's GlobalTurretSettings for an item type and pass them to GlobalTurretUpgrades,
 * and the sliders are redrawn from those settings. Awake looks up scene objects by hierarchy name,
 * so every name it searches for must exist in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// UI visibility manager. Handles all the UI visibility.
/// </summary>
public class UIVisibilityManager : MonoBehaviour {
    
	/// <summary>
	/// Static handle other scripts use to reach this manager. Awake assigns it without checking, so
	/// if a second copy wakes later it replaces the first.
	/// </summary>
	public static UIVisibilityManager instance;
    /// <summary>
    /// Panel of battlestation turret and hangar slot buttons. Awake reads the colours of its
    /// ButtonSlot1 as the base block for build slot highlighting, and an active state here counts
    /// as an open menu for pausing, darkening and exit button placement.
    /// </summary>
    public GameObject battlestationBuildMenu;
    /// <summary>
    /// Panel of battlestation point defense slot buttons. OnClickSecondarySlotsButton shows it in
    /// place of the main slot panel, and Awake takes the PD slot colours from its PDButtonSlot1.
    /// </summary>
    public GameObject battlestationBuildMenu2;
    /// <summary>
    /// Build menu for a single non-battlestation unit. OnClickUnitEngineeringButton fills it for
    /// selectedUnit, and CheckAndDisableIfUnitInBuildMenu closes it when passed that same unit.
    /// </summary>
    public GameObject unitBuildMenu;
    public GameObject reinforcementMenu;
    public GameObject researchMenuItems;
    public GameObject boardingMenu;
    /// <summary>
    /// Holds the main and secondary slot tab buttons. It is shown only while the battlestation
    /// build menu is open.
    /// </summary>
    public GameObject menuSelectionHolder;
    public GameObject buildSubMenuMenuSelections;
    /// <summary>
    /// Parent of the global upgrade menu. While it is active, choosing a shop item also shows the
    /// upgrade button, and the panel counts as open in CheckForMenuOpen and SetDarkeningPanel.
    /// </summary>
    public GameObject upgradeMenuTabHolder;
    /// <summary>
    /// Object carrying the FocusController. Its focusHangarsList count is the main term in
    /// CalculateTotalHangars and sets where PlaceHangarFocusIcon puts the next icon.
    /// </summary>
    public GameObject focusMenu;
    public GameObject boardingConfirmMenu;
    public GameObject manaBar;
    public GameObject defaultUnitDesign;
    public GameObject inGameOptionsMenu;
    public GameObject toolTipHelpBoxes;
    public GameObject toolTipHelpBoxes2;
    public GameObject researchCompletedWindow;
    public GameObject unitValueInformation;
    public GameObject crewSelectionScreen;
    public GameObject notificationInformation;
    public GameObject tutorialMenu;
    public GameObject sellConfirmationWindow;
    public GameObject mouseToolTip;
    /// <summary>
    /// Dim overlay. SetDarkeningPanel switches it on while any listed panel is showing and off
    /// otherwise.
    /// </summary>
    public GameObject darkeningPanel;
    public GameObject loadDarkeningPanel;
    /// <summary>
    /// Tab that OnClickEngineeringButton highlights by default, so the main slot panel opens
    /// already marked as selected.
    /// </summary>
    public Button mainSlotsButton;
    public GameObject gameSpeedButton;
    public GameObject reinforcementButton;
    public GameObject researchButton;
    public GameObject upgradeMenuButton;
    public GameObject engineeringButton;
    public GameObject repairButton;
    /// <summary>
    /// Close button shared by every build, shop, reinforcement and research panel. MoveExitbutton
    /// moves it to fit the panel that is showing.
    /// </summary>
    public GameObject exitBuildMenuButton;
    public GameObject buildMenuBackground;
    /// <summary>
    /// Container for the shop item lists, item specs and upgrade controls. Its x position switches
    /// between the build layout and the upgrade layout through MoveSubMenuToOriginal and
    /// MoveSubMenuToFitUpgradeMenu.
    /// </summary>
    public GameObject buildSubMenu1;
    public GameObject turretParametersMenu;
    public GameObject turretUpgradesMenu;
    public GameObject menuSelectionsButtons;
    public GameObject notificationHolder;
    public GameObject chooseUnitSpawnPosition;
    public GameObject chooseAbilityTargetPosition;
    public GameObject gamePausedText;
    /// <summary>
    /// Shows "used/max" hangar capacity, for example "4/6", as computed by CalculateTotalHangars
    /// against localPlayerData.maxHangars.
    /// </summary>
    public Text hangarCapacityUsedNumber;
    public Text hangarCapacityUsedText;
    /// <summary>
    /// Shown in place of the capacity label when BuyItem refuses a hangar because capacity is full.
    /// </summary>
    public Text maxHangarCapacityReachedText;
    public Text waveText;
    public Text cashText;
    public Text upgradePointsText;
    public Text endTimerText;
    public Text amountCapturePointsText;
    public Text cashPerSecondText;
    public Text upgradePointsPerSecondText;
    /// <summary>
    /// Image whose alpha Update fades in while the battlestation build menu opens. Start caches it
    /// so Update does not look it up each frame.
    /// </summary>
    private Image buildMenuBackgroundImage;
    /// <summary>
    /// Working copy of the background colour. Update raises its alpha and writes it back to the
    /// image, and OnClickEngineeringButton resets the alpha to startAlphaBackground before each
    /// fade.
    /// </summary>
    private Color backgroundColor;
    /// <summary>
    /// The battlestation's ShipSprite child. The battlestation slot handlers search its children
    /// (TurretSlotN, HangarN, PointDefenseN) to see whether a slot is occupied.
    /// </summary>
    private GameObject battlestation;
    private BattlestationController battlestationController;
    private GameController gameController;
    private PauseScript pauseScript;
    /// <summary>
    /// UI slot button the player last clicked. Its tag (UIHangarSlot, UITurretSlot or UIPDSlot)
    /// picks the highlight colour block and the shop list, and its children are the bought item
    /// icons that BuyItem and OnClickSellButton check.
    /// </summary>
    private GameObject selectedBuildSlot;
    /// <summary>
    /// Item the menus act on. It is a placed instance after clicking an occupied slot, and the shop
    /// prefab from SubMenuItem.turret after clicking a shop entry, so upgrades from the shop work
    /// on the type's global settings rather than on one instance.
    /// </summary>
    private GameObject selectedItem;
    /// <summary>
    /// Upgrade stat button last clicked. Its name (AccuracyUpgrSlot, RangeUpgrSlot and so on)
    /// chooses the stat that ShowImprovementSlider previews and UpgradeTurret raises.
    /// </summary>
    private GameObject selectedUpgradeSlot;
    /// <summary>
    /// Stat slider whose number currently shows an upgrade preview. InitializeSliderAndNumber
    /// restores its plain number before another slider is chosen.
    /// </summary>
    private Slider selectedSlider;
    /// <summary>
    /// Unit whose build menu or sell window is open. The sell, save design and unit slot handlers
    /// read it, and some of them do not check it for null first.
    /// </summary>
    private GameObject selectedUnit;
    /// <summary>
    /// The real slot transform on selectedUnit's ShipAI. In unit mode BuyItem checks its children
    /// for occupancy and parents the new item under it.
    /// </summary>
    private GameObject selectedUnitSlot;
    /// <summary>
    /// Alpha the fade starts from whenever the battlestation build menu opens.
    /// </summary>
    public float startAlphaBackground;
    /// <summary>
    /// Alpha at which Update stops the fade. The last step can overshoot it by up to one frame's
    /// increment.
    /// </summary>
    public float endAlphaBackground;
    /// <summary>
    /// Fade duration in real seconds, used as the divisor in Update. For example, going from 0.2 to
    /// 0.8 with a value of 0.5 takes about 0.6 × 0.5 = 0.3 s.
    /// </summary>
    public float fadeBackgroundInTime;   
    /// <summary>
    /// Set when the build menu opens and cleared by Update once the alpha passes
    /// endAlphaBackground.
    /// </summary>
    private bool startFading;
    /// <summary>
    /// Real time of the previous Update, used to measure each frame's step independently of
    /// Time.timeScale.
    /// </summary>
    private float prevRealTime;
    public GameObject selectedItemParText;
    /// <summary>
    /// Each stat slider shows the stat divided by its global maximum, so with a slider range of 0
    /// to 1 a value at the maximum fills the bar.
    /// </summary>
    public Slider rangeSlider;
    public Slider hullDamageSlider;
    public Slider shieldDamageSlider;
    public Slider rechargeSlider;
    public Slider accuracySlider;
    public Slider burstSlider;
    public Slider speedSlider;
    /// <summary>
    /// The "ImprovementSlider" child of the selected stat slider, used to draw the value after the
    /// next upgrade. InitializeSliderAndNumber hides it.
    /// </summary>
    private GameObject improvementSlider;
    /// <summary>
    /// Divisors that turn raw stats into slider fractions in the CalculateSlider functions. Range
    /// and speed are multiplied by 100 before this division. None of these may be zero.
    /// </summary>
    public int globalRangeMax;
    public int globalHullMax;
    public int globalShieldMax;
    public int globalRechargeMax;
    public int globalAccuracyMax;
    public int globalBurstMax;
    public int globalSpeedMax;
    public GameObject upgradeItems;
    public GameObject itemParameters;
    public GameObject accuracyUpgrSlot;
    public GameObject hullDamageUpgrSlot;
    public GameObject shieldDamageUpgrSlot;
    public GameObject rangeUpgrSlot;
    public GameObject rechargeUpgrSlot;
    public GameObject burstUpgrSlot;
    public GameObject speedUpgrSlot;
    public GameObject upgradeButton;
    public GameObject sellUnitButton;
    public GameObject helpMenu;
    public GameObject targetingHelpWindow;
    public GameObject upgradingHelpWindow;
    public GameObject researchHelpWindow;
    public GameObject buildingHelpWindow;
    public GameObject buildingUnitsHelpWindow;
    public GameObject resourcesHelpWindow;
    public GameObject teleportHelpWindow;
    public GameObject boardingHelpWindow;
    public GameObject healthbarHelpWindow;
    public GameObject specialUnitsHelpWindow;
    /// <summary>
    /// Colour of a stat number showing the current value. imprSliderNumColor marks a number that is
    /// showing a preview instead.
    /// </summary>
    public Color origSliderNumColor;
    public Color imprSliderNumColor;
    /// <summary>
    /// Colour of an upgrade pip not yet bought. upgradeSlotUpgraded marks a bought one.
    /// SetUpgradeSlotColor paints pips with both.
    /// </summary>
    public Color upgradeSlotDefault;
    public Color itemParameterTextColorDefault;
    public Color upgradeSlotUpgraded;
    /// <summary>
    /// Background tints buildSubMenu1BG takes for the turret, hangar, point defense and upgrade
    /// views, so each view shows the kind of list open.
    /// </summary>
    public Color buildSubMenu1TurretItemsColor;
    public Color buildSubMenu1HangarItemsColor;
    public Color buildSubMenu1PDItemsColor;
    public Color buildSubMenu1UpgradeMenuColor;
    /// <summary>
    /// Colours for the select-all button and its icon. SetSelectAllUnitsButtonColorTheme switches
    /// between them to show whether the next press selects or deselects.
    /// </summary>
    public Color selectAllUnitsButtonSelect;
    public Color selectAllUnitsButtonDeSelect;
    public Color selectAllUnitsButtonIconSelect;
    public Color selectAllUnitsButtonIconDeselect;
    /// <summary>
    /// Extra on-screen buttons. Start shows them only on handheld mobile devices, and the tooltip
    /// toggle shows the second tooltip set only while they are visible.
    /// </summary>
    public GameObject alternativeButtonsHolder;
    public Button selectAllUnitsButton;
    public Button saveUnitDesignButton;
    public GameObject saveDesignUnitAnimationIcon;
    public GameObject savedUnitClones;
    /// <summary>
    /// Default button colour blocks captured in Awake. The highlight methods copy them with
    /// normalColor set to highlightedColor, and the dehighlight methods put them back.
    /// </summary>
    private UnityEngine.UI.ColorBlock buildSlotColorBlock;
    private UnityEngine.UI.ColorBlock hangarSlotColorBlock;
    private UnityEngine.UI.ColorBlock upgradeSlotColorBlock;
    private UnityEngine.UI.ColorBlock pdSlotColorBlock;
    private UnityEngine.UI.ColorBlock menuSelectionButtonsColorBlock;
    private GameObject buildSubMenu1BG;
    private GameObject rangeSliderNumber;
    private GameObject hullSliderNumber;
    private GameObject shieldSliderNumber;
    private GameObject rechargeSliderNumber;
    private GameObject accuracySliderNumber;
    private GameObject burstSliderNumber;
    private GameObject speedSliderNumber;
    private GameObject turretItemsMenu;
    private GameObject PDturretItemsMenu;
    private GameObject hangarItemsMenu;
    /// <summary>
    /// Shop list (turret or hangar) that is currently open in the sub menu, so closing or switching
    /// can hide it without checking which one it is. Start points it at the turret list so it is
    /// not null.
    /// </summary>
    private GameObject currentlyBrowsingItemsMenu;
    private GameObject turretSpecsMenu;
    private GameObject pdTurretSpecsMenu;
    private GameObject hangarSpecsMenu;
    private GameObject turretInformationMenu;
    private GameObject pdTurretInformationMenu;
    private GameObject hangarInformationMenu;
    /// <summary>
    /// Toggle groups whose toggles GetAndShowTargetModeToggles sets to match the selected item's
    /// current targeting and behaviour settings.
    /// </summary>
    private ToggleGroup turretTargetModeToggles;
    private ToggleGroup turretTargetShipModeToggles;
    private ToggleGroup pdTargetModeToggles;
    private ToggleGroup pdTargetShipModeToggles;
    private ToggleGroup hangarBehaviorModeToggles;
    private ToggleGroup hangarTargetModeToggles;
    /// <summary>
    /// Text under the upgrade button showing the cost of the previewed upgrade.
    /// ResetUpgradeSlotAndParameters sets it to 0.
    /// </summary>
    private Text upgradeCostNumber;
    /// <summary>
    /// Tab currently highlighted in the slot tab row. It is remembered so the next tab click can
    /// restore its default colours.
    /// </summary>
    private Button selectedMenuSelectionButton;
    /// <summary>
    /// Gate for UpgradeTurret. Only OnClickedSubItemSlot sets it to true. Opening a build menu or
    /// showing a placed item's details sets it to false, so upgrades apply only to items picked
    /// from the shop list.
    /// </summary>
    private bool canUpgrade;
    /// <summary>
    /// True while a unit's build menu is open and false for the battlestation. BuyItem uses it to
    /// choose between selectedUnitSlot and the battlestation slot.
    /// </summary>
    private bool shoppingForUnit;
    /// <summary>
    /// Whether the per-unit engineering buttons are showing. OnClickExitBuildMenuButton keeps the
    /// game paused while it is true.
    /// </summary>
    public bool engineerButtonsRevealed;
    /// <summary>
    /// Whether the per-unit repair buttons are showing. Revealing these buttons clears
    /// engineerButtonsRevealed, and revealing the engineering buttons clears this flag.
    /// </summary>
    public bool repairButtonsRevealed;
    /// <summary>
    /// Toggle state of the select-all button. OnClickSelectAllUnitsButton flips it on each press.
    /// </summary>
    public bool selectAllUnitsButtonIsToggled;

	//Get the needed components and game objects
    void Awake() {
		// Assigned first, so scripts whose Awake runs after this one can already use instance.
		instance = this;
        //Cache battlestation and script components as battlestation object will not change in the game
        battlestation = GameObject.Find("Battlestation").transform.Find("ShipSprite").gameObject;
        // Every later battlestation slot lookup goes through this controller and the cached
        // ShipSprite, so the scene needs objects named Battlestation and ShipSprite before this
        // runs.
        battlestationController = battlestation.GetComponent<BattlestationController>();
        // GameController and PauseScript sit on the same GameController object. That object is
        // looked up once for each component.
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        pauseScript = GameObject.Find("GameController").GetComponent<PauseScript>();

        //Find these two numbers here so you dont have to find them every time the function updates below
        rangeSliderNumber = rangeSlider.gameObject.transform.Find("SliderNumber").gameObject;
        // Each stat slider needs a child named SliderNumber. ShowItemStats writes the number into
        // these cached texts instead of searching for them again.
        hullSliderNumber = hullDamageSlider.gameObject.transform.Find("SliderNumber").gameObject;
        shieldSliderNumber = shieldDamageSlider.gameObject.transform.Find("SliderNumber").gameObject;
        rechargeSliderNumber = rechargeSlider.gameObject.transform.Find("SliderNumber").gameObject;
        accuracySliderNumber = accuracySlider.gameObject.transform.Find("SliderNumber").gameObject;
        burstSliderNumber = burstSlider.gameObject.transform.Find("SliderNumber").gameObject;
        speedSliderNumber = speedSlider.gameObject.transform.Find("SliderNumber").gameObject;
        // The upgrade button needs an UpgradeCost child with a Text component.
        upgradeCostNumber = upgradeButton.transform.Find("UpgradeCost").GetComponent<Text>();
        
        //Needed to get the default highlighted colors below
        buildSlotColorBlock = battlestationBuildMenu.transform.Find("ButtonSlot1").GetComponent<Button>().colors;
        // Hangar, upgrade and tab colour blocks come from one sample button each, so every button
        // of a kind shares those colours when highlighted or reset.
        hangarSlotColorBlock = unitBuildMenu.transform.Find("HangarSlot1").GetComponent<Button>().colors;
        upgradeSlotColorBlock = accuracyUpgrSlot.GetComponent<Button>().colors;
        menuSelectionButtonsColorBlock = menuSelectionsButtons.transform.GetChild(0).GetComponent<Button>().colors;

        // Point defense slots have their own colour block, and HighlightBuildSlot and
        // DeHighLightBuildSlot pick it whenever the slot tag is UIPDSlot.
        pdSlotColorBlock = battlestationBuildMenu2.transform.Find("PDButtonSlot1").GetComponent<Button>().colors;

        //Get sub menu items
        turretItemsMenu =  buildSubMenu1.transform.Find("TurretItems").gameObject;
        // buildSubMenu1 needs children named TurretItems, PDTurretItems, HangarItems, TurretSpecs,
        // PDTurretSpecs, HangarSpecs and SubBackground. Any missing name throws here.
        PDturretItemsMenu =  buildSubMenu1.transform.Find("PDTurretItems").gameObject;
        hangarItemsMenu = buildSubMenu1.transform.Find("HangarItems").gameObject;
        turretSpecsMenu = buildSubMenu1.transform.Find("TurretSpecs").gameObject;
        pdTurretSpecsMenu = buildSubMenu1.transform.Find("PDTurretSpecs").gameObject;
        hangarSpecsMenu = buildSubMenu1.transform.Find("HangarSpecs").gameObject;
        // Both turret spec panels contain a child named TurretInformation. GetAndShowSellValue and
        // OnClickSellButton read whether these children are active to tell which kind of item is
        // being shown.
        turretInformationMenu = turretSpecsMenu.transform.Find("TurretInformation").gameObject;
        pdTurretInformationMenu = pdTurretSpecsMenu.transform.Find("TurretInformation").gameObject;
        hangarInformationMenu = hangarSpecsMenu.transform.Find("HangarInformation").gameObject;
        // Each spec panel holds a named group (TargetMode, TargetShipMode, BehaviorMode) with a
        // ToggleGroup child. The toggle methods search those groups by toggle name later.
        turretTargetModeToggles = turretSpecsMenu.transform.Find("TargetMode").transform.Find("ToggleGroup").GetComponent<ToggleGroup>();
        turretTargetShipModeToggles = turretSpecsMenu.transform.Find("TargetShipMode").transform.Find("ToggleGroup").GetComponent<ToggleGroup>();
        pdTargetModeToggles = pdTurretSpecsMenu.transform.Find("TargetMode").transform.Find("ToggleGroup").GetComponent<ToggleGroup>();
        pdTargetShipModeToggles = pdTurretSpecsMenu.transform.Find("TargetShipMode").transform.Find("ToggleGroup").GetComponent<ToggleGroup>();
        hangarTargetModeToggles = hangarSpecsMenu.transform.Find("TargetShipMode").transform.Find("ToggleGroup").GetComponent<ToggleGroup>();
        hangarBehaviorModeToggles = hangarSpecsMenu.transform.Find("BehaviorMode").transform.Find("ToggleGroup").GetComponent<ToggleGroup>();
        buildSubMenu1BG = buildSubMenu1.transform.Find("SubBackground").gameObject;
    }

    void Start() {
        // Stops the screen from dimming or sleeping while this scene runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The alternative button row is shown only when the app runs on a mobile platform and the
        // device is a handheld.
        if (Application.isMobilePlatform && SystemInfo.deviceType == DeviceType.Handheld) {
            alternativeButtonsHolder.SetActive(true);
        } else {
            alternativeButtonsHolder.SetActive(false);
        }

        // The crew selection screen opens at scene start by default. The LevelData check below can
        // close it again.
        crewSelectionScreen.SetActive(true);
        battlestationBuildMenu.SetActive(false);
        exitBuildMenuButton.SetActive(false);
        buildSubMenu1.SetActive(false);
        hangarItemsMenu.SetActive(false);
        // Gives the browsed list a starting value, because several handlers call SetActive on it
        // before any slot has been clicked.
        currentlyBrowsingItemsMenu = turretItemsMenu;

        upgradeButton.SetActive(false);
        startFading = false;
        // Cached once. Update writes backgroundColor back to this image only while a fade is
        // running.
        buildMenuBackgroundImage = buildMenuBackground.GetComponent<Image>();
        backgroundColor = buildMenuBackgroundImage.color;
        canUpgrade = false;
        // Hides and clears every upgrade pip so no stale pips show before an item is chosen.
        ResetUpgradeSlots();
        itemParameters.SetActive(false);
        // The item name label starts on the localisation term "Empty" until an item is selected.
        selectedItemParText.GetComponent<Localize>().Term = "Empty";
        endTimerText.gameObject.SetActive(false);

        // When no LevelData object exists, the tutorial menu stays closed and the crew screen
        // stays open.
        if (LevelData.instance != null) {
            if (LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
                tutorialMenu.SetActive(true);
            }
            // Loading straight into sector play skips the crew screen, unless LevelData says the
            // crew menu should stay open.
            if (LevelData.instance.isLoadingToSectorPlay && !LevelData.instance.crewMenuOpen) {
                crewSelectionScreen.SetActive(false);
            }
        }
        // Runs after the crew screen decision so the dim panel matches it. With the crew screen
        // open, the panel turns on.
        SetDarkeningPanel();

    }

	//Fade background if you want a dark background when you build unit
    void Update() {
        // Fades the build menu background in. Each step is the real time since the last frame
        // divided by fadeBackgroundInTime, so the fade still runs while the game is paused through
        // timeScale.
        if (startFading) {
            // Stops one step after the alpha passes endAlphaBackground, so the final alpha can be
            // slightly above it.
            if (backgroundColor.a <= endAlphaBackground) {
                backgroundColor.a += (Time.realtimeSinceStartup - prevRealTime)/fadeBackgroundInTime;
            } else {
                startFading = false;
            }
        // The colour is written back even on the frame the fade stops, so the last value is kept.
        buildMenuBackgroundImage.color = backgroundColor;
        }
        // Updated every frame, fading or not, so the first step of a new fade covers one frame
        // rather than all the time since the last fade.
        prevRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Handler for a shop entry in the sub menu. It shows the stats and upgrade pips of the entry's
    /// item type from the player's global settings and turns on canUpgrade so the upgrade button
    /// can work.
    /// </summary>
    public void OnClickedSubItemSlot(Button button) {
		//DeHighlight the previous slot
        if (selectedBuildSlot != null) {
            // Applies the highlight colours to the current build slot again, so it stays marked
            // while the player browses the shop.
            if (selectedBuildSlot.tag == "UIHangarSlot") {
                HighlightHangarSlot();
            } else {
                HighlightBuildSlot();
            }
        }
        // Clears any previous upgrade slot choice and hides the parameters and upgrade button. The
        // lines below switch those panels back on for the new entry.
        ResetUpgradeSlotAndParameters();

        // The upgrade button appears only when the upgrade menu is open. The plain build shop
        // shows stats without it.
        if (upgradeMenuTabHolder.activeSelf) {
            upgradeButton.SetActive(true);
        } else {
            upgradeButton.SetActive(false);
        }

        upgradeItems.SetActive(true);
        itemParameters.SetActive(true);
        // This is the only place canUpgrade becomes true, which lets UpgradeTurret act on the
        // chosen type.
        canUpgrade = true;
        // selectedItem now refers to the shop prefab, not a placed item, so later upgrades change
        // the type's global settings.
        selectedItem = button.transform.parent.GetComponent<SubMenuItem>().turret;


        // Finds the player's shared settings for this item type, creating them if none exist.
        // Every stat shown below comes from them.
        GlobalTurretSettings globalTurretSetting = GlobalTurretUpgrades.instance.SearchOrCreateGlobalTurretSetting(selectedItem.GetComponent<UpgradableItem>(), GameController.Faction.Player);
        // Restores the plain number on any slider left in preview mode from an earlier selection,
        // using the new type's values.
        InitializeSliderAndNumber(globalTurretSetting);

        //Show store values for menu selection
        if (button.transform.parent.GetComponent<SubMenuItem>().menuItem != SubMenuItem.MenuItem.Modifier) {
            // Modifiers skip this, so they show no stats and no pips. Their pips stay hidden from
            // the reset above.
            ShowItemStatsFromGlobalSettings(globalTurretSetting);
            ShowAvailableUpgradeSlots(selectedItem);
        }

        // A shop entry without a localisation term shows the term "UNIDENTIFIED ITEM" instead of
        // its name.
        Localize parameterText = selectedItemParText.GetComponent<Localize>();
        if (!string.IsNullOrEmpty(button.transform.parent.GetComponent<SubMenuItem>().localizationTerm)) {
            parameterText.Term = button.transform.parent.GetComponent<SubMenuItem>().localizationTerm;
        } else {
            parameterText.Term = "UNIDENTIFIED ITEM";
        }

        // Tutorial step 25 waits for the player to pick a shop item, and this click moves it on.
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial &&
            TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage25) {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
    }

    /// <summary>
    /// Handler for a stat upgrade button. It marks the stat and previews its next level. The click
    /// sound plays even when no item is selected and nothing else happens.
    /// </summary>
    public void OnClickedUpgradeSlot(Button button) {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // Without a selected item there are no settings to preview.
        if (selectedItem == null) {
            return;
        }

		//DeHighlight the previous selected upgrade slot
        DeHighLightUpgradeSlot();
        //DeHighlight the previous selected build slot
        if (selectedBuildSlot != null) {
            // Keeps the build slot highlighted while the focus moves to the upgrade buttons.
            if (selectedBuildSlot.tag == "UIHangarSlot") {
                HighlightHangarSlot();
            } else {
                HighlightBuildSlot();
            }
        }
        // Assigned only after DeHighLightUpgradeSlot has reset the previous slot through this same
        // field. Swapping the order would leave the old button highlighted.
        selectedUpgradeSlot = button.gameObject;
        HighLightUpgradeSlot();
        // Shows the cost and the after-upgrade value for this stat, if the type has upgrades left
        // for it.
        ShowImprovementSlider(selectedUpgradeSlot.GetComponent<Button>());
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && 
            TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage26) {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
    }


    /// <summary>
    /// Handler for the upgrade button. It buys one level of the stat chosen by selectedUpgradeSlot
    /// for the selected item type.
    /// </summary>
    public void OnClickedUpgradeButton(Button button) {
        // No stat chosen means nothing to upgrade. ResetUpgradeSlotAndParameters clears this field
        // whenever the item or tab changes.
        if (selectedUpgradeSlot == null) {
            return;
        }
        if (selectedBuildSlot != null) {
            if (selectedBuildSlot.tag == "UIHangarSlot") {
                HighlightHangarSlot();
            } else {
                HighlightBuildSlot();
            }
        }
        // The slot highlight is reapplied before UpgradeTurret so it stays marked after the
        // purchase redraws the pips.
        HighLightUpgradeSlot();
        UpgradeTurret();

        // Tutorial step 27 waits for a completed upgrade click.
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial &&
            TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage27) {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
    }

    /// <summary>
    /// Handler for buttons inside a shop entry. It removes the build slot highlight and buys the
    /// entry only when the button is named TurretBuyButton.
    /// </summary>
    public void OnClicked(Button button) {
		//DeHighlight the previous slot
        if (selectedBuildSlot.tag == "UIHangarSlot") {
            // The highlight is removed before buying, so the slot goes back to its normal colours
            // whether or not the purchase succeeds.
            DeHighLightHangarSlot();
        } else {
            DeHighLightBuildSlot();
        }
        // The entry's SubMenuItem sits on the button's parent, and BuyItem reads the prefab, cost
        // type and icon from it.
        if (button.name == "TurretBuyButton") {
            BuyItem(button, button.transform.parent.gameObject.GetComponent<SubMenuItem>());
        }
        // Tutorial steps 6 and 14 both wait for a buy click, and either one moves on by a single
        // step.
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
            if (TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage6) {
                TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
            } else if (TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage14) {
                TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
            }
        }
    }

    /// <summary>
    /// Sells the item in the selected slot. It refunds the item's cost divided by
    /// setItemCashSellFactor, removes its icon, focus icon and object, and reopens the matching
    /// shop list.
    /// </summary>
    public void OnClickSellButton() {
        
        // A unit that is already exploding cannot sell its parts. This reads selectedUnit, so a
        // unit must have been chosen before.
        if (selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().isExploding) {
            return;
        }
        // The selected UI slot must hold an icon child. An empty slot has nothing to sell.
        if (selectedBuildSlot.transform.childCount == 0) {
            return;
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // Example: an item costing 300 with a sell factor of 2 refunds 150 cash.
        GameController.instance.localPlayerData.currentCash += selectedItem.GetComponent<UpgradableItem>().cost/GameController.instance.setItemCashSellFactor;
        // DestroyImmediate removes the icon at once instead of at the end of the frame, so the
        // slot's child count is already 0 for the value refresh further down.
        DestroyImmediate(selectedBuildSlot.transform.GetChild(0).gameObject);
		// Removes the hangar focus icon that placeItem added through PlaceHangarFocusIcon. This
		// must happen before the item itself is destroyed.
		focusMenu.GetComponent<FocusController>().RemoveHangarFocusIcon(selectedItem);
        // The real item is removed at once as well, so the slot loops in
        // RefreshUnitValueInformation no longer count its cost.
        DestroyImmediate(selectedItem);
        // Clears the pips of the item that was just sold.
        ResetUpgradeSlots();

        // Closes whichever information panel was showing the sold item. Each spec panel is known
        // by its information child being active.
        if (turretInformationMenu.activeSelf) {
            turretSpecsMenu.SetActive(false);
        }
        if (hangarInformationMenu.activeSelf) {
            hangarSpecsMenu.SetActive(false);
        }
        if (pdTurretInformationMenu.activeSelf) {
            pdTurretSpecsMenu.SetActive(false);
        }
        // Reopens the shop list that fits the slot type, so the player can buy a replacement
        // straight away.
        if (selectedBuildSlot.tag == "UITurretSlot") {
            turretItemsMenu.SetActive(true);
            currentlyBrowsingItemsMenu = turretItemsMenu;
        } else if (selectedBuildSlot.tag == "UIHangarSlot") {
            SwitchToHangarShopMenu();
        } else if (selectedBuildSlot.tag == "UIPDSlot") {
            PDturretItemsMenu.SetActive(true);
        }
        // Recomputes the unit's value and sell price now that the part is gone, then refreshes the
        // resource text so the refund shows at once.
        RefreshUnitValueInformation();
        GameController.instance.ImmediateResourceTextUpdate();
    }

    //Open confirmation window for the sell button of units in the build menu.
    public void OnClickSellUnitButton() {
        // Opens the sell confirmation window, or closes it if it is already open.
        if (!sellConfirmationWindow.activeSelf) {
            sellConfirmationWindow.SetActive(true);
        } else {
            sellConfirmationWindow.SetActive(false);
        }
    }

    //Confirm the sell button of units in the build menu by actually selling the unit
    public void OnClickSellConfirmationButton() {
        // Sells the whole selectedUnit for the cashValue that RefreshUnitValueInformation last
        // stored on it. Units that are already exploding are ignored.
        if (selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().isExploding) {
            return;
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // cashValue is written each time the unit's build menu opens or its parts change, so it
        // matches the sell number the player saw.
        GameController.instance.localPlayerData.currentCash += selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().cashValue;
        // Destroys the ship through its own explode path without dropping resources, so the player
        // gets only this payment.
        selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShipWithoutResourceDrop();
        // Hides the unit's button canvas so its engineering or repair button cannot be pressed on
        // a ship that is dying.
        selectedUnit.transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
        // Closes every build panel and resumes play through the shared exit path.
        OnClickExitBuildMenuButton();
    }

    /// <summary>
    /// Closes the confirmation window and changes nothing else.
    /// </summary>
    public void OnClickSellCancelButton() {
        sellConfirmationWindow.SetActive(false);
    }

    //Open build menu for selected unit for player
    public void OnClickEngineeringButton(GameObject unit) {

        //set the unit you want to enginnear
        selectedUnit = unit;

        //play some sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.OpenUnitBuildMenu);
        // Opens the battlestation build menu, or closes it if either battlestation slot panel is
        // already showing. The sub menu goes back to its build layout first, in case the upgrade
        // menu moved it.
        MoveSubMenuToOriginal();

        //allow saving the unit design
        saveUnitDesignButton.interactable = true;

        //If the game is not paused, pause it
        pauseScript.GuaranteedPause();
        // Purchases made from here go into battlestation slots, not unit slots.
        shoppingForUnit = false;

        //close submenu and upgrade menu
        upgradeMenuTabHolder.SetActive(false);
        // The upgrade tab and its button are closed so the build menu opens in build mode.
        upgradeButton.SetActive(false);
        DeHighLightUpgradeSlot();

        //De-highlight the current selected menu selection button
        if (selectedMenuSelectionButton != null) {
            // The previous tab's highlight is removed before the main tab is marked, so only one
            // tab looks selected.
            DeHighlightMenuSelectionButton(selectedMenuSelectionButton);
        }

        //select main slot items menu by default
        HighlightMenuSelectionButton(mainSlotsButton);
        selectedMenuSelectionButton = mainSlotsButton;

        //turn off all other sub menus
        reinforcementMenu.SetActive(false);
        // Every other list and window that could overlap the build panels is closed before the
        // toggle below.
        researchMenuItems.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        hangarItemsMenu.SetActive(false);
        turretItemsMenu.SetActive(false);
        sellConfirmationWindow.SetActive(false);

        //If the build menu is inactive, set it to active and open the build menu
        if (!battlestationBuildMenu.activeSelf && !battlestationBuildMenu2.activeSelf) {
            // Opens the main slot panel only when neither battlestation slot panel is showing.
            // Otherwise the else branch closes everything.
            unitBuildMenu.SetActive(false);
            buildSubMenu1.SetActive(false);
            battlestationBuildMenu.SetActive(true);
            menuSelectionHolder.SetActive(true);

            //Move exit build menu button to fit with the build menu
            MoveExitbutton();

            exitBuildMenuButton.SetActive(true);
            turretParametersMenu.SetActive(true);
            turretUpgradesMenu.SetActive(true);
            // A freshly opened build menu cannot upgrade until a shop entry is chosen.
            canUpgrade = false;
            // Restarts the background fade from startAlphaBackground each time the menu opens.
            backgroundColor.a = startAlphaBackground;
            startFading = true;
        }

        //If the build menu is already open then close it and resume the pause
        else {
            // Closing branch: hides every build and spec panel and resumes play as it was before
            // the pause.
            menuSelectionHolder.SetActive(false);
            currentlyBrowsingItemsMenu.SetActive(false);
            PDturretItemsMenu.SetActive(false);
            turretParametersMenu.SetActive(false);
            turretUpgradesMenu.SetActive(false);
            battlestationBuildMenu.SetActive(false);
            battlestationBuildMenu2.SetActive(false);
            buildSubMenu1.SetActive(false);
            exitBuildMenuButton.SetActive(false);
            turretSpecsMenu.SetActive(false);
            pdTurretSpecsMenu.SetActive(false);
            // Called only in this branch, so the game stays paused while the menu is open.
            pauseScript.UnPauseAndReturnToPrevious();
        }

        //Iterate one stage further also shown if you had any helping tool tips open
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
            // In tutorial levels every open or close moves the tutorial on by one step, whatever
            // the current stage.
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
        // Brings the dim overlay in line with whether a build panel is still showing.
        SetDarkeningPanel();
    }


    //Each build menu for each unit manages what buttons to show to build
    //So instead of managing all these in one script, I divided into multiple scripts for these build buttons
    public void OnClickEngineeringRevealButton() {
        // Toggles the engineering buttons over player units. Repair mode is switched off, so the
        // two modes never show together.
        engineerButtonsRevealed = !engineerButtonsRevealed;
        repairButtonsRevealed = false;
        // Pauses on every press and closes every menu that could overlap the unit buttons. The
        // hide branch below resumes play.
        pauseScript.GuaranteedPause();
        reinforcementMenu.SetActive(false);
        researchMenuItems.SetActive(false);
        unitBuildMenu.SetActive(false);
        buildSubMenu1.SetActive(false);
        battlestationBuildMenu.SetActive(false);
        battlestationBuildMenu2.SetActive(false);
        menuSelectionHolder.SetActive(false);
        currentlyBrowsingItemsMenu.SetActive(false);
        exitBuildMenuButton.SetActive(false);
        turretParametersMenu.SetActive(false);
        turretUpgradesMenu.SetActive(false);
        turretSpecsMenu.SetActive(false);
        pdTurretSpecsMenu.SetActive(false);
        upgradeMenuTabHolder.SetActive(false);
        // Reveal branch: each player ship that is not under construction or teleporting and has a
        // UnitButtonCanvas gets an engineering button.
        if (engineerButtonsRevealed) {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.RevealBuildButtons);
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) {
                // Ships still being built or teleporting get no button.
                if (!GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().underConstructionOrTeleporting) {

                    //Generally all units have a button canvas, but modifiers don't so these unit will be skipped
                    if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas") != null) {
                        // The canvas is turned on before SetForEngineeringButton, so the canvas
                        // script configures a visible object.
                        GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").gameObject.SetActive(true);
                        GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").GetComponent<UnitCanvasScript>().SetForEngineeringButton();
                    }
                }
            }
        } else {
            // Hide branch: turns off every player ship's button canvas, whether or not it was
            // shown.
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) {
                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas") != null) {
                    GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
                }
            }
            pauseScript.UnPauseAndReturnToPrevious();
        }
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
            // Tutorial step 4 closes its current message through OnClickOk. Step 12 just moves on
            // by one.
            if (TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage4) {
                TutorialController.instance.OnClickOk();
            } else if (TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage12) {
                TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
            }
        }
        SetDarkeningPanel();
    }

    //See above
    public void OnClickRepairRevealButton() {
        // Same flow as the engineering toggle, but buttons appear only on ships whose hull is
        // below maximum, and they are set up as repair buttons.
        repairButtonsRevealed = !repairButtonsRevealed;
        engineerButtonsRevealed = false;
        pauseScript.GuaranteedPause();
        reinforcementMenu.SetActive(false);
        researchMenuItems.SetActive(false);
        unitBuildMenu.SetActive(false);
        buildSubMenu1.SetActive(false);
        battlestationBuildMenu.SetActive(false);
        battlestationBuildMenu2.SetActive(false);
        menuSelectionHolder.SetActive(false);
        currentlyBrowsingItemsMenu.SetActive(false);
        exitBuildMenuButton.SetActive(false);
        turretParametersMenu.SetActive(false);
        turretUpgradesMenu.SetActive(false);
        turretSpecsMenu.SetActive(false);
        pdTurretSpecsMenu.SetActive(false);
        upgradeMenuTabHolder.SetActive(false);
        if (repairButtonsRevealed) {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.RevealBuildButtons);
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) {
                ShipUnit shipUnit = GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>();
                // Example: a ship at 80 of 100 hull gets a repair button, and one at 100 of 100
                // does not.
                if (!shipUnit.underConstructionOrTeleporting && shipUnit.hullAmount < shipUnit.maxHullAmount) {
                    if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas") != null) {
                        GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").gameObject.SetActive(true);
                        GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").GetComponent<UnitCanvasScript>().SetForRepairButton();
                    }
                }
            }
        } else {
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) {
                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas") != null) {
                    GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
                }
            }
            // Play resumes when the repair buttons are hidden, matching the pause made when they
            // were shown.
            pauseScript.UnPauseAndReturnToPrevious();
        }
        SetDarkeningPanel();
    }

    //Showing base slots
    public void OnClickMainSlotsButton(Button button) {

        //Play the general menu open sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        // Moves the tab highlight from the previous tab to this one.
        if (selectedMenuSelectionButton != null) {
            DeHighlightMenuSelectionButton(selectedMenuSelectionButton);
        }
        selectedMenuSelectionButton = button;
        HighlightMenuSelectionButton(selectedMenuSelectionButton);
        // Switches from the point defense panel back to the main slot panel and closes any open
        // shop list.
        battlestationBuildMenu2.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        currentlyBrowsingItemsMenu.SetActive(false);
        buildSubMenu1.SetActive(false);
        battlestationBuildMenu.SetActive(true);
    }

    //Showing point defense slots
    public void OnClickSecondarySlotsButton(Button button) {
        
        //Play the general menu open sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        // Moves the tab highlight to the point defense tab.
        if (selectedMenuSelectionButton != null) {
            DeHighlightMenuSelectionButton(selectedMenuSelectionButton);
        }
        selectedMenuSelectionButton = button;
        HighlightMenuSelectionButton(selectedMenuSelectionButton);
        // Hides the main slot panel, any shop list and the shop selection row, then shows the
        // point defense slot panel.
        PDturretItemsMenu.SetActive(false);
        battlestationBuildMenu.SetActive(false);
        currentlyBrowsingItemsMenu.SetActive(false);
        buildSubMenuMenuSelections.SetActive(false);
        buildSubMenu1.SetActive(false);
        battlestationBuildMenu2.SetActive(true);
    }

    /// <summary>
    /// Pauses the game only when none of the listed menus is open, so a menu that is already open
    /// does not trigger a second pause.
    /// </summary>
    void PauseControlFunction() {
        if (reinforcementMenu.activeSelf || battlestationBuildMenu.activeSelf || unitBuildMenu.activeSelf 
            || battlestationBuildMenu2.activeSelf || researchMenuItems.activeSelf) {
            return;
        }
        pauseScript.GuaranteedPause();
    }

    /// <summary>
    /// Opens the build menu for one unit. The battlestation goes through OnClickEngineeringButton
    /// instead, and other units get unitBuildMenu filled with their own slots.
    /// </summary>
    public void OnClickUnitEngineeringButton(GameObject unit) {
        // A unit tagged Battlestation is handled by the battlestation build menu and skips
        // everything below.
        if (unit.tag == "Battlestation") {
            OnClickEngineeringButton(unit);
            return;
        }
        // Removes the highlight from whatever build slot was marked before switching units.
        if (selectedBuildSlot != null && selectedBuildSlot.tag == "UIHangarSlot") {
            DeHighLightHangarSlot();
        } else {
            DeHighLightBuildSlot();
        }
        
        //Play the open equipment menu sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.OpenUnitBuildMenu);
        // Resets the sub menu position and lets the design be saved again for this unit.
        MoveSubMenuToOriginal();
        saveUnitDesignButton.interactable = true;

        //Close all extra menus
        sellConfirmationWindow.SetActive(false);
        // Closes the shop lists, upgrade tab and sell window so the unit menu opens clean.
        PDturretItemsMenu.SetActive(false);
        hangarItemsMenu.SetActive(false);
        turretItemsMenu.SetActive(false);
        upgradeMenuTabHolder.SetActive(false);
        upgradeButton.SetActive(false);
        DeHighLightUpgradeSlot();

        //Pause the game and set the selected unit.
        pauseScript.GuaranteedPause();
        // Set before the unit slot handlers can run, because they index into this unit's ShipAI
        // slot lists.
        selectedUnit = unit;

        //the shopping for Unit flag is set as true. I personally have a belif that this bool should be renamed as editing for unit.
        shoppingForUnit = true;

        //Turn off the other menus
        reinforcementMenu.SetActive(false);
        // Closes the battlestation and other menus that share the screen with the unit build menu.
        battlestationBuildMenu.SetActive(false);
        battlestationBuildMenu2.SetActive(false);
        menuSelectionHolder.SetActive(false);
        researchMenuItems.SetActive(false);

        //Set the unitBuildMenu to corresponding build menu for the unit
        UIBuildUnitScaler.unitToLoad = unit;
        // unitToLoad is assigned before the menu is activated and before SetUpUnitSlots runs, so
        // anything either step triggers reads this unit.
        unitBuildMenu.SetActive(true);
        // Draws the unit's sprite into the menu's UnitArea.
        unitBuildMenu.transform.Find("UnitSprite").Find("UnitArea").GetComponent<DrawSprites>().DrawObject(unit);
        UIBuildUnitScaler.instance.SetUpUnitSlots();

        // Computes the unit's total value and sell price and stores the price on the ship for the
        // sell confirmation.
        RefreshUnitValueInformation();

        //Move exit button to unit build menu
        MoveExitbutton();

        // The battlestation panel and sub menu stay closed until a unit slot is clicked.
        battlestationBuildMenu.SetActive(false);
        buildSubMenu1.SetActive(false);
        exitBuildMenuButton.SetActive(true);
        turretParametersMenu.SetActive(true);
        turretUpgradesMenu.SetActive(true);
        // Upgrades stay locked until a shop entry is picked.
        canUpgrade = false;

        //Iterate if this function is call during the tutorial
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
            
            //Several stages where I want to iterate by adding the unit build menu to here.
            if (TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage13) {
                // Tutorial steps 13 and 15 wait for a unit build menu to open.
                TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
            } else if (TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage15) {
                TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
            }
            // In tutorial levels the exit button shown above is hidden again, whatever the step.
            exitBuildMenuButton.SetActive(false);
        }
        SetDarkeningPanel();
    }

    /// <summary>
    /// Saves the selected unit as a reusable design. It clones the unit into an inactive holder,
    /// prices the clone, and adds a design entry to the reinforcement or defensive list.
    /// </summary>
    public void OnClickSaveUnitDesign() {
        ShipUnit shipUnit = selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        // An exploding unit cannot be saved.
        if (shipUnit.isExploding) {
            return;
        }
        //Iterate to next stage if in tutorial stage 16
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial &&
            TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage16) {
            // Tutorial step 16 waits for a design save.
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // The design entry is a fresh copy of the defaultUnitDesign template.
        GameObject currentDesign = GameObject.Instantiate(defaultUnitDesign);

        //Instantiate a clone of the original unit that you wish to save.
        GameObject unitClone = GameObject.Instantiate(selectedUnit);
        // The clone is kept under savedUnitClones and deactivated, so it exists only as the
        // design's data and drawing source and takes no part in play.
        unitClone.transform.parent = savedUnitClones.transform;
        unitClone.SetActive(false);
        // The clone's price starts from its base originalCost and adds the cost of every filled
        // slot below.
        ShipUnit unitCloneShipUnit = unitClone.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        //Calculated the current cost for all the turrets/hangars that has been added to the clone
        int cost = unitCloneShipUnit.originalCost;
        // Example: base 500 with two turrets costing 150 each and one hangar costing 200 gives a
        // design cost of 1000.
        for (int i = 0; i < unitClone.GetComponent<ShipAI>().turretSlots.Count; i++) {
            if (unitClone.GetComponent<ShipAI>().turretSlots[i].transform.childCount > 0) {
                cost += unitClone.GetComponent<ShipAI>().turretSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost;
            }
        }
        for (int i = 0; i < unitClone.GetComponent<ShipAI>().pdTurretSlots.Count; i++) {
            if (unitClone.GetComponent<ShipAI>().pdTurretSlots[i].transform.childCount > 0) {
                cost += unitClone.GetComponent<ShipAI>().pdTurretSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost;
            }
        }
        for (int i = 0; i < unitClone.GetComponent<ShipAI>().hangarSlots.Count; i++) {
            if (unitClone.GetComponent<ShipAI>().hangarSlots[i].transform.childCount > 0) {
                cost += unitClone.GetComponent<ShipAI>().hangarSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost;
            }
        }
        // The summed cost replaces the clone's own cost, and the flags mark it as a saved-design
        // clone.
        unitCloneShipUnit.cost = cost;
        unitCloneShipUnit.isClone = true;
        unitCloneShipUnit.isSavedDesign = true;
        // Instantiate does not keep this health bar offset, so it is copied from the original
        // unit.
        unitClone.transform.Find("HealthCanvas").GetComponent<HealthBarControllerScript>().differenceY = selectedUnit.transform.Find("HealthCanvas").GetComponent<HealthBarControllerScript>().differenceY;

        //This is currently unused, but nice not to break compatibility with some older unused code
        if (unitClone.transform.Find("ShipSprite").transform.Find("Engine") != null && unitClone.transform.Find("ShipSprite").transform.Find("Engine").GetComponent<EngineExhaustScript>() != null) {
            // Copies the engine's original rotation only when the unit has an Engine child with an
            // EngineExhaustScript.
            unitClone.transform.Find("ShipSprite").transform.Find("Engine").GetComponent<EngineExhaustScript>().engineOriginalRotation = selectedUnit.transform.Find("ShipSprite").transform.Find("Engine").GetComponent<EngineExhaustScript>().engineOriginalRotation;
        }


        // Unity's Instantiate adds "(Clone)" to the end of a copy's name. When present, the last
        // seven characters are cut, so "Frigate(Clone)" becomes "Frigate".
        string clonedUnitName = unitClone.name;
        if (clonedUnitName.Contains("(Clone)")) {
            string tempName = clonedUnitName.Substring(0, clonedUnitName.Length - 7);
            unitClone.name = tempName;
        }
        // The design entry draws its picture from the inactive clone.
        currentDesign.transform.Find("UnitSprite").Find("UnitArea").GetComponent<DrawSprites>().objectToDrawFrom = unitClone;

        //Set unit ID so, when a crew is spawned next time, you can remember which unit design was assigned to it.
        currentDesign.GetComponent<DesignedUnitHelper>().unitID = unitClone.gameObject.GetInstanceID();

        //Save the design as player designed attacking design or player designed defensive design
        if (unitClone.transform.Find("ShipSprite").GetComponent<ShipUnit>().designSaveList == ShipUnit.DesignSaveList.Reinforcement) {
            // Designs the ship marks as Reinforcement go in the reinforcement design list and play
            // the save animation. All other designs go in the defensive list without it.
            SetParentForNewUnitDesign(currentDesign, reinforcementMenu.GetComponent<ReinforcementMenuScript>().
                reinforcemenDesignUnitList.transform);
            saveDesignUnitAnimationIcon.SetActive(true);
            saveDesignUnitAnimationIcon.GetComponent<Animator>().SetTrigger("OnClickSave");
        } else {
            SetParentForNewUnitDesign(currentDesign, reinforcementMenu.GetComponent<ReinforcementMenuScript>().
                defensiveSavedUnitList.transform);
        }

        //Disable this button so, you cannot accidently click again to generate doubles of the same design.
        saveUnitDesignButton.interactable = false;

        // The clone's SaveFunction is subscribed to SaveMaster.SaveEvent, so the clone is written
        // out with every save.
        SaveMaster.SaveEvent += unitCloneShipUnit.SaveFunction;
        // Registers the design entry with the save system as well.
        currentDesign.GetComponent<DesignedUnitHelper>().AddToSaveables();
    }

    /// <summary>
    /// Starts the coroutine on this component, so reparenting stops if this manager's object is
    /// disabled before it finishes.
    /// </summary>
    public void SetParentForNewUnitDesign(GameObject newUnitDesign, Transform parent) {
        StartCoroutine(SetParentForDesignedUnit(newUnitDesign, parent));
    }

    /// <summary>
    /// Activates the new design entry, then moves it under its list only after two
    /// WaitForEndOfFrame yields.
    /// </summary>
    IEnumerator SetParentForDesignedUnit(GameObject newUnitDesign, Transform parent) {
        newUnitDesign.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // worldPositionStays is false, so the entry takes its local layout values relative to the
        // list rather than keeping its world position.
        newUnitDesign.transform.SetParent(parent, false);
    }

    //function that refreshes sell information of unit
    void RefreshUnitValueInformation() {
        // Without a unit there is nothing to price.
        if (selectedUnit == null) {
            return;
        }
        // cost is the unit's full value (base plus every fitted part). sellUpgradeValue is the
        // part of the sell price that comes from the parts.
        int cost = 0;
        float sellUpgradeValue = 0;
        if (selectedUnit != null) {
            cost = selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().originalCost;
        }
        // Each fitted part adds its full cost to the value and its cost divided by
        // setItemCashSellFactor to the sell price.
        for (int i = 0; i < selectedUnit.GetComponent<ShipAI>().turretSlots.Count; i++) {
            if (selectedUnit.GetComponent<ShipAI>().turretSlots[i].transform.childCount > 0) {
                cost += selectedUnit.GetComponent<ShipAI>().turretSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost;
                sellUpgradeValue += selectedUnit.GetComponent<ShipAI>().turretSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost/GameController.instance.setItemCashSellFactor;
            }
        }
        for (int i = 0; i < selectedUnit.GetComponent<ShipAI>().pdTurretSlots.Count; i++) {
            if (selectedUnit.GetComponent<ShipAI>().pdTurretSlots[i].transform.childCount > 0) {
                cost += selectedUnit.GetComponent<ShipAI>().pdTurretSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost;
                sellUpgradeValue += selectedUnit.GetComponent<ShipAI>().pdTurretSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost/GameController.instance.setItemCashSellFactor;
            }
        }
        for (int i = 0; i < selectedUnit.GetComponent<ShipAI>().hangarSlots.Count; i++) {
            if (selectedUnit.GetComponent<ShipAI>().hangarSlots[i].transform.childCount > 0) {
                cost += selectedUnit.GetComponent<ShipAI>().hangarSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost;
                sellUpgradeValue += selectedUnit.GetComponent<ShipAI>().hangarSlots[i].transform.GetChild(0).GetComponent<UpgradableItem>().cost/GameController.instance.setItemCashSellFactor;
            }
        }
        // Sell price is a quarter of the base cost scaled by hull health, plus the part refunds.
        // Example: base 400 at 60 of 120 hull with one 200 part and factor 2 gives 400 × 0.25 × 60
        // / 120 + 100 = 150.
        int sellValue = (int)(selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().originalCost*0.25f*
                        selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount/
                        selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().maxHullAmount + sellUpgradeValue);
        // The panel shows the full value and the sell price, here 600 and 150 for the example
        // above.
        unitValueInformation.transform.Find("UnitValueNumber").GetComponent<Text>().text = cost.ToString();
        unitValueInformation.transform.Find("SellValueNumber").GetComponent<Text>().text = sellValue.ToString();
        // Stored on the ship so OnClickSellConfirmationButton pays exactly the number shown.
        selectedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().cashValue = sellValue;
    }

	//Function to show reinforcement menu
    public void OnClickReinforcementButton() {

        //return if not Battlestation is not existing
        if (GameUnitsScanner.instance.battlestation == null) {
            // Without a battlestation the reinforcement menu does not open.
            return;
        }

        //Remove button text on first pass
        reinforcementMenu.GetComponent<ReinforcementMenuScript>().explanationText.gameObject.SetActive(false);
        // While the spawn position chooser is showing, the button does nothing more. The
        // explanation text above is already hidden by then.
        if (chooseUnitSpawnPosition.activeSelf) {
            return;
        }
        // Pauses and closes every build, research and upgrade panel before toggling the
        // reinforcement menu.
        pauseScript.GuaranteedPause();

        //Make sure all other menu is off
        battlestationBuildMenu.SetActive(false);
        battlestationBuildMenu2.SetActive(false);
        menuSelectionHolder.SetActive(false);
        buildSubMenu1.SetActive(false);
        turretParametersMenu.SetActive(false);
        turretUpgradesMenu.SetActive(false);
        researchMenuItems.SetActive(false);
        upgradeMenuTabHolder.SetActive(false);

        //toggle the reinforcement menu.
        if (!reinforcementMenu.activeSelf) {
            // Opening branch: shows the reinforcement unit list and points UnitInformation at the
            // battlestation's BuildTurret build queue.
            SoundManager.instance.PlaySound(SoundManager.SoundClip.ReinforcementMenu);
            unitBuildMenu.SetActive(false);
            reinforcementMenu.SetActive(true);
            reinforcementMenu.GetComponent<ReinforcementMenuScript>().reinforcemenetUnitList.SetActive(true);
            UnitInformation.instance.SetDefault();
            UnitInformation.instance.SetBuildTurretBuildQueueSettings(GameUnitsScanner.instance.battlestation.transform.
                Find("BuildTurret").GetComponent<BuildTurretScript>());
            MoveExitbutton();
            // The exit button is moved to the reinforcement layout before it is shown.
            exitBuildMenuButton.SetActive(true);
        } else if (reinforcementMenu.activeSelf && reinforcementMenu.GetComponent<ReinforcementMenuScript>().
            reinforcemenetUnitList.activeSelf) {
            // Closes only when the menu is open with its unit list showing. If the menu is open on
            // a different list, neither branch runs and the calls below switch it back to the
            // reinforcement lists.
            reinforcementMenu.SetActive(false);
            exitBuildMenuButton.SetActive(false);
            pauseScript.UnPauseAndReturnToPrevious();
        }

        //get the build pool for reinforcement menu
        reinforcementMenu.GetComponent<ReinforcementMenuScript>().SetListsForReinforcementUnitBuilding();

        //close the trash design button
        reinforcementMenu.GetComponent<ReinforcementMenuScript>().trashDesignButton.SetActive(false);

        // Every press reloads the build pool, hides the trash button and sets the reinforcement
        // colour, whether the menu opened or closed.
        reinforcementMenu.GetComponent<ReinforcementMenuScript>().SetMenuColor(reinforcementMenu.GetComponent<ReinforcementMenuScript>().reinforcementsMenuColor);
        // UnitInformation is reset again once the lists are rebuilt, but only while the menu is
        // open.
        if (reinforcementMenu.activeSelf) {
            UnitInformation.instance.SetDefault();
        }

        //Iterate the tutorial if this function is called during the tutorial
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
            // In tutorial levels every press moves the tutorial on by one step.
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
        SetDarkeningPanel();
    }

	//See comments above (function very similar to reinforcement menu)
    public void OnClickResearchButton() {
        // Same pattern as the reinforcement toggle, for the research menu. It does nothing while
        // the spawn position chooser is showing.
        if (chooseUnitSpawnPosition.activeSelf) {
            return;
        }
        pauseScript.GuaranteedPause();
        battlestationBuildMenu.SetActive(false);
        battlestationBuildMenu2.SetActive(false);
        menuSelectionHolder.SetActive(false);
        buildSubMenu1.SetActive(false);
        turretParametersMenu.SetActive(false);
        turretUpgradesMenu.SetActive(false);
        reinforcementMenu.SetActive(false);
        upgradeMenuTabHolder.SetActive(false);

        // Opening puts the current research object in focus and places the exit button for the
        // research layout.
        if (!researchMenuItems.activeSelf) {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.ResearchMenu);
            researchMenuItems.SetActive(true);
            ResearchMenuScript.instance.SetObjectInResearchInFocus();
            MoveExitbutton();
            exitBuildMenuButton.SetActive(true);
        } else {
            // Closing also ends any ability replacement in progress and hides its arrow indicators
            // before resuming play.
            AbilitiesController.instance.replaceAbilityON = false;
            ResearchMenuScript.instance.abilityBarArrowIndicators.SetActive(false);
            researchMenuItems.SetActive(false);
            exitBuildMenuButton.SetActive(false);
            pauseScript.UnPauseAndReturnToPrevious();
        }

        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && 
            TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage29) {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
        SetDarkeningPanel();
    }

    //Function closing all kind of shop and unit build/engineer menu.
    public void OnClickExitBuildMenuButton() {

        //Play the close menu sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        // Shared close for every build, shop, upgrade, reinforcement, research and help panel.
        // Several other handlers call it to leave menus.
        MoveSubMenuToOriginal();

        //If the slot is highlighted, de-highlight slot effectively closing the build menu
        if (selectedBuildSlot != null) {
            // The slot highlight is removed first, using the colour block that fits the slot's
            // tag.
            if (selectedBuildSlot.tag == "UIHangarSlot") {
                DeHighLightHangarSlot();
            } else {
                DeHighLightBuildSlot();
            }
        }
        if (selectedUpgradeSlot != null) {
            // Only the button colours are reset here. selectedUpgradeSlot keeps its value until a
            // later reset.
            selectedUpgradeSlot.GetComponent<Button>().colors = upgradeSlotColorBlock;
        }
        // Hides all pips so a stale item is not shown the next time a menu opens.
        ResetUpgradeSlots();
        upgradeButton.SetActive(false);

        //Disable all other menus

        battlestationBuildMenu.SetActive(false);
        battlestationBuildMenu2.SetActive(false);
        menuSelectionHolder.SetActive(false);
        exitBuildMenuButton.SetActive(false);
        buildSubMenu1.SetActive(false);
        turretParametersMenu.SetActive(false);
        turretUpgradesMenu.SetActive(false);
        unitBuildMenu.SetActive(false);
        // Leaves unit mode, so the next purchase goes to the battlestation unless a unit menu
        // opens again.
        shoppingForUnit = false;
        hangarItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        reinforcementMenu.SetActive(false);
        turretSpecsMenu.SetActive(false);
        pdTurretSpecsMenu.SetActive(false);
        researchMenuItems.SetActive(false);
        upgradeMenuTabHolder.SetActive(false);
        toolTipHelpBoxes.SetActive(false);
        toolTipHelpBoxes2.SetActive(false);
        helpMenu.SetActive(false);
        sellConfirmationWindow.SetActive(false);

        //Reset the browsed items menu to the turret items
        currentlyBrowsingItemsMenu = turretItemsMenu;

        //If the engineer reveal unit button is not active, stop the pause function
        if (!engineerButtonsRevealed) {
            // While the engineering buttons are revealed, the game stays paused for them.
            // repairButtonsRevealed is not checked here.
            pauseScript.UnPauseAndReturnToPrevious();
        }

        //Iterate the tutorial stage if this function is called during the tutorial
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && 
              TutorialController.instance.tutorialStage != TutorialController.TutorialStage.Stage17) {
            // In tutorial levels, closing moves the tutorial on through OnClickOk, except at step
            // 17.
            TutorialController.instance.OnClickOk();
        }
        SetDarkeningPanel();
    }

    /// <summary>
    /// Returns true when any build, reinforcement, research, upgrade or help panel is open. The
    /// list differs from SetDarkeningPanel's: tooltip boxes and the help menu count here, while the
    /// crew screen, options and notifications do not.
    /// </summary>
    public bool CheckForMenuOpen() {
        bool isMenuOpen = false;
        if (battlestationBuildMenu.activeSelf) {
            isMenuOpen = true;
        } else if (battlestationBuildMenu2.activeSelf) {
            isMenuOpen = true;
        } else if (unitBuildMenu.activeSelf) {
            isMenuOpen = true;
        } else if (reinforcementMenu.activeSelf) {
            isMenuOpen = true;
        } else if (researchMenuItems.activeSelf) {
            isMenuOpen = true;
        } else if (upgradeMenuTabHolder.activeSelf) {
            isMenuOpen = true;
        } else if (toolTipHelpBoxes.activeSelf) {
            isMenuOpen = true;
        } else if (toolTipHelpBoxes2.activeSelf) {
            isMenuOpen = true;
        } else if (helpMenu.activeSelf) {
            isMenuOpen = true;
        }
        return isMenuOpen;
    }

    //Switch to turret menu in a submenu
    public void OnClickTurretSelectionButton() {
        // Switches the open shop list to turrets and remembers it as the list being browsed.
        hangarItemsMenu.SetActive(false);
        turretItemsMenu.SetActive(true);
        currentlyBrowsingItemsMenu = turretItemsMenu;
    }

    //Switch to hangar menu in a submenu
    public void OnClickHangarSelectionButton() {
        // Switches the open shop list to hangars and remembers it as the list being browsed.
        turretItemsMenu.SetActive(false);
        hangarItemsMenu.SetActive(true);
        currentlyBrowsingItemsMenu = hangarItemsMenu;
    }

    //Navigating build-menu
    public void OnClickTurretSlot(Button button) {

        //Play the button sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // Handler for a battlestation turret or hangar slot. It highlights the slot and opens
        // either the shop or the placed item's information, depending on whether the matching
        // battlestation child slot is filled.
        battlestationBuildMenu.SetActive(true);
        buildSubMenu1.SetActive(true);

        //DeHighlight the previous selected slot, if any is highlighted
        if (selectedBuildSlot != null && selectedBuildSlot.tag == "UIHangarSlot") {
            // When no slot was selected yet, the else branch runs, and DeHighLightBuildSlot itself
            // does nothing on null.
            DeHighLightHangarSlot();
        } else {
            DeHighLightBuildSlot();
        }

        // The new slot is stored before highlighting, because the highlight methods colour
        // selectedBuildSlot.
        selectedBuildSlot = button.gameObject;

        //Check if The selected slot HangarSlot or TurretSlot, and adjust slot name accordingly
        if (selectedBuildSlot != null && selectedBuildSlot.tag == "UIHangarSlot") {
            // Hangar slots get the hangar colours and background tint. Every other tag is treated
            // as a turret slot.
            HighlightHangarSlot();
            buildSubMenu1BG.GetComponent<Image>().color = buildSubMenu1HangarItemsColor;
        } else {
            HighlightBuildSlot();
            buildSubMenu1BG.GetComponent<Image>().color = buildSubMenu1TurretItemsColor;
        }

        //Check if the selected battlestation slot is already occupied, if not open shop else open information
        if (button.name == "HangarSlot1") {
            // Each button name maps to a battlestation slot field and a child of the same number.
            // Example: HangarSlot2 selects hangar2 and checks the child Hangar2.
            battlestationController.selectedBattlestationSlot = battlestationController.hangar1;
            // A filled slot makes its first child the selected item and shows its details. An
            // empty one opens the hangar shop.
            if (battlestation.transform.Find("Hangar1").childCount > 0) {
                selectedItem = battlestation.transform.Find("Hangar1").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        if (button.name == "HangarSlot2") {
            battlestationController.selectedBattlestationSlot = battlestationController.hangar2;
            if (battlestation.transform.Find("Hangar2").childCount > 0) {
                selectedItem = battlestation.transform.Find("Hangar2").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        if (button.name == "HangarSlot3") {
            battlestationController.selectedBattlestationSlot = battlestationController.hangar3;
            if (battlestation.transform.Find("Hangar3").childCount > 0) {
                selectedItem = battlestation.transform.Find("Hangar3").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        if (button.name == "HangarSlot4") {
            battlestationController.selectedBattlestationSlot = battlestationController.hangar4;
            if (battlestation.transform.Find("Hangar4").childCount > 0) {
                selectedItem = battlestation.transform.Find("Hangar4").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        // ButtonSlotN selects turretSlotN and checks the child TurretSlotN. An empty slot opens
        // the turret shop through SwitchToShopMenu.
        if (button.name == "ButtonSlot1") {
            battlestationController.selectedBattlestationSlot = battlestationController.turretSlot1;
            if (battlestation.transform.Find("TurretSlot1").childCount > 0) {
                selectedItem = battlestation.transform.Find("TurretSlot1").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot2") {
            battlestationController.selectedBattlestationSlot = battlestationController.turretSlot2;
            if (battlestation.transform.Find("TurretSlot2").childCount > 0) {
                selectedItem = battlestation.transform.Find("TurretSlot2").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot3") {
            battlestationController.selectedBattlestationSlot = battlestationController.turretSlot3;
            if (battlestation.transform.Find("TurretSlot3").childCount > 0) {
                selectedItem = battlestation.transform.Find("TurretSlot3").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot4") {
            battlestationController.selectedBattlestationSlot = battlestationController.turretSlot4;
            if (battlestation.transform.Find("TurretSlot4").childCount > 0) {
                selectedItem = battlestation.transform.Find("TurretSlot4").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
    }

    //See above (very similar to the normal Turret slot, except for point defense turrets)
    public void OnClickPDTurretSlot(Button button) {

        //Play the button sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // Point defense version of the slot handler. The main slot panel is hidden, and the point
        // defense shop list is shown before the slot is checked.
        battlestationBuildMenu.SetActive(false);
        buildSubMenu1.SetActive(true);
        currentlyBrowsingItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(true);
        // The background tint marks the point defense view.
        buildSubMenu1BG.GetComponent<Image>().color = buildSubMenu1PDItemsColor;

        // The previous slot's highlight is removed using its own tag's colours before the new slot
        // is stored.
        if (selectedBuildSlot != null && selectedBuildSlot.tag == "UIHangarSlot") {
            DeHighLightHangarSlot();
        } else {
            DeHighLightBuildSlot();
        }
        selectedBuildSlot = button.gameObject;
        if (selectedBuildSlot != null) {
            // The button's UIPDSlot tag makes HighlightBuildSlot use the point defense colour
            // block.
            HighlightBuildSlot();
        }
        // PDButtonSlotN selects pointDefenseN and checks the child PointDefenseN. An empty slot
        // leaves the point defense list open, since SwitchToShopMenu does not replace it for PD
        // slots.
        if (button.name == "PDButtonSlot1") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense1;
            if (battlestation.transform.Find("PointDefense1").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense1").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDButtonSlot2") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense2;
            if (battlestation.transform.Find("PointDefense2").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense2").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDButtonSlot3") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense3;
            if (battlestation.transform.Find("PointDefense3").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense3").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDButtonSlot4") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense4;
            if (battlestation.transform.Find("PointDefense4").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense4").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDButtonSlot5") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense5;
            if (battlestation.transform.Find("PointDefense5").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense5").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDButtonSlot6") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense6;
            if (battlestation.transform.Find("PointDefense6").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense6").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDButtonSlot7") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense7;
            if (battlestation.transform.Find("PointDefense7").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense7").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDButtonSlot8") {
            battlestationController.selectedBattlestationSlot = battlestationController.pointDefense8;
            if (battlestation.transform.Find("PointDefense8").childCount > 0) {
                selectedItem = battlestation.transform.Find("PointDefense8").gameObject.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
    }

    /// <summary>
    /// Unit version of the turret slot handler. The button name picks an index into selectedUnit's
    /// ShipAI.turretSlots.
    /// </summary>
    public void OnClickUnitTurretSlot(Button button) {
        
        //Play the button sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // Hangar and point defense lists are closed and the turret tint is set before the slot is
        // checked.
        hangarItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        buildSubMenu1.SetActive(true);
        buildSubMenu1BG.GetComponent<Image>().color = buildSubMenu1TurretItemsColor;

        if (selectedBuildSlot != null && selectedBuildSlot.tag == "UIHangarSlot") {
            DeHighLightHangarSlot();
        } else {
            DeHighLightBuildSlot();
        }
        // Stored before highlighting so HighlightBuildSlot colours this button.
        selectedBuildSlot = button.gameObject;
        if (selectedBuildSlot != null) {
            HighlightBuildSlot();
        }

        // ButtonSlotN maps to turretSlots[N − 1], so ButtonSlot1 is index 0. The unit must have at
        // least N turret slots for button N.
        if (button.name == "ButtonSlot1") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[0];
            // A filled unit slot shows its first child's details. An empty one opens the turret
            // shop and records the slot for BuyItem.
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot2") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[1];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot3") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[2];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot4") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[3];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot5") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[4];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot6") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[5];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot7") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[6];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "ButtonSlot8") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().turretSlots[7];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
    }

    /// <summary>
    /// Unit version for point defense slots. PDSlot1 to PDSlot12 map to pdTurretSlots indices 0 to
    /// 11.
    /// </summary>
    public void OnClickUnitPDTurretSlot(Button button) {
        
        //Play the button sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // The list being browsed is hidden and the point defense list shown, whether or not the
        // slot turns out to be filled.
        hangarItemsMenu.SetActive(false);
        currentlyBrowsingItemsMenu.SetActive(false);
        buildSubMenu1.SetActive(true);
        PDturretItemsMenu.SetActive(true);
        buildSubMenu1BG.GetComponent<Image>().color = buildSubMenu1PDItemsColor;

        if (selectedBuildSlot != null && selectedBuildSlot.tag == "UIHangarSlot") {
            DeHighLightHangarSlot();
        } else {
            DeHighLightBuildSlot();
        }
        selectedBuildSlot = button.gameObject;
        if (selectedBuildSlot != null) {
            HighlightBuildSlot();
        }
        // PDSlotN uses pdTurretSlots[N − 1]. The unit must have at least N point defense slots.
        if (button.name == "PDSlot1") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[0];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot2") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[1];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot3") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[2];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot4") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[3];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot5") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[4];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot6") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[5];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot7") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[6];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot8") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[7];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot9") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[8];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot10") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[9];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot11") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[10];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
        if (button.name == "PDSlot12") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().pdTurretSlots[11];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToShopMenu();
            }
        }
    }

    /// <summary>
    /// Unit version for hangar slots. HangarSlot1 to HangarSlot5 map to hangarSlots indices 0 to 4.
    /// </summary>
    public void OnClickUnitHangarSlot(Button button) {
        
        //Play the button sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // Turret lists are closed and the hangar tint is set. An empty slot then opens the hangar
        // shop with its capacity label.
        turretItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        buildSubMenu1.SetActive(true);
        buildSubMenu1BG.GetComponent<Image>().color = buildSubMenu1HangarItemsColor;

        if (selectedBuildSlot != null && selectedBuildSlot.tag == "UIHangarSlot") {
            DeHighLightHangarSlot();
        } else {
            DeHighLightBuildSlot();
        }
        selectedBuildSlot = button.gameObject;
        if (selectedBuildSlot != null) {
            HighlightHangarSlot();
        }
        // HangarSlotN uses hangarSlots[N − 1]. The unit must have at least N hangar slots.
        if (button.name == "HangarSlot1") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().hangarSlots[0];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        if (button.name == "HangarSlot2") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().hangarSlots[1];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        if (button.name == "HangarSlot3") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().hangarSlots[2];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        if (button.name == "HangarSlot4") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().hangarSlots[3];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
        if (button.name == "HangarSlot5") {
            selectedUnitSlot = selectedUnit.GetComponent<ShipAI>().hangarSlots[4];
            if (selectedUnitSlot.transform.childCount > 0) {
                selectedItem = selectedUnitSlot.transform.GetChild(0).gameObject;
                SwitchToInformationMenu();
            } else {
                SwitchToHangarShopMenu();
            }
        }
    }

    //Buy the items you wish to buy
    void BuyItem(Button itemButton, SubMenuItem item) {
        // The prefab to place comes from the shop entry. Its price is read from whichever item
        // component matches the entry's kind.
        GameObject itemGo = item.turret;
        int cost = 0;

        //Poor man's interface. Get the cost depending on turret hangar or modifier
        if (item.menuItem == SubMenuItem.MenuItem.Turret) {
            cost = itemGo.GetComponent<Turret>().cost;
        } else if (item.menuItem == SubMenuItem.MenuItem.Hangar) {
            // Hangars also check capacity. Example: with maxHangars 6, four placed hangars and two
            // queued in builds, 6 ≥ 6 refuses the purchase and shows the full-capacity message.
            cost = itemGo.GetComponent<playerHangar>().cost;
            if (CalculateTotalHangars() >= GameController.instance.localPlayerData.maxHangars) {
                hangarCapacityUsedText.gameObject.SetActive(false);
                maxHangarCapacityReachedText.gameObject.SetActive(true);
                // This early return also skips the capacity text refresh and the resource update
                // at the end.
                return;
            }
        } else if (item.menuItem == SubMenuItem.MenuItem.Modifier) {
            cost = itemGo.GetComponent<ModifierItem>().cost;
        } else {
            print("Error in UIVisibilityManager BuyItem. No such item");
        }

        //Buying section. Placed under the appropriate slots
        //No double placement function to ease to maintenance
        if (!shoppingForUnit) {
            // Battlestation mode: the purchase needs enough cash and a UI slot with no icon yet.
            // Otherwise the error sound plays and nothing changes.
            if (gameController.localPlayerData.currentCash >= cost && selectedBuildSlot.transform.childCount < 1) {
                // Cash is taken before placing. placeTurret fills the battlestation slot that the
                // slot handler chose.
                gameController.localPlayerData.currentCash -= cost;
                battlestationController.placeTurret(battlestationController.selectedBattlestationSlot, itemGo);
                // A copy of the entry's icon goes into the UI slot, and its child count then marks
                // the slot as filled for later buys and sells.
                GameObject itemIcon = GameObject.Instantiate(itemButton.transform.parent.gameObject.GetComponent<SubMenuItem>().turretIcon);
                itemIcon.transform.SetParent(selectedBuildSlot.transform, false);
                // The battlestation icon is registered with the save events so it can be restored
                // on load.
                itemIcon.GetComponent<IconPlacementSave>().AddToSaveEvents();
                
                // Pips and parameters from the browsed entry are cleared after a successful
                // purchase.
                ResetUpgradeSlots();
                itemParameters.SetActive(false);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.Buy);
            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        } else {
            // Unit mode checks the real unit slot for a child instead of the UI slot, then places
            // the item with placeItem.
            if (gameController.localPlayerData.currentCash >= cost && selectedUnitSlot.transform.childCount < 1) {
                gameController.localPlayerData.currentCash -= cost;
                placeItem(selectedUnitSlot.transform, itemGo);
                GameObject item2 = GameObject.Instantiate(itemButton.transform.parent.gameObject.GetComponent<SubMenuItem>().turretIcon);
                // The icon goes into the UI slot, and in this branch it is not registered with the
                // save events.
                item2.transform.SetParent(selectedBuildSlot.transform, false);
                ResetUpgradeSlots();
                itemParameters.SetActive(false);
                // The unit's value and sell price include the new part right away.
                RefreshUnitValueInformation();
                SoundManager.instance.PlaySound(SoundManager.SoundClip.Buy);
            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }
        // The capacity label and resource text are refreshed after any non-hangar-capacity
        // outcome, successful or not.
        SetHangarCapacityUsedUI();
        GameController.instance.ImmediateResourceTextUpdate();
    }


	//Show upgrade menu.
    public void OnClickUpgradeMenuButton() {

        //Move the unit build menu to fit inside the slots.
        MoveSubMenuToFitUpgradeMenu();

        // Toggles the upgrade menu. The sub menu has already moved to the upgrade layout above,
        // and the game pauses before panels change.
        pauseScript.GuaranteedPause();

        //Disable all other functions.
        battlestationBuildMenu.SetActive(false);
        // Closes every other menu, shop list and spec panel so only the upgrade view can show.
        battlestationBuildMenu2.SetActive(false);
        menuSelectionHolder.SetActive(false);
        reinforcementMenu.SetActive(false);
        researchMenuItems.SetActive(false);
        hangarItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        unitBuildMenu.SetActive(false);
        turretParametersMenu.SetActive(false);
        turretUpgradesMenu.SetActive(false);
        turretSpecsMenu.SetActive(false);
        pdTurretSpecsMenu.SetActive(false);
        hangarSpecsMenu.SetActive(false);
        // Opening shows the turret list with the parameter, pip and upgrade button panels. Closing
        // hides them and resumes play.
        if (!upgradeMenuTabHolder.activeSelf) {
            
            //Play the upgrade menu sound
            SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeMenu);
            exitBuildMenuButton.SetActive(true);
            upgradeMenuTabHolder.SetActive(true);
            buildSubMenu1.SetActive(true);
            turretItemsMenu.SetActive(true);
            turretParametersMenu.SetActive(true);
            turretUpgradesMenu.SetActive(true);
            upgradeButton.SetActive(true);
        } else {
            exitBuildMenuButton.SetActive(false);
            upgradeMenuTabHolder.SetActive(false);
            buildSubMenu1.SetActive(false);
            turretItemsMenu.SetActive(false);
            turretParametersMenu.SetActive(false);
            turretUpgradesMenu.SetActive(false);
            upgradeButton.SetActive(false);
            pauseScript.UnPauseAndReturnToPrevious();
        }
        // The upgrade tint is applied on both open and close.
        buildSubMenu1BG.GetComponent<Image>().color = buildSubMenu1UpgradeMenuColor;
        // With the sub menu open the button goes to the build layout position. When everything is
        // closed no case matches and it stays where it was.
        MoveExitbutton();

        // Tutorial step 24 waits for this toggle.
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && 
            TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage24) {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
        SetDarkeningPanel();
    }

    public void OnClickHangarMenuTabButton() {
        
        //Play the general menu open sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        // Switching tabs drops the chosen upgrade slot and hides the parameters, then shows the
        // hangar list with its capacity text.
        ResetUpgradeSlotAndParameters();
        turretItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        hangarItemsMenu.SetActive(true);
        SetHangarCapacityUsedUI();
    }

    /// <summary>
    /// Switches the upgrade view to the turret list after clearing the upgrade selection.
    /// </summary>
    public void OnClicTurretMenuTabButton() {

        //Play the general menu open sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        ResetUpgradeSlotAndParameters();
        hangarItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        turretItemsMenu.SetActive(true);
    }

    /// <summary>
    /// Switches the upgrade view to the point defense list after clearing the upgrade selection.
    /// </summary>
    public void OnClickPDTurretMenuTabButton() {

        //Play the general menu open sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        ResetUpgradeSlotAndParameters();
        turretItemsMenu.SetActive(false);
        hangarItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(true);
    }

    public void OnClickShowOptionsButton() {

        //Play the general menu open sound
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        // Toggles the in-game options, re-enables their save button on each open, and pauses while
        // they are showing.
        if (!inGameOptionsMenu.activeSelf) {
            inGameOptionsMenu.SetActive(true);
            InGameOptionsScript.instance.saveButton.interactable = true;
            PauseScript.instance.GuaranteedPause();
        } else {
            inGameOptionsMenu.SetActive(false);
            PauseScript.instance.UnPauseAndReturnToPrevious();
        }
        SetDarkeningPanel();
    }

    public void OnClickToolTipBoxesButton() {
        // Toggles the tooltip help boxes. The second set appears only when the mobile button row
        // is visible, and closing hides both sets.
        if (!toolTipHelpBoxes.activeSelf) {
            toolTipHelpBoxes.SetActive(true);
            if (alternativeButtonsHolder.activeSelf) {
                toolTipHelpBoxes2.SetActive(true);
            }
            PauseScript.instance.GuaranteedPause();

            //Play the general menu open sound
            SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        } else {
            toolTipHelpBoxes.SetActive(false);
            toolTipHelpBoxes2.SetActive(false);
            PauseScript.instance.UnPauseAndReturnToPrevious();

            //Play the close menu sound
            SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        }
    }

    /// <summary>
    /// Accepting the research-completed notice opens the research menu. OnClickResearchButton
    /// toggles, so it opens the menu only if it is not already showing.
    /// </summary>
    public void OnClickResearchCompletedWindowOK() {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.ResearchMenu);
        researchCompletedWindow.SetActive(false);
        OnClickResearchButton();
        SetDarkeningPanel();
    }

    /// <summary>
    /// Dismisses the notice and resumes play.
    /// </summary>
    public void OnClickResearchCompletedWindowNo() {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        researchCompletedWindow.SetActive(false);
        PauseScript.instance.UnPauseAndReturnToPrevious();
        SetDarkeningPanel();
    }

    /// <summary>
    /// Hands off to the notification panel, then updates the dim overlay in case it opened.
    /// </summary>
    public void OnClickNotificationInformationButton() {
        notificationInformation.GetComponent<NotificationInformation>().ActivateNotification();
        SetDarkeningPanel();
    }

    //Select all visible units button
    public void OnClickSelectAllUnitsButton() {
        // Toggles selection of every visible player ship. Turning it on adds on-screen mobile
        // ships, and turning it off removes every player ship from the selection.
        selectAllUnitsButtonIsToggled = !selectAllUnitsButtonIsToggled;
        if (selectAllUnitsButtonIsToggled) {
            // Passing false shows the deselect colours, since the next press will clear the
            // selection.
            SetSelectAllUnitsButtonColorTheme(false);
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) {
                // Stations and ships under construction or teleporting are never added.
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().unitType == ShipAI.UnitType.Station) {
                    continue;
                }
                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().underConstructionOrTeleporting) {
                    continue;
                }
                // A ship counts as on screen when it is in front of the camera (z > 0) and
                // strictly inside the viewport square. Example: viewport (0.5, 1.2) is above the
                // screen and skipped.
                Vector3 screenPoint = Camera.main.WorldToViewportPoint(GameUnitsScanner.instance.playerShipsList[i].transform.position);
                bool onScreen = screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
                if (!onScreen) {
                    continue;
                }
                // Ships already selected are not added again, so the list keeps no duplicates and
                // their markers stay on.
                if (!InputController.instance.selectedPlayerUnitsList.Contains(GameUnitsScanner.instance.playerShipsList[i])) {
                    InputController.instance.selectedPlayerUnitsList.Add(GameUnitsScanner.instance.playerShipsList[i]);
                    GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitSelected").gameObject.SetActive(true);
                }
            }
            // When an enemy is targeted, the focus check runs again for the new selection.
            if (InputController.instance.selectedEnemyUnit != null) {
                FocusController.instance.CheckUnitFocusedTargetWithTurret();
            }
        } else {
            SetSelectAllUnitsButtonColorTheme(true);
            // Removes every player ship, including ships that were off screen or selected by other
            // means. Removing a ship not in the list has no effect.
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) {
                InputController.instance.selectedPlayerUnitsList.Remove(GameUnitsScanner.instance.playerShipsList[i]);
                GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
            }
            if (InputController.instance.selectedEnemyUnit != null) {
                FocusController.instance.CheckUnitFocusedTargetWithTurret();
            }
        }
    }

    /// <summary>
    /// true shows the select colours, for when the next press selects. false shows the deselect
    /// colours.
    /// </summary>
    public void SetSelectAllUnitsButtonColorTheme(bool freeToSelectAll) {
        if (freeToSelectAll) {
            selectAllUnitsButton.GetComponent<Image>().color = selectAllUnitsButtonSelect;
            selectAllUnitsButton.transform.Find("Icon").GetComponent<Image>().color = selectAllUnitsButtonIconSelect;
        } else {
            selectAllUnitsButton.GetComponent<Image>().color = selectAllUnitsButtonDeSelect;
            selectAllUnitsButton.transform.Find("Icon").GetComponent<Image>().color = selectAllUnitsButtonIconDeselect;
        }
    }

    /// <summary>
    /// Adds a hangar item to the focus menu, placing its icon in the holder child whose index
    /// equals the current hangar count.
    /// </summary>
    public void PlaceHangarFocusIcon(GameObject go) {
        // At most 18 hangars get focus icons. Past that the hangar is not added to
        // focusHangarsList either.
        if (focusMenu.GetComponent<FocusController>().focusHangarsList.Count >= 18) {
            return;
        }
        // Only objects with a Hangar component get an icon. placeItem calls this for every placed
        // item, so turrets pass through unchanged.
        if (go.GetComponent<Hangar>() != null) {
            GameObject iconClone = GameObject.Instantiate(go.GetComponent<Hangar>().itemIcon);
            // Example: with three hangars listed, the icon goes under holder child 3, the fourth
            // slot, which is then shown.
            iconClone.transform.SetParent(focusMenu.GetComponent<FocusController>().focusItemsHolder.transform.GetChild(focusMenu.GetComponent<FocusController>().focusHangarsList.Count), false);
            focusMenu.GetComponent<FocusController>().focusItemsHolder.transform.GetChild(focusMenu.GetComponent<FocusController>().focusHangarsList.Count).gameObject.SetActive(true);
            // An icon taller than its holder minus 5 units is scaled to 0.8 so it fits.
            if (iconClone.GetComponent<RectTransform>().rect.height + 5f > focusMenu.GetComponent<FocusController>().focusItemsHolder.transform.GetChild(focusMenu.GetComponent<FocusController>().focusHangarsList.Count).GetComponent<RectTransform>().rect.height) {
                iconClone.transform.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);
            }
            // Added only after the icon is placed, because the list count is the index of the slot
            // just used.
            focusMenu.GetComponent<FocusController>().focusHangarsList.Add(go);
        }
    }

    /// <summary>
    /// Toggles the help menu and pauses while it is open.
    /// </summary>
    public void OnClickOpenHelpMenu() {
        if (!helpMenu.activeSelf) {
            helpMenu.SetActive(true);
            pauseScript.GuaranteedPause();
        } else {
            helpMenu.SetActive(false);
            pauseScript.UnPauseAndReturnToPrevious();
        }
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
    }

    /// <summary>
    /// Each help topic closes the others, shows its own window and keeps the game paused.
    /// </summary>
    public void OnClickTargetingHelpButton() {
        ResetHelpWindows();
        targetingHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickUpgradingHelp() {
        ResetHelpWindows();
        upgradingHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickResearchHelp() {
        ResetHelpWindows();
        researchHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickBuildingHelp() {
        ResetHelpWindows();
        buildingHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickBuildingUnitHelp() {
        ResetHelpWindows();
        buildingUnitsHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickButtonsExplained() {

        // Leaves the help menu and opens the tooltip boxes through their toggle. If they are
        // already showing, the toggle closes them instead.
        ResetHelpWindows();
        helpMenu.SetActive(false);
        OnClickToolTipBoxesButton();
        pauseScript.GuaranteedPause();

    }

    public void OnClickResourcesExplained() {
        ResetHelpWindows();
        resourcesHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickTeleportExplained() {
        ResetHelpWindows();
        teleportHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickBoardingExplained() {
        ResetHelpWindows();
        boardingHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickHealthbarsExplained() {
        ResetHelpWindows();
        healthbarHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    public void OnClickSpecialUnitsExplained() {
        ResetHelpWindows();
        specialUnitsHelpWindow.SetActive(true);
        pauseScript.GuaranteedPause();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

    }

    /// <summary>
    /// Closes every help window and the menu, then resumes play.
    /// </summary>
    public void OnClickExitHelpMenu() {
        ResetHelpWindows();
        helpMenu.SetActive(false);
        pauseScript.UnPauseAndReturnToPrevious();
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);

    }

    /// <summary>
    /// Uses the same toggle, so this closes the tooltip boxes when they are open.
    /// </summary>
    public void OnClickExitButtonsExplained() {
        OnClickToolTipBoxesButton();
    }

    //Close all help windows code
    private void ResetHelpWindows() {
        // Hides every help topic window, so at most one shows after a topic handler runs.
        targetingHelpWindow.SetActive(false);
        upgradingHelpWindow.SetActive(false);
        researchHelpWindow.SetActive(false);
        buildingHelpWindow.SetActive(false);
        buildingUnitsHelpWindow.SetActive(false);
        resourcesHelpWindow.SetActive(false);
        teleportHelpWindow.SetActive(false);
        boardingHelpWindow.SetActive(false);
        healthbarHelpWindow.SetActive(false);
        specialUnitsHelpWindow.SetActive(false);
    }

    /// <summary>
    /// Opens the shop for the selected empty slot. Hangar and turret tags switch the browsed list,
    /// and point defense slots keep the list their handler already opened.
    /// </summary>
    private void SwitchToShopMenu() {

        //Allows building in unit build menu
        saveUnitDesignButton.interactable = true;

        // The list being browsed is reassigned before it is shown below, so the right shop
        // appears.
        if (selectedBuildSlot.tag == "UIHangarSlot") {
            currentlyBrowsingItemsMenu = hangarItemsMenu;
            turretItemsMenu.SetActive(false);
        } else if (selectedBuildSlot.tag == "UITurretSlot"){
            currentlyBrowsingItemsMenu = turretItemsMenu;
            hangarItemsMenu.SetActive(false);
        }
        // Point defense slots are left out because their handlers show PDturretItemsMenu directly.
        if (selectedBuildSlot.tag != "UIPDSlot") {
            currentlyBrowsingItemsMenu.SetActive(true);
        }
        // Spec panels, pips, parameters and capacity labels are cleared, since no item is placed
        // in this slot.
        turretSpecsMenu.SetActive(false);
        pdTurretSpecsMenu.SetActive(false);
        hangarSpecsMenu.SetActive(false);
        ResetUpgradeSlots();
        itemParameters.SetActive(false);
        selectedItemParText.GetComponent<Localize>().Term = "Empty";
        hangarCapacityUsedText.gameObject.SetActive(false);
        maxHangarCapacityReachedText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the hangar shop. The previous list is hidden before it is replaced, so it does not
    /// stay visible behind the hangar list.
    /// </summary>
    private void SwitchToHangarShopMenu() {
        //Allows building in unit build menu
        saveUnitDesignButton.interactable = true;

        currentlyBrowsingItemsMenu.SetActive(false);
        currentlyBrowsingItemsMenu = hangarItemsMenu;
        hangarItemsMenu.SetActive(true);
        turretSpecsMenu.SetActive(false);
        pdTurretSpecsMenu.SetActive(false);
        hangarSpecsMenu.SetActive(false);
        ResetUpgradeSlots();
        itemParameters.SetActive(false);
        selectedItemParText.GetComponent<Localize>().Term = "Empty";
        // The capacity label is shown with the current count, for example "4/6".
        hangarCapacityUsedText.gameObject.SetActive(true);
        maxHangarCapacityReachedText.gameObject.SetActive(false);
        hangarCapacityUsedNumber.text = CalculateTotalHangars() + "/" + GameController.instance.localPlayerData.maxHangars;
    }

    /// <summary>
    /// Rewrites the capacity number without changing which label is visible.
    /// </summary>
    private void SetHangarCapacityUsedUI() {
        hangarCapacityUsedNumber.text = CalculateTotalHangars() + "/" + GameController.instance.localPlayerData.maxHangars;
    }

    /// <summary>
    /// Shows the details of selectedItem, a placed item. Callers set it first. The item's tag picks
    /// the hangar, point defense or turret spec panel, and modifiers get no panel.
    /// </summary>
    private void SwitchToInformationMenu() {
        //Allows building in unit build menu
        saveUnitDesignButton.interactable = true;

        // If an upgrade stat is still selected, its preview is redrawn.
        if (selectedUpgradeSlot != null) {
            ShowImprovementSlider(selectedUpgradeSlot.GetComponent<Button>());
        }

        // Both shop lists are hidden because the slot is filled.
        currentlyBrowsingItemsMenu.SetActive(false);
        PDturretItemsMenu.SetActive(false);
        // Hangars, point defense turrets and other turrets all show stats, pips, sell value and
        // their targeting toggles, each in their own spec panel.
        if (selectedItem.tag == "HangarItem") {
            
            upgradeItems.SetActive(true);
            itemParameters.SetActive(true);
            ShowBuiltTurretInformation();
            turretSpecsMenu.SetActive(false);
            pdTurretSpecsMenu.SetActive(false);
            hangarSpecsMenu.SetActive(true);
            GetAndShowTargetModeToggles();
        } else if (selectedItem.tag == "ModifierItem") {
            // Modifiers hide every spec, parameter and upgrade panel, since they have no stats to
            // show.
            turretSpecsMenu.SetActive(false);
            pdTurretSpecsMenu.SetActive(false);
            hangarSpecsMenu.SetActive(false);
            itemParameters.SetActive(false);
            upgradeItems.SetActive(false);
        } else if (selectedItem.tag == "PointDefenseTurret") {
            upgradeItems.SetActive(true);
            itemParameters.SetActive(true);
            ShowBuiltTurretInformation();
            hangarSpecsMenu.SetActive(false);
            turretSpecsMenu.SetActive(false);
            pdTurretSpecsMenu.SetActive(true);
            GetAndShowTargetModeToggles();
        } else {
            upgradeItems.SetActive(true);
            itemParameters.SetActive(true);
            ShowBuiltTurretInformation();
            hangarSpecsMenu.SetActive(false);
            pdTurretSpecsMenu.SetActive(false);
            turretSpecsMenu.SetActive(true);
            GetAndShowTargetModeToggles();
        }
    }

    //A series of three functions that is called on the same function which calculate the sider value for a particular slider
    private float CalculateSliderValue(GameObject go, TurretParameter turretParam) {
        // Turns one of a placed item's stats into a slider fraction by dividing it by the matching
        // global maximum.
        float sliderValue = 0;
        if (turretParam == TurretParameter.Range) {
            // Range is scaled by 100 first. Example: range 3.5 with globalRangeMax 500 gives 350 /
            // 500 = 0.7.
            sliderValue = go.GetComponent<UpgradableItem>().range * 100 / globalRangeMax;
        }
        if (turretParam == TurretParameter.HullDamage) {
            sliderValue = go.GetComponent<UpgradableItem>().hullDamage / globalHullMax;
        }
        if (turretParam == TurretParameter.ShieldDamage) {
            sliderValue = go.GetComponent<UpgradableItem>().shieldDamage / globalShieldMax;
        }
        if (turretParam == TurretParameter.RechargeTime) {
            sliderValue = go.GetComponent<UpgradableItem>().rechargeTime / globalRechargeMax;
        }
        if (turretParam == TurretParameter.Accuracy) {
            sliderValue = go.GetComponent<UpgradableItem>().accuracy / globalAccuracyMax;
        }
        if (turretParam == TurretParameter.Burst) {
            // Both sides are cast to float, so burst 3 with a maximum of 4 gives 0.75.
            sliderValue = (float)(go.GetComponent<UpgradableItem>().burstRate/(float)globalBurstMax);
        }
        if (turretParam == TurretParameter.Speed) {
            sliderValue = go.GetComponent<UpgradableItem>().projectileSpeed*100/globalSpeedMax;
        }
        return sliderValue;
    }

    /// <summary>
    /// Same fractions as above, computed from the shared GlobalTurretSettings of the item type
    /// instead of an instance.
    /// </summary>
    private float CalculateSliderValue(GlobalTurretSettings globalTurretSetting, TurretParameter turretParam) {
        float sliderValue = 0;
        if (turretParam == TurretParameter.Range) {
            sliderValue = globalTurretSetting.range * 100 / globalRangeMax;
        }
        if (turretParam == TurretParameter.HullDamage) {
            sliderValue = globalTurretSetting.hullDamage / globalHullMax;
        }
        if (turretParam == TurretParameter.ShieldDamage) {
            sliderValue = globalTurretSetting.shieldDamage / globalShieldMax;
        }
        if (turretParam == TurretParameter.RechargeTime) {
            sliderValue = globalTurretSetting.rechargeTime / globalRechargeMax;
        }
        if (turretParam == TurretParameter.Accuracy) {
            sliderValue = globalTurretSetting.accuracy / globalAccuracyMax;
        }
        if (turretParam == TurretParameter.Burst) {
            sliderValue = (float)(globalTurretSetting.burstRate / (float)globalBurstMax);
        }
        if (turretParam == TurretParameter.Speed) {
            sliderValue = globalTurretSetting.projectileSpeed * 100 / globalSpeedMax;
        }
        return sliderValue;
    }

    //A series of three functions calculating the value of the improvement slider for a particular turret. Called in UI visibility manager
    private float CalculateSliderImprovementValue(GameObject go, TurretParameter turretParam) {
        // Slider fraction after one more upgrade: the stat plus its per-upgrade increment, divided
        // by the global maximum.
        float sliderValue = 0;
        if (go != null) {
            if (turretParam == TurretParameter.Range) {
                sliderValue = (go.GetComponent<UpgradableItem>().range * 100 + go.GetComponent<UpgradableItem>().rangeUpgrIncr * 100) / globalRangeMax;
            }
            if (turretParam == TurretParameter.HullDamage) {
                sliderValue = (go.GetComponent<UpgradableItem>().hullDamage + go.GetComponent<UpgradableItem>().hullDamageUpgrIncr) / globalHullMax;
            }
            if (turretParam == TurretParameter.ShieldDamage) {
                sliderValue = (go.GetComponent<UpgradableItem>().shieldDamage + go.GetComponent<UpgradableItem>().shieldDamageUpgrIncr) / globalShieldMax;
            }
            if (turretParam == TurretParameter.RechargeTime) {
                // Recharge subtracts its increment, so an upgrade shortens it. Example: recharge 2
                // with increment 0.5 and maximum 4 gives 1.5 / 4 = 0.375.
                sliderValue = (go.GetComponent<UpgradableItem>().rechargeTime - go.GetComponent<UpgradableItem>().rechargeUpgrIncr) / globalRechargeMax;
            }
            if (turretParam == TurretParameter.Accuracy) {
                sliderValue = (go.GetComponent<UpgradableItem>().accuracy + go.GetComponent<UpgradableItem>().accuracyUpgrIncr) / globalAccuracyMax;
            }
            if (turretParam == TurretParameter.Burst) {
                sliderValue = (float)(go.GetComponent<UpgradableItem>().burstRate + go.GetComponent<UpgradableItem>().burstUpgrIncr) / (float)globalBurstMax;
            }
            if (turretParam == TurretParameter.Speed) {
                sliderValue = (go.GetComponent<UpgradableItem>().projectileSpeed * 100 + go.GetComponent<UpgradableItem>().speedUpgrIncr * 100) / globalSpeedMax;
            }
        } else {
            // A null item is logged and the fraction stays 0.
            print("GameObject is null CalculateSliderImprovementNumber");
        }
        return sliderValue;
    }

    /// <summary>
    /// Global-settings version of the after-upgrade fraction, with the same formulas and the same 0
    /// on null.
    /// </summary>
    private float CalculateSliderImprovementValue(GlobalTurretSettings globalTurretSetting, TurretParameter turretParam) {
        float sliderValue = 0;
        if (globalTurretSetting != null) {
            if (turretParam == TurretParameter.Range) {
                sliderValue = (globalTurretSetting.range * 100 + globalTurretSetting.rangeUpgrIncr * 100) / globalRangeMax;
            }
            if (turretParam == TurretParameter.HullDamage) {
                sliderValue = (globalTurretSetting.hullDamage + globalTurretSetting.hullDamageUpgrIncr) / globalHullMax;
            }
            if (turretParam == TurretParameter.ShieldDamage) {
                sliderValue = (globalTurretSetting.shieldDamage + globalTurretSetting.shieldDamageUpgrIncr) / globalShieldMax;
            }
            if (turretParam == TurretParameter.RechargeTime) {
                sliderValue = (globalTurretSetting.rechargeTime - globalTurretSetting.rechargeUpgrIncr) / globalRechargeMax;
            }
            if (turretParam == TurretParameter.Accuracy) {
                sliderValue = (globalTurretSetting.accuracy + globalTurretSetting.accuracyUpgrIncr) / globalAccuracyMax;
            }
            if (turretParam == TurretParameter.Burst) {
                sliderValue = (float)(globalTurretSetting.burstRate + globalTurretSetting.burstUpgrIncr) / (float)globalBurstMax;
            }
            if (turretParam == TurretParameter.Speed) {
                sliderValue = (globalTurretSetting.projectileSpeed * 100 + globalTurretSetting.speedUpgrIncr * 100) / globalSpeedMax;
            }
        } else {
            print("GameObject is null CalculateSliderImprovementNumber");
        }
        return sliderValue;
    }

    //A series of three functions calculating the value of the improvement slider for a particular turret. Called in UI visibility manager
    private float CalculateImprovementNumber(GameObject go, TurretParameter turretParam) {
        // Raw after-upgrade number for the slider label, not divided by the maximum. Range and
        // speed are shown ×100, so range 3.5 plus 0.5 reads 400.
        float sliderValue = 0;
        if (go != null) {
            if (turretParam == TurretParameter.Range) {
                sliderValue = go.GetComponent<UpgradableItem>().range * 100 + go.GetComponent<UpgradableItem>().rangeUpgrIncr * 100;
            }
            if (turretParam == TurretParameter.HullDamage) {
                sliderValue = go.GetComponent<UpgradableItem>().hullDamage + go.GetComponent<UpgradableItem>().hullDamageUpgrIncr;
            }
            if (turretParam == TurretParameter.ShieldDamage) {
                sliderValue = go.GetComponent<UpgradableItem>().shieldDamage + go.GetComponent<UpgradableItem>().shieldDamageUpgrIncr;
            }
            if (turretParam == TurretParameter.RechargeTime) {
                sliderValue = go.GetComponent<UpgradableItem>().rechargeTime - go.GetComponent<UpgradableItem>().rechargeUpgrIncr;
            }
            if (turretParam == TurretParameter.Accuracy) {
                sliderValue = go.GetComponent<UpgradableItem>().accuracy + go.GetComponent<UpgradableItem>().accuracyUpgrIncr;
            }
            if (turretParam == TurretParameter.Burst) {
                sliderValue = go.GetComponent<UpgradableItem>().burstRate + go.GetComponent<UpgradableItem>().burstUpgrIncr;
            }
            if (turretParam == TurretParameter.Speed) {
                sliderValue = go.GetComponent<UpgradableItem>().projectileSpeed * 100 + go.GetComponent<UpgradableItem>().speedUpgrIncr * 100;
            }
        } else {
            print("GameObject is null CalculateImprovementNumber");
        }
        return sliderValue;
    }

    /// <summary>
    /// Global-settings version of the after-upgrade label number.
    /// </summary>
    private float CalculateImprovementNumber(GlobalTurretSettings globalTurretSetting, TurretParameter turretParam) {
        float sliderValue = 0;
        if (globalTurretSetting != null) {
            if (turretParam == TurretParameter.Range) {
                sliderValue = globalTurretSetting.range * 100 + globalTurretSetting.rangeUpgrIncr * 100;
            }
            if (turretParam == TurretParameter.HullDamage) {
                sliderValue = globalTurretSetting.hullDamage + globalTurretSetting.hullDamageUpgrIncr;
            }
            if (turretParam == TurretParameter.ShieldDamage) {
                sliderValue = globalTurretSetting.shieldDamage + globalTurretSetting.shieldDamageUpgrIncr;
            }
            if (turretParam == TurretParameter.RechargeTime) {
                sliderValue = globalTurretSetting.rechargeTime - globalTurretSetting.rechargeUpgrIncr;
            }
            if (turretParam == TurretParameter.Accuracy) {
                sliderValue = globalTurretSetting.accuracy + globalTurretSetting.accuracyUpgrIncr;
            }
            if (turretParam == TurretParameter.Burst) {
                sliderValue = globalTurretSetting.burstRate + globalTurretSetting.burstUpgrIncr;
            }
            if (turretParam == TurretParameter.Speed) {
                sliderValue = globalTurretSetting.projectileSpeed * 100 + globalTurretSetting.speedUpgrIncr * 100;
            }
        } else {
            print("GameObject is null CalculateImprovementNumber");
        }
        return sliderValue;
    }

    //Function showing the improvement
    private void ShowImprovementSlider(Button button) {
        // Previews the next upgrade of the clicked stat for the selected item's type. When that
        // stat is fully upgraded no branch runs, and the cost text and selected slider keep their
        // previous values.
        GlobalTurretSettings globalTurretSetting = GlobalTurretUpgrades.instance.SearchOrCreateGlobalTurretSetting(selectedItem.GetComponent<UpgradableItem>(), 
            GameController.Faction.Player);
        // Only stats with upgrades left are previewed, for example 1 of 3 bought.
        if (button.name == "AccuracyUpgrSlot" && globalTurretSetting.timesAccuracyUpgraded < globalTurretSetting.accuracyUpgrades) {
            // Runs before selectedSlider changes, so it hides the previous preview and restores
            // the previous slider's number.
            InitializeSliderAndNumber(globalTurretSetting);
            selectedSlider = accuracySlider;
            // The cost shown is the type's cost for this stat.
            upgradeCostNumber.text = globalTurretSetting.accuracyUpgrCost.ToString();
            // The label shows the after-upgrade number to one decimal in the preview colour.
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().text = CalculateImprovementNumber(globalTurretSetting, TurretParameter.Accuracy).ToString("F1");
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            improvementSlider = accuracySlider.transform.Find("ImprovementSlider").gameObject;
            improvementSlider.SetActive(true);
            // The overlay bar shows the after-upgrade fraction on top of the current one.
            improvementSlider.GetComponent<Slider>().value = CalculateSliderImprovementValue(globalTurretSetting, TurretParameter.Accuracy);
        }
        if (button.name == "HullDamageUpgrSlot" && globalTurretSetting.timesHullDamageUpgraded < globalTurretSetting.hullDamageUpgrades) {
            InitializeSliderAndNumber(globalTurretSetting);
            selectedSlider = hullDamageSlider;
            upgradeCostNumber.text = globalTurretSetting.hullDamageUpgrCost.ToString();
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().text = CalculateImprovementNumber(globalTurretSetting, TurretParameter.HullDamage).ToString("F1");
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            improvementSlider = hullDamageSlider.transform.Find("ImprovementSlider").gameObject;
            improvementSlider.SetActive(true);
            improvementSlider.GetComponent<Slider>().value = CalculateSliderImprovementValue(globalTurretSetting, TurretParameter.HullDamage);
        }
        if (button.name == "ShieldDamageUpgrSlot" && globalTurretSetting.timesShieldDamageUpgraded < globalTurretSetting.shieldDamageUpgrades) {
            InitializeSliderAndNumber(globalTurretSetting);
            selectedSlider = shieldDamageSlider;
            upgradeCostNumber.text = globalTurretSetting.shieldDamageUpgrCost.ToString();
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().text = CalculateImprovementNumber(globalTurretSetting, TurretParameter.ShieldDamage).ToString("F1");
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            improvementSlider = shieldDamageSlider.transform.Find("ImprovementSlider").gameObject;
            improvementSlider.SetActive(true);
            improvementSlider.GetComponent<Slider>().value = CalculateSliderImprovementValue(globalTurretSetting, TurretParameter.ShieldDamage);
        }
        if (button.name == "RangeUpgrSlot" && globalTurretSetting.timesRangeUpgraded < globalTurretSetting.rangeUpgrades) {
            InitializeSliderAndNumber(globalTurretSetting);
            selectedSlider = rangeSlider;
            upgradeCostNumber.text = globalTurretSetting.rangeUpgrCost.ToString();
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().text = CalculateImprovementNumber(globalTurretSetting, TurretParameter.Range).ToString("F1");
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            improvementSlider = rangeSlider.transform.Find("ImprovementSlider").gameObject;
            improvementSlider.SetActive(true);
            improvementSlider.GetComponent<Slider>().value = CalculateSliderImprovementValue(globalTurretSetting, TurretParameter.Range);
        }
        // Recharge is drawn the other way round: the overlay keeps the current, longer fraction
        // and the main slider drops to the shorter after-upgrade fraction.
        if (button.name == "RechargeUpgrSlot" && globalTurretSetting.timesRechargeUpgraded < globalTurretSetting.rechargeUpgrades) {
            InitializeSliderAndNumber(globalTurretSetting);
            selectedSlider = rechargeSlider;
            upgradeCostNumber.text = globalTurretSetting.rechargeUpgrCost.ToString();
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().text = CalculateImprovementNumber(globalTurretSetting, TurretParameter.RechargeTime).ToString("F1");
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            improvementSlider = rechargeSlider.transform.Find("ImprovementSlider").gameObject;
            improvementSlider.SetActive(true);
            // Order matters: the overlay copies the main value before the main slider is lowered.
            // InitializeSliderAndNumber restores the main value for recharge.
            improvementSlider.GetComponent<Slider>().value = selectedSlider.GetComponent<Slider>().value;
            selectedSlider.GetComponent<Slider>().value = CalculateSliderImprovementValue(globalTurretSetting, TurretParameter.RechargeTime);
        }
        if (button.name == "BurstUpgrSlot" && globalTurretSetting.timesBurstUpgraded < globalTurretSetting.burstUpgrades) {
            InitializeSliderAndNumber(globalTurretSetting);
            selectedSlider = burstSlider;
            upgradeCostNumber.text = globalTurretSetting.burstUpgrCost.ToString();
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().text = CalculateImprovementNumber(globalTurretSetting, TurretParameter.Burst).ToString("F1");
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            improvementSlider = burstSlider.transform.Find("ImprovementSlider").gameObject;
            improvementSlider.SetActive(true);
            improvementSlider.GetComponent<Slider>().value = CalculateSliderImprovementValue(globalTurretSetting, TurretParameter.Burst);
        }
        if (button.name == "SpeedUpgrSlot" && globalTurretSetting.timesSpeedUpgraded < globalTurretSetting.speedUpgrades) {
            InitializeSliderAndNumber(globalTurretSetting);
            selectedSlider = speedSlider;
            upgradeCostNumber.text = globalTurretSetting.speedUpgrCost.ToString();
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().text = CalculateImprovementNumber(globalTurretSetting, TurretParameter.Speed).ToString("F1");
            selectedSlider.gameObject.transform.Find("SliderNumber").GetComponent<Text>().color = imprSliderNumColor;
            improvementSlider = speedSlider.transform.Find("ImprovementSlider").gameObject;
            improvementSlider.SetActive(true);
            improvementSlider.GetComponent<Slider>().value = CalculateSliderImprovementValue(globalTurretSetting, TurretParameter.Speed);
        }
    }

    //Upgrades section that upgrades the turrets.
    private void UpgradeTurret() {
        //Eliminate accidental null references
        if (selectedItem == null) { return;}

        // Raises the chosen stat of the selected item's type by one step, if upgrading is allowed,
        // levels remain and the player has enough upgrade points.
        GlobalTurretSettings globalTurretSetting = GlobalTurretUpgrades.instance.SearchOrCreateGlobalTurretSetting(selectedItem.GetComponent<UpgradableItem>(), 
            GameController.Faction.Player);

        // All three conditions must hold. canUpgrade limits this to items chosen from the shop
        // list.
        if (selectedUpgradeSlot.name == "AccuracyUpgrSlot" && canUpgrade && globalTurretSetting.timesAccuracyUpgraded < globalTurretSetting.accuracyUpgrades) {
            // Too few points plays the error sound and changes nothing.
            if (gameController.localPlayerData.currentUpgradePoints >= globalTurretSetting.accuracyUpgrCost) {
                // Example: 10 points with a cost of 4 leaves 6, and totalAmountUpgradePointsUsed
                // grows by 4. That total is later divided for the upgrade-point sell refund.
                gameController.localPlayerData.currentUpgradePoints -= globalTurretSetting.accuracyUpgrCost;
                globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.accuracyUpgrCost;
                // The stat gains its increment and the upgrade count goes up by one.
                globalTurretSetting.accuracy += globalTurretSetting.accuracyUpgrIncr;
                globalTurretSetting.timesAccuracyUpgraded++;
                // The count paints that many pips, for example two of three.
                SetUpgradeSlotColor(selectedUpgradeSlot, globalTurretSetting.timesAccuracyUpgraded);
                // The slider moves to the new stat, then InitializeSliderAndNumber hides the
                // preview and shows the new plain number.
                accuracySlider.value = CalculateSliderValue(globalTurretSetting, TurretParameter.Accuracy);
                InitializeSliderAndNumber(globalTurretSetting);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeItem);

            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }
        if (selectedUpgradeSlot.name == "HullDamageUpgrSlot" && canUpgrade && globalTurretSetting.timesHullDamageUpgraded < globalTurretSetting.hullDamageUpgrades) {
            if (gameController.localPlayerData.currentUpgradePoints >= globalTurretSetting.hullDamageUpgrCost) {
                gameController.localPlayerData.currentUpgradePoints -= globalTurretSetting.hullDamageUpgrCost;
                globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.hullDamageUpgrCost;
                globalTurretSetting.hullDamage += globalTurretSetting.hullDamageUpgrIncr;
                globalTurretSetting.timesHullDamageUpgraded++;
                SetUpgradeSlotColor(selectedUpgradeSlot, globalTurretSetting.timesHullDamageUpgraded);
                hullDamageSlider.value = CalculateSliderValue(globalTurretSetting, TurretParameter.HullDamage);
                InitializeSliderAndNumber(globalTurretSetting);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeItem);

            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }
        if (selectedUpgradeSlot.name == "ShieldDamageUpgrSlot" && canUpgrade && globalTurretSetting.timesShieldDamageUpgraded < globalTurretSetting.shieldDamageUpgrades) {
            if (gameController.localPlayerData.currentUpgradePoints >= globalTurretSetting.shieldDamageUpgrCost) {
                gameController.localPlayerData.currentUpgradePoints -= globalTurretSetting.shieldDamageUpgrCost;
                globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.shieldDamageUpgrCost;
                globalTurretSetting.shieldDamage += globalTurretSetting.shieldDamageUpgrIncr;
                globalTurretSetting.timesShieldDamageUpgraded++;
                SetUpgradeSlotColor(selectedUpgradeSlot, globalTurretSetting.timesShieldDamageUpgraded);
                shieldDamageSlider.value = CalculateSliderValue(globalTurretSetting, TurretParameter.ShieldDamage);
                InitializeSliderAndNumber(globalTurretSetting);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeItem);

            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }
        if (selectedUpgradeSlot.name == "RangeUpgrSlot" && canUpgrade && globalTurretSetting.timesRangeUpgraded < globalTurretSetting.rangeUpgrades) {
            if (gameController.localPlayerData.currentUpgradePoints >= globalTurretSetting.rangeUpgrCost) {
                gameController.localPlayerData.currentUpgradePoints -= globalTurretSetting.rangeUpgrCost;
                globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.rangeUpgrCost;

                globalTurretSetting.range += globalTurretSetting.rangeUpgrIncr;
                globalTurretSetting.timesRangeUpgraded++;
                SetUpgradeSlotColor(selectedUpgradeSlot, globalTurretSetting.timesRangeUpgraded);
                rangeSlider.value = CalculateSliderValue(globalTurretSetting, TurretParameter.Range);
                InitializeSliderAndNumber(globalTurretSetting);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeItem);
            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }
        if (selectedUpgradeSlot.name == "RechargeUpgrSlot" && canUpgrade && globalTurretSetting.timesRechargeUpgraded < globalTurretSetting.rechargeUpgrades) {
            if (gameController.localPlayerData.currentUpgradePoints >= globalTurretSetting.rechargeUpgrCost) {
                gameController.localPlayerData.currentUpgradePoints -= globalTurretSetting.rechargeUpgrCost;
                globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.rechargeUpgrCost;
                // Recharge time is lowered by its increment, the opposite direction from the other
                // stats.
                globalTurretSetting.rechargeTime -= globalTurretSetting.rechargeUpgrIncr;
                globalTurretSetting.timesRechargeUpgraded++;
                SetUpgradeSlotColor(selectedUpgradeSlot, globalTurretSetting.timesRechargeUpgraded);
                rechargeSlider.value = CalculateSliderValue(globalTurretSetting, TurretParameter.RechargeTime);
                InitializeSliderAndNumber(globalTurretSetting);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeItem);
            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }
        if (selectedUpgradeSlot.name == "BurstUpgrSlot" && canUpgrade && globalTurretSetting.timesBurstUpgraded < globalTurretSetting.burstUpgrades) {
            if (gameController.localPlayerData.currentUpgradePoints >= globalTurretSetting.burstUpgrCost) {
                gameController.localPlayerData.currentUpgradePoints -= globalTurretSetting.burstUpgrCost;
                globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.burstUpgrCost;
                globalTurretSetting.burstRate += globalTurretSetting.burstUpgrIncr;
                globalTurretSetting.timesBurstUpgraded++;
                SetUpgradeSlotColor(selectedUpgradeSlot, globalTurretSetting.timesBurstUpgraded);
                burstSlider.value = CalculateSliderValue(globalTurretSetting, TurretParameter.Burst);
                InitializeSliderAndNumber(globalTurretSetting);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeItem);

            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }
        if (selectedUpgradeSlot.name == "SpeedUpgrSlot" && canUpgrade && globalTurretSetting.timesSpeedUpgraded < globalTurretSetting.speedUpgrades) {
            if (gameController.localPlayerData.currentUpgradePoints >= globalTurretSetting.speedUpgrCost) {
                gameController.localPlayerData.currentUpgradePoints -= globalTurretSetting.speedUpgrCost;
                globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.speedUpgrCost;
                globalTurretSetting.projectileSpeed += globalTurretSetting.speedUpgrIncr;
                globalTurretSetting.timesSpeedUpgraded++;
                SetUpgradeSlotColor(selectedUpgradeSlot, globalTurretSetting.timesSpeedUpgraded);
                speedSlider.value = CalculateSliderValue(globalTurretSetting, TurretParameter.Speed);
                InitializeSliderAndNumber(globalTurretSetting);
                SoundManager.instance.PlaySound(SoundManager.SoundClip.UpgradeItem);

            } else {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }

        // Updates sell text only in information panels that are currently showing.
        GetAndShowSellValue();
        // Battlestation-type settings are neither saved to the global list nor loaded onto units.
        // Every other type is saved, then loaded onto player units of that type.
        if (globalTurretSetting.turretEnumName != UpgradableItem.TurretName.Battlestation) {
            GlobalTurretUpgrades.instance.SaveGlobalSettingsToList(globalTurretSetting, GameController.Faction.Player);
            GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllPlayerShipUnitsFromList(selectedItem.GetComponent<UpgradableItem>());
        }
        // Previews the next level right away. If that was the last level, the preview stays hidden
        // from the reset inside the branch.
        ShowImprovementSlider(selectedUpgradeSlot.GetComponent<Button>());
        // Refreshes the resource display so the spent points show at once.
        GameController.instance.ImmediateResourceTextUpdate();
    }

    /// <summary>
    /// Item-instance version of the reset: hides the preview overlay and writes the selected
    /// slider's plain value from selectedItem in the normal colour.
    /// </summary>
    private void InitializeSliderAndNumber() {
        if (improvementSlider != null) {
            improvementSlider.SetActive(false);
        }
        if (selectedSlider != null) {
            selectedSlider.transform.Find("SliderNumber").GetComponent<Text>().text = SetOriginalSliderNumber().ToString("F1");
            selectedSlider.transform.Find("SliderNumber").GetComponent<Text>().color = origSliderNumColor;
            // Recharge is the only stat whose main slider value the preview changes, so only it
            // needs its value restored.
            if (selectedSlider == rechargeSlider) {
                selectedSlider.GetComponent<Slider>().value = CalculateSliderValue(selectedItem, TurretParameter.RechargeTime);
            }
        }
    }

    /// <summary>
    /// Same reset using global settings, used by the shop and upgrade paths.
    /// </summary>
    private void InitializeSliderAndNumber(GlobalTurretSettings globalTurretSetting) {
        if (improvementSlider != null) {
            improvementSlider.SetActive(false);
        }
        if (selectedSlider != null) {
            selectedSlider.transform.Find("SliderNumber").GetComponent<Text>().text = SetOriginalSliderNumber(globalTurretSetting).ToString("F1");
            selectedSlider.transform.Find("SliderNumber").GetComponent<Text>().color = origSliderNumColor;
            if (selectedSlider == rechargeSlider) {
                selectedSlider.GetComponent<Slider>().value = CalculateSliderValue(globalTurretSetting, TurretParameter.RechargeTime);
            }
        }
    }

    //To determine the original slider number as a reset button in helper function and other function
    private float SetOriginalSliderNumber() {
        // Current raw value of whichever stat selectedSlider shows, taken from selectedItem. Range
        // and speed are ×100, and any other slider gives 0.
        float sliderNumber = 0;

        // A null item is logged and 0 is returned.
        if (selectedItem != null) {
            if (selectedSlider == accuracySlider) {
                sliderNumber = selectedItem.GetComponent<UpgradableItem>().accuracy;

            }
            if (selectedSlider == hullDamageSlider) {
                sliderNumber = selectedItem.GetComponent<UpgradableItem>().hullDamage;
            }
            if (selectedSlider == shieldDamageSlider) {
                sliderNumber = selectedItem.GetComponent<UpgradableItem>().shieldDamage;
            }
            if (selectedSlider == rechargeSlider) {
                sliderNumber = selectedItem.GetComponent<UpgradableItem>().rechargeTime;
            }
            if (selectedSlider == rangeSlider) {
                sliderNumber = selectedItem.GetComponent<UpgradableItem>().range * 100;
            }
            if (selectedSlider == burstSlider) {
                sliderNumber = selectedItem.GetComponent<UpgradableItem>().burstRate;
            }
            if (selectedSlider == speedSlider) {
                sliderNumber = selectedItem.GetComponent<UpgradableItem>().projectileSpeed * 100;
            }

        } else {
            print("selectedItem is null");
        }
        return sliderNumber;
    }

    /// <summary>
    /// Global-settings version of the current raw value.
    /// </summary>
    private float SetOriginalSliderNumber(GlobalTurretSettings globalTurretSetting) {
        float sliderNumber = 0;

        if (globalTurretSetting != null) {
            if (selectedSlider == accuracySlider) {
                sliderNumber = globalTurretSetting.accuracy;

            }
            if (selectedSlider == hullDamageSlider) {
                sliderNumber = globalTurretSetting.hullDamage;
            }
            if (selectedSlider == shieldDamageSlider) {
                sliderNumber = globalTurretSetting.shieldDamage;
            }
            if (selectedSlider == rechargeSlider) {
                sliderNumber = globalTurretSetting.rechargeTime;
            }
            if (selectedSlider == rangeSlider) {
                sliderNumber = globalTurretSetting.range * 100;
            }
            if (selectedSlider == burstSlider) {
                sliderNumber = globalTurretSetting.burstRate;
            }
            if (selectedSlider == speedSlider) {
                sliderNumber = globalTurretSetting.projectileSpeed * 100;
            }

        } else {
            print("selectedItem is null");
        }
        return sliderNumber;
    }

    //Set the current upgrade slot colors to highlight what we have done already
    private void SetUpgradeSlotColor(GameObject upgradeSlot, int timesUpgraded) {
        // Paints the first timesUpgraded pips of a stat button. 0 resets all three to the default
        // colour. 1 and 2 leave higher pips untouched, and values above 3 change nothing.
        if (timesUpgraded == 0) {
            upgradeSlot.transform.Find("UpgradeSlot1").GetComponent<Image>().color = upgradeSlotDefault;
            upgradeSlot.transform.Find("UpgradeSlot2").GetComponent<Image>().color = upgradeSlotDefault;
            upgradeSlot.transform.Find("UpgradeSlot3").GetComponent<Image>().color = upgradeSlotDefault;
        } else if (timesUpgraded == 1) {
            // Callers reset with 0 first when switching items, as ShowAvailableUpgradeSlots does,
            // so no pips from an earlier item stay coloured.
            upgradeSlot.transform.Find("UpgradeSlot1").GetComponent<Image>().color = upgradeSlotUpgraded;
        } else if (timesUpgraded == 2) {
            upgradeSlot.transform.Find("UpgradeSlot1").GetComponent<Image>().color = upgradeSlotUpgraded;
            upgradeSlot.transform.Find("UpgradeSlot2").GetComponent<Image>().color = upgradeSlotUpgraded;
        } else if (timesUpgraded == 3) {
            upgradeSlot.transform.Find("UpgradeSlot1").GetComponent<Image>().color = upgradeSlotUpgraded;
            upgradeSlot.transform.Find("UpgradeSlot2").GetComponent<Image>().color = upgradeSlotUpgraded;
            upgradeSlot.transform.Find("UpgradeSlot3").GetComponent<Image>().color = upgradeSlotUpgraded;
        }
    }

    /// <summary>
    /// Paints pips from the selected instance's own upgrade counts. ShowBuiltTurretInformation
    /// calls it after the global-settings pass, over the same pips.
    /// </summary>
    private void GetAndSetUpgradedSlots() {
        SetUpgradeSlotColor(accuracyUpgrSlot, selectedItem.GetComponent<UpgradableItem>().timesAccuracyUpgraded);
        SetUpgradeSlotColor(hullDamageUpgrSlot, selectedItem.GetComponent<UpgradableItem>().timesHullDamageUpgraded);
        SetUpgradeSlotColor(shieldDamageUpgrSlot, selectedItem.GetComponent<UpgradableItem>().timesShieldDamageUpgraded);
        SetUpgradeSlotColor(rangeUpgrSlot, selectedItem.GetComponent<UpgradableItem>().timesRangeUpgraded);
        SetUpgradeSlotColor(rechargeUpgrSlot, selectedItem.GetComponent<UpgradableItem>().timesRechargeUpgraded);
        SetUpgradeSlotColor(burstUpgrSlot, selectedItem.GetComponent<UpgradableItem>().timesBurstUpgraded);
        SetUpgradeSlotColor(speedUpgrSlot, selectedItem.GetComponent<UpgradableItem>().timesSpeedUpgraded);
    }

    /// <summary>
    /// Paints pips from the player's global settings that have the same type as the item.
    /// </summary>
    private void GetAndSetUpgradedSlotsFromGlobalSettings(GameObject upgradableItem) {
        UpgradableItem upgradableItemLocal = upgradableItem.GetComponent<UpgradableItem>();

        // Linear search by type name. With no match the pips keep their reset colours.
        for (int i = 0; i < GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList.Count; i++) {
            if (upgradableItemLocal.turretEnumName == GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].turretEnumName) {
                SetUpgradeSlotColor(accuracyUpgrSlot, GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].timesAccuracyUpgraded);
                SetUpgradeSlotColor(hullDamageUpgrSlot, GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].timesHullDamageUpgraded);
                SetUpgradeSlotColor(shieldDamageUpgrSlot, GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].timesShieldDamageUpgraded);
                SetUpgradeSlotColor(rangeUpgrSlot, GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].timesRangeUpgraded);
                SetUpgradeSlotColor(rechargeUpgrSlot, GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].timesRechargeUpgraded);
                SetUpgradeSlotColor(burstUpgrSlot, GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].timesBurstUpgraded);
                SetUpgradeSlotColor(speedUpgrSlot, GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i].timesSpeedUpgraded);
            }
        }
    }

    //Get all six different target modes from unit
    private void GetAndShowTargetModeToggles() {
        // Turns on the toggles that match the selected item's current settings. Within each
        // ToggleGroup, turning one toggle on turns the others off, and setting isOn also fires the
        // toggle's value-changed event.
        Turret turret;
        // Hangars use behaviour and target-kind toggles. Every other item is read as a Turret with
        // target mode and target ship mode toggles.
        if (selectedItem.tag == "HangarItem") {
            Hangar hangar = selectedItem.GetComponent<Hangar>();
            // Defensive and Aggressive each have a toggle. Any other behaviour is logged and no
            // toggle changes.
            if (hangar.shipBehavior == ShipAI.ShipBehavior.Defensive) {
                hangarBehaviorModeToggles.transform.Find("Defensive").GetComponent<Toggle>().isOn = true;
            } else if (hangar.shipBehavior == ShipAI.ShipBehavior.Aggressive) {
                hangarBehaviorModeToggles.transform.Find("Aggressive").GetComponent<Toggle>().isOn = true;
            } else {
                print("No such fighter behavior mode toggle found in UIVisibilityManager");
            }
            if (hangar.shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusFighters) {
                hangarTargetModeToggles.transform.Find("Fighter").GetComponent<Toggle>().isOn = true;
            } else if (hangar.shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusShips) {
                hangarTargetModeToggles.transform.Find("LargeShip").GetComponent<Toggle>().isOn = true;
            } else if (hangar.shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusAny) {
                hangarTargetModeToggles.transform.Find("AnyShip").GetComponent<Toggle>().isOn = true;
            }  else if (hangar.shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusMissiles) {
                hangarTargetModeToggles.transform.Find("Missile").GetComponent<Toggle>().isOn = true;
            } else {
                print("No such fighter target mode toggle found in UIVisibilityManager");
            }
        } else if (selectedItem.tag == "PointDefenseTurret") {
            // Point defense turrets use their own toggle groups with the same toggle names as
            // normal turrets.
            turret = selectedItem.GetComponent<Turret>();
            if (turret.turretTargetMode == Turret.TargetMode.Nearest) {
                pdTargetModeToggles.transform.Find("Nearest").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetMode == Turret.TargetMode.Furthest) {
                pdTargetModeToggles.transform.Find("Furthest").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetMode == Turret.TargetMode.Strongest) {
                pdTargetModeToggles.transform.Find("Strongest").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetMode == Turret.TargetMode.Weakest) {
                pdTargetModeToggles.transform.Find("Weakest").GetComponent<Toggle>().isOn = true;
            } else {
                print("No such target mode toggle found in UIVisibilityManager");
            }

            // Each ship mode maps to a toggle named Fighter, LargeShip, AnyShip or Missile.
            if (turret.turretTargetShipMode == Turret.TargetShipMode.Fighter) {
                pdTargetShipModeToggles.transform.Find("Fighter").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetShipMode == Turret.TargetShipMode.LargeShip) {
                pdTargetShipModeToggles.transform.Find("LargeShip").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetShipMode == Turret.TargetShipMode.AnyShip) {
                pdTargetShipModeToggles.transform.Find("AnyShip").GetComponent<Toggle>().isOn = true;
            }  else if (turret.turretTargetShipMode == Turret.TargetShipMode.Missile) {
                pdTargetShipModeToggles.transform.Find("Missile").GetComponent<Toggle>().isOn = true;
            } else {
                print("No such target ship mode toggle found in UIVisibilityManager");
            }
        } else {
            // Items that are neither hangars nor point defense use the main turret toggle groups.
            turret = selectedItem.GetComponent<Turret>();
            if (turret.turretTargetMode == Turret.TargetMode.Nearest) {
                turretTargetModeToggles.transform.Find("Nearest").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetMode == Turret.TargetMode.Furthest) {
                turretTargetModeToggles.transform.Find("Furthest").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetMode == Turret.TargetMode.Strongest) {
                turretTargetModeToggles.transform.Find("Strongest").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetMode == Turret.TargetMode.Weakest) {
                turretTargetModeToggles.transform.Find("Weakest").GetComponent<Toggle>().isOn = true;
            } else {
                print("No such target mode toggle found in UIVisibilityManager");
            }

            if (turret.turretTargetShipMode == Turret.TargetShipMode.Fighter) {
                turretTargetShipModeToggles.transform.Find("Fighter").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetShipMode == Turret.TargetShipMode.LargeShip) {
                turretTargetShipModeToggles.transform.Find("LargeShip").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetShipMode == Turret.TargetShipMode.AnyShip) {
                turretTargetShipModeToggles.transform.Find("AnyShip").GetComponent<Toggle>().isOn = true;
            } else if (turret.turretTargetShipMode == Turret.TargetShipMode.Missile) {
                turretTargetShipModeToggles.transform.Find("Missile").GetComponent<Toggle>().isOn = true;
            } else {
                print("No such target ship mode toggle found in UIVisibilityManager");
            }
        }
    }

    //Get sell value for each type of menu
    private void GetAndShowSellValue() {
        // Writes the cash and upgrade-point refund for selectedItem into whichever information
        // panels are active. Example: cost 300 with factor 2 shows 150, and 12 points used with
        // factor 3 shows 4.
        if (turretInformationMenu.activeSelf) {
            GameObject sellInformation = turretInformationMenu.transform.Find("SellInformation").gameObject;
            // The cash refund uses the same formula as OnClickSellButton's payment.
            sellInformation.transform.Find("SellCashText").GetComponent<Text>().text =
                (selectedItem.GetComponent<UpgradableItem>().cost / GameController.instance.setItemCashSellFactor).ToString();
            sellInformation.transform.Find("SellUpgradePointsText").GetComponent<Text>().text =
                (selectedItem.GetComponent<UpgradableItem>().totalAmountUpgradePointsUsed / GameController.instance.setItemUpgradeSellFactor).ToString();
        }
        if (hangarInformationMenu.activeSelf) {
            GameObject sellInformation = hangarInformationMenu.transform.Find("SellInformation").gameObject;
            sellInformation.transform.Find("SellCashText").GetComponent<Text>().text =
                (selectedItem.GetComponent<UpgradableItem>().cost / GameController.instance.setItemCashSellFactor).ToString();
            sellInformation.transform.Find("SellUpgradePointsText").GetComponent<Text>().text =
                (selectedItem.GetComponent<UpgradableItem>().totalAmountUpgradePointsUsed / GameController.instance.setItemUpgradeSellFactor).ToString();
        }
        if (pdTurretInformationMenu.activeSelf) {
            GameObject sellInformation = pdTurretInformationMenu.transform.Find("SellInformation").gameObject;
            sellInformation.transform.Find("SellCashText").GetComponent<Text>().text =
                (selectedItem.GetComponent<UpgradableItem>().cost / GameController.instance.setItemCashSellFactor).ToString();
            sellInformation.transform.Find("SellUpgradePointsText").GetComponent<Text>().text =
                (selectedItem.GetComponent<UpgradableItem>().totalAmountUpgradePointsUsed / GameController.instance.setItemUpgradeSellFactor).ToString();
        }
    }
    //Show turret upgrades obtainable
    private void ShowAvailableUpgradeSlots(GameObject turret) {
        // Rebuilds the pips for an item: clears them, paints bought levels from global settings,
        // then shows as many pips as each stat allows.
        ResetUpgradeSlots();
        GetAndSetUpgradedSlotsFromGlobalSettings(turret);
        // Each stat's maximum upgrade count sets how many of its three pips are visible.
        VisibleUpgradeSlots(accuracyUpgrSlot, turret.GetComponent<UpgradableItem>().accuracyUpgrades);
        VisibleUpgradeSlots(hullDamageUpgrSlot, turret.GetComponent<UpgradableItem>().hullDamageUpgrades);
        VisibleUpgradeSlots(shieldDamageUpgrSlot, turret.GetComponent<UpgradableItem>().shieldDamageUpgrades);
        VisibleUpgradeSlots(rangeUpgrSlot, turret.GetComponent<UpgradableItem>().rangeUpgrades);
        VisibleUpgradeSlots(rechargeUpgrSlot, turret.GetComponent<UpgradableItem>().rechargeUpgrades);
        VisibleUpgradeSlots(burstUpgrSlot, turret.GetComponent<UpgradableItem>().burstUpgrades);
        VisibleUpgradeSlots(speedUpgrSlot, turret.GetComponent<UpgradableItem>().speedUpgrades);
    }
    //Show how many upgrades we have done so far
    private void VisibleUpgradeSlots(GameObject upgradeSlot, int amountSlots) {
        // 0, 1 and 2 show that many pips. Any other value, including numbers above 3, shows all
        // three.
        if (amountSlots == 0) {
            upgradeSlot.transform.Find("UpgradeSlot1").gameObject.SetActive(false);
            upgradeSlot.transform.Find("UpgradeSlot2").gameObject.SetActive(false);
            upgradeSlot.transform.Find("UpgradeSlot3").gameObject.SetActive(false);
        } else if (amountSlots == 1) {
            upgradeSlot.transform.Find("UpgradeSlot1").gameObject.SetActive(true);
            upgradeSlot.transform.Find("UpgradeSlot2").gameObject.SetActive(false);
            upgradeSlot.transform.Find("UpgradeSlot3").gameObject.SetActive(false);
        } else if (amountSlots == 2) {
            upgradeSlot.transform.Find("UpgradeSlot1").gameObject.SetActive(true);
            upgradeSlot.transform.Find("UpgradeSlot2").gameObject.SetActive(true);
            upgradeSlot.transform.Find("UpgradeSlot3").gameObject.SetActive(false);
        } else {
            upgradeSlot.transform.Find("UpgradeSlot1").gameObject.SetActive(true);
            upgradeSlot.transform.Find("UpgradeSlot2").gameObject.SetActive(true);
            upgradeSlot.transform.Find("UpgradeSlot3").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the detail view for a placed item from its own values. The slider number is reset
    /// first, so no preview from another item is left.
    /// </summary>
    private void ShowBuiltTurretInformation() {
        InitializeSliderAndNumber();
        upgradeButton.SetActive(false);
        // A placed item's details never enable upgrading. Only a shop entry sets canUpgrade.
        canUpgrade = false;
        ShowItemStats(selectedItem);
        ShowAvailableUpgradeSlots(selectedItem);
        GetAndSetUpgradedSlots();
        GetAndShowSellValue();

        // The name comes from the item's LocalizeTermHolder if it has one, otherwise the term
        // "unidentified".
        if (selectedItem.GetComponent<LocalizeTermHolder>() != null) {
            selectedItemParText.GetComponent<Localize>().Term = selectedItem.GetComponent<LocalizeTermHolder>()._Term;
        } else {
            selectedItemParText.GetComponent<Localize>().Term = "unidentified";
        }
    }

    /// <summary>
    /// Fills all seven sliders and their numbers from a placed item's own stats.
    /// </summary>
    void ShowItemStats(GameObject go) {
        // Fractions are computed first, and numbers use the same ×100 display for range and speed
        // as the fractions.
        UpgradableItem upgradableItem = go.GetComponent<UpgradableItem>();

        //The first calculation the slider value comes from this function
        float rangeValue = CalculateSliderValue(go, TurretParameter.Range);
        //The other calculations the slider value comes from the above compared to one function for each slider calculation
        float hullDamageValue = CalculateSliderValue(go, TurretParameter.HullDamage);
        float shieldDamageValue = CalculateSliderValue(go, TurretParameter.ShieldDamage);
        float rechargeValue = CalculateSliderValue(go, TurretParameter.RechargeTime);
        float accuracyValue = CalculateSliderValue(go, TurretParameter.Accuracy);
        float burstValue = CalculateSliderValue(go, TurretParameter.Burst);
        float speedValue = CalculateSliderValue(go, TurretParameter.Speed);

        rangeSliderNumber.GetComponent<Text>().text = (upgradableItem.range * 100).ToString("F1");
        hullSliderNumber.GetComponent<Text>().text = (upgradableItem.hullDamage).ToString("F1");
        shieldSliderNumber.GetComponent<Text>().text = (upgradableItem.shieldDamage).ToString("F1");
        rechargeSliderNumber.GetComponent<Text>().text = (upgradableItem.rechargeTime).ToString("F1");
        accuracySliderNumber.GetComponent<Text>().text = (upgradableItem.accuracy).ToString("F1");
        // Burst is printed with the default format instead of one decimal place.
        burstSliderNumber.GetComponent<Text>().text = (upgradableItem.burstRate).ToString();
        speedSliderNumber.GetComponent<Text>().text = (upgradableItem.projectileSpeed * 100).ToString("F1");

        rangeSlider.value = rangeValue;
        hullDamageSlider.value = hullDamageValue;
        shieldDamageSlider.value = shieldDamageValue;
        rechargeSlider.value = rechargeValue;
        accuracySlider.value = accuracyValue;
        burstSlider.value = burstValue;
        speedSlider.value = speedValue;
    }

    /// <summary>
    /// Same fill as ShowItemStats, reading the shared settings of the item type instead of an
    /// instance.
    /// </summary>
    void ShowItemStatsFromGlobalSettings(GlobalTurretSettings globalTurretSetting) {

        //The first calculation the slider value comes from this function
        float rangeValue = CalculateSliderValue(globalTurretSetting, TurretParameter.Range);
        //The other calculations the slider value comes from the above compared to one function for each slider calculation
        float hullDamageValue = CalculateSliderValue(globalTurretSetting, TurretParameter.HullDamage);
        float shieldDamageValue = CalculateSliderValue(globalTurretSetting, TurretParameter.ShieldDamage);
        float rechargeValue = CalculateSliderValue(globalTurretSetting, TurretParameter.RechargeTime);
        float accuracyValue = CalculateSliderValue(globalTurretSetting, TurretParameter.Accuracy);
        float burstValue = CalculateSliderValue(globalTurretSetting, TurretParameter.Burst);
        float speedValue = CalculateSliderValue(globalTurretSetting, TurretParameter.Speed);

        // Example: range 3.5 shows "350.0" and the slider is set from 350 divided by
        // globalRangeMax.
        rangeSliderNumber.GetComponent<Text>().text = (globalTurretSetting.range * 100).ToString("F1");
        hullSliderNumber.GetComponent<Text>().text = (globalTurretSetting.hullDamage).ToString("F1");
        shieldSliderNumber.GetComponent<Text>().text = (globalTurretSetting.shieldDamage).ToString("F1");
        rechargeSliderNumber.GetComponent<Text>().text = (globalTurretSetting.rechargeTime).ToString("F1");
        accuracySliderNumber.GetComponent<Text>().text = (globalTurretSetting.accuracy).ToString("F1");
        burstSliderNumber.GetComponent<Text>().text = (globalTurretSetting.burstRate).ToString();
        speedSliderNumber.GetComponent<Text>().text = (globalTurretSetting.projectileSpeed * 100).ToString("F1");

        rangeSlider.value = rangeValue;
        hullDamageSlider.value = hullDamageValue;
        shieldDamageSlider.value = shieldDamageValue;
        rechargeSlider.value = rechargeValue;
        accuracySlider.value = accuracyValue;
        burstSlider.value = burstValue;
        speedSlider.value = speedValue;
    }

    /// <summary>
    /// Places a copy of a bought item into a unit slot, marks it as the player's, and loads the
    /// player's global upgrades for its type.
    /// </summary>
    public void placeItem(Transform slot, GameObject item) {
        // The copy is rotated by this manager's rotation turned −90° about z.
        Quaternion rotation = transform.rotation * Quaternion.Euler(0, 0, -90);
        // Created at the slot's world position. SetParent below keeps that world position and
        // rotation.
        GameObject clone = Instantiate(item, slot.transform.position, rotation) as GameObject;
        clone.transform.SetParent(slot);
        // Only hangars get a focus icon. That icon list is also counted for hangar capacity.
        PlaceHangarFocusIcon(clone);
        if (clone.tag == "HangarItem") {
            // The hangar's own sprite is hidden once it is fitted to a unit.
            clone.transform.Find("HangarSprite").gameObject.SetActive(false);
        }
        // Whichever of Turret, Laser and Hangar the copy has gets the player faction and the
        // player-built flag.
        if (clone.GetComponent<Turret>() != null) {
            clone.GetComponent<Turret>().faction = GameController.Faction.Player;
            clone.GetComponent<Turret>().isBuiltByPlayer = true;
        }
        if (clone.GetComponent<Laser>() != null) {
            clone.GetComponent<Laser>().faction = GameController.Faction.Player;
            clone.GetComponent<Laser>().isBuiltByPlayer = true;
        }
        if (clone.GetComponent<Hangar>() != null) {
            clone.GetComponent<Hangar>().faction = GameController.Faction.Player;
            clone.GetComponent<Hangar>().isBuiltByPlayer = true;
        }
        // Battlestation-type items skip the global settings. Other types load the player's stored
        // values for their type.
        if (clone.GetComponent<UpgradableItem>().turretEnumName != UpgradableItem.TurretName.Battlestation) {
            GlobalTurretUpgrades.instance.LoadGlobalSettingsFromList(clone.GetComponent<UpgradableItem>(),
                GameController.Faction.Player);
        }
    }

    /// <summary>
    /// Hangars counted for capacity: those with focus icons plus those inside units waiting in the
    /// battlestation build queue. Example: 4 + 2 = 6.
    /// </summary>
    private int CalculateTotalHangars() {
        return focusMenu.GetComponent<FocusController>().focusHangarsList.Count + CheckBattlestationBuildTurretListForHangars();
    }

    private int CheckBattlestationBuildTurretListForHangars() {
        // The battlestation must have a BuildTurret child. A missing component counts as no queued
        // hangars.
        BuildTurretScript btScript = GameUnitsScanner.instance.battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>();
        if (btScript == null) {
            return 0;
        }
        int amountChecked = 0;
        // Counting starts at queue index 1, so the first entry's hangars are not included.
        if (btScript.unitsToBuildList.Count > 1) {
            for (int i = 1; i < btScript.unitsToBuildList.Count; i++) {
                // Every filled hangar slot of a queued unit adds one.
                for (int q = 0; q < btScript.unitsToBuildList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hangarSlots.Count; q++) {
                    if (btScript.unitsToBuildList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hangarSlots[q].transform.childCount > 0) {
                        amountChecked++;
                    }
                }
            }
        }
        return amountChecked;
    }

    //toggles target mode for turret
    public void ToggleTargetMode(string targetMode) {
        // Sets the selected turret's target mode from the toggle's string argument. An unknown
        // string is logged and the mode stays the same.
        Turret turret = selectedItem.GetComponent<Turret>();
        if (targetMode == "Nearest") {
            turret.turretTargetMode = Turret.TargetMode.Nearest;
        } else if (targetMode == "Furthest") {
            turret.turretTargetMode = Turret.TargetMode.Furthest;
        } else if (targetMode == "Strongest") {
            turret.turretTargetMode = Turret.TargetMode.Strongest;
        } else if (targetMode == "Weakest") {
            turret.turretTargetMode = Turret.TargetMode.Weakest;
        } else {
            print("String for toggle ToggleTargetMode not set in UIVisibilityManager");
        }
    }

    //toggles behavior mode for hangar
    public void ToggleBehaviorMode(string behaviorMode) {
        // Sets a hangar's behaviour from the toggle's string. The changed flag is set even when
        // the string is unknown and nothing else changed.
        if (selectedItem.tag == "HangarItem") {
            Hangar hangar = selectedItem.GetComponent<Hangar>();
            if (behaviorMode == "Defensive") {
                hangar.shipBehavior = ShipAI.ShipBehavior.Defensive;
            } else if (behaviorMode == "Aggressive") {
                hangar.shipBehavior = ShipAI.ShipBehavior.Aggressive;
            } else {
                print("String for toggle ToggleBehaviorMode not set in UIVisibilityManager");
            }
            // The flag tells the hangar that its behaviour was changed through this menu.
            hangar.shipBehaviorChanged = true;
        } else {
            print("Hangar item tag not set for item");
        }
    }
    //toggles ship target mode for hangar and turret
    public void ToggleShipTargetMode(string shipTargetMode) {
        // Hangars get a target behaviour and a changed flag. Every other item is treated as a
        // Turret and gets its target ship mode set.
        if (selectedItem.tag == "HangarItem") {
            Hangar hangar = selectedItem.GetComponent<Hangar>();
            if (shipTargetMode == "Fighter") {
                hangar.shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusFighters;
            } else if (shipTargetMode == "LargeShip") {
                hangar.shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusShips;
            }  else if (shipTargetMode == "AnyShip") {
                hangar.shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusAny;
            } else if (shipTargetMode == "Missile") {
                hangar.shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusMissiles;
            } else {
                print("String for toggle ToggleShipTargetMode not set in UIVisibilityManager");
            }
            hangar.shipTargetBehaviorChanged = true;
        } else {
            // Here selectedItem must carry a Turret component, since GetComponent is used without
            // a check.
            Turret turret = selectedItem.GetComponent<Turret>();
            if (shipTargetMode == "Fighter") {
                turret.turretTargetShipMode = Turret.TargetShipMode.Fighter;
            } else if (shipTargetMode == "LargeShip") {
                turret.turretTargetShipMode = Turret.TargetShipMode.LargeShip;
            } else if (shipTargetMode == "AnyShip") {
                turret.turretTargetShipMode = Turret.TargetShipMode.AnyShip;
            } else if (shipTargetMode == "Missile") {
                turret.turretTargetShipMode = Turret.TargetShipMode.Missile;
            } else {
                print("String for toggle ToggleShipTargetMode not set in UIVisibilityManager");
            }
        }
    }

    //slot highlighting functions
    void HighlightBuildSlot() {
        // Marks selectedBuildSlot as selected by making its normal colour equal to its highlighted
        // colour. ColorBlock is a struct, so the cached default block stays unchanged.
        if (selectedBuildSlot == null) {
            return;
        }
        // Point defense slots use their own block. Turret slots and any other tag use the build
        // slot block.
        if (selectedBuildSlot.tag == "UIPDSlot") {
            ColorBlock colorBlock = pdSlotColorBlock;
            colorBlock.normalColor = colorBlock.highlightedColor;
            selectedBuildSlot.GetComponent<Button>().colors = colorBlock;
        } else {
            ColorBlock colorBlock = buildSlotColorBlock;
            colorBlock.normalColor = colorBlock.highlightedColor;
            selectedBuildSlot.GetComponent<Button>().colors = colorBlock;
        }
    }

    /// <summary>
    /// Same highlight for hangar slots, based on the hangar colour block.
    /// </summary>
    void HighlightHangarSlot() {
        if (selectedBuildSlot == null) {
            return;
        }
        ColorBlock colorBlock = hangarSlotColorBlock;
        colorBlock.normalColor = colorBlock.highlightedColor;
        selectedBuildSlot.GetComponent<Button>().colors = colorBlock;
    }

    /// <summary>
    /// Highlights a tab button with the same normal-equals-highlighted method.
    /// </summary>
    void HighlightMenuSelectionButton(Button button) {
        ColorBlock colorBlock = menuSelectionButtonsColorBlock;
        colorBlock.normalColor = colorBlock.highlightedColor;
        button.colors = colorBlock;
    }

    /// <summary>
    /// Restores a tab button's default colours.
    /// </summary>
    void DeHighlightMenuSelectionButton(Button button) {
        button.colors = menuSelectionButtonsColorBlock;
    }

    /// <summary>
    /// Highlights the selected upgrade button and tints the matching stat label in
    /// turretParametersMenu with the highlight colour.
    /// </summary>
    void HighLightUpgradeSlot() {
        if (selectedUpgradeSlot == null) {
            return;
        }
        ColorBlock colorBlock = upgradeSlotColorBlock;
        colorBlock.normalColor = colorBlock.highlightedColor;
        selectedUpgradeSlot.GetComponent<Button>().colors = colorBlock;
        // Each button name maps to a label child: Accuracy, HullDamage, ShieldDamage, Range,
        // RechargeTime, Burst or Speed.
        if (selectedUpgradeSlot.name == "AccuracyUpgrSlot") {
            turretParametersMenu.transform.Find("Accuracy").GetComponent<Text>().color = colorBlock.normalColor;
        }
        if (selectedUpgradeSlot.name == "HullDamageUpgrSlot") {
            turretParametersMenu.transform.Find("HullDamage").GetComponent<Text>().color = colorBlock.normalColor;
        }
        if (selectedUpgradeSlot.name == "ShieldDamageUpgrSlot") {
            turretParametersMenu.transform.Find("ShieldDamage").GetComponent<Text>().color = colorBlock.normalColor;
        }
        if (selectedUpgradeSlot.name == "RangeUpgrSlot") {
            turretParametersMenu.transform.Find("Range").GetComponent<Text>().color = colorBlock.normalColor;
        }
        if (selectedUpgradeSlot.name == "RechargeUpgrSlot") {
            turretParametersMenu.transform.Find("RechargeTime").GetComponent<Text>().color = colorBlock.normalColor;
        }
        if (selectedUpgradeSlot.name == "BurstUpgrSlot") {
            turretParametersMenu.transform.Find("Burst").GetComponent<Text>().color = colorBlock.normalColor;
        }
        if (selectedUpgradeSlot.name == "SpeedUpgrSlot") {
            turretParametersMenu.transform.Find("Speed").GetComponent<Text>().color = colorBlock.normalColor;
        }
    }

    //slot dehighlighting functions
    void DeHighLightBuildSlot() {
        // Restores the default colours of the selected slot, using the point defense block when
        // its tag calls for it.
        if (selectedBuildSlot != null) {
            if (selectedBuildSlot.tag == "UIPDSlot") {
                selectedBuildSlot.GetComponent<Button>().colors = pdSlotColorBlock;
            } else {
                selectedBuildSlot.GetComponent<Button>().colors = buildSlotColorBlock;
            }
        }
    }

    /// <summary>
    /// Restores hangar slot colours.
    /// </summary>
    void DeHighLightHangarSlot() {
        if (selectedBuildSlot != null) {
            selectedBuildSlot.GetComponent<Button>().colors = hangarSlotColorBlock;
        }
    }

    /// <summary>
    /// Restores the upgrade button and puts its stat label back in the default text colour, undoing
    /// HighLightUpgradeSlot.
    /// </summary>
    void DeHighLightUpgradeSlot() {
        if (selectedUpgradeSlot != null) {
            selectedUpgradeSlot.GetComponent<Button>().colors = upgradeSlotColorBlock;
            if (selectedUpgradeSlot.name == "AccuracyUpgrSlot") {
                turretParametersMenu.transform.Find("Accuracy").GetComponent<Text>().color = itemParameterTextColorDefault;
            }
            if (selectedUpgradeSlot.name == "HullDamageUpgrSlot") {
                turretParametersMenu.transform.Find("HullDamage").GetComponent<Text>().color = itemParameterTextColorDefault;
            }
            if (selectedUpgradeSlot.name == "ShieldDamageUpgrSlot") {
                turretParametersMenu.transform.Find("ShieldDamage").GetComponent<Text>().color = itemParameterTextColorDefault;
            }
            if (selectedUpgradeSlot.name == "RangeUpgrSlot") {
                turretParametersMenu.transform.Find("Range").GetComponent<Text>().color = itemParameterTextColorDefault;
            }
            if (selectedUpgradeSlot.name == "RechargeUpgrSlot") {
                turretParametersMenu.transform.Find("RechargeTime").GetComponent<Text>().color = itemParameterTextColorDefault;
            }
            if (selectedUpgradeSlot.name == "BurstUpgrSlot") {
                turretParametersMenu.transform.Find("Burst").GetComponent<Text>().color = itemParameterTextColorDefault;
            }
            if (selectedUpgradeSlot.name == "SpeedUpgrSlot") {
                turretParametersMenu.transform.Find("Speed").GetComponent<Text>().color = itemParameterTextColorDefault;
            }
        }
    }

    /// <summary>
    /// Clears the upgrade selection: the old slot loses its highlight, the field becomes null, the
    /// cost shows 0, and the parameters, item name and upgrade button are reset.
    /// </summary>
    private void ResetUpgradeSlotAndParameters() {
        DeHighLightUpgradeSlot();
        // Once this is null, OnClickedUpgradeButton returns at once until a new stat is chosen.
        selectedUpgradeSlot = null;
        upgradeCostNumber.text = 0.ToString();
        itemParameters.SetActive(false);
        selectedItemParText.GetComponent<Localize>().Term = "Empty";
        upgradeButton.SetActive(false);
        ResetUpgradeSlots();
    }

    /// <summary>
    /// Clears pip colours and hides every pip on all seven stat buttons.
    /// </summary>
    private void ResetUpgradeSlots() {
        SetUpgradeSlotColor(accuracyUpgrSlot, 0);
        SetUpgradeSlotColor(hullDamageUpgrSlot, 0);
        SetUpgradeSlotColor(shieldDamageUpgrSlot, 0);
        SetUpgradeSlotColor(rangeUpgrSlot, 0);
        SetUpgradeSlotColor(rechargeUpgrSlot, 0);
        SetUpgradeSlotColor(burstUpgrSlot, 0);
        SetUpgradeSlotColor(speedUpgrSlot, 0);
        VisibleUpgradeSlots(accuracyUpgrSlot, 0);
        VisibleUpgradeSlots(hullDamageUpgrSlot, 0);
        VisibleUpgradeSlots(shieldDamageUpgrSlot, 0);
        VisibleUpgradeSlots(rangeUpgrSlot, 0);
        VisibleUpgradeSlots(rechargeUpgrSlot, 0);
        VisibleUpgradeSlots(burstUpgrSlot, 0);
        VisibleUpgradeSlots(speedUpgrSlot, 0);
    }

    /// <summary>
    /// Closes every build menu if the unit build menu is open for this exact unit. Other units
    /// leave it open.
    /// </summary>
    public void CheckAndDisableIfUnitInBuildMenu(GameObject unitToCheck) {
        if (unitBuildMenu.activeSelf && selectedUnit == unitToCheck) {
            OnClickExitBuildMenuButton();
        }
    }

    /// <summary>
    /// Confirms the chosen spawn spot by raising AlliedUnitSpawn's flag, then hides the chooser.
    /// </summary>
    public void OnClickSpawnUnitConfirm() {
        AlliedUnitSpawn.instance.spawnAnPlayerUnit = true;
        chooseUnitSpawnPosition.SetActive(false);
    }

    //Move the exit button to fit in the correct position for all sub menus
    public void MoveExitbutton() {
        // Moves the shared exit button to fit the open menu, scaled by the button's own local
        // scale. Reinforcement is checked first, then build panels, then research, and with none
        // open it is not moved. Example: scale 0.5 in reinforcement gives (280, −52.5).
        if (reinforcementMenu.activeSelf) {
            exitBuildMenuButton.GetComponent<RectTransform>().transform.
                localPosition = new Vector3(560*exitBuildMenuButton.transform.localScale.x, -105*exitBuildMenuButton.transform.localScale.y, 0);
        } else if (battlestationBuildMenu.activeSelf || unitBuildMenu.activeSelf || buildSubMenu1.activeSelf) {
            exitBuildMenuButton.GetComponent<RectTransform>().transform.
                localPosition = new Vector3(545*exitBuildMenuButton.transform.localScale.x, -315*exitBuildMenuButton.transform.localScale.y, 0);
        } else if (researchMenuItems.activeSelf) {
            exitBuildMenuButton.GetComponent<RectTransform>().transform.
                localPosition = new Vector3(576*exitBuildMenuButton.transform.localScale.x, -234*exitBuildMenuButton.transform.localScale.y, 0);
        }
    }

    /// <summary>
    /// Sets the sub menu's x to the build layout (260 scaled) and keeps its current y.
    /// </summary>
    private void MoveSubMenuToOriginal() {
        Vector3 position = new Vector3 (260*buildSubMenu1.transform.localScale.x, buildSubMenu1.GetComponent<RectTransform>().anchoredPosition.y, 0); 
        buildSubMenu1.GetComponent<RectTransform>().anchoredPosition = position;
    }
    
    /// <summary>
    /// Sets the sub menu's x to the upgrade layout (80 scaled) and keeps its current y.
    /// </summary>
    private void MoveSubMenuToFitUpgradeMenu() {
        Vector3 position = new Vector3 (80*buildSubMenu1.transform.localScale.x, buildSubMenu1.GetComponent<RectTransform>().anchoredPosition.y, 0); 
        buildSubMenu1.GetComponent<RectTransform>().anchoredPosition = position;
    }

    /// <summary>
    /// Turns the overlay off, then on again if any listed panel is open. The options and
    /// notification singletons are read only when every earlier panel is closed.
    /// </summary>
    public void SetDarkeningPanel() {
        darkeningPanel.SetActive(false);
        if (battlestationBuildMenu.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (battlestationBuildMenu2.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (unitBuildMenu.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (reinforcementMenu.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (researchMenuItems.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (crewSelectionScreen.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (InGameOptionsScript.instance.optionsMenuHolder.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (NotificationInformation.instance.contentHolder.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (upgradeMenuTabHolder.activeSelf) {
            darkeningPanel.SetActive(true);
        } else if (researchCompletedWindow.activeSelf) {
            darkeningPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Compact layout for small screens: hides the main buttons' labels and moves four of them 110
    /// units apart on one row, scaled. Example: at scale 0.5, research goes to (60, 10) and upgrade
    /// to (115, 10).
    /// </summary>
    public void SetSmallScreenButtonPositions(float currentScale) {
        reinforcementButton.transform.Find("TextHolder").gameObject.SetActive(false);
        researchButton.transform.Find("TextHolder").gameObject.SetActive(false);
        upgradeMenuButton.transform.Find("TextHolder").gameObject.SetActive(false);
        engineeringButton.transform.Find("TextHolder").gameObject.SetActive(false);
        repairButton.transform.Find("TextHolder").gameObject.SetActive(false);
        // The reinforcement button loses its label but keeps its position.
        researchButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(120 * currentScale, 20 * currentScale, 0);
        upgradeMenuButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(230 * currentScale, 20 * currentScale, 0);
        engineeringButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(340 * currentScale, 20 * currentScale, 0);
        repairButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(450 * currentScale, 20 * currentScale,0);
    }
    
    //Parameters for changes. Each function use one and all if you add more common variables.
    public enum TurretParameter {
        /// <summary>
        /// Names the stat that the CalculateSlider and CalculateImprovement functions compute.
        /// </summary>
        Range,
        HullDamage,
        ShieldDamage,
        RechargeTime,
        Accuracy,
        Burst,
        Speed
    }

}
