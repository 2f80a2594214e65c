/// <summary>
/// Serializable record of one battlestation: rotation, hull and shield levels, build-turret
/// progress, a queue list, and the build position as three separate float fields.
/// </summary>
[System.Serializable]
public class SavedBattlestation
{
	public float rotationZ;
	public float currentHull;
	public float currentShield;
	public int buildTurretTimesSwitched;
	public float buildTurretbuildTimeSpent;
	public float buildPositionX;
	public float buildPositionY;
	public float buildPositionZ;
		
	public System.Collections.Generic.List<SavedObject> savedBuildTurretQueueObjects = new System.Collections.Generic.List<SavedObject>();

	public SavedBattlestation() {}
}
