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

	//the unit's marines board the hangar's boarder, which launches against the target (the hangar gives them back when called off)
	public void OnClickConfirmBoarding() {
		Hangar hangar = FocusController.instance.focusHangarsList [selectedFocusButton.transform.GetSiblingIndex ()].GetComponent<Hangar> ();
		ShipUnit parentShip = parentShipSpriteToHangar.GetComponent<ShipUnit> ();
		hangar.amountMarinesForBoarder = parentShip.amountMarines;
		parentShip.amountMarines = 0;
		parentShip.UpdateMarinesBar ();
		hangar.hangarFocusTarget = targetUnit;
		hangar.launchFighter = true;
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
