/*
 * Holds everything saved for one scene: one list per kind of record, plus the background state.
 * The save handlers of AsteroidField and BlackHoleScript add to its savedEnvironmentalEvents
 * through SaveMaster.instance.GetListForScene().
 */
using System.Collections.Generic;

[System.Serializable]
public class SavedObjectList
{
	public int sceneID;

	/// <summary>
	/// Every list and the background record start as empty instances, so savers can call Add
	/// without creating them first.
	/// </summary>
	public List<SavedObject> savedObjects = new List<SavedObject>();
	public List<SavedFighter> savedFighters = new List<SavedFighter>();
	public List<SavedCapturePoint> savedCapturePoints = new List<SavedCapturePoint>();
	public List<SavedBattlestation> savedBattlestation = new List<SavedBattlestation>();
	public List<SavedBattlestationIcon> savedBattlestationIcons = new List<SavedBattlestationIcon>();
	public List<SavedDesignedUnit> savedDesignedUnits = new List<SavedDesignedUnit>();
	public List<SavedEnemyAIController> savedEnemyAIControllers = new List<SavedEnemyAIController>();
	public List<SavedEnvironmentalEvent> savedEnvironmentalEvents = new List<SavedEnvironmentalEvent>();
	public List<SavedResourceEvent> savedResourceEvents = new List<SavedResourceEvent>();
	public List<SavedGlobalTurretSettings> savedGlobalTurretSettings = new List<SavedGlobalTurretSettings>();
	public List<SavedResearchObject> savedResearchObjects = new List<SavedResearchObject>();
	public SavedBackgroundController savedBackgroundController = new SavedBackgroundController();

	/// <summary>
	/// The only constructor requires a scene ID.
	/// </summary>
	public SavedObjectList(int sceneID)
	{
		this.sceneID = sceneID;
	}
}
