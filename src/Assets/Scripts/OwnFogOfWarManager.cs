using System.Collections.Generic;
using UnityEngine;

//The player's fog of war: the revealers that uncover the map for the player, and the colour of the fog
public class OwnFogOfWarManager : MonoBehaviour {

	public static OwnFogOfWarManager Instance;

	public Color32 _fogOfWarColor = new Color32 (0, 0, 0, 255);
	public SpriteRenderer fogOfWarSprite;
	public List<Revealer> revealers = new List<Revealer> ();

	void Awake() {
		Instance = this;
	}

	//the colour may also be set without UpdateFOW (DebugButtons' fog switch): the fog follows it every frame
	void LateUpdate() {
		UpdateFOW();
	}

	public void RegisterRevealer(Revealer revealer) {
		if (!revealers.Contains (revealer)) {
			revealers.Add (revealer);
		}
	}

	public void UnRegisterRevealer(Revealer revealer) {
		revealers.Remove (revealer);
	}

	public void UpdateFOW() {
		if (fogOfWarSprite != null) {
			fogOfWarSprite.color = _fogOfWarColor;
		}
	}
}
