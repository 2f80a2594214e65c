// The LanriTo sandbox components run against the backend stand-in, as the sandbox scene held them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("LanriTo")]
    public sealed class LanriToSandboxTests
    {
        /// <summary>
        /// The backend argument is unused in the body, but asking for it makes xunit create the
        /// shared fixture first, so the server is running and Backend.debugUrl is set before any
        /// component starts.
        /// </summary>
        public LanriToSandboxTests(LanriToBackend backend)
        {
            PlayerLoop.Reset();
        }

        [Fact]
        public void SandboxComponentsRunAgainstTheStandInAndLogTheirResults()
        {
            // A fresh temporary data path, so values stored by earlier runs can't change what the
            // components log.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            var logs = new List<string>();
            // Adding under a lock, because log messages can arrive from threads other than the
            // test's.
            Application.LogCallback log = (text, stack, type) => { lock (logs) logs.Add(text); };
            Application.logMessageReceived += log;
            try
            {
                new GameObject("desktop").AddComponent<test>().nick = "desktop";
                new GameObject("android").AddComponent<test>().nick = "android";
                // One object per sandbox component type, each named after its type.
                foreach (Type t in new[] { typeof(testSurveys), typeof(TestLeaderBoard), typeof(testCloudAccount), typeof(Testsettings), typeof(testAppNews), typeof(testBugmetrics) })
                    new GameObject(t.Name).AddComponent(t);
                string[] expected =
                {
                    "incremented by android", "can participate in survey:1 True", "rank:1 unity€äöå1 11232", "rank:4 player1 12",
                    "player slayer1 exists:False", "onListSlotsReceived:True", "maxPlayers 2", "news done", "bugmetrics: ok"
                };
                bool Logged(string e) { lock (logs) return logs.Any(l => l.Contains(e)); }
                // Up to 20 s of frames; the result is ignored because the next line reports which
                // expected lines never appeared.
                LanriToTests.RunUntil(() => expected.All(Logged), 20);
                Assert.DoesNotContain(expected, e => !Logged(e));
            }
            finally
            {
                // Unsubscribing keeps later tests' log messages out of this list.
                Application.logMessageReceived -= log;
            }
        }
    }
}
