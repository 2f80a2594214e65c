/// <summary>
/// Serializable pairing of a unit ID with a child index.
/// </summary>
[System.Serializable]
public class SavedDesignedUnit
{
	public int unitID;
	public int childIndex;

	public SavedDesignedUnit() {}
}
