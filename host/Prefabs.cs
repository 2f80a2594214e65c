// The prefabs the scenes hold or load (Resources), built once per boot from the game's own components, blank art.
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
    }
}
