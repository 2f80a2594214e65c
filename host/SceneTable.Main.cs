// The battle scene, Main.
using UnityEngine;

public static partial class SceneTable
{
    static void BuildMain() { MusicManagerObject(); }
}
