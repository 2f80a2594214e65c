using System.Collections.Generic;
using UnityEngine;

//Lays the unit build menu's slot buttons over the drawn unit: one button for each turret, point defence and hangar slot the unit has
public class UIBuildUnitScaler : MonoBehaviour {

    public static UIBuildUnitScaler instance;
    public static GameObject unitToLoad;

    public RectTransform unitArea; //the DrawSprites area the unit is drawn in
    public List<GameObject> turretSlotButtons;
    public List<GameObject> pdSlotButtons;
    public List<GameObject> hangarSlotButtons;

    void Awake() {
        instance = this;
    }

    public void SetUpUnitSlots() {
        ShipAI shipAI = unitToLoad.GetComponent<ShipAI>();
        PlaceSlotButtons(turretSlotButtons, shipAI.turretSlots);
        PlaceSlotButtons(pdSlotButtons, shipAI.pdTurretSlots);
        PlaceSlotButtons(hangarSlotButtons, shipAI.hangarSlots);
    }

    //DrawSprites draws the ship sprite and its children at 100 times their local positions, scaled to fit the area: the button goes where its slot is drawn
    //and shows the icon of the item in the slot, as buying one does (selling takes the icon off the button)
    void PlaceSlotButtons(List<GameObject> buttons, List<GameObject> slots) {
        for (int i = 0; i < buttons.Count; i++) {
            for (int j = buttons[i].transform.childCount - 1; j >= 0; j--) {
                DestroyImmediate(buttons[i].transform.GetChild(j).gameObject);
            }
            buttons[i].SetActive(i < slots.Count);
            if (i < slots.Count) {
                Transform slot = slots[i].transform;
                buttons[i].transform.position = unitArea.TransformPoint((slot.parent.localPosition + slot.localPosition) * 100f);
                if (slot.childCount > 0) {
                    GameObject icon = Instantiate(slot.GetChild(0).GetComponent<UpgradableItem>().itemIcon);
                    icon.transform.SetParent(buttons[i].transform, false);
                }
            }
        }
    }
}
