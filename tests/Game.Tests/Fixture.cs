using System;
using System.IO;
using UnityEngine;

// Boots the game through the host, as the start does, and counts the exceptions the game logs.
public static class Fixture
{
    /// <summary>
    /// The count is shared by every test in the process and reset only by Boot.
    /// </summary>
    static int exceptions;

    static Fixture()
    {
        Debug.printToConsole = false;
        // The handler is added once, in the static constructor, so each exception counts once.
        // Only the exception type is counted.
        Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions++; };
    }

    public static string NewDataDir()
    {
        // Each boot gets a new temporary directory, so no saved data carries over.
        return Directory.CreateTempSubdirectory("game-tests").FullName;
    }

    // Returns the exceptions logged while booting. The game's draws repeat from run to run.
    public static int Boot(string dataDir = null)
    {
        exceptions = 0;
        UnityEngine.Random.InitState(1);
        HostGame.Boot(dataDir ?? NewDataDir());
        return exceptions;
    }

    public static int Exceptions { get { return exceptions; } }

    // A skirmish launched from the menus as a player does it; `settings` clicks the skirmish menu's buttons first.
    public static void StartSkirmish(Action<SkirmishMenuUI> settings = null)
    {
        // Boot zeroes the count, so Exceptions covers everything from this boot on.
        Boot();
        MainMenuUI.instance.OnClickSkirmishButton();
        HostGame.Settle();
        settings?.Invoke(SkirmishMenuUI.instance);
        SkirmishMenuUI.instance.OnClickLaunchButton();
        HostGame.Settle();
    }
}
