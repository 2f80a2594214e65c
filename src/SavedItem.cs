/// <summary>
/// Serializable save record of one slotted item: the slot by tag and child index, its rotation, its
/// targeting settings, a hangar ID and its ship behaviours as text.
/// </summary>
[System.Serializable]
public class SavedItem
{
	public string faction;
	public string slotTag;
	public int slotChildIndex;
	public string objectName;
	public float itemRotationZ;

	public string turretTargetMode;
	public string turretTargetShipMode;
	public int focusShipUnitID;

	public int hangarInstanceID;
	public string shipBehavior;
	public string shipAttackBehavior;
	public string shipTargetBehavior;

	public SavedItem() {}
}
