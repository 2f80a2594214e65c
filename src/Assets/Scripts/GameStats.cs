/*
 * Holds the player's lasting progress as one persistent singleton: play time, XP, a flag for each
 * unlockable unit, station, research tree and bonus, the list of unlocked achievements and a few
 * one-time prompt flags. Awake sets up the singleton and pulls saved values in through LoadData.
 * Saving runs the other way: SaveFunction copies the live fields into a fresh SavedGameStats
 * snapshot, and SaveMaster then writes that snapshot. UnlockPermanentItem and
 * CheckPermanentItemUnlocked map each UnlockableItem value onto its matching bool field, so game
 * code can set and test unlocks without naming the fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStats : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake to run; code elsewhere reaches the stats through this field.
	/// </summary>
	public static GameStats instance;

	/// <summary>
	/// Snapshot exchanged with SaveMaster: SaveFunction replaces it before a save, and LoadData
	/// reads from it after a load.
	/// </summary>
	public SavedGameStats savedGameStats;

	/// <summary>
	/// Not copied by SaveFunction or LoadData, so its value lasts only for the current run.
	/// </summary>
	public bool linuxResolutionChangeMade = false;
	public bool cloudPopUpShown = false;

	/// <summary>
	/// Seconds of play summed over past sessions; it grows only in OnApplicationQuit.
	/// </summary>
	public float totalPlayTime;

	public bool unlockCloudSaveReward = false;

	public int currentXP = 0;

	public bool unitAfterThoughtUnlocked = false;
	public bool unitCourageUnlocked = false;
	public bool unitHarbingerUnlocked = false;
	public bool unitOverSeerUnlocked = false;
	public bool unitSiegeUnlocked = false;//new reward, not XP
	public bool unitMarineCloneUnlocked = false;//new reward, not XP
	public bool unitTrademarkUnlocked = false;//new reward, not XP

	public bool stationAvallonUnlocked = false;
	public bool stationHarvesterStationUnlocked = false;
	public bool stationTeleportHubUnlocked = false;

	public bool researchTreeHomingUnlocked = false;
	public bool researchTreeRapidFireUnlocked = false;
	public bool researchTreeAreaOfEffectUnlocked = false;
	public bool researchTreeAdvancedTurretsUnlocked = false;


	public bool unitBonus1Unlocked = false;
	public bool unitBonus2Unlocked = false;
	public bool cashBonus1Unlocked = false;
	public bool upgradeBonus1Unlocked = false;

	/// <summary>
	/// Starts as an empty list in Awake, so it is not null even when the save holds no list.
	/// </summary>
	public List<string> achievementsUnlockedList;

	public bool userAutoGameServicesLoginIterated = false;
	public bool userAskedToReviewGame1Time = false;


	//use saveFunction to copy to savedGameStats
	//the savedGameStats is the actual info being passed
	//back and forth when saving to disk
	public void SaveFunction() {
		// A new object is built on each call, so the snapshot held before is dropped rather than
		// edited in place.
		SavedGameStats SGS = new SavedGameStats();

		SGS.cloudPopUpShown = cloudPopUpShown;

		SGS.unlockCloudSaveReward = unlockCloudSaveReward;

		SGS.totalPlayTime = totalPlayTime;

		//save(Int) here
		SGS.currentXP = currentXP;

		SGS.unitAfterThoughtUnlocked = unitAfterThoughtUnlocked;
		SGS.unitCourageUnlocked = unitCourageUnlocked;
		SGS.unitHarbingerUnlocked = unitHarbingerUnlocked;
		SGS.unitOverSeerUnlocked = unitOverSeerUnlocked;
		SGS.unitSiegeUnlocked = unitSiegeUnlocked;
		SGS.unitMarineCloneUnlocked = unitMarineCloneUnlocked;
		SGS.unitTrademarkUnlocked = unitTrademarkUnlocked;

		SGS.stationAvallonUnlocked = stationAvallonUnlocked;
		SGS.stationHarvesterStationUnlocked = stationHarvesterStationUnlocked;
		SGS.stationTeleportHubUnlocked = stationTeleportHubUnlocked;

		SGS.researchTreeHomingUnlocked = researchTreeHomingUnlocked;
		SGS.researchTreeRapidFireUnlocked = researchTreeRapidFireUnlocked;
		SGS.researchTreeAreaOfEffectUnlocked = researchTreeAreaOfEffectUnlocked;
		SGS.researchTreeAdvancedTurretsUnlocked = researchTreeAdvancedTurretsUnlocked;

		SGS.unitBonus1Unlocked = unitBonus1Unlocked;
		SGS.unitBonus2Unlocked = unitBonus2Unlocked;
		SGS.cashBonus1Unlocked = cashBonus1Unlocked;
		SGS.upgradeBonus1Unlocked = upgradeBonus1Unlocked;

		// List is a reference type, so the snapshot shares this same list object, and achievements
		// added later also show in savedGameStats until the next SaveFunction.
		SGS.achievementsUnlockedList = achievementsUnlockedList;

		SGS.userAutoGameServicesLoginIterated = userAutoGameServicesLoginIterated;
		SGS.userAskedToReviewGame1Time = userAskedToReviewGame1Time;

		// Each field that should persist needs a matching line here and in LoadData, plus a field
		// on SavedGameStats, or it will be lost between sessions.
		savedGameStats = SGS;
	}

	/// <summary>
	/// Snapshots the current values first, so the write uses up-to-date data; unlike
	/// OnApplicationQuit, it does not add the session time to totalPlayTime.
	/// </summary>
	public void SaveDataToDisk() {
		SaveFunction();
		SaveMaster.instance.SaveGameStats();
	}

	public void LoadData() {
		// The fields below are read from savedGameStats only after this call, so the call must
		// come first.
		SaveMaster.instance.LoadGameStats();

		//loaded data is 'savedGameStats'

		//load(Bool) here
		cloudPopUpShown = savedGameStats.cloudPopUpShown;

		unlockCloudSaveReward = savedGameStats.unlockCloudSaveReward;

		totalPlayTime = savedGameStats.totalPlayTime;

		//load(Int) here
		currentXP = savedGameStats.currentXP;

		unitAfterThoughtUnlocked = savedGameStats.unitAfterThoughtUnlocked;
		unitCourageUnlocked = savedGameStats.unitCourageUnlocked;
		unitHarbingerUnlocked = savedGameStats.unitHarbingerUnlocked;
		unitOverSeerUnlocked = savedGameStats.unitOverSeerUnlocked;
		unitSiegeUnlocked = savedGameStats.unitSiegeUnlocked;
		unitMarineCloneUnlocked = savedGameStats.unitMarineCloneUnlocked;
		unitTrademarkUnlocked = savedGameStats.unitTrademarkUnlocked;

		stationAvallonUnlocked = savedGameStats.stationAvallonUnlocked;
		stationHarvesterStationUnlocked = savedGameStats.stationHarvesterStationUnlocked;
		stationTeleportHubUnlocked = savedGameStats.stationTeleportHubUnlocked;

		researchTreeHomingUnlocked = savedGameStats.researchTreeHomingUnlocked;
		researchTreeRapidFireUnlocked = savedGameStats.researchTreeRapidFireUnlocked;
		researchTreeAreaOfEffectUnlocked = savedGameStats.researchTreeAreaOfEffectUnlocked;
		researchTreeAdvancedTurretsUnlocked = savedGameStats.researchTreeAdvancedTurretsUnlocked;

		unitBonus1Unlocked = savedGameStats.unitBonus1Unlocked;
		unitBonus2Unlocked = savedGameStats.unitBonus2Unlocked;
		cashBonus1Unlocked = savedGameStats.cashBonus1Unlocked;
		upgradeBonus1Unlocked = savedGameStats.upgradeBonus1Unlocked;

		// A save with no list keeps the empty list made in Awake instead of setting the field to
		// null.
		if (savedGameStats.achievementsUnlockedList != null) {
			achievementsUnlockedList = savedGameStats.achievementsUnlockedList;
		}

		userAutoGameServicesLoginIterated = savedGameStats.userAutoGameServicesLoginIterated;
		userAskedToReviewGame1Time = savedGameStats.userAskedToReviewGame1Time;
	}


	void Awake() {
		// The first instance survives scene loads and becomes the shared one; any later copy of
		// this object is destroyed.
		if(instance == null) {
			DontDestroyOnLoad(gameObject);
			instance = this;
		} else if(instance != this) {
			Destroy(gameObject);
		}

		// Must run before LoadData so the null check there has a list to fall back on.
		achievementsUnlockedList = new List<string>();
		
		LoadData();
	}

	void OnApplicationQuit() {
		// Adds the whole time since startup in seconds. For example, 3600 loaded plus a 120-second
		// session gives 3720 stored.
		totalPlayTime += Time.realtimeSinceStartup;
		SaveFunction();

		// The snapshot is still rebuilt above, but nothing is written when no SaveMaster instance
		// exists at quit.
		if (SaveMaster.instance != null) {
			SaveMaster.instance.SaveGameStats();
		}
	}



	/// <summary>
	/// Each value maps to exactly one bool field in both methods below. A new value needs a field,
	/// a branch in each method and the save and load copies, or unlocking it will do nothing.
	/// </summary>
	public enum UnlockableItem {UnitAfterThought, UnitCourage, UnitHarbinger, UnitOverSeer, StationAvallon, StationHarvesterStation, StationTeleportHub, ResearchTreeHoming, ResearchTreeRapidFire, ResearchTreeAreaOfEffect, ResearchTreeAdvancedTurrets, UnitBonus1, UnitBonus2, CashBonus1, UpgradeBonus1, UnitSiege, UnitMarineClone, UnitTrademark};

	/// <summary>
	/// Only ever sets a flag to true; calling it again for the same item changes nothing, and
	/// nothing here locks an item again. The change lasts beyond this session only after a later
	/// save.
	/// </summary>
	public void UnlockPermanentItem(UnlockableItem unlockableItem) {
		if (unlockableItem == UnlockableItem.UnitAfterThought) {
			unitAfterThoughtUnlocked = true;
		} else if (unlockableItem == UnlockableItem.UnitCourage) {
			unitCourageUnlocked = true;
		} else if (unlockableItem == UnlockableItem.UnitHarbinger) {
			unitHarbingerUnlocked = true;
		} else if (unlockableItem == UnlockableItem.UnitOverSeer) {
			unitOverSeerUnlocked = true;

		} else if (unlockableItem == UnlockableItem.StationAvallon) {
			stationAvallonUnlocked = true;
		} else if (unlockableItem == UnlockableItem.StationHarvesterStation) {
			stationHarvesterStationUnlocked = true;
		} else if (unlockableItem == UnlockableItem.StationTeleportHub) {
			stationTeleportHubUnlocked = true;

		} else if (unlockableItem == UnlockableItem.ResearchTreeHoming) {
			researchTreeHomingUnlocked = true;
		} else if (unlockableItem == UnlockableItem.ResearchTreeRapidFire) {
			researchTreeRapidFireUnlocked = true;
		} else if (unlockableItem == UnlockableItem.ResearchTreeAreaOfEffect) {
			researchTreeAreaOfEffectUnlocked = true;
		} else if (unlockableItem == UnlockableItem.ResearchTreeAdvancedTurrets) {
			researchTreeAdvancedTurretsUnlocked = true;

		} else if (unlockableItem == UnlockableItem.UnitBonus1) {
			unitBonus1Unlocked = true;
		} else if (unlockableItem == UnlockableItem.UnitBonus2) {
			unitBonus2Unlocked = true;
		} else if (unlockableItem == UnlockableItem.CashBonus1) {
			cashBonus1Unlocked = true;
		} else if (unlockableItem == UnlockableItem.UpgradeBonus1) {
			upgradeBonus1Unlocked = true;

		} else if (unlockableItem == UnlockableItem.UnitSiege) {
			unitSiegeUnlocked = true;
		} else if (unlockableItem == UnlockableItem.UnitMarineClone) {
			unitMarineCloneUnlocked = true;
		} else if (unlockableItem == UnlockableItem.UnitTrademark) {
			unitTrademarkUnlocked = true;
		}
	}

	/// <summary>
	/// Walks the same chain as UnlockPermanentItem and returns the matching field's value; a value
	/// with no branch falls through and yields false.
	/// </summary>
	public bool CheckPermanentItemUnlocked(UnlockableItem unlockableItem) {
		bool checkUnlocked = false;

		if (unlockableItem == UnlockableItem.UnitAfterThought) {
			if (unitAfterThoughtUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.UnitCourage) {
			if (unitCourageUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.UnitHarbinger) {
			if (unitHarbingerUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.UnitOverSeer) {
			if (unitOverSeerUnlocked) {
				checkUnlocked = true;
			}

		} else if (unlockableItem == UnlockableItem.StationAvallon) {
			if (stationAvallonUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.StationHarvesterStation) {
			if (stationHarvesterStationUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.StationTeleportHub) {
			if (stationTeleportHubUnlocked) {
				checkUnlocked = true;
			}

		} else if (unlockableItem == UnlockableItem.ResearchTreeHoming) {
			if (researchTreeHomingUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.ResearchTreeRapidFire) {
			if (researchTreeRapidFireUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.ResearchTreeAreaOfEffect) {
			if (researchTreeAreaOfEffectUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.ResearchTreeAdvancedTurrets) {
			if (researchTreeAdvancedTurretsUnlocked) {
				checkUnlocked = true;
			}

		} else if (unlockableItem == UnlockableItem.UnitBonus1) {
			if (unitBonus1Unlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.UnitBonus2) {
			if (unitBonus2Unlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.CashBonus1) {
			if (cashBonus1Unlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.UpgradeBonus1) {
			if (upgradeBonus1Unlocked) {
				checkUnlocked = true;
			}

		} else if (unlockableItem == UnlockableItem.UnitSiege) {
			if (unitSiegeUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.UnitMarineClone) {
			if (unitMarineCloneUnlocked) {
				checkUnlocked = true;
			}
		} else if (unlockableItem == UnlockableItem.UnitTrademark) {
			if (unitTrademarkUnlocked) {
				checkUnlocked = true;
			}
		}

		return checkUnlocked;
	}






}
