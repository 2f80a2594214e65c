/// <summary>
/// Serializable save record of one fighter. Its position, hull, shield, marines, cost and AI
/// settings are kept as plain fields and text.
/// </summary>
[System.Serializable]
public class SavedFighter
{
	public string objectName;
	public string faction;
	/// <summary>
	/// The home hangar and target ship are kept as integer IDs rather than object references.
	/// </summary>
	public int homeHangarInstanceID;
	public int targetShipUnitID;

	public float positionX;
	public float positionY;
	public float positionZ;
	public float rotationZ;

	public float hullAmount;
	public float shieldAmount;
	public float maxHullAmount;
	public float maxShieldAmount;
	public float maxHullAmountOriginal;
	public float maxShieldAmountOriginal;
	public int amountMarines;
	public int amountMarinesOriginal;
	public int cost;
	public int originalCost;
	public bool originalValuesSet;
	public float engineOriginalRotation;

	public string shipAIshipBehavior;
	public string shipAIshipAttackBehavior;
	public string shipAIshipTargetBehavior;
	public string shipAIShipState;

	public bool isScoutUnit;
	public float aliveTimeLeft;

	public SavedFighter() {}
}
