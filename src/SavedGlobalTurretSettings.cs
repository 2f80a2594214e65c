/// <summary>
/// Serializable copy of one faction's shared settings for a turret type. It holds every stat and
/// upgrade field of UpgradableItem except itemIcon, with the type name and faction kept as text.
/// </summary>
[System.Serializable]
public class SavedGlobalTurretSettings
{
	public string turretEnumName;
	public string faction;
	public int cost;
	public float returnCashPercentage;
	public float returnUpgrPointsPercentage;
	public float rechargeTime;
	public float projectileSpeed;
	public float accuracy;
	public float range;
	public float shieldDamage;
	public float hullDamage;
	public int burstRate;
	public float burstInterval;
	/// <summary>
	/// For each stat there are three fields: how many upgrades are allowed, the gain each one
	/// gives, and their cost. The times...Upgraded fields below count those already bought.
	/// </summary>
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
	public int totalAmountUpgradePointsUsed;

	public SavedGlobalTurretSettings() {}
}
