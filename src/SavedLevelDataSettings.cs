/// <summary>
/// Serializable snapshot of one level's settings and progress: turn and sector identifiers,
/// difficulty multipliers, match setup choices, random-event toggles, battle tallies and faction
/// names.
/// </summary>
[System.Serializable]
public class SavedLevelDataSettings
{
    /// <summary>
    /// Static, so it belongs to the type and is not stored with an instance's fields.
    /// </summary>
    public static LevelData instance; 
	public string factionThatWon;
	public int currentTurn = 0;
	public string currentSectorID;
	public int enemyAttackWaveAmount;
	public bool setOutcomeIterated;
	public bool crewMenuOpen = false;
	public string loadToScene;
	public float difficultyAmplifier;
	public float sectorDifficultyAmplifier; 
	
	/// <summary>
	/// Match setup choices are held as text, so code reading them back has to convert them.
	/// </summary>
	public string gameCategory; 
	public string mapType; 
	public string playerSituation;
	public string gameMode; 
	public string teamMode;
	public string mainDifficulty;
	public string startCash;
	public string waveAmount; 
	public string factionToPlay; 
	public string enemy1Faction;
	public string enemy2Faction;

	public bool randomEnvironmentalEventsOn;
	public bool randomReinforcementEventsOn;
	public bool randomResourceEventsOn;
	
	public int shipsDestroyed;
	public int fightersDestroyed;
	public int unitsBuilt;
	public int scrapCollected;
	public int capturedPoints;
	public int currentSectorSiblingID;
	public string previouslySectorAttackedByEnemyID;
	
	public string playerFaction;
	public string playerAllyFaction;

	public SavedLevelDataSettings() { }
}
