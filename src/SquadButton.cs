/*
 * A short tap on this control-group button selects its group, or deselects it if every member is
 * already selected. A hold longer than one real-time second turns the currently selected units
 * into the group. The button's sibling index is the group slot it works on in
 * TouchInputController.controlGroupLists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SquadButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    bool isDown;
    bool wasLongHold;
    float downTime;
    int squadButtonIndex;

    // Use this for initialization
    void Start () {
        // Sibling order decides which group each button addresses; reordering the buttons remaps
        // them.
        squadButtonIndex = transform.GetSiblingIndex();
    }
	public void OnPointerDown(PointerEventData eventData) {
        isDown = true;
        wasLongHold = false;
        downTime = Time.realtimeSinceStartup;
    }
    public void OnPointerUp(PointerEventData eventData) {
        // After a long hold, Update has already created the group, so releasing must not also
        // trigger selection.
        if (!wasLongHold) {
            SelectControlGroup();
        }
        isDown = false;
    }
	// Update is called once per frame
	void Update () {
        if (!isDown) {
            return;
        }
        // Uses realtimeSinceStartup, so a hold still counts while timeScale is 0. Clearing isDown
        // makes creation fire once per press.
        if (Time.realtimeSinceStartup - downTime > 1) {//Creates Squad
            CreateControlGroup();
            isDown = false;
            wasLongHold = true;
        }
	}
    void CreateControlGroup() {
        // With nothing selected, a hold does nothing and the existing group stays as it is.
        if (InputController.instance.selectedPlayerUnitsList.Count == 0) {
            return;
        }
        // Each selected unit is first removed from every group, so it is not left in an older
        // group once the new one is made.
        for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
            for (int t =0; t < TouchInputController.instance.controlGroupLists.Count; t++) {
                if (TouchInputController.instance.controlGroupLists[t].Contains(InputController.instance.selectedPlayerUnitsList[i])) {
                    TouchInputController.instance.controlGroupLists[t].Remove(InputController.instance.selectedPlayerUnitsList[i]);
                }
            }
        }
        if (TouchInputController.instance != null) {
            TouchInputController.instance.CreateControlGroup(squadButtonIndex);
        }
        StartCoroutine(IndicateCreatedControlGroup(TouchInputController.instance.controlGroupLists[squadButtonIndex]));
    }
    void SelectControlGroup() {
        if (TouchInputController.instance != null) {
            if (!CheckIfSquadAlreadySelected()) {
                TouchInputController.instance.SelectControlGroup(squadButtonIndex);
            }
            else {
                // The group is already fully selected, so the tap toggles it off: each member's
                // marker is hidden and the member leaves the selection list.
                for (int i = 0; i < TouchInputController.instance.controlGroupLists[squadButtonIndex].Count; i++) {
                    TouchInputController.instance.controlGroupLists[squadButtonIndex][i].transform.Find("UnitSelected").gameObject.SetActive(false);
                    InputController.instance.selectedPlayerUnitsList.Remove(TouchInputController.instance.controlGroupLists[squadButtonIndex][i]);
                }
            }
        }
    }
    bool CheckIfSquadAlreadySelected() {
        // Starts true, so an empty group counts as selected and the tap then has nothing to
        // deselect.
        bool isSquadSelected = true;
        for (int i = 0; i < TouchInputController.instance.controlGroupLists[squadButtonIndex].Count; i++) {
            if (!InputController.instance.selectedPlayerUnitsList.Contains(TouchInputController.instance.controlGroupLists[squadButtonIndex][i])) {
                isSquadSelected = false;
            }
        }
        return isSquadSelected;
    }
    IEnumerator IndicateCreatedControlGroup(List<GameObject> controlGroupList) {
        // Four toggles 0.15 real seconds apart flip each member's marker off-on-off-on, so it
        // blinks and ends in its starting state.
        for (int j = 0; j < 4; j++) {
            for (int i = 0; i < controlGroupList.Count; i++) {
                if (controlGroupList[i].transform.Find("UnitSelected").gameObject.activeSelf) {
                    controlGroupList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
                }
                else {
                    controlGroupList[i].transform.Find("UnitSelected").gameObject.SetActive(true);
                }
            }
            yield return new WaitForSecondsRealtime(0.15f);
        }
    }
}
