/// <summary>
/// Serializable player-wide progress: total play time, XP, unlock flags for units, stations,
/// research trees and bonuses, flags for one-off prompts, and the names of unlocked achievements.
/// </summary>
[System.Serializable]
public class SavedGameStats 
{
	public bool cloudPopUpShown; 
	public bool unlockCloudSaveReward; 
	public float totalPlayTime;
	public int currentXP;

	public bool unitAfterThoughtUnlocked;           
	public bool unitCourageUnlocked;
	public bool unitHarbingerUnlocked;
	public bool unitOverSeerUnlocked;           
	public bool unitSiegeUnlocked;              
	public bool unitMarineCloneUnlocked;        
	public bool unitTrademarkUnlocked;  

	public bool stationAvallonUnlocked;
	public bool stationHarvesterStationUnlocked;
	public bool stationTeleportHubUnlocked;
	
	public bool researchTreeHomingUnlocked;
	public bool researchTreeRapidFireUnlocked;
	public bool researchTreeAreaOfEffectUnlocked;           
	public bool researchTreeAdvancedTurretsUnlocked;        
	
	public bool unitBonus1Unlocked;
	public bool unitBonus2Unlocked;
	public bool cashBonus1Unlocked;
	public bool upgradeBonus1Unlocked; 

	public bool userAutoGameServicesLoginIterated;
	public bool userAskedToReviewGame1Time;

	/// <summary>
	/// Starts empty rather than null, so names can be added to a fresh instance directly; nothing
	/// here stops the same name being added twice.
	/// </summary>
	public System.Collections.Generic.List<string> achievementsUnlockedList = new System.Collections.Generic.List<string>();

	public SavedGameStats() { }
}
