// The battle scene's UI: MainUICanvas and the menus the battle's components find.
// Build it after the main camera's InputController (FocusController.OnEnable reads it) and before GameController
// (GameController.Awake reads UIVisibilityManager.instance): Awake runs in the order components are added.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public static partial class SceneTable
{
    /// <summary>
    /// Components are added in build order, so the order of the steps matters. The prefabs come
    /// first, then the menus, which fill the fields of the UIVisibilityManager on the canvas.
    /// Fill(ui) runs only after every menu exists. Last, the InputController is wired: it needs the
    /// focus menu and the capture point canvas built above, and root.Find would return null for
    /// either if it were called before them.
    /// </summary>
    static void BuildMainUI()
    {
        // The queue item, resolution item and unit canvas prefabs are registered under their
        // Resources paths before any menu of this canvas is built.
        RegisterUIPrefabs();
        GameObject canvas = Canvas("MainUICanvas");
        // The manager sits on the canvas object itself, and nearly every menu built below is
        // stored in one of its fields.
        UIVisibilityManager ui = canvas.AddComponent<UIVisibilityManager>();
        Transform root = canvas.transform;

        // Battlestation slots: turret and hangar slots, point defence slots.
        ui.battlestationBuildMenu = MainUI.Panel("BattlestationBuildMenu", root, false);
        // SlotButtons names its buttons from 1, so this makes ButtonSlot1 to ButtonSlot4 tagged
        // UITurretSlot, and then HangarSlot1 to HangarSlot4 tagged UIHangarSlot.
        MainUI.SlotButtons(ui.battlestationBuildMenu.transform, "ButtonSlot", 4, "UITurretSlot");
        MainUI.SlotButtons(ui.battlestationBuildMenu.transform, "HangarSlot", 4, "UIHangarSlot");
        // A second battlestation panel holds the eight point defence slots, PDButtonSlot1 to
        // PDButtonSlot8.
        ui.battlestationBuildMenu2 = MainUI.Panel("BattlestationBuildMenu2", root, false);
        MainUI.SlotButtons(ui.battlestationBuildMenu2.transform, "PDButtonSlot", 8, "UIPDSlot");

        // A unit's equipment menu: the drawn unit and a button over each of its slots.
        ui.unitBuildMenu = MainUI.Panel("UnitBuildMenu", root, false);
        // The scaler gets the drawing area and the three slot lists of this menu. The counts 8, 12
        // and 5 equal the unit maxima set in BuildReinforcementMenu (globalUnitTurretsMax,
        // globalUnitPointDefenseMax, globalUnitHangarsMax).
        UIBuildUnitScaler scaler = ui.unitBuildMenu.AddComponent<UIBuildUnitScaler>();
        // With the default name, UnitArea nests the area under a new UnitSprite child, so the path
        // is UnitBuildMenu/UnitSprite/UnitArea.
        GameObject unitArea = MainUI.UnitArea(ui.unitBuildMenu.transform);
        // The scaler stores the RectTransform of the drawing area, not the area's GameObject.
        scaler.unitArea = unitArea.GetComponent<RectTransform>();
        // The turret slot names ButtonSlot1 to ButtonSlot8 repeat the battlestation menu's names.
        // They live under a different parent, so lookups by path stay apart.
        scaler.turretSlotButtons = MainUI.SlotButtons(ui.unitBuildMenu.transform, "ButtonSlot", 8, "UITurretSlot");
        scaler.pdSlotButtons = MainUI.SlotButtons(ui.unitBuildMenu.transform, "PDSlot", 12, "UIPDSlot");
        scaler.hangarSlotButtons = MainUI.SlotButtons(ui.unitBuildMenu.transform, "HangarSlot", 5, "UIHangarSlot");
        // The value and sell value texts are children of the unit build menu, so they are shown
        // and hidden with it.
        ui.unitValueInformation = UI("UnitValueInformation", ui.unitBuildMenu.transform);
        Text("UnitValueNumber", ui.unitValueInformation.transform);
        Text("SellValueNumber", ui.unitValueInformation.transform);

        // The holder starts inactive; its two selection buttons and the sub menu selections are
        // its children.
        ui.menuSelectionHolder = MainUI.Panel("MenuSelectionHolder", root, false);
        ui.menuSelectionsButtons = UI("MenuSelectionsButtons", ui.menuSelectionHolder.transform);
        ui.mainSlotsButton = Button("MainSlotsButton", ui.menuSelectionsButtons.transform);
        // The secondary slots button is created but not stored on the manager; only the main slots
        // button is.
        Button("SecondarySlotsButton", ui.menuSelectionsButtons.transform);
        ui.buildSubMenuMenuSelections = UI("BuildSubMenuMenuSelections", ui.menuSelectionHolder.transform);

        // The item shop and the spec panels hang from root, beside the slot menus and not inside
        // them.
        BuildSubMenu(ui, root);
        BuildItemParameters(ui, root);
        // The upgrade tab holder starts hidden and gets no children here.
        ui.upgradeMenuTabHolder = MainUI.Panel("UpgradeMenuTabHolder", root, false);

        // HUD buttons and texts.
        foreach (string name in new[] { "ReinforcementButton", "ResearchButton", "UpgradeMenuButton", "EngineeringButton", "RepairButton" })
            UI("TextHolder", Button(name, root).transform);
        // Each of these five buttons was just created under root with a TextHolder child, and is
        // fetched back by name. root.Find only searches direct children, which is where the loop
        // put them.
        ui.reinforcementButton = root.Find("ReinforcementButton").gameObject;
        ui.researchButton = root.Find("ResearchButton").gameObject;
        ui.upgradeMenuButton = root.Find("UpgradeMenuButton").gameObject;
        ui.engineeringButton = root.Find("EngineeringButton").gameObject;
        ui.repairButton = root.Find("RepairButton").gameObject;
        // The select-all button gets an Icon image child.
        ui.selectAllUnitsButton = Button("SelectAllUnitsButton", root);
        UI("Icon", ui.selectAllUnitsButton.transform, typeof(Image));
        ui.alternativeButtonsHolder = UI("AlternativeButtonsHolder", root);
        GameObject squads = UI("SquadButtons", ui.alternativeButtonsHolder.transform);
        // Six squad buttons, SquadButton1 to SquadButton6, each with an Image and a SquadButton
        // component, under AlternativeButtonsHolder/SquadButtons.
        for (int i = 1; i <= 6; i++) UI("SquadButton" + i, squads.transform, typeof(Image), typeof(SquadButton));
        // The exit button is created active and then switched off, so it starts hidden until
        // something else shows it.
        ui.exitBuildMenuButton = Button("ExitBuildMenuButton", root).gameObject;
        ui.exitBuildMenuButton.SetActive(false);
        // The save and sell buttons are children of UnitBuildMenu, not of root, so they appear
        // only with that menu.
        ui.saveUnitDesignButton = Button("SaveUnitDesignButton", ui.unitBuildMenu.transform);
        ui.sellUnitButton = Button("SellUnitButton", ui.unitBuildMenu.transform).gameObject;
        // The save animation icon carries an Animator and starts inactive.
        ui.saveDesignUnitAnimationIcon = UI("SaveDesignUnitAnimationIcon", root, typeof(Image), typeof(Animator));
        ui.saveDesignUnitAnimationIcon.SetActive(false);
        ui.buildMenuBackground = UI("BuildMenuBackground", root, typeof(Image));
        // The selected item text has both a Text and a Localize component.
        ui.selectedItemParText = UI("SelectedItemParText", root, typeof(Text), typeof(Localize));
        ui.darkeningPanel = UI("DarkeningPanel", root, typeof(Image));
        // There are two darkening panels; only the load panel starts off.
        ui.loadDarkeningPanel = UI("LoadDarkeningPanel", root, typeof(Image));
        ui.loadDarkeningPanel.SetActive(false);
        ui.savedUnitClones = UI("SavedUnitClones", root);
        // The design template is built through Prefab.Build and is not placed under root.
        ui.defaultUnitDesign = MainUI.DefaultUnitDesign();

        ui.gameSpeedButton = Button("GameSpeedButton", root).gameObject;
        // The GameSpeedButton component is added to the button and then passed through Fill.
        Fill(ui.gameSpeedButton.AddComponent<GameSpeedButton>());

        // BuildReinforcementMenu returns the panel itself, which is stored as the manager's
        // reinforcement menu.
        ui.reinforcementMenu = BuildReinforcementMenu(root);
        // The research builder returns its script rather than a GameObject. Its researchItems
        // panel goes to the manager, and its arrow indicators go to the ability bar.
        ResearchMenuScript research = BuildResearchMenu(root);
        ui.researchMenuItems = research.researchItems;
        // The focus menu must exist before the InputController wiring at the end, which reads its
        // FocusController's hangarFocusMenu.
        ui.focusMenu = BuildFocusMenu(root);
        ui.manaBar = UI("ManaBar", root, typeof(Image));
        Fill(ui.manaBar.AddComponent<ManaBarScript>());
        // The arrow indicators object was read from the research script after its Fill and
        // switched off there. The research menu and the ability bar therefore share one object.
        BuildAbilityBar(root, research.abilityBarArrowIndicators);
        ui.boardingMenu = BuildBoardingMenu(root);
        ui.boardingConfirmMenu = MainUI.Panel("BoardingConfirmMenu", root, false);
        // The BoardingConfirm component sits on the confirm panel, which starts inactive.
        Fill(ui.boardingConfirmMenu.AddComponent<BoardingConfirm>(), "selectedFocusButton", "targetUnit", "parentShipSpriteToHangar");
        // What is stored is the OptionsMenuHolder panel that BuildInGameOptions returns, not its
        // InGameOptions parent.
        ui.inGameOptionsMenu = BuildInGameOptions(root);
        // Likewise, the stored object is the inner CrewSelectionScreen, while the CrewSelection
        // script stays on its active parent.
        ui.crewSelectionScreen = BuildCrewSelection(root);
        ui.notificationInformation = BuildNotificationInformation(root);
        // NotificationHolder is a button under root, separate from the NotificationInformation
        // object built just above.
        ui.notificationHolder = Button("NotificationHolder", root).gameObject;
        BuildSituationMessages(root);
        ui.mouseToolTip = BuildMouseToolTip(root);
        ui.helpMenu = MainUI.Panel("HelpMenu", root, false);

        // These fixed maxima are set on the manager before Fill(ui) runs near the end of the
        // method. Range and speed share the value 1500.
        ui.globalRangeMax = 1500; ui.globalHullMax = 100; ui.globalShieldMax = 100; ui.globalRechargeMax = 10;
        ui.globalAccuracyMax = 100; ui.globalBurstMax = 10; ui.globalSpeedMax = 1500;
        // The background's end alpha is 0.8 and its fade-in time is 0.5.
        ui.endAlphaBackground = 0.8f; ui.fadeBackgroundInTime = 0.5f;

        ui.tutorialMenu = UI("TutorialMenu", root);
        UI("TextBG", ui.tutorialMenu.transform, typeof(Image));
        // The TutorialController is filled before its text objects are created, and the loop below
        // appends to the textObjects list it holds afterwards.
        TutorialController tutorial = Fill(ui.tutorialMenu.AddComponent<TutorialController>());
        // Forty stages are built, so textObjects ends up with indices 0 to 39 in stage order. Only
        // TutorialText0 starts active.
        for (int stage = 0; stage < 40; stage++)
        {
            // Each tutorial text carries a Text and a UITextTypeWriter.
            GameObject text = UI("TutorialText" + stage, ui.tutorialMenu.transform, typeof(Text), typeof(UITextTypeWriter));
            text.SetActive(stage == 0);
            tutorial.textObjects.Add(text);
        }
        BuildMiniMap(root);
        // The capture point canvas must be built before the InputController wiring below, which
        // finds it by name under root.
        BuildCapturePointCanvas(root);
        // The manager is filled last, after every field this method assigns has been set.
        Fill(ui);
        // These windows are not created in this method and are read only after Fill(ui). Each is
        // switched off so the battle starts with all of them hidden.
        foreach (GameObject window in new[] { ui.toolTipHelpBoxes, ui.toolTipHelpBoxes2, ui.researchCompletedWindow, ui.sellConfirmationWindow,
            ui.chooseUnitSpawnPosition, ui.chooseAbilityTargetPosition, ui.gamePausedText, ui.targetingHelpWindow, ui.upgradingHelpWindow,
            ui.researchHelpWindow, ui.buildingHelpWindow, ui.buildingUnitsHelpWindow, ui.resourcesHelpWindow, ui.teleportHelpWindow,
            ui.boardingHelpWindow, ui.healthbarHelpWindow, ui.specialUnitsHelpWindow })
            window.SetActive(false);
        // HelpWindowsScript goes on a new HelpWindows object under root and gets only the
        // targeting help window, one of the windows just hidden.
        UI("HelpWindows", root).AddComponent<HelpWindowsScript>().targetingHelp = ui.targetingHelpWindow;
        canvas.AddComponent<MouseCursorHelper>();
        // The resolution scaler lists the canvas itself as an item holder. This relies on
        // itemHolders already being a list when the component is added.
        ResolutionUIScaler resolutionScaler = canvas.AddComponent<ResolutionUIScaler>();
        resolutionScaler.itemHolders.Add(canvas);

        // The camera's InputController opens these menus.
        InputController input = UnityEngine.Object.FindObjectOfType<InputController>();
        // When the scene has no InputController, the menus are still built but nothing is wired to
        // open them.
        if (input != null)
        {
            input.focusMenu = ui.focusMenu;
            // hangarFocusMenu was assigned in BuildFocusMenu, so it is read from the focus menu's
            // FocusController instead of being found by name.
            input.hangarFocusMenu = ui.focusMenu.GetComponent<FocusController>().hangarFocusMenu;
            // Find relies on BuildCapturePointCanvas having added CapturePointCanvas as a direct
            // child of root.
            input.capturePointCanvas = root.Find("CapturePointCanvas").gameObject;
        }
    }

    // The item shop and the item information beside the slot menus.
    static void BuildSubMenu(UIVisibilityManager ui, Transform root)
    {
        // The sub menu panel starts hidden. It holds the three shop lists, the three spec panels
        // and the hangar capacity texts.
        ui.buildSubMenu1 = MainUI.Panel("BuildSubMenu1", root, false);
        Transform menu = ui.buildSubMenu1.transform;
        UI("SubBackground", menu, typeof(Image));
        GameObject turretItems = UI("TurretItems", menu);
        GameObject pdItems = UI("PDTurretItems", menu);
        GameObject hangarItems = UI("HangarItems", menu);
        // Prefabs from Turrets/ and Hangars/ are merged, and Distinct drops any object loaded
        // twice, so an object found under both paths gets one shop entry. A Turret tagged
        // PointDefenseTurret goes to the point defence list, any other Turret to the turret list,
        // a playerHangar to the hangar list, and an object with neither gets no entry.
        foreach (GameObject turret in Resources.LoadAll<GameObject>("Turrets/").Concat(Resources.LoadAll<GameObject>("Hangars/")).Distinct())
        {
            if (turret.GetComponent<Turret>() != null)
                MainUI.ShopItem(turret.CompareTag("PointDefenseTurret") ? pdItems.transform : turretItems.transform, turret, SubMenuItem.MenuItem.Turret);
            else if (turret.GetComponent<playerHangar>() != null)
                MainUI.ShopItem(hangarItems.transform, turret, SubMenuItem.MenuItem.Hangar);
        }
        // Each list's RevealItemScript points at its own list, after the list's entries have been
        // added.
        foreach (GameObject items in new[] { turretItems, pdItems, hangarItems })
            items.AddComponent<RevealItemScript>().unitListParent = items;
        // For "HangarSpecs" this builds HangarInformation and BehaviorMode toggles (Defensive,
        // Aggressive). The two turret panels get TurretInformation and TargetMode toggles
        // (Nearest, Furthest, Strongest, Weakest). All three get the four TargetShipMode toggles.
        foreach (string specs in new[] { "TurretSpecs", "PDTurretSpecs", "HangarSpecs" })
        {
            GameObject spec = MainUI.Panel(specs, menu, false);
            GameObject information = UI(specs == "HangarSpecs" ? "HangarInformation" : "TurretInformation", spec.transform);
            GameObject sell = UI("SellInformation", information.transform);
            Text("SellCashText", sell.transform);
            Text("SellUpgradePointsText", sell.transform);
            MainUI.Toggles(spec.transform, "TargetShipMode", "Fighter", "LargeShip", "AnyShip", "Missile");
            if (specs == "HangarSpecs") MainUI.Toggles(spec.transform, "BehaviorMode", "Defensive", "Aggressive");
            else MainUI.Toggles(spec.transform, "TargetMode", "Nearest", "Furthest", "Strongest", "Weakest");
        }
        // The three hangar capacity texts sit directly on the sub menu, outside the spec panels.
        ui.hangarCapacityUsedNumber = Text("HangarCapacityUsedNumber", menu);
        ui.hangarCapacityUsedText = Text("HangarCapacityUsedText", menu);
        ui.maxHangarCapacityReachedText = Text("MaxHangarCapacityReachedText", menu);
    }

    // A built or browsed item's parameters (sliders) and its upgrade slots.
    static void BuildItemParameters(UIVisibilityManager ui, Transform root)
    {
        // The parameters panel starts hidden. It holds seven label texts and the ItemParameters
        // group of sliders.
        ui.turretParametersMenu = MainUI.Panel("TurretParametersMenu", root, false);
        Transform parameters = ui.turretParametersMenu.transform;
        foreach (string name in new[] { "Accuracy", "HullDamage", "ShieldDamage", "Range", "RechargeTime", "Burst", "Speed" }) Text(name, parameters);
        ui.itemParameters = UI("ItemParameters", parameters);
        // Passing true gives each parameter slider an inactive ImprovementSlider child.
        ui.rangeSlider = MainUI.Slider("RangeSlider", ui.itemParameters.transform, true);
        ui.hullDamageSlider = MainUI.Slider("HullDamageSlider", ui.itemParameters.transform, true);
        ui.shieldDamageSlider = MainUI.Slider("ShieldDamageSlider", ui.itemParameters.transform, true);
        ui.rechargeSlider = MainUI.Slider("RechargeSlider", ui.itemParameters.transform, true);
        ui.accuracySlider = MainUI.Slider("AccuracySlider", ui.itemParameters.transform, true);
        ui.burstSlider = MainUI.Slider("BurstSlider", ui.itemParameters.transform, true);
        ui.speedSlider = MainUI.Slider("SpeedSlider", ui.itemParameters.transform, true);

        ui.turretUpgradesMenu = MainUI.Panel("TurretUpgradesMenu", root, false);
        ui.upgradeItems = UI("UpgradeItems", ui.turretUpgradesMenu.transform);
        // The names array fixes the order of slots: index 0 is accuracy and index 6 is speed. The
        // assignments below depend on this order, so both must change together.
        GameObject[] slots = new[] { "AccuracyUpgrSlot", "HullDamageUpgrSlot", "ShieldDamageUpgrSlot", "RangeUpgrSlot", "RechargeUpgrSlot", "BurstUpgrSlot", "SpeedUpgrSlot" }
            .Select(name => Button(name, ui.upgradeItems.transform).gameObject).ToArray();
        // Each of the seven slots gets three images, UpgradeSlot1 to UpgradeSlot3.
        foreach (GameObject slot in slots)
            for (int i = 1; i <= 3; i++) UI("UpgradeSlot" + i, slot.transform, typeof(Image));
        ui.accuracyUpgrSlot = slots[0]; ui.hullDamageUpgrSlot = slots[1]; ui.shieldDamageUpgrSlot = slots[2]; ui.rangeUpgrSlot = slots[3];
        ui.rechargeUpgrSlot = slots[4]; ui.burstUpgrSlot = slots[5]; ui.speedUpgrSlot = slots[6];
        // The upgrade button holds an UpgradeCost text child.
        ui.upgradeButton = Button("UpgradeButton", ui.turretUpgradesMenu.transform).gameObject;
        Text("UpgradeCost", ui.upgradeButton.transform);
    }

    // The unit shop: the player's units of the build lists (Resources "Objects/"), their statistics and the build queue.
    static GameObject BuildReinforcementMenu(Transform root)
    {
        // The shop panel starts hidden. Its two scroll areas hold the ready-made units
        // (reinforcement and defensive lists) and the saved designs (two lists of their own).
        GameObject menu = MainUI.Panel("ReinforcementMenu", root, false);
        ReinforcementMenuScript shop = menu.AddComponent<ReinforcementMenuScript>();
        shop.unitItems = UI("UnitItems", menu.transform, typeof(ScrollRect));
        shop.designedUnitItems = UI("DesignedUnitItems", menu.transform, typeof(ScrollRect));
        shop.reinforcemenetUnitList = UI("ReinforcementUnitList", shop.unitItems.transform);
        shop.defensiveUnitList = UI("DefensiveUnitList", shop.unitItems.transform);
        shop.reinforcemenDesignUnitList = UI("ReinforcementDesignUnitList", shop.designedUnitItems.transform);
        shop.defensiveSavedUnitList = UI("DefensiveSavedUnitList", shop.designedUnitItems.transform);
        // Every prefab under Objects/ is checked. Only a player-faction unit with a ShipAI and a
        // ShipSprite child, a cost other than zero and no Battlestation tag gets an entry.
        foreach (GameObject unit in Resources.LoadAll<GameObject>("Objects/"))
        {
            ShipAI shipAI = unit.GetComponent<ShipAI>();
            Transform sprite = unit.transform.Find("ShipSprite");
            // The faction and cost tests call GetComponent<ShipUnit> on the sprite. They come
            // after the null checks, so they run only on units that have a ShipSprite child.
            if (shipAI == null || sprite == null || sprite.GetComponent<ShipUnit>().faction != GameController.Faction.Player || unit.CompareTag("Battlestation")
                || sprite.GetComponent<ShipUnit>().cost == 0) continue; // no price, not sold: the hangars' fighters, the reinforcements' frigate
            // Units whose unitType is Station go to the defensive list, and every other unit goes
            // to the reinforcement list.
            GameObject entry = MainUI.UnitEntry(shipAI.unitType == ShipAI.UnitType.Station ? shop.defensiveUnitList.transform : shop.reinforcemenetUnitList.transform, unit);
            // A unit with an entry in Prefabs.unlocks gets a PermanenceItem under its entry, with
            // the default XP cost of 0.
            if (Prefabs.unlocks.TryGetValue(unit.name, out GameStats.UnlockableItem unlock)) MainUI.LockedByXP(entry.transform, unlock);
        }
        // The reveal scripts are added only to the two ready-made lists; the two design lists get
        // none here.
        foreach (GameObject list in new[] { shop.reinforcemenetUnitList, shop.defensiveUnitList })
            list.AddComponent<RevealItemScript>().unitListParent = list;

        // The information object is stored on the shop and also carries the UnitInformation script
        // that the lines below fill.
        GameObject information = UI("UnitInformation", menu.transform);
        shop.unitInformation = information;
        UnitInformation info = information.AddComponent<UnitInformation>();
        Transform statistics = UI("Statistics", information.transform).transform;
        // Passing false gives these statistic sliders no improvement slider.
        info.hullSlider = MainUI.Slider("HullSlider", statistics, false);
        info.shieldSlider = MainUI.Slider("ShieldSlider", statistics, false);
        info.turretsSlider = MainUI.Slider("TurretsSlider", statistics, false);
        info.hangarsSlider = MainUI.Slider("HangarsSlider", statistics, false);
        info.pointDefenseSlider = MainUI.Slider("PointDefenseSlider", statistics, false);
        info.marinesSlider = MainUI.Slider("MarinesSlider", statistics, false);
        info.visionSlider = MainUI.Slider("VisionSlider", statistics, false);
        info.speedSlider = MainUI.Slider("SpeedSlider", statistics, false);
        info.costText = UI("CostText", information.transform, typeof(Text));
        // The name given here is not "UnitArea", so the area sits directly under the information
        // object without a UnitSprite wrapper.
        info.selectedUnitArea = MainUI.UnitArea(information.transform, "SelectedUnitArea");
        info.installedItemsItemHolder = UI("InstalledItemsItemHolder", information.transform);
        info.installedItemsItemHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        info.buildQueueContentParent = UI("BuildQueueContent", information.transform);
        // The first entry of each list is the default. When a list is empty, its defaults stay
        // unset.
        Transform firstUnit = shop.reinforcemenetUnitList.transform.childCount > 0 ? shop.reinforcemenetUnitList.transform.GetChild(0) : null;
        Transform firstStation = shop.defensiveUnitList.transform.childCount > 0 ? shop.defensiveUnitList.transform.GetChild(0) : null;
        if (firstUnit != null)
        {
            // These paths follow the layout that UnitEntry builds: UnitSprite/UnitArea and
            // UnitSprite/SubItemButton.
            info.defaultUnitArea = firstUnit.Find("UnitSprite/UnitArea").gameObject;
            info.defaultUnitButton = firstUnit.Find("UnitSprite/SubItemButton").GetComponent<Button>();
        }
        if (firstStation != null)
        {
            info.defaultDefensiveUnitArea = firstStation.Find("UnitSprite/UnitArea").gameObject;
            info.defaultDefensiveUnitButton = firstStation.Find("UnitSprite/SubItemButton").GetComponent<Button>();
        }
        // The unit's picture in up to three image parts: UnitImagePartScaler.OnClickUnit(an entry's ImageParts).
        GameObject partScaler = UI("UnitImagePartScaler", information.transform);
        // The three image parts start with blank sprites named ImagePart1 to ImagePart3. Each shop
        // entry's ImageParts, by contrast, has only ImagePart1.
        GameObject unitImageParts = UI("UnitImageParts", partScaler.transform);
        unitImageParts.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        for (int i = 1; i <= 3; i++) UI("ImagePart" + i, unitImageParts.transform, typeof(Image)).GetComponent<Image>().sprite = BlankSprite("ImagePart" + i);
        // The part scaler's defaults come from the first reinforcement entry, and it shares the
        // default button with UnitInformation.
        UnitImagePartScaler imagePartScaler = partScaler.AddComponent<UnitImagePartScaler>();
        if (firstUnit != null)
        {
            imagePartScaler.defaultImageParts = firstUnit.Find("ImageParts").gameObject;
            imagePartScaler.defaultUnitButton = info.defaultUnitButton;
        }
        // Fill is called with six field names alongside the UnitInformation component.
        Fill(info, "unitPrefab", "selectedCapturePoint", "selectedCapturePointBuildSlot", "selectedCapturePointBuildTransform", "selectedBuildTurret", "selectedBuildQueueItem");
        // The turret, point defence and hangar maxima (8, 12 and 5) equal the slot counts of the
        // unit build menu in BuildMainUI.
        info.globalUnitHullMax = 5000; info.globalUnitShieldMax = 5000; info.globalUnitTurretsMax = 8; info.globalUnitHangarsMax = 5;
        info.globalUnitPointDefenseMax = 12; info.globalUnitMarinesMax = 200; info.globalVisionRangeMax = 30; info.globalSpeedMax = 300;
        // The shop script is filled only after its lists, entries and information have been built.
        Fill(shop);
        return menu;
    }

    // The research menu: its trees researchTrees/ResearchTreeN/AbilityN/<ResearchObject>/<icon>, inside ResearchItems.
    // Each tree is one ResearchController research; the last four are locked by their PermanenceItem until unlocked with XP.
    static readonly ResearchObject.Research[] researches = { ResearchObject.Research.EngineMod, ResearchObject.Research.ShieldMod, ResearchObject.Research.HullMod,
        ResearchObject.Research.ImprovedVision, ResearchObject.Research.ImprovedScrap, ResearchObject.Research.MarineTraining, ResearchObject.Research.HomingMod,
        ResearchObject.Research.RapidFireMod, ResearchObject.Research.AreaOfEffectMod, ResearchObject.Research.AdvancedTurrets };
    /// <summary>
    /// Tree N (1 to 10) uses researches[N - 1]. For example, tree 7 gets HomingMod, the seventh
    /// element.
    /// </summary>
    static ResearchMenuScript BuildResearchMenu(Transform root)
    {
        GameObject menu = UI("ResearchMenu", root);
        ResearchMenuScript research = menu.AddComponent<ResearchMenuScript>();
        research.researchItems = MainUI.Panel("ResearchItems", menu.transform, false);
        research.researchTrees = UI("ResearchTrees", research.researchItems.transform);
        // Each tree object is named ResearchTree1 to ResearchTree10, and ResearchAbilities gives
        // it four ability slots.
        for (int tree = 1; tree <= 10; tree++)
        {
            GameObject researchTree = UI("ResearchTree" + tree, research.researchTrees.transform);
            MainUI.ResearchAbilities(researchTree.transform, tree, researches[tree - 1]);
            // Trees 7 to 10 are locked. Tree 7 uses ResearchTreeHoming + 0 and tree 10 uses
            // ResearchTreeHoming + 3, which matches the array's last four entries starting with
            // HomingMod. This depends on those four unlockable values being consecutive in the
            // enum.
            if (tree > 6) MainUI.LockedByXP(researchTree.transform, GameStats.UnlockableItem.ResearchTreeHoming + (tree - 7));
        }
        // Every public field of ResearchMenuScript whose name ends in TimeFactor is set to 1f
        // through reflection, so a field added later with that suffix gets the same value without
        // changing this line.
        foreach (var factor in typeof(ResearchMenuScript).GetFields().Where(f => f.Name.EndsWith("TimeFactor"))) factor.SetValue(research, 1f);
        // Both the Button and its GameObject are stored for the start and cancel buttons.
        research.startResearch = Button("StartResearchButton", menu.transform);
        research.startResearchButton = research.startResearch.gameObject;
        research.cancelResearch = Button("CancelResearchButton", menu.transform);
        research.cancelResearchButton = research.cancelResearch.gameObject;
        research.underResearchButton = Button("UnderResearchButton", menu.transform).gameObject;
        // The seven objects switched off below are read after Fill(research), and each is
        // deactivated so the menu opens with none of them shown.
        Fill(research);
        foreach (GameObject text in new[] { research.researchStoppedText, research.researchStartedText, research.researchCompletedText,
            research.researchAvailableText, research.researchNotAvailableText, research.researchCompletedUIIcon, research.abilityBarArrowIndicators })
            text.SetActive(false);
        return research;
    }

    // The focus menu: focus fire on the selected enemy, cease fire, hangar focus.
    static GameObject BuildFocusMenu(Transform root)
    {
        // The FocusMenu object holds the FocusController. Its unit button canvas holds the enemy
        // focus toggles, and its hangar focus menu holds eighteen items.
        GameObject menu = UI("FocusMenu", root);
        FocusController focus = menu.AddComponent<FocusController>();
        focus.unitButtonCanvas = UI("UnitButtonCanvas", menu.transform);
        GameObject buttons = UI("FocusButtons", UI("EnemyUnitFocus", focus.unitButtonCanvas.transform).transform);
        foreach (string name in new[] { "MissileFocus", "EnergyFocus", "ProjectileFocus" })
        {
            Toggle toggle = UI(name, buttons.transform, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            // The listener ignores the new value, so both switching on and switching off call
            // ClickFocusWithTurret with that toggle.
            toggle.onValueChanged.AddListener(on => focus.ClickFocusWithTurret(toggle));
        }
        focus.hangarFocusMenu = UI("HangarFocusMenu", menu.transform);
        focus.focusItemsHolder = UI("FocusItemsHolder", focus.hangarFocusMenu.transform);
        // Eighteen hangar focus items, FocusItem1 to FocusItem18, all start hidden. Each listener
        // passes its own item, because item is declared inside the loop.
        for (int i = 1; i <= 18; i++)
        {
            GameObject item = UI("FocusItem" + i, focus.focusItemsHolder.transform, typeof(Image), typeof(Toggle));
            item.GetComponent<Toggle>().onValueChanged.AddListener(on => focus.OnClickFocusHangarButton(item));
            item.SetActive(false);
        }
        // MainCamera finds the camera by its tag, so the main camera must be in the scene before
        // this menu is built.
        focus.mainCamera = MainUI.MainCamera();
        Fill(focus, "targetUnit");
        return menu;
    }

    /// <summary>
    /// The ability bar has four tagged slots. Slot 1 holds a nuke ability, and a range circle is
    /// drawn in the world.
    /// </summary>
    static void BuildAbilityBar(Transform root, GameObject arrowIndicators)
    {
        GameObject bar = UI("AbilityBar", root);
        AbilitiesController abilities = bar.AddComponent<AbilitiesController>();
        for (int i = 1; i <= 4; i++)
        {
            Button slot = Button("AbilitySlot" + i, bar.transform);
            // Every slot carries the AbilityBarSlot tag.
            slot.tag = "AbilityBarSlot";
            // Each click passes that slot's own GameObject, since slot is declared inside the
            // loop.
            slot.onClick.AddListener(() => abilities.OnclickAbilitySlot(slot.gameObject));
        }
        // The first slot holds a nuke: a bolt of the bolt pool that bursts on the enemies where it lands.
        AbilityObject nuke = UI("NukeAbility", bar.transform.Find("AbilitySlot1"), typeof(Image), typeof(AbilityObject)).GetComponent<AbilityObject>();
        // The nuke fires the nukeBolt of the BoltPoolManager on Prefabs.boltPoolManager, so that
        // pool must exist before the UI is built.
        nuke.abilityProjectileObject = Prefabs.boltPoolManager.GetComponent<BoltPoolManager>().nukeBolt;
        // The nuke has a range of 12, a projectile speed of 6 and an effect radius of 2.5, and it
        // hits enemy units.
        nuke.range = 12f;
        nuke.projectileSpeed = 6f;
        nuke.affectsEnemyUnits = true;
        nuke.effectRadius = 2.5f;
        abilities.abilityBarArrowIndicators = arrowIndicators;
        AbilityTurret turret = UnityEngine.Object.FindObjectOfType<AbilityTurret>();
        // When the scene has no AbilityTurret, specialTurret stays unset.
        if (turret != null) abilities.specialTurret = turret.gameObject;
        // The range circle has no parent, so it is a world object with a LineRenderer and not part
        // of the canvas.
        abilities.rangeCircle = Obj("AbilityRangeCircle", null, typeof(LineRenderer));
        // The circle is drawn around the object named Battlestation. When GameObject.Find returns
        // null, the circle is drawn around itself instead.
        abilities.rangeCircle.AddComponent<CircleRenderer>().objectToDrawAround = GameObject.Find("Battlestation") ?? abilities.rangeCircle;
        Fill(abilities, "selectedResearchMenuAbility");
    }

    static GameObject BuildBoardingMenu(Transform root)
    {
        // The boarding script stays on the BoardingMenu object, while its MenuScreen panel starts
        // hidden.
        GameObject menu = UI("BoardingMenu", root);
        BoardingUnitsScript boarding = menu.AddComponent<BoardingUnitsScript>();
        boarding.menuScreen = MainUI.Panel("MenuScreen", menu.transform, false);
        boarding.playerUnitArea = UI("PlayerUnitArea", boarding.menuScreen.transform);
        boarding.enemyUnitArea = UI("EnemyUnitArea", boarding.menuScreen.transform);
        // The name "BoardingUnitArea" puts this drawing area directly under the menu screen.
        boarding.boardingUnitArea = MainUI.UnitArea(boarding.menuScreen.transform, "BoardingUnitArea");
        boarding.playerUnitArea.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        boarding.enemyUnitArea.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        boarding.soldierSprite = MainUI.SmallSprite("Soldier");
        boarding.soldierDeathSprite = MainUI.SmallSprite("SoldierDeath");
        // A boarding battle lasts 5.
        boarding.battleLength = 5f;
        Fill(boarding);
        return menu;
    }

    // The in-game options: the script stays live, its menu (OptionsMenuHolder) opens and closes.
    static GameObject BuildInGameOptions(Transform root)
    {
        // The InGameOptions object carries the script. Its options panel starts closed and its
        // binds panel starts open.
        GameObject options = UI("InGameOptions", root);
        InGameOptionsScript script = options.AddComponent<InGameOptionsScript>();
        script.optionsMenuHolder = MainUI.Panel("OptionsMenuHolder", options.transform, false);
        Transform menu = script.optionsMenuHolder.transform;
        // Start writes each key into its bind button's Text, which it finds only on active objects: the binds panel starts open.
        script.pcBindsHolder = MainUI.Panel("PCBindsHolder", options.transform, true);
        Transform binds = script.pcBindsHolder.transform;
        // Each key name becomes a button with a Text child, under one of three holders of 11, 11
        // and 7 keys.
        script.bindButtonsHolder1 = MainUI.BindButtons(binds, "BindButtonsHolder1", "speed1X", "speed2X", "speed4X", "openReinforcementMenu", "openResearchMenu",
            "openUpgradeMenu", "revealBuildButtons", "revealRepairButtons", "selectUnit", "action", "panMap");
        script.bindButtonsHolder2 = MainUI.BindButtons(binds, "BindButtonsHolder2", "pause", "keyZoomIn", "keyZoomOut", "panMapUp", "panMapLeft", "panMapDown",
            "panMapRight", "stopSelectedUnits", "selectAllShipsInScreen", "addUnitSelection", "removeUnitSelection");
        script.bindButtonsHolder3 = MainUI.BindButtons(binds, "BindButtonsHolder3", "redefineControlGroup", "controlGroup1", "controlGroup2", "controlGroup3",
            "controlGroup4", "controlGroup5", "controlGroup6");
        // Seven toggle buttons, each with an OffIcon image, are created under the options panel
        // and fetched back by name.
        foreach (string name in new[] { "MusicMuteButton", "SoundMuteButton", "EdgeScrollOnOffButton", "MinimapOnOffButton", "AutoDeselectOnOffButton",
            "EnableSquadOnOffButton", "FullscreenOnOffButton" })
            UI("OffIcon", Button(name, menu).transform, typeof(Image));
        script.musicMuteButton = menu.Find("MusicMuteButton").gameObject;
        script.soundMuteButton = menu.Find("SoundMuteButton").gameObject;
        script.edgeScrollOnOffButton = menu.Find("EdgeScrollOnOffButton").gameObject;
        script.minimapOnOffButton = menu.Find("MinimapOnOffButton").gameObject;
        script.autoDeselectOnOffButton = menu.Find("AutoDeselectOnOffButton").gameObject;
        script.enableSquadOnOffButton = menu.Find("EnableSquadOnOffButton").gameObject;
        script.fullscreenOnOffButton = menu.Find("FullscreenOnOffButton").gameObject;
        // The fog of war colour is set to mid grey, fully opaque.
        script.fogOfWarColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        Fill(script);
        // These five windows are read after Fill(script) and switched off, so the options open
        // without any of them shown.
        foreach (GameObject window in new[] { script.waitingForKeyScreen, script.saveConfirmationWindow, script.quitConfirmationWindow,
            script.surrenderConfirmationWindow, script.screenSettingsMenu })
            window.SetActive(false);
        return script.optionsMenuHolder;
    }

    // The crew screen shown at the start of a battle: the script stays live, its screen closes on start.
    static GameObject BuildCrewSelection(Transform root)
    {
        // The CrewSelection object stays active; only its CrewSelectionScreen panel starts hidden.
        GameObject crew = UI("CrewSelection", root);
        CrewSelection selection = crew.AddComponent<CrewSelection>();
        selection.crewSelectionScreen = MainUI.Panel("CrewSelectionScreen", crew.transform, false);
        Transform screen = selection.crewSelectionScreen.transform;
        // Each icon area is 400 by 100.
        selection.availableUnitsIconArea = MainUI.IconArea("AvailableUnitsIconArea", screen);
        selection.scientistIconsArea = MainUI.IconArea("ScientistIconArea", screen);
        selection.engineerIconsArea = MainUI.IconArea("EngineerIconArea", screen);
        selection.pilotIconsArea = MainUI.IconArea("PilotIconArea", screen);
        selection.marineIconsArea = MainUI.IconArea("MarineIconArea", screen);
        selection.availableSprite = MainUI.SmallSprite("Available");
        selection.scientistSprite = MainUI.SmallSprite("Scientist");
        selection.engineerSprite = MainUI.SmallSprite("Engineer");
        selection.pilotSprite = MainUI.SmallSprite("Pilot");
        selection.marineSprite = MainUI.SmallSprite("Marine");
        // A group holds at most 30 units. The ratios are 1, except the pilot-to-station and
        // marine-to-ship ratios, which are 0.5.
        selection.maxUnitsForAGroup = 30;
        selection.scientistToResearchRatio = 1f; selection.scientistToResourceRatio = 1f;
        selection.engineerToShipRatio = 1f; selection.engineerToBuildRatio = 1f;
        selection.pilotToHangarRatio = 1f; selection.pilotToStationRatio = 0.5f;
        selection.marineToShipRatio = 0.5f; selection.marineToMarineRatio = 1f;
        Fill(selection);
        return selection.crewSelectionScreen;
    }

    static GameObject BuildNotificationInformation(Transform root)
    {
        // The notification's content holder starts hidden; its title and body texts sit inside it.
        GameObject notification = UI("NotificationInformation", root);
        NotificationInformation information = notification.AddComponent<NotificationInformation>();
        information.contentHolder = MainUI.Panel("ContentHolder", notification.transform, false);
        information.notificationTitleText = UI("NotificationTitleText", information.contentHolder.transform, typeof(Text), typeof(Localize)).GetComponent<Text>();
        // The body text also has a UITextTypeWriter; the title has only a Localize.
        information.notificationText = UI("NotificationText", information.contentHolder.transform, typeof(Text), typeof(Localize), typeof(UITextTypeWriter)).GetComponent<Text>();
        return notification;
    }

    /// <summary>
    /// Every public GameObject field of SituationMessages gets its own banner through reflection.
    /// </summary>
    static void BuildSituationMessages(Transform root)
    {
        // Each message a banner whose image and text blink while it is shown.
        SituationMessages messages = UI("SituationMessages", root).AddComponent<SituationMessages>();
        foreach (var field in typeof(SituationMessages).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            // The object name is the field name with its first letter in upper case. For example,
            // battlestationUnderAttack gives BattlestationUnderAttack.
            GameObject message = UI(char.ToUpper(field.Name[0]) + field.Name.Substring(1), messages.transform, typeof(Image), typeof(PingPongAlpha));
            UI("Text", message.transform, typeof(Text), typeof(PingPongTextAlpha));
            // The banner is written back into the field that named it.
            field.SetValue(messages, message);
        }
        // Only these five banners are switched off; any other GameObject field's banner stays
        // active.
        foreach (GameObject message in new[] { messages.battlestationUnderAttack, messages.unitCompleted, messages.stationCompleted, messages.unitUnderAttack, messages.stationUnderAttack })
            message.SetActive(false);
    }

    static GameObject BuildMouseToolTip(Transform root)
    {
        // The tooltip's BG child, with its text, starts hidden, and MouseToolTip is added after
        // those children exist.
        GameObject toolTip = UI("MouseToolTip", root);
        GameObject background = UI("BG", toolTip.transform, typeof(Image));
        UI("Text", background.transform, typeof(Text), typeof(Localize));
        background.SetActive(false);
        toolTip.AddComponent<MouseToolTip>();
        return toolTip;
    }

    // The minimap: its camera and the parent of the map markers are world objects.
    static void BuildMiniMap(Transform root)
    {
        // The minimap's camera and item parent are created with no parent, outside the canvas.
        MiniMap miniMap = UI("MiniMap", root).AddComponent<MiniMap>();
        miniMap.miniMapCamera = Obj("MiniMapCamera", null, typeof(Camera)).GetComponent<Camera>();
        miniMap.miniMapItemsParent = Obj("MiniMapItems");
        miniMap.miniMapHolder = UI("MiniMapHolder", miniMap.transform);
        // The map image is 300 by 300 and carries a MiniMapPosition.
        UI("MiniMapImage", miniMap.miniMapHolder.transform, typeof(Image), typeof(MiniMapPosition)).GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
        Fill(miniMap);
    }

    // The capture point popup (owner, income, build slots); the camera's InputController opens it.
    static void BuildCapturePointCanvas(Transform root)
    {
        // The area panel and the build panel both start hidden under CapturePointCanvas.
        GameObject canvas = UI("CapturePointCanvas", root);
        CapturePointCanvasScript script = canvas.AddComponent<CapturePointCanvasScript>();
        script.capturePointArea = MainUI.Panel("CapturePointArea", canvas.transform, false);
        script.capturePointBuildCanvas = MainUI.Panel("CapturePointBuildCanvas", canvas.transform, false);
        // The four build slot buttons are created but not stored on the script.
        foreach (string slot in new[] { "BuildSlotTopLeft", "BuildSlotTopRight", "BuildSlotBottomLeft", "BuildSlotBottomRight" })
            Button(slot, script.capturePointBuildCanvas.transform);
        script.guardianForceStrength = UI("GuardianForceStrength", script.capturePointArea.transform);
        // The guardian strength shows two images, Strength1 and Strength2.
        for (int i = 1; i <= 2; i++) UI("Strength" + i, script.guardianForceStrength.transform, typeof(Image));
        script.mainCamera = MainUI.MainCamera();
        // Fill is called with the field name capturePoint alongside the script.
        Fill(script, "capturePoint");
    }

    // UI prefabs the game loads from Resources: build queue items, resolution list items, the unit canvases.
    public static void RegisterUIPrefabs()
    {
        // Everything in this block is built inside Prefab.Build, and each object is registered
        // under a Resources path.
        using (Prefab.Build())
        {
            GameObject queueItem = UI("BuildQueueItem", null, typeof(Image), typeof(Button), typeof(BuildQueueItem));
            // The queue item's BuildQueueItem points at the Button on the same object.
            queueItem.GetComponent<BuildQueueItem>().button = queueItem.GetComponent<Button>();
            // The name "QueueItem" puts the drawing area straight under the queue item, with no
            // UnitSprite level.
            MainUI.UnitArea(queueItem.transform, "QueueItem");
            UI("UnderConstructionIcon", queueItem.transform, typeof(Image)).SetActive(false);
            Resources.Register("UIElements/BuildQueueItem", queueItem);

            // A resolution list item is a button with a Text child.
            GameObject resolutionItem = Button("ResolutionItem", null).gameObject;
            Text("Text", resolutionItem.transform);
            Resources.Register("UIElements/ResolutionItem", resolutionItem);

            // Saved inactive, as the game sets each up under its unit before it wakes.
            GameObject buttonCanvas = UI("UnitButtonCanvas", null, typeof(Canvas));
            Button("EngineeringButton", buttonCanvas.transform);
            // The toggle button inside the unit canvas starts hidden.
            Button("ToggleOnOffButton", buttonCanvas.transform).gameObject.SetActive(false);
            Transform repair = Button("RepairButton", buttonCanvas.transform).transform;
            // The repair button holds three icons, one each for cash, upgrade and time, and each
            // icon has its own text.
            Text("CashTextEdit", UI("CashIcon", repair, typeof(Image)).transform);
            Text("UpgradeTextEdit", UI("UpgradeIcon", repair, typeof(Image)).transform);
            Text("TimeTextEdit", UI("TimeIcon", repair, typeof(Image)).transform);
            buttonCanvas.AddComponent<UnitCanvasScript>();
            buttonCanvas.SetActive(false);
            Resources.Register("UserInterface/UnitButtonCanvas", buttonCanvas);

            GameObject informationCanvas = UI("UnitInformationCanvas", null, typeof(Canvas), typeof(UnitInformationCanvas));
            // The information canvas is also registered while inactive.
            informationCanvas.SetActive(false);
            Resources.Register("UserInterface/UnitInformationCanvas", informationCanvas);
        }
    }

    // Small builders of the battle UI's repeated parts.
    static class MainUI
    {
        /// <summary>
        /// Every panel carries an Image, and its active state is set right after it is built.
        /// </summary>
        public static GameObject Panel(string name, Transform parent, bool active)
        {
            GameObject panel = UI(name, parent, typeof(Image));
            panel.SetActive(active);
            return panel;
        }

        /// <summary>
        /// Buttons are named prefix1 to prefixN, each gets the given tag, and they are returned in
        /// that order. A count of 0 returns an empty list.
        /// </summary>
        public static List<GameObject> SlotButtons(Transform parent, string prefix, int count, string tag)
        {
            List<GameObject> slots = new List<GameObject>();
            for (int i = 1; i <= count; i++)
            {
                GameObject slot = Button(prefix + i, parent).gameObject;
                slot.tag = tag;
                slots.Add(slot);
            }
            return slots;
        }

        // A slider with its number text and, for item parameters, the slider showing an upgrade's improvement.
        public static Slider Slider(string name, Transform parent, bool improvement)
        {
            // The slider always gets a SliderNumber text. Only with improvement set does it also
            // get an inactive ImprovementSlider.
            Slider slider = UI(name, parent, typeof(Image), typeof(Slider)).GetComponent<Slider>();
            Text("SliderNumber", slider.transform);
            if (improvement) UI("ImprovementSlider", slider.transform, typeof(Image), typeof(Slider)).SetActive(false);
            return slider;
        }

        // parent/<group>/ToggleGroup/<toggle>...
        public static void Toggles(Transform parent, string group, params string[] names)
        {
            // All the toggles share one ToggleGroup, so turning one on turns off the others in its
            // group.
            ToggleGroup toggleGroup = UI("ToggleGroup", UI(group, parent).transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            foreach (string name in names) UI(name, toggleGroup.transform, typeof(Image), typeof(Toggle)).GetComponent<Toggle>().group = toggleGroup;
        }

        public static GameObject BindButtons(Transform parent, string holder, params string[] keys)
        {
            // Each key becomes a button named after it, with a Text child.
            GameObject buttons = UI(holder, parent);
            foreach (string key in keys) Text("Text", Button(key, buttons.transform).transform);
            return buttons;
        }

        // A research tree's slots, <tree>/AbilityN/ResearchT_N (its ResearchObject, term and icon); the homing tree's first
        // research makes the missile turret available (its statistics shown in the star map's XP unlock window).
        public static void ResearchAbilities(Transform tree, int number, ResearchObject.Research research)
        {
            // For tree 3, these are Ability1 to Ability4 holding Research3_1 to Research3_4.
            for (int ability = 1; ability <= 4; ability++)
            {
                GameObject slot = Button("Ability" + ability, tree).gameObject;
                GameObject researchObject = UI("Research" + number + "_" + ability, slot.transform, typeof(ResearchObject), typeof(LocalizeTermHolder));
                researchObject.GetComponent<ResearchObject>().research = research;
                // Only HomingMod's first ability gets an item, the MissileTurret prefab loaded
                // from Resources.
                if (research == ResearchObject.Research.HomingMod && ability == 1)
                    researchObject.GetComponent<ResearchObject>().researchItem = (GameObject)Resources.Load("Turrets/MissileTurret");
                LocalizeTermHolder terms = researchObject.GetComponent<LocalizeTermHolder>();
                // The title and the term are both set to the object's name, such as Research7_1.
                terms._Title = researchObject.name;
                terms._Term = researchObject.name;
                UI("Icon", researchObject.transform, typeof(Image));
            }
        }

        // The PermanenceItem beside a slot, which locks it until the item is unlocked with XP (then its "LockedIcon" goes).
        public static void LockedByXP(Transform slot, GameStats.UnlockableItem item, int xpCost = 0)
        {
            // The item and its XP cost are set on the PermanenceItem, which has a LockedIcon image
            // as its child.
            PermanenceItem permanenceItem = UI("PermanenceItem", slot, typeof(PermanenceItem)).GetComponent<PermanenceItem>();
            permanenceItem.unlockableItem = item;
            permanenceItem.xpCost = xpCost;
            UI("LockedIcon", permanenceItem.transform, typeof(Image));
        }

        // A drawing area for a unit's sprites (DrawSprites draws into itself).
        public static GameObject UnitArea(Transform parent, string name = "UnitArea")
        {
            // With the default name, the area goes under a new UnitSprite child, so the path is
            // parent/UnitSprite/UnitArea. With any other name, it goes directly under the parent.
            GameObject area = UI(name, name == "UnitArea" ? UI("UnitSprite", parent).transform : parent);
            // The DrawSprites component's ParentPanel is the area itself.
            area.AddComponent<DrawSprites>().ParentPanel = area;
            return area;
        }

        // A shop entry of a unit: <entry>/UnitSprite/UnitArea (the unit drawn), <entry>/UnitSprite/SubItemButton and <entry>/ImageParts.
        public static GameObject UnitEntry(Transform list, GameObject unit)
        {
            GameObject entry = UI(unit.name, list, typeof(RevealItem));
            // When the unit has no entry in Prefabs.reveals, GetValueOrDefault returns the default
            // value.
            entry.GetComponent<RevealItem>().showOnConditionMet = Prefabs.reveals.GetValueOrDefault(unit.name);
            // The entry draws the unit prefab itself.
            UnitArea(entry.transform).GetComponent<DrawSprites>().objectToDrawFrom = unit;
            Button("SubItemButton", entry.transform.Find("UnitSprite"));
            // ImageParts gets only ImagePart1, with the sprite of the prefab's ShipSprite
            // SpriteRenderer.
            GameObject imageParts = UI("ImageParts", entry.transform, typeof(UIImageSpriteMarker));
            imageParts.GetComponent<UIImageSpriteMarker>().unitPrefab = unit;
            UI("ImagePart1", imageParts.transform, typeof(Image)).GetComponent<Image>().sprite = unit.transform.Find("ShipSprite").GetComponent<SpriteRenderer>().sprite;
            return entry;
        }

        // A saved design's entry: as a unit's entry, with the DesignedUnitHelper that saves it.
        public static GameObject DefaultUnitDesign()
        {
            // The design template is built inside Prefab.Build. It has the UnitSprite/UnitArea and
            // UnitSprite/SubItemButton paths of a unit entry, but no ImageParts or RevealItem.
            using (Prefab.Build())
            {
                GameObject design = UI("DesignedUnit", null, typeof(DesignedUnitHelper));
                UnitArea(design.transform);
                Button("SubItemButton", design.transform.Find("UnitSprite"));
                return design;
            }
        }

        // An item of the turret, point defence or hangar shop (ItemButton shows it, TurretBuyButton buys it), with the icon placed
        // on the slot bought for (Icons/<name>, where a loaded game finds it).
        public static void ShopItem(Transform list, GameObject item, SubMenuItem.MenuItem menuItem)
        {
            // The entry is named after the item and gets its reveal condition the same way as
            // UnitEntry.
            GameObject entry = UI(item.name, list, typeof(RevealItem));
            entry.GetComponent<RevealItem>().showOnConditionMet = Prefabs.reveals.GetValueOrDefault(item.name);
            Button("ItemButton", entry.transform);
            Button("TurretBuyButton", entry.transform);
            UI("CashImage", entry.transform, typeof(Image));
            Text("CostText", entry.transform);
            SubMenuItem subMenuItem = entry.AddComponent<SubMenuItem>();
            subMenuItem.menuItem = menuItem;
            subMenuItem.turret = item;
            LocalizeTermHolder terms = item.GetComponent<LocalizeTermHolder>();
            // Without a LocalizeTermHolder, the prefab name is used as the term.
            subMenuItem.localizationTerm = terms != null ? terms._Term : item.name;
            // Every shop item must have an UpgradableItem. Its itemIcon is used only when it
            // carries an IconPlacementSave.
            GameObject icon = item.GetComponent<UpgradableItem>().itemIcon;
            if (icon == null || icon.GetComponent<IconPlacementSave>() == null)
            {
                // Otherwise a new icon named <item>Icon is built and registered. For example,
                // MissileTurret gets Icons/MissileTurretIcon.
                using (Prefab.Build()) icon = UI(item.name + "Icon", null, typeof(Image), typeof(IconPlacementSave));
                Resources.Register("Icons/" + icon.name, icon);
            }
            subMenuItem.turretIcon = icon;
        }

        public static GameObject IconArea(string name, Transform parent)
        {
            GameObject area = UI(name, parent);
            // All icon areas are 400 by 100.
            area.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
            return area;
        }

        // The main camera of the scene being built (Camera.main knows cameras once they are enabled).
        public static Camera MainCamera()
        {
            // FindWithTag returns only an active object, and null when none has the tag, in which
            // case this returns null.
            GameObject camera = GameObject.FindWithTag("MainCamera");
            return camera != null ? camera.GetComponent<Camera>() : null;
        }

        public static Sprite SmallSprite(string name)
        {
            // The texture is 8 by 8 and fully used, with its pivot at the centre. Only the name
            // tells these sprites apart.
            Sprite sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
