/*
 * Keeps one table of turret stat and upgrade values per faction, keyed by turret name, so that
 * values set on one turret can be pushed to every turret of that name and written to and read back
 * from save data. Awake fills the player table from the turret prefabs under the Turrets resources
 * folder, while the six other tables start empty and, within this class, grow only through the
 * save-to-list, search-or-create and load-from-disk methods. The load-for-units methods copy a
 * table entry onto live turrets by walking each ship's turretSlots, pdTurretSlots and hangarSlots
 * and matching the first child's turret name. On SaveMaster's save event each entry becomes a
 * string-keyed record appended to the scene's save list, which the load-from-disk method later
 * parses back. Every table is reached through one faction switch that returns null for a faction
 * it does not list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach one per scene: Awake writes this component into the static instance, so with two
/// components present the last one to wake is the one other code reaches.
/// </summary>
public class GlobalTurretUpgrades : MonoBehaviour
{
   
    /// <summary>
    /// Static handle other components use to reach the faction tables and the unit update methods.
    /// </summary>
    public static GlobalTurretUpgrades instance;

    /// <summary>
    /// Every GameObject loaded from the Turrets resources folder, including prefabs that lack an
    /// UpgradableItem; Awake skips those when seeding the player table.
    /// </summary>
    public List<GameObject> allGameTurrets;
    /// <summary>
    /// Player table, matched by turretEnumName; SearchOrCreateGlobalTurretSetting and the replace
    /// methods each look for a same-named entry before adding one, which keeps one entry per turret
    /// name as long as nothing adds duplicates from outside.
    /// </summary>
    public List<GlobalTurretSettings> playerGlobalTurretSettingsList;
    /// <summary>
    /// Tables for the six factions the switch below names besides Player; they start empty and gain
    /// entries only when a caller saves or creates settings for that faction or a save record is
    /// loaded into it.
    /// </summary>
    public List<GlobalTurretSettings> schillaeGlobalTurretSettingsList;
    public List<GlobalTurretSettings> trolgarGlobalTurretSettingsList;
    public List<GlobalTurretSettings> celestialGlobalTurretSettingsList;
    public List<GlobalTurretSettings> wandererGlobalTurretSettingsList;
    public List<GlobalTurretSettings> unknownGlobalTurretSettingsList;
    public List<GlobalTurretSettings> guardianGlobalTurretSettingsList;

    public bool loadedGame;

    private void Awake()
    {
        // Set first in Awake; other components should read instance from their Start or later,
        // since Unity does not fix the order of Awake calls across objects.
        instance = this;

        // Loads every GameObject under Resources/Turrets and copies the array into a list; the
        // load order decides which prefab wins when two share a turret name, because
        // SearchOrCreateGlobalTurretSetting keeps the first entry it finds.
        allGameTurrets = Resources.LoadAll<GameObject>("Turrets/").ToList<GameObject>();

        // Fresh lists replace anything serialized in the Inspector, so all seven tables start
        // empty each time the scene wakes.
        playerGlobalTurretSettingsList = new List<GlobalTurretSettings>();
        schillaeGlobalTurretSettingsList = new List<GlobalTurretSettings>();
        trolgarGlobalTurretSettingsList = new List<GlobalTurretSettings>();
        celestialGlobalTurretSettingsList = new List<GlobalTurretSettings>();
        wandererGlobalTurretSettingsList = new List<GlobalTurretSettings>();
        unknownGlobalTurretSettingsList = new List<GlobalTurretSettings>();
        guardianGlobalTurretSettingsList = new List<GlobalTurretSettings>();

        // Seeds the player table only; a lookup in a non-player table before any entry is saved or
        // loaded for it finds nothing.
        for (int i = 0; i < allGameTurrets.Count; i++)
        {

            // Prefabs without an UpgradableItem are skipped, which keeps the GetComponent calls
            // below from returning null.
            if (allGameTurrets[i].GetComponent<UpgradableItem>() == null)
            {
                continue;
            }

            // Prefabs whose turretEnumName is None are not added, so after Awake the player table
            // holds only named turrets.
            if (allGameTurrets[i].GetComponent<UpgradableItem>().turretEnumName != UpgradableItem.TurretName.None)
            {
                // The returned entry is discarded here; for a name not yet in the table this
                // appends a copy of the prefab's current values, and for a repeated name it
                // changes nothing.
                SearchOrCreateGlobalTurretSetting(allGameTurrets[i].GetComponent<UpgradableItem>(), GameController.Faction.Player);
            }
        }
    }
    /// <summary>
    /// The subscription happens in Start, so a save raised before this component's Start has run
    /// does not reach SaveFunction.
    /// </summary>
    void Start()
    {

        // Runs SaveFunction each time SaveMaster raises SaveEvent, for as long as this component
        // stays subscribed.
        SaveMaster.SaveEvent += SaveFunction;

    }

    // this function only save the unit settings to the global unit lists, so that the changes are applied to new units that is built.
    public void SaveGlobalSettingsToList(UpgradableItem upgradableItem, GameController.Faction factionItemBelongsTo)
    {

        // A faction outside the seven the switch handles yields null, and the Count below then
        // throws NullReferenceException.
        List<GlobalTurretSettings> globalSettings = ReturnCorrectGlobalSettingsListBasedOnFaction(factionItemBelongsTo);

        // Drops the stored entry for this turret name before adding the new one, so the entry is
        // replaced rather than duplicated; the replacement lands at the end, so with [A, B, C] and
        // a B item the list becomes [A, C, B].
        for (int i = 0; i < globalSettings.Count; i++)
        {
            if (upgradableItem.turretEnumName == globalSettings[i].turretEnumName)
            {
                globalSettings.RemoveAt(i);
            }
        }

        // The table keeps its own GlobalTurretSettings filled field by field, not a reference to
        // the UpgradableItem component, so the entry outlives the turret GameObject it was read
        // from.
        GlobalTurretSettings globalTurretSetting = new GlobalTurretSettings();

        // The name goes in first because it is the only key the lookups in this class compare.
        globalTurretSetting.turretEnumName = upgradableItem.turretEnumName;

        // Base stats; together with the blocks below this is the same field set that
        // UpdateItemToGlobalSetting writes back and SaveGlobalTurretSettingToDisk persists, so a
        // field added to one of these copy lists has to be added to all of them or it is lost on
        // that path.
        globalTurretSetting.cost = upgradableItem.cost;
        globalTurretSetting.rechargeTime = upgradableItem.rechargeTime;
        globalTurretSetting.projectileSpeed = upgradableItem.projectileSpeed;
        globalTurretSetting.accuracy = upgradableItem.accuracy;
        globalTurretSetting.range = upgradableItem.range;
        globalTurretSetting.shieldDamage = upgradableItem.shieldDamage;
        globalTurretSetting.hullDamage = upgradableItem.hullDamage;
        globalTurretSetting.burstRate = upgradableItem.burstRate;
        globalTurretSetting.burstInterval = upgradableItem.burstInterval;

        globalTurretSetting.returnCashPercentage = upgradableItem.returnCashPercentage;
        globalTurretSetting.returnUpgrPointsPercentage = upgradableItem.returnUpgrPointsPercentage;

        // Each upgrade kind carries three values, its Upgrades, UpgrIncr and UpgrCost fields,
        // copied as a group; the same triple follows for hull damage, shield damage, recharge,
        // accuracy, burst and speed.
        globalTurretSetting.rangeUpgrades = upgradableItem.rangeUpgrades;
        globalTurretSetting.rangeUpgrIncr = upgradableItem.rangeUpgrIncr;
        globalTurretSetting.rangeUpgrCost = upgradableItem.rangeUpgrCost;

        globalTurretSetting.hullDamageUpgrades = upgradableItem.hullDamageUpgrades;
        globalTurretSetting.hullDamageUpgrIncr = upgradableItem.hullDamageUpgrIncr;
        globalTurretSetting.hullDamageUpgrCost = upgradableItem.hullDamageUpgrCost;

        globalTurretSetting.shieldDamageUpgrades = upgradableItem.shieldDamageUpgrades;
        globalTurretSetting.shieldDamageUpgrIncr = upgradableItem.shieldDamageUpgrIncr;
        globalTurretSetting.shieldDamageUpgrCost = upgradableItem.shieldDamageUpgrCost;

        globalTurretSetting.rechargeUpgrades = upgradableItem.rechargeUpgrades;
        globalTurretSetting.rechargeUpgrIncr = upgradableItem.rechargeUpgrIncr;
        globalTurretSetting.rechargeUpgrCost = upgradableItem.rechargeUpgrCost;

        globalTurretSetting.accuracyUpgrades = upgradableItem.accuracyUpgrades;
        globalTurretSetting.accuracyUpgrIncr = upgradableItem.accuracyUpgrIncr;
        globalTurretSetting.accuracyUpgrCost = upgradableItem.accuracyUpgrCost;

        globalTurretSetting.burstUpgrades = upgradableItem.burstUpgrades;
        globalTurretSetting.burstUpgrIncr = upgradableItem.burstUpgrIncr;
        globalTurretSetting.burstUpgrCost = upgradableItem.burstUpgrCost;

        globalTurretSetting.speedUpgrades = upgradableItem.speedUpgrades;
        globalTurretSetting.speedUpgrIncr = upgradableItem.speedUpgrIncr;
        globalTurretSetting.speedUpgrCost = upgradableItem.speedUpgrCost;

        // The per-kind counters are copied as well, so a turret later loaded from this entry shows
        // the same counts as the item it was saved from.
        globalTurretSetting.timesRangeUpgraded = upgradableItem.timesRangeUpgraded;
        globalTurretSetting.timesHullDamageUpgraded = upgradableItem.timesHullDamageUpgraded;
        globalTurretSetting.timesShieldDamageUpgraded = upgradableItem.timesShieldDamageUpgraded;
        globalTurretSetting.timesRechargeUpgraded = upgradableItem.timesRechargeUpgraded;
        globalTurretSetting.timesAccuracyUpgraded = upgradableItem.timesAccuracyUpgraded;
        globalTurretSetting.timesBurstUpgraded = upgradableItem.timesBurstUpgraded;
        globalTurretSetting.timesSpeedUpgraded = upgradableItem.timesSpeedUpgraded;

        // Copied alongside the counters, so the entry keeps the running total that goes with them.
        globalTurretSetting.totalAmountUpgradePointsUsed = upgradableItem.totalAmountUpgradePointsUsed;

        // Lookups here do not depend on position, except that SearchOrCreateGlobalTurretSetting
        // returns the first match while the other scanning loops leave the last match in effect.
        globalSettings.Add(globalTurretSetting);

    }

    /// <summary>
    /// Same replace-by-name as the overload above, but reads from a GlobalTurretSettings and adds a
    /// new copy instead of the argument; passing an entry taken from this same table works, since
    /// it is removed first but its fields are still read through the parameter and the copy takes
    /// its place at the end.
    /// </summary>
    public void SaveGlobalSettingsToList(GlobalTurretSettings globalTurretSetting, GameController.Faction factionItemBelongsTo)
    {

        // Null for a faction the switch does not list, which makes the loop below throw.
        List<GlobalTurretSettings> globalSettings = ReturnCorrectGlobalSettingsListBasedOnFaction(factionItemBelongsTo);

        for (int i = 0; i < globalSettings.Count; i++)
        {
            if (globalTurretSetting.turretEnumName == globalSettings[i].turretEnumName)
            {
                globalSettings.RemoveAt(i);
            }
        }

        // Built field by field; turretEnumName comes over unchanged, so the new entry sits under
        // the same key that was just removed.
        GlobalTurretSettings globalTurretSettingCopy = new GlobalTurretSettings();

        globalTurretSettingCopy.turretEnumName = globalTurretSetting.turretEnumName;

        globalTurretSettingCopy.cost = globalTurretSetting.cost;
        globalTurretSettingCopy.rechargeTime = globalTurretSetting.rechargeTime;
        globalTurretSettingCopy.projectileSpeed = globalTurretSetting.projectileSpeed;
        globalTurretSettingCopy.accuracy = globalTurretSetting.accuracy;
        globalTurretSettingCopy.range = globalTurretSetting.range;
        globalTurretSettingCopy.shieldDamage = globalTurretSetting.shieldDamage;
        globalTurretSettingCopy.hullDamage = globalTurretSetting.hullDamage;
        globalTurretSettingCopy.burstRate = globalTurretSetting.burstRate;
        globalTurretSettingCopy.burstInterval = globalTurretSetting.burstInterval;

        globalTurretSettingCopy.returnCashPercentage = globalTurretSetting.returnCashPercentage;
        globalTurretSettingCopy.returnUpgrPointsPercentage = globalTurretSetting.returnUpgrPointsPercentage;

        globalTurretSettingCopy.rangeUpgrades = globalTurretSetting.rangeUpgrades;
        globalTurretSettingCopy.rangeUpgrIncr = globalTurretSetting.rangeUpgrIncr;
        globalTurretSettingCopy.rangeUpgrCost = globalTurretSetting.rangeUpgrCost;

        globalTurretSettingCopy.hullDamageUpgrades = globalTurretSetting.hullDamageUpgrades;
        globalTurretSettingCopy.hullDamageUpgrIncr = globalTurretSetting.hullDamageUpgrIncr;
        globalTurretSettingCopy.hullDamageUpgrCost = globalTurretSetting.hullDamageUpgrCost;

        globalTurretSettingCopy.shieldDamageUpgrades = globalTurretSetting.shieldDamageUpgrades;
        globalTurretSettingCopy.shieldDamageUpgrIncr = globalTurretSetting.shieldDamageUpgrIncr;
        globalTurretSettingCopy.shieldDamageUpgrCost = globalTurretSetting.shieldDamageUpgrCost;

        globalTurretSettingCopy.rechargeUpgrades = globalTurretSetting.rechargeUpgrades;
        globalTurretSettingCopy.rechargeUpgrIncr = globalTurretSetting.rechargeUpgrIncr;
        globalTurretSettingCopy.rechargeUpgrCost = globalTurretSetting.rechargeUpgrCost;

        globalTurretSettingCopy.accuracyUpgrades = globalTurretSetting.accuracyUpgrades;
        globalTurretSettingCopy.accuracyUpgrIncr = globalTurretSetting.accuracyUpgrIncr;
        globalTurretSettingCopy.accuracyUpgrCost = globalTurretSetting.accuracyUpgrCost;

        globalTurretSettingCopy.burstUpgrades = globalTurretSetting.burstUpgrades;
        globalTurretSettingCopy.burstUpgrIncr = globalTurretSetting.burstUpgrIncr;
        globalTurretSettingCopy.burstUpgrCost = globalTurretSetting.burstUpgrCost;

        globalTurretSettingCopy.speedUpgrades = globalTurretSetting.speedUpgrades;
        globalTurretSettingCopy.speedUpgrIncr = globalTurretSetting.speedUpgrIncr;
        globalTurretSettingCopy.speedUpgrCost = globalTurretSetting.speedUpgrCost;

        globalTurretSettingCopy.timesRangeUpgraded = globalTurretSetting.timesRangeUpgraded;
        globalTurretSettingCopy.timesHullDamageUpgraded = globalTurretSetting.timesHullDamageUpgraded;
        globalTurretSettingCopy.timesShieldDamageUpgraded = globalTurretSetting.timesShieldDamageUpgraded;
        globalTurretSettingCopy.timesRechargeUpgraded = globalTurretSetting.timesRechargeUpgraded;
        globalTurretSettingCopy.timesAccuracyUpgraded = globalTurretSetting.timesAccuracyUpgraded;
        globalTurretSettingCopy.timesBurstUpgraded = globalTurretSetting.timesBurstUpgraded;
        globalTurretSettingCopy.timesSpeedUpgraded = globalTurretSetting.timesSpeedUpgraded;

        globalTurretSettingCopy.totalAmountUpgradePointsUsed = globalTurretSetting.totalAmountUpgradePointsUsed;

        // The copy ends up last in the table, after every entry that was left in place.
        globalSettings.Add(globalTurretSettingCopy);

    }

    /// <summary>
    /// Rebuilds one table entry from a saved record while a save is loaded; the table is chosen by
    /// the faction parameter, not by the record's own faction string, so the caller decides where
    /// the record lands.
    /// </summary>
    public void LoadGlobalSettingsToListFromDisk(SavedGlobalTurretSettings globalTurretSetting, GameController.Faction factionItemBelongsTo)
    {

        List<GlobalTurretSettings> globalSettings = ReturnCorrectGlobalSettingsListBasedOnFaction(factionItemBelongsTo);

        // Turns the stored name back into the enum with Enum.Parse, which matches case-sensitively
        // here and throws ArgumentException when the string names no member; a name written by
        // SaveGlobalTurretSettingToDisk through ToString parses back to the same member.
        UpgradableItem.TurretName turretEnumName = (UpgradableItem.TurretName)System.Enum.Parse(typeof(UpgradableItem.TurretName), globalTurretSetting.turretEnumName);

        // Matches on the parsed enum value, so the same replace-by-name rule applies as in
        // SaveGlobalSettingsToList.
        for (int i = 0; i < globalSettings.Count; i++)
        {
            if (turretEnumName == globalSettings[i].turretEnumName)
            {
                globalSettings.RemoveAt(i);
            }
        }

        GlobalTurretSettings globalTurretSettingCopy = new GlobalTurretSettings();

        // The parsed value, not the record's string, becomes the key that later lookups compare.
        globalTurretSettingCopy.turretEnumName = turretEnumName;

        // The remaining fields are assigned directly, so each record field must stay assignable to
        // the matching GlobalTurretSettings field.
        globalTurretSettingCopy.cost = globalTurretSetting.cost;
        globalTurretSettingCopy.rechargeTime = globalTurretSetting.rechargeTime;
        globalTurretSettingCopy.projectileSpeed = globalTurretSetting.projectileSpeed;
        globalTurretSettingCopy.accuracy = globalTurretSetting.accuracy;
        globalTurretSettingCopy.range = globalTurretSetting.range;
        globalTurretSettingCopy.shieldDamage = globalTurretSetting.shieldDamage;
        globalTurretSettingCopy.hullDamage = globalTurretSetting.hullDamage;
        globalTurretSettingCopy.burstRate = globalTurretSetting.burstRate;
        globalTurretSettingCopy.burstInterval = globalTurretSetting.burstInterval;

        globalTurretSettingCopy.returnCashPercentage = globalTurretSetting.returnCashPercentage;
        globalTurretSettingCopy.returnUpgrPointsPercentage = globalTurretSetting.returnUpgrPointsPercentage;

        globalTurretSettingCopy.rangeUpgrades = globalTurretSetting.rangeUpgrades;
        globalTurretSettingCopy.rangeUpgrIncr = globalTurretSetting.rangeUpgrIncr;
        globalTurretSettingCopy.rangeUpgrCost = globalTurretSetting.rangeUpgrCost;

        globalTurretSettingCopy.hullDamageUpgrades = globalTurretSetting.hullDamageUpgrades;
        globalTurretSettingCopy.hullDamageUpgrIncr = globalTurretSetting.hullDamageUpgrIncr;
        globalTurretSettingCopy.hullDamageUpgrCost = globalTurretSetting.hullDamageUpgrCost;

        globalTurretSettingCopy.shieldDamageUpgrades = globalTurretSetting.shieldDamageUpgrades;
        globalTurretSettingCopy.shieldDamageUpgrIncr = globalTurretSetting.shieldDamageUpgrIncr;
        globalTurretSettingCopy.shieldDamageUpgrCost = globalTurretSetting.shieldDamageUpgrCost;

        globalTurretSettingCopy.rechargeUpgrades = globalTurretSetting.rechargeUpgrades;
        globalTurretSettingCopy.rechargeUpgrIncr = globalTurretSetting.rechargeUpgrIncr;
        globalTurretSettingCopy.rechargeUpgrCost = globalTurretSetting.rechargeUpgrCost;

        globalTurretSettingCopy.accuracyUpgrades = globalTurretSetting.accuracyUpgrades;
        globalTurretSettingCopy.accuracyUpgrIncr = globalTurretSetting.accuracyUpgrIncr;
        globalTurretSettingCopy.accuracyUpgrCost = globalTurretSetting.accuracyUpgrCost;

        globalTurretSettingCopy.burstUpgrades = globalTurretSetting.burstUpgrades;
        globalTurretSettingCopy.burstUpgrIncr = globalTurretSetting.burstUpgrIncr;
        globalTurretSettingCopy.burstUpgrCost = globalTurretSetting.burstUpgrCost;

        globalTurretSettingCopy.speedUpgrades = globalTurretSetting.speedUpgrades;
        globalTurretSettingCopy.speedUpgrIncr = globalTurretSetting.speedUpgrIncr;
        globalTurretSettingCopy.speedUpgrCost = globalTurretSetting.speedUpgrCost;

        globalTurretSettingCopy.timesRangeUpgraded = globalTurretSetting.timesRangeUpgraded;
        globalTurretSettingCopy.timesHullDamageUpgraded = globalTurretSetting.timesHullDamageUpgraded;
        globalTurretSettingCopy.timesShieldDamageUpgraded = globalTurretSetting.timesShieldDamageUpgraded;
        globalTurretSettingCopy.timesRechargeUpgraded = globalTurretSetting.timesRechargeUpgraded;
        globalTurretSettingCopy.timesAccuracyUpgraded = globalTurretSetting.timesAccuracyUpgraded;
        globalTurretSettingCopy.timesBurstUpgraded = globalTurretSetting.timesBurstUpgraded;
        globalTurretSettingCopy.timesSpeedUpgraded = globalTurretSetting.timesSpeedUpgraded;

        globalTurretSettingCopy.totalAmountUpgradePointsUsed = globalTurretSetting.totalAmountUpgradePointsUsed;

        // Appended last, so records loaded in save-list order rebuild each table in that order,
        // and a later record with a repeated name replaces the earlier one.
        globalSettings.Add(globalTurretSettingCopy);

    }

    /// <summary>
    /// Pulls the faction's stored values into one turret component, the reverse of
    /// SaveGlobalSettingsToList; turretEnumName itself is not written, and an item with no matching
    /// entry keeps all of its current values.
    /// </summary>
    public void LoadGlobalSettingsFromList(UpgradableItem upgradableItem, GameController.Faction factionItemBelongsTo)
    {

        List<GlobalTurretSettings> globalSettings = ReturnCorrectGlobalSettingsListBasedOnFaction(factionItemBelongsTo);

        // The scan does not stop at a match, so if two entries shared a name the later one would
        // be the one left on the item.
        for (int i = 0; i < globalSettings.Count; i++)
        {
            if (upgradableItem.turretEnumName == globalSettings[i].turretEnumName)
            {
                // This is the same field set as UpdateItemToGlobalSetting, written out inline, so
                // the two copies have to be changed together.
                upgradableItem.cost = globalSettings[i].cost;
                upgradableItem.rechargeTime = globalSettings[i].rechargeTime;
                upgradableItem.projectileSpeed = globalSettings[i].projectileSpeed;
                upgradableItem.accuracy = globalSettings[i].accuracy;
                upgradableItem.range = globalSettings[i].range;
                upgradableItem.shieldDamage = globalSettings[i].shieldDamage;
                upgradableItem.hullDamage = globalSettings[i].hullDamage;
                upgradableItem.burstRate = globalSettings[i].burstRate;
                upgradableItem.burstInterval = globalSettings[i].burstInterval;

                upgradableItem.returnCashPercentage = globalSettings[i].returnCashPercentage;
                upgradableItem.returnUpgrPointsPercentage = globalSettings[i].returnUpgrPointsPercentage;

                upgradableItem.rangeUpgrades = globalSettings[i].rangeUpgrades;
                upgradableItem.rangeUpgrIncr = globalSettings[i].rangeUpgrIncr;
                upgradableItem.rangeUpgrCost = globalSettings[i].rangeUpgrCost;

                upgradableItem.hullDamageUpgrades = globalSettings[i].hullDamageUpgrades;
                upgradableItem.hullDamageUpgrIncr = globalSettings[i].hullDamageUpgrIncr;
                upgradableItem.hullDamageUpgrCost = globalSettings[i].hullDamageUpgrCost;

                upgradableItem.shieldDamageUpgrades = globalSettings[i].shieldDamageUpgrades;
                upgradableItem.shieldDamageUpgrIncr = globalSettings[i].shieldDamageUpgrIncr;
                upgradableItem.shieldDamageUpgrCost = globalSettings[i].shieldDamageUpgrCost;

                upgradableItem.rechargeUpgrades = globalSettings[i].rechargeUpgrades;
                upgradableItem.rechargeUpgrIncr = globalSettings[i].rechargeUpgrIncr;
                upgradableItem.rechargeUpgrCost = globalSettings[i].rechargeUpgrCost;

                upgradableItem.accuracyUpgrades = globalSettings[i].accuracyUpgrades;
                upgradableItem.accuracyUpgrIncr = globalSettings[i].accuracyUpgrIncr;
                upgradableItem.accuracyUpgrCost = globalSettings[i].accuracyUpgrCost;

                upgradableItem.burstUpgrades = globalSettings[i].burstUpgrades;
                upgradableItem.burstUpgrIncr = globalSettings[i].burstUpgrIncr;
                upgradableItem.burstUpgrCost = globalSettings[i].burstUpgrCost;

                upgradableItem.speedUpgrades = globalSettings[i].speedUpgrades;
                upgradableItem.speedUpgrIncr = globalSettings[i].speedUpgrIncr;
                upgradableItem.speedUpgrCost = globalSettings[i].speedUpgrCost;

                upgradableItem.timesRangeUpgraded = globalSettings[i].timesRangeUpgraded;
                upgradableItem.timesHullDamageUpgraded = globalSettings[i].timesHullDamageUpgraded;
                upgradableItem.timesShieldDamageUpgraded = globalSettings[i].timesShieldDamageUpgraded;
                upgradableItem.timesRechargeUpgraded = globalSettings[i].timesRechargeUpgraded;
                upgradableItem.timesAccuracyUpgraded = globalSettings[i].timesAccuracyUpgraded;
                upgradableItem.timesBurstUpgraded = globalSettings[i].timesBurstUpgraded;
                upgradableItem.timesSpeedUpgraded = globalSettings[i].timesSpeedUpgraded;

                upgradableItem.totalAmountUpgradePointsUsed = globalSettings[i].totalAmountUpgradePointsUsed;

            }
        }
    }

    /// <summary>
    /// Pushes the player table's entry for this item's turret name onto every matching turret of
    /// each player ship in GameUnitsScanner and of each clone under UIVisibilityManager's
    /// savedUnitClones.
    /// </summary>
    public void LoadGlobalSettingsForAllPlayerShipUnitsFromList(UpgradableItem upgradableItem)
    {

        // Starts as a fresh object so the comparisons below have something to read even when no
        // entry matches; in that case turrets are compared against whatever turretEnumName the new
        // object starts with.
        GlobalTurretSettings globalTurretSetting = new GlobalTurretSettings();

        // first find the correct global setting.
        for (int i = 0; i < playerGlobalTurretSettingsList.Count; i++)
        {
            // No break, so the last matching entry is the one used.
            if (upgradableItem.turretEnumName == playerGlobalTurretSettingsList[i].turretEnumName)
            {
                // UpdateItemToGlobalSetting only reads from this entry, so this method leaves the
                // player table unchanged.
                globalTurretSetting = playerGlobalTurretSettingsList[i];
            }
        }

        // Update all player ship turret slots
        for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
        {
            // Every ship in playerShipsList must carry a ShipAI with its slot lists set, otherwise
            // this line throws NullReferenceException.
            for (int j = 0; j < GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                // Empty slots are skipped; only the first child of an occupied slot is examined,
                // so any further children of that slot are not updated.
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    // The first child must carry an UpgradableItem, otherwise reading
                    // turretEnumName throws NullReferenceException.
                    if (globalTurretSetting.turretEnumName == GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        // Only turrets whose name equals the chosen entry's name are overwritten;
                        // other turret types on the same ship keep their values.
                        UpdateItemToGlobalSetting(globalTurretSetting, GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
            // pdTurretSlots follow the same empty-slot and first-child rules as turretSlots.
            for (int j = 0; j < GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }
            }
            // hangarSlots use the same rules, so a hangar's first child also needs an
            // UpgradableItem and is updated when its turretEnumName matches.
            for (int j = 0; j < GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
        }

        // Update second menu clone ships turret slots

        for (int i = 0; i < UIVisibilityManager.instance.savedUnitClones.transform.childCount; i++)
        {
            // Clones are the direct children of savedUnitClones; each must carry a ShipAI, and its
            // three slot kinds are walked with the same rules as the live ships, so after this
            // call the clones match them.
            for (int j = 0; j < UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                if (UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
            for (int j = 0; j < UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }
            }
            for (int j = 0; j < UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
        }

    }

    /// <summary>
    /// Overload that skips the table lookup and pushes the given settings object as it is; the
    /// object need not be in any table and its faction is not checked, so only player ships and
    /// clones are updated whichever table it came from.
    /// </summary>
    public void LoadGlobalSettingsForAllPlayerShipUnitsFromList(GlobalTurretSettings globalTurretSetting)
    {
        // Update all player ship turret slots
        for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
        {
            // Same walk as the UpgradableItem overload: all player ships first, then each clone,
            // with turretSlots, pdTurretSlots and hangarSlots in that order for each.
            for (int j = 0; j < GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    // The setting's turretEnumName is the only filter; with five matching turrets
                    // across all player ships, UpdateItemToGlobalSetting runs five times with the
                    // same source.
                    if (globalTurretSetting.turretEnumName == GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
            for (int j = 0; j < GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }
            }
            for (int j = 0; j < GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, GameUnitsScanner.instance.playerShipsList[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
        }

        // Update second menu clone ships turret slots
        for (int i = 0; i < UIVisibilityManager.instance.savedUnitClones.transform.childCount; i++)
        {
            // The clone pass repeats the one in the overload above, so a change to the slot rules
            // there has to be made here as well.
            for (int j = 0; j < UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                if (UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
            for (int j = 0; j < UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }
            }
            for (int j = 0; j < UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, UIVisibilityManager.instance.savedUnitClones.transform.GetChild(i).GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
        }

    }

    /// <summary>
    /// Applies every player table entry to one unit's slots; only the player table is read,
    /// whatever faction the unit belongs to.
    /// </summary>
    public void LoadGlobalSettingsForPlayerUnit(GameObject unitToLoadFor)
    {
        // Objects without a ShipAI have no slots to update, so the method returns without effect.
        if (unitToLoadFor.GetComponent<ShipAI>() == null)
        {
            return;
        }

        // Update all player ship turret slots
        for (int i = 0; i < playerGlobalTurretSettingsList.Count; i++)
        {
            // The outer loop is over table entries and the inner loops over slots, so each
            // occupied slot is compared once per entry; with 10 entries and a unit holding 4
            // turretSlots, 2 pdTurretSlots and 1 hangarSlot that is 70 comparisons.
            for (int j = 0; j < unitToLoadFor.GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                if (unitToLoadFor.GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    // As in the fleet-wide methods, the first child of an occupied slot must have
                    // an UpgradableItem or this comparison throws.
                    if (playerGlobalTurretSettingsList[i].turretEnumName == unitToLoadFor.GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        // Entries in the player table are matched in list order, so if two entries
                        // shared a name the later one would be the values left on the turret.
                        UpdateItemToGlobalSetting(playerGlobalTurretSettingsList[i], unitToLoadFor.GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
            for (int j = 0; j < unitToLoadFor.GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (unitToLoadFor.GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    if (playerGlobalTurretSettingsList[i].turretEnumName == unitToLoadFor.GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(playerGlobalTurretSettingsList[i], unitToLoadFor.GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }
            }
            for (int j = 0; j < unitToLoadFor.GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (unitToLoadFor.GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    if (playerGlobalTurretSettingsList[i].turretEnumName == unitToLoadFor.GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(playerGlobalTurretSettingsList[i], unitToLoadFor.GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
        }
    }

    /// <summary>
    /// Pushes one settings object onto every matching turret on the ships of one non-player
    /// faction; the faction only selects the ship list and is not used to look anything up in the
    /// tables.
    /// </summary>
    public void LoadGlobalSettingsForAllEnemyShipUnitsFromList(GlobalTurretSettings globalTurretSetting, GameController.Faction faction)
    {

        // Stays null for Player or any faction not listed below, and the loop's unitList.Count
        // then throws NullReferenceException, so callers must pass one of the six factions handled
        // here.
        List<GameObject> unitList = null;

        // Each faction maps to its own ship list in GameUnitsScanner, read at call time, so ships
        // added to that list afterwards are not updated by this call.
        if (faction == GameController.Faction.Schillae)
        {
            unitList = GameUnitsScanner.instance.schillaeShipsList;
        }
        else if (faction == GameController.Faction.Trolgar)
        {
            unitList = GameUnitsScanner.instance.trolgarShipsList;
        }
        else if (faction == GameController.Faction.Celestial)
        {
            unitList = GameUnitsScanner.instance.celestialShipsList;
        }
        else if (faction == GameController.Faction.Wanderer)
        {
            unitList = GameUnitsScanner.instance.wandererShipsList;
        }
        else if (faction == GameController.Faction.Unknown)
        {
            unitList = GameUnitsScanner.instance.unknownShipsList;
        }
        else if (faction == GameController.Faction.Guardian)
        {
            unitList = GameUnitsScanner.instance.guardianShipsList;
        }

        // Update all Enemy ship turret slots
        for (int i = 0; i < unitList.Count; i++)
        {
            // Same three slot walks as the player methods, but there is no clone pass; only ships
            // currently in the selected list change.
            for (int j = 0; j < unitList[i].GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                if (unitList[i].GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    // Matching is by turretEnumName alone, and each occupied slot's first child
                    // must carry an UpgradableItem.
                    if (globalTurretSetting.turretEnumName == unitList[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, unitList[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
            for (int j = 0; j < unitList[i].GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (unitList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == unitList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, unitList[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }
            }
            for (int j = 0; j < unitList[i].GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (unitList[i].GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    if (globalTurretSetting.turretEnumName == unitList[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>().turretEnumName)
                    {
                        UpdateItemToGlobalSetting(globalTurretSetting, unitList[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<UpgradableItem>());
                    }
                }

            }
        }
    }

    /// <summary>
    /// Overwrites one live turret with an entry's values: every stat, upgrade and counter field but
    /// never turretEnumName, so names must already match, as each caller in this class checks
    /// before calling.
    /// </summary>
    private void UpdateItemToGlobalSetting(GlobalTurretSettings globalItemSetting, UpgradableItem upgradableItem)
    {

        // The source is only read, so one entry can be applied to any number of turrets in a row.
        upgradableItem.cost = globalItemSetting.cost;
        upgradableItem.rechargeTime = globalItemSetting.rechargeTime;
        upgradableItem.projectileSpeed = globalItemSetting.projectileSpeed;
        upgradableItem.accuracy = globalItemSetting.accuracy;
        upgradableItem.range = globalItemSetting.range;
        upgradableItem.shieldDamage = globalItemSetting.shieldDamage;
        upgradableItem.hullDamage = globalItemSetting.hullDamage;
        upgradableItem.burstRate = globalItemSetting.burstRate;
        upgradableItem.burstInterval = globalItemSetting.burstInterval;

        // Both percentage fields come from the entry too, so they follow the table rather than the
        // turret's own earlier values.
        upgradableItem.returnCashPercentage = globalItemSetting.returnCashPercentage;
        upgradableItem.returnUpgrPointsPercentage = globalItemSetting.returnUpgrPointsPercentage;

        upgradableItem.rangeUpgrades = globalItemSetting.rangeUpgrades;
        upgradableItem.rangeUpgrIncr = globalItemSetting.rangeUpgrIncr;
        upgradableItem.rangeUpgrCost = globalItemSetting.rangeUpgrCost;

        upgradableItem.hullDamageUpgrades = globalItemSetting.hullDamageUpgrades;
        upgradableItem.hullDamageUpgrIncr = globalItemSetting.hullDamageUpgrIncr;
        upgradableItem.hullDamageUpgrCost = globalItemSetting.hullDamageUpgrCost;

        upgradableItem.shieldDamageUpgrades = globalItemSetting.shieldDamageUpgrades;
        upgradableItem.shieldDamageUpgrIncr = globalItemSetting.shieldDamageUpgrIncr;
        upgradableItem.shieldDamageUpgrCost = globalItemSetting.shieldDamageUpgrCost;

        upgradableItem.rechargeUpgrades = globalItemSetting.rechargeUpgrades;
        upgradableItem.rechargeUpgrIncr = globalItemSetting.rechargeUpgrIncr;
        upgradableItem.rechargeUpgrCost = globalItemSetting.rechargeUpgrCost;

        upgradableItem.accuracyUpgrades = globalItemSetting.accuracyUpgrades;
        upgradableItem.accuracyUpgrIncr = globalItemSetting.accuracyUpgrIncr;
        upgradableItem.accuracyUpgrCost = globalItemSetting.accuracyUpgrCost;

        upgradableItem.burstUpgrades = globalItemSetting.burstUpgrades;
        upgradableItem.burstUpgrIncr = globalItemSetting.burstUpgrIncr;
        upgradableItem.burstUpgrCost = globalItemSetting.burstUpgrCost;

        upgradableItem.speedUpgrades = globalItemSetting.speedUpgrades;
        upgradableItem.speedUpgrIncr = globalItemSetting.speedUpgrIncr;
        upgradableItem.speedUpgrCost = globalItemSetting.speedUpgrCost;

        // Upgrade counters are overwritten as well, so a turret takes the table's counts rather
        // than keeping its own.
        upgradableItem.timesRangeUpgraded = globalItemSetting.timesRangeUpgraded;
        upgradableItem.timesHullDamageUpgraded = globalItemSetting.timesHullDamageUpgraded;
        upgradableItem.timesShieldDamageUpgraded = globalItemSetting.timesShieldDamageUpgraded;
        upgradableItem.timesRechargeUpgraded = globalItemSetting.timesRechargeUpgraded;
        upgradableItem.timesAccuracyUpgraded = globalItemSetting.timesAccuracyUpgraded;
        upgradableItem.timesBurstUpgraded = globalItemSetting.timesBurstUpgraded;
        upgradableItem.timesSpeedUpgraded = globalItemSetting.timesSpeedUpgraded;

        // Last field of the shared set; it has to stay in step with the copy lists in the save,
        // load and search methods.
        upgradableItem.totalAmountUpgradePointsUsed = globalItemSetting.totalAmountUpgradePointsUsed;

    }
    /// <summary>
    /// Returns the faction's entry for this turret name, creating and appending one from the item's
    /// current values when none exists; unlike the replace methods, an existing entry is returned
    /// untouched, so later values on the item do not reach the table through this call.
    /// </summary>
    public GlobalTurretSettings SearchOrCreateGlobalTurretSetting(UpgradableItem upgradableItem, GameController.Faction factionItemBelongsTo)
    {
        // A faction outside the seven handled gives null, and the loop below throws
        // NullReferenceException.
        List<GlobalTurretSettings> globalSettings = ReturnCorrectGlobalSettingsListBasedOnFaction(factionItemBelongsTo);

        for (int i = 0; i < globalSettings.Count; i++)
        {
            if (upgradableItem.turretEnumName == globalSettings[i].turretEnumName)
            {
                // Returns the first match and stops, so repeated calls for the same name keep
                // returning the entry that was added first.
                return globalSettings[i];
            }
        }

        // Reached only when no entry has this name; a table [A, B] asked for C gains a third entry
        // built from the item.
        GlobalTurretSettings globalTurretSetting = new GlobalTurretSettings();

        globalTurretSetting.turretEnumName = upgradableItem.turretEnumName;

        globalTurretSetting.cost = upgradableItem.cost;
        globalTurretSetting.rechargeTime = upgradableItem.rechargeTime;
        globalTurretSetting.projectileSpeed = upgradableItem.projectileSpeed;
        globalTurretSetting.accuracy = upgradableItem.accuracy;
        globalTurretSetting.range = upgradableItem.range;
        globalTurretSetting.shieldDamage = upgradableItem.shieldDamage;
        globalTurretSetting.hullDamage = upgradableItem.hullDamage;
        globalTurretSetting.burstRate = upgradableItem.burstRate;
        globalTurretSetting.burstInterval = upgradableItem.burstInterval;

        globalTurretSetting.returnCashPercentage = upgradableItem.returnCashPercentage;
        globalTurretSetting.returnUpgrPointsPercentage = upgradableItem.returnUpgrPointsPercentage;

        globalTurretSetting.rangeUpgrades = upgradableItem.rangeUpgrades;
        globalTurretSetting.rangeUpgrIncr = upgradableItem.rangeUpgrIncr;
        globalTurretSetting.rangeUpgrCost = upgradableItem.rangeUpgrCost;

        globalTurretSetting.hullDamageUpgrades = upgradableItem.hullDamageUpgrades;
        globalTurretSetting.hullDamageUpgrIncr = upgradableItem.hullDamageUpgrIncr;
        globalTurretSetting.hullDamageUpgrCost = upgradableItem.hullDamageUpgrCost;

        globalTurretSetting.shieldDamageUpgrades = upgradableItem.shieldDamageUpgrades;
        globalTurretSetting.shieldDamageUpgrIncr = upgradableItem.shieldDamageUpgrIncr;
        globalTurretSetting.shieldDamageUpgrCost = upgradableItem.shieldDamageUpgrCost;

        globalTurretSetting.rechargeUpgrades = upgradableItem.rechargeUpgrades;
        globalTurretSetting.rechargeUpgrIncr = upgradableItem.rechargeUpgrIncr;
        globalTurretSetting.rechargeUpgrCost = upgradableItem.rechargeUpgrCost;

        globalTurretSetting.accuracyUpgrades = upgradableItem.accuracyUpgrades;
        globalTurretSetting.accuracyUpgrIncr = upgradableItem.accuracyUpgrIncr;
        globalTurretSetting.accuracyUpgrCost = upgradableItem.accuracyUpgrCost;

        globalTurretSetting.burstUpgrades = upgradableItem.burstUpgrades;
        globalTurretSetting.burstUpgrIncr = upgradableItem.burstUpgrIncr;
        globalTurretSetting.burstUpgrCost = upgradableItem.burstUpgrCost;

        globalTurretSetting.speedUpgrades = upgradableItem.speedUpgrades;
        globalTurretSetting.speedUpgrIncr = upgradableItem.speedUpgrIncr;
        globalTurretSetting.speedUpgrCost = upgradableItem.speedUpgrCost;

        globalTurretSetting.timesRangeUpgraded = upgradableItem.timesRangeUpgraded;
        globalTurretSetting.timesHullDamageUpgraded = upgradableItem.timesHullDamageUpgraded;
        globalTurretSetting.timesShieldDamageUpgraded = upgradableItem.timesShieldDamageUpgraded;
        globalTurretSetting.timesRechargeUpgraded = upgradableItem.timesRechargeUpgraded;
        globalTurretSetting.timesAccuracyUpgraded = upgradableItem.timesAccuracyUpgraded;
        globalTurretSetting.timesBurstUpgraded = upgradableItem.timesBurstUpgraded;
        globalTurretSetting.timesSpeedUpgraded = upgradableItem.timesSpeedUpgraded;

        globalTurretSetting.totalAmountUpgradePointsUsed = upgradableItem.totalAmountUpgradePointsUsed;

        // Appended so the next call with this name finds it in the loop above and returns it
        // instead of creating another.
        globalSettings.Add(globalTurretSetting);

        return globalTurretSetting;
    }

    /// <summary>
    /// Maps a faction to its table through a fixed chain of comparisons; each of the seven factions
    /// has its own list, so Faction.Trolgar gives trolgarGlobalTurretSettingsList, and no two of
    /// them share one.
    /// </summary>
    private List<GlobalTurretSettings> ReturnCorrectGlobalSettingsListBasedOnFaction(GameController.Faction factionItemBelongsTo)
    {

        if (factionItemBelongsTo == GameController.Faction.Player)
        {
            return playerGlobalTurretSettingsList;
        }
        else if (factionItemBelongsTo == GameController.Faction.Schillae)
        {
            return schillaeGlobalTurretSettingsList;
        }
        else if (factionItemBelongsTo == GameController.Faction.Trolgar)
        {
            return trolgarGlobalTurretSettingsList;
        }
        else if (factionItemBelongsTo == GameController.Faction.Celestial)
        {
            return celestialGlobalTurretSettingsList;
        }
        else if (factionItemBelongsTo == GameController.Faction.Wanderer)
        {
            return wandererGlobalTurretSettingsList;
        }
        else if (factionItemBelongsTo == GameController.Faction.Unknown)
        {
            return unknownGlobalTurretSettingsList;
        }
        else if (factionItemBelongsTo == GameController.Faction.Guardian)
        {
            return guardianGlobalTurretSettingsList;
        }

        // Any other faction value falls through to null; every caller in this class reads Count on
        // the result straight away, so a new faction needs both a list and a branch here.
        return null;
    }

    void OnDestroy()
    {
        // Removes the handler added in Start; SaveEvent is static, so without this it would keep a
        // reference to this component and call SaveFunction after it is destroyed.
        SaveMaster.SaveEvent -= SaveFunction;
    }

    /// <summary>
    /// Handler for SaveMaster.SaveEvent; sender and args are not read. It walks the seven tables in
    /// a fixed order, Player first and Guardian last, writing one record per entry, so the scene's
    /// save list receives the records in that order.
    /// </summary>
    void SaveFunction(System.Object sender, System.EventArgs args)
    {
        // This function should take the global turret cache list, and copy it to SaveMaster.instance.GetListForScene().savedGlobalTurretSettings

        for (int i = 0; i < playerGlobalTurretSettingsList.Count; i++)
        {
            // Each loop passes the faction of the table it walks, and that is what the record
            // stores as its faction.
            SaveGlobalTurretSettingToDisk(playerGlobalTurretSettingsList[i], GameController.Faction.Player);
        }

        for (int i = 0; i < schillaeGlobalTurretSettingsList.Count; i++)
        {
            SaveGlobalTurretSettingToDisk(schillaeGlobalTurretSettingsList[i], GameController.Faction.Schillae);
        }

        for (int i = 0; i < trolgarGlobalTurretSettingsList.Count; i++)
        {
            SaveGlobalTurretSettingToDisk(trolgarGlobalTurretSettingsList[i], GameController.Faction.Trolgar);
        }

        for (int i = 0; i < celestialGlobalTurretSettingsList.Count; i++)
        {
            SaveGlobalTurretSettingToDisk(celestialGlobalTurretSettingsList[i], GameController.Faction.Celestial);
        }

        for (int i = 0; i < wandererGlobalTurretSettingsList.Count; i++)
        {
            SaveGlobalTurretSettingToDisk(wandererGlobalTurretSettingsList[i], GameController.Faction.Wanderer);
        }

        for (int i = 0; i < unknownGlobalTurretSettingsList.Count; i++)
        {
            SaveGlobalTurretSettingToDisk(unknownGlobalTurretSettingsList[i], GameController.Faction.Unknown);
        }

        for (int i = 0; i < guardianGlobalTurretSettingsList.Count; i++)
        {
            // An empty table writes nothing, so a faction that never got entries leaves no records
            // in the save.
            SaveGlobalTurretSettingToDisk(guardianGlobalTurretSettingsList[i], GameController.Faction.Guardian);
        }

    }

    /// <summary>
    /// Converts one entry into a SavedGlobalTurretSettings record and appends it to the scene's
    /// save list; enum values are stored as their names, which LoadGlobalSettingsToListFromDisk
    /// turns back with Enum.Parse.
    /// </summary>
    private void SaveGlobalTurretSettingToDisk(GlobalTurretSettings globalItemSetting, GameController.Faction factionItemBelongsTo)
    {
        SavedGlobalTurretSettings newGlobalItemSetting = new SavedGlobalTurretSettings();

        // Faction stored as its enum name string, taken from the argument rather than from the
        // entry.
        newGlobalItemSetting.faction = factionItemBelongsTo.ToString();

        // Turret name stored as a string, the form Enum.Parse reads back on load; a name saved
        // before an enum member was renamed no longer parses and makes that load throw.
        newGlobalItemSetting.turretEnumName = globalItemSetting.turretEnumName.ToString();

        // Numeric fields are assigned directly, so the record and entry field types must stay
        // assignable to each other.
        newGlobalItemSetting.cost = globalItemSetting.cost;
        newGlobalItemSetting.rechargeTime = globalItemSetting.rechargeTime;
        newGlobalItemSetting.projectileSpeed = globalItemSetting.projectileSpeed;
        newGlobalItemSetting.accuracy = globalItemSetting.accuracy;
        newGlobalItemSetting.range = globalItemSetting.range;
        newGlobalItemSetting.shieldDamage = globalItemSetting.shieldDamage;
        newGlobalItemSetting.hullDamage = globalItemSetting.hullDamage;
        newGlobalItemSetting.burstRate = globalItemSetting.burstRate;
        newGlobalItemSetting.burstInterval = globalItemSetting.burstInterval;

        newGlobalItemSetting.returnCashPercentage = globalItemSetting.returnCashPercentage;
        newGlobalItemSetting.returnUpgrPointsPercentage = globalItemSetting.returnUpgrPointsPercentage;

        newGlobalItemSetting.rangeUpgrades = globalItemSetting.rangeUpgrades;
        newGlobalItemSetting.rangeUpgrIncr = globalItemSetting.rangeUpgrIncr;
        newGlobalItemSetting.rangeUpgrCost = globalItemSetting.rangeUpgrCost;

        newGlobalItemSetting.hullDamageUpgrades = globalItemSetting.hullDamageUpgrades;
        newGlobalItemSetting.hullDamageUpgrIncr = globalItemSetting.hullDamageUpgrIncr;
        newGlobalItemSetting.hullDamageUpgrCost = globalItemSetting.hullDamageUpgrCost;

        newGlobalItemSetting.shieldDamageUpgrades = globalItemSetting.shieldDamageUpgrades;
        newGlobalItemSetting.shieldDamageUpgrIncr = globalItemSetting.shieldDamageUpgrIncr;
        newGlobalItemSetting.shieldDamageUpgrCost = globalItemSetting.shieldDamageUpgrCost;

        newGlobalItemSetting.rechargeUpgrades = globalItemSetting.rechargeUpgrades;
        newGlobalItemSetting.rechargeUpgrIncr = globalItemSetting.rechargeUpgrIncr;
        newGlobalItemSetting.rechargeUpgrCost = globalItemSetting.rechargeUpgrCost;

        newGlobalItemSetting.accuracyUpgrades = globalItemSetting.accuracyUpgrades;
        newGlobalItemSetting.accuracyUpgrIncr = globalItemSetting.accuracyUpgrIncr;
        newGlobalItemSetting.accuracyUpgrCost = globalItemSetting.accuracyUpgrCost;

        newGlobalItemSetting.burstUpgrades = globalItemSetting.burstUpgrades;
        newGlobalItemSetting.burstUpgrIncr = globalItemSetting.burstUpgrIncr;
        newGlobalItemSetting.burstUpgrCost = globalItemSetting.burstUpgrCost;

        newGlobalItemSetting.speedUpgrades = globalItemSetting.speedUpgrades;
        newGlobalItemSetting.speedUpgrIncr = globalItemSetting.speedUpgrIncr;
        newGlobalItemSetting.speedUpgrCost = globalItemSetting.speedUpgrCost;

        newGlobalItemSetting.timesRangeUpgraded = globalItemSetting.timesRangeUpgraded;
        newGlobalItemSetting.timesHullDamageUpgraded = globalItemSetting.timesHullDamageUpgraded;
        newGlobalItemSetting.timesShieldDamageUpgraded = globalItemSetting.timesShieldDamageUpgraded;
        newGlobalItemSetting.timesRechargeUpgraded = globalItemSetting.timesRechargeUpgraded;
        newGlobalItemSetting.timesAccuracyUpgraded = globalItemSetting.timesAccuracyUpgraded;
        newGlobalItemSetting.timesBurstUpgraded = globalItemSetting.timesBurstUpgraded;
        newGlobalItemSetting.timesSpeedUpgraded = globalItemSetting.timesSpeedUpgraded;

        newGlobalItemSetting.totalAmountUpgradePointsUsed = globalItemSetting.totalAmountUpgradePointsUsed;

        // GetListForScene is called once per record, and Add appends, so each record goes to the
        // end of whatever list SaveMaster returns at that moment.
        SaveMaster.instance.GetListForScene().savedGlobalTurretSettings.Add(newGlobalItemSetting);

    }
}
