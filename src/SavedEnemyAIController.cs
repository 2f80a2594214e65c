/// <summary>
/// Serializable snapshot of an enemy AI controller: its faction as text, cash and upgrade values,
/// build-turret progress and position, and wave settings.
/// </summary>
[System.Serializable]
public class SavedEnemyAIController
{
    public string faction;
	public float cash;
	public float defCash;
	public float upgradePoints;
	public int buildTurretTimesSwitched;
	public float buildTurretbuildTimeSpent;
	public float buildPositionX;
	public float buildPositionY;
	public float buildPositionZ;
	public bool isWaveAIController;
	public int waveAmount;
	public int difficulty;
	public bool endlessMode;
	public bool lastWave;
	public int savedCurrentWave;
	public float savedEndTimeToVictory;
	public float timeBetweenWaves;
	
	/// <summary>
	/// Starts as an empty list, not null, so a new instance can be filled at once.
	/// </summary>
	public System.Collections.Generic.List<SavedObject> savedBuildTurretQueueObjects = new System.Collections.Generic.List<SavedObject>();

	public SavedEnemyAIController() {}
}
