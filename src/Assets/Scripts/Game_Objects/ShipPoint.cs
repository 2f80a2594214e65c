/*
 * Draws a translucent circle around a player-faction ship showing its longest turret range, but
 * only while the ship's UnitSelected child is active. Update polls every 0.12 seconds, switches
 * the LineRenderer through CircleRenderer to match selection, and recomputes the radius while the
 * line is on.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

public class UnitRangeIndicator : MonoBehaviour {
	ShipAI shipAI;
	CircleRenderer circleRenderer;
	LineRenderer lineRenderer;
	float nextUpdate;
	GameObject unitSelected;

	void Awake(){
		shipAI = GetComponent<ShipAI> ();
		if (gameObject.GetComponent<CircleRenderer> () == null) {
			gameObject.AddComponent<CircleRenderer> ();
		}
		circleRenderer = GetComponent<CircleRenderer> ();
		circleRenderer.SetSegments(64);
		lineRenderer = GetComponent<LineRenderer> ();


		// Start and end colours both take the start colour at 35% alpha, so the whole circle is
		// one translucent colour.
		Color tempColor = lineRenderer.startColor;
		tempColor.a = 0.35f;
		lineRenderer.startColor = tempColor;
		lineRenderer.endColor = tempColor;
		unitSelected = transform.Find ("UnitSelected").gameObject;
	}

	void Start(){
		circleRenderer.DisableLineRenderer ();
		circleRenderer.objectToDrawAround = this.gameObject;
		circleRenderer.ResetCircle();
	}

	void Update () {
		if(Time.time > nextUpdate && shipAI.faction == GameController.Faction.Player){
			if (unitSelected.activeSelf && !lineRenderer.enabled) {
				circleRenderer.EnableLineRenderer ();
			}
			if (!unitSelected.activeSelf && lineRenderer.enabled) {
				circleRenderer.DisableLineRenderer ();
			}
			if (lineRenderer.enabled) {
				SetAndShowRangeIndicator ();
			}
			nextUpdate = Time.time + 0.12f;
		}
	}

	// Set and show range indicator
	public void SetAndShowRangeIndicator(){
		float biggest = 0;
		for(int i = 0; i < shipAI.turretSlots.Count; i++){
			// Only the first child of each slot is read as its turret; e.g. slots with ranges 4
			// and 7 give a radius of 7.
			if(shipAI.turretSlots [i].transform.childCount > 0 && shipAI.turretSlots [i].transform.GetChild (0).GetComponent<Turret> ().range > biggest){
				biggest = shipAI.turretSlots [i].transform.GetChild (0).GetComponent<Turret> ().range;
			}
		}
		// Biggest range matches the presence of a turret (as 0 := no turrets)
		if(biggest == 0){
			circleRenderer.DisableLineRenderer ();
			return;
		} 
		circleRenderer.radius = biggest;
		circleRenderer.CreatePoints ();
	}
}
