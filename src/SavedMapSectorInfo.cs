/// <summary>
/// Serializable state of one map sector: its ID, owner and attacker names, attack counters and
/// selection flags.
/// </summary>
[System.Serializable]
public class SavedMapSectorInfo
{
	public string sectorID;
	public string ownedBy;
	public string attackedBy;

	public int amountEnemyWavesIncoming;
	public int turnsBeenUnderEnemyAttack;

	public bool isSelectable;
	public bool isUnderEnemyAttack;

	public SavedMapSectorInfo() { }
}
