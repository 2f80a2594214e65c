/*
 * Drives a unit purchase panel: it shows the selected unit prefab's stats, installed items and
 * ship or station capacity, and queues purchases on a build turret. Selecting a unit (OnClickUnit,
 * OnClickSavedUnit, or the SetDefault helpers) sets unitPrefab and selectedUnitSlot, then
 * RefreshStatistics redraws every number, slider and icon from that prefab. Buying checks, in
 * order, lock state, unit capacity, hangar capacity and cash, and the buildingAtCapturePoint flag
 * decides whether the battlestation or selectedCapturePoint receives the unit. After any purchase
 * or removal, the build queue list is rebuilt from selectedBuildTurret and the capacity texts are
 * refreshed a few frames later by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitInformation : MonoBehaviour
{

	/// <summary>
	/// Static handle to the most recent instance, assigned in Awake so other components can reach
	/// the panel without a reference.
	/// </summary>
	public static UnitInformation instance;

	//ITEM USED CAPACITY
	public Text	capacityUsedNumber;
	public Text	maxReachedText;
	public Text maxStationsReachedText;
	public Text	capacityUsedText;
	public Text	capturePointOneAllowed;
	public Text	itemLockedText;
	public Text	hangarCapacityUsedText;
	public Text	hangarCapacityUsedNumber;

    //STATISTICS
    public float globalUnitHullMax;
	/// <summary>
	/// Global maxima used as denominators to turn raw stats into 0..1 slider fill; for example, a
	/// hull of 130 against globalUnitHullMax 260 fills the hull slider halfway.
	/// </summary>
	public float globalUnitShieldMax;
	public float globalUnitTurretsMax;
	public float globalUnitHangarsMax;
	public float globalUnitPointDefenseMax;
	public float globalUnitMarinesMax;
	public float globalVisionRangeMax;
	public float globalSpeedMax;
	public Slider hullSlider;
	public Slider shieldSlider;
	public Slider turretsSlider;
	public Slider hangarsSlider;
	public Slider pointDefenseSlider;
	public Slider marinesSlider;
	public Slider visionSlider;
    public Slider speedSlider;
	
	public GameObject costText;
	public Text unitName;
	private Text hullSliderNumber;
	private Text shieldSliderNumber;
	private Text turretsSliderNumber;
	private Text hangarsSliderNumber;
	private Text pointDefenseSliderNumber;
	private Text marinesTextSliderNumber;
	private Text visionSliderNumber;
    private	Text speedSliderNumber;
	
	public GameObject unitPrefab;
	public GameObject selectedUnitArea;
	public Button defaultUnitButton;
	public GameObject defaultUnitArea;
    public Button defaultDefensiveUnitButton;
    public GameObject defaultDefensiveUnitArea;
    public GameObject installedItemsItemHolder;

	//BUILD QUEUE
	public GameObject buildQueueContentParent;
	
	private GameObject spawnJumpHole;
	/// <summary>
	/// Kept as floats so the slider division later in RefreshStatistics is floating point; these
	/// are recounted from the prefab's tagged child slots on every refresh.
	/// </summary>
	public float amountTurretSlots;
	public float amountHangarSlots;
	public float amountPointDefenseSlots;
	/// <summary>
	/// Copied from the prefab's ShipUnit cost in RefreshStatistics and charged by both buy methods,
	/// so a purchase always charges the price of the last unit refreshed.
	/// </summary>
	public int unitCost;
	private bool spawnAnUnit;
	
	/// <summary>
	/// Icon prefabs gathered per slot kind during a refresh; RefreshStatistics clears and refills
	/// them and instantiates copies into installedItemsItemHolder.
	/// </summary>
	private List<GameObject> turretIconsToDraw;
	private List<GameObject> PDTurretIconsToDraw;
	private List<GameObject> hangarIconsToDraw;
	private float		drawIconSpacingX;
	private float		drawIconSpacingY;
	private float		drawIconStartY;
	/// <summary>
	/// Width of the installed-items holder, read once in Awake; DrawIcon divides it by 60 to get
	/// icons per row, so it must be at least 60 or that count becomes zero.
	/// </summary>
	private float		maxX;
    /// <summary>
    /// Running icon layout state for DrawIcon; RefreshStatistics resets itemCount and row before
    /// laying out a new unit's icons.
    /// </summary>
    private int			itemCount;
	private int			row;

	private GameObject	selectedUnitSlot;
	public GameObject	selectedCapturePoint;
	public GameObject	selectedCapturePointBuildSlot;
	public GameObject	selectedCapturePointBuildTransform;
	/// <summary>
	/// Switches buying and capacity counting between battlestation ships (false) and capture-point
	/// stations (true).
	/// </summary>
	public bool			buildingAtCapturePoint;
	public BuildTurretScript	selectedBuildTurret;
	
	public GameObject selectedBuildQueueItem;
	/// <summary>
	/// Position in selectedBuildTurret.unitsToBuildList of the queue entry chosen for removal;
	/// index 0 is the entry tied to the unit under construction.
	/// </summary>
	public int selectedBuildQueueItemIndex;
	
    /// <summary>
    /// Runs before any click handler, so the icon lists and cached Text references exist before
    /// RefreshStatistics or ResetInformation can use them.
    /// </summary>
    void Awake()
	{
		instance = this;
		
		turretIconsToDraw = new List<GameObject>();
		PDTurretIconsToDraw = new List<GameObject>();
		hangarIconsToDraw = new List<GameObject>();
		// Each slider must have a child named "SliderNumber" with a Text component; its numeric
		// label is cached here.
		hullSliderNumber = hullSlider.transform.Find("SliderNumber").GetComponent<Text>();
		shieldSliderNumber = shieldSlider.transform.Find("SliderNumber").GetComponent<Text>();
		turretsSliderNumber = turretsSlider.transform.Find("SliderNumber").GetComponent<Text>();
		hangarsSliderNumber = hangarsSlider.transform.Find("SliderNumber").GetComponent<Text>();
		pointDefenseSliderNumber = pointDefenseSlider.transform.Find("SliderNumber").GetComponent<Text>();
		marinesTextSliderNumber = marinesSlider.transform.Find("SliderNumber").GetComponent<Text>();
		visionSliderNumber = visionSlider.transform.Find("SliderNumber").GetComponent<Text>();
		speedSliderNumber = speedSlider.transform.Find("SliderNumber").GetComponent<Text>();
		maxX = installedItemsItemHolder.GetComponent<RectTransform>().rect.width;
	}
	
	
    /// <summary>
    /// Rebuilds the whole stat display from unitPrefab: unit name, modified hull, shield and
    /// marines, slot counts, installed item icons, cost, vision, speed and slider fill, and then
    /// the capacity texts.
    /// </summary>
    public void RefreshStatistics()
    {
		turretIconsToDraw.Clear();
		PDTurretIconsToDraw.Clear();
		hangarIconsToDraw.Clear();
		
        // Destroy is deferred until the end of the frame, so childCount stays constant while this
        // loop runs and every old icon is removed.
        for (int i = 0; i < installedItemsItemHolder.transform.childCount; i++)
		{
			Destroy(installedItemsItemHolder.transform.GetChild(i).gameObject);
		}
		
		ShipUnit shipUnit = unitPrefab.transform.Find("ShipSprite").GetComponent<ShipUnit>();
		
        // Shows all info texts first, then the next lines hide the warnings, so a fresh selection
        // starts with only the capacity texts visible.
        DisableEnableInfoTexts(true);
		
        maxReachedText.gameObject.SetActive(false);
        maxStationsReachedText.gameObject.SetActive(false);
        capturePointOneAllowed.gameObject.SetActive(false);
        itemLockedText.gameObject.SetActive(false);
		
		//Display unit name
		unitName.text = unitPrefab.name.ToUpper();
		
		amountTurretSlots = 0;
		amountHangarSlots = 0;
		amountPointDefenseSlots = 0;

		int hull = 0;
		int shield = 0;
		int marines = 0;
		// Clone units read their stored original values without the marine bonus; other units read
		// current values and add marineBonus as a fraction, such as 10 marines with a bonus of 0.5
		// giving 15.
		if(shipUnit.isClone)
		{
			hull = (int)shipUnit.maxHullAmountOriginal;
			shield = (int)shipUnit.maxShieldAmountOriginal;
			marines = shipUnit.amountMarinesOriginal;
		}
		else
		{
			hull = (int)shipUnit.maxHullAmount;
			shield = (int)shipUnit.maxShieldAmount;
			marines = (int)(shipUnit.amountMarines + shipUnit.amountMarines * GameController.instance.localPlayerData.marineBonus);
		}

		// Research scales the base value by factor times the enum's integer value, one step lower
		// when the mod is NewUnit; for instance hull 100, factor 0.1 and an integer value of 3
		// gives 100 + 100 * 0.1 * 3 = 130. The cast to int truncates any fraction.
		if(ResearchController.instance.hullMod == ResearchController.HullMod.NewUnit)
		{
			hull = (int)(hull + hull * ResearchController.instance.hullImprovementFactor * ((int)ResearchController.instance.hullMod - 1));
		}
		else
		{
			hull = (int)(hull + hull * ResearchController.instance.hullImprovementFactor * (int)ResearchController.instance.hullMod);
		}
		if(ResearchController.instance.shieldMod == ResearchController.ShieldMod.NewUnit)
		{
			shield = (int)(shield + shield * ResearchController.instance.shieldImprovementFactor * ((int)ResearchController.instance.shieldMod - 1));
		}
		else
		{
			shield = (int)(shield + shield * ResearchController.instance.shieldImprovementFactor * (int)ResearchController.instance.shieldMod);
		}
		hullSliderNumber.text = hull.ToString();
		shieldSliderNumber.text = shield.ToString();
		marinesTextSliderNumber.text = marines.ToString();
		
		//Check for turret slots
		foreach (Transform child in unitPrefab.transform.Find("ShipSprite"))
		{
			if (child.tag == "TurretSlot")
			{
				amountTurretSlots++;

				if (child.childCount > 0)
				{
					turretIconsToDraw.Add(child.GetChild(0).GetComponent<UpgradableItem>().itemIcon);
				}
			}

			if (child.tag == "Hangar")
			{
				amountHangarSlots++;

				if (child.childCount > 0)
				{
					hangarIconsToDraw.Add(child.GetChild(0).GetComponent<UpgradableItem>().itemIcon);
				}
			}

			if (child.tag == "PointDefense")
			{
				amountPointDefenseSlots++;

				if (child.childCount > 0)
				{
					PDTurretIconsToDraw.Add(child.GetChild(0).GetComponent<UpgradableItem>().itemIcon);
				}
			}
		}

		// Layout state must be reset before drawing, or icons would continue the previous unit's
		// row and column.
		drawIconSpacingX = 0;
		itemCount = 0;
		row = 0;
		
		// Icons are laid out in a fixed order (turrets, then point defense, then hangars) because
		// DrawIcon places each one from the running item count.
		for (int i = 0; i < turretIconsToDraw.Count; i++)
		{
			GameObject icon = Instantiate(turretIconsToDraw[i]);
			icon.transform.SetParent(installedItemsItemHolder.transform, false);
			DrawIcon(icon);
		}
		
		for (int i = 0; i < PDTurretIconsToDraw.Count; i++)
		{
			GameObject icon = Instantiate(PDTurretIconsToDraw[i]);
			icon.transform.SetParent(installedItemsItemHolder.transform, false);
			DrawIcon(icon);
		}
		
		for (int i = 0; i < hangarIconsToDraw.Count; i++)
		{
			GameObject icon = Instantiate(hangarIconsToDraw[i]);
			icon.transform.SetParent(installedItemsItemHolder.transform, false);
			DrawIcon(icon);
		}
		
		turretsSliderNumber.text = amountTurretSlots.ToString();
		hangarsSliderNumber.text = amountHangarSlots.ToString();
		pointDefenseSliderNumber.text = amountPointDefenseSlots.ToString();
		costText.GetComponent<Text>().text = shipUnit.cost.ToString();
		unitCost = shipUnit.cost;
		// Vision and speed come from components on the prefab root, not from ShipSprite; speed is
		// shown multiplied by 100, so a maxSpeed of 0.35 displays as 35.
		visionSliderNumber.text = unitPrefab.GetComponent<Revealer>().radius.ToString();
        speedSliderNumber.text = (unitPrefab.GetComponent<LorraNex.Acceleration>().maxSpeed * 100).ToString();

        //Hull
        hullSlider.value = hull / globalUnitHullMax;

        //Shield
        shieldSlider.value = shield / globalUnitShieldMax;

        //Turrets
        turretsSlider.value = amountTurretSlots / globalUnitTurretsMax;

        //Hangars
        hangarsSlider.value = amountHangarSlots / globalUnitHangarsMax;

        //Point defense
        pointDefenseSlider.value = amountPointDefenseSlots / globalUnitPointDefenseMax;

		//Marines
		marinesSlider.value = marines / globalUnitMarinesMax;

		//Vision Range
		visionSlider.value = unitPrefab.GetComponent<Revealer>().radius / globalVisionRangeMax;

        //Speed
        speedSlider.value = unitPrefab.GetComponent<LorraNex.Acceleration>().maxSpeed * 100 / globalSpeedMax;

		// Runs last so the capacity numbers follow the warning-text state set above.
		RefreshCapacityUsedTexts();
    }
	
	/** Updates the capacity used by the player for ships and if available the hangar capacity used by the player */
	private void RefreshCapacityUsedTexts()
    {
		// The denominator follows the build mode: maxShips for battlestation purchases and
		// maxStations for capture-point purchases.
		int capacityUsed = CalculateCapacityUsed();
        if (!buildingAtCapturePoint)
        {
            capacityUsedNumber.text = capacityUsed + "/" + GameController.instance.localPlayerData.maxShips;
        }
        else
        {
            capacityUsedNumber.text = capacityUsed + "/" + GameController.instance.localPlayerData.maxStations;
        }
		int hangarCapacityUsed = 0;
		
		//Check if Battlestation already has a hangar item to be build
		hangarCapacityUsed += CheckBattlestationBuildTurretListForHangars();

		//Check FocusController for amount of used hangars
		if(FocusController.instance != null)
		{
			hangarCapacityUsed += FocusController.instance.focusHangarsList.Count;
			hangarCapacityUsedNumber.text = hangarCapacityUsed + "/" + GameController.instance.localPlayerData.maxHangars;
		}
	}


	/// <summary>
	/// Counts filled hangar slots on every queued battlestation unit except index 0, which is the
	/// entry tied to the unit under construction. For a queue of three whose entries 1 and 2 each
	/// carry one mounted hangar, it returns 2; it returns 0 with no battlestation or a queue of one
	/// or fewer.
	/// </summary>
	private int CheckBattlestationBuildTurretListForHangars()
	{
		if (GameUnitsScanner.instance.battlestation == null) { return 0; }

		BuildTurretScript buildTurretScript = GameUnitsScanner.instance.battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>();

		int hangarCapacityUsed = 0;
		if (buildTurretScript.unitsToBuildList.Count > 1)
		{
			for (int i = 1; i < buildTurretScript.unitsToBuildList.Count; i++)
			{
				for (int j = 0; j < buildTurretScript.unitsToBuildList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hangarSlots.Count; j++)
				{
					if (buildTurretScript.unitsToBuildList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hangarSlots[j].transform.childCount > 0)
					{
						hangarCapacityUsed++;
					}
				}
			}
		}
		return hangarCapacityUsed;
	}
	
	/// <summary>
	/// Handles the buy button. It returns early with no battlestation, even in capture-point mode,
	/// and when the selected slot holds a locked permanence item, then hands off to the
	/// capture-point path when buildingAtCapturePoint is set.
	/// </summary>
	public void OnClickBuyUnit(Button button)
	{
		if (GameUnitsScanner.instance.battlestation == null) { return; }
		
		//Prevent buying locked permanence item
		if (selectedUnitSlot.transform.Find("PermanenceItem") != null && !selectedUnitSlot.transform.Find("PermanenceItem").GetComponent<PermanenceItem>().isUnlocked)
		{
			return;
		}
		
        //Check for Tutorial
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial)
        {
            // The tutorial is advanced at these stages before capacity and cash are checked, so it
            // moves on even when the purchase then fails.
            if (TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage10 ||
                TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage17 ||
                TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage19 ||
                TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage23)
            {
                TutorialController.instance.OnClickOk();
            }
        }
		
		if (buildingAtCapturePoint)
		{
			OnClickBuyCapturePointUnit();
			return;
		}
		
		int capacityUsed = CalculateCapacityUsed();
		// Capacity counts existing non-station ships plus queued units, so a full queue can block
		// buying even before those units exist.
		if (capacityUsed >= GameController.instance.localPlayerData.maxShips)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            DisableEnableInfoTexts(false);
			maxReachedText.gameObject.SetActive(true);
			return;
		}
		
		//Check amount of hangar left
        if (!CheckEnoughHangarCapacityLeft()) { return; }
			
		// Cash is taken at once and the prefab is queued on the battlestation's BuildTurret;
		// OnClickRemoveItemFromBuildQueue refunds the same cost if the entry is removed.
		if (GameController.instance.localPlayerData.currentCash >= unitCost)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundClip.Buy);
			GameController.instance.localPlayerData.currentCash -= unitCost;
			BuildTurretScript buildTurret = GameUnitsScanner.instance.battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>();
			buildTurret.AddUnitToBuild(unitPrefab);

			if (LevelData.instance != null)
			{
				LevelData.instance.unitsBuilt++;
			}
			
			SetBuildTurretBuildQueueSettings(selectedBuildTurret);
		}
		else
		{
			SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
		}

		// Unity can start a coroutine only on an object that is active in the hierarchy, so the
		// delayed capacity refresh is skipped when the panel is hidden.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitAndRefreshCapacityUsed());
		}

		GameController.instance.ImmediateResourceTextUpdate();
		UIVisibilityManager.instance.SetDarkeningPanel();
	}
	
	/// <summary>
	/// Capture-point purchase: the unit goes to selectedCapturePoint's BuildTurret at
	/// selectedCapturePointBuildTransform, limited by maxStations and to one queued unit per
	/// capture point.
	/// </summary>
	public void OnClickBuyCapturePointUnit()
	{
		//Prevent buying locked permanence item
		if (selectedUnitSlot.transform.Find("PermanenceItem") != null && !selectedUnitSlot.transform.Find("PermanenceItem").GetComponent<PermanenceItem>().isUnlocked)
		{
			return;
		}
	
		BuildTurretScript buildTurretScript = selectedCapturePoint.transform.Find("BuildTurret").GetComponent<BuildTurretScript>();
		
		int capacityUsed = CalculateCapacityUsed();
		
		if (capacityUsed >= GameController.instance.localPlayerData.maxStations)
		{
			DisableEnableInfoTexts(false);
			maxStationsReachedText.gameObject.SetActive(true);
			return;
		}
		
		// Any existing entry in this capture point's queue blocks a new purchase, so each capture
		// point holds at most one pending station.
		if (buildTurretScript.unitsToBuildList.Count >= 1)
		{
			DisableEnableInfoTexts(false);
			capturePointOneAllowed.gameObject.SetActive(true);
			return;
		}
		
		//Check amount of hangar left
		if (!CheckEnoughHangarCapacityLeft()) { return; }
		
		if (GameController.instance.localPlayerData.currentCash >= unitCost)
		{
			SoundManager.instance.PlaySound(SoundManager.SoundClip.Buy);
			GameController.instance.localPlayerData.currentCash -= unitCost;
			buildTurretScript.AddUnitToBuildAtCapturePoint(unitPrefab, selectedCapturePointBuildTransform);

			//Disable canvas
			selectedCapturePointBuildSlot = null;
			InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointArea.SetActive(false);
			InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointBuildCanvas.SetActive(false);
			if (LevelData.instance != null)
			{
				LevelData.instance.unitsBuilt++;
			}

			// The queue list is redrawn for selectedBuildTurret, which is not the capture point's
			// turret unless the caller has already set it.
			SetBuildTurretBuildQueueSettings(selectedBuildTurret);

		}
		else
		{
			SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
			print("Not enough cash for unit");
		}

		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitAndRefreshCapacityUsed());
		}

		GameController.instance.ImmediateResourceTextUpdate();
		UIVisibilityManager.instance.SetDarkeningPanel();
	}
	
	/// <summary>
	/// DestroyImmediate removes the slot at once rather than at frame end, so when the slot sits in
	/// the design list, SetDefaultDesignedUnits no longer counts it or selects it as child 0.
	/// </summary>
	public void OnClickTrashDesign()
	{
		DestroyImmediate(selectedUnitSlot);
		SetDefaultDesignedUnits();
		
		SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
	}
	

	/** Remove an item from the Build queue, but will refund you for it.	  */
	public void OnClickRemoveItemFromBuildQueue()
	{
		// Does nothing unless a queue row is selected; SetBuildTurretBuildQueueSettings clears
		// this selection on every redraw.
		if (selectedBuildQueueItem == null) { return; }

		//Refund the player
		GameController.instance.localPlayerData.currentCash += selectedBuildTurret.unitsToBuildList[selectedBuildQueueItemIndex].transform.Find("ShipSprite").GetComponent<ShipUnit>().cost;
		GameController.instance.ImmediateResourceTextUpdate();

		//Remove unit from list in BuildTurretScript
		selectedBuildTurret.unitsToBuildList.RemoveAt(selectedBuildQueueItemIndex);

		//If deleting the first item, kill the ShipUnit of the current UnitUnderConstruction
		if (selectedBuildQueueItemIndex == 0)
		{
			selectedBuildTurret.unitUnderConstruction.transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShipSilently();
		}

		//Remove right item
		Destroy(selectedBuildQueueItem);
		// Capacity is refreshed a few frames later so the removed entry and destroyed objects are
		// gone before counting.
		StartCoroutine(WaitAndRefreshCapacityUsed());

		SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
	}
	
	/** Add all the BuildQueue items and set them to the proper slot in the list	  */
	public void SetBuildTurretBuildQueueSettings(BuildTurretScript buildTurretScript)
	{
		// Remembers the turret so later removals act on the same queue that is shown, and drops
		// any selected row, which is destroyed below.
		selectedBuildTurret = buildTurretScript;
		selectedBuildQueueItem = null;

		//Delete current BuildQueue item links
		for (int i = 0; i < buildQueueContentParent.transform.childCount; i++)
		{
			Destroy(buildQueueContentParent.transform.GetChild(i).gameObject);
		}

		//Add new BuildQueue items to the list
        for (int i = 0; i < selectedBuildTurret.unitsToBuildList.Count; i++)
        {
            // Loads the BuildQueueItem prefab from Resources for each entry and passes the unit
            // and its index i, matching its position in unitsToBuildList.
            GameObject prefabItem = Instantiate(Resources.Load("UIElements/BuildQueueItem")) as GameObject;
            prefabItem.GetComponent<RectTransform>().SetParent(buildQueueContentParent.transform, false);
            prefabItem.GetComponent<BuildQueueItem>().SetAndDrawUnitItem(selectedBuildTurret.unitsToBuildList[i], i);
        }


	}


	/// <summary>
	/// Selects a catalogue unit: the slot is the grandparent of the clicked area, and the prefab
	/// comes from the area's DrawSprites source.
	/// </summary>
	public void OnClickUnit(GameObject unitArea)
	{
		//Get slot inside clicked area
		selectedUnitSlot = unitArea.transform.parent.parent.gameObject;

		unitPrefab = unitArea.GetComponent<DrawSprites>().objectToDrawFrom;
		
		RefreshStatistics();
		
		selectedUnitArea.GetComponent<DrawSprites>().DrawObject(unitArea.GetComponent<DrawSprites>().objectToDrawFrom);
		
		UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().trashDesignButton.SetActive(false);
		UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().explanationText.gameObject.SetActive(false);

        //Enable "Locked" Text if Permanence unit
        if(selectedUnitSlot.transform.Find("PermanenceItem") != null && !selectedUnitSlot.transform.Find("PermanenceItem").GetComponent<PermanenceItem>().isUnlocked)
        {
            DisableEnableInfoTexts(false);
            itemLockedText.gameObject.SetActive(true);
        }
    }



	/// <summary>
	/// Same as OnClickUnit but for saved designs: it shows the trash button and does not check
	/// permanence locks.
	/// </summary>
	public void OnClickSavedUnit(GameObject unitArea)
	{
		//Get slot inside clicked area
		selectedUnitSlot = unitArea.transform.parent.parent.gameObject;

		unitPrefab = unitArea.GetComponent<DrawSprites>().objectToDrawFrom;
		
		RefreshStatistics();
		
		selectedUnitArea.GetComponent<DrawSprites>().DrawObject(unitArea.GetComponent<DrawSprites>().objectToDrawFrom);
		
		UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().trashDesignButton.SetActive(true);
		UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().explanationText.gameObject.SetActive(false);
	}
	
    /// <summary>
    /// Selects the default unit button for keyboard or controller focus and loads its stats,
    /// keeping the explanation text visible.
    /// </summary>
    public void SetDefault()
    {
        defaultUnitButton.Select();
        OnClickUnit(defaultUnitArea);
        UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().explanationText.gameObject.SetActive(true);
    }

    public void SetDefaultDefensive()
    {
        defaultDefensiveUnitButton.Select();
        OnClickUnit(defaultDefensiveUnitArea);
        UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().explanationText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Selects the first saved design, found under its UnitSprite/UnitArea path with the
    /// SubItemButton sibling, or clears the panel when the design list is empty.
    /// </summary>
    public void SetDefaultDesignedUnits()
    {
        //Set as active
        if (UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().reinforcemenDesignUnitList.transform.childCount > 0)
        {
            GameObject designUnitArea = UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().reinforcemenDesignUnitList.transform.GetChild(0).transform.Find("UnitSprite").transform.Find("UnitArea").gameObject;
            Button designUnitButton = designUnitArea.transform.parent.Find("SubItemButton").GetComponent<Button>();

            designUnitButton.Select();
            UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().explanationText.gameObject.SetActive(false);

            OnClickUnit(designUnitArea);
        }
        else
        {
            ResetInformation();
        }
    }
	
	/** Draw the icon */
	private void DrawIcon(GameObject icon)
	{
		Vector3 iconPos = new Vector3();
		
		itemCount++;
		
		drawIconSpacingX = 60;
		drawIconSpacingY = 50;
		drawIconStartY = 30;
		
		//determines the max amount of icons per row
		int maxPerRow = (int)(maxX/drawIconSpacingX);
		// The row advances on every multiple of maxPerRow; maxPerRow must be nonzero for this
		// modulo.
		if (itemCount % maxPerRow == 0 && itemCount > 0)
		{
			row++;
		}
		
		//determing the position of the first icon in a row 
		if (row == 0)
		{
			iconPos = new Vector3(-maxX/2 + itemCount * drawIconSpacingX, drawIconStartY - drawIconSpacingY*row, icon.GetComponent<RectTransform>().position.z);
		}
		else
		{
			iconPos = new Vector3(-maxX/2 + ((itemCount - maxPerRow) * drawIconSpacingX + drawIconSpacingX), drawIconStartY - drawIconSpacingY*row, icon.GetComponent<RectTransform>().position.z);
		}
		
		icon.GetComponent<RectTransform>().anchoredPosition = iconPos;
		
		// Installed item icons are drawn at 80% scale in x and y.
		Vector3 scaleNewIcon = new Vector3(0.8f, 0.8f, 1f);
		icon.GetComponent<RectTransform>().localScale = scaleNewIcon;
	}
	
	/** Reset the text and empty the icons */
	private void ResetInformation()
	{
		selectedUnitArea.GetComponent<DrawSprites>().ClearSprites();
		turretIconsToDraw.Clear();
		PDTurretIconsToDraw.Clear();
		hangarIconsToDraw.Clear();
		
        for (int i = 0; i < installedItemsItemHolder.transform.childCount; i++)
        {
            Destroy(installedItemsItemHolder.transform.GetChild(i).gameObject);
        }
	
		hullSliderNumber.text = 0.ToString();
		shieldSliderNumber.text = 0.ToString();
		marinesTextSliderNumber.text = 0.ToString();
		turretsSliderNumber.text = 0.ToString();
		hangarsSliderNumber.text = 0.ToString();
		pointDefenseSliderNumber.text = 0.ToString();
		costText.GetComponent<Text>().text = 0.ToString();
		visionSliderNumber.text = 0.ToString();
        speedSliderNumber.text = 0.ToString();

        //Hull
        hullSlider.value = 0;

        //Shield
        shieldSlider.value = 0;

        //Turrets
        turretsSlider.value = 0;

        //Hangers
        hangarsSlider.value = 0;

        //Point defense
        pointDefenseSlider.value = 0;

		//Marines
		marinesSlider.value = 0;

		//Vision Range
		visionSlider.value = 0;

        //Speed
        speedSlider.value = 0;

        // Here the count is every entry in playerShipsList, stations included, unlike
        // CalculateCapacityUsed.
        capacityUsedNumber.text = GameUnitsScanner.instance.playerShipsList.Count + "/" + GameController.instance.localPlayerData.maxShips;
        UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().explanationText.gameObject.SetActive(true);
	}
	

	/** Check the capacity the player has at the moment.	*/
	private int CalculateCapacityUsed()
	{
		int capacityUsed = 0;
		
		if (!buildingAtCapturePoint)
		{
			
			for (int j = 0; j < GameUnitsScanner.instance.playerShipsList.Count; j++)
			{
				if (GameUnitsScanner.instance.playerShipsList[j].GetComponent<ShipAI>().unitType != ShipAI.UnitType.Station)
				{
					capacityUsed++;
				}
			}
			
			if (GameUnitsScanner.instance.battlestation != null)
			{
				BuildTurretScript buildTurretScript = GameUnitsScanner.instance.battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>();
				if (buildTurretScript.buildPhase == BuildTurretScript.BuildPhase.Building)
				{
					// The queued units are added only while the turret is in the Building phase.
					capacityUsed += buildTurretScript.unitsToBuildList.Count - 1; //Minus 1 for picked unit
				}
			}
		}
		else
		{
			for (int j = 0; j < GameUnitsScanner.instance.playerShipsList.Count; j++)
			{
				if (GameUnitsScanner.instance.playerShipsList[j].GetComponent<ShipAI>().unitType == ShipAI.UnitType.Station && GameUnitsScanner.instance.playerShipsList[j].tag != "Battlestation")
				{
					capacityUsed++;
				}
			}
		}
		
		return	capacityUsed;
	}

	/** Check whether there is enough hangar capacity left for the selected item.*/
    private bool CheckEnoughHangarCapacityLeft()
    {
		int hangarsInUnit = 0;
		for (int i = 0; i < unitPrefab.transform.Find("ShipSprite").GetComponent<ShipUnit>().hangarSlots.Count; i++)
		{
			if (unitPrefab.transform.Find("ShipSprite").GetComponent<ShipUnit>().hangarSlots[i].transform.childCount > 0)
			{
				hangarsInUnit++;
			}
		}

		int hangarCapacityUsed = 0;
		//Check if Battlestation already has a hangar item to be build
		hangarCapacityUsed = CheckBattlestationBuildTurretListForHangars();

		//Check FocusController for amount of used hangars
		if(FocusController.instance != null && FocusController.instance.focusHangarsList.Count + hangarsInUnit + hangarCapacityUsed > GameController.instance.localPlayerData.maxHangars && hangarsInUnit > 0)
		{
			// The hangar limit reuses maxReachedText, the same message as the ship limit.
			DisableEnableInfoTexts(false);
			maxReachedText.gameObject.SetActive(true);
			SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
			return false;
		}
		return true;
	}

    /** Enable or disable all the info texts */
    private void DisableEnableInfoTexts(bool enabled)
    {
        capacityUsedText.gameObject.SetActive(enabled);
        capacityUsedNumber.gameObject.SetActive(enabled);
        hangarCapacityUsedText.gameObject.SetActive(enabled);
        hangarCapacityUsedNumber.gameObject.SetActive(enabled);
        capturePointOneAllowed.gameObject.SetActive(enabled);
        itemLockedText.gameObject.SetActive(enabled);
    }
	
	/** after all buying actions, show new capacity used numbers */
	private IEnumerator WaitAndRefreshCapacityUsed()
	{
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        RefreshCapacityUsedTexts();
	}

    public static class CoroutineUtilities
    {
        /// <summary>
        /// Waits a delay in unscaled real time by yielding once per frame, so Time.timeScale does
        /// not affect it. The outer loop always breaks after one pass, and a delay of zero or less
        /// ends without yielding.
        /// </summary>
        public static IEnumerator WaitForRealTime(float delay)
        {
            while(true)
            {
                float pauseEndTime = Time.realtimeSinceStartup + delay;
                while(Time.realtimeSinceStartup < pauseEndTime)
                {
                    yield return 0;
                }
                break;
            }
        }
    }
}
