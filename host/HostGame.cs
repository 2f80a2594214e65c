// The start's moves: boot the first scene's persistent objects, call button handlers, move the pointer, press keys,
// type, run frames, report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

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
        // The project's script execution order: GameController starts after AIController, so the XP bonuses its Start adds
        // come on top of the start cash that AIController's Start sets.
        PlayerLoop.executionOrder[typeof(GameController)] = 1;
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

    // "Component.Method", "Component.Method(ObjectName)" or "Component.field=VALUE" on the live component, with
    // "@ObjectName" after the member on that object's (the engine's components too, "Toggle.OnPointerClick@Name"; a
    // handler that takes a pointer event gets one at the pointer), or "+Component" on a new object.
    public static void Call(string call)
    {
        if (call.StartsWith("+"))
        {
            Type added = FindType(call.Substring(1));
            new GameObject(added.Name).AddComponent(added);
            return;
        }
        int equals = call.IndexOf('=');
        string value = equals < 0 ? null : call.Substring(equals + 1);
        string member = equals < 0 ? call : call.Substring(0, equals);
        int at = member.IndexOf('@');
        string objectName = at < 0 ? null : member.Substring(at + 1);
        member = at < 0 ? member : member.Substring(0, at);
        int dot = member.IndexOf('.');
        int paren = member.IndexOf('(');
        string typeName = member.Substring(0, dot);
        string methodName = paren < 0 ? member.Substring(dot + 1) : member.Substring(dot + 1, paren - dot - 1);
        string argument = paren < 0 ? null : member.Substring(paren + 1, member.Length - paren - 2);
        Type type = FindType(typeName);
        UnityEngine.Object target = objectName == null ? UnityEngine.Object.FindObjectOfType(type) : Named(objectName)?.GetComponent(type);
        if (target == null) throw new ArgumentException("No live " + typeName + (objectName == null ? "" : " on " + objectName) + " in scene " + SceneManager.GetActiveScene().name);
        if (value != null)
        {
            FieldInfo field = type.GetField(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            return;
        }
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == methodName && m.GetParameters().Count(p => p.ParameterType != typeof(PointerEventData)) == (argument == null ? 0 : 1));
        object[] args = null;
        if (argument != null)
        {
            Type parameter = method.GetParameters()[0].ParameterType;
            GameObject named = Named(argument);
            if (parameter == typeof(string)) args = new object[] { argument };
            else if (parameter == typeof(int)) args = new object[] { int.Parse(argument) };
            else if (named == null) throw new ArgumentException("No object named " + argument + " in scene " + SceneManager.GetActiveScene().name);
            else if (parameter == typeof(GameObject)) args = new object[] { named };
            else args = new object[] { named.GetComponent(parameter) };
        }
        else if (method.GetParameters().Length == 1) args = new object[] { new PointerEventData(EventSystem.current) { position = Input.mousePosition } };
        try { method.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    // The live object named Name, or with "Name#N" the Nth of that name, as a player picks one of several alike.
    static GameObject Named(string name)
    {
        int hash = name.LastIndexOf('#');
        if (hash < 0) return GameObject.Find(name);
        return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.name == name.Substring(0, hash)).ElementAtOrDefault(int.Parse(name.Substring(hash + 1)) - 1);
    }

    // The player's hands on the stand-in's Input: "--mouse ObjectName" or "--mouse X,Y" puts the pointer over the object
    // or the world point (through the main camera; a UI object's point is on the screen already); "--key K" presses K (a
    // KeyCode: Mouse0, Mouse1 are the buttons) for one frame, "--hold K" / "--release K" keep it down between;
    // "--type ObjectName TEXT" types into its InputField. The player's eyes: "--show ObjectName" prints its text and colour
    // (a world object's, its position).
    public static void Act(string[] act)
    {
        if (act[0] == "--mouse")
        {
            string[] xy = act[1].Split(',');
            Transform over = xy.Length == 2 ? null : Named(act[1]).transform;
            Vector3 world = over == null ? new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f) : over.position;
            Input.SetMousePosition(over is RectTransform ? world : Camera.main.WorldToScreenPoint(world));
        }
        else if (act[0] == "--show")
        {
            GameObject shown = Named(act[1]);
            Text text = shown?.GetComponentInChildren<Text>(true);
            Image image = shown?.GetComponent<Image>();
            Console.WriteLine("[Show] " + act[1] + (shown == null ? " (none)" : shown.activeInHierarchy ? "" : " (hidden)") + (text == null ? "" : " \"" + text.text + "\"") + (image == null ? "" : " color=" + image.color)
                + (shown == null || shown.transform is RectTransform ? "" : " at " + shown.transform.position));
        }
        else if (act[0] == "--type")
        {
            InputField field = Named(act[1]).GetComponent<InputField>();
            field.text = act[2];
            field.onEndEdit.Invoke(act[2]);
        }
        else
        {
            KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), act[1]);
            if (act[0] != "--release") Input.PressKey(key);
            if (act[0] == "--key") PlayerLoop.Step();
            if (act[0] != "--hold") Input.ReleaseKey(key);
        }
    }

    static Type FindType(string name)
    {
        return typeof(LevelData).Assembly.GetTypes().Concat(typeof(Toggle).Assembly.GetTypes()).Concat(typeof(I2.Loc.SetLanguage).Assembly.GetTypes()).First(t => t.Name == name);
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
        InputController input = InputController.instance;
        if (input != null) status += " selected=" + input.selectedPlayerUnitsList.Count;
        if (input != null && input.selectedEnemyUnit != null)
            status += " enemy=" + input.selectedEnemyUnit.name + " focusedTurrets=" + input.selectedPlayerUnitsList
                .SelectMany(unit => unit.GetComponentsInChildren<Turret>()).Count(t => t.overrideTurretScan && t.targetShip == input.selectedEnemyUnit);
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
