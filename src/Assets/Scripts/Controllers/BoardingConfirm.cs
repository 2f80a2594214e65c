using UnityEngine;
using UnityEngine.UI;

//Asks the player to confirm sending a boarding hangar, which has no boarders out yet, against the focused unit
public class BoardingConfirm : MonoBehaviour {

	public GameObject selectedFocusButton;			//the hangar's toggle in the focus menu
	public GameObject targetUnit;
	public GameObject parentShipSpriteToHangar;		//ShipSprite of the unit the hangar sits on
	public Text ownMarinesText;
	public Text targetMarinesText;

	public void SetConfirmInformation() {
		ownMarinesText.text = parentShipSpriteToHangar.GetComponent<ShipUnit> ().amountMarines.ToString ();
		targetMarinesText.text = targetUnit.transform.Find ("ShipSprite").GetComponent<ShipUnit> ().amountMarines.ToString ();
	}

	public void OnClickConfirmBoarding() {
		Hangar hangar = FocusController.instance.focusHangarsList [selectedFocusButton.transform.GetSiblingIndex ()].GetComponent<Hangar> ();
		hangar.hangarFocusTarget = targetUnit;
		hangar.SetFocusSpecificAllExistingFighters ();
		FocusController.instance.SetColorFocused (selectedFocusButton);
		CloseConfirm ();
	}

	public void OnClickCancelBoarding() {
		selectedFocusButton.GetComponent<Toggle> ().isOn = false;
		CloseConfirm ();
	}

	void CloseConfirm() {
		gameObject.SetActive (false);
		PauseScript.instance.UnPauseAndReturnToPrevious ();
	}
}
