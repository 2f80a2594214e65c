/*
 * Stores the ID of a designed unit shown in the research UI. Once AddToSaveables is called, each
 * save appends a record with that ID and the object's current sibling position. Clicks are
 * forwarded to UnitInformation, and the click also advances the tutorial when it is at Stage18.
 */
using UnityEngine;

public class DesignedUnitHelper : MonoBehaviour {
    public int unitID;
    public int childIndex;

    public void AddToSaveables () {
        // Objects join saving only when this is called; each call adds another handler, and each
        // handler writes its own record per save.
        SaveMaster.SaveEvent += new SaveMaster.SaveDelegate(SaveFunction);
    }

    private void OnDestroy () {
        // Delegates compare by target and method, so this new delegate removes the one added
        // earlier; removing when not subscribed does nothing.
        SaveMaster.SaveEvent -= new SaveMaster.SaveDelegate(SaveFunction);
    }

    private void SaveFunction (object sender, System.EventArgs args) {
        SavedDesignedUnit savedDesignedUnit = new SavedDesignedUnit();
        savedDesignedUnit.unitID = unitID;
        // The saved position comes from the sibling index at save time, not from the childIndex
        // field.
        savedDesignedUnit.childIndex = transform.GetSiblingIndex();
        SaveMaster.instance.GetListForScene().savedDesignedUnits.Add(savedDesignedUnit);
    }

    public void OnClickUnit (GameObject unitArea) {
        UnitInformation.instance.OnClickSavedUnit(unitArea);

        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage18) {
            TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
        }
    }
}
