/*
 * Sets up the enemy side of a match from a single scene object. It finds the per-faction base
 * controllers and the wave controller among its children, switches on only those the chosen mode
 * and factions need, and places the bases through MapGeneration. It then pushes its own economy,
 * unit limits and prices onto each child controller, scaled by LevelData's difficulty fields.
 * Awake gathers the references, and Start runs a fixed chain: level-driven activation and
 * placement, then collecting the active bases, then copying settings, then asking each base to
 * build its capture-point and proximity lists. When LevelData.instance is null, the activation
 * step and every difficulty adjustment are skipped and the inspector values are used as they
 * stand.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Control the ai that control enemy bases.
/// </summary>
public class AIController : MonoBehaviour {

	//call this by: AIController.instance
	public static AIController instance;

	//----------GAME SETTINGS----------
	public float nearestThreatDistance = 20f;
	/// <summary>
	/// Like nearestThreatDistance above, this is copied unchanged to every child controller once in
	/// Start, so changing it at runtime afterwards does not reach the children.
	/// </summary>
	public float closeProximityRange = 14f;

	/// <summary>
	/// These are the defaults in skirmish, and in campaign whenever the sector index falls outside
	/// 0 to 4. Campaign base-vs-base overwrites both from LevelData per sector before they are
	/// copied to the children.
	/// </summary>
	public int aiShipUnitLimit = 12;
	public int aiStationUnitLimit = 12;

	/// <summary>
	/// Within this class, only SetSkirmishStartSettings writes this starting-cash pair, so in
	/// campaign or without LevelData they keep their inspector values. The Def value is a separate
	/// defence budget handed to each controller as defCash.
	/// </summary>
	public float setStartingCash;
	public float setDefStartingCash;
	public int setStartUpgradePoints;
	/// <summary>
	/// Per-second rates are copied to each controller. When LevelData is present they are also
	/// scaled by the sector amplifier and topped up by a bonus, as worked through in
	/// SetAIControllerSettings.
	/// </summary>
	public float cashPerSecond = 10f;
	public float defCashPerSecond = 10f;
	public float upgradePointsPerSecond;
	//minmax for skirmish mode
	public int lowStartingCash;
	/// <summary>
	/// The menu's Low, Medium or High start-cash option picks one of these amounts. In base-vs-base
	/// the full amount is attack cash and half is defence cash; in wave defence both get half.
	/// </summary>
	public int mediumStartingCash;
	public int highStartingCash;
	/// <summary>
	/// The menu's wave amount option picks one of these counts, which is written onto the wave
	/// controller in skirmish. Campaign wave mode takes its count from LevelData instead.
	/// </summary>
	public int lowWaveAmount;
	public int mediumWaveAmount;
	public int endlessWaveAmount;

	//default positions for 1v1 skrimish - set in inspector
	public float basePosition1X;
	public float basePosition1Y;
	//default positions for 1v1 skrimish - set in inspector
	public float basePosition2X;
	public float basePosition2Y;
	//default positions for 2v2 skrimish(not currently used) - set in inspector
	public float basePosition3X;
	public float basePosition3Y;

	//battlestation position for WaveMode - set in inspector
	public float battlestationPosXWaveMode;
	public float battlestationPosYWaveMode;

	//influences what base can buy
	public float def1Cost = 1200;
	/// <summary>
	/// These base prices are copied to every child controller. When LevelData is present, each one
	/// is reduced by a percentage times the difficulty amplifier before being handed over, so the
	/// controllers' copies are the prices the AI actually pays.
	/// </summary>
	public float tier1Cost = 100;
	public float tier2Cost = 150;
	public float tier3Cost = 450;
	public float tier4Cost = 1500;
	public float tier5Cost = 2500;
	public float tier6Cost = 3500;

	//all bases - set in inspector
	public EnemyAIController schillaeAIController;
	/// <summary>
	/// Awake overwrites the Schillae, Trolgar, Celestial, Wanderer and Unknown references by
	/// looking up named children, so inspector values for those five are replaced.
	/// guardianAIController is never looked up here and keeps whatever the inspector holds.
	/// </summary>
	public EnemyAIController trolgarAIController;
	public EnemyAIController celestialAIController;
	public EnemyAIController wandererAIController;
	public EnemyAIController unknownAIController;
	public EnemyAIController guardianAIController;

	//wave ai set in inspector 
	public GameObject waveAIController;
	//spawn positions for waves - set Inspector
	public GameObject waveSpawnPositions;

	//all warp station gameobjects
	public GameObject schillaeWarpStation;
	public List<GameObject> SchillaeDef1;
	public List<GameObject> SchillaeTier1;
	public List<GameObject> SchillaeTier2;
	public List<GameObject> SchillaeTier3;
	public List<GameObject> SchillaeTier4;
	public List<GameObject> SchillaeTier5;
	public List<GameObject> SchillaeTier6;
	public GameObject trolgarWarpStation;
	public List<GameObject> TrolgarDef1;
	public List<GameObject> TrolgarTier1;
	public List<GameObject> TrolgarTier2;
	public List<GameObject> TrolgarTier3;
	public List<GameObject> TrolgarTier4;
	public List<GameObject> TrolgarTier5;
	public List<GameObject> TrolgarTier6;
	public GameObject celestialWarpStation;
	public List<GameObject> CelestialDef1;
	public List<GameObject> CelestialTier1;
	public List<GameObject> CelestialTier2;
	public List<GameObject> CelestialTier3;
	public List<GameObject> CelestialTier4;
	public List<GameObject> CelestialTier5;
	public List<GameObject> CelestialTier6;
	public GameObject wandererWarpStation;
	public List<GameObject> WandererDef1;
	public List<GameObject> WandererTier1;
	public List<GameObject> WandererTier2;
	public List<GameObject> WandererTier3;
	public List<GameObject> WandererTier4;
	public List<GameObject> WandererTier5;
	public List<GameObject> WandererTier6;
	public GameObject unknownWarpStation;
	public List<GameObject> UnknownDef1;
	public List<GameObject> UnknownTier1;
	public List<GameObject> UnknownTier2;
	public List<GameObject> UnknownTier3;
	public List<GameObject> UnknownTier4;
	public List<GameObject> UnknownTier5;
	public List<GameObject> UnknownTier6;
	public List<GameObject> guardianDef1;
	public List<GameObject> guardianTier1;
	public List<GameObject> guardianTier2;
	public List<GameObject> guardianTier3;
	public List<GameObject> guardianTier4;
	public List<GameObject> guardianTier5;
	public List<GameObject> guardianTier6;

	/// <summary>
	/// Found by the "Battlestation" tag in Awake and used as the player's base in every placement
	/// call.
	/// </summary>
	private GameObject battlestation;

	/// <summary>
	/// These team slots are filled only in skirmish base-vs-base and handed to MapGeneration for
	/// placement. A slot the selection logic never assigns stays null.
	/// </summary>
	private GameObject team1Member1;
	private GameObject team1Member2;
	private GameObject team2Member1;
	private GameObject team2Member2;

	/// <summary>
	/// Replaced with an empty list in Awake, discarding anything set in the inspector.
	/// </summary>
	public List<GameObject> allWarpStations;
	//a list of all factions that can be attacked.
	public List<GameObject> factionBases = new List<GameObject>();


	/// <summary>
	/// Awake runs before Start, so the static instance and these references are ready by the time
	/// Start reads them. Each transform.Find name must match a child exactly; a missing child makes
	/// the chained GetComponent or .gameObject throw a NullReferenceException.
	/// </summary>
	private void Awake() {
		//set static instance to this
		instance = this;

		//assign battlestation gameObject
		battlestation = GameObject.FindWithTag("Battlestation");

		// All five controllers are direct children of this object. That is why
		// SetAIControllerSettings and CollectAllFactionBases can reach them by walking transform
		// children.
		schillaeAIController = transform.Find("Schillae Battlestation").GetComponent<EnemyAIController> ();
		trolgarAIController = transform.Find("Trolgar Battlestation").GetComponent<EnemyAIController> ();
		celestialAIController = transform.Find("Celestial Battlestation").GetComponent<EnemyAIController> ();
		wandererAIController = transform.Find("Wanderer Battlestation").GetComponent<EnemyAIController> ();
		unknownAIController = transform.Find("Unknown Battlestation").GetComponent<EnemyAIController> ();

		waveAIController = transform.Find ("WaveModeAI").gameObject;

		allWarpStations = new List<GameObject>();

	}
	// Use this for initialization
	void Start () {
		// Without LevelData (for example, a scene started directly), no AI is switched on or off
		// here. Whatever children are active in the scene stay active and receive the unadjusted
		// inspector settings.
		if (LevelData.instance != null) {
			SetStartSettingsBasedOnLevelData ();
			MapGeneration.instance.BuildMap (LevelData.instance.mapType);
		}

		// The order matters. CollectAllFactionBases keeps only children whose activeSelf is true,
		// so it must follow the activation step. RecalculateSettingsForBases walks factionBases,
		// so it must follow the collection.
		CollectAllFactionBases ();
		SetAIControllerSettings ();
		RecalculateSettingsForBases();

	}
	/*---------------------
	 * Set the ai controllers settings based on the leveldata
	---------------------*/
	private void SetStartSettingsBasedOnLevelData() {
		//------------1 v 1------------
		MapGeneration.instance.BuildMap (LevelData.instance.mapType);
		// Everything starts off, so each branch below only needs to switch on the controllers it
		// uses. Any child left off here is also left out of factionBases later.
		DisableAllAI ();


		// Campaign base-vs-base has one AI opponent. currentSectorSiblingID picks the sector's
		// unit caps; for example, ID 2 takes shipUnitsMaxMapSector3 and stationUnitsMaxMapSector3.
		// Any other ID leaves the inspector limits in place.
		if (LevelData.instance.gameMode == LevelData.GameMode.BaseVSBase && LevelData.instance.gameCategory == LevelData.GameCategory.Campaign1) {
			//set ai unit limits
			if (LevelData.instance.currentSectorSiblingID == 0) {
				aiShipUnitLimit = LevelData.instance.shipUnitsMaxMapSector1;
				aiStationUnitLimit = LevelData.instance.stationUnitsMaxMapSector1;
			} else if (LevelData.instance.currentSectorSiblingID == 1) {
				aiShipUnitLimit = LevelData.instance.shipUnitsMaxMapSector2;
				aiStationUnitLimit = LevelData.instance.stationUnitsMaxMapSector2;
			} else if (LevelData.instance.currentSectorSiblingID == 2) {
				aiShipUnitLimit = LevelData.instance.shipUnitsMaxMapSector3;
				aiStationUnitLimit = LevelData.instance.stationUnitsMaxMapSector3;
			} else if (LevelData.instance.currentSectorSiblingID == 3) {
				aiShipUnitLimit = LevelData.instance.shipUnitsMaxMapSector4;
				aiStationUnitLimit = LevelData.instance.stationUnitsMaxMapSector4;
			} else if (LevelData.instance.currentSectorSiblingID == 4) {
				aiShipUnitLimit = LevelData.instance.shipUnitsMaxMapSector5;
				aiStationUnitLimit = LevelData.instance.stationUnitsMaxMapSector5;
			}

			// The controller matching factionToPlay is switched on and placed against the player's
			// battlestation. A faction outside the five, such as Neutral or Guardian, falls
			// through to the final branch, which logs a message and uses Schillae.
			if (LevelData.instance.factionToPlay == GameController.Faction.Schillae) {
				schillaeAIController.gameObject.SetActive (true);
				MapGeneration.instance.RandomBasePosition1v1 (battlestation, schillaeAIController.gameObject);

			} else if (LevelData.instance.factionToPlay == GameController.Faction.Trolgar) {
				trolgarAIController.gameObject.SetActive (true);
				MapGeneration.instance.RandomBasePosition1v1 (battlestation, trolgarAIController.gameObject);

			} else if (LevelData.instance.factionToPlay == GameController.Faction.Celestial) {
				celestialAIController.gameObject.SetActive (true);
				MapGeneration.instance.RandomBasePosition1v1 (battlestation, celestialAIController.gameObject);

			} else if (LevelData.instance.factionToPlay == GameController.Faction.Wanderer) {
				wandererAIController.gameObject.SetActive (true);
				MapGeneration.instance.RandomBasePosition1v1 (battlestation, wandererAIController.gameObject);

			} else if (LevelData.instance.factionToPlay == GameController.Faction.Unknown) {
				unknownAIController.gameObject.SetActive (true);
				MapGeneration.instance.RandomBasePosition1v1 (battlestation, unknownAIController.gameObject);
			} else {
				print ("No proper race set in leveldata");
				schillaeAIController.gameObject.SetActive (true);
				MapGeneration.instance.RandomBasePosition1v1 (battlestation, schillaeAIController.gameObject);
			}


			//------------}1 v 1------------
		} else if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense && LevelData.instance.gameCategory == LevelData.GameCategory.Campaign1) {
			// Campaign wave defence switches on no base controller. The wave controller gets its
			// faction and wave count from LevelData before it is activated, and only the
			// battlestation is positioned.
			EnemyWaveAIController enemyWaveAIController = waveAIController.GetComponent<EnemyWaveAIController> ();
			enemyWaveAIController.faction = LevelData.instance.factionToPlay;
			enemyWaveAIController.waveAmount = LevelData.instance.enemyAttackWaveAmount;
			waveAIController.SetActive(true);

			MapGeneration.instance.SetBattlestationPositionForWaveMode ();
		}

		//------------SKIRMISH------------
		if (LevelData.instance.gameMode == LevelData.GameMode.BaseVSBase && LevelData.instance.gameCategory == LevelData.GameCategory.Skirmish) {
			// Runs before any activation, so cash, player cash and wave count are set whichever
			// factions are chosen.
			SetSkirmishStartSettings ();

			team1Member1 = battlestation;

			//ally faction
			if (LevelData.instance.playerAllyFaction != GameController.Faction.Neutral && LevelData.instance.playerAllyFaction != GameController.Faction.Guardian) {
				if (LevelData.instance.playerAllyFaction == GameController.Faction.Schillae) {
					schillaeAIController.gameObject.SetActive (true);
					team1Member2 = schillaeAIController.gameObject;
				} else if (LevelData.instance.playerAllyFaction == GameController.Faction.Trolgar) {
					trolgarAIController.gameObject.SetActive (true);
					team1Member2 = trolgarAIController.gameObject;
				} else if (LevelData.instance.playerAllyFaction == GameController.Faction.Celestial) {
					celestialAIController.gameObject.SetActive (true);
					team1Member2 = celestialAIController.gameObject;
				} else if (LevelData.instance.playerAllyFaction == GameController.Faction.Wanderer) {
					wandererAIController.gameObject.SetActive (true);
					team1Member2 = wandererAIController.gameObject;
				} else if (LevelData.instance.playerAllyFaction == GameController.Faction.Unknown) {
					unknownAIController.gameObject.SetActive (true);
					team1Member2 = unknownAIController.gameObject;
				}
			}

			//enemy factions
			if (LevelData.instance.enemy1Faction != GameController.Faction.Neutral && LevelData.instance.enemy1Faction != GameController.Faction.Guardian) {
				if (LevelData.instance.enemy1Faction == GameController.Faction.Schillae) {
					schillaeAIController.gameObject.SetActive (true);
					team2Member1 = schillaeAIController.gameObject;

					if (LevelData.instance.enemy2Faction == GameController.Faction.Trolgar) {
						trolgarAIController.gameObject.SetActive (true);
						team2Member2 = trolgarAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Celestial) {
						celestialAIController.gameObject.SetActive (true);
						team2Member2 = celestialAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Wanderer) {
						wandererAIController.gameObject.SetActive (true);
						team2Member2 = wandererAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Unknown) {
						unknownAIController.gameObject.SetActive (true);
						team2Member2 = unknownAIController.gameObject;
					}

				} else if (LevelData.instance.enemy1Faction == GameController.Faction.Trolgar) {
					trolgarAIController.gameObject.SetActive (true);
					team2Member1 = trolgarAIController.gameObject;

					if (LevelData.instance.enemy2Faction == GameController.Faction.Schillae) {
						schillaeAIController.gameObject.SetActive (true);
						team2Member2 = schillaeAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Celestial) {
						celestialAIController.gameObject.SetActive (true);
						team2Member2 = celestialAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Wanderer) {
						wandererAIController.gameObject.SetActive (true);
						team2Member2 = wandererAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Unknown) {
						unknownAIController.gameObject.SetActive (true);
						team2Member2 = unknownAIController.gameObject;
					}
				} else if (LevelData.instance.enemy1Faction == GameController.Faction.Celestial) {
					celestialAIController.gameObject.SetActive (true);
					team2Member1 = celestialAIController.gameObject;

					if (LevelData.instance.enemy2Faction == GameController.Faction.Schillae) {
						schillaeAIController.gameObject.SetActive (true);
						team2Member2 = schillaeAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Trolgar) {
						trolgarAIController.gameObject.SetActive (true);
						team2Member2 = trolgarAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Wanderer) {
						wandererAIController.gameObject.SetActive (true);
						team2Member2 = wandererAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Unknown) {
						unknownAIController.gameObject.SetActive (true);
						team2Member2 = unknownAIController.gameObject;
					}
				} else if (LevelData.instance.enemy1Faction == GameController.Faction.Wanderer) {
					wandererAIController.gameObject.SetActive (true);
					team2Member1 = wandererAIController.gameObject;

					if (LevelData.instance.enemy2Faction == GameController.Faction.Schillae) {
						schillaeAIController.gameObject.SetActive (true);
						team2Member2 = schillaeAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Trolgar) {
						trolgarAIController.gameObject.SetActive (true);
						team2Member2 = trolgarAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Celestial) {
						celestialAIController.gameObject.SetActive (true);
						team2Member2 = celestialAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Unknown) {
						unknownAIController.gameObject.SetActive (true);
						team2Member2 = unknownAIController.gameObject;
					}
				} else if (LevelData.instance.enemy1Faction == GameController.Faction.Unknown) {
					unknownAIController.gameObject.SetActive (true);
					team2Member1 = unknownAIController.gameObject;

					if (LevelData.instance.enemy2Faction == GameController.Faction.Schillae) {
						schillaeAIController.gameObject.SetActive (true);
						team2Member2 = schillaeAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Trolgar) {
						trolgarAIController.gameObject.SetActive (true);
						team2Member2 = trolgarAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Celestial) {
						celestialAIController.gameObject.SetActive (true);
						team2Member2 = celestialAIController.gameObject;
					} else if (LevelData.instance.enemy2Faction == GameController.Faction.Wanderer) {
						wandererAIController.gameObject.SetActive (true);
						team2Member2 = wandererAIController.gameObject;
					}
				}
			} else if (LevelData.instance.enemy2Faction != GameController.Faction.Neutral) {
				if (LevelData.instance.enemy2Faction == GameController.Faction.Schillae) {
					schillaeAIController.gameObject.SetActive (true);
					team2Member2 = schillaeAIController.gameObject;
				} else if (LevelData.instance.enemy2Faction == GameController.Faction.Trolgar) {
					trolgarAIController.gameObject.SetActive (true);
					team2Member2 = trolgarAIController.gameObject;
				} else if (LevelData.instance.enemy2Faction == GameController.Faction.Celestial) {
					celestialAIController.gameObject.SetActive (true);
					team2Member2 = celestialAIController.gameObject;
				} else if (LevelData.instance.enemy2Faction == GameController.Faction.Wanderer) {
					wandererAIController.gameObject.SetActive (true);
					team2Member2 = wandererAIController.gameObject;
				} else if (LevelData.instance.enemy2Faction == GameController.Faction.Unknown) {
					unknownAIController.gameObject.SetActive (true);
					team2Member2 = unknownAIController.gameObject;
				}
			}

			// twoVStwo places all four slots. Any other team mode places only the player's
			// battlestation and team2Member1, so an ally or second enemy switched on above is not
			// positioned by this call.
			if (LevelData.instance.teamMode == LevelData.TeamMode.twoVStwo) {
				MapGeneration.instance.RandomBasePositionTwoVSTwo (team1Member1, team1Member2, team2Member1, team2Member2);
			} else {
				MapGeneration.instance.RandomBasePosition1v1 (team1Member1, team2Member1);
			}
		} else if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense && LevelData.instance.gameCategory == LevelData.GameCategory.Skirmish) {
			// Skirmish wave defence: once cash and wave count are set, the wave controller takes
			// enemy1Faction as its faction. Its wave count comes from SetSkirmishStartSettings,
			// not from LevelData's enemyAttackWaveAmount.
			SetSkirmishStartSettings ();
			//------------}SKIRMISH------------

			EnemyWaveAIController enemyWaveAIController = waveAIController.GetComponent<EnemyWaveAIController> ();
			enemyWaveAIController.faction = LevelData.instance.enemy1Faction;
			waveAIController.SetActive (true);

			MapGeneration.instance.SetBattlestationPositionForWaveMode ();
		}

		// Checked last, so in the tutorial category any controller switched on above is switched
		// off again.
		if (LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
			DisableAllAI ();
		}
			
	}
	/*---------------------
	 * Disable all AI. Used for the singleplayer tutorial mode.
	---------------------*/
	public void DisableAllAI () {
		// Only the five looked-up base controllers and the wave controller are switched off;
		// guardianAIController is left as it is.
		schillaeAIController.gameObject.SetActive (false);
		trolgarAIController.gameObject.SetActive (false);
		celestialAIController.gameObject.SetActive (false);
		wandererAIController.gameObject.SetActive (false);
		unknownAIController.gameObject.SetActive (false);

		waveAIController.SetActive (false);
	}
	/*---------------------
	 * Set the start cash and upgrade points depending on what enum was chosed in the menu.
	 * Also set the amount of waves.
	---------------------*/
	private void SetSkirmishStartSettings() {
		// Example with lowStartingCash = 1000: base-vs-base gives 1000 attack cash and 500 defence
		// cash, while wave defence gives 500 and 500. The player's currentCash gets the attack
		// amount cast to int, which drops any fraction; for example, 1001 halved in wave mode
		// becomes 500. If startCash matches none of the three options, the fields and the player's
		// cash keep their current values.
		if (LevelData.instance.startCash == LevelData.StartCash.Low) {
			if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense) {
				setStartingCash = (lowStartingCash * 0.5f);
				setDefStartingCash = (lowStartingCash * 0.5f); //the same because no attacking possible in wave mode
			} else {
				setStartingCash = lowStartingCash;
				setDefStartingCash = (lowStartingCash * 0.5f);
			}
			GameController.instance.localPlayerData.currentCash = (int)setStartingCash;
		} else if (LevelData.instance.startCash == LevelData.StartCash.Medium) {
			if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense) {
				setStartingCash = (mediumStartingCash * 0.5f);
				setDefStartingCash = (mediumStartingCash * 0.5f); //the same because no attacking possible in wave mode
			} else {
				setStartingCash = mediumStartingCash;
				setDefStartingCash = (mediumStartingCash * 0.5f);
			}
			GameController.instance.localPlayerData.currentCash = (int)setStartingCash;
		} else if (LevelData.instance.startCash == LevelData.StartCash.High) {
			if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense) {
				setStartingCash = (highStartingCash * 0.5f);
				setDefStartingCash = (highStartingCash * 0.5f); //the same because no attacking possible in wave mode
			} else {
				setStartingCash = highStartingCash;
				setDefStartingCash = (highStartingCash * 0.5f);
			}
			GameController.instance.localPlayerData.currentCash = (int)setStartingCash;
		}

		// The wave count is written in both skirmish modes, even base-vs-base where the wave
		// controller stays inactive. A WaveAmount outside the three options leaves the existing
		// count.
		if (LevelData.instance.waveAmount == LevelData.WaveAmount.Low) {
			waveAIController.GetComponent<EnemyWaveAIController> ().waveAmount = lowWaveAmount;
		} else if (LevelData.instance.waveAmount == LevelData.WaveAmount.Medium) {
			waveAIController.GetComponent<EnemyWaveAIController> ().waveAmount = mediumWaveAmount;
		} else if (LevelData.instance.waveAmount == LevelData.WaveAmount.Endless) {
			waveAIController.GetComponent<EnemyWaveAIController> ().waveAmount = endlessWaveAmount;
		}
	}
	/*-------------------------
	 * Set the settings of the ai controllers.
	-------------------------*/
	private void SetAIControllerSettings() {
		// Walks every child, active or not, because GetChild includes inactive children, and
		// expects each to carry an EnemyAIController. Each value is first reset to this object's
		// figure and only then adjusted when LevelData exists, so calling this again does not
		// stack bonuses.
		for (int a = 0; a < transform.childCount; a++) {
			//set ai ship limit
			transform.GetChild (a).GetComponent<EnemyAIController> ().aiShipUnitLimit = aiShipUnitLimit;
			//set ai station limit
			transform.GetChild (a).GetComponent<EnemyAIController> ().aiStationUnitLimit = aiStationUnitLimit;
			//set ai proximity range.
			transform.GetChild (a).GetComponent<EnemyAIController> ().closeProximityRange = closeProximityRange;


			//set cash
			transform.GetChild (a).GetComponent<EnemyAIController> ().cash = setStartingCash;
			if (LevelData.instance != null){ //correct for easymode
				// The starting bonus scales with both amplifiers. For example, setStartingCash
				// 1000, bonusToEAIStartingCash 200, difficultyAmplifier 1.5 and
				// sectorDifficultyAmplifier 2 give 1000 + 200 × 1.5 × 2 = 1600. defCash and
				// upgradePoints below follow the same pattern.
				transform.GetChild (a).GetComponent<EnemyAIController> ().cash += (LevelData.instance.bonusToEAIStartingCash * LevelData.instance.difficultyAmplifier * LevelData.instance.sectorDifficultyAmplifier);
			}

			//set def cash
			transform.GetChild (a).GetComponent<EnemyAIController> ().defCash = setDefStartingCash;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().defCash += (LevelData.instance.bonusToEAIDefStartingCash * LevelData.instance.difficultyAmplifier * LevelData.instance.sectorDifficultyAmplifier);
			}

			//upgradepoints
			transform.GetChild(a).GetComponent<EnemyAIController>().upgradePoints = setStartUpgradePoints;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().upgradePoints += (LevelData.instance.bonusStartUpgradePointsForEAI * LevelData.instance.difficultyAmplifier * LevelData.instance.sectorDifficultyAmplifier);
			}

			//cashPerSecond
			transform.GetChild(a).GetComponent<EnemyAIController>().cashPerSecond = cashPerSecond;
			if (LevelData.instance != null){ //correct for easymode
				// Rates scale differently from starting amounts: the base rate is multiplied by
				// the sector amplifier (by adding rate × (amp − 1)), and the bonus is scaled only
				// by difficulty. With cashPerSecond 10, sector amp 1.5, bonus 4 and difficulty 2,
				// the result is 10 + 10 × 0.5 + 4 × 2 = 23. A sector amp of 1 adds nothing through
				// the first term, and one below 1 lowers the rate.
				transform.GetChild (a).GetComponent<EnemyAIController> ().cashPerSecond += (cashPerSecond * (LevelData.instance.sectorDifficultyAmplifier - 1) + (LevelData.instance.bonusToEAICashPerSecond * LevelData.instance.difficultyAmplifier));
			}

			//defcashPerSecond
			transform.GetChild(a).GetComponent<EnemyAIController>().defCashPerSecond = defCashPerSecond;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().defCashPerSecond += (defCashPerSecond * (LevelData.instance.sectorDifficultyAmplifier - 1) + (LevelData.instance.bonusToEAIDefCashPerSecond * LevelData.instance.difficultyAmplifier));
			}

			//upgradepointsPerSecond
			transform.GetChild(a).GetComponent<EnemyAIController>().upgradePointsPerSecond = upgradePointsPerSecond;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().upgradePointsPerSecond += (upgradePointsPerSecond * (LevelData.instance.sectorDifficultyAmplifier - 1) + (LevelData.instance.bonusToEAIUpgradesPerSecond * LevelData.instance.difficultyAmplifier));
			}

			//def1
			transform.GetChild (a).GetComponent<EnemyAIController> ().def1Cost = def1Cost;
			if (LevelData.instance != null){ //correct for easymode			
				// Each price is cut by cost × percentage × difficulty. For example, tier1Cost 100
				// with allEnemyTiersCheaperPercentageFloat 0.1 and difficultyAmplifier 2 becomes
				// 100 − 20 = 80. If percentage × difficulty reaches 1, the price drops to zero or
				// below; a negative product raises it.
				transform.GetChild (a).GetComponent<EnemyAIController> ().def1Cost -= (def1Cost * LevelData.instance.allEnemyTiersCheaperPercentageFloat * LevelData.instance.difficultyAmplifier);
			}

			//tier costs
			transform.GetChild(a).GetComponent<EnemyAIController>().tier1Cost = tier1Cost;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().tier1Cost -= (tier1Cost * LevelData.instance.allEnemyTiersCheaperPercentageFloat * LevelData.instance.difficultyAmplifier);
			}
			transform.GetChild(a).GetComponent<EnemyAIController>().tier2Cost = tier2Cost;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().tier2Cost -= (tier2Cost * LevelData.instance.allEnemyTiersCheaperPercentageFloat * LevelData.instance.difficultyAmplifier);
			}
			transform.GetChild(a).GetComponent<EnemyAIController>().tier3Cost = tier3Cost;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().tier3Cost -= (tier3Cost * LevelData.instance.allEnemyTiersCheaperPercentageFloat * LevelData.instance.difficultyAmplifier);
			}
			transform.GetChild(a).GetComponent<EnemyAIController>().tier4Cost = tier4Cost;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().tier4Cost -= (tier4Cost * LevelData.instance.allEnemyTiersCheaperPercentageFloat * LevelData.instance.difficultyAmplifier);
			}
			transform.GetChild(a).GetComponent<EnemyAIController>().tier5Cost = tier5Cost;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().tier5Cost -= (tier5Cost * LevelData.instance.allEnemyTiersCheaperPercentageFloat * LevelData.instance.difficultyAmplifier);
			}
			transform.GetChild(a).GetComponent<EnemyAIController>().tier6Cost = tier6Cost;
			if (LevelData.instance != null){ //correct for easymode			
				transform.GetChild (a).GetComponent<EnemyAIController> ().tier6Cost -= (tier6Cost * LevelData.instance.allEnemyTiersCheaperPercentageFloat * LevelData.instance.difficultyAmplifier);
			}

			//nearest threat distance
			transform.GetChild(a).GetComponent<EnemyAIController>().nearestThreatDistance = nearestThreatDistance;
		}

	}
	/// <summary>
	/// Rebuilds the list from scratch, so repeated calls never duplicate entries. The player's
	/// battlestation, found again by tag, goes first at index 0. It is followed, in child order, by
	/// children that are themselves active and tagged EnemyBase; activeSelf ignores whether this
	/// object's own parent is active. The method is public, so it can be called again to refresh
	/// the list after bases are switched on or off.
	/// </summary>
	public void CollectAllFactionBases() {
		factionBases.Clear ();
		factionBases.Add (GameObject.FindWithTag ("Battlestation").gameObject);
		for (int i = 0; i < transform.childCount; i++) {
			if (transform.GetChild (i).gameObject.activeSelf && transform.GetChild (i).tag == "EnemyBase" ) {
				factionBases.Add (transform.GetChild (i).gameObject);
			}
		}
	}

	/// <summary>
	/// Each entry is handled by its tag. Enemy bases use their own EnemyAIController, while the
	/// player's battlestation keeps its BattlestationController on a child named "ShipSprite". Both
	/// get the same two calls, capture-point list first and then close proximity sectors; an entry
	/// with neither tag is skipped.
	/// </summary>
	private void RecalculateSettingsForBases() {
		for (int i = 0; i < factionBases.Count; i++) {
			if (factionBases [i].tag == "EnemyBase") {
				factionBases [i].GetComponent<EnemyAIController>().CreateOwnCapturePointList();
				factionBases [i].GetComponent<EnemyAIController>().GetAllCloseProximitySectors();
			} else if (factionBases [i].tag == "Battlestation") {
				factionBases [i].transform.Find("ShipSprite").GetComponent<BattlestationController>().CreateOwnCapturePointList();
				factionBases [i].transform.Find("ShipSprite").GetComponent<BattlestationController>().GetAllCloseProximitySectors();
			}
		}
	}

}
