// Stand-in for the Facepunch.Steamworks plug-in: a client whose achievements live in memory.
using System;
using System.Collections.Generic;

namespace Facepunch.Steamworks
{
    public static class Config
    {
        public static void ForUnity(string platform) { }
    }

    public class Client : IDisposable
    {
        public Achievements Achievements { get; private set; }

        /// <summary>
        /// appId is ignored and no Steam connection is made.
        /// </summary>
        public Client(uint appId)
        {
            Achievements = new Achievements();
        }

        public void Dispose()
        {
            Achievements = null;
        }
    }

    public class Achievements
    {
        // The user's achievements, kept for the life of the process as Steam keeps them for the user.
        private static readonly Dictionary<string, Achievement> store = new Dictionary<string, Achievement>();

        public Achievement[] All { get; private set; } = new Achievement[0];

        public void Refresh()
        {
            All = new List<Achievement>(store.Values).ToArray();
        }

        public Achievement Find(string identifier)
        {
            Achievement achievement;
            if (!store.TryGetValue(identifier, out achievement))
            {
                achievement = store[identifier] = new Achievement(identifier);
            }
            return achievement;
        }
    }

    public class Achievement
    {
        public string Id { get; private set; }
        public bool State { get; private set; }

        public Achievement(string id) { Id = id; }

        /// <summary>
        /// Always returns true and ignores apply; the plug-in returns false for an achievement
        /// already unlocked.
        /// </summary>
        public bool Trigger(bool apply = true)
        {
            State = true;
            return true;
        }
    }
}
