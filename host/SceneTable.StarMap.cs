// The campaign scenes: the star map and the score screen.
using UnityEngine;

public static partial class SceneTable
{
    static void BuildStarMap() { MusicManagerObject(); }

    static void BuildScoreScreen() { MusicManagerObject(); }
}
