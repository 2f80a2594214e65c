/*
 * Keeps one background combination active at a time and shares, through a static instance, the
 * unit tint paired with it. Awake picks a random combination. The chosen index goes into the
 * scene's save data whenever SaveMaster raises its save event, which this subscribes to in Start
 * and leaves in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

//Shows one of the battle's background combinations and gives units the tint that goes with it
public class BackgroundController : MonoBehaviour {

	public static BackgroundController instance;

	public List<GameObject> backgroundCombinations;
	public List<Color> unitTintColors;		//one per background combination
	public Color unitTintColor = Color.white;
	public int currentBGIndex;

	void Awake() {
		instance = this;
		SetBackgroundCombination (Random.Range (0, backgroundCombinations.Count));
	}

	void Start() {
		SaveMaster.SaveEvent += SaveFunction;
	}

	void OnDestroy() {
		SaveMaster.SaveEvent -= SaveFunction;
	}

	public void ResetBGGraphics() {
		for (int i = 0; i < backgroundCombinations.Count; i++) {
			backgroundCombinations [i].SetActive (false);
		}
	}

	public void SetBackgroundCombination(int index) {
		currentBGIndex = index;
		ResetBGGraphics ();
		// currentBGIndex is always recorded, even for an index past either list. Past the
		// combinations, every background stays hidden; past the tints, the previous tint stays.
		if (index < backgroundCombinations.Count) {
			backgroundCombinations [index].SetActive (true);
		}
		if (index < unitTintColors.Count) {
			unitTintColor = unitTintColors [index];
		}
	}

	void SaveFunction(object sender, System.EventArgs args) {
		SavedBackgroundController savedBackgroundController = new SavedBackgroundController ();
		savedBackgroundController.currentBGIndex = currentBGIndex;
		SaveMaster.instance.GetListForScene ().savedBackgroundController = savedBackgroundController;
	}
}
