/*
 * Scales UI panels to the screen by choosing a factor from four width bands, with separate PC and
 * mobile tables. Awake fills those tables and sets the CanvasScaler's width/height matching, then
 * Start runs ScaleUI once with currentScale at 1.0. ScaleUI measures the display in centimetres.
 * On larger displays it rescales every child of each itemHolders entry and stores the factor in
 * currentScale. When either side is 12 cm or less, it enlarges the unit-button canvas scale and
 * sets minZoom to 3. On very large non-mobile displays it also reduces the unit UI zoom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResolutionUIScaler : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the most recently woken scaler is the one reachable here.
	/// </summary>
	public static ResolutionUIScaler instance;

	public float Width0to1279PC;
	public float Width1280to1679PC; 
	public float Width1680to1919PC;
	public float Width1920AndAbovePC;

	public float Width0to1279Mobile;
	public float Width1280to1679Mobile;
	public float Width1680to1919Mobile;
	public float Width1920AndAboveMobile;

	public List<GameObject> itemHolders;
	float currentScale;

	CanvasScaler canvasScaler;

	void Awake() {
		instance = this;

		// Above 1280 pixels, the "Main" scene gets smaller PC factors than other scenes; the
		// mobile factors are the same in every scene.
		if(SceneManager.GetActiveScene().name == "Main") {
			Width0to1279PC = 0.75f;
			Width1280to1679PC = 0.6f;
			Width1680to1919PC = 0.6f;
			Width1920AndAbovePC = 0.5f;
		} else {
			Width0to1279PC = 0.75f;
			Width1280to1679PC = 0.75f;
			Width1680to1919PC = 0.65f;
			Width1920AndAbovePC = 0.65f;
		}

		Width0to1279Mobile = 1.0f;
		Width1280to1679Mobile = 0.8f;
		Width1680to1919Mobile = 0.8f;
		Width1920AndAboveMobile = 0.8f;


		canvasScaler = GetComponent<CanvasScaler>();
		// The CanvasScaler blends width matching (0) with height matching (1). The base value here
		// is 0.25, monitors under 1280 wide match width only, and an aspect of 1.8 or wider
		// overrides both with 0.75.
		canvasScaler.matchWidthOrHeight = 0.25f;

		if(Screen.currentResolution.width < 1280) {
			canvasScaler.matchWidthOrHeight = 0;
		}

		if(Camera.main.aspect >= 1.8f){
			canvasScaler.matchWidthOrHeight = 0.75f;
		}
	}
	// Use this for initialization
	void Start () {
		// A currentScale of 1.0 means the children are still at their authored size, so the first
		// ScaleUI call multiplies by the band factor itself.
		currentScale = 1.0f;
		ScaleUI();
	}

	public void ScaleUI() {
		// Size comes from pixels divided by dpi: 1920×1080 at 96 dpi is 20×11.25 inches, about
		// 50.8×28.6 cm, which passes both the 12 cm test and the 30×20 cm test. If Screen.dpi
		// reports 0, the divisions give infinity and the large-screen paths run.
		float horizInch = Screen.width / Screen.dpi;
		float vertInch = Screen.height / Screen.dpi;

		float horizCm = horizInch * 2.54f;
		float vertCm = vertInch * 2.54f;

		if(vertCm > 12 && horizCm > 12) {
			if(Application.isMobilePlatform) {
				// Children are scaled before currentScale is updated, because the scaling helpers
				// divide by the previous factor.
				for (int i = 0; i < itemHolders.Count; i++) {
					SetScaleBasedOnResolutionMobile(itemHolders[i].transform);
				}
				SetMobileCurrentScale();
			} else {
				for (int i = 0; i < itemHolders.Count; i++) {
					SetScaleBasedOnResolutionPC(itemHolders[i].transform);
				}
				SetPCCurrentScale();
			}

			if(Screen.currentResolution.width < 1280) {
				if(UIVisibilityManager.instance != null) {
					UIVisibilityManager.instance.SetSmallScreenButtonPositions(currentScale);
				}
			}
		} else {
			// Unlike the child scaling, this multiplier and the unitUIZoomValue change below are
			// not divided by an earlier value, so each ScaleUI call compounds them.
			if(InputController.instance != null) {
				InputController.instance.unitButtonCanvasScale = (InputController.instance.unitButtonCanvasScale * 1.75f);
			}

			if(UIVisibilityManager.instance != null) {
				// ScaleUI does not change currentScale on this path, so it is still 1.0 unless an
				// earlier call set it.
				UIVisibilityManager.instance.SetSmallScreenButtonPositions(currentScale);
			}

			if(InputController.instance != null) {
				InputController.instance.minZoom = 3.0f;
			}
		}

		// This runs apart from the 12 cm branch above and needs a display more than 20 cm tall and
		// 30 cm wide on a non-mobile, non-handheld device.
		if(vertCm > 20 && horizCm > 30) {
			if(!Application.isMobilePlatform) {
				if(SystemInfo.deviceType != DeviceType.Handheld) {
					SetUnitButtonCanvasScaleBasedOnResolutionPC();
				}
			}
		}
	}

	void SetScaleBasedOnResolutionMobile(Transform parentItemHolder) {
		// Every direct child must be a RectTransform, or the foreach cast throws. A child named
		// "DarkeningPanel" keeps its scale and position, and z scale is forced to 1.
		foreach (RectTransform child in parentItemHolder) {
			if(child.name == "DarkeningPanel") {
				continue;
			}
			// Each band tests the monitor width or the window width, and the first match wins, so
			// the smaller width decides. A 1920 monitor with a 1600-wide window falls in the
			// 1280–1679 band, and so does a 1280 monitor with a 1920-wide window.
			if(Screen.currentResolution.width < 1280 || Screen.width < 1280) {
				child.localScale = new Vector3(child.localScale.x * (Width0to1279Mobile / currentScale), child.localScale.y * (Width0to1279Mobile / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width0to1279Mobile / currentScale), child.anchoredPosition.y * (Width0to1279Mobile / currentScale));
			} else if(Screen.currentResolution.width >= 1280 && Screen.currentResolution.width < 1680 || Screen.width >= 1280 && Screen.width < 1680) {
				child.localScale = new Vector3(child.localScale.x * (Width1280to1679Mobile / currentScale), child.localScale.y * (Width1280to1679Mobile / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width1280to1679Mobile / currentScale), child.anchoredPosition.y * (Width1280to1679Mobile / currentScale));
			} else if(Screen.currentResolution.width >= 1680 && Screen.currentResolution.width < 1920 || Screen.width >= 1680 && Screen.width < 1920) {
				child.localScale = new Vector3(child.localScale.x * (Width1680to1919Mobile / currentScale), child.localScale.y * (Width1680to1919Mobile / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width1680to1919Mobile / currentScale), child.anchoredPosition.y * (Width1680to1919Mobile / currentScale));
			} else if(Screen.currentResolution.width >= 1920 || Screen.width >= 1920) {
				child.localScale = new Vector3(child.localScale.x * (Width1920AndAboveMobile / currentScale), child.localScale.y * (Width1920AndAboveMobile / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width1920AndAboveMobile / currentScale), child.anchoredPosition.y * (Width1920AndAboveMobile / currentScale));
			}
		}
	}

	void SetMobileCurrentScale() {
		// Uses the same band tests as SetScaleBasedOnResolutionMobile, so the stored factor
		// matches the one just applied.
		if(Screen.currentResolution.width < 1280 || Screen.width < 1280) {
			currentScale = Width0to1279Mobile;
		} else if(Screen.currentResolution.width >= 1280 && Screen.currentResolution.width < 1680 || Screen.width >= 1280 && Screen.width < 1680) {
			currentScale = Width1280to1679Mobile;
		} else if(Screen.currentResolution.width >= 1680 && Screen.currentResolution.width < 1920 || Screen.width >= 1680 && Screen.width < 1920) {
			currentScale = Width1680to1919Mobile;
		} else if(Screen.currentResolution.width >= 1920 || Screen.width >= 1920) {
			currentScale = Width1920AndAboveMobile;
		}
	}

	/// <summary>
	/// Factors are applied relative to currentScale. A first call in a 0.65 band scales children by
	/// 0.65/1.0. A later call in a non-Main 1280–1679 band multiplies by 0.75/0.65 ≈ 1.154, leaving
	/// them at 0.75 of their authored size. Anchored positions scale by the same ratio, so spacing
	/// between elements shrinks or grows along with them.
	/// </summary>
	void SetScaleBasedOnResolutionPC(Transform parentItemHolder) {
		foreach (RectTransform child in parentItemHolder) {
			if(child.name == "DarkeningPanel") {
				continue;
			}
			if(Screen.currentResolution.width < 1280 || Screen.width < 1280) {
				child.localScale = new Vector3(child.localScale.x * (Width0to1279PC / currentScale), child.localScale.y * (Width0to1279PC / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width0to1279PC / currentScale), child.anchoredPosition.y * (Width0to1279PC / currentScale));
			} else if(Screen.currentResolution.width >= 1280 && Screen.currentResolution.width < 1680 || Screen.width >= 1280 && Screen.width < 1680) {
				child.localScale = new Vector3(child.localScale.x * (Width1280to1679PC / currentScale), child.localScale.y * (Width1280to1679PC / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width1280to1679PC / currentScale), child.anchoredPosition.y * (Width1280to1679PC / currentScale));
			} else if(Screen.currentResolution.width >= 1680 && Screen.currentResolution.width < 1920 || Screen.width >= 1680 && Screen.width < 1920) {
				child.localScale = new Vector3(child.localScale.x * (Width1680to1919PC / currentScale), child.localScale.y * (Width1680to1919PC / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width1680to1919PC / currentScale), child.anchoredPosition.y * (Width1680to1919PC / currentScale));
			} else if(Screen.currentResolution.width >= 1920 || Screen.width >= 1920) {
				child.localScale = new Vector3(child.localScale.x * (Width1920AndAbovePC / currentScale), child.localScale.y * (Width1920AndAbovePC / currentScale), 1);
				child.anchoredPosition = new Vector2(child.anchoredPosition.x * (Width1920AndAbovePC / currentScale), child.anchoredPosition.y * (Width1920AndAbovePC / currentScale));
			}
		}
	}

	/// <summary>
	/// Mirrors the PC band tests so the next ScaleUI call divides by the factor that was just
	/// applied.
	/// </summary>
	void SetPCCurrentScale() {
		if(Screen.currentResolution.width < 1280 || Screen.width < 1280) {
			currentScale = Width0to1279PC;
		} else if(Screen.currentResolution.width >= 1280 && Screen.currentResolution.width < 1680 || Screen.width >= 1280 && Screen.width < 1680) {
			currentScale = Width1280to1679PC;
		} else if(Screen.currentResolution.width >= 1680 && Screen.currentResolution.width < 1920 || Screen.width >= 1680 && Screen.width < 1920) {
			currentScale = Width1680to1919PC;
		} else if(Screen.currentResolution.width >= 1920 || Screen.width >= 1920) {
			currentScale = Width1920AndAbovePC;
		}
	}

	/// <summary>
	/// The top two bands cut an extra 0.05 from their UI factor: in a 0.65 band, a unitUIZoomValue
	/// of 10 becomes 10 × 0.6 = 6.
	/// </summary>
	void SetUnitButtonCanvasScaleBasedOnResolutionPC() {
		if(InputController.instance != null) {
			if(Screen.currentResolution.width < 1280 || Screen.width < 1280) {
				InputController.instance.unitUIZoomValue = InputController.instance.unitUIZoomValue * Width0to1279PC;
			} else if(Screen.currentResolution.width >= 1280 && Screen.currentResolution.width < 1680 || Screen.width >= 1280 && Screen.width < 1680) {
				InputController.instance.unitUIZoomValue = InputController.instance.unitUIZoomValue * Width1280to1679PC;
			} else if(Screen.currentResolution.width >= 1680 && Screen.currentResolution.width < 1920 || Screen.width >= 1680 && Screen.width < 1920) {
				InputController.instance.unitUIZoomValue = InputController.instance.unitUIZoomValue * (Width1680to1919PC - 0.05f);
			} else if(Screen.currentResolution.width >= 1920 || Screen.width >= 1920) {
				InputController.instance.unitUIZoomValue = InputController.instance.unitUIZoomValue * (Width1920AndAbovePC - 0.05f);
			}
		}
	}
}
