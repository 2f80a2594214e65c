/// <summary>
/// Serializable bundle of the player's money, wave, unit limits and bonus multipliers, carrying the
/// saved research state so that all of it is stored together.
/// </summary>
[System.Serializable]
public class PlayerStatistics
{
    public int currentCash;
    public int currentUpgradePoints;
    public int currentWave;
    public int maxShips;
    public int maxHangars;
    public int maxStations;
    public float resourceBonus;
    public float researchBonus;
    public float buildTimeBonus;
    public float marineBonus;
    public SavedResearchController savedResearchController = new SavedResearchController();
}
