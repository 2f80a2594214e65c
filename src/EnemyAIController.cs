using UnityEngine;
using System.Collections.Generic;
using LorraNex;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class EnemyAIController : MonoBehaviour {

	/// <summary>
	/// Stays None until DrawBuildStrategy picks a tier, and goes back to None once BuildUnit pays
	/// for it.
	/// </summary>
	public EnemyAIController.UnitTier buildNext;
	public GameController.Faction faction;
	public float cashPerSecond = 10f;
    public float upgradePointsPerSecond = 0.1f;
	//unit costs are increased based on tiers
	public float def1Cost = 1200f;
	public float tier1Cost = 100f;
	public float tier2Cost = 150f;
	public float tier3Cost = 450f;
	public float tier4Cost = 1500f;
	public float tier5Cost = 2500f;
	public float tier6Cost = 3500f;
	public float nearestThreatDistance; //range in which other factions capture points and bases set the capture point status
	/// <summary>
	/// Counts non-station units plus units waiting in this base's build queue.
	/// </summary>
	public int aiShipUnitLimit;
	/// <summary>
	/// Counts only stations already in factionShipsList. At this limit,
	/// CheckAndDestroyStationAtCapturePoint starts removing stations.
	/// </summary>
	public int aiStationUnitLimit;
	public float cash;
	public float defCash;
	public float upgradePoints;
	public float defCashPerSecond;
	public List<GameObject> factionShipsList = new List<GameObject>();
	public List<GameObject> factionFightersList = new List<GameObject>();
	public List<GameObject> capturePointsSorted = new List<GameObject>();
	public List<GameObject> closeProximitySectors = new List<GameObject>();
	public List<GameObject> specialSectors = new List<GameObject>();
	public List<GameObject> enemyBases = new List<GameObject>();
	public List<CapturePointInfo> capturePointInfoObjects = new List<CapturePointInfo>();
	public List<GameObject> availableUnits = new List<GameObject>();
	public List<FactionBaseInfo> factionBaseInfoObjects = new List<FactionBaseInfo>();
	private List<GameObject> allThisFactionCapturePointsAtRisk = new List<GameObject>();
	private List<GameObject> ownedCapturePointsNearEnemyBase = new List<GameObject>();
	private List<GameObject> ownedCapturePointsNearEnemyCapturePoint = new List<GameObject>();
	public float periodicalForcedAttackDrawTime; //sets every n seconds, an enemy random attack draw
	public float periodicalForcedAttackChance; //sets the chance that this will happen
	/// <summary>
	/// The same tier points feed available strength, threats near points and base defenders.
	/// Changing one shifts every comparison between them.
	/// </summary>
	public int tierDef1UnitForceStrengthPoints = 6;
	public int tier1UnitForceStrengthPoints = 1;
	public int tier2UnitForceStrengthPoints = 2;
	public int tier3UnitForceStrengthPoints = 3;
	public int tier4UnitForceStrengthPoints = 5;
	public int tier5UnitForceStrengthPoints = 7;
	public int tier6UnitForceStrengthPoints = 10;
	public GameObject capturePoints;
	public float closeProximityRange; //capture points within this range of the base are the close proximity sectors of this faction
	public Vector3 vectorTarget;
	public GameUnitsScanner gameUnitsScanner;
	public float scanTime;
	public float nextScan;
	public float nextForcedAttackDraw;
	private int randomStrategyInt;
	private List<GameObject> unitsToCallBack = new List<GameObject>();
	private List<GameObject> unitsToAttackThreat = new List<GameObject>();
	public int unitForceStrength; //resets to 0 each time the optimal capture point is evaluated
	public int tier1Needed;
	public int tier2Needed;
	public int tier3Needed;
	public int tier4Needed;
	public int tier5Needed;
	public int tier6Needed;
	public bool unitForceStrengthEnough;
	public CapturePointInfo targetCapturePointInfo; //sets the optimal CapturePoint to target
	public BuildTurretScript buildTurretScript;
	public GameObject battlestation; //fetches the battlestation in scene on awake
	private GameObject turretSlot;
	private GameObject pdTurretSlot;




	public virtual void Awake (){
		battlestation = GameObject.Find ("Battlestation");
		// A child named BuildTurret holding a BuildTurretScript is required. Awake throws without
		// it.
		buildTurretScript = transform.Find ("BuildTurret").GetComponent<BuildTurretScript> ();
		unitsToCallBack = new List<GameObject>();
		unitsToAttackThreat = new List<GameObject>();
	}



	public virtual void Start ()
	{
		// Subscribed here and removed in OnDestroy, so a destroyed controller no longer writes
		// save data.
		SaveMaster.SaveEvent += SaveFunction;

		// Zero in the inspector means "use the default": a draw every 120 seconds with a 0.33
		// chance.
		if (periodicalForcedAttackDrawTime == 0f) {
			periodicalForcedAttackDrawTime = 120f;
		}

		if (periodicalForcedAttackChance == 0f) {
			periodicalForcedAttackChance = 0.33f;
		}

		gameUnitsScanner = GameObject.Find ("GameController").GetComponent<GameUnitsScanner> ();

		nextScan = 0f;
		scanTime = 4f;

		// The capture point list must be sorted before GetAllCloseProximitySectors, whose fallback
		// takes element 0 as the nearest.
		CreateOwnCapturePointList ();

		GetAllCloseProximitySectors ();
		GetAllSpecialSectors ();

		// This also sets faction from the ShipSprite child. It must run before
		// AnalyzeAllCapturePoints, which compares every unit against faction.
		GetAndSetFactionUnitLists ();

		AnalyzeAllCapturePoints ();

		nextForcedAttackDraw = Time.time + periodicalForcedAttackDrawTime;

		// Warp stations are only placed in a fresh game. A loaded game restores them some other
		// way or leaves them out.
		if (LevelMaster.instance.gameWasLoaded == false && LevelData.instance != null) {
			SpawnWarpStations ();
		}
	}



	void Update ()
	{

		// The order inside a scan matters. Capture points are analysed before
		// FindAndSetAvailableUnits and the target search read them. The target search fills
		// tierXNeeded before DrawBuildStrategy uses them. Move orders run before the emergency
		// pass, which must override them.
		if (Time.time > nextScan) 
		{

			//periodically check all capturepoints and return list of capturepoint informations, which will indicate priorities
			AnalyzeAllCapturePoints ();

			FindAndSetAvailableUnits ();

			//take the optimal target capture point (distance to base, threats)
			targetCapturePointInfo = GetOptimalCapturePointToCharge ();

			AnalyzeAllFactionBases ();

			DrawBuildStrategy();

			BuildUnit ();

			StateCheckAndSetUnits();
			PlanAndExecuteCommand ();

			CheckAndDestroyStationAtCapturePoint ();

			DrawCapturePointToBuildAt ();

			// This is the only balance gate for upgrades. At the default 0.1 points per second, 50
			// points take 500 seconds to collect from zero.
			if (upgradePoints > 50f) {
				UpgradeItem ();
			}

			// Scans repeat every scanTime seconds (4 after Start). GenerateResources below still
			// runs every frame.
			nextScan = Time.time + scanTime;
		}

		if (Time.time > nextForcedAttackDraw) {
			DrawARandomSpawnedAttack ();
			nextForcedAttackDraw = Time.time + periodicalForcedAttackDrawTime;
		}

		GenerateResources ();

	}


	public virtual void PlanAndExecuteCommand(){
		
		//if there are available units which match the need to take over target capturepoint, send them to the optimal capture point
		if (unitForceStrengthEnough && targetCapturePointInfo != null) {
			MoveUnitsToCapturePoint (targetCapturePointInfo.capturePoint, availableUnits);
		}

		ReArrangeDefenderUnits ();

		AttackAFactionBaseFromNearbyCapturePoints ();

		//if a capturepoint is set to incoming threat, which is implicated close to units of the player, then those units are called back to base to protect if they are not outside of a certain perimeter
		//& if they are outside protection perimeterr, then these units are moved to the capture point to combat the units.
		EmergencyDefendBase ();

	}


	//generates resources on time
	public virtual void GenerateResources()
	{
		// Scaled by frame time, so the rates are per second. Example: at 10 cash per second one
		// 4-second scan interval adds 40 cash.
		cash += cashPerSecond * Time.deltaTime;
		defCash += defCashPerSecond * Time.deltaTime;
		upgradePoints += upgradePointsPerSecond * Time.deltaTime;
	}


	private void DrawBuildStrategy()
	{
		// A new tier is drawn only after BuildUnit has bought the last one and reset buildNext to
		// None. An unaffordable choice stays pending and cash keeps building up until it can be
		// paid.
		if (buildNext == EnemyAIController.UnitTier.None) 
		{

			//decide what type of unit to build next, with an initial randomizing factor

			int unitsNotStationCount = 0;
			for (int j = 0; j < factionShipsList.Count; j++) 
			{
				if (factionShipsList [j].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) 
				{
					unitsNotStationCount++;
				}
			}
			// Queued units count toward aiShipUnitLimit. Otherwise several scans could queue past
			// the limit before the first unit spawns.
			unitsNotStationCount += buildTurretScript.unitsToBuildList.Count;

			if (unitsNotStationCount >= aiShipUnitLimit) {
				return; //dont continue draw
			}

			// The integer range 0 to 4 gives five equally likely values. "build >= 1" is a 4 in 5
			// chance, ">= 3" a 2 in 5 chance, and ">= 2" a 3 in 5 chance.
			int build = Random.Range (0, 5);

			// Update sets targetCapturePointInfo and the leftover tierXNeeded counts just before
			// this runs. Here a leftover above 0 means more hostile units of that tier than
			// available own units of that tier.
			if (targetCapturePointInfo.ownedByFaction == GameController.Faction.Neutral && targetCapturePointInfo.otherFactionShipsNear.Count == 0) 
			{
				if (build >= 1) 
				{
					buildNext = EnemyAIController.UnitTier.Tier3;
				} 
				else 
				{
					buildNext = EnemyAIController.UnitTier.Tier4;
				}
			} 
			else if (targetCapturePointInfo.ownedByFaction != faction && targetCapturePointInfo.otherFactionShipsNear.Count == 0) 
			{
				if (build >= 1) 
				{
					buildNext = EnemyAIController.UnitTier.Tier3;
				} 
				else 
				{
					buildNext = EnemyAIController.UnitTier.Tier4;
				}
			}
			else if (targetCapturePointInfo.ownedByFaction != faction && targetCapturePointInfo.otherFactionShipsNear.Count > 0) 
			{
				// Tiers are checked from heaviest to lightest, so the heaviest unanswered threat
				// decides the mix. Example: with tier6Needed 1 the chances are Tier6 2/5, Tier5
				// 2/5, Tier4 1/5.
				if(tier6Needed > 0)
				{
					if (build >= 3) 
					{
						buildNext = EnemyAIController.UnitTier.Tier6;
					}
					else if (build >= 1) 
					{
						buildNext = EnemyAIController.UnitTier.Tier5;
					}
					else 
					{
						buildNext = EnemyAIController.UnitTier.Tier4;
					}
				}
				else if(tier5Needed > 0)
				{
					if (build >= 3) 
					{
						buildNext = EnemyAIController.UnitTier.Tier5;
					}
					else if (build >= 1) 
					{
						buildNext = EnemyAIController.UnitTier.Tier6;
					}
					else 
					{
						buildNext = EnemyAIController.UnitTier.Tier4;
					}
				}
				else if(tier4Needed > 0)
				{
					if (build >= 3) 
					{
						buildNext = EnemyAIController.UnitTier.Tier4;
					}
					else if (build >= 1) 
					{
						buildNext = EnemyAIController.UnitTier.Tier3;
					}
					else 
					{
						buildNext = EnemyAIController.UnitTier.Tier5;
					}
				}
				else if(tier3Needed > 0)
				{
					if (build >= 2) 
					{
						buildNext = EnemyAIController.UnitTier.Tier3;
					}
					else 
					{
						buildNext = EnemyAIController.UnitTier.Tier4;
					}
				}
				else if(tier2Needed > 0 || tier1Needed > 0)
				{
					if (build >= 1) 
					{
						buildNext = EnemyAIController.UnitTier.Tier3;
					}
					else 
					{
						buildNext = EnemyAIController.UnitTier.Tier4;
					}
				}
				else 
				{
					if (build >= 1) 
					{
						buildNext = EnemyAIController.UnitTier.Tier3;
					}
					else 
					{
						buildNext = EnemyAIController.UnitTier.Tier4;
					}
				}

			} 
			else 
			{
				// This is reached when the target point is held by this faction. The first three
				// branches cover every point owned by another faction or by Neutral.
				DrawRandomTier ();
			}
		}
	}


	//build stations at important strategic capture points
	private void DrawCapturePointToBuildAt()
	{
		allThisFactionCapturePointsAtRisk.Clear();
		ownedCapturePointsNearEnemyBase.Clear();
		ownedCapturePointsNearEnemyCapturePoint.Clear();
		for(int i = 0; i < capturePointInfoObjects.Count; i++)
		{
			if(capturePointInfoObjects[i].ownedByFaction == faction)
			{
				if(capturePointInfoObjects[i].capturePointStatus == global::CapturePointInfo.CapturePointStatus.NotAtRisk) {
					continue;
				}

				//check formulated list: ClosetoFactionBases
				//UNIQUE CASE: if they are close to the active base, thats okay, it means they are close to the base which isn't a threat
				for(int j = 0; j < capturePointInfoObjects[i].closeToFactionBases.Count; j++)
				{
					if(capturePointInfoObjects[i].closeToFactionBases[j].GetComponent<ShipAI>().faction != faction)
					{
						// A point is added once per hostile base near it. A point close to two
						// enemy bases is therefore twice as likely in the random draw.
						ownedCapturePointsNearEnemyBase.Add(capturePointInfoObjects[i].capturePoint);
					}
				}

				//check nearby capture points owned by another faction
				for(int k = 0; k < capturePointInfoObjects[i].otherCapturePointsNearby.Count; k++)
				{
					for(int l = 0; l < capturePointInfoObjects.Count; l++)
					{
						if(capturePointInfoObjects[i].otherCapturePointsNearby[k] == capturePointInfoObjects[l].capturePoint)
						{
							if(capturePointInfoObjects[l].ownedByFaction != faction && capturePointInfoObjects[l].ownedByFaction != GameController.Faction.Neutral)
							{
								// Likewise added once per hostile neighbour. Neutral neighbours
								// are ignored.
								ownedCapturePointsNearEnemyCapturePoint.Add(capturePointInfoObjects[i].capturePoint);
							}
						}
					}
				}
			}
		}

		// Points near enemy bases take priority, and the enemy-neighbour list is used only when
		// the first list is empty.
		if(ownedCapturePointsNearEnemyBase.Count > 0)
		{
			BuildStationAtCapturePoint(DrawRandomCapturePoint(ownedCapturePointsNearEnemyBase));
		}
		else if(ownedCapturePointsNearEnemyCapturePoint.Count > 0)
		{
			BuildStationAtCapturePoint(DrawRandomCapturePoint(ownedCapturePointsNearEnemyCapturePoint));
		}


		//NOTE: The reason defCash pool must reach the limit is to ensure construction of this expensive outer defense grid, 
		if(defCash > def1Cost) 
		{
			// This second pass needs defCash above def1Cost, while the purchase check needs at
			// least def1Cost. Two stations in one scan therefore need at least twice def1Cost, for
			// example 2400 with the defaults. "At risk" here means AtRisk or IncomingThreat.
			for(int i = 0; i < capturePointInfoObjects.Count; i++)
			{
				if(capturePointInfoObjects[i].ownedByFaction == faction)
				{
					if(capturePointInfoObjects[i].capturePointStatus == global::CapturePointInfo.CapturePointStatus.NotAtRisk) {
						continue;
					}

					allThisFactionCapturePointsAtRisk.Add(capturePointInfoObjects[i].capturePoint);
				}
			}

			//build at the capturepoint drawn only if the list allThisFactionCapturePointsAtRisk is greater than 0
			if(allThisFactionCapturePointsAtRisk.Count > 0) 
			{
				BuildStationAtCapturePoint(DrawRandomCapturePoint(allThisFactionCapturePointsAtRisk));
			}
		}
	}



	private GameObject DrawRandomCapturePoint(List<GameObject> listToDrawFrom)
	{
		int drawRandomCPToBuildAt = Random.Range (0, listToDrawFrom.Count);
		return listToDrawFrom [drawRandomCPToBuildAt];
	}



	/// <summary>
	/// Only stations already in factionShipsList count toward aiStationUnitLimit. Queued stations
	/// do not.
	/// </summary>
	private void BuildStationAtCapturePoint(GameObject capturePoint)
	{
		int unitsCount = 0;

		//first count the total units of that faction
		for (int j = 0; j < factionShipsList.Count; j++) {
			if (factionShipsList [j].GetComponent<ShipAI> ().unitType == ShipAI.UnitType.Station) {
				unitsCount++;
			}
		}

		//this within limit, try construct a Station for the least number of times
		if (unitsCount >= aiStationUnitLimit) {
			return;
		}



		//construct a Station here -> take the capturepoint and find an empty build position at this capturepoint

		if (defCash >= def1Cost) 
		{
			GameObject unit = DrawUnitFromTierPool (EnemyAIController.UnitTier.Def1);

			GameObject emptyBuildPositionOnCapturePoint = null;

			BuildTurretScript buildTurretOfCapturePoint = capturePoint.transform.Find ("BuildTurret").GetComponent<BuildTurretScript> ();

			// The loop keeps overwriting the match, so the last empty build position is used.
			for(int i = 0; i < capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.childCount; i++) 
			{
				if (capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.GetChild(i).childCount == 0) {
					emptyBuildPositionOnCapturePoint = capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.GetChild(i).gameObject;
				}
			}

			// defCash is only charged when the unit is actually queued. A busy build turret or a
			// full point costs nothing and is retried on a later scan.
			if (emptyBuildPositionOnCapturePoint != null && buildTurretOfCapturePoint.buildPhase == BuildTurretScript.BuildPhase.Idle) 
			{
				buildTurretOfCapturePoint.AddUnitToBuildAtCapturePoint (unit, emptyBuildPositionOnCapturePoint);
				defCash -= def1Cost;
			}
		}
	}


	//when the station limit is reached, this destroys one station at each capturepoint where 3 or more buildpositions are filled with stations of this faction
	private void CheckAndDestroyStationAtCapturePoint()
	{
		// Runs only when the station limit is reached. It frees slots at quiet points, NotAtRisk
		// with three or more own stations, so new stations can go up elsewhere.
		int unitsCount = 0;

		//first count the total units of that faction
		for (int j = 0; j < factionShipsList.Count; j++) 
		{
			if (factionShipsList [j].GetComponent<ShipAI> ().unitType == ShipAI.UnitType.Station) 
			{
				unitsCount++;
			}
		}

		//only continue when the station limit is reached
		if (unitsCount < aiStationUnitLimit) {
			return;
		}




		List<global::CapturePointInfo> CapturePointInfosWithStations = new List<global::CapturePointInfo>();
		for(int i = 0; i < capturePointInfoObjects.Count; i++)
		{
			//find capture points with 3 or more stations located there
			if(capturePointInfoObjects[i].capturePointStatus == global::CapturePointInfo.CapturePointStatus.NotAtRisk) 
			{
				int stationCountAtCapturePoint = 0;
				for (int j = 0; j < capturePointInfoObjects[i].capturePoint.GetComponent<CapturePointScript> ().buildPositions.transform.childCount; j++) 
				{
					if (capturePointInfoObjects[i].capturePoint.GetComponent<CapturePointScript> ().buildPositions.transform.GetChild(j).childCount > 0) 
					{

						if(capturePointInfoObjects[i].capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.GetChild(j).transform.GetChild(0).GetComponent<ShipAI>().faction != faction) {
							continue;
						}

						stationCountAtCapturePoint++;
					}
				}

				// Only the first child of each build position is inspected, and only stations of
				// this faction count toward the three.
				if (stationCountAtCapturePoint >= 3) {
					CapturePointInfosWithStations.Add (capturePointInfoObjects [i]);
				}

			}
		}


		//at those capturepoints the first faction station that is not under construction is destroyed
		//the goal is to then build a new build up of stations at the faction cps
		for(int i = 0; i < CapturePointInfosWithStations.Count; i++)
		{
			for (int j = 0; j < CapturePointInfosWithStations[i].capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.childCount; j++) 
			{
				if (CapturePointInfosWithStations[i].capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.GetChild(j).childCount > 0) 
				{

					if(CapturePointInfosWithStations[i].capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.GetChild(j).transform.GetChild(0).GetComponent<ShipAI>().faction != faction) {
						continue;
					}

					//check if the station ship unit is not under construction ... 
					if(CapturePointInfosWithStations[i].capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.GetChild (j).transform.GetChild(0).Find("ShipSprite").GetComponent<ShipUnit>().underConstructionOrTeleporting == false)
					{
						CapturePointInfosWithStations[i].capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.GetChild (j).transform.GetChild(0).Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShip();
						// The break ends the search for this point only, so at most one station
						// per qualifying point is destroyed per scan. Stations still under
						// construction or teleporting are skipped.
						break;
					}

				}
			}
		}

	}

	private void BuildUnit()
	{
		// Def1 bought through this path is paid from cash. Stations placed at capture points are
		// paid from defCash in BuildStationAtCapturePoint.
		if (buildNext == EnemyAIController.UnitTier.Def1 && cash >= def1Cost) {
			ConstructUnit (def1Cost);
			buildNext = EnemyAIController.UnitTier.None;
		}

		else if (buildNext == EnemyAIController.UnitTier.Tier1 && cash >= tier1Cost) {
			ConstructUnit (tier1Cost);
			buildNext = EnemyAIController.UnitTier.None;
		} else if (buildNext == EnemyAIController.UnitTier.Tier2 && cash >= tier2Cost) {
			ConstructUnit (tier2Cost);
			buildNext = EnemyAIController.UnitTier.None;
		} else if (buildNext == EnemyAIController.UnitTier.Tier3 && cash >= tier3Cost) {
			ConstructUnit (tier3Cost);
			buildNext = EnemyAIController.UnitTier.None;
		} else if (buildNext == EnemyAIController.UnitTier.Tier4 && cash >= tier4Cost) {
			ConstructUnit (tier4Cost);
			buildNext = EnemyAIController.UnitTier.None;
		} else if (buildNext == EnemyAIController.UnitTier.Tier5 && cash >= tier5Cost) {
			ConstructUnit (tier5Cost);
			buildNext = EnemyAIController.UnitTier.None;
		} else if (buildNext == EnemyAIController.UnitTier.Tier6 && cash >= tier6Cost) {
			ConstructUnit (tier6Cost);
			buildNext = EnemyAIController.UnitTier.None;
		} 

	}


	private void ConstructUnit (float cost){

		// Tier and cost are written onto the object before it is queued, so the build turret
		// receives it tagged.
		GameObject unit = DrawUnitFromTierPool (buildNext);

		//extra line: sets the selected unit tier always here when it builds the ship unit.
		unit.transform.Find ("ShipSprite").GetComponent<ShipUnit> ().unitTier = buildNext;
		// The cast truncates, so a cost of 1500.7 is stored as 1500.
		unit.transform.Find ("ShipSprite").GetComponent<ShipUnit> ().cost = (int)cost;

		buildTurretScript.AddUnitToBuild (unit);

		cash -= cost;
	}





	//method adds the force strength of every unit in availableUnits and returns true only if it is higher 
	//than the unitForceStrengthNeeded of the capture point, the tierXNeeded values are counted down on the way
	private bool CheckIfAvailableUnitsMatchesNeeded(CapturePointInfo capturePointInfoObject)
	{
	
		// Units whose tier is Def1 or None add nothing here. A tierXNeeded value goes negative
		// once own units of that tier outnumber the threats. DrawBuildStrategy reads these
		// leftovers to pick the next tier.
		for(int i = 0; i < availableUnits.Count; i++)	
		{
			if(availableUnits [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().unitTier == UnitTier.Tier1)
			{ 
				unitForceStrength += tier1UnitForceStrengthPoints;
				tier1Needed--;
			}
			else if(availableUnits [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().unitTier == UnitTier.Tier2)
			{ 
				unitForceStrength += tier2UnitForceStrengthPoints;
				tier2Needed--;
			}
			else if(availableUnits [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().unitTier == UnitTier.Tier3)
			{ 
				unitForceStrength += tier3UnitForceStrengthPoints;
				tier3Needed--;
			}
			else if(availableUnits [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().unitTier == UnitTier.Tier4)
			{ 
				unitForceStrength += tier4UnitForceStrengthPoints;
				tier4Needed--;
			}
			else if(availableUnits [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().unitTier == UnitTier.Tier5)
			{ 
				unitForceStrength += tier5UnitForceStrengthPoints;
				tier5Needed--;
			}
			else if(availableUnits [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().unitTier == UnitTier.Tier6)
			{ 
				unitForceStrength += tier6UnitForceStrengthPoints;
				tier6Needed--;
			}
		}


		// The test is strict, and only unitForceStrengthNeeded is compared. The targeted share
		// held in unitForceStrengthNeededTotal is not part of it. Example: two Tier3 and one Tier4
		// give 3+3+5 = 11. That is not enough for a need of 11 but is enough for 10.
		if (unitForceStrength > capturePointInfoObject.unitForceStrengthNeeded) {

			//whenever unitForceStrength is higher than needed, the AI controller can send them
			return true;
		}

		return false;
	}





	//returns a factor depending on the difficulty setting and the current sector
	private float DumbDownAIAccordingToDifficulty()
	{
		float setFactorDependingOnDifficulty = 0f;
		if (LevelData.instance != null) {
			if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy) {
				setFactorDependingOnDifficulty = 0.3f;
			}
			else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal) {
				setFactorDependingOnDifficulty = 0.2f;
			}
			else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard) {
				setFactorDependingOnDifficulty = 0.1f;
			}
			else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend) {
				setFactorDependingOnDifficulty = 0f;
			}

			if (LevelData.instance.gameCategory != LevelData.GameCategory.Skirmish) {
				if (LevelData.instance.currentSectorSiblingID == 0) {
					setFactorDependingOnDifficulty += 0.2f;
				}
				else if (LevelData.instance.currentSectorSiblingID == 1) {
					setFactorDependingOnDifficulty += 0.15f;
				}
				else if (LevelData.instance.currentSectorSiblingID == 2) {
					setFactorDependingOnDifficulty += 0.1f;
				}
				else if (LevelData.instance.currentSectorSiblingID == 3) {
					setFactorDependingOnDifficulty += 0.05f;
				}
			}
		}

		return setFactorDependingOnDifficulty;
	}



	//simple moving vectortarget assignment with patrol behavior
	public void MoveUnitsToCapturePoint(GameObject targetCapturePoint, List<GameObject> unitsToAttackWith)
	{

		List<GameObject> filteredUnits = new List<GameObject> ();
		for (int i = 0; i < unitsToAttackWith.Count; i++) {
			if (unitsToAttackWith [i].GetComponent<ShipAI> ().unitType == ShipAI.UnitType.Ship) {
				filteredUnits.Add (unitsToAttackWith [i]);
			}
		}


		// All ships in the group are slowed to the slowest non-zero maxSpeed so they arrive
		// together. Units reporting 0 are left out of the minimum.
		float minSpeed = Mathf.Infinity;
		for (int i = 0; i < filteredUnits.Count; i++) {
			if (filteredUnits [i].GetComponent<Acceleration>().maxSpeed < minSpeed) {	
				// A maxSpeed of 0 would pin the whole group in place, so it is skipped.
				if (filteredUnits [i].GetComponent<Acceleration>().maxSpeed == 0f) {
					continue;
				}
				minSpeed = filteredUnits [i].GetComponent<Acceleration>().maxSpeed;
			}
		}

		for (int i = 0; i < filteredUnits.Count; i++) 
		{
			if (filteredUnits [i] != null) {
				if (InputController.instance != null) {		
					// The formation slot index i counts filtered units, while the list handed over
					// is the full unitsToAttackWith.
					filteredUnits [i].GetComponent<ShipAI> ().vectorTarget = InputController.instance.CalculateFormationMovePoints (targetCapturePoint.transform.position, i, unitsToAttackWith);
				}
				filteredUnits [i].GetComponent<ShipAI> ().shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;

				//OBS OBS: The boarder unit needa to use Boardtarget always, eh otherwise its not gonna board completely.
				if (filteredUnits [i].tag == "Boarder") {
					filteredUnits[i].GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.BoardTarget;
				}
				// StateCheckAndSetUnits only watches ExecutingMoveCommand, and it turns these
				// ships to ArrivedAtDestination within 2.5 units of their target.
				filteredUnits [i].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.ExecutingMoveCommand;
				filteredUnits [i].GetComponent<ShipAI> ().changeTarget = true;

				// maxSpeed is overwritten on the unit. FindAndSetAvailableUnits calls
				// SetOriginalAccelerationSettings when units are released.
				filteredUnits [i].GetComponent<Acceleration>().maxSpeed = minSpeed;
			}
		}
	}

	/// <summary>
	/// Same as MoveUnitsToCapturePoint, but aimed at a position instead of a capture point.
	/// </summary>
	public void MoveUnitsToPoint(Vector3 targetVector, List<GameObject> unitsToAttackWith)
	{

		List<GameObject> filteredUnits = new List<GameObject> ();
		for (int i = 0; i < unitsToAttackWith.Count; i++) {
			if (unitsToAttackWith [i].GetComponent<ShipAI> ().unitType == ShipAI.UnitType.Ship) {
				filteredUnits.Add (unitsToAttackWith [i]);
			}
		}


		float minSpeed = Mathf.Infinity;
		for (int i = 0; i < filteredUnits.Count; i++) {
			if (filteredUnits [i].GetComponent<Acceleration>().maxSpeed < minSpeed) {	
				if (filteredUnits [i].GetComponent<Acceleration>().maxSpeed == 0f) {
					continue;
				}
				minSpeed = filteredUnits [i].GetComponent<Acceleration>().maxSpeed;
			}
		}

		for (int i = 0; i < filteredUnits.Count; i++) 
		{
			if (filteredUnits [i] != null) {
				if (InputController.instance != null) {		
					filteredUnits [i].GetComponent<ShipAI> ().vectorTarget = InputController.instance.CalculateFormationMovePoints (targetVector, i, unitsToAttackWith);
				}
				filteredUnits [i].GetComponent<ShipAI> ().shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;

				//OBS OBS: The boarder unit needa to use Boardtarget always, eh otherwise its not gonna board completely.
				if (filteredUnits [i].tag == "Boarder") {
					filteredUnits[i].GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.BoardTarget;
				}
				filteredUnits [i].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.ExecutingMoveCommand;
				filteredUnits [i].GetComponent<ShipAI> ().changeTarget = true;

				filteredUnits [i].GetComponent<Acceleration>().maxSpeed = minSpeed;
			}
		}
	}


	/// <summary>
	/// Unlike the move methods, stations are not filtered out and speeds are not matched. The
	/// caller picks the resulting state.
	/// </summary>
	public void PatrolTarget(List<GameObject> listToPatrolWith, Vector3 targetVector, ShipAI.ShipState withShipState)
	{
		for (int i = 0; i < listToPatrolWith.Count; i++) 
		{
			if (listToPatrolWith [i] != null) {
				if (InputController.instance != null) {
					listToPatrolWith [i].GetComponent<ShipAI> ().vectorTarget = InputController.instance.CalculateFormationMovePoints (targetVector, i, listToPatrolWith);
				}
				listToPatrolWith [i].GetComponent<ShipAI> ().shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;
				listToPatrolWith [i].GetComponent<ShipAI> ().shipState = withShipState;
				listToPatrolWith [i].GetComponent<ShipAI> ().changeTarget = true;
			}
		}
	}



	//check if there are capturepoint close to this AI faction that are in Incoming Threat, then remotely fetch units from these capturepoints or
	//original base based on a calculation of tier1 units as referee base scale
	public void EmergencyDefendBase()
	{
		//get the cp from capturePointInfoObjects by id from the list closeProximitySectors

		bool foundIncomingThreat = false;
		// Only close sectors this faction owns and that are under IncomingThreat trigger the
		// emergency. Each one re-splits the fleet through SetUnitsToCallBackForEmergency.
		for(int i = 0; i < capturePointInfoObjects.Count; i++)
		{
			for(int j = 0; j < closeProximitySectors.Count; j++)
			{
				if (capturePointInfoObjects [i].capturePoint == closeProximitySectors [j] &&
					capturePointInfoObjects [i].capturePointStatus == CapturePointInfo.CapturePointStatus.IncomingThreat &&
					capturePointInfoObjects [i].ownedByFaction == faction) 
				{

					// Must come after the two move calls. Those calls set ExecutingMoveCommand,
					// and the loops below replace it with EmergencyProtect. Stations are skipped
					// because the move calls never touched them.
					foundIncomingThreat = true;
					//get all units that matches this faction and give them move command: defend base or defend this capturePointInfoObjects [i].capturePoint, based on if they are already close to capture point or not, if not close, move to base defend
					SetUnitsToCallBackForEmergency (capturePointInfoObjects [i]);

					//call back units which are far away, to protect the base
					MoveUnitsToCapturePoint (this.gameObject, unitsToCallBack);

					//set the other close units to incoming threat to help fight off the invading enemy units
					MoveUnitsToCapturePoint (capturePointInfoObjects [i].capturePoint, unitsToAttackThreat);


					for (int k = 0; k < unitsToCallBack.Count; k++) 
					{
						if (unitsToCallBack [k].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
							unitsToCallBack [k].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.EmergencyProtect;
						}
					}

					for (int k = 0; k < unitsToAttackThreat.Count; k++) 
					{
						if (unitsToAttackThreat [k].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
							unitsToAttackThreat [k].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.EmergencyProtect;
						}
					}
				}
			}
		}

		// EmergencyProtect never turns into ArrivedAtDestination on its own. This reset, and the
		// near-base reset in SetUnitsToCallBackForEmergency, are what free those ships again.
		if (!foundIncomingThreat) {
			for (int i = 0; i < factionShipsList.Count; i++) {
				if (factionShipsList [i].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.EmergencyProtect) {
					factionShipsList [i].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.Available;
				}
			}
		}
	}


	//evaluates which units should call back to base, and which should be sent to the threat capturepoint
	private void SetUnitsToCallBackForEmergency(CapturePointInfo capturePointInfo)
	{
		// Both lists are cleared on each call. With several threatened sectors, only the split for
		// the current one is used by the move calls that follow.
		unitsToCallBack.Clear ();
		unitsToAttackThreat.Clear ();

		for (int i = 0; i < factionShipsList.Count; i++) {
			if (factionShipsList [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().underConstructionOrTeleporting == true) {
				continue;
			}

			float distanceToBase = Vector3.Distance (factionShipsList [i].transform.position, this.transform.position); 

			// The base-to-nearest-close-sector distance is the same for every unit. Example:
			// nearest sector 6 away. A unit 10 from base and 12 from the threat is recalled. A
			// unit 5 from the threat attacks it. An EmergencyProtect unit 3 from base, and over 7
			// from the threat, is reset to Available.
			float minCpToBaseDistance = Mathf.Infinity;
			float distanceToCapturePoint = Vector3.Distance (factionShipsList [i].transform.position, capturePointInfo.capturePoint.transform.position);
			for (int j = 0; j < closeProximitySectors.Count; j++) {
				float compareDistanceOfCPToDistanceFromBase = Vector3.Distance (this.transform.position, closeProximitySectors [j].transform.position);
				if (compareDistanceOfCPToDistanceFromBase < minCpToBaseDistance) {
					minCpToBaseDistance = compareDistanceOfCPToDistanceFromBase;
				}
			}

			//CONDITION 1: recall units that are farther from base than the closest cp and not close to the threat cp
			//CONDITION 2: units close to the threat cp are sent to attack it
			//CONDITION 3: units back close to base are reset from emergency protect
			if (distanceToBase > minCpToBaseDistance && distanceToCapturePoint > 7f) {
				unitsToCallBack.Add (factionShipsList [i]);
			} else if (distanceToCapturePoint <= 7f) {
				unitsToAttackThreat.Add (factionShipsList [i]);
			} else if (distanceToBase < 4f && factionShipsList [i].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.EmergencyProtect) {
				factionShipsList [i].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.Available; //reset back to state
			}

		}
	}





	public virtual void DrawARandomSpawnedAttack()
	{
		//start value NONE
		int attackForceTierOfRandomAttack = 1;


		int totalAmountCapturePointsControlled = 0;
		for (int i = 0; i < capturePointInfoObjects.Count; i++)
		{
			if (capturePointInfoObjects [i].ownedByFaction == GameController.Faction.Player) {
				totalAmountCapturePointsControlled += 1;
			}
		}

		// Share of points held by the player. With no capture point infos this is 0/0 = NaN, so
		// both rate tests below fail and tiers 4 and 5 cannot be drawn.
		float capturePointsRate = (float)totalAmountCapturePointsControlled / (float)capturePointInfoObjects.Count;


		// The integer range gives 0 to 99. Each point of difficultyModifier widens every tier band
		// by one value out of 100.
		int drawDecider = Random.Range (0, 100);

		// Legend adds one per player point. The other levels add the point count divided by 1.2
		// and truncated, so 6 points give 5.
		int difficultyModifier = 0;

		if (LevelData.instance != null) {
			if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend) {
				difficultyModifier = totalAmountCapturePointsControlled;
			}
			else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard) {
				difficultyModifier = (int)(totalAmountCapturePointsControlled / 1.2f); 
			}
			else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal) {
				difficultyModifier = (int)(totalAmountCapturePointsControlled / 1.2f); 
			}
			else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy) {
				difficultyModifier = (int)(totalAmountCapturePointsControlled / 1.2f);
			}
		}

		// Example on Legend with 7 of 10 points held (rate 0.7, modifier 7): draws 92 to 99 give
		// tier 5, 89 to 91 tier 4, 86 to 88 tier 3, 44 to 85 tier 2, and the rest tier 1.
		if (drawDecider > 98 - difficultyModifier && capturePointsRate > 0.6f) { 
			attackForceTierOfRandomAttack = 5;
		} else if (drawDecider > 95 - difficultyModifier && capturePointsRate > 0.4f) {
			attackForceTierOfRandomAttack = 4;
		} else if (drawDecider > 92 - difficultyModifier) { 
			attackForceTierOfRandomAttack = 3;
		} else if (drawDecider > 50 - difficultyModifier) { 
			attackForceTierOfRandomAttack = 2;
		} else {
			attackForceTierOfRandomAttack = 1;
		}

		//on the easiest difficulty the random attack never reaches the highest tier
		if (LevelData.instance != null && attackForceTierOfRandomAttack == 5 && LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy){
			attackForceTierOfRandomAttack = 4;
		}  


		int totalAmountUnitsPresent = 0;
		List<GameObject> teleHubList = new List<GameObject> ();

		for (int i = 0; i < factionShipsList.Count; i++) {
			if (factionShipsList [i].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
				totalAmountUnitsPresent++;
			}

			if (factionShipsList [i].tag == "TeleportHub") {
				teleHubList.Add (factionShipsList [i]);
			}
		}


		int drawRandomHubToSpawnAt = Random.Range (0, teleHubList.Count);

		//forced unit spawns are limited to being only max 2 over the ai maximum aiShipUnitLimit!!
		if (totalAmountUnitsPresent < this.aiShipUnitLimit + 2 && teleHubList.Count > 0)
		{
			// Spawning is allowed up to two units over aiShipUnitLimit, and only when this faction
			// owns at least one unit tagged TeleportHub. The hub is chosen at random.
			RandomEvents.instance.DrawEnemyForcedAttack(this.periodicalForcedAttackChance, attackForceTierOfRandomAttack, this.faction, teleHubList [drawRandomHubToSpawnAt]);
		}
	}



	/// <summary>
	/// Each unit enters availableUnits at most once. The capture-point pass only touches
	/// ArrivedAtDestination units and switches them away from that state as it handles them.
	/// </summary>
	public virtual void FindAndSetAvailableUnits()
	{
		//first of all: reset list of available units and add units, which haven't been set yet
		availableUnits.Clear ();
		List<GameObject> availableUnitsThirdChoice = new List<GameObject> ();
		for (int i = 0; i < factionShipsList.Count; i++) {

			if (factionShipsList [i].GetComponent<ShipAI> ().unitType == ShipAI.UnitType.Station) {
				continue;
			}

			if (factionShipsList [i].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.Available) 
			{
				availableUnits.Add (factionShipsList [i]);
			}

			// Arrived units are held back here. The passes below decide whether they become
			// available now, hold position, or are freed for the next scan.
			if (factionShipsList [i].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.ArrivedAtDestination) {
				availableUnitsThirdChoice.Add (factionShipsList [i]);
			}
		}


		//loop CapturePoints for fleet units that already have arrived at their attackposition, and adding them to available units list (!)
		//at an own capturepoint at risk -> 1 in 4 chance it holds position, to reset unitforcestrength for next wave
		//-> else reset to available automatically
		for (int i = 0; i < capturePointInfoObjects.Count; i++) 
		{
			// Arrivals at points with no hostile ships and no risk are freed and usable in this
			// same scan.
			if (capturePointInfoObjects [i].otherFactionShipsNear.Count == 0 && capturePointInfoObjects [i].capturePointStatus == CapturePointInfo.CapturePointStatus.NotAtRisk) {
				for (int j = 0; j < capturePointInfoObjects [i].ownFactionShipsNear.Count; j++) {
					if (capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.ArrivedAtDestination) {
						capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.Available;
						capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().SetOriginalAccelerationSettings ();

						if (capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
							availableUnits.Add (capturePointInfoObjects [i].ownFactionShipsNear [j]);
						}
						if (availableUnitsThirdChoice.Contains (capturePointInfoObjects [i].ownFactionShipsNear [j])) {
							availableUnitsThirdChoice.Remove (capturePointInfoObjects [i].ownFactionShipsNear [j]);
						}
					}	
				}
			} else if (capturePointInfoObjects [i].otherFactionShipsNear.Count == 0 && capturePointInfoObjects [i].capturePointStatus == CapturePointInfo.CapturePointStatus.AtRisk && capturePointInfoObjects [i].ownedByFaction == faction) {
				for (int j = 0; j < capturePointInfoObjects [i].ownFactionShipsNear.Count; j++) {
					if (capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.ArrivedAtDestination) {

						//accounting for the fact that a fleet might be send onwards by a player or bypass the neutral capturepoints
						int try10 = Random.Range (0, 4);

						// Values 0 to 3, so 1 in 4 arrivals at an own AtRisk point hold it as
						// DefendingLocation. ReArrangeDefenderUnits can still pull those away. The
						// rest become Available but are only picked up next scan.
						if (try10 > 2) {
							capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.DefendingLocation; //forces the reset of unitForceStrength easier since its set not availableUnit
							capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().SetOriginalAccelerationSettings (); 
						} else {
							capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.Available;
							capturePointInfoObjects [i].ownFactionShipsNear [j].GetComponent<ShipAI> ().SetOriginalAccelerationSettings ();
						}

						if (availableUnitsThirdChoice.Contains (capturePointInfoObjects [i].ownFactionShipsNear [j])) {
							availableUnitsThirdChoice.Remove (capturePointInfoObjects [i].ownFactionShipsNear [j]);
						}
					}	
				}
			}
		}


		// Arrivals elsewhere are freed but not added, so they join availableUnits on the next
		// scan.
		if (availableUnitsThirdChoice.Count > 0) {
			for (int i = 0; i < availableUnitsThirdChoice.Count; i++) {
				availableUnitsThirdChoice [i].GetComponent<ShipAI> ().shipState = ShipAI.ShipState.Available;
				availableUnitsThirdChoice [i].GetComponent<ShipAI> ().SetOriginalAccelerationSettings ();
			}
		}

	}





	//for every unit of the faction, checks if they are moving at the moment, and if they get close to their target (either vectortarget or targetship) -> set them to arrived at destination.
	public void StateCheckAndSetUnits()
	{

		for(int i = 0; i < factionShipsList.Count; i++)
		{
			ShipAI shipController = factionShipsList[i].GetComponent<ShipAI>();
			if (shipController.shipState == ShipAI.ShipState.ExecutingMoveCommand) 
			{
				
				// A unit with a targetShip is measured against that ship, even when it also has a
				// vectorTarget.
				if (factionShipsList [i].GetComponent<ShipAI> ().targetShip != null) {
					float distanceToTarget = Vector3.Distance (factionShipsList [i].transform.position, factionShipsList [i].GetComponent<ShipAI>().targetShip.transform.position); 
					if (distanceToTarget < 2.5f) {
						shipController.shipState = ShipAI.ShipState.ArrivedAtDestination;
					}

				} else if (factionShipsList [i].GetComponent<ShipAI> ().shipAttackBehavior == ShipAI.ShipAttackBehavior.PatrolVectorTarget) {
					float distanceToTarget = Vector3.Distance (factionShipsList [i].transform.position, factionShipsList [i].GetComponent<ShipAI>().vectorTarget); 
					if (distanceToTarget < 2.5f) {
						shipController.shipState = ShipAI.ShipState.ArrivedAtDestination;
					}
				}

			}
		}
	}





	//all info about the capture point is gathered as: distance to base, threat points, no of tier 1 threats, no of t2, no of t3
	//goal: numbers of capturepoint threats (composition by units possible also), numbers of faction units close to capture point, distance to faction base, distance to closest enemy? etc.
	//values: distancetobase, tierunitscloseornequalnearby, hastigtherthreatnearby, ownedbyfaction, x is being captured by faction
	public void AnalyzeAllCapturePoints()
	{
		// The list is rebuilt from scratch each scan in capturePointsSorted order.
		// CapturePointConditionCheck depends on that for its neighbour links.
		capturePointInfoObjects.Clear ();

		for (int i = 0; i < capturePointsSorted.Count; i++) 
		{
			CapturePointConditionCheck (capturePointsSorted [i]);
		}
	}



	public void AttackAFactionBaseFromNearbyCapturePoints()
	{

		for (int i = 0; i < factionBaseInfoObjects.Count; i++) {
			int incomingThreatForce = 0;
			List<GameObject> unitsToAttackWith = new List<GameObject>();
			
			// Allied bases and this faction's own base are never attacked.
			if (factionBaseInfoObjects [i].ownedByFaction != faction) {
				if(GameController.instance.AlliancesCheck(faction, factionBaseInfoObjects [i].ownedByFaction)) {
					continue;
				}

				for (int j = 0; j < factionBaseInfoObjects [i].nearbyCapturePoints.Count; j++) {
					for (int k = 0; k < capturePointInfoObjects.Count; k++) {
						if (factionBaseInfoObjects [i].nearbyCapturePoints [j] == capturePointInfoObjects [k].capturePoint) {
							incomingThreatForce += capturePointInfoObjects [k].unitForceStrengthPresent;
							//move units to that faction base if enough units
							for (int l = 0; l < capturePointInfoObjects [k].ownFactionShipsNear.Count; l++) {
								ShipAI shipAI = capturePointInfoObjects [k].ownFactionShipsNear [l].GetComponent<ShipAI>();
								// Idle ships and stations stay put. Any other state, including
								// DefendingLocation and EmergencyProtect, can be pulled into the
								// attack.
								if (shipAI.unitType != ShipAI.UnitType.Station && shipAI.shipState != ShipAI.ShipState.Idle) {
									unitsToAttackWith.Add (capturePointInfoObjects [k].ownFactionShipsNear [l]);
								}
							}
						}
					}
				}

				// Strictly more own strength around the base's close sectors than the owner's
				// strength within 8 units of it. Example: defenders of 20 need at least 21
				// present.
				if (incomingThreatForce > factionBaseInfoObjects [i].unitForceStrengthNeeded && factionBaseInfoObjects [i].factionBase != null) {
					MoveUnitsToCapturePoint (factionBaseInfoObjects [i].factionBase, unitsToAttackWith);
				}
			}
		}
	}

	//looks at all capturepoint infoobjects and pinpoints the optimal capturepoint to target
	private CapturePointInfo GetOptimalCapturePointToCharge()
	{
		//reset unitForceStrength first, to make sure it gets reevaluated as needed
		unitForceStrength = 0;
		// CheckIfAvailableUnitsMatchesNeeded adds to unitForceStrength and counts the tierXNeeded
		// fields down. Without these resets the sum would keep growing on every scan. Each search
		// branch below returns after one SetUnitForceStrengthEnoughOrNotForCapturePoint call, so
		// the counters are filled for exactly one point per scan.
		tier1Needed = 0;
		tier2Needed = 0;
		tier3Needed = 0;
		tier4Needed = 0;
		tier5Needed = 0;
		tier6Needed = 0;

		// The list is sorted in place by distance to this base, nearest first. Each loop below
		// therefore returns the nearest point that fits its rule, and the first loop prefers close
		// sectors that are lost or under IncomingThreat.
		capturePointInfoObjects = SortObjectsByDistance (capturePointInfoObjects);

		for (int i = 0; i < capturePointInfoObjects.Count; i++)
		{
			for(int j = 0; j < closeProximitySectors.Count; j++)
			{
				if ((capturePointInfoObjects [i].capturePoint == closeProximitySectors [j]))
				{
					if (capturePointInfoObjects[i].ownedByFaction != faction || capturePointInfoObjects [i].capturePointStatus == CapturePointInfo.CapturePointStatus.IncomingThreat) 
					{
						SetUnitForceStrengthEnoughOrNotForCapturePoint (capturePointInfoObjects [i]);
						return capturePointInfoObjects [i];
					}
				}
			}
		}

		//if not specific optimale capture point, return another enemy capture point
		for (int i = 0; i < capturePointInfoObjects.Count; i++) 
		{
			// Second choice: the nearest non-allied point not owned by this faction that isn't
			// already targeted by own Tier3 or heavier units.
			if (capturePointInfoObjects [i].ownedByFaction != faction && capturePointInfoObjects [i].targetedByOurFaction == false) 
			{
				if(GameController.instance.AlliancesCheck(faction, capturePointInfoObjects [i].ownedByFaction)) {
					continue;
				}
				
				SetUnitForceStrengthEnoughOrNotForCapturePoint (capturePointInfoObjects [i]);
				return capturePointInfoObjects [i];
			}
		}


		//if not specific optimale capture point, return another enemy capture point close to enemy faction base
		for (int i = 0; i < capturePointInfoObjects.Count; i++) 
		{

			// Third choice: the nearest point near a hostile, non-allied base, regardless of who
			// owns the point.
			if (capturePointInfoObjects [i].closeToFactionBases.Count > 0) {
				for (int j = 0; j < capturePointInfoObjects [i].closeToFactionBases.Count; j++) {
					if(capturePointInfoObjects [i].closeToFactionBases [j].GetComponent<ShipAI>().faction != faction) {
						if(GameController.instance.AlliancesCheck(faction, capturePointInfoObjects [i].closeToFactionBases [j].GetComponent<ShipAI>().faction)) {
							continue;
						}

						SetUnitForceStrengthEnoughOrNotForCapturePoint (capturePointInfoObjects [i]);
						return capturePointInfoObjects [i];
					}
				}
			}
		}


		//IN CASE A STRONG ENEMY HOLDS THE FORT: if none of above options are available, then check to see if there's a faction base in the scene thats not the faction base of this enemy AI
		for(int i = 0; i < factionBaseInfoObjects.Count; i++)
		{
			// Last choice: a close sector of any hostile base. The first match found in
			// factionBaseInfoObjects order wins, not the nearest.
			for (int j = 0; j < factionBaseInfoObjects[i].nearbyCapturePoints.Count; j++) 
			{
				if (factionBaseInfoObjects [i].ownedByFaction != faction) {
					if(GameController.instance.AlliancesCheck(faction, factionBaseInfoObjects [i].ownedByFaction)) {
						continue;
					}

					for (int k = 0; k < capturePointInfoObjects.Count; k++) {
						if (capturePointInfoObjects [k].capturePoint == factionBaseInfoObjects [i].nearbyCapturePoints [j]) {
							SetUnitForceStrengthEnoughOrNotForCapturePoint (capturePointInfoObjects [k]);
							return capturePointInfoObjects[k];
						}
					}
				}
			}
		}

		print ("No faction base close to a capture point found.");

		// After the distance sort this is the point farthest from the base.
		// unitForceStrengthEnough keeps the value from the previous scan because no strength check
		// runs on this path.
		return capturePointInfoObjects [capturePointInfoObjects.Count - 1]; //the fallback is nonsense, but some kind of answer always will be given
	}

	private void SetUnitForceStrengthEnoughOrNotForCapturePoint(CapturePointInfo capturePointInfoObject)
	{
		tier1Needed = capturePointInfoObject.tier1Threats;
		tier2Needed = capturePointInfoObject.tier2Threats;
		tier3Needed = capturePointInfoObject.tier3Threats;
		tier4Needed = capturePointInfoObject.tier4Threats;
		tier5Needed = capturePointInfoObject.tier5Threats;
		tier6Needed = capturePointInfoObject.tier6Threats;

		unitForceStrengthEnough = CheckIfAvailableUnitsMatchesNeeded (capturePointInfoObject);

	}



	//loop all DefendingLocations and check if they can be sent to a Capture Point where there is threat or is at risk
	//reasoning: if there are two capture points close to each other, one with an Incoming Threat status the other one "At Risk", then be quick to bail of the ones at the "At Risk" capturepoint, to help the other.
	//this logic only works for a capturepoint being owned by an ai faction, and does not take into account targeting an enemy capturepoint along the way because then we have to be certain there are faction units at both capturepoint positions to make this work.
	private void ReArrangeDefenderUnits()
	{

		// Defenders only move toward a point this faction owns that is under IncomingThreat.
		// Neighbours that are themselves under IncomingThreat keep their defenders.
		for (int i = 0; i < capturePointInfoObjects.Count; i++) {
			if (capturePointInfoObjects [i].capturePointStatus == CapturePointInfo.CapturePointStatus.IncomingThreat && capturePointInfoObjects [i].ownedByFaction == faction) {

				for (int j = 0; j < capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby.Count; j++) {
					if (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].capturePointStatus == CapturePointInfo.CapturePointStatus.NotAtRisk) {
						List<GameObject> unitsToSend = new List<GameObject> ();
						for (int k = 0; k < capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear.Count; k++) {
							if (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.DefendingLocation && capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
								unitsToSend.Add (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k]);
							}
						}
						MoveUnitsToCapturePoint (capturePointInfoObjects [i].capturePoint, unitsToSend);
					} else if (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].capturePointStatus == CapturePointInfo.CapturePointStatus.AtRisk) {
						List<GameObject> unitsToSend = new List<GameObject> ();
						for (int k = 0; k < capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear.Count; k++) {
							if (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.DefendingLocation && capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
								unitsToSend.Add (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k]);
							}
						}
						MoveUnitsToCapturePoint (capturePointInfoObjects [i].capturePoint, unitsToSend);
					}
				}
			} else if (capturePointInfoObjects [i].capturePointStatus == CapturePointInfo.CapturePointStatus.AtRisk && capturePointInfoObjects [i].ownedByFaction == faction) { //same for this: the reason to include this is the fact that cps adjacent to one anothe,r and one of them under attack, then all defenders are across the one capturepoint, and no unitsinvicinity is faction controled, thus no fitting capturepoint is ever found, hence the else statement here
				// For an own AtRisk point, only defenders from NotAtRisk neighbours are moved. Two
				// AtRisk points never trade defenders back and forth.
				for (int j = 0; j < capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby.Count; j++) {
					if (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].capturePointStatus == CapturePointInfo.CapturePointStatus.NotAtRisk) {
						List<GameObject> unitsToSend = new List<GameObject> ();
						for (int k = 0; k < capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear.Count; k++) {
							if (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k].GetComponent<ShipAI> ().shipState == ShipAI.ShipState.DefendingLocation && capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k].GetComponent<ShipAI> ().unitType != ShipAI.UnitType.Station) {
								unitsToSend.Add (capturePointInfoObjects [i].otherCapturePointInfoObjectsNearby [j].ownFactionShipsNear [k]);
							}
						}
						MoveUnitsToCapturePoint (capturePointInfoObjects [i].capturePoint, unitsToSend);
					}
				}
			}
		}
	}




	public void AnalyzeAllFactionBases()
	{
		factionBaseInfoObjects.Clear ();

		FactionBaseConditionCheck ();
	}





	//same as above described, this is for faction bases. Only analyzing the most simple factor: the force strength of the base owner's units around it.
	public void FactionBaseConditionCheck()
	{

		//for all faction bases ...
		for (int i = 0; i < AIController.instance.factionBases.Count; i++) 
		{
			FactionBaseInfo factionBaseInfo = new FactionBaseInfo();
			factionBaseInfo.factionBase = AIController.instance.factionBases [i];

			factionBaseInfo.ownedByFaction = AIController.instance.factionBases [i].GetComponent<ShipAI>().faction;

			if (AIController.instance.factionBases [i].GetComponent<EnemyAIController> () != null) {
				// The base's own list is referenced, not copied, so later changes to that list
				// show up here. When both components exist, the BattlestationController list below
				// replaces it.
				factionBaseInfo.nearbyCapturePoints = AIController.instance.factionBases [i].GetComponent<EnemyAIController> ().closeProximitySectors;
			}
			if (AIController.instance.factionBases [i].transform.Find ("ShipSprite").GetComponent<BattlestationController> () != null) {
				factionBaseInfo.nearbyCapturePoints = AIController.instance.factionBases [i].transform.Find ("ShipSprite").GetComponent<BattlestationController> ().closeProximitySectors;
			}


			//look thru the list of ships of the base owner, and find all that are set within 8f vicinity
			if (factionBaseInfo.ownedByFaction == GameController.Faction.Player) {
				for (int j = 0; j < GameUnitsScanner.instance.playerShipsList.Count; j++) {
					// unitForceStrengthNeeded is the owner's strength within 8 units (2D) of its
					// base. Example: two Tier4 and one Tier6 give 5+5+10 = 20 with the default
					// points.
					if (Vector2.Distance(AIController.instance.factionBases [i].transform.position, GameUnitsScanner.instance.playerShipsList [j].transform.position) < 8f) {
						factionBaseInfo.unitForceStrengthNeeded += CalculateForceStrengthFromUnit (GameUnitsScanner.instance.playerShipsList [j]);
					}
				}
			} else if (factionBaseInfo.ownedByFaction == GameController.Faction.Schillae) {
				for (int j = 0; j < GameUnitsScanner.instance.schillaeShipsList.Count; j++) {
					if (Vector2.Distance(AIController.instance.factionBases [i].transform.position, GameUnitsScanner.instance.schillaeShipsList [j].transform.position) < 8f) {
						factionBaseInfo.unitForceStrengthNeeded += CalculateForceStrengthFromUnit (GameUnitsScanner.instance.schillaeShipsList [j]);
					}
				}
			} else if (factionBaseInfo.ownedByFaction == GameController.Faction.Trolgar) {
				for (int j = 0; j < GameUnitsScanner.instance.trolgarShipsList.Count; j++) {
					if (Vector2.Distance(AIController.instance.factionBases [i].transform.position, GameUnitsScanner.instance.trolgarShipsList [j].transform.position) < 8f) {
						factionBaseInfo.unitForceStrengthNeeded += CalculateForceStrengthFromUnit (GameUnitsScanner.instance.trolgarShipsList [j]);
					}
				}
			} else if (factionBaseInfo.ownedByFaction == GameController.Faction.Celestial) {
				for (int j = 0; j < GameUnitsScanner.instance.celestialShipsList.Count; j++) {
					if (Vector2.Distance(AIController.instance.factionBases [i].transform.position, GameUnitsScanner.instance.celestialShipsList [j].transform.position) < 8f) {
						factionBaseInfo.unitForceStrengthNeeded += CalculateForceStrengthFromUnit (GameUnitsScanner.instance.celestialShipsList [j]);
					}
				}
			} else if (factionBaseInfo.ownedByFaction == GameController.Faction.Wanderer) {
				for (int j = 0; j < GameUnitsScanner.instance.wandererShipsList.Count; j++) {
					if (Vector2.Distance(AIController.instance.factionBases [i].transform.position, GameUnitsScanner.instance.wandererShipsList [j].transform.position) < 8f) {
						factionBaseInfo.unitForceStrengthNeeded += CalculateForceStrengthFromUnit (GameUnitsScanner.instance.wandererShipsList [j]);
					}
				}
			} else if (factionBaseInfo.ownedByFaction == GameController.Faction.Unknown) {
				for (int j = 0; j < GameUnitsScanner.instance.unknownShipsList.Count; j++) {
					if (Vector2.Distance(AIController.instance.factionBases [i].transform.position, GameUnitsScanner.instance.unknownShipsList [j].transform.position) < 8f) {
						factionBaseInfo.unitForceStrengthNeeded += CalculateForceStrengthFromUnit (GameUnitsScanner.instance.unknownShipsList [j]);
					}
				}
			} else if (factionBaseInfo.ownedByFaction == GameController.Faction.Guardian) {
				for (int j = 0; j < GameUnitsScanner.instance.guardianShipsList.Count; j++) {
					if (Vector2.Distance(AIController.instance.factionBases [i].transform.position, GameUnitsScanner.instance.guardianShipsList [j].transform.position) < 8f) {
						factionBaseInfo.unitForceStrengthNeeded += CalculateForceStrengthFromUnit (GameUnitsScanner.instance.guardianShipsList [j]);
					}
				}
			}


			factionBaseInfoObjects.Add (factionBaseInfo);

		}
	}


	//returns the force strength points of a game unit by its tier
	public int CalculateForceStrengthFromUnit(GameObject shipUnitToAnalyze)
	{
		ShipUnit unit = shipUnitToAnalyze.transform.Find ("ShipSprite").GetComponent<ShipUnit> ();

		if (unit.unitTier == UnitTier.Tier1) {
			return tier1UnitForceStrengthPoints;
		} else if (unit.unitTier == UnitTier.Tier2) {
			return tier2UnitForceStrengthPoints;
		} else if (unit.unitTier == UnitTier.Tier3) {
			return tier3UnitForceStrengthPoints;
		} else if (unit.unitTier == UnitTier.Tier4) {
			return tier4UnitForceStrengthPoints;
		} else if (unit.unitTier == UnitTier.Tier5) {
			return tier5UnitForceStrengthPoints;
		} else if (unit.unitTier == UnitTier.Tier6) {
			return tier6UnitForceStrengthPoints;
		} else if (unit.unitTier == UnitTier.Def1) {
			return tierDef1UnitForceStrengthPoints;
		}

		// Units with tier None fall back to Tier3 strength.
		return tier3UnitForceStrengthPoints; //default
	}




	//analyse and perform capture point info for all capture points
	public void CapturePointConditionCheck(GameObject capturePoint)
	{
		CapturePointScript capturePointScript = capturePoint.GetComponent<CapturePointScript> ();


		CapturePointInfo capturePointInfoObject = new CapturePointInfo ();
		capturePointInfoObject.capturePoint = capturePoint;
		capturePointInfoObject.capturePointType = capturePointScript.capturePointType;
		capturePointInfoObject.ownedByFaction = capturePointScript.ownedByFaction;
		capturePointInfoObject.isBeingCapturedBy = capturePointScript.isBeingCapturedBy;
		// The 2D distance ignores z. SortObjectsByDistance for CapturePointInfo orders by this
		// value.
		capturePointInfoObject.distanceToBase = Vector2.Distance (this.transform.position, capturePoint.transform.position);
		capturePointInfoObject.distanceToClosestThreatPoint = CalculateThreatDistanceForCapturePoint (capturePoint);
		capturePointInfoObject.otherCapturePointsNearby = capturePointScript.otherCapturePointsNearby;



		//get all faction bases close to the capture point
		for (int j = 0; j < AIController.instance.factionBases.Count; j++) {
			// Uses AIController's closeProximityRange, not this controller's field of the same
			// name.
			if (Vector2.Distance (capturePoint.transform.position, AIController.instance.factionBases [j].transform.position) < AIController.instance.closeProximityRange && AIController.instance.factionBases [j] != null) {
				//reached the nearest base
				capturePointInfoObject.closeToFactionBases.Add (AIController.instance.factionBases [j]);
			}
		}

		//get nearest capture point object from nearby list and assign reference
		for (int j = 0; j < capturePointInfoObjects.Count; j++) {
			// capturePointInfoObjects holds only the points already analysed in this pass, because
			// AnalyzeAllCapturePoints clears it first. Linking both directions here makes the
			// neighbour relation symmetric once every point is processed. The Contains checks stop
			// duplicate links.
			for (int k = 0; k < capturePointScript.otherCapturePointsNearby.Count; k++) {
				if (capturePointInfoObjects [j].capturePoint == capturePointScript.otherCapturePointsNearby [k]) {

					if (!capturePointInfoObjects [j].otherCapturePointInfoObjectsNearby.Contains (capturePointInfoObject)) {
						capturePointInfoObjects [j].otherCapturePointInfoObjectsNearby.Add (capturePointInfoObject);
					} 
					if (!capturePointInfoObject.otherCapturePointInfoObjectsNearby.Contains (capturePointInfoObjects [j])) {
						capturePointInfoObject.otherCapturePointInfoObjectsNearby.Add (capturePointInfoObjects [j]);
					}
				}
			}
		}
			

		// CalculateThreatDistanceForCapturePoint returns Infinity when nothing is in range, which
		// always gives NotAtRisk. The steps below can only raise the status to IncomingThreat, so
		// the order of these blocks matters.
		if(capturePointInfoObject.distanceToClosestThreatPoint > nearestThreatDistance) {
			capturePointInfoObject.capturePointStatus = CapturePointInfo.CapturePointStatus.NotAtRisk; //just means no cap to take over close by
		} else {
			capturePointInfoObject.capturePointStatus = CapturePointInfo.CapturePointStatus.AtRisk;
		}



		if (capturePointScript.targetedBy.Count > 0) {

			for(int k = 0; k < capturePointScript.targetedBy.Count; k++) {
				// Only Tier3 and above mark a point as targeted by this faction, through the enum
				// order. A targeted point is skipped by the second search loop in
				// GetOptimalCapturePointToCharge, so light units never reserve a target.
				if (capturePointScript.targetedBy [k].faction == faction && capturePointScript.targetedBy [k].unitTier > UnitTier.Tier2) {
					capturePointInfoObject.targetedByOurFaction = true;
				}
			}

			SetCapturePointInfTargeted (capturePointScript.targetedBy, capturePointInfoObject);
		}

		for (int i = 0; i < capturePointScript.unitsInNearVicinity.Count; i++) {

			if (capturePointScript.unitsInNearVicinity [i] != null) {
				ShipUnit shipUnit = capturePointScript.unitsInNearVicinity [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ();
				ShipAI shipAI = capturePointScript.unitsInNearVicinity [i].GetComponent<ShipAI> ();

				if (shipUnit.faction != faction) {
					if(GameController.instance.AlliancesCheck(faction, shipUnit.faction)) {
						continue;
					}

					if (shipAI.unitType == ShipAI.UnitType.Station) {
						continue;
					}

					// The faction is read from the ShipSprite child, and the list stores its
					// parent, the unit root. Hostile stations never turn a point into
					// IncomingThreat. Own stations still count toward ownFactionShipsNear and
					// unitForceStrengthPresent.
					capturePointInfoObject.otherFactionShipsNear.Add (shipUnit.transform.parent.gameObject);
					capturePointInfoObject.capturePointStatus = CapturePointInfo.CapturePointStatus.IncomingThreat;
				} else {
					capturePointInfoObject.ownFactionShipsNear.Add (shipUnit.transform.parent.gameObject);
					SetCapturePointInfOwnFactionStrength (capturePointScript.unitsInNearVicinity [i], capturePointInfoObject);

					if (capturePointScript.unitsInNearVicinity [i].GetComponent<ShipAI> ().unitType == ShipAI.UnitType.Station) {
						capturePointInfoObject.nearbyTotalAmountStations++;
					}
				}
			}
		}

		// Guardian points get 5 extra strength on top of their units. This lifts them above an
		// empty point's requirement of 0.
		if (capturePointScript.ownedByFaction == GameController.Faction.Guardian) {
			capturePointInfoObject.unitForceStrengthNeeded += 5;
		}


		//Case ZERO:
		if (capturePointScript.unitsInNearVicinity.Count == 0) {
			// An empty point is treated as one Tier3 threat for the build choice, but
			// unitForceStrengthNeeded stays 0 (5 for Guardian). Any single available Tier1 to
			// Tier6 ship is then strong enough, because 1 > 0.
			capturePointInfoObject.totalAmountUnitsPresent = 1;
			capturePointInfoObject.tier3Threats = 1; //if no units are close, set default to at least one tier 3 unit
		} else if (capturePointScript.unitsInNearVicinity.Count > 0) {

			SetCapturePointInformation (capturePointScript.unitsInNearVicinity , capturePointInfoObject); 
		
		}

		//add both values, with target values first since they are calculated seperately
		capturePointInfoObject.unitForceStrengthNeededTotal = capturePointInfoObject.unitForceStrengthNeeded + capturePointInfoObject.unitForceStrengthNeededTargeted;
		 
		capturePointInfoObjects.Add(capturePointInfoObject);
	}


	public void SetCapturePointInformation(List<GameObject> unitListToAnalyze, CapturePointInfo capturePointInfo)
	{

		for(int i = 0; i < unitListToAnalyze.Count; i++)
		{
			if(unitListToAnalyze[i] != null)
			{
				ShipUnit shipUnit = unitListToAnalyze[i].transform.Find("ShipSprite").GetComponent<ShipUnit>();

				if(GameController.instance.AlliancesCheck(faction, shipUnit.faction)) {
					continue;
				}

				// Def1 is counted as a tier-4 threat for the build choice but adds Def1 force
				// points (6 by default). Own and allied units fall through every branch.
				if (shipUnit.unitTier == UnitTier.Def1 && shipUnit.faction != faction) {
					capturePointInfo.totalAmountUnitsPresent += 1;
					capturePointInfo.tier4Threats += 1;
					capturePointInfo.unitForceStrengthNeeded += tierDef1UnitForceStrengthPoints;
				}
				else if (shipUnit.unitTier == UnitTier.Tier1 && shipUnit.faction != faction) {
					capturePointInfo.totalAmountUnitsPresent += 1;
					capturePointInfo.tier1Threats += 1;
					capturePointInfo.unitForceStrengthNeeded += tier1UnitForceStrengthPoints;
				}
				else if (shipUnit.unitTier == UnitTier.Tier2 && shipUnit.faction != faction) {
					capturePointInfo.totalAmountUnitsPresent += 1;
					capturePointInfo.tier2Threats += 1;
					capturePointInfo.unitForceStrengthNeeded += tier2UnitForceStrengthPoints;
				}
				else if (shipUnit.unitTier == UnitTier.Tier3 && shipUnit.faction != faction) {
					capturePointInfo.totalAmountUnitsPresent += 1;
					capturePointInfo.tier3Threats += 1;
					capturePointInfo.unitForceStrengthNeeded += tier3UnitForceStrengthPoints;
				}
				else if (shipUnit.unitTier == UnitTier.Tier4 && shipUnit.faction != faction) {
					capturePointInfo.totalAmountUnitsPresent += 1;
					capturePointInfo.tier4Threats += 1;
					capturePointInfo.unitForceStrengthNeeded += tier4UnitForceStrengthPoints;
				}
				else if (shipUnit.unitTier == UnitTier.Tier5 && shipUnit.faction != faction) {
					capturePointInfo.totalAmountUnitsPresent += 1;
					capturePointInfo.tier5Threats += 1;
					capturePointInfo.unitForceStrengthNeeded += tier5UnitForceStrengthPoints;
				}
				else if (shipUnit.unitTier == UnitTier.Tier6 && shipUnit.faction != faction) {
					capturePointInfo.totalAmountUnitsPresent += 1;
					capturePointInfo.tier6Threats += 1;
					capturePointInfo.unitForceStrengthNeeded += tier6UnitForceStrengthPoints;
				} 



			}
		}
	}



	public void SetCapturePointInfTargeted(List<TargetedBy> targetedByList, CapturePointInfo capturePointInfo)
	{
		for(int i = 0; i < targetedByList.Count; i++)
		{
			if (targetedByList [i] != null) {

				// These weights are fixed numbers and do not follow the
				// tierXUnitForceStrengthPoints fields. Def1 counts 4 here, while
				// tierDef1UnitForceStrengthPoints is 6.
				if (targetedByList [i].unitTier == UnitTier.Def1 && targetedByList [i].faction != faction) {
					capturePointInfo.unitForceStrengthNeededTargeted += 4;
				}
				else if (targetedByList [i].unitTier == UnitTier.Tier1 && targetedByList [i].faction != faction) {
					capturePointInfo.unitForceStrengthNeededTargeted += 1;
				}
				else if (targetedByList [i].unitTier == UnitTier.Tier2 && targetedByList [i].faction != faction) {
					capturePointInfo.unitForceStrengthNeededTargeted += 2;
				}
				else if (targetedByList [i].unitTier == UnitTier.Tier3 && targetedByList [i].faction != faction) {
					capturePointInfo.unitForceStrengthNeededTargeted += 3;
				}
				else if (targetedByList [i].unitTier == UnitTier.Tier4 && targetedByList [i].faction != faction) {
					capturePointInfo.unitForceStrengthNeededTargeted += 5;
				}
				else if (targetedByList [i].unitTier == UnitTier.Tier5 && targetedByList [i].faction != faction) {
					capturePointInfo.unitForceStrengthNeededTargeted += 7;
				}
				else if (targetedByList [i].unitTier == UnitTier.Tier6 && targetedByList [i].faction != faction) {
					capturePointInfo.unitForceStrengthNeededTargeted += 10;
				} 

				// A hostile targeter raises the status only on points this faction owns. Lost or
				// neutral points that are merely targeted keep their distance-based status.
				if(capturePointInfo.ownedByFaction == faction && targetedByList[i].faction != faction) {
					capturePointInfo.capturePointStatus = CapturePointInfo.CapturePointStatus.IncomingThreat;
				}
			}
		}
	}


	public void SetCapturePointInfOwnFactionStrength(GameObject unit, CapturePointInfo capturePointInfo)
	{
		ShipUnit shipUnit = unit.transform.Find("ShipSprite").GetComponent<ShipUnit>();

		if (shipUnit != null) {
			
			// The same fixed weights as SetCapturePointInfTargeted. This sum is what
			// AttackAFactionBaseFromNearbyCapturePoints compares against a base's defenders.
			if (shipUnit.unitTier == UnitTier.Def1 && shipUnit.faction == faction) {
				capturePointInfo.unitForceStrengthPresent += 4;
			}
			else if (shipUnit.unitTier == UnitTier.Tier1 && shipUnit.faction == faction) {
				capturePointInfo.unitForceStrengthPresent += 1;
			}
			else if (shipUnit.unitTier == UnitTier.Tier2 && shipUnit.faction == faction) {
				capturePointInfo.unitForceStrengthPresent += 2;
			}
			else if (shipUnit.unitTier == UnitTier.Tier3 && shipUnit.faction == faction) {
				capturePointInfo.unitForceStrengthPresent += 3;
			}
			else if (shipUnit.unitTier == UnitTier.Tier4 && shipUnit.faction == faction) {
				capturePointInfo.unitForceStrengthPresent += 5;
			}
			else if (shipUnit.unitTier == UnitTier.Tier5 && shipUnit.faction == faction) {
				capturePointInfo.unitForceStrengthPresent += 7;
			}
			else if (shipUnit.unitTier == UnitTier.Tier6 && shipUnit.faction == faction) {
				capturePointInfo.unitForceStrengthPresent += 10;
			} 
		}
	}




	//calculate the distance from to capture point to closest source of threat - cp or base - in a vicinity of certain range - this is a first line focus of importance.
	public float CalculateThreatDistanceForCapturePoint(GameObject capturePointToCheck)
	{
		float distanceToClosestThreat = Mathf.Infinity;

		// Only objects with a 2D collider inside nearestThreatDistance are seen.
		Collider2D[] returnedAllObjectsOverlaps = Physics2D.OverlapCircleAll (capturePointToCheck.transform.position, nearestThreatDistance);
		for (int i = 0; i < returnedAllObjectsOverlaps.Length; i++) {

			// Any differently owned capture point counts. A neutral point next to an owned one is
			// a threat to it, but two neutral points are not a threat to each other.
			if (returnedAllObjectsOverlaps [i].tag == "CapturePoint") {
				if (returnedAllObjectsOverlaps [i].GetComponent<CapturePointScript> ().ownedByFaction != capturePointToCheck.GetComponent<CapturePointScript> ().ownedByFaction && returnedAllObjectsOverlaps [i].gameObject != capturePointToCheck.gameObject) {
					if (Vector2.Distance (capturePointToCheck.transform.position, returnedAllObjectsOverlaps [i].transform.position) < distanceToClosestThreat) {
						distanceToClosestThreat = Mathf.Min (distanceToClosestThreat, Vector2.Distance (capturePointToCheck.transform.position, returnedAllObjectsOverlaps [i].transform.position));
					}
				}
			} else if (returnedAllObjectsOverlaps [i].tag == "EnemyBase" || returnedAllObjectsOverlaps [i].tag == "Battlestation") { //since it possibly could also end up finding the owner faction base, so test that out
				// Bases of the same faction as the point's owner are ignored, so a point beside
				// its owner's own base is not at risk from it.
				if (returnedAllObjectsOverlaps [i].GetComponent<ShipUnit> ().faction != capturePointToCheck.GetComponent<CapturePointScript> ().ownedByFaction) {
					if (Vector2.Distance (capturePointToCheck.transform.position, returnedAllObjectsOverlaps [i].transform.position) < distanceToClosestThreat) {
						distanceToClosestThreat = Mathf.Min (distanceToClosestThreat, Vector2.Distance (capturePointToCheck.transform.position, returnedAllObjectsOverlaps [i].transform.position));
					}
				}
			}
		}

		return distanceToClosestThreat;
	} 



	private void DrawRandomTier(){
		// The range is 0 to 3, so each of Tier3 to Tier6 is drawn with a 1 in 4 chance.
		int random = Random.Range (0, 4);
		if (random == 0) {
			buildNext = EnemyAIController.UnitTier.Tier3;
		}
		else if (random == 1) {
			buildNext = EnemyAIController.UnitTier.Tier4;
		}
		else if (random == 2) {
			buildNext = EnemyAIController.UnitTier.Tier5;
		}
		else if (random == 3) {
			buildNext = EnemyAIController.UnitTier.Tier6;
		}
		else {
			buildNext = EnemyAIController.UnitTier.Tier6;
		}
	}



	/// <summary>
	/// Each pool list must hold at least one entry. Random.Range(0, 0) returns 0, and indexing an
	/// empty list throws. Guardian, Player and Neutral factions, and the tier None, get null.
	/// </summary>
	private GameObject DrawUnitFromTierPool(EnemyAIController.UnitTier tier)
	{
		//Tier: Schillae Faction
		if (faction == GameController.Faction.Schillae) {
			int count = 0;
			if (tier == EnemyAIController.UnitTier.Def1) {
				count = Random.Range (0, AIController.instance.SchillaeDef1.Count);
				return AIController.instance.SchillaeDef1 [count];
			}
			else if (tier == EnemyAIController.UnitTier.Tier1) {
				count = Random.Range (0, AIController.instance.SchillaeTier1.Count);
				return AIController.instance.SchillaeTier1 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier2) {
				count = Random.Range (0, AIController.instance.SchillaeTier2.Count);
				return AIController.instance.SchillaeTier2 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier3) {
				count = Random.Range (0, AIController.instance.SchillaeTier3.Count);
				return AIController.instance.SchillaeTier3 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier4) {
				count = Random.Range (0, AIController.instance.SchillaeTier4.Count);
				return AIController.instance.SchillaeTier4 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier5) {
				count = Random.Range (0, AIController.instance.SchillaeTier5.Count);
				return AIController.instance.SchillaeTier5 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier6) {
				count = Random.Range (0, AIController.instance.SchillaeTier6.Count);
				return AIController.instance.SchillaeTier6 [count];	
			}

			return null;
		}
		//Tier: Trolgar Faction
		else if (faction == GameController.Faction.Trolgar) {
			int count = 0;
			if (tier == EnemyAIController.UnitTier.Def1) {
				count = Random.Range (0, AIController.instance.TrolgarDef1.Count);
				return AIController.instance.TrolgarDef1 [count];
			}
			else if (tier == EnemyAIController.UnitTier.Tier1) {
				count = Random.Range (0, AIController.instance.TrolgarTier1.Count);
				return AIController.instance.TrolgarTier1 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier2) {
				count = Random.Range (0, AIController.instance.TrolgarTier2.Count);
				return AIController.instance.TrolgarTier2 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier3) {
				count = Random.Range (0, AIController.instance.TrolgarTier3.Count);
				return AIController.instance.TrolgarTier3 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier4) {
				count = Random.Range (0, AIController.instance.TrolgarTier4.Count);
				return AIController.instance.TrolgarTier4 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier5) {
				count = Random.Range (0, AIController.instance.TrolgarTier5.Count);
				return AIController.instance.TrolgarTier5 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier6) {
				count = Random.Range (0, AIController.instance.TrolgarTier6.Count);
				return AIController.instance.TrolgarTier6 [count];	
			}

			return null;
		}
		//Tier: Celestial Faction
		else if (faction == GameController.Faction.Celestial) {
			int count = 0;
			if (tier == EnemyAIController.UnitTier.Def1) {
				count = Random.Range (0, AIController.instance.CelestialDef1.Count);
				return AIController.instance.CelestialDef1 [count];
			}
			else if (tier == EnemyAIController.UnitTier.Tier1) {
				count = Random.Range (0, AIController.instance.CelestialTier1.Count);
				return AIController.instance.CelestialTier1 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier2) {
				count = Random.Range (0, AIController.instance.CelestialTier2.Count);
				return AIController.instance.CelestialTier2 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier3) {
				count = Random.Range (0, AIController.instance.CelestialTier3.Count);
				return AIController.instance.CelestialTier3 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier4) {
				count = Random.Range (0, AIController.instance.CelestialTier4.Count);
				return AIController.instance.CelestialTier4 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier5) {
				count = Random.Range (0, AIController.instance.CelestialTier5.Count);
				return AIController.instance.CelestialTier5 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier6) {
				count = Random.Range (0, AIController.instance.CelestialTier6.Count);
				return AIController.instance.CelestialTier6 [count];	
			}

			return null;
		}
		//Tier: Wanderer Faction
		else if (faction == GameController.Faction.Wanderer) {
			int count = 0;
			if (tier == EnemyAIController.UnitTier.Def1) {
				count = Random.Range (0, AIController.instance.WandererDef1.Count);
				return AIController.instance.WandererDef1 [count];
			}
			else if (tier == EnemyAIController.UnitTier.Tier1) {
				count = Random.Range (0, AIController.instance.WandererTier1.Count);
				return AIController.instance.WandererTier1 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier2) {
				count = Random.Range (0, AIController.instance.WandererTier2.Count);
				return AIController.instance.WandererTier2 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier3) {
				count = Random.Range (0, AIController.instance.WandererTier3.Count);
				return AIController.instance.WandererTier3 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier4) {
				count = Random.Range (0, AIController.instance.WandererTier4.Count);
				return AIController.instance.WandererTier4 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier5) {
				count = Random.Range (0, AIController.instance.WandererTier5.Count);
				return AIController.instance.WandererTier5 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier6) {
				count = Random.Range (0, AIController.instance.WandererTier6.Count);
				return AIController.instance.WandererTier6 [count];	
			}

			return null;
		}
		//Tier: Unknown Faction
		else if (faction == GameController.Faction.Unknown) {
			int count = 0;
			if (tier == EnemyAIController.UnitTier.Def1) {
				count = Random.Range (0, AIController.instance.UnknownDef1.Count);
				return AIController.instance.UnknownDef1 [count];
			}
			else if (tier == EnemyAIController.UnitTier.Tier1) {
				count = Random.Range (0, AIController.instance.UnknownTier1.Count);
				return AIController.instance.UnknownTier1 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier2) {
				count = Random.Range (0, AIController.instance.UnknownTier2.Count);
				return AIController.instance.UnknownTier2 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier3) {
				count = Random.Range (0, AIController.instance.UnknownTier3.Count);
				return AIController.instance.UnknownTier3 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier4) {
				count = Random.Range (0, AIController.instance.UnknownTier4.Count);
				return AIController.instance.UnknownTier4 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier5) {
				count = Random.Range (0, AIController.instance.UnknownTier5.Count);
				return AIController.instance.UnknownTier5 [count];	
			}
			else if (tier == EnemyAIController.UnitTier.Tier6) {
				count = Random.Range (0, AIController.instance.UnknownTier6.Count);
				return AIController.instance.UnknownTier6 [count];	
			}

			return null;
		}         


		return null;
		
	}






	/// <summary>
	/// Places three warp stations by drawing random map positions until a position is at least 9
	/// from every faction base, at least 4 from every capture point and at least 8 from every other
	/// warp station.
	/// </summary>
	private void SpawnWarpStations()
	{
		//spawn in three warp stations of this faction in the scene
		for (int i = 0; i < 3; i++) {
			
			GameObject warpStation = null;

			if (faction == GameController.Faction.Schillae) {
				warpStation = Instantiate (AIController.instance.schillaeWarpStation) as GameObject;
			} else if (faction == GameController.Faction.Trolgar) {
				warpStation = Instantiate (AIController.instance.trolgarWarpStation) as GameObject;
			} else  if (faction == GameController.Faction.Celestial) {
				warpStation = Instantiate (AIController.instance.celestialWarpStation) as GameObject;
			} else  if (faction == GameController.Faction.Wanderer) {
				warpStation = Instantiate (AIController.instance.wandererWarpStation) as GameObject;
			} else  if (faction == GameController.Faction.Unknown) {
				warpStation = Instantiate (AIController.instance.unknownWarpStation) as GameObject;
			}


			bool isNotTooCloseToBase = false;




			if (warpStation != null) {

				// Registered before placement, so the spacing check has to skip this same station.
				AIController.instance.allWarpStations.Add (warpStation); // register the warp station into list

				//set random position pretty much anywhere, check while loop below
				warpStation.transform.position = MapSizeBoxBorder.instance.SetRandomSpawnPositionOverMap();

				// The loop keeps redrawing until all three distance rules hold at once.
				while (isNotTooCloseToBase == false) {

					bool maxOneFactionAtCp = true;
					bool maxDistanceToClosestBase = true;
					bool maxDistanceToClosestWarp = true;

					//keep loop random assigning of position
					warpStation.transform.position = MapSizeBoxBorder.instance.SetRandomSpawnPositionOverMap();

					for (int j = 0; j < AIController.instance.factionBases.Count; j++) {
						if (Vector3.Distance (AIController.instance.factionBases [j].transform.position, warpStation.transform.position) < 9f) {
							maxDistanceToClosestBase = false;
							break;
							//this will trigger a new loop because its too close to a factionbase;
						}
					}

					//only continue to capturepoint check if isTooCloseToBase is not true
					if (maxDistanceToClosestBase == true) {
						for (int j = 0; j < CapturePointsController.instance.capturePoints.Count; j++) {
							if (Vector3.Distance (CapturePointsController.instance.capturePoints [j].transform.position, warpStation.transform.position) < 4f) {
								maxOneFactionAtCp = false;
								break;
								//this will trigger a new loop because its too close to a capturepoint;
							}
						}
					}


					if (maxDistanceToClosestBase == true && maxOneFactionAtCp == true) {
						//make sure all other warp stations are far away from this chosen position
						for (int j = 0; j < AIController.instance.allWarpStations.Count; j++) {

							//skip the current one
							if (AIController.instance.allWarpStations [j] == warpStation) {
								continue;
							}

							if (Vector3.Distance (AIController.instance.allWarpStations [j].transform.position, warpStation.transform.position) < 8f) {
								maxDistanceToClosestWarp = false;
								break;
							}
						}
					}



					//only if true, then create the warp station
					if (maxOneFactionAtCp == true && maxDistanceToClosestBase == true && maxDistanceToClosestWarp == true) {
						isNotTooCloseToBase = true;
					}
				}



			}

		}
	}

	//spends upgrade points of this AI faction on a random turret upgrade
	public virtual void UpgradeItem()
	{
		// The slot indices below use Random.Range(0, 0) = 0 when a unit has no slots. The Count
		// checks keep those indices from being used.
		if (factionShipsList.Count == 0) {
			return;
		}

		bool upgradeOk = false;
		int drawRandomUnit = Random.Range (0, factionShipsList.Count);
		int drawRandomTurretSlot = Random.Range (0, factionShipsList [drawRandomUnit].GetComponent<ShipAI> ().turretSlots.Count);
		int drawRandomPdTurretSlot = Random.Range (0, factionShipsList [drawRandomUnit].GetComponent<ShipAI> ().pdTurretSlots.Count);

		turretSlot = null;
		pdTurretSlot = null;
		if (factionShipsList [drawRandomUnit].GetComponent<ShipAI> ().turretSlots.Count > 0) {
			turretSlot = factionShipsList [drawRandomUnit].GetComponent<ShipAI> ().turretSlots [drawRandomTurretSlot];
		}
		if (factionShipsList [drawRandomUnit].GetComponent<ShipAI> ().pdTurretSlots.Count > 0) {
			pdTurretSlot = factionShipsList [drawRandomUnit].GetComponent<ShipAI> ().pdTurretSlots [drawRandomPdTurretSlot];
		}


		//draw turretinfo from the drawn unit's turret slot here

		if (turretSlot != null && turretSlot.transform.childCount > 0 && turretSlot.transform.GetChild(0).GetComponent<UpgradableItem>() != null) {
			GlobalTurretSettings globalTurretSettingToUpgrade = GlobalTurretUpgrades.instance.SearchOrCreateGlobalTurretSetting (turretSlot.transform.GetChild(0).GetComponent<UpgradableItem>(), faction);
			upgradeOk = UpgradeRandomTurretFeature (globalTurretSettingToUpgrade);
		}

		//only try below if this returns false (skipped), which it does if the drawn feature is already fully upgraded
		if (!upgradeOk) {
			// The point-defence turret is only tried when the main turret roll did not upgrade
			// anything.
			if (pdTurretSlot != null && pdTurretSlot.transform.childCount > 0 && pdTurretSlot.transform.GetChild(0).GetComponent<UpgradableItem>() != null) {
				GlobalTurretSettings globalTurretSettingToUpgrade = GlobalTurretUpgrades.instance.SearchOrCreateGlobalTurretSetting (pdTurretSlot.transform.GetChild(0).GetComponent<UpgradableItem>(), faction);
				upgradeOk = UpgradeRandomTurretFeature (globalTurretSettingToUpgrade);
			}
		}

	}

	private bool UpgradeRandomTurretFeature(GlobalTurretSettings globalTurretSetting)
	{
		// One roll from 7 features with no retry. If the rolled feature is maxed nothing is bought
		// this time, and the caller may try another turret.
		int randomDrawnUpgradeType = Random.Range (0, 7);

		//launchers and all special upgrades are not available for enemy to upgrade

		if(randomDrawnUpgradeType == 0) {
			//accuracy upgrade
			if(globalTurretSetting.timesAccuracyUpgraded < globalTurretSetting.accuracyUpgrades) {
				upgradePoints -= globalTurretSetting.accuracyUpgrCost;
				globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.accuracyUpgrCost;
				globalTurretSetting.accuracy += globalTurretSetting.accuracyUpgrIncr;
				globalTurretSetting.timesAccuracyUpgraded++;
				UpgradeExistingUnits ();
				return true;
			}
		} else if(randomDrawnUpgradeType == 1) {
			//hullDamage
			if(globalTurretSetting.timesHullDamageUpgraded < globalTurretSetting.hullDamageUpgrades) {
				upgradePoints -= globalTurretSetting.hullDamageUpgrCost;
				globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.hullDamageUpgrCost;
				globalTurretSetting.hullDamage += globalTurretSetting.hullDamageUpgrIncr;
				globalTurretSetting.timesHullDamageUpgraded++;
				UpgradeExistingUnits ();				
				return true;
			}
		} else if(randomDrawnUpgradeType == 2) {
			//shieldDamage
			if(globalTurretSetting.timesShieldDamageUpgraded < globalTurretSetting.shieldDamageUpgrades) {
				upgradePoints -= globalTurretSetting.shieldDamageUpgrCost;
				globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.shieldDamageUpgrCost;
				globalTurretSetting.shieldDamage += globalTurretSetting.shieldDamageUpgrIncr;
				globalTurretSetting.timesShieldDamageUpgraded++;
				UpgradeExistingUnits ();				
				return true;
			}
		} else if(randomDrawnUpgradeType == 3) {
			//Range
			if(globalTurretSetting.timesRangeUpgraded < globalTurretSetting.rangeUpgrades) {
				upgradePoints -= globalTurretSetting.rangeUpgrCost;
				globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.rangeUpgrCost;
				globalTurretSetting.range += globalTurretSetting.rangeUpgrIncr;
				globalTurretSetting.timesRangeUpgraded++;
				UpgradeExistingUnits ();				
				return true;
			}
		} else if(randomDrawnUpgradeType == 4) {
			//Recharge
			if(globalTurretSetting.timesRechargeUpgraded < globalTurretSetting.rechargeUpgrades) {
				upgradePoints -= globalTurretSetting.rechargeUpgrCost;
				globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.rechargeUpgrCost;
				// rechargeTime is the one value that is lowered. Every other feature is raised by
				// its increment.
				globalTurretSetting.rechargeTime -= globalTurretSetting.rechargeUpgrIncr;
				globalTurretSetting.timesRechargeUpgraded++;
				UpgradeExistingUnits ();				
				return true;
			}
		} else if(randomDrawnUpgradeType == 5) {
			//Burst
			if(globalTurretSetting.timesBurstUpgraded < globalTurretSetting.burstUpgrades) {
				upgradePoints -= globalTurretSetting.burstUpgrCost;
				globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.burstUpgrCost;
				globalTurretSetting.burstRate += globalTurretSetting.burstUpgrIncr;
				globalTurretSetting.timesBurstUpgraded++;
				UpgradeExistingUnits ();				
				return true;
			}
		} else if(randomDrawnUpgradeType == 6) {
			//Speed
			if(globalTurretSetting.timesSpeedUpgraded < globalTurretSetting.speedUpgrades) {
				upgradePoints -= globalTurretSetting.speedUpgrCost;
				globalTurretSetting.totalAmountUpgradePointsUsed += globalTurretSetting.speedUpgrCost;
				globalTurretSetting.projectileSpeed += globalTurretSetting.speedUpgrIncr;
				globalTurretSetting.timesSpeedUpgraded++;
				UpgradeExistingUnits ();				
				return true;
			}
		}
			
		return false;
	}

	private void UpgradeExistingUnits()
	{
		List<GlobalTurretSettings> globalList = null;

		if (faction == GameController.Faction.Schillae) {
			globalList = GlobalTurretUpgrades.instance.schillaeGlobalTurretSettingsList;
		}
		else if (faction == GameController.Faction.Trolgar) {
			globalList = GlobalTurretUpgrades.instance.trolgarGlobalTurretSettingsList;
		}
		else if (faction == GameController.Faction.Celestial) {
			globalList = GlobalTurretUpgrades.instance.celestialGlobalTurretSettingsList;
		}
		else if (faction == GameController.Faction.Wanderer) {
			globalList = GlobalTurretUpgrades.instance.wandererGlobalTurretSettingsList;
		}
		else if (faction == GameController.Faction.Unknown) {
			globalList = GlobalTurretUpgrades.instance.unknownGlobalTurretSettingsList;
		}
		else if (faction == GameController.Faction.Guardian) {
			globalList = GlobalTurretUpgrades.instance.guardianGlobalTurretSettingsList;
		}
			
		// Each upgrade reapplies every global setting of this faction to all its ship units, not
		// just the changed one.
		for (int i = 0; i < globalList.Count; i++) {
			GlobalTurretUpgrades.instance.LoadGlobalSettingsForAllEnemyShipUnitsFromList (globalList [i], faction);
		}
	}






	//finds the object closests to another object
	public Transform SortTargetsByDistance(List<GameObject> listToSort, GameObject objectToCompareTO, bool nearest)
	{	
		// An empty list gives null. With nearest false the farthest object is returned instead.
		if (listToSort.Count == 0) {
			return null;
		}

		int shortestDistanceArrayIndex = 0;
		int tempSavedArrLength = listToSort.Count;

		float distance = nearest ? Mathf.Infinity : 0f;
		float currentDistance = 0f;
		for(int i = 0; i < tempSavedArrLength; i++){


			// Squared distance keeps the same order as distance without a square root. The
			// position comparison is 3D.
			currentDistance = (listToSort[i].transform.position - objectToCompareTO.transform.position).sqrMagnitude;

			if(nearest == true)
			{
				if(currentDistance < distance){
					distance = currentDistance;
					shortestDistanceArrayIndex = i;
				}
			}
			else if(nearest == false){
				if(currentDistance > distance){
					distance = currentDistance;
					shortestDistanceArrayIndex = i;
				}	
			}
			else{
				Debug.Log ("Error in sort (EnemyAIController)");
			}
		}

		return listToSort[shortestDistanceArrayIndex].transform;
	}




	public virtual void GetAndSetFactionUnitLists()
	{
		faction = transform.Find ("ShipSprite").GetComponent<ShipUnit> ().faction;

		// The scanner's lists are assigned by reference, so factionShipsList always reflects the
		// live scanner contents. Player and Neutral factions keep the initial empty lists.
		if (faction == GameController.Faction.Schillae) {
			factionShipsList = GameUnitsScanner.instance.schillaeShipsList;
			factionFightersList = GameUnitsScanner.instance.schillaeFightersList;
		} else if (faction == GameController.Faction.Trolgar) {
			factionShipsList = GameUnitsScanner.instance.trolgarShipsList;
			factionFightersList = GameUnitsScanner.instance.trolgarFightersList;
		} else if (faction == GameController.Faction.Celestial) {
			factionShipsList = GameUnitsScanner.instance.celestialShipsList;
			factionFightersList = GameUnitsScanner.instance.celestialFightersList;
		} else if (faction == GameController.Faction.Wanderer) {
			factionShipsList = GameUnitsScanner.instance.wandererShipsList;
			factionFightersList = GameUnitsScanner.instance.wandererFightersList;
		} else if (faction == GameController.Faction.Unknown) {
			factionShipsList = GameUnitsScanner.instance.unknownShipsList;
			factionFightersList = GameUnitsScanner.instance.unknownFightersList;
		} else if (faction == GameController.Faction.Guardian) {
			factionShipsList = GameUnitsScanner.instance.guardianShipsList;
			factionFightersList = GameUnitsScanner.instance.guardianFightersList;
		}
	}



	public void CreateOwnCapturePointList()
	{
		capturePointsSorted.Clear ();
		for(int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++)
		{
			// Only capture points active at the time of the call are included. RecalibrateAIForMap
			// has to be called again if that changes.
			if(CapturePointsController.instance.capturePoints[i].gameObject.activeSelf == true) {
				capturePointsSorted.Add (CapturePointsController.instance.capturePoints [i]);
			}
		}
		//sort the local list by distance from this AI base target
		capturePointsSorted = SortObjectsByDistance (capturePointsSorted, this.gameObject);
	}


	public List<GameObject> SortObjectsByDistance(List<GameObject> listToSort, GameObject compareToObject)
	{
		//sort the objects by shortest distance to compareToObject
		listToSort.Sort (
			delegate(GameObject c1, GameObject c2) {
				// Sorts the given list in place and returns the same list. Equal distances may
				// come back in any order.
				return Vector2.Distance(compareToObject.transform.position, c1.transform.position).CompareTo(Vector2.Distance(compareToObject.transform.position, c2.transform.position));
			} );

		return listToSort;
	}
		

	//same as the above, but for a list of capture point infos, sorted by their distance to base
	public List<CapturePointInfo> SortObjectsByDistance(List<CapturePointInfo> listToSort)
	{
		// Sorts in place by distanceToBase, nearest first.
		listToSort.Sort (
			delegate(CapturePointInfo c1, CapturePointInfo c2) {
				return Mathf.Min(c1.distanceToBase).CompareTo(Mathf.Min(c2.distanceToBase));
			} );

		return listToSort;
	}



	public void GetAllCloseProximitySectors()
	{
		closeProximitySectors.Clear ();


		//points to all the closest capture points, by distance also - with some leeway to determine the playing fields set by distance only
		//the closest capture points will be targeted first and foremost
		for(int i = 0; i < capturePointsSorted.Count; i++)
		{
			if(Vector2.Distance(transform.position, capturePointsSorted[i].transform.position) < this.closeProximityRange) {
				closeProximitySectors.Add (capturePointsSorted [i]);
			}
		}

		//this logic assumes that every faction start in different corners, and then follows each their own respective playingfield thereafter

		if (closeProximitySectors.Count == 0) {
			// Needs at least one active capture point. When none is within closeProximityRange,
			// the nearest one becomes the only close sector.
			this.closeProximitySectors.Add (capturePointsSorted [0]);
		}
	}





	//sets all special capture points
	public void GetAllSpecialSectors()
	{
		specialSectors.Clear ();

		for (int i = 0; i < capturePointsSorted.Count; i++) {
			if (capturePointsSorted [i].GetComponent<CapturePointScript> ().capturePointType == CapturePointScript.CapturePointType.Special) {
				specialSectors.Add (capturePointsSorted [i]);
			}
		}
	}



	/// <summary>
	/// Same order as in Start. The list is sorted before the sector lists are derived from it.
	/// </summary>
	public void RecalibrateAIForMap()
	{
		CreateOwnCapturePointList ();
		GetAllCloseProximitySectors ();
		GetAllSpecialSectors ();
	}







	void OnDestroy()
	{
		SaveMaster.SaveEvent -= SaveFunction;
	}


	public virtual void SaveFunction(object sender, System.EventArgs args)
	{
		SavedEnemyAIController savedObject = new SavedEnemyAIController ();
		savedObject.isWaveAIController = false;
		savedObject.faction = faction.ToString ();
		savedObject.cash = cash;
		savedObject.defCash = defCash;
		savedObject.upgradePoints = upgradePoints;


		for (int i = 0; i < buildTurretScript.unitsToBuildList.Count; i++) {
			SavedObject savedUnit = new SavedObject ();
			buildTurretScript.unitsToBuildList [i].transform.Find ("ShipSprite").GetComponent<ShipUnit> ().SetShipObjectSaveValues (savedUnit);
			// Queued units are saved as Idle whatever their current state.
			savedUnit.shipAIShipState = ShipAI.ShipState.Idle.ToString ();
			savedObject.savedBuildTurretQueueObjects.Add (savedUnit);

			// Written inside the loop, so the build turret progress and position are saved only
			// when the queue is not empty.
			savedObject.buildTurretTimesSwitched = buildTurretScript.timesSwitched;
			savedObject.buildTurretbuildTimeSpent = buildTurretScript.buildTimeSpent;
			savedObject.buildPositionX = buildTurretScript.positionToBuildAt1.x;
			savedObject.buildPositionY = buildTurretScript.positionToBuildAt1.y;
			savedObject.buildPositionZ = buildTurretScript.positionToBuildAt1.z;


		}



		SaveMaster.instance.GetListForScene ().savedEnemyAIControllers.Add (savedObject);
	}


	/// <summary>
	/// The numeric order of these values is relied on. CapturePointConditionCheck uses "unitTier
	/// &gt; UnitTier.Tier2", which matches Tier3 to Tier6 only, because Def1 (1) sits below Tier1
	/// (2). Reordering or inserting values changes which units count as targeting a capture point.
	/// </summary>
	public enum UnitTier
	{
		None = 0,
		Def1 = 1,
		Tier1 = 2,
		Tier2 = 3,
		Tier3 = 4,
		Tier4 = 5,
		Tier5 = 6,
		Tier6 = 7
	}
}
