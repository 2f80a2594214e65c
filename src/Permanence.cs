/*
 * Runs the XP unlock screen for permanent items: units, research trees and stat bonuses. Each of
 * the three click handlers first finds the clicked entry's PermanenceItem. It then shows that
 * item's cost, sets the unlock button's state and switches to the matching panel. The unit panel
 * fills its sliders from a ship prefab, and the research panel copies ability entries into four
 * slots whose turret stats appear on click. OnClickUnlockButton spends GameStats XP on the
 * selected item, marks it unlocked and saves. Sliders show each value divided by the matching
 * global max field.
 */
using UnityEngine;
using UnityEngine.UI;
using LorraNex;

public class Permanence : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened screen; nothing in this class clears it.
    /// </summary>
    public static Permanence instance;
    
    public Button unlockButton;

    /// <summary>
    /// Denominators for the unit sliders: each slider shows its value divided by its max, so 300
    /// hull against a max of 600 fills half. Speed is multiplied by 100 before that division, so
    /// its max must use the same scaling.
    /// </summary>
    public float globalUnitHullMax = 0;
    public float globalUnitShieldMax = 0;
    public float globalUnitTurretsMax = 0;
    public float globalUnitHangarsMax = 0;
    public float globalUnitPointDefenseMax = 0;
    public float globalUnitMarinesMax = 0;
    public float globalVisionRangeMax = 0;
    public float globalSpeedMax = 0;

    /// <summary>
    /// Denominators for the turret sliders. Range and projectile speed are multiplied by 100 before
    /// dividing, so those two maxima must be in that scaled unit.
    /// </summary>
    public int turretGlobalRangeMax = 0;
    public int turretGlobalHullMax = 0;
    public int turretGlobalShieldMax = 0;
    public int turretGlobalRechargeMax = 0;
    public int turretGlobalAccuracyMax = 0;
    public int turretGlobalBurstMax = 0;
    public int turretGlobalSpeedMax = 0;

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

    public Text infoText;
    public Text xpAmountText;
    public Text selectedTurretText;

    public Slider turretRangeSlider;
    public Slider turretHullDamageSlider;
    public Slider turretShieldDamageSlider;
    public Slider turretRechargeSlider;
    public Slider turretAccuracySlider;
    public Slider turretBurstSlider;
    public Slider turretSpeedSlider;

    /// <summary>
    /// Number labels beside the turret sliders, found in Awake as each slider's child named
    /// SliderNumber.
    /// </summary>
    private GameObject turretRangeSliderNumber;
    private GameObject turretHullSliderNumber;
    private GameObject turretShieldSliderNumber;
    private GameObject turretRechargeSliderNumber;
    private GameObject turretAccuracySliderNumber;
    private GameObject turretBurstSliderNumber;
    private GameObject turretSpeedSliderNumber;
        
    public GameObject unitStatsHolder;
    public GameObject researchContentHolder;
    public GameObject bonusStatsHolder;

    public GameObject bonusStatsInfoWindow;

    public GameObject researchContentInfoAbility1;
    public GameObject researchContentInfoAbility2;
    public GameObject researchContentInfoAbility3;
    public GameObject researchContentInfoAbility4;

    /// <summary>
    /// Number labels for the unit sliders, looked up the same way in Awake.
    /// </summary>
    private Text hullSliderNumber;
    private Text shieldSliderNumber;
    private Text turretsSliderNumber;
    private Text hangarsSliderNumber;
    private Text pointDefenseSliderNumber;
    private Text marinesTextSliderNumber;
    private Text visionSliderNumber;
    private Text speedSliderNumber;

    /// <summary>
    /// Recounted from the prefab's tagged slot children on every RefreshStatistics call.
    /// </summary>
    public float amountTurretSlots;
    public float amountHangarSlots;
    public float amountPointDefenseSlots;
    
    /// <summary>
    /// Copied from the ship's cost in RefreshStatistics; this class does not display it.
    /// </summary>
    public int unitCost;

    /// <summary>
    /// Ship shown in the unit panel. OnClickUnit replaces it with the clicked area's DrawSprites
    /// source before RefreshStatistics reads it.
    /// </summary>
    public GameObject unitPrefab;
    public GameObject selectedUnitArea;
    
	private GameObject selectedUnitSlot;

    /// <summary>
    /// Overwritten in Awake with the child named Holder, the same object OnClickExitButton hides.
    /// </summary>
    public GameObject holder;

    private GameObject selectedResearchTree;

    /// <summary>
    /// Item the unlock button acts on. Each of the three click handlers sets it, and it stays null
    /// until one of them runs.
    /// </summary>
    private PermanenceItem selectedPermanenceItem;

    /// <summary>
    /// Each slider needs a child named SliderNumber, and this object needs a child named Holder,
    /// because every lookup result is dereferenced immediately.
    /// </summary>
    private void Awake()
    {
        instance = this;

        hullSliderNumber = hullSlider.transform.Find("SliderNumber").GetComponent<Text>();
        shieldSliderNumber = shieldSlider.transform.Find("SliderNumber").GetComponent<Text>();
        turretsSliderNumber = turretsSlider.transform.Find("SliderNumber").GetComponent<Text>();
        hangarsSliderNumber = hangarsSlider.transform.Find("SliderNumber").GetComponent<Text>();
        pointDefenseSliderNumber = pointDefenseSlider.transform.Find("SliderNumber").GetComponent<Text>();
        marinesTextSliderNumber = marinesSlider.transform.Find("SliderNumber").GetComponent<Text>();
        visionSliderNumber = visionSlider.transform.Find("SliderNumber").GetComponent<Text>();
        speedSliderNumber = speedSlider.transform.Find("SliderNumber").GetComponent<Text>();

        turretRangeSliderNumber = turretRangeSlider.gameObject.transform.Find("SliderNumber").gameObject;
        turretHullSliderNumber = turretHullDamageSlider.gameObject.transform.Find("SliderNumber").gameObject;
        turretShieldSliderNumber = turretShieldDamageSlider.gameObject.transform.Find("SliderNumber").gameObject;
        turretRechargeSliderNumber = turretRechargeSlider.gameObject.transform.Find("SliderNumber").gameObject;
        turretAccuracySliderNumber = turretAccuracySlider.gameObject.transform.Find("SliderNumber").gameObject;
        turretBurstSliderNumber = turretBurstSlider.gameObject.transform.Find("SliderNumber").gameObject;
        turretSpeedSliderNumber = turretSpeedSlider.gameObject.transform.Find("SliderNumber").gameObject;

        holder = transform.Find("Holder").gameObject;
    }

	private void Start ()
	{
        // The XP label is filled only when GameStats exists; otherwise it keeps its scene text.
        if (GameStats.instance != null)
	    {
	        xpAmountText.text = GameStats.instance.currentXP.ToString();
	    }
	}

    public void OnClickUnit(GameObject unitArea)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        // The PermanenceItem is a child named PermanenceItem of the clicked area's grandparent. It
        // must be chosen before SetUISettings, which reads its unlocked flag.
        selectedPermanenceItem = unitArea.transform.parent.parent.transform.Find("PermanenceItem").GetComponent<PermanenceItem>();
        costText.GetComponent<Text>().text = selectedPermanenceItem.xpCost.ToString();
        
        SetUISettings();

        researchContentHolder.SetActive(false);
        bonusStatsHolder.SetActive(false);
        unitStatsHolder.SetActive(true);

        selectedUnitSlot = unitArea.transform.parent.parent.gameObject;
        // unitPrefab has to be set before RefreshStatistics, which reads every unit stat from it.
        unitPrefab = unitArea.GetComponent<DrawSprites>().objectToDrawFrom;
        RefreshStatistics();

        selectedUnitArea.GetComponent<DrawSprites>().DrawObject(unitArea.GetComponent<DrawSprites>().objectToDrawFrom);


        infoText.GetComponent<I2.Loc.Localize>().SetTerm("unlockNewItemsHere");
    }

    public void OnClickResearchTree(GameObject researchTree)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        // Here the PermanenceItem is a sibling of the tree, found one level up rather than two.
        selectedPermanenceItem = researchTree.transform.parent.transform.Find("PermanenceItem").GetComponent<PermanenceItem>();
        costText.GetComponent<Text>().text = selectedPermanenceItem.xpCost.ToString();

        SetUISettings();

        unitStatsHolder.SetActive(false);
        bonusStatsHolder.SetActive(false);
        researchContentHolder.SetActive(true);
        
        // Old clones are removed first so each ability slot holds only entries from the newly
        // chosen tree.
        ClearResearchObjectsFromInfo();

        selectedResearchTree = researchTree;

        // Child i of the tree supplies its own first child as the entry for ability slot i+1. A
        // tree with more than four children shows only the first four, and one with fewer leaves
        // the later slots empty.
        for (int i = 0;i < selectedResearchTree.transform.childCount;i++)
        {
            if (i == 0)
            {
                GenerateResearchObject(researchContentInfoAbility1, selectedResearchTree.transform.GetChild(i).transform.GetChild(0).gameObject);
            }
            else if (i == 1)
            {
                GenerateResearchObject(researchContentInfoAbility2, selectedResearchTree.transform.GetChild(i).transform.GetChild(0).gameObject);
            }
            else if (i == 2)
            {
                GenerateResearchObject(researchContentInfoAbility3, selectedResearchTree.transform.GetChild(i).transform.GetChild(0).gameObject);
            }
            else if (i == 3)
            {
                GenerateResearchObject(researchContentInfoAbility4, selectedResearchTree.transform.GetChild(i).transform.GetChild(0).gameObject);
            }
        }

        // Must follow the generation loop, so that the first slot already holds the new tree's
        // entry when its click is simulated.
        SetDefaultResearchTreeInfo();
    }

    public void OnClickBonusButton(Button button)
    {
        // Bonus buttons keep their PermanenceItem as a sibling, found through the button's parent.
        selectedPermanenceItem = button.transform.parent.Find("PermanenceItem").GetComponent<PermanenceItem>();
        costText.GetComponent<Text>().text = selectedPermanenceItem.xpCost.ToString();

        SetUISettings();

        unitStatsHolder.SetActive(false);
        researchContentHolder.SetActive(false);
        bonusStatsHolder.SetActive(true);

        // Only the first child is destroyed, which is enough while each call adds exactly one
        // icon.
        if (bonusStatsInfoWindow.transform.childCount > 0)
        {
            Destroy(bonusStatsInfoWindow.transform.GetChild(0).gameObject);
        }

        // The button's Icon child is copied and centred: anchors and pivot at 0.5 with a zero
        // anchored position place it in the middle of the info window.
        GameObject go = Instantiate(button.transform.Find("Icon").gameObject) as GameObject;
        go.transform.SetParent(bonusStatsInfoWindow.transform, false);
        go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        go.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        go.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        go.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);

        // A locked bonus shows its own description term; an unlocked one shows the shared
        // already-unlocked text.
        if (!selectedPermanenceItem.isUnlocked)
        {
            infoText.GetComponent<I2.Loc.Localize>().Term = button.GetComponent<LocalizeTermHolder>()._Term;
        }
        else
        {
            infoText.GetComponent<I2.Loc.Localize>().SetTerm("bonusAlreadyUnlocked");
        }
    }

    /// <summary>
    /// The unlock button is enabled exactly when the selected item is still locked, so callers must
    /// set selectedPermanenceItem first.
    /// </summary>
    private void SetUISettings()
    {
        if (selectedPermanenceItem.isUnlocked)
        {
            unlockButton.interactable = false;
        }
        else
        {
            unlockButton.interactable = true;
        }
    }

    /// <summary>
    /// Simulates a click on the first ability slot so the info text and turret stats show its entry
    /// as soon as a tree opens.
    /// </summary>
    private void SetDefaultResearchTreeInfo()
    {
        researchContentInfoAbility1.GetComponent<Button>().onClick.Invoke();
    }

    public void OnClickResearchObject(GameObject abilityParent)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // An empty slot is ignored. An entry without a researchItem updates only the info text and
        // leaves the turret panel as it was.
        if (abilityParent.transform.childCount > 0)
        {
            infoText.GetComponent<I2.Loc.Localize>().Term = abilityParent.transform.GetChild(0).GetComponent<LocalizeTermHolder>()._Term;
            
            if (abilityParent.transform.GetChild(0).GetComponent<ResearchObject>().researchItem != null)
            {
                RefreshTurretStatistics(abilityParent.transform.GetChild(0).GetComponent<ResearchObject>().researchItem);
            }
        }
    }

    /// <summary>
    /// SetAsFirstSibling matters because Destroy in ClearResearchObjectsFromInfo takes effect only
    /// at the end of the frame. The new clone becomes child 0, so OnClickResearchObject reads it
    /// and not the outgoing copy.
    /// </summary>
    private void GenerateResearchObject(GameObject parentObject, GameObject researchObject)
    {
        GameObject go = Instantiate(researchObject) as GameObject;
        go.transform.SetParent(parentObject.transform,false);
        go.transform.SetAsFirstSibling();
    }

    private void ClearResearchObjectsFromInfo()
    {
        if (researchContentInfoAbility1.transform.childCount > 0)
        {
            Destroy(researchContentInfoAbility1.transform.GetChild(0).gameObject);
        }
        if (researchContentInfoAbility2.transform.childCount > 0)
        {
            Destroy(researchContentInfoAbility2.transform.GetChild(0).gameObject);
        }
        if (researchContentInfoAbility3.transform.childCount > 0)
        {
            Destroy(researchContentInfoAbility3.transform.GetChild(0).gameObject);
        }
        if (researchContentInfoAbility4.transform.childCount > 0)
        {
            Destroy(researchContentInfoAbility4.transform.GetChild(0).gameObject);
        }
    } 

    public void OnClickUnlockButton()
	{
        // Nothing is selected until one of the click handlers has run.
        if (selectedPermanenceItem == null)
            return;

        if (GameStats.instance != null)
        {
            // The cost check is inclusive: with 500 XP and a cost of 500 the item unlocks and 0 XP
            // remains.
            if (GameStats.instance.currentXP >= selectedPermanenceItem.xpCost)
            {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.Buy);
                // XP is deducted and the item is recorded in GameStats before the save, so the
                // written data holds both changes together.
                GameStats.instance.currentXP -= selectedPermanenceItem.xpCost;
                GameStats.instance.UnlockPermanentItem(selectedPermanenceItem.unlockableItem);
				selectedPermanenceItem.UnlockItem();
                
                xpAmountText.text = GameStats.instance.currentXP.ToString();
                GameStats.instance.SaveDataToDisk();
            }
            else
            {
                SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
            }
        }

        // Runs on every path. After a successful unlock it disables the button, so the same item
        // cannot be bought twice from this screen.
        SetUISettings();
    }

    public void OnClickExitButton()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);

        // Hides the Holder child. The map controller is optional, so the screen also closes when
        // no map controller exists.
        transform.Find("Holder").gameObject.SetActive(false);

        if (MapMenuUIController.instance != null)
        {
            MapMenuUIController.instance.SetDarkeningPanel();
        }
    }

    public void RefreshStatistics()
    {
        // All unit stats come from the ShipUnit on the prefab's ShipSprite child.
        ShipUnit shipScript = unitPrefab.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        
        unitName.text = unitPrefab.name.ToUpper();
       
        // The slot counters are fields, so they are reset here to keep them from adding up across
        // clicks.
        amountTurretSlots = 0;
        amountHangarSlots = 0;
        amountPointDefenseSlots = 0;

        int hullAmount = 0;
        int shieldAmount = 0;
        int marineAmount = 0;

		// Clones show their stored Original values. The int casts truncate, so a hull of 149.7
		// reads 149.
		if (shipScript.isClone)
		{
			hullAmount = (int)shipScript.maxHullAmountOriginal;
			shieldAmount = (int)shipScript.maxShieldAmountOriginal;
			marineAmount = shipScript.amountMarinesOriginal;
		}
		else
		{
			hullAmount = (int)shipScript.maxHullAmount;
			shieldAmount = (int)shipScript.maxShieldAmount;
			marineAmount = shipScript.amountMarines;
		}

        hullSliderNumber.text = hullAmount.ToString();
        shieldSliderNumber.text = shieldAmount.ToString();

        marinesTextSliderNumber.text = marineAmount.ToString();

        // Iterating a Transform visits direct children only, so slots nested deeper are not
        // counted. A child with none of the three tags adds nothing.
        foreach (Transform slot in unitPrefab.transform.Find("ShipSprite").transform)
        {
            if (slot.tag == "TurretSlot")
            {
                amountTurretSlots++;
            }
            if (slot.tag == "Hangar")
            {
                amountHangarSlots++;
            }
            if (slot.tag == "PointDefense")
            {
                amountPointDefenseSlots++;
            }
        }

        turretsSliderNumber.text = amountTurretSlots.ToString();
        hangarsSliderNumber.text = amountHangarSlots.ToString();
        pointDefenseSliderNumber.text = amountPointDefenseSlots.ToString();

        unitCost = shipScript.cost;
        
        visionSliderNumber.text = (unitPrefab.GetComponent<Revealer>().radius).ToString();
        // Speed is shown as maxSpeed times 100, so 0.05 reads 5; the speed slider below uses the
        // same scaling.
        speedSliderNumber.text = (unitPrefab.GetComponent<Acceleration>().maxSpeed * 100).ToString();

        // The amounts are ints but the maxima are floats, so this is float division: 300 over 600
        // gives 0.5.
        hullSlider.value = (hullAmount / globalUnitHullMax);
        shieldSlider.value = (shieldAmount / globalUnitShieldMax);
        turretsSlider.value = (amountTurretSlots / globalUnitTurretsMax);
        hangarsSlider.value = (amountHangarSlots / globalUnitHangarsMax);
        pointDefenseSlider.value = (amountPointDefenseSlots / globalUnitPointDefenseMax);
        marinesSlider.value = (marineAmount / globalUnitMarinesMax);
        visionSlider.value = (unitPrefab.GetComponent<Revealer>().radius / globalVisionRangeMax);
        speedSlider.value = ((unitPrefab.GetComponent<Acceleration>().maxSpeed * 100) / globalSpeedMax);
    }

    /// <summary>
    /// Fills the turret panel from the UpgradableItem and LocalizeTermHolder on go. Labels are
    /// truncated to int, and range and projectile speed are multiplied by 100 in both slider and
    /// label, so a range of 0.35 shows 35.
    /// </summary>
    private void RefreshTurretStatistics(GameObject go)
    {
        // set name
        selectedTurretText.GetComponent<I2.Loc.Localize>().Term = go.GetComponent<LocalizeTermHolder>()._Term;
        // set sliders and numbers
        turretRangeSlider.value = ((go.GetComponent<UpgradableItem>().range * 100) / turretGlobalRangeMax);
        turretRangeSliderNumber.GetComponent<Text>().text = ((int)(go.GetComponent<UpgradableItem>().range * 100)).ToString();

        turretHullDamageSlider.value = (go.GetComponent<UpgradableItem>().hullDamage / turretGlobalHullMax);
        turretHullSliderNumber.GetComponent<Text>().text = ((int)go.GetComponent<UpgradableItem>().hullDamage).ToString();

        turretShieldDamageSlider.value = (go.GetComponent<UpgradableItem>().shieldDamage / turretGlobalShieldMax);
        turretShieldSliderNumber.GetComponent<Text>().text = ((int)go.GetComponent<UpgradableItem>().shieldDamage).ToString();

        turretRechargeSlider.value = (go.GetComponent<UpgradableItem>().rechargeTime / turretGlobalRechargeMax);
        turretRechargeSliderNumber.GetComponent<Text>().text = ((int)go.GetComponent<UpgradableItem>().rechargeTime).ToString();

        turretAccuracySlider.value = (go.GetComponent<UpgradableItem>().accuracy / turretGlobalAccuracyMax);
        turretAccuracySliderNumber.GetComponent<Text>().text = ((int)go.GetComponent<UpgradableItem>().accuracy).ToString();

        // Both operands are cast to float, so a burst of 3 against a max of 5 fills 0.6 instead of
        // giving an integer result.
        turretBurstSlider.value = (((float)go.GetComponent<UpgradableItem>().burstRate)/((float)turretGlobalBurstMax));
        turretBurstSliderNumber.GetComponent<Text>().text = ((int)go.GetComponent<UpgradableItem>().burstRate).ToString();

        turretSpeedSlider.value = ((go.GetComponent<UpgradableItem>().projectileSpeed * 100) / turretGlobalSpeedMax);
        turretSpeedSliderNumber.GetComponent<Text>().text = ((int)(go.GetComponent<UpgradableItem>().projectileSpeed * 100)).ToString();
    }
}
