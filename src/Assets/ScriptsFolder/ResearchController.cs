/*
 * Keeps the player's research progress as tier enums plus numeric factors, and turns it into stat
 * changes on each ship in GameUnitsScanner's player list. Awake publishes the instance, and Start
 * hooks the save event and works out the scrap bonus. Each Set method applies one research line to
 * every player ship, while OnLoadGame reapplies the engine, marine, scrap and vision effects after
 * a load. SaveFunction copies all of this state into a SavedResearchController whenever SaveMaster
 * raises its save event.
 */
using UnityEngine;
using LorraNex;

public class ResearchController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it points at whichever controller woke last. The Set methods read
	/// their mod levels through it.
	/// </summary>
	public static ResearchController instance; 

	/// <summary>
	/// Fraction of the original max speed added per engine tier; for example, 0.1 at tier 3 adds
	/// 30%.
	/// </summary>
	public float speedImprovementFactor;
	public float shieldImprovementFactor;
	public float hullImprovementFactor;
	/// <summary>
	/// Whole units of reveal radius added per vision tier.
	/// </summary>
	public int visionImprovementFactor;

	public float hullDmgReductionFactor;
	public float shieldDmgRectionFactor;

	public EngineMod engineMod = EngineMod.None;
	public ShieldMod shieldMod = ShieldMod.None;
	public HullMod hullMod = HullMod.None;
	public ImprovedVision improvedVision = ImprovedVision.None;
	public ImprovedScrap improvedScrap = ImprovedScrap.None;
	public EnhancedBuild enchancedBuild = EnhancedBuild.None;
	public HomingMod homingMod = HomingMod.None;
	public RapidFireMod rapidFireMod = RapidFireMod.None;
	public AreaOfEffectMod areaOfEffectMod = AreaOfEffectMod.None;
	public MarineTraining marineTraining = MarineTraining.None;
	public AdvancedTurrets advancedTurrets = AdvancedTurrets.None;
	public bool showRepairDrones;

	public float researchCashUpgrdBonus;
	public float marineAttackBonus;
	public float marineDefenseBonus;

	void Awake (){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Paired with the unsubscribe in OnDestroy, so a destroyed controller is not called when a
		// save is raised.
		SaveMaster.SaveEvent += SaveFunction;

		SetCashAndUpgradeBonus ();
	}

	/// <summary>
	/// Maps the scrap tier to a cash bonus of 0.05, 0.1 or 0.15 for tiers 1 to 3. None and NewUnit
	/// match no branch and leave the earlier value in place.
	/// </summary>
	public void SetCashAndUpgradeBonus(){
		if (improvedScrap == ImprovedScrap.RefineryMechanics1)
			researchCashUpgrdBonus = 0.05f;
		else if (improvedScrap == ImprovedScrap.RefineryMechanics2)
			researchCashUpgrdBonus = 0.1f;
		
		if (improvedScrap == ImprovedScrap.RefineryMechanics3)
			researchCashUpgrdBonus = 0.15f;
	}

	/// <summary>
	/// Attack rises 0.1 and defense 0.08 per tactics tier, so tier 3 gives 0.3 and 0.24. None
	/// matches nothing and keeps the old values.
	/// </summary>
	public void SetMarineBonus(){
		if (marineTraining == MarineTraining.MarineTactics1){
			marineAttackBonus = 0.1f;
			marineDefenseBonus = 0.08f;
		}else if (marineTraining == MarineTraining.MarineTactics2){
			marineAttackBonus = 0.2f;
			marineDefenseBonus = 0.16f;
		}else if (marineTraining == MarineTraining.MarineTactics3){
			marineAttackBonus = 0.3f;
			marineDefenseBonus = 0.24f;
		}else if (marineTraining == MarineTraining.MarineTactics4){
			marineAttackBonus = 0.4f;
			marineDefenseBonus = 0.32f;
		}
	}

	public void SetEngineSpeedAllOwnUnits(){
		for (int i=0;i< GameUnitsScanner.instance.playerShipsList.Count; i++){
			Acceleration unitAcceleration = GameUnitsScanner.instance.playerShipsList[i].GetComponent<Acceleration>();
			// Speed is rebuilt from originalMaxSpeed, so repeated calls don't compound. With an
			// original of 10 and a factor of 0.1, IonDrive (3) gives 10 + 10*0.3 = 13. NewUnit (4)
			// subtracts one and gets the same tier-3 result.
			if (instance.engineMod != ResearchController.EngineMod.None){
				if (instance.engineMod != ResearchController.EngineMod.NewUnit)
					unitAcceleration.maxSpeed = unitAcceleration.originalMaxSpeed + (unitAcceleration.originalMaxSpeed*(speedImprovementFactor*(int)instance.engineMod));
				else
					unitAcceleration.maxSpeed = unitAcceleration.originalMaxSpeed + (unitAcceleration.originalMaxSpeed*(speedImprovementFactor*((int)instance.engineMod - 1)));
			}
		}
	}

	public void SetShieldSettingsAllOwnUnits(){
		for (int i=0;i< GameUnitsScanner.instance.playerShipsList.Count; i++){
			// Both components live under a child named ShipSprite, and the shield sits one level
			// further down under Shield. Transform.Find returns null when a child is missing, and
			// the GetComponent call then throws.
			ShipUnit unitShipUnit = GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>();
			ShieldScript unitShieldScript = GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>();
			if (instance.shieldMod != ResearchController.ShieldMod.None){
				// Ships are left untouched while the mod is NewUnit.
				if (instance.shieldMod != ResearchController.ShieldMod.NewUnit){
					// The new max is original * (1 + factor * tier); for example, 100 with a
					// factor of 0.25 at ClassII (2) gives 150.
					unitShipUnit.maxShieldAmount = unitShipUnit.maxShieldAmountOriginal + (unitShipUnit.maxShieldAmountOriginal*shieldImprovementFactor*(int)instance.shieldMod);
					// The shield script keeps its own copy of the max, so it is synced before both
					// bars are redrawn.
					unitShieldScript.maxShieldAmount = unitShipUnit.maxShieldAmount;
					unitShipUnit.SetUpHealthBars();
					unitShieldScript.UpdateShieldBar();
				}
			}
		}
	}

	public void SetHullSettingsAllOwnUnits(){
		for (int i=0;i< GameUnitsScanner.instance.playerShipsList.Count; i++){
			ShipUnit unitShipUnit = GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>();
			if (instance.hullMod != ResearchController.HullMod.None){
				if (instance.hullMod != ResearchController.HullMod.NewUnit){
					// Uses the same original-based formula as the shields, so reruns do not stack.
					unitShipUnit.maxHullAmount = unitShipUnit.maxHullAmountOriginal + (unitShipUnit.maxHullAmountOriginal*hullImprovementFactor*(int)instance.hullMod);
					unitShipUnit.SetUpHealthBars();
				}
			}
		}
	}

	/// <summary>
	/// Adds one step to the current radius instead of rebuilding it from an original value, so each
	/// call raises it by visionImprovementFactor again.
	/// </summary>
	public void SetVisionSettingsAllOwnUnits(){
		for (int i=0;i< GameUnitsScanner.instance.playerShipsList.Count; i++){
			Revealer unitRevealer = GameUnitsScanner.instance.playerShipsList[i].GetComponent<Revealer>();
			if (instance.improvedVision != ResearchController.ImprovedVision.None){
				if (instance.improvedVision != ResearchController.ImprovedVision.NewUnit){
					unitRevealer.radius += visionImprovementFactor;
				}
				// Also runs for NewUnit, where it copies the unchanged radius into the reveal
				// setting.
				unitRevealer.setRevealRadius = unitRevealer.radius;
			}
		}
	}

	/// <summary>
	/// Adds the whole tier's worth at once onto the current radius. A factor of 5 at
	/// OptronicScanner (2) adds 10, and NewUnit counts as tier 3.
	/// </summary>
	private void LoadVisionSettingsAllOwnUnits(){
		for (int i=0;i< GameUnitsScanner.instance.playerShipsList.Count; i++){
			Revealer unitRevealer = GameUnitsScanner.instance.playerShipsList[i].GetComponent<Revealer>();
			if (instance.improvedVision != ResearchController.ImprovedVision.None){
				if (instance.improvedVision != ResearchController.ImprovedVision.NewUnit){
					unitRevealer.radius += visionImprovementFactor*(int)instance.improvedVision;
				}else{
					unitRevealer.radius += visionImprovementFactor*((int)instance.improvedVision-1);
				}
				unitRevealer.setRevealRadius = unitRevealer.radius;
			}
		}
	}

	/// <summary>
	/// Each call rebuilds its values from the loaded enum fields and none depends on another, so
	/// their order does not matter.
	/// </summary>
	public void OnLoadGame(){
		SetEngineSpeedAllOwnUnits ();
		SetMarineBonus ();
		SetCashAndUpgradeBonus ();

		LoadVisionSettingsAllOwnUnits ();
	}

	void OnDestroy(){
		SaveMaster.SaveEvent -= SaveFunction;
	}

	/// <summary>
	/// Enums are stored by name through ToString, so renaming a member changes what gets saved. The
	/// new snapshot replaces the one held on the local player data.
	/// </summary>
	void SaveFunction(object sender, System.EventArgs args){
		SavedResearchController savedResearchController = new SavedResearchController ();

		savedResearchController.speedImprovementFactor = speedImprovementFactor;
		savedResearchController.shieldImprovementFactor = shieldImprovementFactor;
		savedResearchController.hullImprovementFactor = hullImprovementFactor;
		savedResearchController.visionImprovementFactor = visionImprovementFactor;
		savedResearchController.hullDmgReductionFactor = hullDmgReductionFactor;
		savedResearchController.shieldDmgRectionFactor = shieldDmgRectionFactor;
		savedResearchController.engineMod = engineMod.ToString ();
		savedResearchController.shieldMod = shieldMod.ToString ();
		savedResearchController.hullMod = hullMod.ToString ();
		savedResearchController.improvedVision = improvedVision.ToString ();
		savedResearchController.improvedScrap = improvedScrap.ToString ();
		savedResearchController.enhancedBuild = enchancedBuild.ToString ();
		savedResearchController.homingMod = homingMod.ToString ();
		savedResearchController.rapidFireMod = rapidFireMod.ToString ();
		savedResearchController.areaOfEffectMod = areaOfEffectMod.ToString ();
		savedResearchController.marineTraining = marineTraining.ToString ();
		savedResearchController.advancedTurrets = advancedTurrets.ToString ();
		savedResearchController.showRepairDrones = showRepairDrones;
		savedResearchController.researchCashUpgrdBonus = researchCashUpgrdBonus;
		savedResearchController.marineAttackBonus = marineAttackBonus;
		savedResearchController.marineDefenseBonus = marineDefenseBonus;

		GameController.instance.localPlayerData.savedResearchController = savedResearchController;
	}
		
	/// <summary>
	/// The integer value of the Engine, Shield, Hull and Vision enums serves as the tier multiplier
	/// above: None is 0, the tiers are 1 to 3, and NewUnit is 4. Reordering their members changes
	/// every formula.
	/// </summary>
	public enum EngineMod{None, SublightDrive, FusionDrive, IonDrive, NewUnit};
	public enum ShieldMod{None, ClassI, ClassII, ClassIII, NewUnit};
	public enum HullMod{None, Titanium, Neutronium, Zortrium, NewUnit};
	public enum ImprovedVision{None, PulseScanner, OptronicScanner, BattleScanner, NewUnit};
	public enum ImprovedScrap{None, RefineryMechanics1, RefineryMechanics2, RefineryMechanics3, NewUnit};
	public enum EnhancedBuild{None, ImprovedEngineering, EngineeringProficiency, EngineeringMastery, NewUnit};
	public enum HomingMod{None, MissileTurret, MissileBombers, PhotonTurret, PhotonBombers};
	public enum RapidFireMod{None, PGGatling, PDEnergyGatling, GatlingDrones, EnergyGatlingTurret};
	public enum AreaOfEffectMod{None, DisableEngines, DisableTurrets, PlasmaEclipse, NukeTurret};
	public enum MarineTraining{None, MarineTactics1, MarineTactics2, MarineTactics3, MarineTactics4};
	public enum AdvancedTurrets{None, OrbTurret, VulcanTurret, FlakTurret, MegaLaser};
}
