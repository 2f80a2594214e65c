// Stand-in for the VoxelBusters Native Plugins: game services and rate-my-app, local only (no sign-in service is rebuilt).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static GameServices GameServices { get; } = new GameServices();
        public static Utility Utility { get; } = new Utility();
    }

    public class GameServices
    {
        public LocalUser LocalUser { get; } = new LocalUser();

        // What was reported: achievement global id and progress percentage, in order.
        public readonly List<KeyValuePair<string, double>> reportedProgress = new List<KeyValuePair<string, double>>();

        // The plug-in serves Game Center and Google Play only.
        public bool IsAvailable()
        {
            return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public void ShowAchievementsUI(Action<string> onCompletion)
        {
            onCompletion?.Invoke(LocalUser.IsAuthenticated ? null : "The local user is not authenticated.");
        }

        public void ReportProgressWithGlobalID(string globalID, double progressPercentage, Action<bool, string> onCompletion)
        {
            if (!LocalUser.IsAuthenticated)
            {
                onCompletion?.Invoke(false, "The local user is not authenticated.");
                return;
            }
            reportedProgress.Add(new KeyValuePair<string, double>(globalID, progressPercentage));
            onCompletion?.Invoke(true, null);
        }
    }

    // The device's local player: signing in and out succeeds at once.
    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            onCompletion?.Invoke(true, null);
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            IsAuthenticated = false;
            onCompletion?.Invoke(true, null);
        }

        // Callbacks are called at once, so none is ever pending.
        public void ClearCallbacks() { }
    }

    public class Utility
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }

    public class RateMyApp
    {
        // How many times a review was asked for.
        public int timesAsked;

        /// <summary>
        /// Only counts the request; the plug-in itself shows the rate-my-app prompt.
        /// </summary>
        public void AskForReviewNow() { timesAsked++; }
    }
}
