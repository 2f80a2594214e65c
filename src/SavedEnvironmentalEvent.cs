/// <summary>
/// Serializable record of one environmental event: its name string, remaining time and X, Y, Z
/// position.
/// </summary>
[System.Serializable]
public class SavedEnvironmentalEvent
{
    public string randomEventSpecified;
    public float eventTimeLeft;
    public float eventPositionX;
    public float eventPositionY;
    public float eventPositionZ;

    public SavedEnvironmentalEvent() {}
}
