using UnityEngine;

public class SkirmishController : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Tags the current game as a skirmish when this scene starts.
        LevelData.instance.gameCategory = LevelData.GameCategory.Skirmish;
    }    
}
