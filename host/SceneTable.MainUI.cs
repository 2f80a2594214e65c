// The battle scene's UI: MainUICanvas and the menus the battle's components find.
using UnityEngine;

public static partial class SceneTable
{
    static void BuildMainUI()
    {
    }
}
