/// <summary>
/// Serializable pair of strings naming a button slot and an object.
/// </summary>
[System.Serializable]
public class SavedBattlestationIcon 
{ 
	public string buttonSlot;
	public string objectName;

	public SavedBattlestationIcon() { }
}
