using UnityEngine;

//A slot of the research tree (researchTrees/<tree>/<AbilityN>/<this>): its research state, and the research it completes
public class ResearchObject : MonoBehaviour {

    public bool isUnderResearch;
    public bool isResearched;
    public bool isAvailableForResearch;
    public bool doNotSave;          //the copy shown under the research button is not saved
    public float researchTimeLeft;
    public GameObject researchItem; //the turret or unit the research makes available, shown in the permanence menu

    void Start() {
        SaveMaster.SaveEvent += SaveFunction;
    }

    void OnDestroy() {
        SaveMaster.SaveEvent -= SaveFunction;
    }

    public void OnCompletion() {
        isUnderResearch = false;
        isResearched = true;
    }

    void SaveFunction(object sender, System.EventArgs args) {
        if (doNotSave) {
            return;
        }
        SavedResearchObject savedResearchObject = new SavedResearchObject();
        savedResearchObject.treeAbilityChildIndex = transform.parent.GetSiblingIndex();
        savedResearchObject.researchTreeChildIndex = transform.parent.parent.GetSiblingIndex();
        savedResearchObject.isResearched = isResearched;
        savedResearchObject.isAvailableForResearch = isAvailableForResearch;
        savedResearchObject.isUnderResearch = isUnderResearch;
        savedResearchObject.researchTimeLeft = isUnderResearch ? ResearchMenuScript.instance.researchTimeLeft : researchTimeLeft;
        SaveMaster.instance.GetListForScene().savedResearchObjects.Add(savedResearchObject);
    }
}
