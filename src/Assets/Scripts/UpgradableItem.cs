using UnityEngine;

//Base of the items that can be upgraded and placed in slots (turrets, lasers, hangars); GlobalTurretSettings copies these stats per turret type
public class UpgradableItem : MonoBehaviour {

    //the item type whose upgrades GlobalTurretUpgrades shares (None: no shared settings; Unnamed: units spawn it without them; Battlestation: kept its own)
    public enum TurretName { None, Unnamed, Battlestation, ProjectileTurret, PointDefenseTurret, FighterHangar, LaserTurret, MissileTurret, BoardingHangar }

    public TurretName turretEnumName;
    public GameObject itemIcon; //icon shown in the slot menus

    public int cost;
    public float returnCashPercentage;
    public float returnUpgrPointsPercentage;
    public float rechargeTime; //original recharge time
    public float projectileSpeed;
    public float accuracy; //accuracy is an inversed variable, the lower the better
    public float range;
    public float shieldDamage;
    public float hullDamage;
    public int burstRate; //how many bolts are fired at any one time
    public float burstInterval; //ie. the time between each bolt if you will be firing enough at a time (must be higher than the frame duration otherwise it isn't reached and all the bolts fire simultaniously)
    //upgrade specifics (so how many upgrades a turret can have and the increase it gives to the stats, also saving the amount of times a turret has been upgraded which is done below)
    public int rangeUpgrades;
    public float rangeUpgrIncr;
    public int rangeUpgrCost;
    public int hullDamageUpgrades;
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
    public int timesRangeUpgraded;
    public int timesHullDamageUpgraded;
    public int timesShieldDamageUpgraded;
    public int timesRechargeUpgraded;
    public int timesAccuracyUpgraded;
    public int timesBurstUpgraded;
    public int timesSpeedUpgraded;
    public int totalAmountUpgradePointsUsed; //use to restart a turret, how can you return upgrade points to it otherwise (you need to be able to reset a turret)
}
