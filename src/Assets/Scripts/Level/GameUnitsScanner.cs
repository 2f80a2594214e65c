/*
 * Keeps a registry of live ships, fighters and missiles, grouped by faction, that turrets query to
 * pick a target. AddUnit, RemoveUnit and AddOrRemoveMissile put each object into its own faction's
 * friendly lists. They also put it into the enemy lists of every faction that the GameController
 * alliance flags do not mark as allied with it. RemoveUnitFromAllUnitLists purges a unit from
 * every ship list at once, whatever its faction. The two Sort methods first point the shared
 * listToSort field at one list, chosen by turret type, faction and ship mode, then scan it once
 * and return the best candidate or null. listToSort is one field reused by every query, so its
 * value belongs only to the call that set it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameUnitsScanner : MonoBehaviour {

	/// <summary>
	/// Each scanner that runs Awake overwrites this, so with several scanners in a scene the last
	/// one to wake wins, and code that reads it before any Awake has run gets null.
	/// </summary>
	public static GameUnitsScanner instance;

	[Tooltip("The period of scantime in seconds")]
	public float scanTime = 2.0f;

	/// <summary>
	/// Filled by a name lookup in Awake, so it holds null when no active object named Battlestation
	/// exists at that moment.
	/// </summary>
	public GameObject battlestation;

	// Instantiated object player ships
	public List<GameObject> playerShipsList = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> playerFightersList = new List<GameObject>();
	// All player unit list
	public List<GameObject> allPlayerShips = new List<GameObject>();
	// Player missiles
	public List<GameObject> playerMissiles = new List<GameObject>();

	// Instantiated object schillae ships
	public List<GameObject> schillaeShipsList = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> schillaeFightersList = new List<GameObject>();
	// All player unit list
	public List<GameObject> allSchillaeShipsList = new List<GameObject>();
	// Schillae missiles
	public List<GameObject> schillaeMissiles = new List<GameObject>();

	// Instantiated object trolgar ships
	public List<GameObject> trolgarShipsList = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> trolgarFightersList = new List<GameObject>();
	// All player unit list
	public List<GameObject> allTrolgarShipsList = new List<GameObject>();
	// Trolgar missiles
	public List<GameObject> trolgarMissiles = new List<GameObject>();

	// Instantiated object celestial ships
	public List<GameObject> celestialShipsList = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> celestialFightersList = new List<GameObject>();
	// All player unit list
	public List<GameObject> allCelestialShipsList = new List<GameObject>();
	// Celestial missiles
	public List<GameObject> celestialMissiles = new List<GameObject>();

	// Instantiated object wanderer ships
	public List<GameObject> wandererShipsList = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> wandererFightersList = new List<GameObject>();
	// All player unit list
	public List<GameObject> allWandererShipsList = new List<GameObject>();
	// Wanderer missiles
	public List<GameObject> wandererMissiles = new List<GameObject>();

	// Instantiated object unknown ships
	public List<GameObject> unknownShipsList = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> unknownFightersList = new List<GameObject>();
	// All player unit list
	public List<GameObject> allUnknownShipsList = new List<GameObject>();
	// Unknown missiles
	public List<GameObject> unknownMissiles = new List<GameObject>();

	// Instantiated object guardian ships
	public List<GameObject> guardianShipsList = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> guardianFightersList = new List<GameObject>();
	// All player unit list
	public List<GameObject> allGuardianShipsList = new List<GameObject>();
	// Guardian missiles
	public List<GameObject> guardianMissiles = new List<GameObject>();

	// Enemy For Player
	public List<GameObject> enemyForPlayerShips = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> enemyForPlayerFighters = new List<GameObject>();
	// All player unit list
	public List<GameObject> enemyForPlayerAllShips = new List<GameObject>();
	// Enemy For Player missiles
	public List<GameObject> enemyForPlayerMissiles = new List<GameObject>();

	// Enemy For Schillae
	public List<GameObject> enemyForSchillaeShips = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> enemyForSchillaeFighters = new List<GameObject>();
	// All player unit list
	public List<GameObject> enemyForSchillaeAllShips = new List<GameObject>();
	// Enemy For Schillae missiles
	public List<GameObject> enemyForSchillaeMissiles = new List<GameObject>();

	// Enemy For Trolgar
	public List<GameObject> enemyForTrolgarShips = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> enemyForTrolgarFighters = new List<GameObject>();
	// All player unit list
	public List<GameObject> enemyForTrolgarAllShips = new List<GameObject>();
	// Enemy For Trolgar missiles
	public List<GameObject> enemyForTrolgarMissiles = new List<GameObject>();

	// Enemy For Celestial
	public List<GameObject> enemyForCelestialShips = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> enemyForCelestialFighters = new List<GameObject>();
	// All player unit list
	public List<GameObject> enemyForCelestialAllShips = new List<GameObject>();
	// Enemy For Celestial missiles
	public List<GameObject> enemyForCelestialMissiles = new List<GameObject>();

	// Enemy For Wanderer
	public List<GameObject> enemyForWandererShips = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> enemyForWandererFighters = new List<GameObject>();
	// All player unit list
	public List<GameObject> enemyForWandererAllShips = new List<GameObject>();
	// Enemy For Wanderer missiles
	public List<GameObject> enemyForWandererMissiles = new List<GameObject>();

	// Enemy For Unknown
	public List<GameObject> enemyForUnknownShips = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> enemyForUnknownFighters = new List<GameObject>();
	// All player unit list
	public List<GameObject> enemyForUnknownAllShips = new List<GameObject>();
	// Enemy For Unknown missiles
	public List<GameObject> enemyForUnknownMissiles = new List<GameObject>();

	// Enemy For Guardian
	public List<GameObject> enemyForGuardianShips = new List<GameObject>();
	// Instantiated object fighters
	public List<GameObject> enemyForGuardianFighters = new List<GameObject>();
	// All player unit list
	public List<GameObject> enemyForGuardianAllShips = new List<GameObject>();
	// Enemy For Guardian missiles
	public List<GameObject> enemyForGuardianMissiles = new List<GameObject>();


	/// <summary>
	/// Holds a reference to whichever registry list the last SetListAccordingTo call chose, not a
	/// copy, so the Sort methods read the live list. It starts as its own empty list, so a first
	/// query whose faction or ship mode matches no branch returns null. After that, a non-matching
	/// query silently reuses the list chosen by the previous call.
	/// </summary>
	private List<GameObject> listToSort = new List<GameObject>();

	// Use this for initialization
	void Awake () {
		// Unity runs Awake on every object present at scene load before it runs any Start method,
		// so assigning the singleton here makes it visible to other scripts' Start code.
		instance = this;
		// GameObject.Find matches the exact name and searches only active objects, so the result
		// depends on the scene state at the moment this component wakes.
		battlestation = GameObject.Find ("Battlestation");
	}

	/// <summary>
	/// Sorts the targets by distance.
	/// </summary>
	/// <returns>The turret's closest target.</returns>
	/// <param name="objectToCompareTO">Object to compare to (usually turret object).</param>
	public GameObject SortTargetsByDistance(GameController.Faction belongsToFaction, GameObject objectToCompareTO, Turret.TargetShipMode shipMode, Turret.TargetMode mode, Turret.TurretType turretType){
		// Damage is 0
		if (turretType == Turret.TurretType.Damage) {
			// Damage turrets scan the enemy lists of their own faction. Every other turret type
			// scans its own faction's friendly lists, so a non-damage turret chooses among allies.
			// The choice is left in listToSort for the loop below, which never reads the enemy and
			// friendly lists directly.
			SetListAccordingToFactionDamage (belongsToFaction, shipMode);
		} else {
			// For non-damage turrets the friendly list can contain the comparison object itself
			// when it is registered as a unit. This method has no check to exclude it, unlike the
			// damage-ratio branches of SortTargetsRevealedFactor.
			SetListAccordingToFactionHealing (belongsToFaction, shipMode);
		}

		// An empty list means there is no candidate. Returning here also keeps the final
		// listToSort[indexOfClosest] from indexing past the end of an empty list.
		if (listToSort.Count == 0) {
			return null;
		}

		// Index 0 is the fallback result. It is returned when no element beats the starting
		// sentinel of the chosen mode, or when mode matches none of the branches in the loop.
		int indexOfClosest = 0;
		// Count is read once before the loop. The loop only reads the list, so the cached size
		// stays valid for the whole scan.
		int listToSortSize = listToSort.Count;

		// Sentinel for Nearest: starting at Infinity means the first unit examined always becomes
		// the candidate.
		float currentUnitDistanceFromTurret = Mathf.Infinity;

		// Holds a squared magnitude, so every distance comparison below is in squared world units.
		float distance = 0;
		// Starting at 0 means Furthest only picks a unit with a positive squared distance. If
		// every unit sits exactly on the comparison point, no branch fires and index 0 comes back.
		float maxDistance = 0;
		// Starting at 0 means Strongest only accepts a unit whose hull is above zero.
		float maxHullAmount = 0; // Strongest hull (max)
		// Starting at Infinity means the first unit compared in Weakest mode always becomes the
		// candidate.
		float minHullAmount = Mathf.Infinity; // Weakest hull (min)
		// Both ratio sentinels start at Infinity, so the first ratio compared in its mode replaces
		// them.
		float minCurrentHullLeftoverComparedToTotal = Mathf.Infinity; // percentage left non-abs value
		float minCurrentShieldLeftoverComparedToTotal = Mathf.Infinity; // percentage left (non-abs value)

		// Missile mode overrides the requested mode with Nearest. As a result the hull and shield
		// branches, which look up a ShipUnit under a ShipSprite child, never run against the
		// missile lists.
		if (shipMode == Turret.TargetShipMode.Missile) {
			mode = Turret.TargetMode.Nearest;
		}
			
		// The Target Mode Is set to First closest unit always is the setting is Missile
		for (int i = 0; i < listToSortSize; i++) {
			// sqrMagnitude skips the square root, and ordering by squared distance gives the same
			// order as by distance. Example: with the comparison object at the origin, units at
			// (3,4,0) and (6,8,0) give 25 and 100, so Nearest picks the first and Furthest the
			// second.
			distance = (listToSort [i].transform.position - objectToCompareTO.transform.position).sqrMagnitude;
			// Find the nearest or the furthest
			if (mode == Turret.TargetMode.Nearest) {
				// The closest unit is lower than the previous closest unit
				if (distance < currentUnitDistanceFromTurret) {
					// The comparison is strictly less-than, so when two units are equally close
					// the earlier index is kept.
					currentUnitDistanceFromTurret = distance;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.Furthest) {
				// The unit is further than the previous furthest unit
				if (distance > maxDistance) {
					// The comparison is strictly greater-than, so on a tie the earlier of the
					// equally distant units is kept.
					maxDistance = distance;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.Strongest) {
				// Strongest ranks by current hullAmount. Example: hulls 50, 120 and 90 move
				// maxHullAmount from 0 to 50 and then to 120, and leave indexOfClosest at 1. Each
				// read repeats transform.Find and GetComponent, so every element needs a
				// ShipSprite child carrying a ShipUnit.
				if (listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount > maxHullAmount) {
					maxHullAmount = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.Weakest) {
				// Weakest keeps the lowest current hullAmount seen so far. On equal hulls the
				// first one encountered stays the candidate.
				if (listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount < minHullAmount) {
					minHullAmount = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.MostDamagedHull) {
				// Ranks units by the quotient hullAmount / maxHullAmount and keeps the lowest. A
				// unit that has lost a larger share of its capacity wins over one with less
				// absolute damage.
				if (listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount < minCurrentHullLeftoverComparedToTotal) {
					minCurrentHullLeftoverComparedToTotal = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.MostDamagedShield) {
				// The same ranking as the hull branch, using shieldAmount / maxShieldAmount, so
				// the unit with the lowest share of shield left is chosen.
				if (listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().shieldAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxShieldAmount < minCurrentShieldLeftoverComparedToTotal) {
					minCurrentShieldLeftoverComparedToTotal = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().shieldAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxShieldAmount;
					indexOfClosest = i; 
				}
			}
		}
		// Returns the element itself from the live registry list. Nothing here checks that the
		// object is still alive; it is whatever the lists currently hold.
		return listToSort [indexOfClosest];
	}

	/// <summary>
	/// Sorts the targets revealed.
	/// </summary>
	/// <returns>The turret's closest target.</returns>
	/// <param name="objectToCompareTO">Object to compare to (usually turret object).</param>
	public GameObject SortTargetsRevealedFactor(GameController.Faction belongsToFaction, GameObject objectToCompareTO, Turret.TargetShipMode shipMode, Turret.TargetMode mode, Turret.TurretType turretType, float turretRange){
		// Damage is 0
		if (turretType == Turret.TurretType.Damage) {
			// The list choice is identical to SortTargetsByDistance. This method differs only in
			// its loop, which filters by reveal state and, in most modes, by turret range.
			SetListAccordingToFactionDamage (belongsToFaction, shipMode);
		} else {
			SetListAccordingToFactionHealing (belongsToFaction, shipMode);
		}

		// An empty list returns null before indexOfClosest can be used as an index.
		if (listToSort.Count == 0) {
			return null;
		}
			
		// Index 0 is again the default and may point at a unit that is unrevealed or out of range.
		// The reveal check after the loop guards the returned value.
		int indexOfClosest = 0;
		int listToSortSize = listToSort.Count;

		float currentUnitDistanceFromTurret = Mathf.Infinity;

		float distance = 0;
		// As in SortTargetsByDistance, Furthest starts at 0, so a unit at squared distance 0
		// cannot win.
		float maxDistance = 0;
		// Named for hull, but in this method the Strongest and Weakest branches compare
		// maxHullAmount, the unit's capacity, not current hullAmount.
		float maxHullAmount = 0; // Strongest hull (max)
		float minHullAmount = Mathf.Infinity; // Weakest hull (min)
		float minCurrentHullLeftoverComparedToTotal = Mathf.Infinity; // percentage left non-abs value
		float minCurrentShieldLeftoverComparedToTotal = Mathf.Infinity; // percentage left (non-abs value)

		// Missile mode forces Nearest. Nearest is the only mode in this loop that does not also
		// call CalculateUnitInTurretRange, so missiles are chosen by reveal state and distance
		// alone.
		if (shipMode == Turret.TargetShipMode.Missile) {
			mode = Turret.TargetMode.Nearest;
		}

		// The Target Mode Is set to First closest unit always is the setting is Missile
		for (int i = 0; i < listToSortSize; i++) {
			// If the unit is "REVEALED" THEN CONSIDER IT A TARGET
			if (!CheckUnitRevealerSettingsBasedOnFaction (listToSort [i], belongsToFaction)) {
				// Units the faction cannot see are skipped before any distance work, so they never
				// become the candidate. For a Player turret this also skips units with
				// ceaseFireEnabled set.
				continue;
			} 

			// The squared distance is used only to compare candidates. The range test below
			// computes the real distance separately.
			distance = (listToSort [i].transform.position - objectToCompareTO.transform.position).sqrMagnitude;
			// Find the nearest or the furthest
			if (mode == Turret.TargetMode.Nearest) {
				// The closest unit is lower than the previous closest unit
				if (distance < currentUnitDistanceFromTurret) {
					// Nearest takes the closest revealed unit even when it lies beyond
					// turretRange.
					currentUnitDistanceFromTurret = distance;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.Furthest) {
				// The unit is further than the previous furthest unit
				if (distance > maxDistance && CalculateUnitInTurretRange (listToSort [i].transform.position, objectToCompareTO.transform.position, turretRange)) {
					// Furthest must also pass the range test, so it yields the farthest revealed
					// unit still within reach. Example: with turretRange 10 and revealed units at
					// distances 4, 9 and 12, the unit at 12 fails CalculateUnitInTurretRange and
					// the unit at 9 is chosen.
					maxDistance = distance;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.Strongest) {
				// Strongest requires the unit to be within range and picks the largest
				// maxHullAmount. With capacities 200, 500 and 300, all in range, index 1 wins.
				if (CalculateUnitInTurretRange (listToSort [i].transform.position, objectToCompareTO.transform.position, turretRange) && listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount > maxHullAmount) {
					maxHullAmount = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.Weakest) {
				// Weakest requires the unit to be within range and keeps the smallest
				// maxHullAmount. The Infinity start means the first in-range revealed unit always
				// becomes the candidate.
				if (CalculateUnitInTurretRange (listToSort [i].transform.position, objectToCompareTO.transform.position, turretRange) && listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount < minHullAmount) {
					minHullAmount = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount;
					indexOfClosest = i;
				}
			} else if (mode == Turret.TargetMode.MostDamagedHull) {
				// Excludes the comparison object itself, so an object scanning a list that
				// contains it cannot select itself. Only the two damage-ratio modes make this
				// check.
				if (objectToCompareTO != listToSort [i] && CalculateUnitInTurretRange (listToSort [i].transform.position, objectToCompareTO.transform.position, turretRange)) {
					// Among in-range units, keeps the one with the lowest hullAmount /
					// maxHullAmount. On equal quotients the earlier index stays.
					if (listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount < minCurrentHullLeftoverComparedToTotal) {
						minCurrentHullLeftoverComparedToTotal = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().hullAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxHullAmount;
						indexOfClosest = i;
					}
				}
			} else if (mode == Turret.TargetMode.MostDamagedShield) {
				// Same exclusions as the hull branch: not the comparison object itself, and only
				// units within turretRange.
				if (objectToCompareTO != listToSort [i] && CalculateUnitInTurretRange (listToSort [i].transform.position, objectToCompareTO.transform.position, turretRange)) {
					// Keeps the in-range unit with the lowest shieldAmount / maxShieldAmount.
					if (listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().shieldAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxShieldAmount < minCurrentShieldLeftoverComparedToTotal) {
						minCurrentShieldLeftoverComparedToTotal = listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().shieldAmount / listToSort [i].transform.Find ("ShipSprite").GetComponent <ShipUnit> ().maxShieldAmount;
						indexOfClosest = i;
					}
				}
			}
		}

		// The reveal test is repeated because indexOfClosest can still be the default 0 when no
		// revealed unit won. Returning null then keeps a hidden unit from being handed back. For
		// example, when every unit is unrevealed, the loop skips them all and this check rejects
		// index 0.
		if (CheckUnitRevealerSettingsBasedOnFaction (listToSort [indexOfClosest], belongsToFaction)) {
			return listToSort [indexOfClosest];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Uses true Euclidean distance, unlike the squared values the callers compare, so turretRange
	/// is in plain world units. A unit exactly on the boundary counts as in range: with turretRange
	/// 5 and a unit at (3,4,0) from the origin, the distance is 5 and 5 &gt;= 5 gives true.
	/// </summary>
	private bool CalculateUnitInTurretRange (Vector3 unitPos, Vector3 compareToPos, float turretRange)
	{
		float distancee = Vector3.Distance (unitPos, compareToPos);
		if (turretRange >= distancee) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Reports whether unitToCheck is visible to the given faction by reading that faction's flag
	/// on the unit's Revealer. Every unit passed in needs a Revealer component, because its fields
	/// are read without a null check.
	/// </summary>
	private bool CheckUnitRevealerSettingsBasedOnFaction (GameObject unitToCheck, GameController.Faction factionToCheckAgainst)
	{
		Revealer unitRevealer = unitToCheck.GetComponent <Revealer>();

		// Player is the only faction whose check reads ceaseFireEnabled, and it reads it first. A
		// unit with cease-fire enabled is therefore rejected for Player even when Player has
		// revealed it, while other factions ignore that flag.
		if(factionToCheckAgainst == GameController.Faction.Player){
			if (unitRevealer.ceaseFireEnabled) {
				return false;
			}
				
			if (unitRevealer.isRevealedByPlayer) {
				return true;
			}
		}else if(factionToCheckAgainst == GameController.Faction.Schillae){
			if (unitRevealer.isRevealedBySchillae) {
				return true;
			}
		}else if(factionToCheckAgainst == GameController.Faction.Trolgar){
			if (unitRevealer.isRevealedByTrolgar) {
				return true;
			}
		}else if(factionToCheckAgainst == GameController.Faction.Celestial){
			if (unitRevealer.isRevealedByCelestial) {
				return true;
			}
		}else if(factionToCheckAgainst == GameController.Faction.Wanderer){
			if (unitRevealer.isRevealedByWanderer) {
				return true;
			}
		}else if(factionToCheckAgainst == GameController.Faction.Unknown){
			if (unitRevealer.isRevealedByUnknown) {
				return true;
			}
		}else if(factionToCheckAgainst == GameController.Faction.Guardian){
			if (unitRevealer.isRevealedByGuardian) {
				return true;
			}
		}
		// Reached for units the faction has not revealed and for any faction value not listed
		// above, so an unlisted faction sees nothing.
		return false;
	}

	/// <summary>
	/// Maps a damage turret's faction and ship mode to the enemy list it may fire on. The faction
	/// tests are separate ifs, but a faction value matches at most one, so at most one assignment
	/// runs. Nothing resets listToSort first, so an unmatched combination leaves the previous
	/// call's list in place.
	/// </summary>
	private void SetListAccordingToFactionDamage(GameController.Faction belongsToFaction, Turret.TargetShipMode shipMode){
		// Player
		if (belongsToFaction == GameController.Faction.Player) {
			// AnyShip takes the combined list, LargeShip the non-fighter list, Fighter the fighter
			// list and Missile the missile list. Every faction block below repeats this mapping
			// with that faction's enemyFor lists.
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = enemyForPlayerAllShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = enemyForPlayerShips;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = enemyForPlayerFighters;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = enemyForPlayerMissiles;
			}
		}
		// Schillae
		if (belongsToFaction == GameController.Faction.Schillae) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = enemyForSchillaeAllShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = enemyForSchillaeShips;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = enemyForSchillaeFighters;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = enemyForSchillaeMissiles;
			}
		}
		// Trolgar
		if (belongsToFaction == GameController.Faction.Trolgar) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = enemyForTrolgarAllShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = enemyForTrolgarShips;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = enemyForTrolgarFighters;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = enemyForTrolgarMissiles;
			}
		}
		// Celestial
		if (belongsToFaction == GameController.Faction.Celestial) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = enemyForCelestialAllShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = enemyForCelestialShips;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = enemyForCelestialFighters;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = enemyForCelestialMissiles;
			}
		}
		// Wanderer
		if (belongsToFaction == GameController.Faction.Wanderer) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = enemyForWandererAllShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = enemyForWandererShips;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = enemyForWandererFighters;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = enemyForWandererMissiles;
			}
		}
		// Unknown
		if (belongsToFaction == GameController.Faction.Unknown) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = enemyForUnknownAllShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = enemyForUnknownShips;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = enemyForUnknownFighters;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = enemyForUnknownMissiles;
			}
		}
		// Guardian
		if (belongsToFaction == GameController.Faction.Guardian) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = enemyForGuardianAllShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = enemyForGuardianShips;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = enemyForGuardianFighters;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = enemyForGuardianMissiles;
			}
		}
	}

	/// <summary>
	/// Mirror of the damage mapping that uses each faction's own friendly lists, so non-damage
	/// turrets choose among their own side. In Missile mode it yields the faction's own missiles.
	/// As with the damage mapping, an unmatched combination leaves listToSort unchanged.
	/// </summary>
	private void SetListAccordingToFactionHealing(GameController.Faction belongsToFaction, Turret.TargetShipMode shipMode){
		// Player
		if (belongsToFaction == GameController.Faction.Player) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				// AnyShip maps to the list that AddUnit fills with every Player unit, fighters and
				// large ships alike.
				listToSort = allPlayerShips;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = playerShipsList;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = playerFightersList;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = playerMissiles;
			}
		}
		// Schillae
		if (belongsToFaction == GameController.Faction.Schillae) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = allSchillaeShipsList;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = schillaeShipsList;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = schillaeFightersList;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = schillaeMissiles;
			}

		}
		// Trolgar
		if (belongsToFaction == GameController.Faction.Trolgar) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = allTrolgarShipsList;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = trolgarShipsList;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = trolgarFightersList;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = trolgarMissiles;
			}
		}
		// Celestial
		if (belongsToFaction == GameController.Faction.Celestial) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = allCelestialShipsList;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = celestialShipsList;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = celestialFightersList;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = celestialMissiles;
			}
		}
		// Wanderer
		if (belongsToFaction == GameController.Faction.Wanderer) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = allWandererShipsList;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = wandererShipsList;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = wandererFightersList;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = wandererMissiles;
			}
		}
		// Unknown
		if (belongsToFaction == GameController.Faction.Unknown) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = allUnknownShipsList;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = unknownShipsList;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = unknownFightersList;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = unknownMissiles;
			}
		}
		// Guardian
		if (belongsToFaction == GameController.Faction.Guardian) {
			if (shipMode == Turret.TargetShipMode.AnyShip) {
				listToSort = allGuardianShipsList;
			}
			if (shipMode == Turret.TargetShipMode.LargeShip) {
				listToSort = guardianShipsList;
			}
			if (shipMode == Turret.TargetShipMode.Fighter) {
				listToSort = guardianFightersList;
			}
			if (shipMode == Turret.TargetShipMode.Missile) {
				listToSort = guardianMissiles;
			}
		}
	}

	/// <summary>
	/// Registers a spawned ship or fighter. The object needs a child named ShipSprite carrying a
	/// ShipUnit, whose faction drives every branch. The root object's tag decides fighter versus
	/// large ship, and any tag other than Fighter counts as a large ship. List.Add does not check
	/// for duplicates, so calling this twice for one object stores it twice.
	/// </summary>
	public void AddUnit(GameObject go){
		// Which faction the object belongs to, then add it to its default respectful faction friendly lists

		ShipUnit unit = go.transform.Find ("ShipSprite").GetComponent <ShipUnit> ();

		// Player Faction 
		if (unit.faction == GameController.Faction.Player) {
			// go.gameObject is the same object as go, so the friendly lists and the enemy lists
			// hold the same reference. RemoveUnit and RemoveUnitFromAllUnitLists remove by that
			// reference.
			allPlayerShips.Add (go.gameObject);
			// The tag must equal Fighter exactly. Each registered unit goes into the combined list
			// plus exactly one of the fighter or large-ship lists.
			if (go.tag == "Fighter") {
				playerFightersList.Add(go.gameObject);
			} else {
				playerShipsList.Add(go.gameObject);
			}
		} 
		// Schillae Faction 
		if(unit.faction == GameController.Faction.Schillae){
			// This chain starts with a fresh if after the Player block. Because faction holds a
			// single value, at most one friendly block runs for any unit.
			allSchillaeShipsList.Add (go.gameObject);
			if (go.tag == "Fighter") {
				schillaeFightersList.Add (go.gameObject);
			} else {
				schillaeShipsList.Add (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Trolgar){
			// Trolgar Faction 
			allTrolgarShipsList.Add (go.gameObject);
			if (go.tag == "Fighter") {
				trolgarFightersList.Add (go.gameObject);
			} else {
				trolgarShipsList.Add (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Celestial){
			// Celestial Faction 
			allCelestialShipsList.Add (go.gameObject);
			if (go.tag == "Fighter") {
				celestialFightersList.Add (go.gameObject);
			} else {
				celestialShipsList.Add (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Wanderer){
			// Wanderer Faction 
			allWandererShipsList.Add (go.gameObject);
			if (go.tag == "Fighter") {
				wandererFightersList.Add (go.gameObject);
			} else {
				wandererShipsList.Add (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Unknown){
			// Unknown Faction 
			allUnknownShipsList.Add (go.gameObject);
			if (go.tag == "Fighter") {
				unknownFightersList.Add (go.gameObject);
			} else {
				unknownShipsList.Add (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Guardian){
			// Guardian Faction 
			allGuardianShipsList.Add (go.gameObject);
			if (go.tag == "Fighter") {
				guardianFightersList.Add (go.gameObject);
			} else {
				guardianShipsList.Add (go.gameObject);
			}
		}

		// The enemy list for player unit (add player this object depending on both factions choices)
		// If it's a player faction object
		if (unit.faction == GameController.Faction.Player) {
			// Alliance flags are read at registration time. Each flag names a pair of factions,
			// and the same flag guards both directions: here a Player unit entering Schillae's
			// enemy lists, and below a Schillae unit entering Player's. Hostility is therefore
			// symmetric, and a faction is never added to its own enemy lists.
			if (!GameController.instance.alliedPlayerSchillae) {
				enemyForSchillaeAllShips.Add (go);
				// For each hostile faction the unit enters the combined enemy list and exactly one
				// of the fighter or large-ship enemy lists. When adds and removes are matched,
				// each enemyFor AllShips list holds the same entries as its Fighters and Ships
				// lists together.
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Add (go);
				} else {
					enemyForSchillaeShips.Add (go);
				}
			}

			if (!GameController.instance.alliedPlayerTrolgar) {
				enemyForTrolgarAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Add (go);
				} else {
					enemyForTrolgarShips.Add (go);
				}
			}

			if (!GameController.instance.alliedPlayerCelestial) {
				enemyForCelestialAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Add (go);
				} else {
					enemyForCelestialShips.Add (go);
				}
			}
			if (!GameController.instance.alliedPlayerWanderer) {
				enemyForWandererAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Add (go);
				} else {
					enemyForWandererShips.Add (go);
				}
			}

			if (!GameController.instance.alliedPlayerUnknown) {
				enemyForUnknownAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Add (go);
				} else {
					enemyForUnknownShips.Add (go);
				}
			}

			if (!GameController.instance.alliedPlayerGuardian) {
				enemyForGuardianAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Add (go);
				} else {
					enemyForGuardianShips.Add (go);
				}
			}

			// Il faction is a Schillae Faction and add to both list friendly accordingly
		} else if (unit.faction == GameController.Faction.Schillae) {
			// A Schillae unit is offered to the six other factions, each guarded by the flag for
			// that pair. Example: with alliedSchillaeTrolgar set and every other flag clear, the
			// unit lands in the enemy lists of Player, Celestial, Wanderer, Unknown and Guardian
			// only.
			if (!GameController.instance.alliedPlayerSchillae) {
				enemyForPlayerAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Add (go);
				} else {
					enemyForPlayerShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeTrolgar){
				enemyForTrolgarAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Add (go);
				} else {
					enemyForTrolgarShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeCelestial){
				enemyForCelestialAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Add (go);
				} else {
					enemyForCelestialShips.Add (go);
				}
			}
			if (!GameController.instance.alliedSchillaeWanderer) {
				enemyForWandererAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Add (go);
				} else {
					enemyForWandererShips.Add (go);
				}
			}
			if (!GameController.instance.alliedSchillaeUnknown) {
				enemyForUnknownAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Add (go);
				} else {
					enemyForUnknownShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeGuardian){
				enemyForGuardianAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Add (go);
				} else {
					enemyForGuardianShips.Add (go);
				}
			}
			// If it's a trolgar faction and add to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Trolgar) {
			// A Trolgar unit checks alliedPlayerTrolgar and alliedSchillaeTrolgar, then the
			// Trolgar pair flags for the remaining four factions. These are the same flags the
			// Player and Schillae blocks use for the reverse direction.
			if (!GameController.instance.alliedPlayerTrolgar) {
				enemyForPlayerAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Add (go);
				} else {
					enemyForPlayerShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeTrolgar){
				enemyForSchillaeAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Add (go);
				} else {
					enemyForSchillaeShips.Add (go);
				}
			}
			if(!GameController.instance.alliedTrolgarCelestial){
				enemyForCelestialAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Add (go);
				} else {
					enemyForCelestialShips.Add (go);
				}
			}
			if (!GameController.instance.alliedTrolgarWanderer) {
				enemyForWandererAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Add (go);
				} else {
					enemyForWandererShips.Add (go);
				}
			}
			if (!GameController.instance.alliedTrolgarUnknown) {
				enemyForUnknownAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Add (go);
				} else {
					enemyForUnknownShips.Add (go);
				}
			}
			if(!GameController.instance.alliedTrolgarGuardian){
				enemyForGuardianAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Add (go);
				} else {
					enemyForGuardianShips.Add (go);
				}
			}

			// If it's a celestial faction and add to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Celestial) {
			// A Celestial unit reuses the earlier pair flags for Player, Schillae and Trolgar, and
			// its own Celestial pair flags for Wanderer, Unknown and Guardian.
			if (!GameController.instance.alliedPlayerCelestial) {
				enemyForPlayerAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Add (go);
				} else {
					enemyForPlayerShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeCelestial){
				enemyForSchillaeAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Add (go);
				} else {
					enemyForSchillaeShips.Add (go);
				}
			}

			if(!GameController.instance.alliedTrolgarCelestial){
				enemyForTrolgarAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Add (go);
				} else {
					enemyForTrolgarShips.Add (go);
				}
			}
			if (!GameController.instance.alliedCelestialWanderer) {
				enemyForWandererAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Add (go);
				} else {
					enemyForWandererShips.Add (go);
				}
			}
			if (!GameController.instance.alliedCelestialUnknown) {
				enemyForUnknownAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Add (go);
				} else {
					enemyForUnknownShips.Add (go);
				}
			}
			if(!GameController.instance.alliedCelestialGuardian){
				enemyForGuardianAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Add (go);
				} else {
					enemyForGuardianShips.Add (go);
				}
			}

				// If it's a wanderer faction and add to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Wanderer) {
			// A Wanderer unit goes into the enemy lists of every faction whose pair flag with
			// Wanderer is clear. Each flag here also governs the reverse placement in the Wanderer
			// enemy lists.
			if (!GameController.instance.alliedPlayerWanderer) {
				enemyForPlayerAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Add (go);
				} else {
					enemyForPlayerShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeWanderer){
				enemyForSchillaeAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Add (go);
				} else {
					enemyForSchillaeShips.Add (go);
				}
			}

			if(!GameController.instance.alliedTrolgarWanderer){
				enemyForTrolgarAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Add (go);
				} else {
					enemyForTrolgarShips.Add (go);
				}
			}

			if (!GameController.instance.alliedCelestialWanderer) {
				enemyForCelestialAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Add (go);
				} else {
					enemyForCelestialShips.Add (go);
				}
			}

			if (!GameController.instance.alliedWandererUnknown) {
				enemyForUnknownAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Add (go);
				} else {
					enemyForUnknownShips.Add (go);
				}
			}

			if (!GameController.instance.alliedWandererGuardian) {
				enemyForGuardianAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Add (go);
				} else {
					enemyForGuardianShips.Add (go);
				}
			}
	
		} else if (unit.faction == GameController.Faction.Unknown) {
			// It's a Unknown faction and add to both lists friendly accordingly
			if (!GameController.instance.alliedPlayerUnknown) {
				// An Unknown unit checks every other faction's pair flag with Unknown.
				// alliedUnknownGuardian is the only Unknown-specific flag not already used by an
				// earlier block.
				enemyForPlayerAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Add (go);
				} else {
					enemyForPlayerShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeUnknown){
				enemyForSchillaeAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Add (go);
				} else {
					enemyForSchillaeShips.Add (go);
				}
			}
			if(!GameController.instance.alliedTrolgarUnknown){
				enemyForTrolgarAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Add (go);
				} else {
					enemyForTrolgarShips.Add (go);
				}
			}

			if (!GameController.instance.alliedCelestialUnknown) {
				enemyForCelestialAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Add (go);
				} else {
					enemyForCelestialShips.Add (go);
				}
			}

			if (!GameController.instance.alliedWandererUnknown) {
				enemyForWandererAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Add (go);
				} else {
					enemyForWandererShips.Add (go);
				}
			}

			if(!GameController.instance.alliedUnknownGuardian){
				enemyForGuardianAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Add (go);
				} else {
					enemyForGuardianShips.Add (go);
				}
			}
			
		} else if (unit.faction == GameController.Faction.Guardian) {
			// It's a Guardian faction and add to both lists friendly accordingly
			if (!GameController.instance.alliedPlayerGuardian) {
				// A Guardian unit checks the six pair flags ending in Guardian. Guardian is the
				// last faction in the chain, so every one of those flags is already used by an
				// earlier block for the reverse direction.
				enemyForPlayerAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Add (go);
				} else {
					enemyForPlayerShips.Add (go);
				}
			}
			if(!GameController.instance.alliedSchillaeGuardian){
				enemyForSchillaeAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Add (go);
				} else {
					enemyForSchillaeShips.Add (go);
				}
			}

			if(!GameController.instance.alliedTrolgarGuardian){
				enemyForTrolgarAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Add (go);
				} else {
					enemyForTrolgarShips.Add (go);
				}
			}

			if (!GameController.instance.alliedCelestialGuardian) {
				enemyForCelestialAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Add (go);
				} else {
					enemyForCelestialShips.Add (go);
				}
			}

			if (!GameController.instance.alliedWandererGuardian) {
				enemyForWandererAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Add (go);
				} else {
					enemyForWandererShips.Add (go);
				}
			}

			if (!GameController.instance.alliedUnknownGuardian) {
				enemyForUnknownAllShips.Add (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Add (go);
				} else {
					enemyForUnknownShips.Add (go);
				}
			}
		}
	}

	/// <summary>
	/// Undoes AddUnit by walking the same branches with Remove. List.Remove drops only the first
	/// matching entry and does nothing when the object is absent, so removing an unregistered unit
	/// is harmless. For the enemy lists to be cleared completely, the tag and alliance flags must
	/// still be what they were at AddUnit. RemoveUnitFromAllUnitLists ignores both.
	/// </summary>
	public void RemoveUnit(GameObject go){
		// Which faction the object belongs to, then remove it from its default respectful faction friendly lists 

		ShipUnit unit = go.transform.Find ("ShipSprite").GetComponent <ShipUnit> ();


		// As in AddUnit, the ShipSprite child and its ShipUnit must still be present when this
		// runs, because the faction is read from them before any list is touched.
		if (unit.faction == GameController.Faction.Player) {
			// The combined friendly list is cleared first. The tag then decides which of the
			// fighter or large-ship lists is also cleared.
			allPlayerShips.Remove (go);
			if (go.tag == "Fighter") {
				playerFightersList.Remove(go);
			} else {
				playerShipsList.Remove(go);
			}
		} 
		// A fresh if after the Player block, as in AddUnit. At most one friendly block matches the
		// single faction value.
		if(unit.faction == GameController.Faction.Schillae){
			allSchillaeShipsList.Remove (go);
			if (go.tag == "Fighter") {
				schillaeFightersList.Remove (go);
			} else {
				schillaeShipsList.Remove (go);
			}
		}else if(unit.faction == GameController.Faction.Trolgar){
			allTrolgarShipsList.Remove (go);
			if (go.tag == "Fighter") {
				trolgarFightersList.Remove (go);
			} else {
				trolgarShipsList.Remove (go);
			}
		}else if(unit.faction == GameController.Faction.Celestial){
			allCelestialShipsList.Remove (go);
			if (go.tag == "Fighter") {
				celestialFightersList.Remove (go);
			} else {
				celestialShipsList.Remove (go);
			}
		}else if(unit.faction == GameController.Faction.Wanderer){
			allWandererShipsList.Remove (go);
			if (go.tag == "Fighter") {
				wandererFightersList.Remove (go);
			} else {
				wandererShipsList.Remove (go);
			}
		}else if(unit.faction == GameController.Faction.Unknown){
			allUnknownShipsList.Remove (go);
			if (go.tag == "Fighter") {
				unknownFightersList.Remove (go);
			} else {
				unknownShipsList.Remove (go);
			}
		}else if(unit.faction == GameController.Faction.Guardian){
			allGuardianShipsList.Remove (go);
			if (go.tag == "Fighter") {
				guardianFightersList.Remove (go);
			} else {
				guardianShipsList.Remove (go);
			}
		}

		// The enemy list for player unit (add player this object depending on both factions choices)
		// If it's a player faction object
		if (unit.faction == GameController.Faction.Player) {
			// Uses the same flag checks as the matching AddUnit block. If a flag that was clear at
			// add time is set now, the unit stays in that enemy list. If a flag that was set at
			// add time is clear now, the Remove finds nothing.
			if (!GameController.instance.alliedPlayerSchillae) {
				enemyForSchillaeAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Remove (go);
				} else {
					enemyForSchillaeShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerTrolgar) {
				enemyForTrolgarAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Remove (go);
				} else {
					enemyForTrolgarShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerCelestial) {
				enemyForCelestialAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Remove (go);
				} else {
					enemyForCelestialShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedPlayerWanderer) {
				enemyForWandererAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Remove (go);
				} else {
					enemyForWandererShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerUnknown) {
				enemyForUnknownAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Remove (go);
				} else {
					enemyForUnknownShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerGuardian) {
				enemyForGuardianAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Remove (go);
				} else {
					enemyForGuardianShips.Remove (go);
				}
			}

			// Il faction is a Schillae Faction and Remove to both list friendly accordingly
		} else if (unit.faction == GameController.Faction.Schillae) {
			// Mirror of the Schillae registration: the same six pair flags decide which other
			// factions' enemy lists are searched.
			if (!GameController.instance.alliedPlayerSchillae) {
				enemyForPlayerAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Remove (go);
				} else {
					enemyForPlayerShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeTrolgar){
				enemyForTrolgarAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Remove (go);
				} else {
					enemyForTrolgarShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeCelestial){
				enemyForCelestialAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Remove (go);
				} else {
					enemyForCelestialShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedSchillaeWanderer) {
				enemyForWandererAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Remove (go);
				} else {
					enemyForWandererShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedSchillaeUnknown) {
				enemyForUnknownAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Remove (go);
				} else {
					enemyForUnknownShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeGuardian){
				enemyForGuardianAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Remove (go);
				} else {
					enemyForGuardianShips.Remove (go);
				}
			}
			// If it's a trolgar faction and Remove to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Trolgar) {
			// Mirror of the Trolgar registration, using the Trolgar pair flags and the earlier
			// Player and Schillae flags.
			if (!GameController.instance.alliedPlayerTrolgar) {
				enemyForPlayerAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Remove (go);
				} else {
					enemyForPlayerShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeTrolgar){
				enemyForSchillaeAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Remove (go);
				} else {
					enemyForSchillaeShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedTrolgarCelestial){
				enemyForCelestialAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Remove (go);
				} else {
					enemyForCelestialShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedTrolgarWanderer) {
				enemyForWandererAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Remove (go);
				} else {
					enemyForWandererShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedTrolgarUnknown) {
				enemyForUnknownAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Remove (go);
				} else {
					enemyForUnknownShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedTrolgarGuardian){
				enemyForGuardianAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Remove (go);
				} else {
					enemyForGuardianShips.Remove (go);
				}
			}

			// If it's a celestial faction and Remove to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Celestial) {
			// Mirror of the Celestial registration. Each Remove targets the list the matching Add
			// would have used under the current flags.
			if (!GameController.instance.alliedPlayerCelestial) {
				enemyForPlayerAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Remove (go);
				} else {
					enemyForPlayerShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeCelestial){
				enemyForSchillaeAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Remove (go);
				} else {
					enemyForSchillaeShips.Remove (go);
				}
			}

			if(!GameController.instance.alliedTrolgarCelestial){
				enemyForTrolgarAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Remove (go);
				} else {
					enemyForTrolgarShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedCelestialWanderer) {
				enemyForWandererAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Remove (go);
				} else {
					enemyForWandererShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedCelestialUnknown) {
				enemyForUnknownAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Remove (go);
				} else {
					enemyForUnknownShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedCelestialGuardian){
				enemyForGuardianAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Remove (go);
				} else {
					enemyForGuardianShips.Remove (go);
				}
			}

			// If it's a wanderer faction and Remove to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Wanderer) {
			// Mirror of the Wanderer registration, with the same six pair flags read at this
			// moment.
			if (!GameController.instance.alliedPlayerWanderer) {
				enemyForPlayerAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Remove (go);
				} else {
					enemyForPlayerShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeWanderer){
				enemyForSchillaeAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Remove (go);
				} else {
					enemyForSchillaeShips.Remove (go);
				}
			}

			if(!GameController.instance.alliedTrolgarWanderer){
				enemyForTrolgarAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Remove (go);
				} else {
					enemyForTrolgarShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedCelestialWanderer) {
				enemyForCelestialAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Remove (go);
				} else {
					enemyForCelestialShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedWandererUnknown) {
				enemyForUnknownAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Remove (go);
				} else {
					enemyForUnknownShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedWandererGuardian) {
				enemyForGuardianAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Remove (go);
				} else {
					enemyForGuardianShips.Remove (go);
				}
			}

		} else if (unit.faction == GameController.Faction.Unknown) {
			// It's a Unknown faction and Remove to both lists friendly accordingly
			if (!GameController.instance.alliedPlayerUnknown) {
				// Mirror of the Unknown registration, clearing the enemy lists of the six other
				// factions whose pair flag is clear now.
				enemyForPlayerAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Remove (go);
				} else {
					enemyForPlayerShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeUnknown){
				enemyForSchillaeAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Remove (go);
				} else {
					enemyForSchillaeShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedTrolgarUnknown){
				enemyForTrolgarAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Remove (go);
				} else {
					enemyForTrolgarShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedCelestialUnknown) {
				enemyForCelestialAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Remove (go);
				} else {
					enemyForCelestialShips.Remove (go);
				}
			}
			if (!GameController.instance.alliedWandererUnknown) {
				enemyForWandererAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Remove (go);
				} else {
					enemyForWandererShips.Remove (go);
				}
			}

			if(!GameController.instance.alliedUnknownGuardian){
				enemyForGuardianAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForGuardianFighters.Remove (go);
				} else {
					enemyForGuardianShips.Remove (go);
				}
			}

		} else if (unit.faction == GameController.Faction.Guardian) {
			// It's a Guardian faction and Remove to both lists friendly accordingly
			if (!GameController.instance.alliedPlayerGuardian) {
				// Mirror of the Guardian registration, the last branch. A faction value matching
				// none of the branches leaves every enemy list unchanged.
				enemyForPlayerAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForPlayerFighters.Remove (go);
				} else {
					enemyForPlayerShips.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeGuardian){
				enemyForSchillaeAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForSchillaeFighters.Remove (go);
				} else {
					enemyForSchillaeShips.Remove (go);
				}
			}

			if(!GameController.instance.alliedTrolgarGuardian){
				enemyForTrolgarAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForTrolgarFighters.Remove (go);
				} else {
					enemyForTrolgarShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedCelestialGuardian) {
				enemyForCelestialAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForCelestialFighters.Remove (go);
				} else {
					enemyForCelestialShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedWandererGuardian) {
				enemyForWandererAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForWandererFighters.Remove (go);
				} else {
					enemyForWandererShips.Remove (go);
				}
			}

			if (!GameController.instance.alliedUnknownGuardian) {
				enemyForUnknownAllShips.Remove (go);
				if (go.tag == "Fighter") {
					enemyForUnknownFighters.Remove (go);
				} else {
					enemyForUnknownShips.Remove (go);
				}
			}
		}
	}

	/// <summary>
	/// Removes go from all 21 friendly ship lists and all 21 enemy ship lists without reading its
	/// faction, tag, ShipSprite child or the alliance flags. It clears the unit even if those have
	/// changed since registration. None of the 14 missile lists is touched.
	/// </summary>
	public void RemoveUnitFromAllUnitLists (GameObject go)
	{
		// We call when the ship dies so that we don't need to check for each ship all the time, just when a ship dies
		playerShipsList.Remove(go);
		// Each call removes at most one occurrence, so a unit that AddUnit registered twice still
		// has one copy in each affected list after a single pass.
		playerFightersList.Remove(go);
		allPlayerShips.Remove(go);
		schillaeShipsList.Remove(go);
		schillaeFightersList.Remove(go);
		allSchillaeShipsList.Remove(go);
		trolgarShipsList.Remove(go);
		trolgarFightersList.Remove(go);
		allTrolgarShipsList.Remove(go);
		celestialShipsList.Remove(go);
		celestialFightersList.Remove(go);
		allCelestialShipsList.Remove(go);
		wandererShipsList.Remove(go);
		wandererFightersList.Remove(go);
		allWandererShipsList.Remove(go);
		unknownShipsList.Remove(go);
		unknownFightersList.Remove(go);
		allUnknownShipsList.Remove(go);
		guardianShipsList.Remove(go);
		guardianFightersList.Remove(go);
		allGuardianShipsList.Remove(go);

		// The enemy for Player list
		enemyForPlayerShips.Remove(go);
		// Enemy lists are cleared for all seven factions, including the unit's own, where AddUnit
		// never put it. Those calls find nothing and return without effect.
		enemyForPlayerFighters.Remove(go);
		enemyForPlayerAllShips.Remove(go);
		// The enemy for Schillae list
		enemyForSchillaeShips.Remove(go);
		enemyForSchillaeFighters.Remove(go);
		enemyForSchillaeAllShips.Remove(go);

		// The enemy for Trolgar list
		enemyForTrolgarShips.Remove(go);
		enemyForTrolgarFighters.Remove(go);
		enemyForTrolgarAllShips.Remove(go);

		// The enemy for Celestial list
		enemyForCelestialShips.Remove(go);
		enemyForCelestialFighters.Remove(go);
		enemyForCelestialAllShips.Remove(go);

		// The enemy for Wanderer list
		enemyForWandererShips.Remove(go);
		enemyForWandererFighters.Remove(go);
		enemyForWandererAllShips.Remove(go);

		// The enemy for Unknown list
		enemyForUnknownShips.Remove(go);
		enemyForUnknownFighters.Remove(go);
		enemyForUnknownAllShips.Remove(go);

		// The enemy for Guardian list
		enemyForGuardianShips.Remove(go);
		enemyForGuardianFighters.Remove(go);
		enemyForGuardianAllShips.Remove(go);
	}

	/// <summary>
	/// Registers or unregisters a missile by the same faction and alliance rules that AddUnit uses
	/// for ships, with one list per faction instead of the fighter, large-ship and combined split.
	/// A true addToList adds and false removes. The flags are read at call time in both cases, so
	/// removal finds every entry only while the flags are unchanged since the add.
	/// </summary>
	public void AddOrRemoveMissile(GameObject go, bool addToList){
		
		// The faction is read from a MissileScript on the missile object itself, not from a
		// ShipSprite child as for ships. The object must carry that component.
		MissileScript unit = go.GetComponent <MissileScript>();


		// Player Faction 
		if (unit.faction == GameController.Faction.Player) {
			// Adding the same missile twice stores it twice, and one removal call then leaves one
			// copy.
			if(addToList){
				playerMissiles.Add (go.gameObject);
			}else{
				playerMissiles.Remove(go.gameObject);
			}
		} 
		// Schillae Faction 
		if(unit.faction == GameController.Faction.Schillae){
			if(addToList){
				schillaeMissiles.Add (go.gameObject);
			}else{
				schillaeMissiles.Remove (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Trolgar){
			if(addToList){
				trolgarMissiles.Add (go.gameObject);
			}else{
				trolgarMissiles.Remove (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Celestial){
			if(addToList){
				celestialMissiles.Add (go.gameObject);
			}else{
				celestialMissiles.Remove (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Wanderer){
			if(addToList){
				wandererMissiles.Add (go.gameObject);
			}else{
				wandererMissiles.Remove (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Unknown){
			if(addToList){
				unknownMissiles.Add (go.gameObject);
			}else{
				unknownMissiles.Remove (go.gameObject);
			}
		}else if(unit.faction == GameController.Faction.Guardian){
			if(addToList){
				guardianMissiles.Add (go.gameObject);
			}else{
				guardianMissiles.Remove (go.gameObject);
			}
		}

		// The enemy list for player unit (add player this object depending on both factions choices)
		// If it's a player faction object
		if (unit.faction == GameController.Faction.Player) {
			// Missiles use the same pair flags as ships. An alliance that keeps a faction's ships
			// off another faction's enemy lists also keeps its missiles off that faction's missile
			// targeting list.
			if (!GameController.instance.alliedPlayerSchillae) {
				if(addToList){
					enemyForSchillaeMissiles.Add (go);
				}else{
					enemyForSchillaeMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerTrolgar) {
				if(addToList){
					enemyForTrolgarMissiles.Add (go);
				}else{
					enemyForTrolgarMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerCelestial) {
				if(addToList){
					enemyForCelestialMissiles.Add (go);
				}else{
					enemyForCelestialMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedPlayerWanderer) {
				if(addToList){
					enemyForWandererMissiles.Add (go);
				}else{
					enemyForWandererMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerUnknown) {
				if(addToList){
					enemyForUnknownMissiles.Add (go);
				}else{
					enemyForUnknownMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedPlayerGuardian) {
				if(addToList){
					enemyForGuardianMissiles.Add (go);
				}else{
					enemyForGuardianMissiles.Remove (go);
				}
			}

			// Il faction is a Schillae Faction and add to both list friendly accordingly
		} else if (unit.faction == GameController.Faction.Schillae) {
			// A Schillae missile is offered to, or withdrawn from, the missile enemy lists of the
			// six other factions, each gated by the Schillae pair flag.
			if (!GameController.instance.alliedPlayerSchillae) {
				if(addToList){
					enemyForPlayerMissiles.Add (go);
				}else{
					enemyForPlayerMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeTrolgar){
				if(addToList){
					enemyForTrolgarMissiles.Add (go);
				}else{
					enemyForTrolgarMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeCelestial){
				if(addToList){
					enemyForCelestialMissiles.Add (go);
				}else{
					enemyForCelestialMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedSchillaeWanderer) {
				if(addToList){
					enemyForWandererMissiles.Add (go);
				}else{
					enemyForWandererMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedSchillaeUnknown) {
				if(addToList){
					enemyForUnknownMissiles.Add (go);
				}else{
					enemyForUnknownMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeGuardian){
				if(addToList){
					enemyForGuardianMissiles.Add (go);
				}else{
					enemyForGuardianMissiles.Remove (go);
				}
			}
			// If it's a trolgar faction and add to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Trolgar) {
			// A Trolgar missile follows the Trolgar ship rules exactly, with the enemyFor Missiles
			// list in place of the three ship lists.
			if (!GameController.instance.alliedPlayerTrolgar) {
				if(addToList){
					enemyForPlayerMissiles.Add (go);
				}else{
					enemyForPlayerMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeTrolgar){
				if(addToList){
					enemyForSchillaeMissiles.Add (go);
				}else{
					enemyForSchillaeMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedTrolgarCelestial){
				if(addToList){
					enemyForCelestialMissiles.Add (go);
				}else{
					enemyForCelestialMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedTrolgarWanderer) {
				if(addToList){
					enemyForWandererMissiles.Add (go);
				}else{
					enemyForWandererMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedTrolgarUnknown) {
				if(addToList){
					enemyForUnknownMissiles.Add (go);
				}else{
					enemyForUnknownMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedTrolgarGuardian){
				if(addToList){
					enemyForGuardianMissiles.Add (go);
				}else{
					enemyForGuardianMissiles.Remove (go);
				}
			}

			// If it's a celestial faction and add to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Celestial) {
			// A Celestial missile is gated by the same six flags as a Celestial ship.
			if (!GameController.instance.alliedPlayerCelestial) {
				if(addToList){
					enemyForPlayerMissiles.Add (go);
				}else{
					enemyForPlayerMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeCelestial){
				if(addToList){
					enemyForSchillaeMissiles.Add (go);
				}else{
					enemyForSchillaeMissiles.Remove (go);
				}
			}

			if(!GameController.instance.alliedTrolgarCelestial){
				if(addToList){
					enemyForTrolgarMissiles.Add (go);
				}else{
					enemyForTrolgarMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedCelestialWanderer) {
				if(addToList){
					enemyForWandererMissiles.Add (go);
				}else{
					enemyForWandererMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedCelestialUnknown) {
				if(addToList){
					enemyForUnknownMissiles.Add (go);
				}else{
					enemyForUnknownMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedCelestialGuardian){
				if(addToList){
					enemyForGuardianMissiles.Add (go);
				}else{
					enemyForGuardianMissiles.Remove (go);
				}
			}

			// If it's a wanderer faction and add to both lists friendly accordingly
		} else if (unit.faction == GameController.Faction.Wanderer) {
			// A Wanderer missile checks each other faction's pair flag with Wanderer before
			// touching that faction's missile enemy list.
			if (!GameController.instance.alliedPlayerWanderer) {
				if(addToList){
					enemyForPlayerMissiles.Add (go);
				}else{
					enemyForPlayerMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeWanderer){
				if(addToList){
					enemyForSchillaeMissiles.Add (go);
				}else{
					enemyForSchillaeMissiles.Remove (go);
				}
			}

			if(!GameController.instance.alliedTrolgarWanderer){
				if(addToList){
					enemyForTrolgarMissiles.Add (go);
				}else{
					enemyForTrolgarMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedCelestialWanderer) {
				if(addToList){
					enemyForCelestialMissiles.Add (go);
				}else{
					enemyForCelestialMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedWandererUnknown) {
				if(addToList){
					enemyForUnknownMissiles.Add (go);
				}else{
					enemyForUnknownMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedWandererGuardian) {
				if(addToList){
					enemyForGuardianMissiles.Add (go);
				}else{
					enemyForGuardianMissiles.Remove (go);
				}
			}

		} else if (unit.faction == GameController.Faction.Unknown) {
			// It's a Unknown faction and add to both lists friendly accordingly
			if (!GameController.instance.alliedPlayerUnknown) {
				// An Unknown missile enters or leaves the missile enemy lists of every faction not
				// allied with Unknown under the current flags.
				if(addToList){
					enemyForPlayerMissiles.Add (go);
				}else{
					enemyForPlayerMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeUnknown){
				if(addToList){
					enemyForSchillaeMissiles.Add (go);
				}else{
					enemyForSchillaeMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedTrolgarUnknown){
				if(addToList){
					enemyForTrolgarMissiles.Add (go);
				}else{
					enemyForTrolgarMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedCelestialUnknown) {
				if(addToList){
					enemyForCelestialMissiles.Add (go);
				}else{
					enemyForCelestialMissiles.Remove (go);
				}
			}
			if (!GameController.instance.alliedWandererUnknown) {
				if(addToList){
					enemyForWandererMissiles.Add (go);
				}else{
					enemyForWandererMissiles.Remove (go);
				}
			}

			if(!GameController.instance.alliedUnknownGuardian){
				if(addToList){
					enemyForGuardianMissiles.Add (go);
				}else{
					enemyForGuardianMissiles.Remove (go);
				}
			}

		} else if (unit.faction == GameController.Faction.Guardian) {
			// It's a Guardian faction and add to both lists friendly accordingly
			if (!GameController.instance.alliedPlayerGuardian) {
				// A Guardian missile is the last branch. A faction value matching none of the
				// branches changes no missile list.
				if(addToList){
					enemyForPlayerMissiles.Add (go);
				}else{
					enemyForPlayerMissiles.Remove (go);
				}
			}
			if(!GameController.instance.alliedSchillaeGuardian){
				if(addToList){
					enemyForSchillaeMissiles.Add (go);
				}else{
					enemyForSchillaeMissiles.Remove (go);
				}
			}

			if(!GameController.instance.alliedTrolgarGuardian){
				if(addToList){
					enemyForTrolgarMissiles.Add (go);
				}else{
					enemyForTrolgarMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedCelestialGuardian) {
				if(addToList){
					enemyForCelestialMissiles.Add (go);
				}else{
					enemyForCelestialMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedWandererGuardian) {
				if(addToList){
					enemyForWandererMissiles.Add (go);
				}else{
					enemyForWandererMissiles.Remove (go);
				}
			}

			if (!GameController.instance.alliedUnknownGuardian) {
				if(addToList){
					enemyForUnknownMissiles.Add (go);
				}else{
					enemyForUnknownMissiles.Remove (go);
				}
			}
		}
	}
		
	/// <summary>
	/// Returns the live enemy large-ship list for a faction, the same object the registry updates.
	/// Callers see later changes, and any edit they make changes the registry. Fighters and
	/// missiles are not included, and a faction value not listed returns null.
	/// </summary>
	public List<GameObject> GetEnemyShipsListForFaction (GameController.Faction forFaction)
	{
		if (forFaction == GameController.Faction.Player) {
			return enemyForPlayerShips;
		} else if (forFaction == GameController.Faction.Schillae) {
			return enemyForSchillaeShips;
		} else if (forFaction == GameController.Faction.Trolgar) {
			return enemyForTrolgarShips;
		} else if (forFaction == GameController.Faction.Celestial) {
			return enemyForCelestialShips;
		} else if (forFaction == GameController.Faction.Wanderer) {
			return enemyForWandererShips;
		} else if (forFaction == GameController.Faction.Unknown) {
			return enemyForUnknownShips;
		} else if (forFaction == GameController.Faction.Guardian) {
			return enemyForGuardianShips;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Returns the live combined friendly list (large ships plus fighters) for a faction, not a
	/// copy. Any value not listed returns null.
	/// </summary>
	public List<GameObject> GetAllShipsListForFaction (GameController.Faction forFaction)
	{
		if (forFaction == GameController.Faction.Player) {
			return allPlayerShips;
		} else if (forFaction == GameController.Faction.Schillae) {
			return allSchillaeShipsList;
		} else if (forFaction == GameController.Faction.Trolgar) {
			return allTrolgarShipsList;
		} else if (forFaction == GameController.Faction.Celestial) {
			return allCelestialShipsList;
		} else if (forFaction == GameController.Faction.Wanderer) {
			return allWandererShipsList;
		} else if (forFaction == GameController.Faction.Unknown) {
			return allUnknownShipsList;
		} else if (forFaction == GameController.Faction.Guardian) {
			return allGuardianShipsList;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Builds a new list holding A's elements followed by B's. The inputs are left unchanged and
	/// the GameObject references are shared between all three lists. Presizing the capacity to
	/// A.Count + B.Count lets both AddRange calls fit without regrowth, and a null argument fails
	/// at the Count read.
	/// </summary>
	private List<GameObject> MergeTwoLists(List<GameObject> A, List<GameObject> B)
	{
		List<GameObject> C = new List<GameObject>(A.Count + B.Count);
		// Order is kept: A's elements come first, so an index below A.Count refers to an element
		// of A.
		C.AddRange(A);
		C.AddRange(B);
		return C;
	}

}
