/// <summary>
/// Serializable resource event: a name string and an X, Y, Z position, with no timer.
/// </summary>
[System.Serializable]
public class SavedResourceEvent
{
    public string randomEventSpecified;
    public float eventPositionX;
    public float eventPositionY;
    public float eventPositionZ;

    public SavedResourceEvent() {}
}
