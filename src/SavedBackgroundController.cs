/// <summary>
/// Serializable save record of which background is shown, by index.
/// </summary>
[System.Serializable]
public class SavedBackgroundController
{
	public int currentBGIndex;

	public SavedBackgroundController() {}
}
