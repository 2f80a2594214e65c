/*
 * Runs the ability bar: it gathers the tagged slot children and their Buttons in matching order,
 * and twice a second greys out or enables each slot by comparing the mana bar's current mana with
 * the cost of the ability held as the slot's first child. A normal slot click slows time, hands
 * that AbilityObject to AbilityTurret.instance and shows a pulsing range circle. The confirm
 * button then restores speed and sets the turret's fire flag. While replaceAbilityON is set, a
 * click instead swaps the slot's ability sprite for a copy of selectedResearchMenuAbility and ends
 * replace mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilitiesController : MonoBehaviour {

    // Singleton INSTANCE
    public static AbilitiesController instance;

    // Abilities holders
    public GameObject specialTurret; // The turret that fires the ability
    public GameObject rangeCircle, selectedResearchMenuAbility;
    public GameObject abilityBarArrowIndicators;
    /// <summary>
    /// Filled in Awake; index i of abilityBarSlotsButtons is the Button of abilityBarSlots[i], and
    /// the mana check relies on that pairing.
    /// </summary>
    public List<GameObject> abilityBarSlots = new List<GameObject>();
    public List<Button> abilityBarSlotsButtons = new List<Button>();
    public bool replaceAbilityON;

    // Ability range display
    private CircleRenderer rangeCircleRenderer;
    private bool removeAbilityON;

    private ManaBarScript manaBarScript;
    private float checkAbilityAvailableInterval = 0.5f, nextAbilityAvailableCheck = 0;
    private ColorBlock defaultColors, inactiveColor;


    private void Awake() {
        instance = this;
        CollectAllAbilitySlots();
        CollectAllAbilitySlotsButtonComponents();
        manaBarScript = UIVisibilityManager.instance.manaBar.GetComponent<ManaBarScript>();

        // Sets up colors
        defaultColors = transform.Find("AbilitySlot1").GetComponent<Button>().colors;
        // ColorBlock is a struct, so inactiveColor is a copy of the first slot's block with only
        // normalColor swapped for disabledColor. An inactive slot therefore looks disabled while
        // its Button can still be enabled for replace mode.
        inactiveColor = defaultColors;
        inactiveColor.normalColor = defaultColors.disabledColor;
    }

    // Use this for initialization
    void Start () {
        rangeCircleRenderer = rangeCircle.GetComponent<CircleRenderer>();
        rangeCircle.SetActive(false);
	}

    // Update is called once per frame
    void Update () {
        // Indicator animation
        if (abilityBarArrowIndicators.activeSelf == true) {
            PingPongAbilityBarSlots();
        }

        // Time.time follows Time.timeScale, unlike the real-time clock used by the indicator
        // animation.
        if (Time.time > nextAbilityAvailableCheck) {
            CheckIfEnoughManaForAbility();
            nextAbilityAvailableCheck = Time.time + checkAbilityAvailableInterval;
        }
    }

    // Called when an ability slot is pressed
    public void OnclickAbilitySlot(GameObject abilitySlot) {
        // Ignores the click while the research menu is open or the slot is empty, unless an ability is being replaced
        if ((UIVisibilityManager.instance.researchMenuItems.activeSelf == true && replaceAbilityON == false) || (abilitySlot.transform.childCount == 0 && replaceAbilityON == false)) {
            return;
        }

        // If we are replacing an ability
        if (replaceAbilityON) {
            // Destroy the existing ability sprite item
            if (abilitySlot.transform.childCount > 0) {
                Destroy(abilitySlot.transform.GetChild(0).gameObject);
            }

            // Instantiate a new selected ability sprite item
            GameObject abilityImage = (GameObject)Instantiate(selectedResearchMenuAbility);
            // Passing false keeps the copy's local layout, so it sits inside the slot rather than
            // at its prefab world position.
            abilityImage.transform.SetParent(abilitySlot.transform, false);

            abilityBarArrowIndicators.SetActive(false);
            replaceAbilityON = false;

        } else {
            PauseScript.instance.SlowMotion(true);
            UIVisibilityManager.instance.chooseAbilityTargetPosition.SetActive(true);
            // Get ability information onto the turret
            AbilityTurret.instance.SetAbility(abilitySlot.transform.GetChild(0).GetComponent<AbilityObject>());

            // Display range circle
            rangeCircle.SetActive(true);
            // The turret now holds this slot's ability, and OnClickConfirmAbilityFire must follow
            // for it to be fired.
            rangeCircleRenderer.StartCirclePulse(AbilityTurret.instance.abilityObject.range, 80f);
        }
        
    }

    private void CollectAllAbilitySlots() {
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).tag == "AbilityBarSlot") {
                abilityBarSlots.Add(transform.GetChild(i).gameObject);
            }
        }
    }

    private void CollectAllAbilitySlotsButtonComponents() {
        for (int i = 0; i < abilityBarSlots.Count; i++) {
            abilityBarSlotsButtons.Add(abilityBarSlots[i].GetComponent<Button>());
        }
    }

    // Called when pressed confirm target button
    public void OnClickConfirmAbilityFire() {
        PauseScript.instance.SlowMotion(false);
        // SetAbility went to the static AbilityTurret.instance while the fire flag goes to
        // specialTurret's component, so both must be the same turret.
        specialTurret.GetComponent<AbilityTurret>().fireAbility = true;
        UIVisibilityManager.instance.chooseAbilityTargetPosition.SetActive(false);
        rangeCircle.SetActive(false);
    }

    public void OnClickRemoveAbilityButton() {
        removeAbilityON = !removeAbilityON;
    }

    void PingPongAbilityBarSlots() {
        for (int i = 0; i < abilityBarSlots.Count; i++) {
            Image slotImage = abilityBarSlots[i].GetComponent<Image>();
            Color tempColor;
            tempColor = (slotImage).color;
            // PingPong(t * 0.5, 0.2) runs from 0 to 0.2, so alpha swings between 0.6 and 0.8; at
            // 0.2 s real time it is 0.1, giving alpha 0.7. realtimeSinceStartup keeps the pulse
            // moving under slow motion.
            tempColor.a = Mathf.PingPong(Time.realtimeSinceStartup * 0.5f, 0.2f) - 0.2f + 0.8f;
            slotImage.color = tempColor;
        }
    }

    void CheckIfEnoughManaForAbility() {
        for (int i = 0; i < abilityBarSlots.Count; i++) {
            if (abilityBarSlots[i].transform.childCount > 0) {
                // Example: 15 mana against a cost of 20 greys the slot and disables its Button
                // unless replace mode is on, in which case it stays clickable so the ability can
                // be swapped.
                if (manaBarScript.currentMana >= abilityBarSlots[i].transform.GetChild(0).GetComponent<AbilityObject>().manaRequired) {
                    abilityBarSlotsButtons[i].enabled = true;
                    SetColorActivated(abilityBarSlotsButtons[i]);
                }
                else {
                    SetColorInActivated(abilityBarSlotsButtons[i]);
                    abilityBarSlotsButtons[i].enabled = replaceAbilityON;
                }
            } else {
                // An empty slot is only greyed, and its Button's enabled state is left as it was.
                SetColorInActivated(abilityBarSlotsButtons[i]);
            }
        }
    }

    void SetColorActivated(Button button) {
        ColorBlock cb = defaultColors;
        button.colors = cb;
        button.GetComponent<Image>().color = button.colors.normalColor;
    }

    void SetColorInActivated(Button button) {
        ColorBlock cb2 = inactiveColor;
        button.colors = cb2;
        button.GetComponent<Image>().color = button.colors.normalColor;
    }
    
}
