/*
 * Copies a ship's layered sprites into UI Images under ParentPanel, then scales this panel so the
 * ship fits inside it. DrawObject and OnEnable run the same steps in order: ClearSprites, then
 * AddSpriteObjectsToList, then DrawSpritesFromObjectToUI. The root "ShipSprite" object becomes the
 * first Image, and every later sprite is parented to that Image, so the root's flip scale also
 * applies to them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DrawSprites : MonoBehaviour {

	public GameObject objectToDrawFrom;
	public List<GameObject> spriteObjects = new List<GameObject> ();
	public GameObject ParentPanel;
	private GameObject shipSprite;
	private GameObject tempUIShipSpriteParent;
	private float unitWindowWidth = 0f;
	private float totalUnitWidth = 0f;
	private float unitWindowHeight = 0f;
	private float totalUnitHeight = 0f;
	private float maxScale = 0f;
	public float maxPossibleScale = 1.5f;
	public bool overrideSorting = false;

	/// <summary>
	/// The window size is read once here, so later resizes of this RectTransform are not used when
	/// computing the scale.
	/// </summary>
	void Awake(){
		unitWindowWidth = GetComponent<RectTransform> ().sizeDelta.x;
		unitWindowHeight = GetComponent<RectTransform> ().sizeDelta.y;
	}

	public void DrawSpritesFromObjectToUI(){
		CalculateTotalUnitWidth ();
		CalculateScaling ();
		for (int i = 0; i < spriteObjects.Count; i++) {
			GameObject tempObject = new GameObject ();
			Image tempImage = tempObject.AddComponent<Image> ();
			tempImage.sprite = spriteObjects [i].GetComponent<SpriteRenderer> ().sprite;
			tempImage.raycastTarget = false;
			Canvas tempImageCanvas = tempObject.AddComponent<Canvas> ();
			tempImageCanvas.pixelPerfect = false;


			// Index 0 is always the root "ShipSprite", because AddSpriteObjectsToList adds it
			// before any child.
			if (i == 0) {
				tempObject.GetComponent<RectTransform> ().SetParent (ParentPanel.transform, false);
				tempUIShipSpriteParent = tempObject;

				// Sprite positions are multiplied by 100 to get UI positions; for example,
				// localPosition (0.5, 0.2) becomes anchoredPosition (50, 20).
				tempObject.GetComponent<RectTransform> ().anchoredPosition = (spriteObjects [i].transform.localPosition * 100);
				tempObject.GetComponent<RectTransform> ().localRotation = spriteObjects [i].transform.localRotation;
				// A packed sprite uses its textureRect, the region it takes up in the shared
				// texture; an unpacked sprite uses the whole texture's size.
				if (spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.packed) {
					tempObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.textureRect.width), (spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.textureRect.height));
				} else {
					tempObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.texture.width), (spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.texture.height));
				}
			
				// If neither flip is set, localScale stays at its default of (1, 1, 1).
				if (spriteObjects [i].GetComponent<SpriteRenderer> ().flipX && spriteObjects [i].GetComponent<SpriteRenderer> ().flipY) {
					Vector3 flipVector = new Vector3 (-1f, -1f, 1f);
					tempObject.GetComponent<RectTransform> ().localScale = flipVector;
				} else if (spriteObjects [i].GetComponent<SpriteRenderer> ().flipX) {
					Vector3 flipVector = new Vector3 (-1f, 1f, 1f);
					tempObject.GetComponent<RectTransform> ().localScale = flipVector;
				} else if (spriteObjects [i].GetComponent<SpriteRenderer> ().flipY) {
					Vector3 flipVector = new Vector3 (1f, -1f, 1f);
					tempObject.GetComponent<RectTransform> ().localScale = flipVector;
				}
			} else {
				tempObject.GetComponent<RectTransform> ().SetParent (tempUIShipSpriteParent.transform, false);
				tempObject.GetComponent<RectTransform> ().anchoredPosition = (spriteObjects [i].transform.localPosition * 100);
				tempObject.GetComponent<RectTransform> ().localRotation = spriteObjects [i].transform.localRotation;
				if (spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.packed) {
					tempObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.textureRect.width), (spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.textureRect.height));
				} else {
					tempObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.texture.width), (spriteObjects [i].GetComponent<SpriteRenderer> ().sprite.texture.height));
				}
				if (spriteObjects [i].GetComponent<SpriteRenderer> ().flipX && spriteObjects [i].GetComponent<SpriteRenderer> ().flipY) {
					Vector3 flipVector = new Vector3 (-1f, -1f, 1f);
					tempObject.GetComponent<RectTransform> ().localScale = flipVector;
				} else if (spriteObjects [i].GetComponent<SpriteRenderer> ().flipX) {
					Vector3 flipVector = new Vector3 (-1f, 1f, 1f);
					tempObject.GetComponent<RectTransform> ().localScale = flipVector;
				} else if (spriteObjects [i].GetComponent<SpriteRenderer> ().flipY) {
					Vector3 flipVector = new Vector3 (1f, -1f, 1f);
					tempObject.GetComponent<RectTransform> ().localScale = flipVector;
				}
			}

			tempObject.SetActive (true);
			if (overrideSorting) {
				tempImageCanvas.overrideSorting = true;
			}
			// The canvas order is the source sprite's order plus 4, with a minimum of 3. For
			// example, source order 0 gives 4, and source order -2 gives 2, which is raised to 3.
			tempImageCanvas.sortingOrder = 3 + spriteObjects [i].GetComponent<SpriteRenderer> ().sortingOrder + 1;
			if (tempImageCanvas.sortingOrder < 3) {
				tempImageCanvas.sortingOrder = 3;
			}
			// Without overrideSorting the added Canvas is removed again, so the sorting order only
			// matters when overrideSorting is true.
			if (!overrideSorting) {
				Destroy (tempImageCanvas);
			}
			// This sets the same maxScale on every pass through the loop; only the final value
			// matters.
			GetComponent<RectTransform> ().localScale = new Vector3 (maxScale, maxScale, 1f);
		}
	}

	public void AddSpriteObjectsToList(){
		// Transform.Find returns null if there is no "ShipSprite" child, and reading .gameObject
		// from null then throws.
		GameObject tempShipSpriteParent = objectToDrawFrom.transform.Find ("ShipSprite").gameObject;
		spriteObjects.Add (tempShipSpriteParent);
		for (int i = 0; i < tempShipSpriteParent.transform.childCount; i++) {
			if (tempShipSpriteParent.transform.GetChild (i).name.StartsWith ("ShipSprite")) {
				spriteObjects.Add (tempShipSpriteParent.transform.GetChild (i).gameObject);
			}
		}
	}

	/// <summary>
	/// Collider size is multiplied by 100 so it uses the same units as the UI positions.
	/// </summary>
	void CalculateTotalUnitWidth(){
		totalUnitWidth = (objectToDrawFrom.transform.Find ("ShipSprite").GetComponent<BoxCollider2D> ().size.x * 100f);
		totalUnitHeight = (objectToDrawFrom.transform.Find ("ShipSprite").GetComponent<BoxCollider2D> ().size.y * 100f);
	}

	void CalculateScaling(){
		// The scale is the smaller of the width and height fits, each with a 1.3 margin, and is
		// capped at maxPossibleScale. For example, a 200x100 window with a 200x50 unit gives
		// 200/260 ≈ 0.77 and 100/65 ≈ 1.54, so the result is 0.77.
		maxScale = unitWindowWidth / (totalUnitWidth * 1.3f);
		if ((unitWindowHeight / (totalUnitHeight * 1.3)) < maxScale) {
			maxScale = (unitWindowHeight / (totalUnitHeight * 1.3f));
		}
		if (maxScale > maxPossibleScale) {
			maxScale = maxPossibleScale;
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount does not shrink during this loop
	/// and the forward index reaches every child. Old Images are still present in the same frame in
	/// which DrawObject builds the new ones.
	/// </summary>
	public void ClearSprites () {
		spriteObjects.Clear ();
		for (int i = 0; i < ParentPanel.transform.childCount; i++) {
			Destroy (ParentPanel.transform.GetChild (i).gameObject);
		}
	}

	public void DrawObject(GameObject objectToDraw) {
		ClearSprites ();
		objectToDrawFrom = objectToDraw;
		AddSpriteObjectsToList ();
		DrawSpritesFromObjectToUI ();
	}

	/// <summary>
	/// In Unity, Awake runs before OnEnable, so the window size has already been read when a redraw
	/// happens here.
	/// </summary>
	void OnEnable () {
		ClearSprites ();
		if (objectToDrawFrom != null) {
			AddSpriteObjectsToList ();
			DrawSpritesFromObjectToUI ();
		}
	}
}
