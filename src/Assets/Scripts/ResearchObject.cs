/*
 * Each research slot tracks whether it is available, running or done, and takes part in saving
 * while it exists. On completion it writes its step into the matching ResearchController field,
 * and for some trees it then calls a ResearchController method to apply the new value. The step
 * comes from the parent object's name, and the save records the slot by its position in the tree
 * hierarchy.
 */
using UnityEngine;

//A slot of the research tree (researchTrees/<tree>/<AbilityN>/<this>): its research state, and the research it completes
public class ResearchObject : MonoBehaviour {

    public bool isUnderResearch;
    public bool isResearched;
    public bool isAvailableForResearch;
    public bool doNotSave;          //the copy shown under the research button is not saved
    public float researchTimeLeft;
    public GameObject researchItem; //the turret or unit the research makes available, shown in the permanence menu
    public Research research;       //the ResearchController research of this slot's tree; the slot AbilityN is its Nth step

    public enum Research {None, EngineMod, ShieldMod, HullMod, ImprovedVision, ImprovedScrap, EnhancedBuild, HomingMod, RapidFireMod, AreaOfEffectMod, MarineTraining, AdvancedTurrets};

    void Start() {
        // Subscribing in Start and unsubscribing in OnDestroy keeps a destroyed slot out of later
        // saves.
        SaveMaster.SaveEvent += SaveFunction;
    }

    void OnDestroy() {
        SaveMaster.SaveEvent -= SaveFunction;
    }

    //Called by ResearchMenuScript when the research is done: sets the tree's step in ResearchController and applies it
    public void OnCompletion() {
        ResearchController controller = ResearchController.instance;
        // The part of the parent's name after the "Ability" prefix is the step: a parent named
        // Ability2 gives 2, which is cast to the tree's enum. A parent name without a number makes
        // int.Parse throw.
        int step = int.Parse(transform.parent.name.Substring("Ability".Length));

        // Every branch sets the tree's field; the engine, shield, hull, vision, scrap and marine
        // trees also call a ResearchController method at once.
        if (research == Research.EngineMod) {
            controller.engineMod = (ResearchController.EngineMod)step;
            controller.SetEngineSpeedAllOwnUnits();
        } else if (research == Research.ShieldMod) {
            controller.shieldMod = (ResearchController.ShieldMod)step;
            controller.SetShieldSettingsAllOwnUnits();
        } else if (research == Research.HullMod) {
            controller.hullMod = (ResearchController.HullMod)step;
            controller.SetHullSettingsAllOwnUnits();
        } else if (research == Research.ImprovedVision) {
            controller.improvedVision = (ResearchController.ImprovedVision)step;
            controller.SetVisionSettingsAllOwnUnits();
        } else if (research == Research.ImprovedScrap) {
            controller.improvedScrap = (ResearchController.ImprovedScrap)step;
            controller.SetCashAndUpgradeBonus();
        } else if (research == Research.EnhancedBuild) {
            controller.enchancedBuild = (ResearchController.EnhancedBuild)step;
        } else if (research == Research.HomingMod) {
            controller.homingMod = (ResearchController.HomingMod)step;
        } else if (research == Research.RapidFireMod) {
            controller.rapidFireMod = (ResearchController.RapidFireMod)step;
        } else if (research == Research.AreaOfEffectMod) {
            controller.areaOfEffectMod = (ResearchController.AreaOfEffectMod)step;
        } else if (research == Research.MarineTraining) {
            controller.marineTraining = (ResearchController.MarineTraining)step;
            controller.SetMarineBonus();
        } else if (research == Research.AdvancedTurrets) {
            controller.advancedTurrets = (ResearchController.AdvancedTurrets)step;
        }
    }

    void SaveFunction(object sender, System.EventArgs args) {
        if (doNotSave) {
            return;
        }
        SavedResearchObject savedResearchObject = new SavedResearchObject();
        // The slot is stored as its parent's index among the tree's abilities and its
        // grandparent's index among the trees, so loading depends on the hierarchy order staying
        // the same.
        savedResearchObject.treeAbilityChildIndex = transform.parent.GetSiblingIndex();
        savedResearchObject.researchTreeChildIndex = transform.parent.parent.GetSiblingIndex();
        savedResearchObject.isResearched = isResearched;
        savedResearchObject.isAvailableForResearch = isAvailableForResearch;
        savedResearchObject.isUnderResearch = isUnderResearch;
        // While the research is running, the live countdown is read from ResearchMenuScript
        // instead of this field.
        savedResearchObject.researchTimeLeft = isUnderResearch ? ResearchMenuScript.instance.researchTimeLeft : researchTimeLeft;
        SaveMaster.instance.GetListForScene().savedResearchObjects.Add(savedResearchObject);
    }
}
