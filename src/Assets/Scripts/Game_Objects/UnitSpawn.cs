/*
 * Spawns a wave of ships for one faction through jump holes, then gives the whole group an order
 * and removes itself. An outside call to SpawnUnits picks counts and prefabs per tier and starts
 * one SpawnEnemies coroutine per group; each opens its own jump hole and adds units to the shared
 * spawnedShipUnitGroup at fixed intervals. While counts are drawn, timeUntilAllUnitsSpawned sums
 * an estimate of the spawning time. GiveCommandToGroupAndDestroy waits that long plus two seconds,
 * sends the group to guard, patrol or attack according to isGuardingCapturePoint and
 * isForcedAttack, and then destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// To be put on the jump hole object
public class UnitSpawn : MonoBehaviour {

	public GameController.Faction faction;
	public bool isGuardingCapturePoint;
	public bool isForcedAttack;
	/// <summary>
	/// The tier blocks in SpawnUnits are cumulative: a level of 4 runs the blocks for 0, 2, 3 and
	/// 4. tier3ToSpawn to tier5ToSpawn set how many groups each high tier starts, one coroutine per
	/// group.
	/// </summary>
	public int spawnTierLevel;
	public int tier3ToSpawn;
	public int tier4ToSpawn;
	public int tier5ToSpawn;

	public GameObject jumpHole;
	public List<GameObject> tier1Units;
	public List<GameObject> tier2Units;
	public List<GameObject> tier3Units;
	public List<GameObject> tier4Units;
	public List<GameObject> tier5Units;
	/// <summary>
	/// Holds every unit spawned on this object; entries compare equal to null once their unit is
	/// destroyed, which is why readers check for null.
	/// </summary>
	List<GameObject> spawnedShipUnitGroup;
	float spawnBuffer;		// Period between each ship spawning in a group
    /// <summary>
    /// Sum of spawnBuffer times each counted group size, plus 3 for each high tier block.
    /// </summary>
    float timeUntilAllUnitsSpawned;

	void Awake() 
    {
		spawnedShipUnitGroup = new List<GameObject> ();
		spawnBuffer = 2f;
        timeUntilAllUnitsSpawned = 0f;
	}

	void Start() 
    {

	}

	// OUTSIDE CALL
	public void SpawnUnits() 
    {
        // Basic spawn
        if(spawnTierLevel >= 0)         // T1
        {
			// Levels 0 and 1 draw 8±2 tier-1 units, and higher levels draw 6±2. Random.Range over
			// ints excludes its top value, so DrawAmountOfEnemies(8, 2, true) yields 6 to 10, and
			// all units in one group share one drawn prefab.
			if(spawnTierLevel < 2)
            	StartCoroutine(SpawnEnemies(DrawRandomlyFromList(tier1Units), DrawAmountOfEnemies(8, 2, true), spawnBuffer, 2, 0.5f));   
			else
           		StartCoroutine(SpawnEnemies(DrawRandomlyFromList(tier1Units), DrawAmountOfEnemies(6, 2, true), spawnBuffer, 2, 0.5f));        
		}
        if(spawnTierLevel >= 2)         // T2
        {
			// Level 2 adds 5±1 more tier-1 units, and levels 3 and up add 3±1 tier-2 units.
			// Passing false keeps these counts out of the wait time.
			if (spawnTierLevel == 2) {
				StartCoroutine (SpawnEnemies (DrawRandomlyFromList (tier1Units), DrawAmountOfEnemies (5, 1, false), spawnBuffer, 2, 0.5f));
			} else {
				StartCoroutine (SpawnEnemies (DrawRandomlyFromList (tier2Units), DrawAmountOfEnemies (3, 1, false), spawnBuffer, 2, 0.5f));  
			}

			// Non-player waves also get a tier-3 ship. At level 2 the draw of 1±1 clamps 0 up to
			// 1, giving one or two ships; above level 2 the wave gets exactly one.
			if (faction != GameController.Faction.Player) {
				// Special case - spawning of command ships at tier 2 events
				if (spawnTierLevel == 2) {
					StartCoroutine (SpawnEnemies (DrawRandomlyFromList (tier3Units), DrawAmountOfEnemies (1, 1, true), spawnBuffer, 3, 0.8f));
				} else {
					StartCoroutine (SpawnEnemies (DrawRandomlyFromList (tier3Units), DrawAmountOfEnemies (1, 0, true), spawnBuffer, 3, 0.8f));
				}
			}
        }
		if(spawnTierLevel >= 3)					// T3
        {
			// Each group draws its own prefab and a 1±1 count, so a tier3ToSpawn of 2 opens two
			// jump holes with one or two ships each.
			for (int i = 0; i < tier3ToSpawn; i++) {
				StartCoroutine(SpawnEnemies(DrawRandomlyFromList(tier3Units), DrawAmountOfEnemies(1, 1, true), spawnBuffer, 3, 0.8f));
			}
			timeUntilAllUnitsSpawned += 3;
        }
		if(spawnTierLevel >= 4)					// T4
		{
			for(int i = 0; i < tier4ToSpawn; i++) {
				StartCoroutine(SpawnEnemies(DrawRandomlyFromList(tier4Units), DrawAmountOfEnemies(1, 0, true), spawnBuffer, 3, 1));
			}
			timeUntilAllUnitsSpawned += 3;
        }
		if(spawnTierLevel >= 5)					// T5
		{
			for (int i = 0; i < tier5ToSpawn; i++) {
				StartCoroutine(SpawnEnemies(DrawRandomlyFromList(tier5Units), DrawAmountOfEnemies(1, 0, true), spawnBuffer, 3, 1));
			}
			timeUntilAllUnitsSpawned += 3;
        }
			
        // Must come after every DrawAmountOfEnemies call: the coroutine runs up to its first yield
        // right away, so its wait is fixed from timeUntilAllUnitsSpawned as it stands here.
        StartCoroutine(GiveCommandToGroupAndDestroy()); 							
    }

	/// <summary>
	/// Player-faction waves return without an order, and only non-fighter, non-boarder units are
	/// ordered below.
	/// </summary>
	void SetAICommandForShipUnitsRandomEvent()
	{
		// Needs to work for multiple cases: 
		// 1: ally units destroying enemy unit presence (into destroying a stronghold for instance)
		// 2: guardians checking different capture points around the map
		// 3: Guardians spawning off the map into war zones

		if(faction == GameController.Faction.Player) {
			return;
		}
		// CASE 2
		if(faction == GameController.Faction.Guardian && isGuardingCapturePoint) 
		{
			for(int i = 0; i < spawnedShipUnitGroup.Count; i++)
			{
				if(spawnedShipUnitGroup[i] != null && spawnedShipUnitGroup[i].tag != "Fighter" && spawnedShipUnitGroup[i].tag != "Boarder")
				{
					ShipAI script = spawnedShipUnitGroup [i].GetComponent<ShipAI> ();
					// Each guard gets its own point within 2 units of this object on each axis.
					script.vectorTarget = new Vector3(transform.position.x + Random.Range(-2f, 2f), transform.position.y + Random.Range(-2f, 2f), transform.position.z);
					script.shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;
					script.changeTarget = true;
				}
			}
		} else {							// CASE 1 and CASE 3
			// Set when any faction base belongs to this wave's faction; in that case the group
			// receives no order.
			bool spawnPlayerFaction = false;
			for (int i = 0; i < AIController.instance.factionBases.Count; i++) {
				if (AIController.instance.factionBases [i].GetComponent<ShipAI> ().faction == faction) {
					spawnPlayerFaction = true;
				}
			}
			if(AIController.instance.factionBases.Count == 0)
			{
				return;
			}

			if (!spawnPlayerFaction) {
				// Send units to a random faction base
				Vector3 attackVector = new Vector3 ();
				// One base is picked for the whole group. The shared point lies up to 3 units to
				// either side of it on x and 2 to 3 units above it on y.
				int randomBaseIndex = Random.Range (0, AIController.instance.factionBases.Count);
				attackVector = new Vector3 (AIController.instance.factionBases [randomBaseIndex].transform.position.x + Random.Range (-3.0f, 3.0f), 
										   AIController.instance.factionBases [randomBaseIndex].transform.position.y + Random.Range (2.0f, 3.0f), 
										   AIController.instance.factionBases [randomBaseIndex].transform.position.z);

				for (int i = 0; i < spawnedShipUnitGroup.Count; i++) {
					if (spawnedShipUnitGroup [i] != null && spawnedShipUnitGroup [i].tag != "Fighter" && spawnedShipUnitGroup [i].tag != "Boarder") {
						ShipAI script = spawnedShipUnitGroup [i].GetComponent<ShipAI> ();
						script.vectorTarget = attackVector;
						script.shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;
						script.shipState = ShipAI.ShipState.ExecutingMoveCommand;
						script.changeTarget = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Picks a faction that has a base and is neither the attacker nor allied to it, then sends the
	/// group at one of its capture points or at its base, with fighters locked onto a random ship
	/// of that faction.
	/// </summary>
	void SetAICommandForForcedAttack(GameController.Faction factionAttacking) {
		if (factionAttacking == GameController.Faction.Player) {
			return;
		}

		// First, check to see if there is a faction - besides the attacking faction - present in the game to target (with stronghold or capture points)
		List<GameController.Faction> possibleTargetFactions = new List<GameController.Faction> ();
		List<GameObject> capturePointsOfAttackedFaction = new List<GameObject> ();
		for (int i = 0; i < AIController.instance.factionBases.Count; i++) {
			// A faction with several bases is added once per base, which raises its chance of
			// being picked.
			if (AIController.instance.factionBases [i].GetComponent<ShipAI> ().faction != factionAttacking && 
				!GameController.instance.AlliancesCheck(AIController.instance.factionBases [i].GetComponent<ShipAI> ().faction, factionAttacking)) {
				possibleTargetFactions.Add (AIController.instance.factionBases [i].GetComponent<ShipAI> ().faction);
			}
		}
		if (possibleTargetFactions.Count == 0) {
			return;
		}

		// Pick which faction to target
		int rndIndex1 = Random.Range (0, possibleTargetFactions.Count);
		GameController.Faction targetFaction = possibleTargetFactions [rndIndex1];

		// Get a random target ship from that faction
		GameObject targetUnit = GetRandomTargetUnitFromFaction (targetFaction);

		// Decide from attacking a capture point or the attackedFaction's base
		int rndIndex2 = Random.Range (0, 2);

		// Scan capture points of that faction only
		for(int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++) {
			if (CapturePointsController.instance.capturePoints [i].GetComponent<CapturePointScript> ().ownedByFaction == targetFaction) {
				capturePointsOfAttackedFaction.Add (CapturePointsController.instance.capturePoints [i]);
			}
		}

		// If you choose a capture point and there are available capture points of that faction, attack it
		if (rndIndex2 == 0 && capturePointsOfAttackedFaction.Count > 0)
		{
			// A rndIndex2 of 0, about half of all draws, chooses a capture point. With no capture
			// point owned, or a draw of 1, the else branch attacks the base.
			int rndIndex3 = Random.Range (0, capturePointsOfAttackedFaction.Count);
			MoveAllUnits (capturePointsOfAttackedFaction [rndIndex3].transform.position, targetUnit);
		} else {																	// attack the target faction's base
			// Every base of the target faction calls MoveAllUnits in turn, so with several bases
			// the group is left ordered to the last one's point.
			for (int i = 0; i < AIController.instance.factionBases.Count; i++) {
				if (AIController.instance.factionBases [i].GetComponent<ShipAI> ().faction == targetFaction) {
					MoveAllUnits (new Vector3(AIController.instance.factionBases[i].transform.position.x + Random.Range(-3f, 3f), AIController.instance.factionBases [i].transform.position.y + Random.Range (2f, 3f), AIController.instance.factionBases [i].transform.position.z), targetUnit);
				}
			}
		}
	}

	/// <summary>
	/// Picks a random ship from the scanner list for the faction; a faction with no branch falls
	/// through to the player list.
	/// </summary>
	GameObject GetRandomTargetUnitFromFaction(GameController.Faction faction) {
		if (faction == GameController.Faction.Player) {
			int indexPlayer = Random.Range (0, GameUnitsScanner.instance.playerShipsList.Count);
			return GameUnitsScanner.instance.playerShipsList [indexPlayer];
		}
		if (faction == GameController.Faction.Schillae) {
			int indexSchillae = Random.Range (0, GameUnitsScanner.instance.schillaeShipsList.Count);
			return GameUnitsScanner.instance.schillaeShipsList [indexSchillae];
		}
		if (faction == GameController.Faction.Trolgar) {
			int indexTrolgar = Random.Range (0, GameUnitsScanner.instance.trolgarShipsList.Count);
			return GameUnitsScanner.instance.trolgarShipsList [indexTrolgar];
		}
		if (faction == GameController.Faction.Celestial) {
			int indexCelestial = Random.Range (0, GameUnitsScanner.instance.celestialShipsList.Count);
			return GameUnitsScanner.instance.celestialShipsList [indexCelestial];
		}
		if (faction == GameController.Faction.Wanderer) {
			int indexWanderer = Random.Range (0, GameUnitsScanner.instance.wandererShipsList.Count);
			return GameUnitsScanner.instance.wandererShipsList [indexWanderer];
		}
		if (faction == GameController.Faction.Unknown) {
			int indexUnknown = Random.Range (0, GameUnitsScanner.instance.unknownShipsList.Count);
			return GameUnitsScanner.instance.unknownShipsList [indexUnknown];
		}
		if (faction == GameController.Faction.Guardian) {
			int indexGuardian = Random.Range (0, GameUnitsScanner.instance.guardianShipsList.Count);
			return GameUnitsScanner.instance.guardianShipsList [indexGuardian];
		}
		int index = Random.Range (0, GameUnitsScanner.instance.playerShipsList.Count);
		return GameUnitsScanner.instance.playerShipsList [index];
	}

	/// <summary>
	/// Boarders only switch to ExecutingMoveCommand and keep their targets. Other ships head for
	/// the point, and fighters then swap the patrol behaviour for PatrolTarget with a forced attack
	/// on targetUnitToAttack.
	/// </summary>
	void MoveAllUnits(Vector3 targetVectorToAttack, GameObject targetUnitToAttack) {
		for (int i = 0; i < spawnedShipUnitGroup.Count; i++) {
			if (spawnedShipUnitGroup [i] != null) {
				if (spawnedShipUnitGroup [i].tag == "Boarder") {
					spawnedShipUnitGroup [i].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.ExecutingMoveCommand;
				} else {
					ShipAI script = spawnedShipUnitGroup [i].GetComponent<ShipAI> ();
					script.vectorTarget = targetVectorToAttack;
					script.shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;
					script.shipState = ShipAI.ShipState.ExecutingMoveCommand;
					if (spawnedShipUnitGroup [i].tag == "Fighter") {
						script.shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolTarget;
						script.shipBehavior = ShipAI.ShipBehavior.Aggressive;
						script.targetShip = targetUnitToAttack;
						script.focusTarget = targetUnitToAttack;
						script.forcedAttackOnTarget = true;
					}
					script.changeTarget = true;
				}
			}
		}
	}

	/// <summary>
	/// The hole opens at once, the first unit arrives after delayFirstSpawn seconds and each later
	/// one spawnBuffer seconds after the last, all at one random point. The spawnBuffer parameter
	/// hides the field of the same name.
	/// </summary>
	IEnumerator SpawnEnemies(GameObject go, int amountToSpawn, float spawnBuffer, float delayFirstSpawn, float jumpHoleMaxScale) 
	{
		Vector3 spawnAtPosition = SetRandomSpawnPosition();					

		// The same JumpInHoleSchillae resource is loaded for every faction; its faction and
		// maximum scale are then set on its JumpInScript.
		GameObject jumpHole = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
		jumpHole.transform.position = spawnAtPosition;
		jumpHole.GetComponent<JumpInScript>().faction = this.faction;

		jumpHole.GetComponent<JumpInScript>().blackHoleMaxScale = jumpHoleMaxScale;

		yield return new WaitForSeconds(delayFirstSpawn);					

		for (int i = 0; i < amountToSpawn; i++)
		{
			GameObject unit = Instantiate(go, spawnAtPosition, Quaternion.Euler(0f, 0f, 180f));
            unit.GetComponentInChildren<ShipUnit>().doLaunchAnimation = true;
            if (faction == GameController.Faction.Player)
			{
                unit.GetComponentInChildren<ShipUnit>().PopulateTurretSlots();
            }
			
			spawnedShipUnitGroup.Add(unit);
			jumpHole.GetComponent<JumpInScript>().addTimeToClosing(spawnBuffer);

			yield return new WaitForSeconds(spawnBuffer);	
		}
	}

	IEnumerator GiveCommandToGroupAndDestroy()
	{
        yield return new WaitForSeconds(timeUntilAllUnitsSpawned + 2);

        if (!isForcedAttack)
        {
            SetAICommandForShipUnitsRandomEvent();
        }
        else
        {
            SetAICommandForForcedAttack(faction);
        }

        // Destroying this object also stops its coroutines that are still running, so any units
        // not spawned by then never appear.
        Destroy(this.gameObject);
	}

	Vector3 SetRandomSpawnPosition()
	{
		Vector3 randomUnitPositionInGroup;
		float xOffsetValue = Random.Range(-3f, 3f);										//set variable for distance to the side of the jump hole
		float yOffsetValue = Random.Range(-3f, 3f);								  		//set variable for distance in front of the jump hole
		// Units land anywhere in a 6 by 6 square centred on this object, with z forced to 0.
		randomUnitPositionInGroup = new Vector3(transform.position.x + xOffsetValue, transform.position.y + yOffsetValue, 0f);

		return randomUnitPositionInGroup;
	}

	int DrawAmountOfEnemies(int amount, int variation, bool addToTotalSpawnTime)
	{
		int drawnAmount = amount;
		// Example: amount 3 with variation 1 draws 2, 3 or 4; any draw at or below 0 is raised to
		// 1, so a group is never empty.
		drawnAmount = amount + Random.Range(-variation, variation + 1);
		if(drawnAmount <= 0 )
		{
			drawnAmount = 1;
		}

        if (addToTotalSpawnTime)
        {
			// With the default buffer of 2 seconds, eight units add 16 seconds to the wait.
			timeUntilAllUnitsSpawned += spawnBuffer * drawnAmount;
		}
       		
		return drawnAmount;
	}

	GameObject DrawRandomlyFromList(List<GameObject> listToDrawFrom)
	{
		// Each entry gets an equal slice of 0 to 100: with four prefabs each slice is 25, and a
		// roll of 60 stops at index 2 because 60 < 75. The last entry is the fallback for a roll
		// of exactly 100, since Random.value can return 1.
		GameObject drawnUnit = listToDrawFrom[listToDrawFrom.Count - 1];
		float chanceChunk = 100f / listToDrawFrom.Count;
		float roll = Random.value * 100;

		for(int i = 0; i < listToDrawFrom.Count; i++){
			if(roll < chanceChunk * (i + 1)){
				drawnUnit = listToDrawFrom[i];
				break;
			}
		}

		return drawnUnit;
	}
}
