/*
 * Serializable save record of one capture point: its place, owner and guardians, plus any turret
 * being built there and that build's queue.
 */
using System.Collections.Generic;

[System.Serializable]
public class SavedCapturePoint
{
	public int siblingIndex;
	public string capturePointType;
	public string ownedByFaction;
	public float positionX;
	public float positionY;
	public float positionZ;
	public float bgMineRotationZ;
	public bool guardiansSpawned;
	public int savedGuardianSpawnTierLevel;

	public bool buildingAtCapturePoint;
	public string selectedCapturePointBuildTransform;
	public int buildTurretTimesSwitched;
	public float buildTurretbuildTimeSpent;
	public float buildPositionX;
	public float buildPositionY;
	public float buildPositionZ;

	/// <summary>
	/// Queued builds reuse the full unit record, SavedObject.
	/// </summary>
	public List<SavedObject> savedBuildTurretQueueObjects = new List<SavedObject>();

	public SavedCapturePoint() {}
}
