using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

public class LevelMaster : MonoBehaviour {

	//This singleton checks if the current game was loaded from the main menu
	//If it was the correct faction units with the correct settings will be spawned

	public static LevelMaster instance;

	public GameObject shipPrefab;

	public List<GameObject> tempFighterList;

	/// <summary>
	/// Cached in Awake from the object named MainUICanvas. LoadAndSetupBattlestationIcons parents
	/// icons under this manager's two battlestation build menus, while other steps reach the same
	/// manager through UIVisibilityManager.instance.
	/// </summary>
	UIVisibilityManager uiVisibilityManager;

	/// <summary>
	/// LoadSavedObject appends every Hangar it creates, so this list is only complete once the
	/// saved objects have been loaded. The fighter step then matches each fighter's saved home
	/// hangar ID against Hangar.instanceID, and each hangar's saved focus unit ID against ship
	/// savedUnitID.
	/// </summary>
	public List<Hangar> loadedHangarsList;
	/// <summary>
	/// Every object LoadSavedObject positions is added here, including reused base objects and
	/// build queue items. The hangar focus search looks through this list for the ship whose
	/// ShipUnit carries the saved focus ID.
	/// </summary>
	public List<GameObject> loadedShipObjectList;

	/// <summary>
	/// Working value of LoadSavedObject. Awake fills it with a new empty GameObject, which is
	/// replaced by the first object spawned or reused.
	/// </summary>
	GameObject spawnedObject;
	/// <summary>
	/// Output slot of LoadSavedObject: after a call it holds the object just placed. The capture
	/// point, AI and battlestation queue loops read it straight after each call to add that object
	/// to a build queue and switch it off.
	/// </summary>
	GameObject tempSpawnedObject;

	/// <summary>
	/// Build position chosen by child name for the current capture point queue item. If no child
	/// name matches, it keeps the value from an earlier item.
	/// </summary>
	GameObject tempCapturePointBuildPosition;

	/// <summary>
	/// Set true in Start only when the scene was entered by loading a saved sector game.
	/// </summary>
	public bool gameWasLoaded = false;

	/// <summary>
	/// Prefab caches filled at the start of LoadSavedLevelData from the Objects and Hangars
	/// resource folders. Lookups compare prefab names against saved names with (Clone) stripped,
	/// and when several prefabs share a name the last one wins.
	/// </summary>
	UnityEngine.Object[] unitObjects;
	UnityEngine.Object[] hangarObjects;

	/// <summary>
	/// Resource path prefixes. Turrets and icons are loaded one at a time by path, while objects
	/// and hangars are loaded in bulk into the caches above.
	/// </summary>
	string turretFolder = "Turrets/";
	string iconFolder = "Icons/";
	string hangarFolder = "Hangars/";
	string objectFolder = "Objects/";

	/// <summary>
	/// Awake runs before Start on scene objects, so instance and the lists exist before Start calls
	/// LoadSavedLevelData.
	/// </summary>
	void Awake () {
		instance = this;
		// GameObject.Find only finds active objects, so the canvas named MainUICanvas must be
		// active in the scene when this runs.
		uiVisibilityManager = GameObject.Find("MainUICanvas").GetComponent<UIVisibilityManager>();
		tempFighterList = new List<GameObject>();
		loadedHangarsList = new List<Hangar>();
		loadedShipObjectList = new List<GameObject>();
		spawnedObject = new GameObject();
		// When a loaded game is being entered, the research items are switched on here. They stay
		// on until DelayDisables turns them off at the end of the first frame after Start, so they
		// are active while LoadSavedLevelData restores research state.
		if(LevelData.instance != null) {
			if(LevelData.instance.isLoadingToSectorPlay) {
				ResearchMenuScript.instance.researchItems.SetActive(true);
			}
		}
	}

	void Start() {

		// Loading happens only when LevelData exists and its isLoadingToSectorPlay flag is set.
		// Otherwise gameWasLoaded stays false and nothing is restored from the save.
		if(LevelData.instance != null) {
			if (LevelData.instance.isLoadingToSectorPlay) {
				gameWasLoaded = true;
				// Load data from SaveMaster
				SaveMaster.instance.LoadData();
				// Load saved GameData to the game
				LevelMaster.instance.LoadSavedLevelData();

				// The flag is cleared once the load has been applied, so the next start of this
				// scene without a new load request restores nothing.
				LevelData.instance.isLoadingToSectorPlay = false;	
				// Both coroutines start in the same frame. DelayDisables acts at that frame's end,
				// while DelaySettingValues waits ten frame ends before applying global turret
				// settings.
				StartCoroutine(DelaySettingValues());
				StartCoroutine(DelayDisables());
			}
		}
	}

	/// <summary>
	/// Applies the saved list for the current scene in a fixed order, and later steps rely on
	/// earlier ones. For example, fighters need loadedHangarsList to have been filled while saved
	/// objects were loaded. Likewise, LoadSavedObject's base check needs CollectAllFactionBases to
	/// have run after the saved AI controllers were reactivated.
	/// </summary>
	public void LoadSavedLevelData() {

		//Loads all data in a list regardless of the level
		unitObjects = Resources.LoadAll(objectFolder, typeof(GameObject));
		hangarObjects = Resources.LoadAll(hangarFolder, typeof(GameObject));

		// Player-wide research values below come from GameController's localPlayerData. Everything
		// else in this method comes from this per-scene list.
		SavedObjectList list = SaveMaster.instance.GetListForScene();

		//Load general variables in player list
		//Set Research Controller Variables
		ResearchController.instance.speedImprovementFactor = GameController.instance.localPlayerData.savedResearchController.speedImprovementFactor;
		ResearchController.instance.shieldImprovementFactor = GameController.instance.localPlayerData.savedResearchController.shieldImprovementFactor;
		ResearchController.instance.hullImprovementFactor = GameController.instance.localPlayerData.savedResearchController.hullImprovementFactor;
		ResearchController.instance.visionImprovementFactor = GameController.instance.localPlayerData.savedResearchController.visionImprovementFactor;
		ResearchController.instance.hullDmgReductionFactor = GameController.instance.localPlayerData.savedResearchController.hullDmgReductionFactor;
		ResearchController.instance.shieldDmgRectionFactor = GameController.instance.localPlayerData.savedResearchController.shieldDmgRectionFactor;

		// Each research mod is stored as the member name of its enum and turned back into a value
		// with Enum.Parse, which throws if the stored string names no member of that enum.
		ResearchController.instance.engineMod = (ResearchController.EngineMod)Enum.Parse(typeof(ResearchController.EngineMod), GameController.instance.localPlayerData.savedResearchController.engineMod);
		ResearchController.instance.shieldMod = (ResearchController.ShieldMod)Enum.Parse(typeof(ResearchController.ShieldMod), GameController.instance.localPlayerData.savedResearchController.shieldMod);
		ResearchController.instance.hullMod = (ResearchController.HullMod)Enum.Parse(typeof(ResearchController.HullMod), GameController.instance.localPlayerData.savedResearchController.hullMod);
		ResearchController.instance.improvedVision = (ResearchController.ImprovedVision)Enum.Parse(typeof(ResearchController.ImprovedVision), GameController.instance.localPlayerData.savedResearchController.improvedVision);
		ResearchController.instance.improvedScrap = (ResearchController.ImprovedScrap)Enum.Parse(typeof(ResearchController.ImprovedScrap), GameController.instance.localPlayerData.savedResearchController.improvedScrap);
		ResearchController.instance.enchancedBuild = (ResearchController.EnhancedBuild)Enum.Parse(typeof(ResearchController.EnhancedBuild), GameController.instance.localPlayerData.savedResearchController.enhancedBuild);
		ResearchController.instance.homingMod = (ResearchController.HomingMod)Enum.Parse(typeof(ResearchController.HomingMod), GameController.instance.localPlayerData.savedResearchController.homingMod);
		ResearchController.instance.rapidFireMod = (ResearchController.RapidFireMod)Enum.Parse(typeof(ResearchController.RapidFireMod), GameController.instance.localPlayerData.savedResearchController.rapidFireMod);
		ResearchController.instance.areaOfEffectMod = (ResearchController.AreaOfEffectMod)Enum.Parse(typeof(ResearchController.AreaOfEffectMod), GameController.instance.localPlayerData.savedResearchController.areaOfEffectMod);
		ResearchController.instance.marineTraining = (ResearchController.MarineTraining)Enum.Parse(typeof(ResearchController.MarineTraining), GameController.instance.localPlayerData.savedResearchController.marineTraining);
		ResearchController.instance.advancedTurrets = (ResearchController.AdvancedTurrets)Enum.Parse(typeof(ResearchController.AdvancedTurrets), GameController.instance.localPlayerData.savedResearchController.advancedTurrets);
		ResearchController.instance.showRepairDrones = GameController.instance.localPlayerData.savedResearchController.showRepairDrones;
		ResearchController.instance.marineAttackBonus = GameController.instance.localPlayerData.savedResearchController.marineAttackBonus;
		ResearchController.instance.marineDefenseBonus = GameController.instance.localPlayerData.savedResearchController.marineDefenseBonus;


		//Set Research Menu Settings
		for (int i = 0; i < list.savedResearchObjects.Count; i++) {
			//Set isResearched, isAvailableForResearch, isUnderResearch values
			for (int j = 0; j < ResearchMenuScript.instance.researchTrees.transform.childCount; j++) {
				// GetSiblingIndex of child j equals j, so this compares the saved tree index with
				// the position of each tree under researchTrees. The same holds for the ability
				// index k below. Each ability node keeps its ResearchObject on its own first
				// child.
				if (list.savedResearchObjects[i].researchTreeChildIndex == ResearchMenuScript.instance.researchTrees.transform.GetChild(j).GetSiblingIndex()) {
					for (int k = 0; k < ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.childCount; k++) {

						if(list.savedResearchObjects[i].treeAbilityChildIndex == ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetSiblingIndex()) {
							ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetChild(0).GetComponent<ResearchObject>().isResearched = list.savedResearchObjects[i].isResearched;
							ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetChild(0).GetComponent<ResearchObject>().isAvailableForResearch = list.savedResearchObjects[i].isAvailableForResearch;
							ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetChild(0).GetComponent<ResearchObject>().isUnderResearch = list.savedResearchObjects[i].isUnderResearch;
							ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetChild(0).GetComponent<ResearchObject>().researchTimeLeft = list.savedResearchObjects[i].researchTimeLeft;

							// A saved task still in progress is restarted through
							// SetResearchObjectUnderResearch. If the save also marks it as
							// researched, ResearchCompleted is called straight away so the task
							// completes during the load.
							if(ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetChild(0).GetComponent<ResearchObject>().isUnderResearch == true) {
								//if a research task was in progress when game saved start research again
								ResearchMenuScript.instance.SetResearchObjectUnderResearch(ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetChild(0).gameObject);
								//then instantly run research completed to finish it
								if(ResearchMenuScript.instance.researchTrees.transform.GetChild(j).transform.GetChild(k).GetChild(0).GetComponent<ResearchObject>().isResearched == true) {
									ResearchMenuScript.instance.ResearchCompleted();
								}
							}
						}
					}
				}
			}
		}

		// Called once, after every saved research flag has been written, so the tree settings are
		// based on the restored state.
		ResearchMenuScript.instance.SetResearchTreeAbilitySettings();

		if (list != null) {

			// Set Background Combination
			BackgroundController.instance.ResetBGGraphics();
			// The background graphics are reset before the saved combination is applied, and
			// currentBGIndex is stored as well. Each faction base's tint is then recomputed
			// against the new background.
			BackgroundController.instance.SetBackgroundCombination(list.savedBackgroundController.currentBGIndex);
			BackgroundController.instance.currentBGIndex = list.savedBackgroundController.currentBGIndex;
			//Recalibrate AI
			for (int r = 0; r < AIController.instance.factionBases.Count; r++) {
				// Each faction base keeps its ShipUnit on a child named ShipSprite. The rest of
				// this class reaches ships through the same ShipSprite path.
				AIController.instance.factionBases[r].transform.Find("ShipSprite").GetComponent<ShipUnit>().SetUnitTintColorBasedOnBG();
			}

			//Load battlestation icons
			for (int i = 0; i < list.savedBattlestationIcons.Count; i++) {
				// Saved icon names carry the (Clone) suffix of an instance. Removing it gives the
				// prefab name, which is loaded from the Icons folder by path.
				list.savedBattlestationIcons[i].objectName = RemoveCloneFromString(list.savedBattlestationIcons[i].objectName);
				GameObject loadedIcon = Instantiate(Resources.Load(iconFolder + list.savedBattlestationIcons[i].objectName)) as GameObject;
				LoadAndSetupBattlestationIcons(loadedIcon, list.savedBattlestationIcons[i]);
				// Each loaded icon registers itself with the save events through AddToSaveEvents,
				// so it is written again on the next save.
				loadedIcon.GetComponent<IconPlacementSave>().AddToSaveEvents();
			}

			//Load Capture Points
			for (int i = 0; i < list.savedCapturePoints.Count; i++) {

				// Capture points are not spawned. Each saved entry addresses an existing child of
				// CapturePointsController by sibling index and overwrites its position, owner,
				// type, guardian state and mine rotation, then refreshes its colours.
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).transform.position = new Vector3(list.savedCapturePoints[i].positionX,
				                                                                                                                                 list.savedCapturePoints[i].positionY,
				                                                                                                                                 list.savedCapturePoints[i].positionZ);
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().ownedByFaction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), list.savedCapturePoints[i].ownedByFaction);									                                                            

				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().capturePointType = (CapturePointScript.CapturePointType)Enum.Parse(typeof(CapturePointScript.CapturePointType), list.savedCapturePoints[i].capturePointType);
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().guardiansSpawned = list.savedCapturePoints[i].guardiansSpawned;
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().savedGuardianSpawnTierLevel = list.savedCapturePoints[i].savedGuardianSpawnTierLevel;
				// Only the z rotation of bgMine is saved, so x and y are reset to zero.
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().bgMine.transform.eulerAngles = new Vector3(0.0f, 0.0f, list.savedCapturePoints[i].bgMineRotationZ);
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().SetAssetColor();
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().SetBuildTurretTintColor();

				//Load Capture Point Build Units
				for (int j = 0; j < list.savedCapturePoints[i].savedBuildTurretQueueObjects.Count; j++) {
					//instantiate all build objects
					LoadSavedObject(list.savedCapturePoints[i].savedBuildTurretQueueObjects[j]); //method will instantiate objects as children of build position
					//Find the build position object
					for (int k = 0; k < CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().buildPositions.transform.childCount; k++) {
						// The saved build position is looked up by child name under
						// buildPositions. If two children share that name, the last one is used.
						if(CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().buildPositions.transform.GetChild(k).name == list.savedCapturePoints[i].selectedCapturePointBuildTransform) {
							tempCapturePointBuildPosition = CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().buildPositions.transform.GetChild(k).gameObject;
						}
					}
					//Add to BuildTurretQueue with adding to specific build position (not turning positions off since it is handled when Buildturret is loaded) 
					CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().buildTurret.GetComponent<BuildTurretScript>().AddUnitToBuildAtCapturePoint(tempSpawnedObject, tempCapturePointBuildPosition);
					//Since AddUnitToBuild sets them to active it needs to be set false again afterwards
					tempSpawnedObject.SetActive(false);
				}
				//----set buildTurret Settings
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().buildTurret.GetComponent<BuildTurretScript>().loadedTimesSwitched = list.savedCapturePoints[i].buildTurretTimesSwitched;
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().buildTurret.GetComponent<BuildTurretScript>().loadedBuildTimeSpent = list.savedCapturePoints[i].buildTurretbuildTimeSpent;
				CapturePointsController.instance.transform.GetChild(list.savedCapturePoints[i].siblingIndex).GetComponent<CapturePointScript>().buildTurret.GetComponent<BuildTurretScript>().loadLastKnownValues = true;
			}
			// Called once, after every capture point and its build queue have been restored.
			CapturePointsController.instance.ReloadSettingsAfterLoadGame();
			//----Enemy AI Controllers----
			AIController.instance.DisableAllAI();

			// Every AI controller was disabled just above, so only the controllers named in this
			// saved list become active again.
			for (int i = 0; i < list.savedEnemyAIControllers.Count; i++) {

				GameController.Faction tempFaction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), list.savedEnemyAIControllers[i].faction);
				EnemyAIController tempAI = null;

				// The saved faction string picks one of five fixed controllers, but only for
				// entries that are not wave controllers.
				if (tempFaction == GameController.Faction.Schillae && list.savedEnemyAIControllers[i].isWaveAIController == false)
					tempAI = AIController.instance.schillaeAIController;
				else if (tempFaction == GameController.Faction.Trolgar && list.savedEnemyAIControllers[i].isWaveAIController == false)
					tempAI = AIController.instance.trolgarAIController;
				else if (tempFaction == GameController.Faction.Celestial && list.savedEnemyAIControllers[i].isWaveAIController == false)
					tempAI = AIController.instance.celestialAIController;
				else if (tempFaction == GameController.Faction.Wanderer && list.savedEnemyAIControllers[i].isWaveAIController == false)
					tempAI = AIController.instance.wandererAIController;
				else if (tempFaction == GameController.Faction.Unknown && list.savedEnemyAIControllers[i].isWaveAIController == false)
					tempAI = AIController.instance.unknownAIController;

				// Wave controller entries use the wave controller whatever their faction.
				// AddChanceToTiers is given the saved current wave. A saved timeBetweenWaves of 0
				// counts as not saved and keeps the existing interval. endTimeToVictory is
				// restored only once the last wave has been reached.
				if (list.savedEnemyAIControllers[i].isWaveAIController == true) {
					tempAI = AIController.instance.waveAIController.GetComponent<EnemyAIController>();
					EnemyWaveAIController tempWaveAI = tempAI.GetComponent<EnemyWaveAIController>();
					tempWaveAI.waveAmount = list.savedEnemyAIControllers[i].waveAmount;
					tempWaveAI.difficulty = list.savedEnemyAIControllers[i].difficulty;
					tempWaveAI.endlessMode = list.savedEnemyAIControllers[i].endlessMode;
					tempWaveAI.lastWave = list.savedEnemyAIControllers[i].lastWave;
					tempWaveAI.AddChanceToTiers(list.savedEnemyAIControllers[i].savedCurrentWave);
					if (list.savedEnemyAIControllers[i].timeBetweenWaves != 0.0f)
						tempWaveAI.timeBetweenWaves = list.savedEnemyAIControllers[i].timeBetweenWaves;
					if (tempWaveAI.lastWave == true)
						tempWaveAI.endTimeToVictory = list.savedEnemyAIControllers[i].savedEndTimeToVictory;
				}

				// An entry whose faction matches none of the five branches and is not a wave entry
				// leaves tempAI null here. Every saved faction must therefore be one of those five
				// or a wave entry. The controller is activated before its cash, defence cash and
				// upgrade points are set and before it recalibrates for the map.
				tempAI.gameObject.SetActive(true);
			    tempAI.cash = list.savedEnemyAIControllers[i].cash;
                tempAI.defCash = list.savedEnemyAIControllers[i].defCash;
                tempAI.upgradePoints = list.savedEnemyAIControllers[i].upgradePoints;
				//Recalibrate AI
				tempAI.RecalibrateAIForMap();
				//BuildTurretQueue and BuildTurret settings
				for (int j = 0; j < list.savedEnemyAIControllers[i].savedBuildTurretQueueObjects.Count; j++) {
					LoadSavedObject(list.savedEnemyAIControllers[i].savedBuildTurretQueueObjects[j]); //method will instantiate objects as children of build position (tempSpawnedObject == name of instantiated object)
					// Each queued object is added to this controller's build turret and then
					// switched off. The build position, switch count and time spent are rewritten
					// for every item from the single controller entry, so all items share the same
					// values.
					tempAI.buildTurretScript.AddUnitToBuild(tempSpawnedObject);
					tempAI.buildTurretScript.loadedBuildPosition = new Vector3(list.savedEnemyAIControllers[i].buildPositionX, list.savedEnemyAIControllers[i].buildPositionY, list.savedEnemyAIControllers[i].buildPositionZ);
					tempAI.buildTurretScript.loadedTimesSwitched = list.savedEnemyAIControllers[i].buildTurretTimesSwitched;
					tempAI.buildTurretScript.loadedBuildTimeSpent = list.savedEnemyAIControllers[i].buildTurretbuildTimeSpent;
					tempAI.buildTurretScript.loadLastKnownValues = true;
					tempSpawnedObject.SetActive(false);
				}

			}
			// Collected after the saved controllers were re-enabled and before any saved object is
			// loaded, because LoadSavedObject's base check and patrol fallback read
			// AIController.factionBases.
			AIController.instance.CollectAllFactionBases();
			//Load Player and map objects
			for (int i = 0; i < list.savedObjects.Count; i++) {
				// Loading map and player objects here fills loadedHangarsList and
				// loadedShipObjectList, which the fighter step below depends on.
				LoadSavedObject(list.savedObjects[i]);
			}
			//load fighters
			for (int i = 0; i < list.savedFighters.Count; i++) {
				list.savedFighters[i].objectName = RemoveCloneFromString(list.savedFighters[i].objectName);
				//load fighter model
				GameObject tempFighterObject = null;
				// Fighter prefabs are found in the Objects cache by name; if several prefabs share
				// the name, the last match is used.
				foreach (GameObject go in unitObjects) {
					if (go.name == list.savedFighters[i].objectName) {
						tempFighterObject = go;
					}
				}
				//Display faction object
				string Filepath = objectFolder + list.savedFighters[i].faction.ToString() + "/" + list.savedFighters[i].objectName;
				// Fighters are instantiated directly rather than through LoadSavedObject, at the
				// saved position with only the z rotation restored.
				GameObject tempFighter = (GameObject)Instantiate(tempFighterObject, new Vector3(list.savedFighters[i].positionX, list.savedFighters[i].positionY, list.savedFighters[i].positionZ),
				                                                                     Quaternion.Euler(0, 0, list.savedFighters[i].rotationZ));
				ShipUnit tempFighterShipUnit = tempFighter.GetComponentInChildren<ShipUnit>();
				ShipAI tempFighterShipAI = tempFighter.GetComponent<ShipAI>();

				// Stats, AI state and vision faction are applied only when a ShipUnit exists below
				// the fighter. ShipAI and Revealer are read from the root object.
				if (tempFighter.GetComponentInChildren<ShipUnit>() != null) {
					tempFighterShipUnit.faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), list.savedFighters[i].faction);
					tempFighterShipUnit.hullAmount = list.savedFighters[i].hullAmount;
					tempFighterShipUnit.shieldAmount = list.savedFighters[i].shieldAmount;
					tempFighterShipUnit.maxHullAmount = list.savedFighters[i].maxHullAmount;
					tempFighterShipUnit.maxShieldAmount = list.savedFighters[i].maxShieldAmount;
					tempFighterShipUnit.maxHullAmountOriginal = list.savedFighters[i].maxHullAmountOriginal;
					tempFighterShipUnit.maxShieldAmountOriginal = list.savedFighters[i].maxShieldAmountOriginal;
					tempFighterShipUnit.cost = list.savedFighters[i].cost;
					tempFighterShipUnit.originalCost = list.savedFighters[i].originalCost;
					tempFighterShipUnit.amountMarines = list.savedFighters[i].amountMarines;
					tempFighterShipUnit.amountMarinesOriginal = list.savedFighters[i].amountMarinesOriginal;
					
					tempFighterShipAI.faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), list.savedFighters[i].faction);
					tempFighterShipAI.shipBehavior = (ShipAI.ShipBehavior)Enum.Parse(typeof(ShipAI.ShipBehavior), list.savedFighters[i].shipAIshipBehavior);
					tempFighterShipAI.shipAttackBehavior = (ShipAI.ShipAttackBehavior)Enum.Parse(typeof(ShipAI.ShipAttackBehavior), list.savedFighters[i].shipAIshipAttackBehavior);
					tempFighterShipAI.shipTargetBehavior = (ShipAI.ShipTargetBehavior)Enum.Parse(typeof(ShipAI.ShipTargetBehavior), list.savedFighters[i].shipAIshipTargetBehavior);
					tempFighterShipAI.shipState = (ShipAI.ShipState)Enum.Parse(typeof(ShipAI.ShipState), list.savedFighters[i].shipAIShipState);

					tempFighter.GetComponent<Revealer>().faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), list.savedFighters[i].faction);

					// Engine values are restored only when the fighter has an engine carrying an
					// EngineExhaustScript.
					if (tempFighterShipUnit.engine != null && tempFighterShipUnit.engine.GetComponent<EngineExhaustScript>() != null) {
						tempFighterShipUnit.engine.GetComponent<EngineExhaustScript>().engineOriginalRotation = list.savedFighters[i].engineOriginalRotation;
						tempFighterShipUnit.engine.GetComponent<EngineExhaustScript>().originalValuesSet = list.savedFighters[i].originalValuesSet;
					}
					//In case the saved fighter is a scout unit, also update the scout unit component settings
					if(list.savedFighters[i].isScoutUnit == true) {
						// Scout units also get their remaining lifetime, passed through
						// SetSettingsForScout.
						tempFighter.GetComponentInChildren<ScoutUnit>().SetSettingsForScout(list.savedFighters[i].aliveTimeLeft);
					}
				}
				//Set home and parent hangar
				for (int j = 0; j < loadedHangarsList.Count; j++) {
					
					// The fighter is tied to every loaded hangar whose instanceID equals its saved
					// home hangar ID. ShipAI.home, FighterScript.parentHangar and the hangar's
					// fighter list all then point at that hangar. A fighter whose ID matches no
					// hangar is left without a home.
					if(loadedHangarsList[j].instanceID == list.savedFighters[i].homeHangarInstanceID) {
						tempFighter.GetComponent<ShipAI>().home = loadedHangarsList[j].gameObject;
						tempFighter.transform.Find("ShipSprite").GetComponent<FighterScript>().parentHangar = loadedHangarsList[j].gameObject;
						loadedHangarsList[j].hangarFighters.Add(tempFighter);
					}
				}
				//Hangar set focus AFTER fighters have been added to list, meaning that focus unit has been loaded already
				for (int j = 0; j < loadedHangarsList.Count; j++) {
					// This search runs once per fighter, inside the fighter loop. A hangar whose
					// savedFocusUnitID equals a loaded ship's savedUnitID gets that ship as its
					// focus target and applies it to the fighters it already holds. Later passes
					// therefore also cover fighters added later.
					for (int k = 0; k < loadedShipObjectList.Count;k++) {
						if(loadedShipObjectList[k].transform.Find("ShipSprite").GetComponent<ShipUnit>().savedUnitID == loadedHangarsList[j].savedFocusUnitID) {
							loadedHangarsList[j].hangarFocusTarget = loadedShipObjectList[k];
							loadedHangarsList[j].SetFocusSpecificAllExistingFighters();
						}
					}
				}
			}
			//FinishedDesignedUnitLoad
			for (int i = 0; i < list.savedDesignedUnits.Count; i++) {
				// Each saved design gets a new copy of the default design prefab, registered with
				// the saveables. Its drawing source is the clone under savedUnitClones with the
				// same savedUnitID; LoadSavedObject parented those clones there because
				// isSavedDesign was set.
				GameObject go = Instantiate(UIVisibilityManager.instance.defaultUnitDesign);
				go.GetComponent<DesignedUnitHelper>().AddToSaveables();
				GameObject loadedUnit = null;

				for (int j = 0; j < UIVisibilityManager.instance.savedUnitClones.transform.childCount; j++) {
					//Find correct unit with unitID, get the gameobject, use it as objectToDrawFrom
					if(UIVisibilityManager.instance.savedUnitClones.transform.GetChild(j).transform.Find("ShipSprite").GetComponent<ShipUnit>().savedUnitID == list.savedDesignedUnits[i].unitID) {
						loadedUnit = UIVisibilityManager.instance.savedUnitClones.transform.GetChild(j).gameObject;
					}
				}
				//Check the unit's save number
				//if saveNumber is 0 add it to the reinforcement designs
				//else to the defensive designs
				go.transform.Find("UnitSprite").Find("UnitArea").GetComponent<DrawSprites>().objectToDrawFrom = loadedUnit;
				// The helper's unitID becomes the instance ID of the clone in this session, not
				// the saved ID.
				go.GetComponent<DesignedUnitHelper>().unitID = loadedUnit.gameObject.GetInstanceID();

				if(loadedUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().designSaveList == ShipUnit.DesignSaveList.Reinforcement) {
					 UIVisibilityManager.instance.SetParentForNewUnitDesign(go, UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().reinforcemenDesignUnitList.transform);
				} else {
					UIVisibilityManager.instance.SetParentForNewUnitDesign(go, UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().defensiveSavedUnitList.transform);
				}
			}
			//Set all saved Units to false, since they are in child list in UIVisibilityManager and saved on save function
			//If they are active fuctions like ShipUnit SaveFunction is called expitedly
			//Could cause error for example the definedID is instanceID of a unit that is no longer in the scene
			for(int i = 0; i < UIVisibilityManager.instance.savedUnitClones.transform.childCount; i++) {
				UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).gameObject.SetActive(false);
				// The clone is inactive by now, so its ShipUnit SaveFunction is subscribed to
				// SaveMaster.SaveEvent directly here.
				SaveMaster.SaveEvent += UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).transform.Find("ShipSprite").GetComponent<ShipUnit>().SaveFunction;
			}
			//Battlestation loading comes after
			for (int i = 0; i < list.savedBattlestation.Count; i++) {
				// Only battlestation entries with queued build objects do anything. Each queued
				// object is spawned by LoadSavedObject, added to the battlestation's build turret,
				// and given the entry's build position, switch count and time spent.
				if(list.savedBattlestation[i].savedBuildTurretQueueObjects.Count > 0) {
					//instantiate all build objects
					for (int j = 0; j < list.savedBattlestation[i].savedBuildTurretQueueObjects.Count; j++) {
						LoadSavedObject(list.savedBattlestation[i].savedBuildTurretQueueObjects[j]); //method will instantiate objects as children of build position (tempSpawnedObject)
						GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<BattlestationController>().buildTurretScript.AddUnitToBuild(tempSpawnedObject);
						
						GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<BattlestationController>().buildTurretScript.loadedBuildPosition = new Vector3(list.savedBattlestation[i].buildPositionX, 
						                                                                                                                                                                  list.savedBattlestation[i].buildPositionY, 
						                                                                                                                                                                  list.savedBattlestation[i].buildPositionZ);
						GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<BattlestationController>().buildTurretScript.loadedTimesSwitched = list.savedBattlestation[i].buildTurretTimesSwitched;
						GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<BattlestationController>().buildTurretScript.loadedBuildTimeSpent = list.savedBattlestation[i].buildTurretbuildTimeSpent;
						GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<BattlestationController>().buildTurretScript.loadLastKnownValues = true;
						// Queued items are unsubscribed from SaveEvent, so their own SaveFunction
						// no longer runs on save. Each item is then unparented and switched off.
						SaveMaster.SaveEvent -= tempSpawnedObject.transform.Find("ShipSprite").GetComponent<ShipUnit>().SaveFunction;
						//parent is normally battlestation so isChild will be true => Delete after transform process (since these items are to be added to build list)
						tempSpawnedObject.transform.parent = null; 
						tempSpawnedObject.SetActive(false);
					}
				}
			}
			//Global turret settings loaded into the lists for every faction
			for (int i = 0; i < list.savedGlobalTurretSettings.Count; i++) {
				// Each saved entry is added to its faction's list in GlobalTurretUpgrades, and
				// loadedGame is raised. DelaySettingValues later applies these lists to ship
				// units.
				GameController.Faction tempFaction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), list.savedGlobalTurretSettings[i].faction);
				GlobalTurretUpgrades.instance.LoadGlobalSettingsToListFromDisk(list.savedGlobalTurretSettings[i], tempFaction);
				GlobalTurretUpgrades.instance.loadedGame = true;
			}

			//Recalibrate AI for Battlestation
			GameUnitsScanner.instance.battlestation.transform.Find("ShipSprite").GetComponent<BattlestationController>().RecalibrateAIForMap();
			// Environmental Events
			for (int i = 0; i < list.savedEnvironmentalEvents.Count; i++) {
				// Each saved event type is matched against the RandomEvent type of each prefab.
				// Every matching prefab is instantiated at the saved position and given its
				// remaining time in the field its type uses. Types not listed below keep their
				// prefab timing.
				RandomEvents.RandomEventSpecified tempEventSpecified = (RandomEvents.RandomEventSpecified)Enum.Parse(typeof(RandomEvents.RandomEventSpecified), list.savedEnvironmentalEvents[i].randomEventSpecified);
				for (int j = 0; j < RandomEvents.instance.environmentalEvents.Count; j++) {
					if(tempEventSpecified == RandomEvents.instance.environmentalEvents[j].GetComponent<RandomEvent>().randomEventSpecified) {
						GameObject go = Instantiate(RandomEvents.instance.environmentalEvents[j]);
						Vector3 vector = new Vector3(list.savedEnvironmentalEvents[i].eventPositionX, list.savedEnvironmentalEvents[i].eventPositionY, list.savedEnvironmentalEvents[i].eventPositionZ);
						go.transform.position = vector;
						//If is asteroid field set eventTime based on the longer living randomEvent gameObject
						//The randomEvent that sits active for the whole event duration and spawns the asteroids
						//Randomly based on the asteroid density value
						if(tempEventSpecified == RandomEvents.RandomEventSpecified.AsteroidField) {
							go.GetComponent<AsteroidField>().eventTime = list.savedEnvironmentalEvents[i].eventTimeLeft;
						} else if (tempEventSpecified == RandomEvents.RandomEventSpecified.ElectronicStorm) {
							go.GetComponent<AreaOfEffect>().effectDuration = list.savedEnvironmentalEvents[i].eventTimeLeft;
						} else if (tempEventSpecified == RandomEvents.RandomEventSpecified.DimensionalDistortion) {
							go.GetComponent<AreaOfEffect>().effectDuration = list.savedEnvironmentalEvents[i].eventTimeLeft;
						} else if (tempEventSpecified == RandomEvents.RandomEventSpecified.BlackHole) {
							go.GetComponent<BlackHoleScript>().secondsToClosing = list.savedEnvironmentalEvents[i].eventTimeLeft;
						} 
					}
				}
			}
			// Resource Events
			for (int i = 0; i < list.savedResourceEvents.Count; i++) {
				// Resource events restore only their type and position.
				RandomEvents.RandomEventSpecified tempEventSpecified = (RandomEvents.RandomEventSpecified)Enum.Parse(typeof(RandomEvents.RandomEventSpecified), list.savedResourceEvents[i].randomEventSpecified);
				for (int j = 0; j < RandomEvents.instance.resourceEvents.Count; j++) {
					if(tempEventSpecified == RandomEvents.instance.resourceEvents[j].GetComponent<RandomEvent>().randomEventSpecified) {
						GameObject go = Instantiate(RandomEvents.instance.resourceEvents[j]);
						Vector3 vector = new Vector3(list.savedResourceEvents[i].eventPositionX, list.savedResourceEvents[i].eventPositionY, list.savedResourceEvents[i].eventPositionZ);
						go.transform.position = vector;
					}
				}
			}
			//Set camera pos
			Vector3 cameraPos = new Vector3(InputController.instance.battlestation.transform.position.x, InputController.instance.battlestation.transform.position.y, Camera.main.transform.position.z);
			Camera.main.transform.position = cameraPos;
			//Disable pause
			PauseScript.instance.UnPauseAndReturnToPrevious();
		} else {
			print ("Local List was null");
		}
	}

	/// <summary>
	/// Spawns or reuses one saved object and applies its saved state. Enemy bases and the
	/// battlestation reuse objects already in the scene. Every other tag is instantiated from the
	/// Objects cache by name; if no prefab has that name, the method returns at once without
	/// touching the lists or the tempSpawnedObject field.
	/// </summary>
	void LoadSavedObject(SavedObject savedObject) {
		//When saveable obejct is saved it will include (clone) as part of it's name
		//In order to load correct object from resources it has to be taken of
		savedObject.objectName = RemoveCloneFromString(savedObject.objectName);
		//If Tag is either base or Battlestation it has to be loaded in a prefilled object
		if (savedObject.tag == "EnemyBase" || savedObject.tag == "Battlestation") {
			// SetSpawnedBaseObject clears the enemy base's existing turret, point defence and
			// hangar slots (but not the battlestation's), so the saved items below can refill
			// them.
			spawnedObject = SetSpawnedBaseObject(savedObject.tag, (GameController.Faction)Enum.Parse(typeof(GameController.Faction), savedObject.faction));
			//if is base or battlestation, destroy pre placed items
		} else {
			//Find correct object in Resources
			GameObject tempSpawnedObject = null;
			foreach (GameObject go in unitObjects) {
				if(go.name == savedObject.objectName) {
					tempSpawnedObject = go;
				}
			}
			if(tempSpawnedObject == null) {
				return;
			}

			//Instantiate as new object
			spawnedObject = (GameObject)Instantiate(tempSpawnedObject);
		}
		//Set Position
		spawnedObject.transform.position = new Vector3(savedObject.positionX, savedObject.positionY, savedObject.positionZ);
		// Only the z rotation is saved, so x and y are zeroed.
		spawnedObject.transform.eulerAngles = new Vector3(0,0,savedObject.rotationZ);
		//Add to list of loaded object
		loadedShipObjectList.Add(spawnedObject);
		//Find specific objects in spawnedObject :
		//Turret slots
		//Hangar slots
		//PD slots
		//Set values
		tempSpawnedObject = spawnedObject;
		// The name is trimmed of (Clone), so the object is saved under its prefab name next time.
		tempSpawnedObject.name = RemoveCloneFromString(tempSpawnedObject.name);

		// Everything below runs only for objects with a ShipUnit somewhere beneath them. Other
		// objects are only positioned and listed.
		if(spawnedObject.GetComponentInChildren<ShipUnit>() != null) {
			ShipUnit shipUnit = spawnedObject.GetComponentInChildren<ShipUnit>();
			ShipAI shipAI = spawnedObject.GetComponent<ShipAI>();

			shipUnit.designSaveList = (ShipUnit.DesignSaveList)Enum.Parse(typeof(ShipUnit.DesignSaveList), savedObject.designSaveList);

			shipUnit.faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), savedObject.faction);
			shipUnit.hullAmount = savedObject.hullAmount;
			shipUnit.shieldAmount = savedObject.shieldAmount;
			// The shield amount is written both to the unit and to its shield script before the
			// health bars are rebuilt.
			shipUnit.shieldScript.shieldAmount = savedObject.shieldAmount;
			shipUnit.maxHullAmount = savedObject.maxHullAmount;
			shipUnit.maxShieldAmount = savedObject.maxShieldAmount;
			shipUnit.maxHullAmountOriginal = savedObject.maxHullAmountOriginal;
			shipUnit.maxShieldAmountOriginal = savedObject.maxShieldAmountOriginal;
			shipUnit.amountMarines = savedObject.amountMarines;
			shipUnit.amountMarinesOriginal = savedObject.amountMarinesOriginal;
			shipUnit.cost = savedObject.cost;
			shipUnit.originalCost = savedObject.originalCost;
			shipUnit.isClone = savedObject.isClone;
			shipUnit.isSavedDesign = savedObject.isSavedDesign;
			shipUnit.originalValuesSet = savedObject.originalValuesSet;
			shipUnit.doNotSave = savedObject.doNotSave;
			shipUnit.savedUnitID = savedObject.unitID;
			// Health and marine bars are rebuilt only after every amount has been set. The launch
			// animation is turned off for restored units.
			shipUnit.SetUpHealthBars();
			shipUnit.UpdateMarinesBar();
			shipUnit.doLaunchAnimation = false;

			// An object saved under a capture point is re-parented to the build position whose
			// name matches, inside the capture point whose name matches. The unit then records
			// both objects as its parents.
			if(string.IsNullOrEmpty(savedObject.capturePointParent) == false) {
				//Find Capture Point Parent and Build Position Parent
				//set shipUnit capture point parent
				
					for (int i = 0; i < CapturePointsController.instance.transform.childCount; i++) {
						if(CapturePointsController.instance.transform.GetChild(i).name == savedObject.capturePointParent) {
							for (int j = 0; j < CapturePointsController.instance.transform.GetChild(i).GetComponent<CapturePointScript>().buildPositions.transform.childCount; j++) {
								if(CapturePointsController.instance.transform.GetChild(i).GetComponent<CapturePointScript>().buildPositions.transform.GetChild(j).name == savedObject.buildPositionParent) {
									//Set parent to correct capture point
									spawnedObject.transform.SetParent(CapturePointsController.instance.transform.GetChild(i).GetComponent<CapturePointScript>().buildPositions.transform.GetChild(j));
									shipUnit.capturePointParent = CapturePointsController.instance.transform.GetChild(i).gameObject;
									shipUnit.buildPositionParent = CapturePointsController.instance.transform.GetChild(i).GetComponent<CapturePointScript>().buildPositions.transform.GetChild(j).gameObject;
								}
							}
						}
					}
				
			}

			// Saved designs are moved under savedUnitClones, where the designed unit step in
			// LoadSavedLevelData searches for them by savedUnitID.
			if(shipUnit.isSavedDesign == true) {
				spawnedObject.transform.parent = UIVisibilityManager.instance.savedUnitClones.transform;
			}

			shipAI.faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), savedObject.faction);
			shipAI.shipBehavior = (ShipAI.ShipBehavior)Enum.Parse(typeof(ShipAI.ShipBehavior), savedObject.shipAIshipBehavior);
			shipAI.shipAttackBehavior = (ShipAI.ShipAttackBehavior)Enum.Parse(typeof(ShipAI.ShipAttackBehavior), savedObject.shipAIshipAttackBehavior);
			shipAI.shipTargetBehavior = (ShipAI.ShipTargetBehavior)Enum.Parse(typeof(ShipAI.ShipTargetBehavior), savedObject.shipAIshipTargetBehavior);
			shipAI.shipState = (ShipAI.ShipState)Enum.Parse(typeof(ShipAI.ShipState), savedObject.shipAIShipState);
			Vector3 stateVector = new Vector3(savedObject.shipAIVectorTargetX, savedObject.shipAIVectorTargetY, savedObject.shipAIVectorTargetZ);
			shipAI.vectorTarget = stateVector;

			spawnedObject.GetComponent<Revealer>().faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), savedObject.faction);
			spawnedObject.GetComponent<Revealer>().ceaseFireEnabled = savedObject.ceaseFireEnabled;

			//Check if base
			bool foundMatch = false;
			
			// foundMatch becomes true when any faction base has the unit's faction, or when the
			// wave controller does (that check is made once per base). Non-fighter units of any
			// other faction patrol toward a random base. For example, with three bases
			// Random.Range(0, 3) returns 0, 1 or 2, since the integer overload excludes its upper
			// bound.
			for (int i = 0; i < AIController.instance.factionBases.Count; i++) {
				if(AIController.instance.factionBases[i].GetComponent<ShipAI>().faction == shipAI.faction) {
					foundMatch = true;
				}
				if(AIController.instance.waveAIController.GetComponent<EnemyWaveAIController>().faction == shipAI.faction) {
					foundMatch = true;
				}
			}
			
			if(foundMatch == false) {

				Vector3 patrolVector = new Vector3();
				int teamColorIndex = UnityEngine.Random.Range(0, AIController.instance.factionBases.Count);
				patrolVector = AIController.instance.factionBases[teamColorIndex].transform.position;

				if(spawnedObject.tag != "Fighter") {
					shipAI.vectorTarget = patrolVector;
					shipAI.shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;
					shipAI.shipState = ShipAI.ShipState.ExecutingMoveCommand;
					shipAI.changeTarget = true;
				}
			}

			if(shipUnit.engine != null && shipUnit.engine.GetComponent<EngineExhaustScript>() != null) {
				shipUnit.engine.GetComponent<EngineExhaustScript>().engineOriginalRotation = savedObject.engineOriginalRotation;
				shipUnit.engine.GetComponent<EngineExhaustScript>().originalValuesSet = savedObject.originalValuesSet;
				//Setting engine exhaust colors
				if(shipUnit.originalValuesSet == true) {
					Color colorToSet = new Color(savedObject.engineColorR, savedObject.engineColorG, savedObject.engineColorB, savedObject.engineColorA);
					shipUnit.engine.GetComponent<EngineExhaustScript>().ChangeEngineColors(colorToSet);
				}
			}

			if(spawnedObject.tag == "TeleportHub" && spawnedObject.transform.Find("TeleportHub") != null) {
				spawnedObject.transform.Find("TeleportHub").GetComponent<TeleportHub>().doNotReset = true;
				spawnedObject.transform.Find("TeleportHub").GetComponent<TeleportHub>().timerSlider.value = savedObject.teleportTimerSliderValue;
			}

			//Player based settings
			if(shipUnit.faction == GameController.Faction.Player) {
				
				//Set AI settings to ! ALERT ! if Move card is in saveList - if not all units will be in stop mode
				shipAI.shipAttackBehavior = ShipAI.ShipAttackBehavior.Stopped;
				// Player units are stopped, and their move target is set to this LevelMaster's own
				// position, replacing any target set above. The move icon is moved to that point
				// and shown.
				shipAI.vectorTarget = this.transform.position;
				shipAI.changeTarget = true;
				//Place move icon check !!
				spawnedObject.transform.Find("MoveIcon").GetComponent<MoveIconScript>().ChangeMoveIconPosition(shipAI.vectorTarget);
				spawnedObject.transform.Find("MoveIcon").GetComponent<SpriteRenderer>().enabled = true;
			}

			//Turret and Hangar slots
			for (int i = 0; i < savedObject.savedItems.Count; i++) {
				// Each saved item names a slot list by tag and an index into that list. An
				// existing first child in the slot is destroyed immediately, so the new turret is
				// the slot's only child at once; a plain Destroy would only take effect at the end
				// of the frame.
				if(savedObject.savedItems[i].slotTag == "TurretSlot") {
					if(shipUnit.turretSlots[savedObject.savedItems[i].slotChildIndex].transform.childCount > 0) {
						DestroyImmediate(shipUnit.turretSlots[savedObject.savedItems[i].slotChildIndex].transform.GetChild(0).gameObject);
					}
					savedObject.savedItems[i].objectName = RemoveCloneFromString(savedObject.savedItems[i].objectName);
					string Filepath = turretFolder + savedObject.savedItems[i].objectName;
					// Turrets are loaded by path from the Turrets folder rather than from a cache.
					// Faction and target modes go through ToString, so Enum.Parse receives the
					// member name.
					GameObject tempTurretObject = (GameObject)Instantiate(Resources.Load(Filepath)) as GameObject;
					tempTurretObject.transform.SetParent(shipUnit.turretSlots[savedObject.savedItems[i].slotChildIndex].transform);
					tempTurretObject.transform.localPosition = new Vector3(0, 0, 0);
					tempTurretObject.GetComponent<Turret>().faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), savedObject.savedItems[i].faction.ToString());
					tempTurretObject.GetComponent<Turret>().turretTargetMode = (Turret.TargetMode)Enum.Parse(typeof(Turret.TargetMode), savedObject.savedItems[i].turretTargetMode.ToString());
					tempTurretObject.GetComponent<Turret>().turretTargetShipMode = (Turret.TargetShipMode)Enum.Parse(typeof(Turret.TargetShipMode), savedObject.savedItems[i].turretTargetShipMode.ToString());
				}
				//PointDefense
				if(savedObject.savedItems[i].slotTag == "PointDefense") {
					// Point defence items follow the same steps as turrets but use pdTurretSlots.
					if(shipUnit.pdTurretSlots[savedObject.savedItems[i].slotChildIndex].transform.childCount > 0) {
						DestroyImmediate(shipUnit.pdTurretSlots[savedObject.savedItems[i].slotChildIndex].transform.GetChild(0).gameObject);
					}
					savedObject.savedItems[i].objectName = RemoveCloneFromString(savedObject.savedItems[i].objectName);
					string Filepath = turretFolder + savedObject.savedItems[i].objectName;
					GameObject tempTurretObject = (GameObject)Instantiate(Resources.Load(Filepath)) as GameObject;
					tempTurretObject.transform.SetParent(shipUnit.pdTurretSlots[savedObject.savedItems[i].slotChildIndex].transform);
					tempTurretObject.transform.localPosition = new Vector3(0, 0, 0);
					tempTurretObject.GetComponent<Turret>().faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), savedObject.savedItems[i].faction.ToString());
					tempTurretObject.GetComponent<Turret>().turretTargetMode = (Turret.TargetMode)Enum.Parse(typeof(Turret.TargetMode), savedObject.savedItems[i].turretTargetMode.ToString());
					tempTurretObject.GetComponent<Turret>().turretTargetShipMode = (Turret.TargetShipMode)Enum.Parse(typeof(Turret.TargetShipMode), savedObject.savedItems[i].turretTargetShipMode.ToString());
				}
				//Hangars
				if(savedObject.savedItems[i].slotTag == "Hangar") {
					if(shipUnit.hangarSlots[savedObject.savedItems[i].slotChildIndex].transform.childCount > 0) {
						DestroyImmediate(shipUnit.hangarSlots[savedObject.savedItems[i].slotChildIndex].transform.GetChild(0).gameObject);
					}
					savedObject.savedItems[i].objectName = RemoveCloneFromString(savedObject.savedItems[i].objectName);

					GameObject tempHangarObject = null;
				
					// Hangar prefabs are found in the Hangars cache by name; if several share it,
					// the last match is used.
					foreach (GameObject go in hangarObjects) {
						if(go.name == savedObject.savedItems[i].objectName) {
							tempHangarObject = go;
						}
					}

					GameObject tempTurretObject = (GameObject)Instantiate(tempHangarObject);
					tempTurretObject.transform.SetParent(shipUnit.hangarSlots[savedObject.savedItems[i].slotChildIndex].transform);
					tempTurretObject.transform.localPosition = new Vector3(0, 0, 0);

					Hangar tempHangar = tempTurretObject.GetComponent<Hangar>();

					tempHangar.shipBehavior = (ShipAI.ShipBehavior)Enum.Parse(typeof(ShipAI.ShipBehavior), savedObject.savedItems[i].shipBehavior.ToString());
					tempHangar.shipAttackBehavior = (ShipAI.ShipAttackBehavior)Enum.Parse(typeof(ShipAI.ShipAttackBehavior), savedObject.savedItems[i].shipAttackBehavior.ToString());
					tempHangar.shipTargetBehavior = (ShipAI.ShipTargetBehavior)Enum.Parse(typeof(ShipAI.ShipTargetBehavior), savedObject.savedItems[i].shipTargetBehavior.ToString());
					// instanceID and savedFocusUnitID are saved identifiers, used later to link
					// fighters and the focus ship. They are not instance IDs of this session.
					tempHangar.instanceID = savedObject.savedItems[i].hangarInstanceID;
					tempHangar.savedFocusUnitID = savedObject.savedItems[i].focusShipUnitID;
					tempHangar.transform.localEulerAngles = new Vector3(0, 0, savedObject.savedItems[i].itemRotationZ);

					// The hangar sprite is hidden unless the ShipUnit's parent object is tagged
					// Battlestation.
					if(tempTurretObject.transform.Find("HangarSprite") != null && shipUnit.transform.parent.tag != "Battlestation") {
						tempTurretObject.transform.Find("HangarSprite").gameObject.SetActive(false);
					}

					tempTurretObject.GetComponent<Hangar>().faction = (GameController.Faction)Enum.Parse(typeof(GameController.Faction), savedObject.savedItems[i].faction.ToString());

					// Player hangars get a focus icon, except on saved designs.
					if(tempTurretObject.GetComponent<Hangar>().faction == GameController.Faction.Player) {
						if(savedObject.isSavedDesign == false) {
							UIVisibilityManager.instance.PlaceHangarFocusIcon(tempTurretObject);
						}
					}
					// Every hangar is added to loadedHangarsList, whether or not it belongs to a
					// saved design.
					loadedHangarsList.Add(tempHangar);
				}
			}

			shipUnit.AddAllUnitsSpritesToList();

			//Set Repair Settings :
			if(savedObject.unitInRepair == true) {
				// A unit saved during a repair restarts the repair with its saved remaining time
				// and amount.
				shipUnit.RepairShip(savedObject.savedRepairTimeLeft, savedObject.savedRepairAmountLeft);
			}
		}

	}

	/// <summary>
	/// Returns the scene object that a base entry is loaded into. For the battlestation tag this is
	/// the object tagged Battlestation, unchanged. For an enemy base it is the chosen AI
	/// controller's object, after its slots have been cleared. Factions other than the five listed,
	/// and any other tag, log a message and return null.
	/// </summary>
	GameObject SetSpawnedBaseObject (string tag, GameController.Faction faction) {

		if(tag == "Battlestation") {
			return GameObject.FindWithTag("Battlestation").gameObject;
		} else if(tag == "EnemyBase") {
			//find right enemy
			//destroy preChilded items
			if(faction == GameController.Faction.Schillae) {

				DestroyPrePopulatedItems(AIController.instance.schillaeAIController.gameObject);
				return AIController.instance.schillaeAIController.gameObject;
			} else if (faction == GameController.Faction.Trolgar) {
				DestroyPrePopulatedItems(AIController.instance.trolgarAIController.gameObject);
				return AIController.instance.trolgarAIController.gameObject;
			} else if (faction == GameController.Faction.Celestial) {
				DestroyPrePopulatedItems(AIController.instance.celestialAIController.gameObject);
				return AIController.instance.celestialAIController.gameObject;
			} else if (faction == GameController.Faction.Wanderer) {
				DestroyPrePopulatedItems(AIController.instance.wandererAIController.gameObject);
				return AIController.instance.wandererAIController.gameObject;
			} else if (faction == GameController.Faction.Unknown) {
				DestroyPrePopulatedItems(AIController.instance.unknownAIController.gameObject);
				return AIController.instance.unknownAIController.gameObject;
			} else {
				print ("No such base object");
				return null;
			}
		} else {
			print ("No such base object");
			return null;
		}

	}

	/// <summary>
	/// Destroys the first child of every turret, point defence and hangar slot on the object's
	/// ShipSprite unit. DestroyImmediate leaves each slot empty before LoadSavedObject refills it
	/// in the same frame. Any further children in a slot are kept.
	/// </summary>
	void DestroyPrePopulatedItems (GameObject go) {
		ShipUnit shipUnit = go.transform.Find("ShipSprite").GetComponent<ShipUnit>();
		for (int i = 0; i < shipUnit.turretSlots.Count; i++) {
			if(shipUnit.turretSlots[i].transform.childCount > 0) {
				DestroyImmediate(shipUnit.turretSlots[i].transform.GetChild(0).gameObject);
			}
		}
		for (int i = 0; i < shipUnit.pdTurretSlots.Count; i++) {
			if(shipUnit.pdTurretSlots[i].transform.childCount > 0) {
				DestroyImmediate(shipUnit.pdTurretSlots[i].transform.GetChild(0).gameObject);
			}
		}
		for (int i = 0; i < shipUnit.hangarSlots.Count; i++) {
			if(shipUnit.hangarSlots[i].transform.childCount > 0) {
				DestroyImmediate(shipUnit.hangarSlots[i].transform.GetChild(0).gameObject);
			}
		}
	}

	/// <summary>
	/// Parents a loaded icon under the slot named in the save. Button and hangar slots live in
	/// battlestationBuildMenu, and point defence slots in battlestationBuildMenu2. Passing false to
	/// SetParent keeps the icon's local position, rotation and scale relative to the new slot. An
	/// unknown slot name only logs a message, and the icon stays where Instantiate put it.
	/// </summary>
	void LoadAndSetupBattlestationIcons(GameObject go, SavedBattlestationIcon savedBattlestationIcon) {

		if(savedBattlestationIcon.buttonSlot == "ButtonSlot1") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("ButtonSlot1"), false);
		} else if(savedBattlestationIcon.buttonSlot == "ButtonSlot2") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("ButtonSlot2"), false);
		} else if(savedBattlestationIcon.buttonSlot == "ButtonSlot3") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("ButtonSlot3"), false);
		} else if(savedBattlestationIcon.buttonSlot == "ButtonSlot4") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("ButtonSlot4"), false);
		} else if(savedBattlestationIcon.buttonSlot == "HangarSlot1") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("HangarSlot1"), false);
		} else if(savedBattlestationIcon.buttonSlot == "HangarSlot2") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("HangarSlot2"), false);
		} else if(savedBattlestationIcon.buttonSlot == "HangarSlot3") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("HangarSlot3"), false);
		} else if(savedBattlestationIcon.buttonSlot == "HangarSlot4") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu.transform.Find("HangarSlot4"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot1") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot1"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot2") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot2"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot3") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot3"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot4") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot4"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot5") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot5"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot6") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot6"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot7") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot7"), false);
		} else if(savedBattlestationIcon.buttonSlot == "PDButtonSlot8") {
			go.transform.SetParent(uiVisibilityManager.battlestationBuildMenu2.transform.Find("PDButtonSlot8"), false);
		} else {
			print ("Button slot not set correct (LevelMaster)");
		}
	}

	/// <summary>
	/// Strips the instance suffix. (Clone) is seven characters, so when it is present the last
	/// seven characters are cut: Fighter(Clone), length 14, becomes Fighter. Names without the
	/// suffix are returned unchanged.
	/// </summary>
	string RemoveCloneFromString (string stringToRemoveFrom) {
		if (stringToRemoveFrom.Contains ("(Clone)")) {
			stringToRemoveFrom = stringToRemoveFrom.Substring (0, stringToRemoveFrom.Length - 7);
		}
		return stringToRemoveFrom;
	}

	/// <summary>
	/// Shows the load darkening panel and waits for the end of the current frame. It then hides the
	/// research items switched on in Awake, calls SetDarkeningPanel and starts the fade out.
	/// </summary>
	IEnumerator DelayDisables() {
		UIVisibilityManager.instance.loadDarkeningPanel.SetActive(true);
		yield return new WaitForEndOfFrame();
		ResearchMenuScript.instance.researchItems.SetActive(false);
		UIVisibilityManager.instance.SetDarkeningPanel();
		StartCoroutine(FadeOutLoadDarkeningPanel());
	}

	/// <summary>
	/// Lowers the panel image's alpha by twice the frame time per step until it is at or below 0.1,
	/// then hides the panel. At 60 frames per second each step removes about 0.033, so fading from
	/// an alpha of 1 takes about 27 steps, roughly 0.45 seconds. Steps are timed with
	/// WaitForSecondsRealtime.
	/// </summary>
	IEnumerator FadeOutLoadDarkeningPanel () {
		Image loadDarkeningImage = UIVisibilityManager.instance.loadDarkeningPanel.GetComponent<Image>();
		while(loadDarkeningImage.color.a > 0.1f) {
			Color newColor = loadDarkeningImage.color;
			newColor.a -=  Time.deltaTime * 2.0f; 
			loadDarkeningImage.color = newColor;
			yield return new WaitForSecondsRealtime(Time.deltaTime);
		}
		UIVisibilityManager.instance.loadDarkeningPanel.SetActive(false);
	}

	/// <summary>
	/// Waits for ten frame ends, then applies every saved global turret settings list. The player
	/// list goes through the player method; each enemy faction, Guardian included, goes through the
	/// enemy method with its faction. ResearchController.OnLoadGame is called last.
	/// </summary>
	IEnumerator DelaySettingValues () {

		for (int i = 0; i < 10; i++) {
			yield return new WaitForEndOfFrame();
		}

		for (int i = 0; i < GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllPlayerShipUnitsFromList(GlobalTurretUpgrades.instance.playerGlobalTurretSettingsList[i]);
		}
		for (int i = 0; i < GlobalTurretUpgrades.instance.schillaeGlobalTurretSettingsList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllEnemyShipUnitsFromList(GlobalTurretUpgrades.instance.schillaeGlobalTurretSettingsList[i], GameController.Faction.Schillae);
		}
		for (int i = 0; i < GlobalTurretUpgrades.instance.trolgarGlobalTurretSettingsList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllEnemyShipUnitsFromList(GlobalTurretUpgrades.instance.trolgarGlobalTurretSettingsList[i], GameController.Faction.Trolgar);
		}
		for (int i = 0; i < GlobalTurretUpgrades.instance.celestialGlobalTurretSettingsList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllEnemyShipUnitsFromList(GlobalTurretUpgrades.instance.celestialGlobalTurretSettingsList[i], GameController.Faction.Celestial);
		}
		for (int i = 0; i < GlobalTurretUpgrades.instance.wandererGlobalTurretSettingsList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllEnemyShipUnitsFromList(GlobalTurretUpgrades.instance.wandererGlobalTurretSettingsList[i], GameController.Faction.Wanderer);
		}
		for (int i = 0; i < GlobalTurretUpgrades.instance.unknownGlobalTurretSettingsList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllEnemyShipUnitsFromList(GlobalTurretUpgrades.instance.unknownGlobalTurretSettingsList[i], GameController.Faction.Unknown);
		}
		for (int i = 0; i < GlobalTurretUpgrades.instance.guardianGlobalTurretSettingsList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllEnemyShipUnitsFromList(GlobalTurretUpgrades.instance.guardianGlobalTurretSettingsList[i], GameController.Faction.Guardian);
		}
		//Reenable research upgrade checks
		ResearchController.instance.OnLoadGame();

	}


}
