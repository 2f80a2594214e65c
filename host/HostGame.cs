// The start's moves: boot the first scene's persistent objects, call button handlers, run frames, report.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class HostGame
{
    // The first scene: the game's persistent objects, then MainMenu.
    public static void Boot(string dataDir)
    {
        PlayerLoop.Reset();
        Resources.Clear();
        Application.quitRequested = false;
        if (dataDir != null) Application.persistentDataPath = dataDir;
        SceneManager.sceneBuilder = SceneTable.Build;
        SceneManager.scenesInBuild.Clear();
        SceneManager.scenesInBuild.AddRange(SceneTable.BuildOrder);
        Prefabs.Register();
        SceneManager.LoadScene("Boot");
        PlayerLoop.Step();
        PlayerLoop.Step();
        SceneManager.LoadScene("MainMenu");
        Settle();
    }

    // Runs frames until no scene load is pending, then a second more, as a player waits after a click.
    public static void Settle()
    {
        PlayerLoop.Run(2f);
    }

    // "Component.Method", "Component.Method(ObjectName)" on the live component, or "+Component" on a new object.
    public static void Call(string call)
    {
        if (call.StartsWith("+"))
        {
            Type added = FindType(call.Substring(1));
            new GameObject(added.Name).AddComponent(added);
            return;
        }
        int dot = call.IndexOf('.');
        int paren = call.IndexOf('(');
        string typeName = call.Substring(0, dot);
        string methodName = paren < 0 ? call.Substring(dot + 1) : call.Substring(dot + 1, paren - dot - 1);
        string argument = paren < 0 ? null : call.Substring(paren + 1, call.Length - paren - 2);
        Type type = FindType(typeName);
        UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(type);
        if (target == null) throw new ArgumentException("No live " + typeName + " in scene " + SceneManager.GetActiveScene().name);
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
        object[] args = null;
        if (argument != null)
        {
            Type parameter = method.GetParameters()[0].ParameterType;
            GameObject named = GameObject.Find(argument);
            if (parameter == typeof(string)) args = new object[] { argument };
            else if (parameter == typeof(int)) args = new object[] { int.Parse(argument) };
            else if (parameter == typeof(GameObject)) args = new object[] { named };
            else args = new object[] { named.GetComponent(parameter) };
        }
        try { method.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static Type FindType(string name)
    {
        return typeof(LevelData).Assembly.GetTypes().First(t => t.Name == name);
    }

    public static string Status()
    {
        string status = "t=" + Mathf.RoundToInt(Time.time) + "s scene=" + SceneManager.GetActiveScene().name;
        if (GameController.instance == null || GameUnitsScanner.instance == null) return status;
        GameUnitsScanner scanner = GameUnitsScanner.instance;
        status += " cash=" + GameController.instance.localPlayerData.currentCash
            + " upgradePoints=" + GameController.instance.localPlayerData.currentUpgradePoints
            + " units: Player=" + scanner.allPlayerShips.Count + " Schillae=" + scanner.allSchillaeShipsList.Count
            + " Trolgar=" + scanner.allTrolgarShipsList.Count + " Celestial=" + scanner.allCelestialShipsList.Count
            + " Wanderer=" + scanner.allWandererShipsList.Count;
        if (scanner.battlestation != null)
            status += " buildQueue=" + scanner.battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>().unitsToBuildList.Count;
        if (CapturePointsController.instance != null)
            status += " points: " + string.Join(",", CapturePointsController.instance.capturePoints
                .Select(p => p.name + "=" + p.GetComponent<CapturePointScript>().ownedByFaction));
        return status;
    }

    // The player leaves: the app goes to the background first, as on a phone, then quits.
    public static void Quit()
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            go.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
    }
}
