// The battle scene, Main: its world and controllers (the UI is in SceneTable.MainUI.cs).
using UnityEngine;

public static partial class SceneTable
{
    static void BuildMain()
    {
        MusicManagerObject();
        BuildMainUI();
    }
}
