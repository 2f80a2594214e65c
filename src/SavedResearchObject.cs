/// <summary>
/// Serializable state of one research node, located by two child indices, with its research flags
/// and the time left.
/// </summary>
[System.Serializable]
public class SavedResearchObject
{
	public int treeAbilityChildIndex;
	public int researchTreeChildIndex;
	public bool isResearched;
	public bool isAvailableForResearch;
	public bool isUnderResearch;
	public float researchTimeLeft;

	public SavedResearchObject() {}
}
