/*
 * Records this icon on each save. AddToSaveEvents subscribes and OnDestroy unsubscribes, and each
 * save event appends the parent slot name and object name to the current scene's list.
 */
using UnityEngine;

public class IconPlacementSave : MonoBehaviour
{
    public void OnDestroy()
    {
        SaveMaster.SaveEvent -= SaveFunction;
    }

    public void AddToSaveEvents()
    {
        SaveMaster.SaveEvent += SaveFunction;
    }

    public void SaveFunction(System.Object sender, System.EventArgs args)
    {
        SavedBattlestationIcon savedIcon = new SavedBattlestationIcon();

        savedIcon.buttonSlot = transform.parent.name;
        savedIcon.objectName = gameObject.name;

        SaveMaster.instance.GetListForScene().savedBattlestationIcons.Add(savedIcon);
    }
}
