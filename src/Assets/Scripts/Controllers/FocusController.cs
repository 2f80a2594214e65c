/*
 * Drives the pop-up focus menu over the selected enemy ship, where the player points the hangars
 * and turret types of their selected ships at that ship. Toggle clicks go to
 * OnClickFocusHangarButton and ClickFocusWithTurret, which write hangarFocusTarget on Hangar
 * components or targetShip and overrideTurretScan on Turret components. The Check methods work the
 * other way: they read those fields back into toggle states and colors. The shared settingsCheck
 * flag stops toggles changed during such a refresh from reissuing orders. Entries of
 * focusHangarsList match children of focusItemsHolder by index, and Start records those children's
 * positions so visible ones can be repacked later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FocusController : MonoBehaviour {

	/// <summary>
	/// Set in Awake; other scripts reach the menu through this single static reference.
	/// </summary>
	public static FocusController instance;

	/// <summary>
	/// Index i here must line up with child i of focusItemsHolder, because every lookup converts a
	/// toggle's sibling index into a position in this list.
	/// </summary>
	public List<GameObject> focusHangarsList;
	public GameObject focusItemsHolder;
	public GameObject unitButtonCanvas;
	public GameObject hangarFocusMenu;
	public GameObject unitInformation;
	public GameObject selectOwnUnit;
	public GameObject ceaseFireOnTextObject;
	public GameObject turnOffCeaseFireTextObject;
	public Camera mainCamera;
	public GameObject targetUnit;
	public Text hullAmountText;
	public Text shieldAmountText;
	public Text marinesAmountText;
	public Text unitName;
	public Button ceaseFireButton;
	public ColorBlock focusToggleColorBlock;
	public Color ceaseFireOffColor;
	public Color ceaseFireOnColor;

	/// <summary>
	/// True while Check methods set toggle states in code; the click handlers test it and leave
	/// hangars and turrets unchanged while it is set.
	/// </summary>
	bool settingsCheck;
	bool showSelectOwnUnit;

	/// <summary>
	/// Real-time moment after which Update hides the select-own-unit hint.
	/// </summary>
	float timeToShowSelectUnitText;

	Toggle missileFocusToggle;
	Toggle energyFocusToggle;
	Toggle projectileFocusToggle;

	bool allHangarsFocused;

	/// <summary>
	/// Filled once in Start with each holder child's starting localPosition; slot k is where the
	/// k-th visible item is placed.
	/// </summary>
	List<Vector3> originalFocusItemPositions = new List<Vector3> { };
	GameObject focusButtonsParent;

    void Awake()
    {
		instance = this;

		// The three turret toggles are found by fixed child names, so renaming any of these canvas
		// objects breaks Awake.
		missileFocusToggle = unitButtonCanvas.transform.Find("EnemyUnitFocus").Find("FocusButtons").Find("MissileFocus").GetComponent<Toggle> ();
		energyFocusToggle = unitButtonCanvas.transform.Find("EnemyUnitFocus").Find("FocusButtons").Find("EnergyFocus").GetComponent<Toggle> ();
		projectileFocusToggle = unitButtonCanvas.transform.Find("EnemyUnitFocus").Find("FocusButtons").Find("ProjectileFocus").GetComponent<Toggle> ();

		focusButtonsParent = unitButtonCanvas.transform.Find ("EnemyUnitFocus").Find ("FocusButtons").gameObject;



		// Menus start hidden until EnableFocusMenu or OnClickFocusEnemyWithHangars shows them.
		DisableFocusMenu();
    }

	void Start()
	{
		// Runs in Start, not Awake, and must run before ShowOnlySelectedUnitHangars reads these
		// positions by index.
		GrabOriginalFocusItemPositions ();
	}

    void Update()
    {

		if (targetUnit != null) {
			// Keeps the button canvas pinned to the target by projecting its world position to
			// screen space each frame.
			unitButtonCanvas.transform.position = mainCamera.WorldToScreenPoint (new Vector3 (targetUnit.transform.position.x, targetUnit.transform.position.y, targetUnit.transform.position.z));
		}

		// Uses realtimeSinceStartup, which keeps advancing when Time.timeScale is zero, so the
		// hint still disappears two seconds after it was shown.
		if (showSelectOwnUnit == true && timeToShowSelectUnitText <= Time.realtimeSinceStartup) {
			selectOwnUnit.SetActive (false);
			showSelectOwnUnit = false;
		}

    }

	///Button click functions
	public void OnClickFocusHangarButton(GameObject go)
	{
		// Skipped while a Check method is setting toggles in code, so only real player changes
		// issue orders.
		if (settingsCheck == false) {
			if (go.transform.GetComponent<Toggle> ().isOn == true) {
				
				if (focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().hangarType == Hangar.HangarType.Normal) {
					
					SetColorFocused (go);
					focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().hangarFocusTarget = targetUnit;
					focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().SetFocusSpecificAllExistingFighters ();

				} else if (focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().hangarType == Hangar.HangarType.Boarding) {

					if (focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().hangarFighters.Count > 0) {

						for (int i = 0; i < focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().hangarFighters.Count; i++) {

							focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().hangarFocusTarget = targetUnit;
							focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().SetFocusSpecificAllExistingFighters ();
						}
					} else {
						// A boarding hangar with no fighters out opens the boarding confirm menu.
						// Its fields are set before SetConfirmInformation is called, and then the
						// game is paused.
						UIVisibilityManager.instance.boardingConfirmMenu.GetComponent<BoardingConfirm> ().selectedFocusButton = go;
						UIVisibilityManager.instance.boardingConfirmMenu.GetComponent<BoardingConfirm> ().targetUnit = targetUnit;
						UIVisibilityManager.instance.boardingConfirmMenu.GetComponent<BoardingConfirm> ().parentShipSpriteToHangar = focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().parentShipSprite;
						UIVisibilityManager.instance.boardingConfirmMenu.GetComponent<BoardingConfirm> ().SetConfirmInformation ();
						UIVisibilityManager.instance.boardingConfirmMenu.SetActive (true);
						PauseScript.instance.GuaranteedPause ();
					}
				} 
			} else {
				SetColorNotFocused (go);
				// Turning a toggle off sends the hangar back to its own settings instead of merely
				// clearing the target.
				focusHangarsList [go.transform.GetSiblingIndex ()].GetComponent<Hangar> ().RevertToHangarSettings ();
			}
		}
	}

	public void OnClickFocusEnemyWithHangars()
	{
		targetUnit = InputController.instance.selectedEnemyUnit;
		hangarFocusMenu.gameObject.SetActive (true);

		foreach (Transform child in focusItemsHolder.transform) {
			if (child.transform.childCount > 0) {
				// Only holder children that already hold an icon are synced; empty slots are
				// skipped.
				CheckFocusedTargets (child.gameObject);
			}
		}

		ShowOnlySelectedUnitHangars ();

		// Clears the flag CheckFocusedTargets set, so later toggle clicks act on hangars again.
		settingsCheck = false;
	}

	public void ToggleFocusAllHangars()
	{
		// The first pass decides whether every visible non-boarding toggle is already on. Example:
		// three visible normal hangars with one off give false, so the second pass turns all three
		// on; if all are on, all are turned off. Boarding hangars are never touched.
		allHangarsFocused = true;

		for (int i = 0; i < focusItemsHolder.transform.childCount; i++) {
			if (focusItemsHolder.transform.GetChild (i).gameObject.activeSelf == true) {
				
				if (focusHangarsList[i].GetComponent<Hangar>().hangarType == Hangar.HangarType.Boarding) {
					continue;
				} else if (focusItemsHolder.transform.GetChild (i).GetComponent<Toggle> ().isOn == false) {
					allHangarsFocused = false;
					break;
				}
			}
		}

		for (int i = 0; i < focusItemsHolder.transform.childCount; i++) {
			if (focusItemsHolder.transform.GetChild (i).gameObject.activeSelf == true) {
				if (focusHangarsList [i].GetComponent<Hangar> ().hangarType == Hangar.HangarType.Boarding) {
					continue;
				} else if (allHangarsFocused == false) {
					focusItemsHolder.transform.GetChild (i).GetComponent<Toggle> ().isOn = true;
				} else {
					focusItemsHolder.transform.GetChild (i).GetComponent<Toggle> ().isOn = false;
				}
			}
		}
	}

	//Mencari hangar yang sudah di fokus sebelumnya
	public void CheckFocusedTargets(GameObject go)
	{
		// Left true here; OnClickFocusEnemyWithHangars resets it after looping over all items.
		settingsCheck = true;

		// Three cases: the hangar targets another ship (pressed color, off), it targets this ship
		// (on, but a boarding hangar only counts as focused while it has fighters), or it has no
		// target (off).
		if (focusHangarsList [go.transform.GetSiblingIndex()].GetComponent<Hangar> ().hangarFocusTarget != null && focusHangarsList [go.transform.GetSiblingIndex()].GetComponent<Hangar> ().hangarFocusTarget != targetUnit) {
			SetColorFocusedOtherTarget (go);
			go.transform.GetComponent<Toggle> ().isOn = false;

		} else if (focusHangarsList [go.transform.GetSiblingIndex()].GetComponent<Hangar> ().hangarFocusTarget != null && focusHangarsList [go.transform.GetSiblingIndex()].GetComponent<Hangar> ().hangarFocusTarget == targetUnit) {
			
			if (focusHangarsList [go.transform.GetSiblingIndex()].GetComponent<Hangar> ().hangarType == Hangar.HangarType.Boarding) {
				
				if (focusHangarsList [go.transform.GetSiblingIndex()].GetComponent<Hangar> ().hangarFighters.Count == 0) {
					SetColorNotFocused (go);
					go.transform.GetComponent<Toggle> ().isOn = false;
				} else {
					SetColorFocused (go);
					go.transform.GetComponent<Toggle> ().isOn = true;
				}

			} else {
				SetColorFocused (go);
				go.transform.GetComponent<Toggle> ().isOn = true;
			}

		} else {
			SetColorNotFocused (go);
			go.transform.GetComponent<Toggle> ().isOn = false;
		}
	}

	public void ClickFocusWithTurret(Toggle toggle)
	{
		DisableNotificationsTexts ();



		// With no own units selected, the two-second hint is shown, but the method still goes on,
		// and the turret loops below find nothing to change.
		if (InputController.instance.selectedPlayerUnitsList.Count == 0) {
			selectOwnUnit.SetActive (true);
			showSelectOwnUnit = true;
			timeToShowSelectUnitText = Time.realtimeSinceStartup + 2.0f;
		}

		targetUnit = InputController.instance.selectedEnemyUnit;

		// While cease fire is on for the target, turret focus is refused and the turn-off hint is
		// shown instead.
		if (targetUnit != null && targetUnit.GetComponent<Revealer> ().ceaseFireEnabled == true) {
			DisableNotificationsTexts ();
			turnOffCeaseFireTextObject.SetActive (true);
			return;
		}

		string turretType;

		// Maps the toggle's object name to a turret tag; any name other than MissileFocus or
		// EnergyFocus falls through to TurretProjectile.
		if (toggle.name == "MissileFocus") {
			turretType = "TurretMissile";
		} else if (toggle.name == "EnergyFocus") {
			turretType = "TurretEnergy";
		} else {
			turretType = "TurretProjectile";
		}
		
		if (settingsCheck == false) {
			if (toggle.isOn == true) {
				for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
					for (int j = 0; j < InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots.Count; j++) {
						// Only the first child of each turret slot is checked, and it must carry
						// the matching tag.
						if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.childCount > 0 && InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().turretSlots [j].transform.GetChild (0).tag == turretType) {

							GameObject turret = InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).gameObject;

							turret.GetComponent<Turret> ().overrideTurretScan = true;
							turret.GetComponent<Turret> ().targetShip = targetUnit;
						}
					}
				}
			} else {
				for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
					for (int j = 0; j < InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots.Count; j++) {
						if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.childCount > 0 && InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().turretSlots [j].transform.GetChild (0).tag == turretType) {

							GameObject turret = InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).gameObject;

							// Clearing the override and target hands the turret back to its own
							// scanning.
							turret.GetComponent<Turret> ().overrideTurretScan = false;
							turret.GetComponent<Turret> ().targetShip = null;
						}
					}
				}
			}
		}

		if (InputController.instance.selectedPlayerUnitsList.Count > 0) {
			SetColorFocusedTurret (toggle);
		}

	}

	public void CheckUnitFocusedTargetWithTurret()
	{
		targetUnit = InputController.instance.selectedEnemyUnit;

		// Blocks ClickFocusWithTurret from acting on the toggle changes made below.
		settingsCheck = true;

		projectileFocusToggle.isOn = false;
		missileFocusToggle.isOn = false;
		energyFocusToggle.isOn = false;

		// Every turret of a type overwrites that type's toggle, so the last matching turret across
		// all selected ships decides its final state. A turret aimed elsewhere turns it off; one
		// aimed here with override on turns it on.
		for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {

			for (int j = 0; j < InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots.Count; j++) {

				if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.childCount > 0) {

					if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).tag == "TurretMissile") {

						GameObject turret = InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).gameObject;

						if (turret.GetComponent<Turret>().targetShip != targetUnit) {
							missileFocusToggle.isOn = false;
							SetColorFocusedTurret (missileFocusToggle);
						} else if (turret.GetComponent<Turret>().targetShip == targetUnit && turret.GetComponent<Turret>().overrideTurretScan == true) {
							missileFocusToggle.isOn = true;
							SetColorFocusedTurret (missileFocusToggle);
						} else {
							missileFocusToggle.isOn = false;
						}

						// A slot holds one turret with one tag, so later tag checks are skipped.
						continue;
					}

					if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).tag == "TurretEnergy") {

						GameObject turret = InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).gameObject;

						if (turret.GetComponent<Turret>().targetShip != targetUnit) {
							energyFocusToggle.isOn = false;
							SetColorFocusedTurret (energyFocusToggle);
						} else if (turret.GetComponent<Turret>().targetShip == targetUnit && turret.GetComponent<Turret>().overrideTurretScan == true) {
							energyFocusToggle.isOn = true;
							SetColorFocusedTurret (energyFocusToggle);
						} else {
							energyFocusToggle.isOn = false;
						}
						continue;
					}

					if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).tag == "TurretProjectile") {

						GameObject turret = InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().turretSlots [j].transform.GetChild (0).gameObject;

						if (turret.GetComponent<Turret>().targetShip != targetUnit) {
							projectileFocusToggle.isOn = false;
							SetColorFocusedTurret (projectileFocusToggle);
						} else if (turret.GetComponent<Turret>().targetShip == targetUnit && turret.GetComponent<Turret>().overrideTurretScan == true) {
							projectileFocusToggle.isOn = true;
							SetColorFocusedTurret (projectileFocusToggle);
						} else {
							projectileFocusToggle.isOn = false;
						}
						continue;
					}
				}
			}
		}

		// Forces every turret toggle off when no own unit is selected or the target is under cease
		// fire.
		if (InputController.instance.selectedPlayerUnitsList.Count == 0 || (targetUnit != null && targetUnit.GetComponent<Revealer>().ceaseFireEnabled == true)) {
			SetAllTurretFocusesFalse ();
		}

		settingsCheck = false;
	}

	public void OnClickCeaseFireButton()
    {
		// Without a target there is no Revealer to flip, so the click is ignored.
		if (targetUnit == null)
			return;

		if (targetUnit.GetComponent<Revealer>().ceaseFireEnabled == false)
        {
			targetUnit.GetComponent<Revealer>().ceaseFireEnabled = true;
			CheckForCeaseFireOnTarget ();
        }
        else
        {
			targetUnit.GetComponent<Revealer>().ceaseFireEnabled = false;
			CheckForCeaseFireOnTarget ();
        }
		// Both directions clear the turret toggles; turning cease fire on or off leaves no type
		// shown as focused.
		SetAllTurretFocusesFalse ();
	}

	void CheckForCeaseFireOnTarget()
    {
		if (targetUnit.GetComponent<Revealer>().ceaseFireEnabled == true)
        {
			ceaseFireButton.GetComponent<Image>().color = ceaseFireOnColor;

			DisableNotificationsTexts ();
			ceaseFireOnTextObject.SetActive (true);
			SetAllTurretFocusesFalse(); 
		}
        else
        {
			ceaseFireButton.GetComponent<Image>().color = ceaseFireOffColor;
			ceaseFireOnTextObject.SetActive(false);
        }
	}

	void SetAllTurretFocusesFalse()
    {
		missileFocusToggle.isOn = false;
		energyFocusToggle.isOn = false;
		projectileFocusToggle.isOn = false;

		SetColorFocusedTurret (missileFocusToggle);
		SetColorFocusedTurret (energyFocusToggle);
		SetColorFocusedTurret (projectileFocusToggle);

	}

	public void SetColorFocused(GameObject go)
	{
		// ColorBlock is a struct, so cb is a copy and the shared template stays unchanged.
		ColorBlock cb = focusToggleColorBlock;

		cb.normalColor = focusToggleColorBlock.highlightedColor;

		// go's sibling index picks the holder child, so go must be a direct child of
		// focusItemsHolder or sit at the same index.
		focusItemsHolder.transform.GetChild (go.transform.GetSiblingIndex ()).GetComponent<Toggle> ().colors = cb;
		return;
	}

	public void SetColorFocusedOtherTarget(GameObject go)
	{
		ColorBlock cb = focusToggleColorBlock;

		cb.normalColor = focusToggleColorBlock.pressedColor;

		focusItemsHolder.transform.GetChild (go.transform.GetSiblingIndex ()).GetComponent<Toggle> ().colors = cb;
	}

	public void SetColorNotFocused(GameObject go)
	{
		ColorBlock cb = focusToggleColorBlock;

		cb.normalColor = focusToggleColorBlock.normalColor;
		cb.highlightedColor = focusToggleColorBlock.normalColor;

		focusItemsHolder.transform.GetChild (go.transform.GetSiblingIndex ()).GetComponent<Toggle> ().colors = cb;
	}

	public void SetColorFocusedTurret(Toggle toggle)
	{
		if (toggle.isOn == true) {
			ColorBlock cb = toggle.colors;

			// The toggle's own colors are edited: on uses pressedColor, off uses disabledColor for
			// both normal and highlighted states.
			cb.highlightedColor = cb.pressedColor;
			cb.normalColor = cb.pressedColor;
			toggle.colors = cb;
		} else {
			ColorBlock cb = toggle.colors;

			cb.highlightedColor = cb.disabledColor;
			cb.normalColor = cb.disabledColor;
			toggle.colors = cb;
		}
	}

	//Mengatur ukuran tombol menjadi panjang
	public void StretchMenuByAmountButtons(int amountActiveItems)
	{
		// Later checks overwrite earlier ones, so the widest matching step wins. Example: 10 items
		// pass >6 (225) and >9 (295) and stop there, giving 295 wide; 6 or fewer give 155.
		if (amountActiveItems > 6) {
			hangarFocusMenu.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (225, 250);
		}

		if (amountActiveItems > 9) {
			hangarFocusMenu.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (295, 250);
		}

		if (amountActiveItems > 12) {
			hangarFocusMenu.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (365, 250);
		}

		if (amountActiveItems > 15) {
			hangarFocusMenu.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (440, 250);
		}

		if (amountActiveItems <= 6) {
			hangarFocusMenu.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (155, 250);
		}
	}

	void ShowOnlySelectedUnitHangars()
	{
		for (int i = 0; i < focusItemsHolder.transform.childCount; i++) {
			// Hides every slot first, then shows only hangars mounted as the first child of a
			// hangar slot on a selected player ship.
			focusItemsHolder.transform.GetChild (i).gameObject.SetActive (false);
		}

		for (int i = 0; i < focusHangarsList.Count; i++) {
			for (int j = 0; j < InputController.instance.selectedPlayerUnitsList.Count; j++) {
				if (InputController.instance.selectedPlayerUnitsList [j].GetComponent<ShipAI> ().hangarSlots.Count > 0) {
					for (int k = 0; k < InputController.instance.selectedPlayerUnitsList [j].GetComponent<ShipAI> ().hangarSlots.Count; k++) {
						if (InputController.instance.selectedPlayerUnitsList [j].GetComponent<ShipAI> ().hangarSlots [k].transform.childCount > 0) {
							if (focusHangarsList [i] == InputController.instance.selectedPlayerUnitsList [j].GetComponent<ShipAI> ().hangarSlots [k].transform.GetChild (0).gameObject) {
								focusItemsHolder.transform.GetChild (i).gameObject.SetActive (true);
							}
						}
					}
				}
			}
		}

		//Set posisi gambarnya per active child
		SetOriginalFocusItemPositions();

		List<GameObject> childList = new List<GameObject> { };
		for (int i = 0; i < focusItemsHolder.transform.childCount; i++) {
			if (focusItemsHolder.transform.GetChild (i).gameObject.activeSelf == true) {
				childList.Add (focusItemsHolder.transform.GetChild (i).gameObject);
			}
		}

		int amountActive = 0;
		for (int k = 0; k < childList.Count; k++) {
			// Packs visible items into the first slots in order. Example: visible children 2 and 5
			// take the saved positions of children 0 and 1.
			childList [k].transform.localPosition = originalFocusItemPositions [k];
			amountActive++;
		}

		StretchMenuByAmountButtons (amountActive);

	}

	void GrabOriginalFocusItemPositions ()
	{
		for (int i = 0; i < focusItemsHolder.transform.childCount; i++) {
			originalFocusItemPositions.Add (focusItemsHolder.transform.GetChild(i).localPosition);
		}
	}

	void SetOriginalFocusItemPositions ()
	{
		for (int i = 0; i < focusItemsHolder.transform.childCount; i++) {
			focusItemsHolder.transform.GetChild (i).localPosition = originalFocusItemPositions [i];
		}
	}

	/// <summary>
	/// Fungsi dibawah ini digunakan generate gambar icon hangar pada panel Hangar pada menu Focus saat di click dan mengatur uinya
	/// </summary>
	public void RearrangeFocusHangarList()
	{
		for (int i = 0; i < focusHangarsList.Count; i++) {
			if (focusHangarsList [i].gameObject != null) {
				// Each hangar's itemIcon is copied into the holder child with the same index, and
				// that child is shown.
				GameObject child = Instantiate (focusHangarsList [i].GetComponent<Hangar> ().itemIcon);
				child.transform.SetParent (focusItemsHolder.transform.GetChild (i), false);
				focusItemsHolder.transform.GetChild (i).gameObject.SetActive (true);
			} 
		}
	}

	public void RemoveHangarFocusIcon(GameObject go)
	{
		for (int i = 0; i < focusHangarsList.Count; i++) {
			if (focusItemsHolder.transform.GetChild (i).childCount > 0) {
				// DestroyImmediate removes the icon right away, so the rebuild below sees an empty
				// slot; Destroy would leave it until the end of the frame.
				DestroyImmediate (focusItemsHolder.transform.GetChild (i).GetChild (0).gameObject);
			}
			focusItemsHolder.transform.GetChild (i).gameObject.SetActive (false);
			SetColorNotFocused (focusItemsHolder.transform.GetChild (i).gameObject);
		}
		// After removal, the hangars after go move down one index, and the rebuild places their
		// icons one slot earlier.
		focusHangarsList.Remove (go);
		RearrangeFocusHangarList ();
	}

	///Menampilkan informasi unit mulai dari hull dan shieldnya
	void SetUnitInformation()
	{
		// Nothing is updated unless the target has a ShipSprite child holding the ShipUnit data.
		if (targetUnit.transform.Find ("ShipSprite") != null) {
			ShipUnit shipUnit = targetUnit.transform.Find ("ShipSprite").GetComponent<ShipUnit> ();

			hullAmountText.text = shipUnit.hullAmount.ToString();

			marinesAmountText.text = shipUnit.amountMarines.ToString();

			unitName.text = targetUnit.name;

			if (unitName.text.Contains ("(Clone)")) {
				// Drops the last seven characters, the length of "(Clone)", so "Frigate(Clone)"
				// shows as "Frigate".
				string temp = unitName.text.Substring (0, unitName.text.Length-7);
				unitName.text = temp;
			}

			unitName.color = shipUnit.laserTint;

			//? karena hanya menampilkan jika shield masih ada
			if (targetUnit.transform.Find ("ShipSprite").Find ("Shield") != null) {
				float shieldAmount = targetUnit.transform.Find ("ShipSprite").Find ("Shield").GetComponent<ShieldScript> ().shieldAmount;
				// The cast truncates, so 37.8 shield shows as "37"; with no Shield child it shows
				// "0".
				shieldAmountText.text = ((int)shieldAmount).ToString ();
			} else {
				shieldAmountText.text = "0";
			}
		}
	}

	void DisableNotificationsTexts()
	{
		selectOwnUnit.SetActive (false);
		ceaseFireOnTextObject.SetActive (false);
		turnOffCeaseFireTextObject.SetActive (false);
	}

	public void DisableFocusMenu()
	{
		hangarFocusMenu.SetActive (false);
		unitButtonCanvas.SetActive (false);
		DisableNotificationsTexts ();
	}

	public void EnableFocusMenu()
	{
		unitButtonCanvas.SetActive (true);
		// Syncs the turret toggles before the target checks below; it sets targetUnit itself.
		CheckUnitFocusedTargetWithTurret ();

		targetUnit = InputController.instance.selectedEnemyUnit;

		if (targetUnit != null) {

			// When AlliancesCheck returns true for the target's faction against Player, the focus
			// buttons are hidden, leaving only the information panel.
			if (GameController.instance.AlliancesCheck(targetUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().faction, GameController.Faction.Player))
            {
				focusButtonsParent.SetActive(false);
			} else
            {
				focusButtonsParent.SetActive(true);
			}


			unitButtonCanvas.transform.position = mainCamera.WorldToScreenPoint (new Vector3 (targetUnit.transform.position.x, targetUnit.transform.position.y, targetUnit.transform.position.z));
			unitButtonCanvas.SetActive (true);

			SetUnitInformation ();

			//menampilkan tulisan pilih unit jika tidak ada unit yang dipilih
			if (InputController.instance.selectedPlayerUnitsList.Count > 0) {
				selectOwnUnit.SetActive (false);
			} else {
				selectOwnUnit.SetActive (true);
				showSelectOwnUnit = true;
				timeToShowSelectUnitText = Time.realtimeSinceStartup + 2.0f;
			}
			CheckForCeaseFireOnTarget ();
		}
	}

	/// <summary>
	/// Repeats EnableFocusMenu's refresh whenever this component becomes active, except for first
	/// activating unitButtonCanvas.
	/// </summary>
	void OnEnable()
	{
		CheckUnitFocusedTargetWithTurret ();

		targetUnit = InputController.instance.selectedEnemyUnit;

		if (targetUnit != null) {
			if (GameController.instance.AlliancesCheck(targetUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().faction, GameController.Faction.Player))
			{
				focusButtonsParent.SetActive(false);
			} else
			{
				focusButtonsParent.SetActive(true);
			}
			unitButtonCanvas.transform.position = mainCamera.WorldToScreenPoint (new Vector3 (targetUnit.transform.position.x, targetUnit.transform.position.y, targetUnit.transform.position.z));
			unitButtonCanvas.SetActive (true);

			SetUnitInformation ();

			//menampilkan tulisan pilih unit jika tidak ada unit yang dipilih
			if (InputController.instance.selectedPlayerUnitsList.Count > 0) {
				selectOwnUnit.SetActive (false);
			} else {
				selectOwnUnit.SetActive (true);
				showSelectOwnUnit = true;
				timeToShowSelectUnitText = Time.realtimeSinceStartup + 2.0f;
			}
			CheckForCeaseFireOnTarget ();
		}
	}

	/// <summary>
	/// Same cleanup as DisableFocusMenu, so deactivating this component also hides the menus.
	/// </summary>
	void OnDisable()
	{
		hangarFocusMenu.SetActive (false);
		unitButtonCanvas.SetActive (false);
		DisableNotificationsTexts ();
	}
}
