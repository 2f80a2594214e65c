// The LanriTo SDK (jobs J43-J49) against the backend stand-in (stubs/BackendServer), through the game's own classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using LanriTo;
using Unity.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // One backend for all LanriTo tests: the SDK caches its access tokens per app for the whole process.
    public sealed class LanriToBackend : IDisposable
    {
        public readonly BackendServer.Server Server = new BackendServer.Server().Start();

        public LanriToBackend()
        {
            BackendServer.Program.Seed(Server);
            Backend.debugUrl = Server.HttpUrl;
        }

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("LanriTo")]
    public sealed class LanriToCollection : ICollectionFixture<LanriToBackend> { }

    [Collection("LanriTo")]
    public sealed class LanriToTests
    {
        readonly BackendServer.Server server;

        public LanriToTests(LanriToBackend backend)
        {
            server = backend.Server;
            PlayerLoop.Reset();
        }

        // Frames go on until done() or a timeout: the SDK works on real sockets.
        internal static bool RunUntil(Func<bool> done, double seconds = 15)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); !done(); Thread.Sleep(2))
            {
                if (DateTime.UtcNow > end) return false;
                PlayerLoop.Step();
            }
            return true;
        }

        static T Add<T>(string name = "LanriTo") where T : MonoBehaviour => new GameObject(name).AddComponent<T>();

        [Serializable]
        public class Move
        {
            public int unit;
            public string order;
        }

        sealed class Player : LobbyClient.Callback
        {
            public MatchConnection con;
            public readonly List<string> joined = new List<string>();
            public bool failed;
            public void onConnection(MatchConnection con) { this.con = con; }
            public void onJoin(MatchConnection.Player player) { joined.Add(player.nick); }
            public void onLeave(MatchConnection.Player player) { }
            public void onTimeout(MatchConnection.Player player) { }
            public void onFailed() { failed = true; }
        }

        LobbyClient Lobby(string nick, Player callback)
        {
            LobbyClient lobby = Add<LobbyClient>(nick);
            lobby.publicKey = "j43-app";
            lobby.secretKey = "j43-secret";
            lobby.setRegion(Backend.Region.Europe);
            lobby.setNick(nick);
            lobby.requestRoom(2, 50, 5, true, callback);
            return lobby;
        }

        [Fact]
        public void J43_TwoLobbyClientsGetOneRoomAndReliableObjectsArrive()
        {
            server.AddApp("j43-app", "j43-secret");
            Player a = new Player(), b = new Player();
            Lobby("ann", a);
            Lobby("bob", b);
            Assert.True(RunUntil(() => a.joined.Contains("bob") && b.joined.Contains("ann")), "both in the room");
            Assert.False(a.failed || b.failed);

            var toB = new ReliableCommunication<Move>(a.con);
            var atB = new ReliableCommunication<Move>(b.con);
            toB.send(new Move { unit = 7, order = "attack" });
            Move got = null;
            Assert.True(RunUntil(() => { toB.update(); atB.update(); return (got = atB.get()) != null; }));
            Assert.Equal(7, got.unit);
            Assert.Equal("attack", got.order);
            toB.close();
            atB.close();
        }

        [Fact]
        public void J44_SurveyListedTakenInTheCloudPanelAndAnswered()
        {
            BackendServer.App app = server.AddApp("survey-app", "survey-secret");
            long sid = app.AddSurvey(50, "Pick one|Red|Blue", "Why?");
            app.AddAccount("ann@mail.example", "pw");
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            CloudManager panel = CloudPanel("survey-app", "survey-secret");
            PlayerLoop.Step();

            panel.SetStartSettings();
            panel.emailInput.text = "ann@mail.example";
            panel.passwordInput.text = "pw";
            panel.OnClickLogin();
            Assert.True(RunUntil(() => panel.surveyListHolder.childCount == 1), "the open survey is listed");

            panel.surveyListHolder.GetChild(0).GetComponent<SurveyItem>().OnClickTakeSurvey();
            Transform content = panel.surveyContent;
            Assert.Equal(new[] { "Pick one", "Red", "Blue", "Why?" }, content.GetComponentsInChildren<Text>().Select(t => t.text));
            Transform blue = content.GetChild(1).GetChild(1);
            blue.GetComponent<ChoiceObject>().OnClickChoiceButton();
            Assert.Equal(panel.choiceSelectedColor, blue.GetComponent<Image>().color);
            ChoiceObject why = content.GetChild(3).GetComponent<ChoiceObject>();
            why.transform.Find("InputText").GetComponent<InputField>().text = "more ships";
            why.OnSetFreeText();
            panel.OnClickSendSurvey();

            Assert.True(RunUntil(() => panel.creditsText.text == "50"), "answering earns the survey's credits");
            Assert.Equal(0, panel.surveyListHolder.childCount);
            var answers = app.Answers.OrderBy(x => x.QuestionId).ToList();
            Assert.Equal(sid, answers[0].SurveyId);
            Assert.Equal("Blue", app.Surveys[0].Questions[0].Choices.Single(c => c.Id == answers[0].ChoiceId).Text);
            Assert.Equal("more ships", answers[1].Text);
        }

        CloudManager CloudPanel(string key, string secret)
        {
            GameObject prefab(string name, params Type[] parts)
            {
                using (Prefab.Build())
                {
                    var go = new GameObject(name, parts);
                    new GameObject("Text", typeof(Text)).transform.SetParent(go.transform);
                    return go;
                }
            }
            CloudManager panel = Add<CloudManager>("CloudPanel");
            panel.publicKey = key;
            panel.secretKey = secret;
            panel.accountPage = new GameObject("AccountPage");
            panel.surveysPage = new GameObject("SurveysPage");
            panel.loginWindow = new GameObject("Login");
            panel.loggedInWindow = new GameObject("LoggedIn");
            panel.messageWindow = new GameObject("MessageWindow");
            panel.surveyWindow = new GameObject("SurveyWindow");
            panel.surveyListHolder = new GameObject("SurveyList").transform;
            panel.surveyContent = new GameObject("SurveyContent").transform;
            panel.emailInput = new GameObject("Email").AddComponent<InputField>();
            panel.passwordInput = new GameObject("Password").AddComponent<InputField>();
            panel.creditsText = new GameObject("Credits").AddComponent<Text>();
            panel.messageText = new GameObject("Message").AddComponent<Text>();
            panel.accountPageButton = new GameObject("AccountButton").AddComponent<Image>();
            panel.surveysPageButton = new GameObject("SurveysButton").AddComponent<Image>();
            panel.choiceSelectedColor = new Color(0, 1, 0, 1);
            panel.surveyItemPrefab = prefab("SurveyItem", typeof(SurveyItem));
            panel.questionPrefab = prefab("Question");
            using (Prefab.Build()) panel.choiceHolderPrefab = new GameObject("Choices");
            panel.choicePrefab = prefab("Choice", typeof(Image), typeof(ChoiceObject));
            using (Prefab.Build())
            {
                panel.freeTextPrefab = new GameObject("FreeText", typeof(ChoiceObject));
                new GameObject("InputText", typeof(InputField)).transform.SetParent(panel.freeTextPrefab.transform);
            }
            return panel;
        }

        [Fact]
        public void J45_ScoresAddedAreReadBackByRankAndRange()
        {
            Leaderboard board = Add<Leaderboard>();
            board.setApp("APP_ID_PLACEHOLDER_1", "SECRET_KEY_PLACEHOLDER_1");
            board.addScore("zed", 10, "j45");
            board.addScore("åsa€", 300, "j45");
            board.addScore("zed", 200, "j45");
            board.addScore("kim", 50, "j45");
            Leaderboard.Scoring zed = board.get("zed", Leaderboard.Type.Daily, "0", "j45");
            Leaderboard.Range range = board.range(Leaderboard.Type.Alltime, "-1", 1, 10, "j45");
            Leaderboard.NameCheck kim = board.playerExists("kim", "j45"), lee = board.playerExists("lee", "j45");
            Assert.True(RunUntil(() => zed.isDone && range.isDone && kim.isDone && lee.isDone));

            Assert.Equal((2, "zed", 200), (zed.Rank, zed.Name, zed.Score));
            Assert.Equal(new[] { "2 zed 200", "3 kim 50" }, range.Scores.Select(s => s.Rank + " " + s.Name + " " + s.Score));
            Assert.True(kim.Exists);
            Assert.False(lee.Exists);
        }

        sealed class Cloud : CloudAccount.CloudCallback
        {
            public readonly List<string> events = new List<string>();
            public string nextToken;
            public void onRegisterReceived(bool success, bool existsAlready, bool networkError, string nextToken) { events.Add("register " + success + " " + existsAlready); if (success) this.nextToken = nextToken; }
            public void onLoginReceived(bool success, bool usedToken, bool networkError, string nextToken) { events.Add("login " + success + " " + usedToken); }
            public void onSetSpamReceived(bool success) { events.Add("spam " + success); }
            public void onForgotPasswordReceived(string response) { events.Add("forgot " + response.Split(',')[0]); }
            public void onCloudCreditsReceived(bool success, long credits) { events.Add("credits " + credits); }
            public void onUploadReceived(bool success, int slot) { events.Add("upload " + success + " " + slot); }
            public void onDownloadReceived(bool success, int slot) { events.Add("download " + success + " " + slot); }
            public void onListSlotsReceived(bool success, List<CloudAccount.Slot> slots) { events.Add("list " + string.Join(";", slots.Select(s => s.slot + ":" + s.fileName + ":" + s.size))); }
        }

        [Fact]
        public void J46_CloudAccountRegistersLogsInAndKeepsAFileInSlot1()
        {
            var cb = new Cloud();
            CloudAccount cloud = Add<CloudAccount>();
            cloud.setApp("APP_ID_PLACEHOLDER_3", "SECRET_KEY_PLACEHOLDER_3", cb);
            string dir = Directory.CreateTempSubdirectory().FullName, save = Path.Combine(dir, "saves.gz"), back = Path.Combine(dir, "back.gz");
            File.WriteAllBytes(save, Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray());

            cloud.register("kim@mail.example", "secret");
            Assert.True(RunUntil(() => cb.events.Count == 1));
            cloud.register("kim@mail.example", "other");
            Assert.True(RunUntil(() => cb.events.Count == 2));
            cloud.loginToken("kim@mail.example", cb.nextToken);
            Assert.True(RunUntil(() => cb.events.Count == 3));
            cloud.uploadFile(1, save);
            Assert.True(RunUntil(() => cb.events.Count == 4));
            cloud.listSlots();
            Assert.True(RunUntil(() => cb.events.Count == 5));
            cloud.downloadFile(1, back);
            Assert.True(RunUntil(() => cb.events.Count == 6));

            Assert.Equal(new[] { "register True False", "register False True", "login True True", "upload True 1", "list 1:saves.gz:3000", "download True 1" }, cb.events);
            Assert.Equal(File.ReadAllBytes(save), File.ReadAllBytes(back));
        }

        [Fact]
        public void J47_SettingsNewsAndBugReportsReachTheBackend()
        {
            BackendServer.App app = server.AddApp("j47-app", "j47-secret");
            app.Settings["speed"] = "2,5";
            app.AddNews("first", "a");
            app.AddNews("second", "b: c");
            app.AddNews("third", "c");
            AppSettings settings = Add<AppSettings>();
            settings.setApp("j47-app", "j47-secret");
            AppNewsService news = Add<AppNewsService>();
            news.setApp("j47-app", "j47-secret");
            news.getNews(1, 5);
            Add<Bugmetrics>().send("device-1", "sectorwar", "unity_0.1", "<crash/>");
            Assert.True(RunUntil(() => settings.isRefreshed && news.isRefreshed && server.BugReports.Any(r => r[0] == "device-1")));

            Assert.Equal("2,5", settings.Values["speed"].value);
            Assert.Equal(new[] { "second b: c", "first a" }, news.getNewsList.Select(n => n.name + " " + n.text));
            Assert.Equal(new[] { "device-1", "sectorwar", "unity_0.1", "<crash/>" }, server.BugReports.First(r => r[0] == "device-1"));
        }

        [Fact]
        public void J48_TokensAreCheckedByHmacAndRenewedNearExpiry()
        {
            server.AddApp("j48-app", "j48-secret");
            Tokens.TokenRequest wrong = Tokens.getNewToken("j48-app", "not-the-secret");
            Assert.True(RunUntil(() => wrong.isDone));
            Assert.Equal(Tokens.Result.Error, wrong.getToken.result);

            server.TokenSeconds = 30;
            try
            {
                Tokens.TokenRequest first = Tokens.getNewToken("j48-app", "j48-secret");
                Assert.True(RunUntil(() => first.isDone));
                Assert.Equal(Tokens.Result.Ok, first.getToken.result);
                Assert.True(first.getToken.expires.nearExpiration());
                Tokens.TokenRequest second = Tokens.getToken("j48-app", "j48-secret");
                Assert.True(RunUntil(() => second.isDone));
                Assert.NotSame(first, second);
                Assert.NotEqual(first.getToken.token, second.getToken.token);
            }
            finally
            {
                server.TokenSeconds = 3600;
            }
        }

        [Fact]
        public void J49_CopyEncoderBlockDecodesWithDeflateStream()
        {
            byte[] data = Encoding.UTF8.GetBytes("stored block, not compressed: " + new string('x', 500));
            var input = new DeflateInput { Buffer = data, StartIndex = 0, Count = data.Length };
            byte[] block = new byte[1024];
            var output = new OutputBuffer();
            output.UpdateBuffer(block);
            new CopyEncoder().GetBlock(input, output, true);

            Assert.Equal(0, input.Count);
            var inflated = new MemoryStream();
            using (var deflate = new DeflateStream(new MemoryStream(block, 0, output.BytesWritten), CompressionMode.Decompress))
                deflate.CopyTo(inflated);
            Assert.Equal(data, inflated.ToArray());
        }
    }
}
