using System.Collections.Generic;
using UnityEngine;

//Lays the unit build menu's slot buttons over the drawn unit: one button for each turret, point defence and hangar slot the unit has
public class UIBuildUnitScaler : MonoBehaviour {

    public static UIBuildUnitScaler instance;
    public static GameObject unitToLoad;

    public RectTransform unitArea;
    public float pixelsPerUnit = 100f;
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

    void PlaceSlotButtons(List<GameObject> buttons, List<GameObject> slots) {
        for (int i = 0; i < buttons.Count; i++) {
            buttons[i].SetActive(i < slots.Count);
            if (i < slots.Count) {
                Vector3 offset = slots[i].transform.position - unitToLoad.transform.position;
                buttons[i].GetComponent<RectTransform>().anchoredPosition = unitArea.anchoredPosition + new Vector2(offset.x, offset.y) * pixelsPerUnit;
            }
        }
    }
}
