/*
 * On Awake, collects the direct children of unitListParent that carry a RevealItem component. Each
 * time this object is enabled, it first shows every collected child. It then hides the ones whose
 * RevealItem condition is not yet met, judged by ResearchController's current research levels or,
 * for CloudSaveReward, by GameStats' unlock flag. Awake runs before the first OnEnable, so the
 * list is filled before the first check. Children added under the parent after Awake are never
 * picked up.
 */
using System.Collections.Generic;
using UnityEngine;

public class RevealItemScript : MonoBehaviour {

	// Reveal Restricted Purchasable Units Track
	public GameObject unitListParent;
	/// <summary>
	/// Filled once in Awake and read on every enable; it holds the child GameObjects, not their
	/// RevealItem components, so each check fetches the component again.
	/// </summary>
	public List<GameObject> unitList;


	/// <summary>
	/// Unity serializes enum fields by their integer value, so inserting a value anywhere but the
	/// end shifts the condition chosen on items already set up in scenes or prefabs.
	/// </summary>
	public enum ShowOnConditionMet { None, HullRepairDrone, ShieldRepairDrone, Turbidus, Harvester, Visio, MissileTurret,MissileBomber,PhotonTurret,PhotonBomber, GatlingDrone,PDGatling,PDEnergyGatling, EnergyGatlingTurret,
		EngineDisableTurret,TurretDisableTurret,PlasmaEclipseTurret,NukeTurret, OrbTurret,VulcanTurret,FlakTurret,MegaLaser, CloudSaveReward}

	void Awake(){
		// Build list of Units used in Reveal Restricted Purchasable Units
		unitList = new List<GameObject>();
		GrabAllUnits();
	}


	/// <summary>
	/// Only direct children are examined, so a RevealItem nested one level deeper is not collected.
	/// </summary>
	void GrabAllUnits(){
		for(int i = 0; i < unitListParent.transform.childCount; i++){
			if(unitListParent.transform.GetChild(i).GetComponent<RevealItem>() != null){
				unitList.Add(unitListParent.transform.GetChild(i).gameObject);

			}
		}
	}


	void OnEnable(){

		//If they aren't revealed already, check their reveal condition
		for(int i = 0; i < unitList.Count; i++){
			// Every item is made active before its condition is tested, so an item hidden at an
			// earlier enable reappears once its research is done, and items with condition None
			// always stay shown.
			unitList[i].gameObject.SetActive(true);

			if(unitList[i].GetComponent<RevealItem>().showOnConditionMet != ShowOnConditionMet.None){
				if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.Turbidus){
					// The single-unit research tracks use exact equality, so only the NewUnit
					// level shows the item and any other level of that track hides it.
					if(ResearchController.instance.engineMod != ResearchController.EngineMod.NewUnit){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.Harvester){
					if(ResearchController.instance.improvedScrap != ResearchController.ImprovedScrap.NewUnit){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.HullRepairDrone){
					if(ResearchController.instance.hullMod != ResearchController.HullMod.NewUnit){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.ShieldRepairDrone){
					if(ResearchController.instance.shieldMod != ResearchController.ShieldMod.NewUnit){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.Visio){
					if(ResearchController.instance.improvedVision != ResearchController.ImprovedVision.NewUnit){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.MissileTurret){
					// This and the later tiered checks use "<" on the research enum, so they rely
					// on declaration order: the item stays visible at its own level or any level
					// declared after it on that track.
					if(ResearchController.instance.homingMod < ResearchController.HomingMod.MissileTurret){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.MissileBomber){
					if(ResearchController.instance.homingMod < ResearchController.HomingMod.MissileBombers){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.PhotonTurret){
					if(ResearchController.instance.homingMod < ResearchController.HomingMod.PhotonTurret){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.PhotonBomber){
					if(ResearchController.instance.homingMod < ResearchController.HomingMod.PhotonBombers){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.PDGatling){
					// PDGatling is checked against the RapidFireMod value named PGGatling, as
					// written.
					if(ResearchController.instance.rapidFireMod < ResearchController.RapidFireMod.PGGatling){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.PDEnergyGatling){
					if(ResearchController.instance.rapidFireMod < ResearchController.RapidFireMod.PDEnergyGatling){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.GatlingDrone){
					if(ResearchController.instance.rapidFireMod < ResearchController.RapidFireMod.GatlingDrones){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.EnergyGatlingTurret){
					if(ResearchController.instance.rapidFireMod < ResearchController.RapidFireMod.EnergyGatlingTurret){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.EngineDisableTurret){
					if(ResearchController.instance.areaOfEffectMod < ResearchController.AreaOfEffectMod.DisableEngines){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.TurretDisableTurret){
					if(ResearchController.instance.areaOfEffectMod < ResearchController.AreaOfEffectMod.DisableTurrets){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.PlasmaEclipseTurret){
					if(ResearchController.instance.areaOfEffectMod < ResearchController.AreaOfEffectMod.PlasmaEclipse){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.NukeTurret){
					if(ResearchController.instance.areaOfEffectMod < ResearchController.AreaOfEffectMod.NukeTurret){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.OrbTurret){
					if(ResearchController.instance.advancedTurrets < ResearchController.AdvancedTurrets.OrbTurret){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.VulcanTurret){
					if(ResearchController.instance.advancedTurrets < ResearchController.AdvancedTurrets.VulcanTurret){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.FlakTurret){
					if(ResearchController.instance.advancedTurrets < ResearchController.AdvancedTurrets.FlakTurret){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.MegaLaser){
					if(ResearchController.instance.advancedTurrets < ResearchController.AdvancedTurrets.MegaLaser){
						unitList[i].gameObject.SetActive(false);
					}
				}else if(unitList[i].GetComponent<RevealItem>().showOnConditionMet == ShowOnConditionMet.CloudSaveReward){
					// When no GameStats instance exists, the reward item is left shown, because
					// the hide only happens inside this check.
					if(GameStats.instance != null){
						if(!GameStats.instance.unlockCloudSaveReward){
							unitList[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}

	}


}
