using UnityEngine;
using Facepunch.Steamworks;

//This is a class which is used in the save data, saves the base settings for a turret
public class GlobalTurretSettings {

    /// <summary>
    /// Fields with no initializer stay at the C# default until assigned; the stats below start at
    /// 2.
    /// </summary>
    public UpgradableItem.TurretName turretEnumName;
    public int cost;
    public float returnCashPercentage;
    public float returnUpgrPointsPercentage;
    public float rechargeTime = 2f; //original recharge time
    public float projectileSpeed = 2f;
    public float accuracy = 2f; //accuracy is an inversed variable, the lower the better
    public float range = 2f;
    public float shieldDamage = 2f;
    public float hullDamage = 2f;
    public int burstRate = 2; //how many bolts are fired at any one time
    public float burstInterval = 2f; //ie. the time between each bolt if you will be firing enough at a time (must be higher than the frame duration otherwise it isn't reached and all the bolts fire simultaniously)
    //upgrade specifics (so how many upgrades a turret can have and the increase it gives to the stats, also saving the amount of times a turret has been upgraded which is done below)
    public int rangeUpgrades;
    public float rangeUpgrIncr;
    public int rangeUpgrCost;
    public int hullDamageUpgrades;
    /// <summary>
    /// The hull, shield, accuracy and burst increments are ints, so each upgrade step adds a whole
    /// number, even to float stats.
    /// </summary>
    public int hullDamageUpgrIncr;
    public int hullDamageUpgrCost;
    public int shieldDamageUpgrades;
    public int shieldDamageUpgrIncr;
    public int shieldDamageUpgrCost;
    public int rechargeUpgrades;
    public float rechargeUpgrIncr;
    public int rechargeUpgrCost;
    public int accuracyUpgrades;
    public int accuracyUpgrIncr;
    public int accuracyUpgrCost;
    public int burstUpgrades;
    public int burstUpgrIncr;
    public int burstUpgrCost;
    public int speedUpgrades;
    public float speedUpgrIncr;
    public int speedUpgrCost;
    /// <summary>
    /// One counter per stat, tracking upgrades applied against the matching Upgrades, UpgrIncr and
    /// UpgrCost fields above.
    /// </summary>
    public int timesRangeUpgraded;
    public int timesHullDamageUpgraded;
    public int timesShieldDamageUpgraded;
    public int timesRechargeUpgraded;
    public int timesAccuracyUpgraded;
    public int timesBurstUpgraded;
    public int timesSpeedUpgraded;
    public int totalAmountUpgradePointsUsed; //use to restart a turret, how can you return upgrade points to it otherwise (you need to be able to reset a turret)
}
