/*
 * Keeps per-faction fog-of-war visibility for a ship unit or a capture point. On each scan, Update
 * first undoes the counts this Revealer added to others on the last scan, then overlaps a
 * Physics2D circle and raises the matching faction counter on every other-faction Revealer in
 * range. Each target is recorded in a list, so the next clear or OnDestroy removes exactly those
 * increments. Player and allied revealers also raise drawGraphicallyCounter on others inside a
 * wider circle. A unit uses that counter to switch its sprites, turret animators, health canvas
 * and engine on or off. The counters are written by other Revealers, so each increment must be
 * matched by one decrement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Revealer : MonoBehaviour
{
	
	/// <summary>
	/// For units this is overwritten in Start from the ShipUnit on the "ShipSprite" child; for
	/// capture points it is reassigned from the owner on every scan.
	/// </summary>
	public GameController.Faction faction;

	/// <summary>
	/// Overwritten in Start with a value from GamePerformanceOptimizer, so the inspector default
	/// only applies if Start has not run.
	/// </summary>
	public float scanTime = 2.0f;
	/// <summary>
	/// The base scan radius: unit reveal scans add 0.25, capture point scans add 0.8, and graphics
	/// scans add setDrawingRadiusBuffer.
	/// </summary>
	public float setRevealRadius = 6.0f;

	public int radius;

	/// <summary>
	/// Set to 5 in Start, so with the default radius of 6 the graphics scan reaches 6 + 5 = 11
	/// units.
	/// </summary>
	private float setDrawingRadiusBuffer = 0f;

	/// <summary>
	/// Records whether this Revealer is registered with OwnFogOfWarManager, so DisableRevealer
	/// unregisters at most once.
	/// </summary>
	public bool isEnabled = false;


	/// <summary>
	/// These flags are recomputed from the amountRevealedBy counters on every scan; values written
	/// elsewhere last only until the next recompute.
	/// </summary>
	public bool isRevealedByPlayer = false;
	public bool isRevealedBySchillae = false;
	public bool isRevealedByTrolgar = false;
	public bool isRevealedByCelestial = false;
	public bool isRevealedByWanderer = false;
	public bool isRevealedByUnknown = false;
	public bool isRevealedByGuardian = false;



	/// <summary>
	/// Each counter is the number of revealers of that faction that currently have this object in
	/// their revealed list. Other Revealers raise and lower these values; this object only reads
	/// them.
	/// </summary>
	public int amountRevealedByPlayer = 0;
	public int amountRevealedBySchillae = 0;
	public int amountRevealedByTrolgar = 0;
	public int amountRevealedByCelestial = 0;
	public int amountRevealedByWanderer = 0;
	public int amountRevealedByUnknown = 0;
	public int amountRevealedByGuardian = 0;
	/// <summary>
	/// Raised by player or allied revealers whose graphics scan reaches this unit, and by the
	/// StartUnitReveal coroutine for about four seconds; any value above zero marks the unit to be
	/// drawn.
	/// </summary>
	public int drawGraphicallyCounter = 0;


	/// <summary>
	/// These lists record exactly which objects this Revealer incremented, so the clear methods can
	/// undo those increments even after the targets move out of range.
	/// </summary>
	public List<GameObject> iHaveRevealedTheseUnits;
	public List<GameObject> iHaveRevealedTheseCapturePoints;

	public List<GameObject> drawGraphicallyTheseUnits;

	/// <summary>
	/// Starts at 0, so the first Update after Start scans at once.
	/// </summary>
	private float nextScan = 0;

	/// <summary>
	/// A random offset added to scanTime so that revealers created together do not all scan on the
	/// same frame.
	/// </summary>
	private float randomAdjustScan = 0f;

	// Optimization track
	private bool isUnit = false;

	// Optimization track
	private ShipUnit shipUnitScript;

	//Optimization track
	public bool isRevealedGraphically = false;

	// Optimization track
	public bool shouldThisUnitBeDrawn = false;

	// Optimization for inProgressStructures
	private bool unitWasUnderConstruction = false;


	// For Ceasefire checks
	public bool ceaseFireEnabled;



	void Awake(){
		iHaveRevealedTheseUnits = new List<GameObject>();
		iHaveRevealedTheseCapturePoints = new List<GameObject>();
		drawGraphicallyTheseUnits = new List<GameObject>();


	}
	// Use this for initialization
	void Start ()
	{
		// Having a "ShipSprite" child is what marks this object as a unit; without one it is
		// handled as a capture point in Update.
		if(transform.Find("ShipSprite") != null){
			shipUnitScript = transform.Find("ShipSprite").GetComponent<ShipUnit>();
			faction = transform.Find("ShipSprite").GetComponent<ShipUnit>().faction;

			// Must follow the faction assignment above, because the starting flags depend on that
			// faction.
			SetStartingRevealed();

			isUnit = true;
		}



		setDrawingRadiusBuffer = 5f;

		isRevealedGraphically = true;
		shouldThisUnitBeDrawn = true;
		



		// A unit that is not under construction or teleporting gets a forced draw of about four
		// seconds, so it is visible before its first graphics scan.
		if(shipUnitScript != null){
			if(!shipUnitScript.underConstructionOrTeleporting){
				StartCoroutine(StartUnitReveal());
			}
		}





		// scanTime is the base interval plus a random amount between 0 and the randomize setting.
		// For example, a base of 1, a randomize value of 0.5 and Random.value 0.4 give 1 + 0.2 =
		// 1.2 seconds.
		if(faction != GameController.Faction.Player){
			// Randomize scan scan
			randomAdjustScan = UnityEngine.Random.value * GamePerformanceOptimizer.instance.randomizeRevealerScan;
			scanTime = GamePerformanceOptimizer.instance.revealerScanTime + randomAdjustScan;
		}else{
			// Randomize scan scan
			randomAdjustScan = UnityEngine.Random.value * GamePerformanceOptimizer.instance.randomizePlayerRevealerScanTime;
			scanTime = GamePerformanceOptimizer.instance.playerRevealerScanTime + randomAdjustScan;
		}


		if(faction == GameController.Faction.Player){
			EnableRevealer();
		}

		// Allies of the player also register with the fog manager, except fighters.
		if(GameController.instance.AlliancesCheck(faction, GameController.Faction.Player) && tag != "Fighter")
		{
			EnableRevealer();
		}
		

	}
	

	void Update(){

		if(Time.time > nextScan && isUnit){

			if(shipUnitScript != null){
				// While under construction or teleporting, the unit only refreshes its own flags
				// from counters others wrote. It neither clears nor scans, so it reveals nothing
				// and draws nothing in that time.
				if(shipUnitScript.underConstructionOrTeleporting){
					CheckThisUnitRevealedSettings();

					nextScan = Time.time + scanTime;
					return;
				}
			}

			// Clearing before scanning keeps the counters exact: a target still in range is
			// decremented and then incremented again, leaving its count unchanged.
			ClearRevealedUnitList();
			ScanAndSetRevealedSettings();

			// This also toggles the sprites, but it uses shouldThisUnitBeDrawn as set on the
			// previous scan, because CheckShouldThisUnitBeDrawn runs further down.
			CheckThisUnitRevealedSettings();


			ClearDrawGraphicallyList();
			ScanAndSetGraphicAssetDrawing();

			CheckShouldThisUnitBeDrawn();

			// This is for Capture Points
			ClearRevealedCapturePoints();
			ScanAndSetRevealedSettingsForCapturePoint();

			nextScan = Time.time + scanTime;

		}else if(Time.time > nextScan && !isUnit){ // When not a unit (no ship unit), continue checking the capture point's ownership
			CheckThisUnitRevealedSettings();

			// The clear runs before the owner check may change faction, so the decrements go to
			// the same faction counters the previous scan increased.
			ClearRevealedUnitList();
			CheckCapturePointOwnedSettings();
			ScanAndSetRevealedSettings();

			ClearDrawGraphicallyList();
			ScanAndSetGraphicAssetDrawing();
			nextScan = Time.time + scanTime;
		}



	}



	/// <summary>
	/// Every object is visible to its own faction. A non-fighter allied with the player is also
	/// visible to the player. A Neutral faction sets no flag here.
	/// </summary>
	void SetStartingRevealed(){

		if(faction == GameController.Faction.Player){
			isRevealedByPlayer = true;
		}else if(faction == GameController.Faction.Schillae){
			isRevealedBySchillae = true;
		}else if(faction == GameController.Faction.Trolgar){
			isRevealedByTrolgar = true;
		}else if(faction == GameController.Faction.Celestial){
			isRevealedByCelestial = true;
		}else if(faction == GameController.Faction.Wanderer){
			isRevealedByWanderer = true;
		}else if(faction == GameController.Faction.Unknown){
			isRevealedByUnknown = true;
		}else if(faction == GameController.Faction.Guardian){
			isRevealedByGuardian = true;
		}

		// Allies also reveal to you
		if(GameController.instance.AlliancesCheck(faction, GameController.Faction.Player) && tag != "Fighter")
		{
			isRevealedByPlayer = true;
		}
	}



	/// <summary>
	/// All flags are reset and rebuilt from the counters, so visibility drops as soon as no
	/// revealer of a faction still counts this object. A counter from a faction allied with the
	/// player also makes the object visible to the player.
	/// </summary>
	void CheckThisUnitRevealedSettings(){


		isRevealedByPlayer = false;
		isRevealedBySchillae = false;
		isRevealedByTrolgar = false;
		isRevealedByCelestial = false;
		isRevealedByWanderer = false;
		isRevealedByUnknown = false;
		isRevealedByGuardian = false;

		int revealedBySomeoneElse = 0;


		// Player check
		if(amountRevealedByPlayer > 0){
			isRevealedByPlayer = true;
			if(faction != GameController.Faction.Player){
				revealedBySomeoneElse++;
			}
		} 

		if(amountRevealedBySchillae > 0){
			isRevealedBySchillae = true;
			if(faction != GameController.Faction.Schillae){
				revealedBySomeoneElse++;
			}
			if(GameController.instance.AlliancesCheck(GameController.Faction.Schillae, GameController.Faction.Player)){
				isRevealedByPlayer = true;
			} 
		}

		if(amountRevealedByTrolgar > 0){
			isRevealedByTrolgar = true;
			if(faction != GameController.Faction.Trolgar){
				revealedBySomeoneElse++;
			}
			if(GameController.instance.AlliancesCheck(GameController.Faction.Trolgar, GameController.Faction.Player)){
				isRevealedByPlayer = true;
			} 
		}

		if(amountRevealedByCelestial > 0){
			isRevealedByCelestial = true;
			if(faction != GameController.Faction.Celestial){
				revealedBySomeoneElse++;
			}
			if(GameController.instance.AlliancesCheck(GameController.Faction.Celestial, GameController.Faction.Player)){
				isRevealedByPlayer = true;
			} 
		}

		if(amountRevealedByWanderer > 0){
			isRevealedByWanderer = true;
			if(faction != GameController.Faction.Wanderer){
				revealedBySomeoneElse++;
			}
			if(GameController.instance.AlliancesCheck(GameController.Faction.Wanderer, GameController.Faction.Player)){
				isRevealedByPlayer = true;
			} 
		}

		if(amountRevealedByUnknown > 0){
			isRevealedByUnknown = true;
			if(faction != GameController.Faction.Unknown){
				revealedBySomeoneElse++;
			}
			if(GameController.instance.AlliancesCheck(GameController.Faction.Unknown, GameController.Faction.Player)){
				isRevealedByPlayer = true;
			} 
		}

		if(amountRevealedByGuardian > 0){
			isRevealedByGuardian = true;
			if(faction != GameController.Faction.Guardian){
				revealedBySomeoneElse++;
			}
			if(GameController.instance.AlliancesCheck(GameController.Faction.Guardian, GameController.Faction.Player)){
				isRevealedByPlayer = true;
			} 
		}



		// Re-applies the own-faction and ally flags that the reset above cleared.
		SetStartingRevealed();

		if(isUnit){
			RevealUnitSpritesGraphicallyAccordingToRevealed();
		}

	}





	/// <summary>
	/// A unit is drawn when any player or allied graphics scan or forced-draw coroutine holds the
	/// counter above zero, or when it belongs to the player or an ally.
	/// </summary>
	void CheckShouldThisUnitBeDrawn(){
		shouldThisUnitBeDrawn = false;
		if(drawGraphicallyCounter > 0){
			shouldThisUnitBeDrawn = true;
		}

		if((faction == GameController.Faction.Player) || (GameController.instance.AlliancesCheck(faction, GameController.Faction.Player))){
			shouldThisUnitBeDrawn = true;
		}

	}



	/// <summary>
	/// Sprites are only switched when the drawn state changes, which avoids touching every renderer
	/// on each scan. Player units are never switched here.
	/// </summary>
	void RevealUnitSpritesGraphicallyAccordingToRevealed(){

		if(shipUnitScript != null){
			if(shipUnitScript.underConstructionOrTeleporting){
				return;
			}
		}
			

		/* Ship unit with other a few other unit scripts are supposed to disable the unit sprites
		   When af fogofwar is enabled, unless the player has discovered it

			It's assumed the other scripts will make sure the values are right
			if this value is true (unit is discovered) to be left alone.
		*/
		if(faction != GameController.Faction.Player){ //Player unit should always be revealed, since it's the friendly team
			if(shouldThisUnitBeDrawn && !isRevealedGraphically){
				RevealUnitGraphically(true);
				isRevealedGraphically = true;
			}else if(!shouldThisUnitBeDrawn && isRevealedGraphically){
				RevealUnitGraphically(false);
				isRevealedGraphically = false;
			}
		}
	}





	/// <summary>
	/// Turning a unit on or off applies the same set of changes in both directions: sprite
	/// renderers, turret animators, the health canvas and the engine object. Null sprites and
	/// missing canvas or engine objects are skipped.
	/// </summary>
	void RevealUnitGraphically(bool reveal){

		if(reveal){

			// Graphical
			for(int i = 0; i < shipUnitScript.allUnitSprites.Count; i++){
				if(shipUnitScript.allUnitSprites[i] != null){
					shipUnitScript.allUnitSprites[i].enabled = true;
				}
			}
			EnableOrDisableUnitTurretAnimators(true);

			if(shipUnitScript.healthCanvas != null){
				shipUnitScript.healthCanvas.SetActive(true);
			}

			if(shipUnitScript.engine != null){
				shipUnitScript.engine.SetActive(true);
			}



		}else{

			// Graphical
			for(int i = 0; i < shipUnitScript.allUnitSprites.Count; i++){
				if(shipUnitScript.allUnitSprites[i] != null){
					shipUnitScript.allUnitSprites[i].enabled = false;
				}
			}
			EnableOrDisableUnitTurretAnimators(false);


			if(shipUnitScript.healthCanvas != null){
				shipUnitScript.healthCanvas.SetActive(false);
			}

			if(shipUnitScript.engine != null){
				shipUnitScript.engine.SetActive(false);
			}


		}


	}



	/// <summary>
	/// Only the first child of each turret slot is checked for an Animator; empty slots are
	/// skipped.
	/// </summary>
	void EnableOrDisableUnitTurretAnimators(bool enabledBool){
		for(int i = 0; i < shipUnitScript.turretSlots.Count; i++){
			if(shipUnitScript.turretSlots[i].transform.childCount > 0){
				if(shipUnitScript.turretSlots[i].transform.GetChild(0).GetComponent<Animator>() != null){
					shipUnitScript.turretSlots[i].transform.GetChild(0).GetComponent<Animator>().enabled = enabledBool;
				}
			}
		}
		for(int i = 0; i < shipUnitScript.pdTurretSlots.Count; i++){
			if(shipUnitScript.pdTurretSlots[i].transform.childCount > 0){
				if(shipUnitScript.pdTurretSlots[i].transform.GetChild(0).GetComponent<Animator>() != null){
					shipUnitScript.pdTurretSlots[i].transform.GetChild(0).GetComponent<Animator>().enabled = enabledBool;
				}
			}
		}
	}



	/// <summary>
	/// Copies the capture point owner into faction and into that faction's flag. Any owner not
	/// listed, such as Neutral, sets faction to Neutral. The flag set here lasts only until the
	/// next CheckThisUnitRevealedSettings.
	/// </summary>
	void CheckCapturePointOwnedSettings(){

		if(GetComponent<CapturePointScript>() != null){
			if(GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Player){
				isRevealedByPlayer = true;
				faction = GameController.Faction.Player;
			}else if(GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Schillae){
				isRevealedBySchillae = true;
				faction = GameController.Faction.Schillae;
			}else if(GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Trolgar){
				isRevealedByTrolgar = true;
				faction = GameController.Faction.Trolgar;
			}else if(GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Celestial){
				isRevealedByCelestial = true;
				faction = GameController.Faction.Celestial;
			}else if(GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Wanderer){
				isRevealedByWanderer = true;
				faction = GameController.Faction.Wanderer;
			}else if(GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Unknown){
				isRevealedByUnknown = true;
				faction = GameController.Faction.Unknown;
			}else if(GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Guardian){
				isRevealedByGuardian = true;
				faction = GameController.Faction.Guardian;
			}else{
				faction = GameController.Faction.Neutral;
			}
		}
	}




	void ScanAndSetRevealedSettings(){

		Collider2D[] scannedRevealed;
		// With the default radius the reveal circle is 6 + 0.25 = 6.25 units. Only colliders
		// carrying ShipUnit count, and the Revealer is taken from their parent object.
		scannedRevealed = Physics2D.OverlapCircleAll(transform.position, setRevealRadius + 0.25f, 1 << LayerMask.NameToLayer("Default"));

		for(int i = 0; i < scannedRevealed.Length; i++){
			if(scannedRevealed[i].GetComponent<ShipUnit>() != null){
				SetRevealedSettings(scannedRevealed[i].transform.parent.gameObject);
			}

		}

	}

	/// <summary>
	/// Only player or allied revealers mark capture points. The radius is 6 + 0.8 = 6.8 by default,
	/// and the mark always goes to amountRevealedByPlayer, whichever ally made it.
	/// </summary>
	void ScanAndSetRevealedSettingsForCapturePoint(){
		Collider2D[] scannedCapturePoints;
		scannedCapturePoints = Physics2D.OverlapCircleAll(transform.position, setRevealRadius+0.8f, 1 << LayerMask.NameToLayer("Default"));

		for(int i = 0; i < scannedCapturePoints.Length; i++){
			
				if(faction == GameController.Faction.Player || GameController.instance.AlliancesCheck(faction, GameController.Faction.Player)){ //Player won't care about other unrevealed capture points, they wouldn't be seen for now, only allies
					if(scannedCapturePoints[i].GetComponent<CapturePointScript>() != null){
						SetRevealedCapturePoint(scannedCapturePoints[i].gameObject);
					}
				}
		}
	}

	/// <summary>
	/// Same-faction targets are skipped. The Contains check stops a unit with several colliders in
	/// range from being counted twice on one scan. A Neutral revealer marks nothing.
	/// </summary>
	void SetRevealedSettings(GameObject scannedUnit){
		// Faction 1 (Player) will set revealed settings for other faction units within range
		// After the first faction is set, it'll check to see if that faction revealed
		// something is revealed, nothing will set revealed function
		Revealer scannedRevealer = scannedUnit.GetComponent<Revealer>();

		if(faction == GameController.Faction.Player){
			if(scannedRevealer.faction != faction){ // If they aren't the same faction, 


				if(!iHaveRevealedTheseUnits.Contains(scannedUnit)){
					scannedRevealer.amountRevealedByPlayer += 1;
					iHaveRevealedTheseUnits.Add(scannedUnit);
				}
			}
		}else if(faction == GameController.Faction.Schillae){
			
			if(scannedRevealer.faction != faction){ // If they aren't the same faction
				

				if(!iHaveRevealedTheseUnits.Contains(scannedUnit)){
					scannedRevealer.amountRevealedBySchillae += 1;
					iHaveRevealedTheseUnits.Add(scannedUnit);
				}
			}
		}else if(faction == GameController.Faction.Trolgar){
			
			if(scannedRevealer.faction != faction){ // If they aren't the same faction
				

				if(!iHaveRevealedTheseUnits.Contains(scannedUnit)){
					scannedRevealer.amountRevealedByTrolgar += 1;
					iHaveRevealedTheseUnits.Add(scannedUnit);
				}
			}	
		}else if(faction == GameController.Faction.Celestial){
			
			if(scannedRevealer.faction != faction){ // If they aren't the same faction
				

				if(!iHaveRevealedTheseUnits.Contains(scannedUnit)){
					scannedRevealer.amountRevealedByCelestial += 1;
					iHaveRevealedTheseUnits.Add(scannedUnit);
				}

	

			}
		}else if(faction == GameController.Faction.Wanderer){
			
			if(scannedRevealer.faction != faction){ // If they aren't the same faction
				

				if(!iHaveRevealedTheseUnits.Contains(scannedUnit)){
					scannedRevealer.amountRevealedByWanderer += 1;
					iHaveRevealedTheseUnits.Add(scannedUnit);
				}
			}
		}else if(faction == GameController.Faction.Unknown){

			if(scannedRevealer.faction != faction){ // If they aren't the same faction


				if(!iHaveRevealedTheseUnits.Contains(scannedUnit)){
					scannedRevealer.amountRevealedByUnknown += 1;
					iHaveRevealedTheseUnits.Add(scannedUnit);
				}
			}
		}else if(faction == GameController.Faction.Guardian){

			if(scannedRevealer.faction != faction){ // If they aren't the same faction


				if(!iHaveRevealedTheseUnits.Contains(scannedUnit)){
					scannedRevealer.amountRevealedByGuardian += 1;
					iHaveRevealedTheseUnits.Add(scannedUnit);
				}
			}
		}


	}


	/// <summary>
	/// Entries that have since been destroyed are skipped. The decrement uses the current faction,
	/// which must match the faction that made the increment.
	/// </summary>
	public void ClearRevealedUnitList(){
		for(int i = 0; i < iHaveRevealedTheseUnits.Count; i++){
			if(iHaveRevealedTheseUnits[i] != null){
				if(faction == GameController.Faction.Player){
					iHaveRevealedTheseUnits[i].GetComponent<Revealer>().amountRevealedByPlayer -= 1;
				}else if(faction == GameController.Faction.Schillae){
					iHaveRevealedTheseUnits[i].GetComponent<Revealer>().amountRevealedBySchillae -= 1;
				}else if(faction == GameController.Faction.Trolgar){
					iHaveRevealedTheseUnits[i].GetComponent<Revealer>().amountRevealedByTrolgar -= 1;
				}else if(faction == GameController.Faction.Celestial){
					iHaveRevealedTheseUnits[i].GetComponent<Revealer>().amountRevealedByCelestial -= 1;
				}else if(faction == GameController.Faction.Wanderer){
					iHaveRevealedTheseUnits[i].GetComponent<Revealer>().amountRevealedByWanderer -= 1;
				}else if(faction == GameController.Faction.Unknown){
					iHaveRevealedTheseUnits[i].GetComponent<Revealer>().amountRevealedByUnknown -= 1;
				}else if(faction == GameController.Faction.Guardian){
					iHaveRevealedTheseUnits[i].GetComponent<Revealer>().amountRevealedByGuardian -= 1;
				}
				
				
			}
		}
		iHaveRevealedTheseUnits.Clear();
	}



	/// <summary>
	/// Non-player fighters return before any check, so an allied fighter does not drive drawing
	/// either.
	/// </summary>
	void ScanAndSetGraphicAssetDrawing(){

		// No friendlies are scanned so they will remain hidden
		if(faction != GameController.Faction.Player){
			if(transform.tag == "Fighter"){
				return;
			}
		}

		if(faction == GameController.Faction.Player || (GameController.instance.AlliancesCheck(faction, GameController.Faction.Player))){ // Player or their allies only scan for friendlies, 

			// This check can be used for any allies the player has
			Collider2D[] scannedRevealed;
			scannedRevealed = Physics2D.OverlapCircleAll(transform.position, setRevealRadius+setDrawingRadiusBuffer, 1 << LayerMask.NameToLayer("Default"));

			for(int i = 0; i < scannedRevealed.Length; i++){
				if(scannedRevealed[i].GetComponent<ShipUnit>() != null){
					SetRevealGraphically(scannedRevealed[i].transform.parent.gameObject);
				}

			}

		}

	}


	/// <summary>
	/// Raises the target's draw counter once per scan from this Revealer, using the same Contains
	/// guard as SetRevealedSettings.
	/// </summary>
	void SetRevealGraphically(GameObject scannedUnit){
		// Faction 1 (Player) will set revealed settings for other faction units within range
		// After the first faction is set, it'll check to see if that faction revealed
		// something is revealed, nothing will set revealed function
		Revealer scannedRevealer = scannedUnit.GetComponent<Revealer>();

		if(faction == GameController.Faction.Player || (GameController.instance.AlliancesCheck(faction, GameController.Faction.Player))){ // Player or their allies only scan for friendlies, 
			if(scannedRevealer.faction != faction){ // If they aren't the same faction, 


				if(!drawGraphicallyTheseUnits.Contains(scannedUnit)){
					scannedRevealer.drawGraphicallyCounter += 1;
					drawGraphicallyTheseUnits.Add(scannedUnit);
				}


			}
		}

	}

	public void ClearDrawGraphicallyList(){
		for(int i = 0; i < drawGraphicallyTheseUnits.Count; i++){
			if(drawGraphicallyTheseUnits[i] != null){
				drawGraphicallyTheseUnits[i].GetComponent<Revealer>().drawGraphicallyCounter -= 1;
			}
		}
		drawGraphicallyTheseUnits.Clear();
	}

	/// <summary>
	/// There is no Contains check here, so a capture point with several colliders is added once per
	/// collider. Each entry is later decremented once, so the count still balances.
	/// </summary>
	void SetRevealedCapturePoint(GameObject scannedCapturePoint){
		scannedCapturePoint.GetComponent<Revealer>().amountRevealedByPlayer += 1;
		iHaveRevealedTheseCapturePoints.Add(scannedCapturePoint);
	}

	void ClearRevealedCapturePoints(){
		for(int i = 0; i < iHaveRevealedTheseCapturePoints.Count; i++){
			if(iHaveRevealedTheseCapturePoints[i] != null){
				iHaveRevealedTheseCapturePoints[i].GetComponent<Revealer>().amountRevealedByPlayer -= 1;
			}
		}
		iHaveRevealedTheseCapturePoints.Clear();
	}




	/// <summary>
	/// Releasing all three lists on destroy keeps objects this Revealer saw from staying revealed
	/// or drawn. Unregistering here happens whether or not the Revealer was ever registered.
	/// </summary>
	void OnDestroy(){
		if(iHaveRevealedTheseUnits != null){
			ClearRevealedUnitList();
		}

		if(drawGraphicallyTheseUnits != null){
			ClearDrawGraphicallyList();
		}

		if(iHaveRevealedTheseCapturePoints != null){
			ClearRevealedCapturePoints();
		}

		OwnFogOfWarManager.Instance.UnRegisterRevealer(this);
	}


	public void EnableRevealer(){
		OwnFogOfWarManager.Instance.RegisterRevealer(this);
		isEnabled = true;
	}

	public void DisableRevealer(){

		if(isEnabled){
			OwnFogOfWarManager.Instance.UnRegisterRevealer(this);
			isEnabled = false;
		}
	}

	/// <summary>
	/// Each call starts its own coroutine, so overlapping calls stack: two calls hold the counter
	/// up by 2 until each ends.
	/// </summary>
	public void ForceDrawingForShortduration(){
		StartCoroutine(StartUnitReveal());
	}


	/// <summary>
	/// The wait uses real time, so it lasts about four seconds whatever the time scale. The counter
	/// is raised at once and lowered when the wait ends.
	/// </summary>
	private IEnumerator StartUnitReveal(){
		drawGraphicallyCounter++;

		yield return new WaitForEndOfFrame();

		yield return new WaitForSecondsRealtime(4f);
	
		drawGraphicallyCounter--;
	}



}
