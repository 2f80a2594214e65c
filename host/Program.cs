// The start: plays the Unity player's part for this game on the stand-in engine, and no more.
// Usage: Host [--data DIR] [--seed N] [--seconds N] [Component.Method | Component.Method(ObjectName) |
//   Component.Method@ObjectName | Component.field=VALUE | +Component | --mouse ObjectName | --mouse X,Y | --key K |
//   --hold K | --release K | --type ObjectName TEXT | --show ObjectName | --wait N ...] (ObjectName#N: the Nth of that name)
// (--wait N: N seconds of play between two calls, then the status)
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        float seconds = 2f;
        List<string[]> calls = new List<string[]>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
            else if (args[i] == "--seconds") seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
            else if (args[i] == "--type") calls.Add(new[] { args[i], args[++i], args[++i] });
            else if (args[i] == "--wait" || args[i] == "--mouse" || args[i] == "--key" || args[i] == "--hold" || args[i] == "--release" || args[i] == "--show")
                calls.Add(new[] { args[i], args[++i] });
            else calls.Add(new[] { args[i] });
        }

        int exceptions = 0;
        Application.logMessageReceived += (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions++; };
        SceneManager.activeSceneChanged += (previous, next) => Console.WriteLine("[Scene] " + next.name);

        HostGame.Boot(data);
        foreach (string[] call in calls)
        {
            if (call[0] == "--wait")
            {
                PlayerLoop.Run(float.Parse(call[1], CultureInfo.InvariantCulture));
                Console.WriteLine("[Status] " + HostGame.Status());
                continue;
            }
            Console.WriteLine("[Call] " + string.Join(" ", call));
            try
            {
                if (call.Length == 1) HostGame.Call(call[0]);
                else HostGame.Act(call);
            }
            catch (Exception e) { Debug.LogException(e); }
            if (call[0].StartsWith("+")) continue; // no frame yet: fields set next are there before its Start, as in a scene
            if (call[0] == "--mouse" || call[0] == "--show") PlayerLoop.Step(); // one frame: a click that follows lands where the pointer went
            else HostGame.Settle();
        }
        float nextStatus = Time.time + 10f;
        for (float t = 0f; t < seconds && !Application.quitRequested; t += PlayerLoop.DefaultFrame)
        {
            PlayerLoop.Step();
            if (Time.time >= nextStatus)
            {
                Console.WriteLine("[Status] " + HostGame.Status());
                nextStatus += 10f;
            }
        }
        HostGame.Quit();
        Console.WriteLine("[End] scene " + SceneManager.GetActiveScene().name + ", " + exceptions + " exception(s)");
        return exceptions == 0 ? 0 : 1;
    }
}
