/*
 * Turns touches on a mobile device into camera movement and unit commands, and only acts in the
 * scene named "Main". Each frame Update sends two-finger touches to pinch zoom. For a single
 * touch, the first matching case runs: a new touch places an ability target or a spawn point when
 * those panels are open, and otherwise selects or commands; a released touch places the move
 * marker; a moving touch pans. The selection itself lives in
 * InputController.instance.selectedPlayerUnitsList, which this class reads and edits, and it keeps
 * three control groups as copies of that list. clickOnGUIElement and skipSetMoveMarkerForARound
 * carry state between DetectClickOnGUIElement and the handlers that call it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchInputController : MonoBehaviour
{

	/// <summary>
	/// Assigned in Awake, so the most recently awakened controller is the one other scripts reach.
	/// </summary>
	public static TouchInputController instance;
	public float perspectiveZoomSpeed = 0.5f;
	public float zoomSpeed = 0.5f;
	public float panSpeed;
	private float doubleClickRegisterDelay = 1f;
	private Camera cam;
	public float mapSizeX;
	public float mapSizeY;
	private float deltaPanX;
	private float deltaPanY;
	private bool drag;
	private float nextAvailableSelect;
	private float touchBuffer;
	private bool oneClick;
	private bool oneClickChanged;
	private float timerForDoubleClick;
	/// <summary>
	/// Only DetectClickOnGUIElement sets this, and only ever to true, so each caller resets it to
	/// false first or an earlier UI hit would still block input.
	/// </summary>
	private bool clickOnGUIElement;
	private float panTimeDetection;
	private float nextPanFreeTime;
	/// <summary>
	/// One-shot flag: set when a touch lands on UI or on the move indicator, and consumed by the
	/// next SetMoveMarker, which clears it and returns without moving the marker.
	/// </summary>
	public bool skipSetMoveMarkerForARound;
	/// <summary>
	/// Drag distance of the current touch, reset when the touch begins. A release only places the
	/// marker while this stays under 1; for example, 30 pixels of movement per frame at 0.016 s
	/// adds 0.48, so three such frames (1.44) count as a pan rather than a tap.
	/// </summary>
	private float pannedAmount;
	private bool isMainScene;

	/// <summary>
	/// Exactly three groups, built in Awake; an index outside 0 to 2 passed to CreateControlGroup
	/// or SelectControlGroup throws.
	/// </summary>
	public List<List<GameObject>> controlGroupLists;

	void Awake ()
	{
		instance = this;
		// Disabling stops Update on non-mobile platforms, but the rest of Awake still runs, so the
		// instance and control groups exist and the public methods remain callable.
		if (!Application.isMobilePlatform) {
			enabled = false;
		}

		controlGroupLists = new List<List<GameObject>> ();
		for (int index = 0; index < 3; index++) {
			List<GameObject> tempList = new List<GameObject> ();
			controlGroupLists.Add (tempList);
		}

		// Outside "Main", Start and Update return at once, so the camera and input handling are
		// left alone.
		if (SceneManager.GetActiveScene ().name == "Main") {
			isMainScene = true;
		} else {
			isMainScene = false;
		}
	}

	void Start ()
	{
		if (!isMainScene) {
			return;
		}
		touchBuffer = 0.2f;
		nextAvailableSelect = 0;
		// The camera must sit on this same GameObject; pan and zoom act on it through transform
		// and cam.
		cam = GetComponent<Camera> ();
		panTimeDetection = 0.1f;

		cam.orthographicSize = 5;
		// Centres the camera on the battlestation in x and y while keeping the camera's own z, so
		// the view distance is unchanged.
		Vector3 temp = new Vector3 (InputController.instance.battlestation.transform.position.x, InputController.instance.battlestation.transform.position.y, cam.transform.position.z);
		cam.transform.position = temp;
	}

	void Update ()
	{
		if (!isMainScene) {
			return;
		}
		// Pinch is handled outside the single-touch chain below; since touchCount differs, the two
		// never run in the same frame.
		if (Input.touchCount == 2) {
			ZoomWithTwoFingers ();
		}

		// Code for OnTouchDown goes here
		if (Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Began && UIVisibilityManager.instance.chooseAbilityTargetPosition.activeSelf) {
			// The order of this chain sets priority: ability targeting beats spawn placement, and
			// both beat normal selection, so one new touch does only one of them.
			SetAbilityTargetPosition ();
		} else if (Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Began && UIVisibilityManager.instance.chooseUnitSpawnPosition.activeSelf) {
			SetSpawnPosition ();
		} else if (Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Began) {
			// pannedAmount is reset here so the release of this touch is judged only by its own
			// movement.
			SelectOrMoveUnit ();
			pannedAmount = 0f;
		}
		// Code for OnTouchUp goes here
		else if (Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Ended && pannedAmount < 1f) {
			// A short touch is treated as a tap, so its release places or toggles the move marker.
			SetMoveMarker ();
		}
		// Code for OnTouchStay goes here
		else if (Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Moved) {
			PanWithOneFinger ();
			// Uses unscaled time so the drag measure, like panning, still works while the game is
			// paused.
			pannedAmount += Input.GetTouch (0).deltaPosition.magnitude * Time.unscaledDeltaTime;
		}

		if (Input.touchCount == 1) {
			// A second tap also went through SelectOrMoveUnit in the chain above during this same
			// frame; the move order is added on top of that.
			if (Input.GetTouch (0).tapCount == 2 && Input.GetTouch (0).phase == TouchPhase.Began) {
				Vector2 tempVector2 = (Vector2)Camera.main.ScreenToWorldPoint ((Vector3)Input.GetTouch (0).position);
				Vector3 temp = new Vector3 (tempVector2.x, tempVector2.y, 0);
				MoveUnit (temp);
			}
		}

		// Called every frame in the Main scene; on Android the back button arrives as
		// KeyCode.Escape.
		AndroidBackFunction ();
	}

	void AndroidBackFunction ()
	{
		// Escape is handled in priority order: close an open menu (unless the tutorial is
		// showing), else open the options menu and pause, else step back out of the options menu.
		if (Input.GetKeyDown (KeyCode.Escape) && UIVisibilityManager.instance.CheckForMenuOpen () && !UIVisibilityManager.instance.tutorialMenu.activeSelf) {
			UIVisibilityManager.instance.OnClickExitBuildMenuButton ();
		} else if (Input.GetKeyDown (KeyCode.Escape) && !InGameOptionsScript.instance.optionsMenuHolder.activeSelf) {
			InGameOptionsScript.instance.optionsMenuHolder.SetActive (true);
			if (PauseScript.instance != null) {
				PauseScript.instance.GuaranteedPause ();
			}
			InGameOptionsScript.instance.SetDarkeningPanel ();
		} else if (Input.GetKeyDown (KeyCode.Escape) && InGameOptionsScript.instance.optionsMenuHolder.activeSelf) {
			// One press closes only the topmost confirmation window; a further press is needed to
			// leave the options menu.
			if (InGameOptionsScript.instance.quitConfirmationWindow.activeSelf) {
				InGameOptionsScript.instance.quitConfirmationWindow.SetActive (false);
				return;
			}
			if (InGameOptionsScript.instance.saveConfirmationWindow.activeSelf) {
				InGameOptionsScript.instance.saveConfirmationWindow.SetActive (false);
				return;
			}
			InGameOptionsScript.instance.optionsMenuHolder.SetActive (false);
			// Settings are saved when the options menu closes with Escape, before the game is
			// unpaused.
			InGameOptionsScript.instance.SaveAllSettings ();
			InGameOptionsScript.instance.SetDarkeningPanel ();
			if (PauseScript.instance != null) {
				PauseScript.instance.UnPauseAndReturnToPrevious ();
			}
		}
	}

	/*
	 * method to pan around the map with one finger
	 */
	void PanWithOneFinger ()
	{
		clickOnGUIElement = false;

		// Panning is ignored while the finger is over UI, so dragging on buttons does not move the
		// map.
		DetectClickOnGUIElement ();

		if (!clickOnGUIElement) {
			Vector2 tempVector2 = Input.GetTouch (0).deltaPosition;
			// Moves the camera opposite to the finger's delta so the map appears to follow the
			// finger; unscaled time keeps panning live during pause.
			transform.Translate (-tempVector2.x * panSpeed * Time.unscaledDeltaTime, -tempVector2.y * panSpeed * Time.unscaledDeltaTime, 0);
			ClampCameraXAndY ();
		}
	}

	/*
	 * method to zoom in and out with two fingers
	 */
	void ZoomWithTwoFingers ()
	{
		// Store both touches.
		Touch touchZero = Input.GetTouch (0);
		Touch touchOne = Input.GetTouch (1);
		// Find the position in the previous frame of each touch.
		Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
		// Find the magnitude of the vector (the distance) between the touches in each frame.
		float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
		float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
		// Find the difference in the distances between each frame.
		float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

		// A positive difference means the fingers moved together, which grows the size and zooms
		// out. For example, a distance that drops from 300 to 280 gives 20, which with zoomSpeed
		// 0.5 and a 0.02 s frame adds 0.2 to the size before the clamp to InputController's min
		// and max.
		if (cam.orthographic) {
			// ... change the orthographic size based on the change in distance between the touches.
			cam.orthographicSize += deltaMagnitudeDiff * zoomSpeed * Time.unscaledDeltaTime;
			// Keep the orthographic size within the allowed zoom range.
			cam.orthographicSize = Mathf.Clamp (cam.orthographicSize, InputController.instance.minZoom, InputController.instance.maxZoom);
		} else {
			// Otherwise change the field of view based on the change in distance between the touches.
			cam.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed * Time.unscaledDeltaTime;

			// Clamp the field of view to make sure it's between 0 and 180.
			cam.fieldOfView = Mathf.Clamp (cam.fieldOfView, 0.1f, 179.9f);
		}
		// Called after the zoom changes the visible area so the InputController bounds routine
		// runs again.
		ClampCameraXAndY ();
	}

   void ClampCameraXAndY()
    {
        // Only forwards to InputController; this class holds no map bounds of its own.
        InputController.instance.CalculateCameraBoundSettings();
    }

    /*
	 * method that selects the position for unit spawning and moves the
	 * selector to that place
	 */
    void SetSpawnPosition()
	{
		clickOnGUIElement = false;

		DetectClickOnGUIElement ();

		if (!clickOnGUIElement) {
			// The selector is a screen-space element, so it takes the raw pixel position, while
			// the spawn point is converted to world space and flattened to z = 0.
			Vector3 tempTarget = new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0);
			UIVisibilityManager.instance.chooseUnitSpawnPosition.transform.position = tempTarget;
			Vector3 targetColliderPosition = Camera.main.ScreenToWorldPoint (tempTarget);
			AlliedUnitSpawn.instance.spawnPosition = new Vector3 (targetColliderPosition.x, targetColliderPosition.y, 0);
		}
    }

    /// <summary>
    /// Same flow as SetSpawnPosition, but it writes the result to the ability turret's target
    /// position.
    /// </summary>
    void SetAbilityTargetPosition()
    {
		clickOnGUIElement = false;

		DetectClickOnGUIElement ();

		if (!clickOnGUIElement) {
			Vector3 tempTarget = new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0);
			UIVisibilityManager.instance.chooseAbilityTargetPosition.transform.position = tempTarget;
			Vector3 targetColliderPosition = Camera.main.ScreenToWorldPoint (tempTarget);
			AbilityTurret.instance.targetPosition = new Vector3 (targetColliderPosition.x, targetColliderPosition.y, 0);
		}
    }

	void SetMoveMarker ()
	{
		// Skipping here keeps the release of a touch that hit UI or the move indicator from
		// placing a new marker.
		if (skipSetMoveMarkerForARound) {
			skipSetMoveMarkerForARound = false;
			return;
		}


		Vector2 tempTarget = (Vector2)Camera.main.ScreenToWorldPoint ((Vector3)Input.GetTouch (0).position);
		Vector3 targetToVector3 = new Vector3 (tempTarget.x, tempTarget.y, 0);
		RaycastHit2D hit;
		// A raycast with zero direction tests only the touched point; any collider there on the
		// Default layer stops the marker.
		hit = Physics2D.Raycast (tempTarget, Vector2.zero, 1f, 1 << LayerMask.NameToLayer ("Default"));
		clickOnGUIElement = false;

		DetectClickOnGUIElement ();

		if (hit.transform == null && !clickOnGUIElement) {

			// no shift behavior
			if (!InputController.instance.moveIndicator.activeSelf && InputController.instance.selectedPlayerUnitsList.Count > 0) {
				InputController.instance.moveIndicator.SetActive (true);
			} else {
				InputController.instance.moveIndicator.SetActive (false);
			}
			InputController.instance.moveIndicator.transform.position = targetToVector3;
		}
	}

	void SelectOrMoveUnit ()
	{
		Vector2 mousePosition = (Vector2)Camera.main.ScreenToWorldPoint ((Vector3)Input.GetTouch (0).position);
		Vector3 mousePositionToVector3 = new Vector3 (mousePosition.x, mousePosition.y, 0);
		Collider2D[] collider2DArray;
		// Gathers every Default-layer collider under the finger so one tap can be resolved by
		// priority rather than by whichever collider is on top.
		collider2DArray = Physics2D.OverlapPointAll (mousePosition, 1 << LayerMask.NameToLayer ("Default"));

		GameObject tempObject = null;
		GameObject faction1GameObject = null;
		GameObject moveIndicator = null;
		GameObject faction2GameObject = null;


		// The first non-fighter ship with a parent wins at once. Ships without a parent and
		// fighters are skipped, and for the move indicator and capture points the last one found
		// is kept.
		for (int i = 0; i < collider2DArray.Length; i++) {
			if (collider2DArray [i].transform.GetComponent<ShipUnit> () != null) {
				if (collider2DArray [i].transform.parent == null) {
					continue;
				}
				if (collider2DArray [i].transform.parent.tag != "Fighter" && collider2DArray [i].transform.GetComponent<FighterScript> () == null) {
					faction1GameObject = collider2DArray [i].gameObject;
					break; // breaking due to higher priority of other ships
				}
			} else if (collider2DArray [i].transform.tag == "MoveIndicator") {
				moveIndicator = collider2DArray [i].gameObject;
			} else if (collider2DArray [i].transform.GetComponent<CapturePointScript> () != null) {
				faction2GameObject = collider2DArray [i].gameObject;
			}
		}

		// Priority is ship, then move indicator, then capture point.
		if (faction1GameObject != null) {
			tempObject = faction1GameObject;
		} else if (moveIndicator != null) {
			tempObject = moveIndicator;
		} else if (faction2GameObject != null) {
			tempObject = faction2GameObject;
		}

		if (tempObject != null) {
			clickOnGUIElement = false;
			DetectClickOnGUIElement ();

			// Tapping the indicator confirms the move there, hides it, and sets the skip flag so
			// this touch's release does not show it again.
			if (tempObject.transform.tag == "MoveIndicator" && !clickOnGUIElement) {
				MoveUnitNonDoubleTap (mousePositionToVector3);
				InputController.instance.moveIndicator.SetActive (false);
				skipSetMoveMarkerForARound = true;

			}

			if (tempObject.transform.GetComponent<ShipUnit> () != null) {
				// is player owned unit
				if (tempObject.transform.GetComponent<ShipUnit> ().faction == GameController.Faction.Player && !clickOnGUIElement) {
					// The unit's root is the parent of the collider, and its ShipUnit is read from
					// the "ShipSprite" child. Units that are building or teleporting cannot be
					// selected.
					if (tempObject.transform.parent.Find ("ShipSprite").GetComponent<ShipUnit> ().underConstructionOrTeleporting) {
						return;
					}
					// Tapping a player unit toggles it in or out of the shared selection list and
					// flips its "UnitSelected" marker to match.
					if (!InputController.instance.selectedPlayerUnitsList.Contains (tempObject.transform.parent.gameObject)) {
						InputController.instance.selectedPlayerUnitsList.Add (tempObject.transform.parent.gameObject);
						tempObject.transform.parent.Find ("UnitSelected").gameObject.SetActive (true);
					} else {
						InputController.instance.selectedPlayerUnitsList.Remove (tempObject.transform.parent.gameObject);
						tempObject.transform.parent.Find ("UnitSelected").gameObject.SetActive (false);
					}
				} else if (tempObject.transform.GetComponent<ShipUnit> ().faction != GameController.Faction.Player && !clickOnGUIElement) {

					// An enemy with a Revealer must be revealed to the player before it can be
					// selected; one without a Revealer is always selectable.
					if (tempObject.transform.parent.GetComponent<Revealer>() != null && !tempObject.transform.parent.GetComponent<Revealer>().isRevealedByPlayer) {
						return;
					}

					SelectEnemyUnit (tempObject.transform.parent.gameObject);
				}  
			} else if (tempObject.transform.gameObject.GetComponent<CapturePointScript> () != null && !clickOnGUIElement) {

				// Capture points the player has not revealed ignore taps.
				if (!tempObject.transform.gameObject.GetComponent<Revealer> ().isRevealedByPlayer) {
					return;
				}

				// Tapping the capture point already shown closes its panel; any other point
				// replaces the panel's content.
				if (InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePoint == tempObject.transform.gameObject) {
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePointArea.SetActive (false);
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePointBuildCanvas.SetActive (false);
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePoint = null;
				} else {
					// capturePoint is set first because the ownership check below reads it back.
					// The build canvas opens only for points the player owns.
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePoint = tempObject.transform.gameObject;
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().SetCapturePointInformation (tempObject.transform.gameObject.GetComponent<CapturePointScript> ());
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePointArea.SetActive (true);
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePointBuildCanvas.SetActive (false);
					if (InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePoint.GetComponent<CapturePointScript> ().ownedByFaction == GameController.Faction.Player) {
						InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().SetBuildCanvas ();
					}
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().PreWarmCapturePointAreaUI ();
					InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().SetIconsForBuildSlots ();
				}
			}
		} else {
			// Tapping empty map closes the capture-point panel and, unless the touch is on UI,
			// drops the enemy focus.
			InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePointArea.SetActive (false);
			InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePointBuildCanvas.SetActive (false);
			InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript> ().capturePoint = null;

			clickOnGUIElement = false;
			DetectClickOnGUIElement ();
			if (InputController.instance.selectedEnemyUnit != null && !clickOnGUIElement) {
				InputController.instance.hangarFocusMenu.SetActive (false);
				FocusController.instance.DisableFocusMenu ();
				InputController.instance.selectedEnemyUnit = null;
			}
		}
	}

	void SelectEnemyUnit (GameObject unitToSelect)
	{
		// Three cases: a different enemy switches the focus and refreshes the turret target check;
		// the same enemy clears the focus; and with nothing focused, the tapped unit becomes the
		// target.
		if (InputController.instance.selectedEnemyUnit != null && unitToSelect != InputController.instance.selectedEnemyUnit && !clickOnGUIElement) {
			InputController.instance.hangarFocusMenu.SetActive (false);
			FocusController.instance.DisableFocusMenu ();
			InputController.instance.selectedEnemyUnit = unitToSelect;
			FocusController.instance.CheckUnitFocusedTargetWithTurret ();
			FocusController.instance.EnableFocusMenu ();
			FocusController.instance.gameObject.SetActive (true);
			FocusController.instance.unitButtonCanvas.SetActive (true);
		} else if (InputController.instance.selectedEnemyUnit != null && unitToSelect == InputController.instance.selectedEnemyUnit && !clickOnGUIElement) {
			InputController.instance.hangarFocusMenu.SetActive (false);
			FocusController.instance.DisableFocusMenu ();
			InputController.instance.selectedEnemyUnit = null;
		} else if (!clickOnGUIElement) {
			InputController.instance.selectedEnemyUnit = unitToSelect;
			FocusController.instance.EnableFocusMenu ();
		}
	}

	/*
	 * method to enable the move order for all selected units
	*/
	void MoveUnit (Vector3 targetPosition)
	{
		TeleportHub availableTeleportHub = null;
		// Rechecks the double tap and skips if the last UI check found a hit; clickOnGUIElement is
		// not reset here, so it holds whatever the handlers earlier in this frame left.
		if (Input.GetTouch (0).tapCount == 2 && !clickOnGUIElement) {
			if (InputController.instance.selectedPlayerUnitsList.Count > 0) {
				for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
					// Stations never take move orders. Each other ship gets its own formation
					// point from its index i, so ships spread around the target instead of
					// stacking on it.
					if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
						InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().shipAttackBehavior = ShipAI.ShipAttackBehavior.MoveToVectorTarget;
						InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().targetShip = null;
						Vector3 tempVector3 = InputController.instance.CalculateFormationMovePoints (targetPosition, i, InputController.instance.selectedPlayerUnitsList);
						InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().vectorTarget = tempVector3;
						InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().changeTarget = true;

						// The hub is looked up from the shared target, so every ship gets the same
						// answer. Each ship warps to its own formation point, and the teleport
						// itself runs once after the loop.
						availableTeleportHub = InputController.instance.CalculateWithinTeleportHub (targetPosition);
						if (availableTeleportHub != null) {
							InputController.instance.selectedPlayerUnitsList [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().ScaleDownAndWarpToPosition (tempVector3);
						}

						if (InputController.instance.selectedPlayerUnitsList [i].transform.Find ("MoveIcon") != null) {
							InputController.instance.selectedPlayerUnitsList [i].transform.Find ("MoveIcon").gameObject.SetActive (true);
							InputController.instance.selectedPlayerUnitsList [i].transform.Find ("MoveIcon").GetComponent<MoveIconScript> ().ChangeMoveIconPosition (tempVector3);
						}
					}

					// With auto-deselect on, every ship loses its selection marker (stations too),
					// and the list itself is cleared after the loop.
					if (InGameOptionsScript.instance.autoDeselectOnMoveCommand) {
						InputController.instance.selectedPlayerUnitsList [i].transform.Find ("UnitSelected").gameObject.SetActive (false);
					}
				}
				if (availableTeleportHub != null) {
					availableTeleportHub.ExecuteTeleport ();
				}
			}

			if (InGameOptionsScript.instance.autoDeselectOnMoveCommand) {
				UIVisibilityManager.instance.selectAllUnitsButtonIsToggled = false;
				UIVisibilityManager.instance.SetSelectAllUnitsButtonColorTheme (true);
				InputController.instance.selectedPlayerUnitsList.Clear ();
			} else {
				// When the selection is kept, only the move indicator is hidden.
				InputController.instance.moveIndicator.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Same order logic as MoveUnit but without the double-tap and UI checks, since its caller has
	/// already checked for UI.
	/// </summary>
	void MoveUnitNonDoubleTap (Vector3 targetPosition)
	{
		TeleportHub availableTeleportHub = null;
		if (InputController.instance.selectedPlayerUnitsList.Count > 0) {
			for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
				if (InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
					InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().shipAttackBehavior = ShipAI.ShipAttackBehavior.MoveToVectorTarget;
					InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().targetShip = null;
					Vector3 tempVector3 = InputController.instance.CalculateFormationMovePoints (targetPosition, i, InputController.instance.selectedPlayerUnitsList);
					InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().vectorTarget = tempVector3;
					InputController.instance.selectedPlayerUnitsList [i].GetComponent<ShipAI> ().changeTarget = true;

					availableTeleportHub = InputController.instance.CalculateWithinTeleportHub (targetPosition);
					if (availableTeleportHub != null) {
						InputController.instance.selectedPlayerUnitsList [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().ScaleDownAndWarpToPosition (tempVector3);
					}

					if (InputController.instance.selectedPlayerUnitsList [i].transform.Find ("MoveIcon") != null) {
						InputController.instance.selectedPlayerUnitsList [i].transform.Find ("MoveIcon").gameObject.SetActive (true);
						InputController.instance.selectedPlayerUnitsList [i].transform.Find ("MoveIcon").GetComponent<MoveIconScript> ().ChangeMoveIconPosition (tempVector3);
					}
				}

				if (InGameOptionsScript.instance.autoDeselectOnMoveCommand) {
					InputController.instance.selectedPlayerUnitsList [i].transform.Find ("UnitSelected").gameObject.SetActive (false);
				}
			}
			if (availableTeleportHub != null) {
				availableTeleportHub.ExecuteTeleport ();
			}
		}

		if (InGameOptionsScript.instance.autoDeselectOnMoveCommand) {
			UIVisibilityManager.instance.selectAllUnitsButtonIsToggled = false;
			UIVisibilityManager.instance.SetSelectAllUnitsButtonColorTheme (true);
			InputController.instance.selectedPlayerUnitsList.Clear ();
		} else {
			InputController.instance.moveIndicator.SetActive (false);
		}
	}

	/// <summary>
	/// Replaces the selection with the on-screen player ships, leaving out stations and units that
	/// are building or teleporting.
	/// </summary>
	public void SelectAllShipsInScreen ()
	{
		// deselect all ships
		for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
			InputController.instance.selectedPlayerUnitsList [i].transform.Find ("UnitSelected").gameObject.SetActive (false);
		}
		InputController.instance.selectedPlayerUnitsList.Clear ();

		// select all ships that are visible in the screen
		for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) {
			if (GameUnitsScanner.instance.playerShipsList [i].GetComponent<ShipAI> ().unitType == ShipAI.UnitType.Station) {
				continue;
			}
			if (GameUnitsScanner.instance.playerShipsList [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().underConstructionOrTeleporting) {
				continue;
			}
			Vector3 pos = Camera.main.WorldToViewportPoint (GameUnitsScanner.instance.playerShipsList [i].transform.position);
			// Viewport coordinates run 0 to 1 across the screen and z > 0 means in front of the
			// camera. For example, a ship at (0.5, 1.2) is above the top edge and is skipped, and
			// one exactly on an edge is also excluded.
			bool isVis = pos.z > 0 && pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1;
			if (!isVis) {
				continue;
			}

			if (!InputController.instance.selectedPlayerUnitsList.Contains (GameUnitsScanner.instance.playerShipsList [i])) {
				InputController.instance.selectedPlayerUnitsList.Add (GameUnitsScanner.instance.playerShipsList [i]);
				GameUnitsScanner.instance.playerShipsList [i].transform.Find ("UnitSelected").gameObject.SetActive (true);
			}
		}

		// Rechecks the turret focus against the enemy target, since the selected ships have just
		// changed.
		if (InputController.instance.selectedEnemyUnit != null) {
			FocusController.instance.CheckUnitFocusedTargetWithTurret ();
		}
	}

	public void CreateControlGroup (int index)
	{
		// Stores a copy of the current selection, replacing the old group; later selection changes
		// do not alter it.
		controlGroupLists [index].Clear ();
		for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
			controlGroupLists [index].Add (InputController.instance.selectedPlayerUnitsList [i]);
		}
	}

	/// <summary>
	/// Replaces the selection with the group's contents without rechecking construction or teleport
	/// state.
	/// </summary>
	public void SelectControlGroup (int index)
	{
		// deselect all ships
		for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++) {
			InputController.instance.selectedPlayerUnitsList [i].transform.Find ("UnitSelected").gameObject.SetActive (false);
		}
		InputController.instance.selectedPlayerUnitsList.Clear ();

		// select all ships in the created control group
		for (int i = 0; i < controlGroupLists [index].Count; i++) {
			InputController.instance.selectedPlayerUnitsList.Add (controlGroupLists [index] [i]);
			controlGroupLists [index] [i].transform.Find ("UnitSelected").gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Removes the unit from the selection and from every control group so none of them keep a
	/// reference to it; List.Remove drops only the first match.
	/// </summary>
	public void RemoveUnitFromSelected (GameObject go)
	{
		if (InputController.instance.selectedPlayerUnitsList.Contains (go)) {
			InputController.instance.selectedPlayerUnitsList.Remove (go);
			go.transform.Find ("UnitSelected").gameObject.SetActive (false);
		}

		for (int i = 0; i < controlGroupLists.Count; i++) {
			if (controlGroupLists [i].Contains (go)) {
				controlGroupLists [i].Remove (go);
			}
		}
	}

	void DetectClickOnGUIElement ()
	{
		// Raycasts through every EventSystem raycaster at the first touch, so it needs at least
		// one active touch when called.
		PointerEventData clickOnTouch = new PointerEventData (EventSystem.current);
		clickOnTouch.position = Input.GetTouch (0).position;
		List<RaycastResult> results = new List<RaycastResult> ();
		EventSystem.current.RaycastAll (clickOnTouch, results);
		for (int i = 0; i < results.Count; i++) {
			// A hit counts as UI when it is tagged "UnitButton" or sits on layer 5, Unity's
			// built-in UI layer; any such hit also arms the move-marker skip.
			if (results [i].gameObject.tag == "UnitButton" || results [i].gameObject.layer == 5) {
				clickOnGUIElement = true;
				skipSetMoveMarkerForARound = true;
			}
		}
	}
}
