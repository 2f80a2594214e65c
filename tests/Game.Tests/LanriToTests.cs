// The LanriTo SDK (its sandbox components in LanriToSandboxTests) against the backend stand-in
// (stubs/BackendServer), through the game's own classes and the host's main menu.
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
        /// <summary>
        /// Seed adds the app that the cloud-panel tests look up without adding it themselves.
        /// </summary>
        public readonly BackendServer.Server Server = new BackendServer.Server().Start();

        public LanriToBackend()
        {
            BackendServer.Program.Seed(Server);
            // Backend.url reads debugUrl while Backend.debug is true, so every SDK request goes to
            // this server.
            Backend.debugUrl = Server.HttpUrl;
        }

        public void Dispose() => Server.Stop();
    }

    /// <summary>
    /// Every class in the "LanriTo" collection shares one LanriToBackend, and xUnit runs them one
    /// after another. Server settings changed by one test are therefore seen by the next.
    /// </summary>
    [CollectionDefinition("LanriTo")]
    public sealed class LanriToCollection : ICollectionFixture<LanriToBackend> { }

    [Collection("LanriTo")]
    public sealed class LanriToTests
    {
        readonly BackendServer.Server server;

        public LanriToTests(LanriToBackend backend)
        {
            server = backend.Server;
            // xUnit creates an instance per test, so the loop is reset before every test.
            PlayerLoop.Reset();
        }

        // Frames go on until done() or a timeout: the SDK works on real sockets.
        internal static bool RunUntil(Func<bool> done, double seconds = 15)
        {
            // done is checked before the deadline, so a condition that is already true returns
            // true at once. Otherwise one frame is stepped per pass, with a 2 ms sleep between
            // passes.
            for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); !done(); Thread.Sleep(2))
            {
                if (DateTime.UtcNow > end) return false;
                PlayerLoop.Step();
            }
            return true;
        }

        static T Add<T>(string name = "LanriTo") where T : MonoBehaviour => new GameObject(name).AddComponent<T>();

        /// <summary>
        /// Marked Serializable so that ReliableCommunication&lt;Move&gt; can carry it between the
        /// two clients.
        /// </summary>
        [Serializable]
        public class Move
        {
            public int unit;
            public string order;
        }

        /// <summary>
        /// Records what the lobby reports: the connection used for sending, the nicks that joined,
        /// and whether the room request failed. Leave and timeout are ignored.
        /// </summary>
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
            // Both clients pass the same app, region and room arguments, which lets the backend
            // put them in one room.
            lobby.requestRoom(2, 50, 5, true, callback);
            return lobby;
        }

        [Fact]
        public void TwoLobbyClientsGetOneRoomAndReliableObjectsArrive()
        {
            // Registers this key and secret on the server so that the lobby's token requests
            // succeed.
            server.AddApp("j43-app", "j43-secret");
            Player a = new Player(), b = new Player();
            Lobby("ann", a);
            Lobby("bob", b);
            // Each side must have seen the other's nick, which shows both were placed in the same
            // room.
            Assert.True(RunUntil(() => a.joined.Contains("bob") && b.joined.Contains("ann")), "both in the room");
            Assert.False(a.failed || b.failed);

            var toB = new ReliableCommunication<Move>(a.con);
            var atB = new ReliableCommunication<Move>(b.con);
            toB.send(new Move { unit = 7, order = "attack" });
            Move got = null;
            // Both ends are updated every frame until the receiving side yields an object, which
            // is kept in got.
            Assert.True(RunUntil(() => { toB.update(); atB.update(); return (got = atB.get()) != null; }));
            Assert.Equal(7, got.unit);
            Assert.Equal("attack", got.order);
            toB.close();
            atB.close();

            // A lobby reply that comes in two parts is read whole.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the OS pick a free port. The CommandQueue connects to it, and the
            // accepted socket answers as the lobby would.
            var commands = new CommandQueue(new System.Net.Sockets.TcpClient("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port));
            using (System.Net.Sockets.TcpClient lobby = listener.AcceptTcpClient())
            {
                commands.send("room:2:50:5", true);
                byte[] reply = Command.toBytes("127.0.0.1:4000:ticket");
                // The first 8 bytes are written, then the rest after 50 ms, so the queue has to
                // wait for the remainder before get returns the command.
                lobby.GetStream().Write(reply, 0, 8);
                Thread.Sleep(50);
                lobby.GetStream().Write(reply, 8, reply.Length - 8);
                Command c = null;
                Assert.True(RunUntil(() => (c = commands.get()) != null, 5), "the reply arrives");
                Assert.Equal("127.0.0.1:4000:ticket", c.getString());
            }
            listener.Stop();
        }

        // The main menu's cloud panel as the host builds it, opened from its button, with an email and password typed.
        static CloudManager CloudPanel(string dataDir, string email, string password)
        {
            Fixture.Boot(dataDir);
            MainMenuUI.instance.OnClickCloudSaveButton();
            CloudManager panel = CloudManager.instance;
            panel.emailInput.text = email;
            panel.passwordInput.text = password;
            return panel;
        }

        [Fact]
        public void SurveyListedAfterRegisteringTakenInTheCloudPanelAndAnswered()
        {
            // A new data folder has no saved token. The password's & and = check that the value
            // survives Request.execute splitting parameters on those characters, because the
            // server must store it unchanged.
            CloudManager panel = CloudPanel(Fixture.NewDataDir(), "ann@mail.example", "p&w=1");
            panel.OnClickRegister();
            // Registering must lead to exactly one open survey being listed.
            Assert.True(RunUntil(() => panel.surveyListHolder.childCount == 1), "the open survey is listed");

            panel.surveyListHolder.GetChild(0).GetComponent<SurveyItem>().OnClickTakeSurvey();
            Transform content = panel.surveyContent;
            // The texts in order: the first question, its two choices, then the second question.
            Assert.Equal(new[] { "Which faction do you play?", "Schillae", "Guardian", "What should we add next?" }, content.GetComponentsInChildren<Text>().Select(t => t.text));
            Transform guardian = content.GetChild(1).GetChild(1);
            // This picks the Guardian choice; the colour check shows the selection is drawn.
            guardian.GetComponent<ChoiceObject>().OnClickChoiceButton();
            Assert.Equal(panel.choiceSelectedColor, guardian.GetComponent<Image>().color);
            ChoiceObject next = content.GetChild(3).GetComponent<ChoiceObject>();
            next.transform.Find("InputText").GetComponent<InputField>().text = "more ships";
            next.OnSetFreeText();
            panel.OnClickSendSurvey();

            // Sending earns the survey's 100 credits and removes the answered survey from the
            // list.
            Assert.True(RunUntil(() => panel.creditsText.text == "100"), "answering earns the survey's credits");
            Assert.Equal(0, panel.surveyListHolder.childCount);
            // These checks read the server's own records. Answers are sorted by question, so
            // answers[0] is the choice and answers[1] the free text.
            BackendServer.App app = server["APP_ID_PLACEHOLDER_3"];
            Assert.Equal("p&w=1", app.Accounts["ann@mail.example"].Password);
            var answers = app.Answers.Where(x => x.AnsweredBy == "ann@mail.example").OrderBy(x => x.QuestionId).ToList();
            // The stored ChoiceId is mapped back to its text through the first question's choices.
            Assert.Equal("Guardian", app.Surveys[0].Questions[0].Choices.Single(c => c.Id == answers[0].ChoiceId).Text);
            Assert.Equal("more ships", answers[1].Text);
            Assert.Equal(0, Fixture.Exceptions);
        }

        [Fact]
        public void CloudPanelLogsInKeepsTheSavesAndLogsInWithTheSavedTokenNextRun()
        {
            // A wrong password comes first, so the message window must appear before the right
            // password is tried.
            CloudManager panel = CloudPanel(Fixture.NewDataDir(), "player@mail.example", "wrong");
            panel.OnClickLogin();
            Assert.True(RunUntil(() => panel.messageWindow.activeSelf));
            Assert.Equal("Wrong email or password", panel.messageText.text);
            panel.passwordInput.text = "PASSWORD_PLACEHOLDER";
            panel.OnClickLogin();
            Assert.True(RunUntil(() => panel.loggedInWindow.activeSelf), "logged in");
            // The file written into slot1 is what the upload must carry and the later download
            // must restore.
            File.WriteAllText(SaveMaster.savesDirectoryPath + "/slot1/save.binary", "sector 3");
            panel.OnClickUploadSaves();
            Assert.True(RunUntil(() => panel.messageText.text == "Saves uploaded"));

            // The new data folder has no saves, so only the download can recreate slot1 there.
            string fresh = Fixture.NewDataDir();
            panel = CloudPanel(fresh, "player@mail.example", "PASSWORD_PLACEHOLDER");
            panel.OnClickLogin();
            Assert.True(RunUntil(() => panel.loggedInWindow.activeSelf), "logged in on a fresh data folder");
            panel.OnClickDownloadSaves();
            Assert.True(RunUntil(() => panel.messageText.text == "Saves downloaded"));
            Assert.Equal("sector 3", File.ReadAllText(fresh + "/Saves/slot1/save.binary"));

            // Stored bytes that no longer match the server's md5: the panel says the download failed.
            foreach (BackendServer.Slot slot in server["APP_ID_PLACEHOLDER_3"].Accounts["player@mail.example"].Slots.Values)
                slot.Data = Encoding.UTF8.GetBytes("damaged");
            panel.OnClickDownloadSaves();
            Assert.True(RunUntil(() => panel.messageText.text == "Download failed"), "a damaged download is reported");

            // The same folder is booted again with nothing typed. The panel must log in with the
            // token kept from the earlier login and fill in the email.
            Fixture.Boot(fresh);
            MainMenuUI.instance.OnClickCloudSaveButton();
            panel = CloudManager.instance;
            Assert.True(RunUntil(() => panel.loggedInWindow.activeSelf), "the next run logs in with the saved token");
            Assert.Equal("player@mail.example", panel.emailInput.text);
            Assert.Equal(0, Fixture.Exceptions);
        }

        [Fact]
        public void TokensAreCheckedByHmacAndRenewedNearExpiry()
        {
            server.AddApp("j48-app", "j48-secret");
            // A wrong secret fails the HMAC check, so the request ends with Error instead of a
            // token.
            Tokens.TokenRequest wrong = Tokens.getNewToken("j48-app", "not-the-secret");
            Assert.True(RunUntil(() => wrong.isDone));
            Assert.Equal(Tokens.Result.Error, wrong.getToken.result);

            // With 30-second tokens a fresh token already counts as near expiry, so getToken must
            // fetch a new one. finally restores 3600 because the backend is shared.
            server.TokenSeconds = 30;
            try
            {
                Tokens.TokenRequest first = Tokens.getNewToken("j48-app", "j48-secret");
                Assert.True(RunUntil(() => first.isDone));
                Assert.Equal(Tokens.Result.Ok, first.getToken.result);
                Assert.True(first.getToken.expires.nearExpiration());
                Tokens.TokenRequest second = Tokens.getToken("j48-app", "j48-secret");
                Assert.True(RunUntil(() => second.isDone));
                // A different request object and a different token show that the cached token was
                // replaced.
                Assert.NotSame(first, second);
                Assert.NotEqual(first.getToken.token, second.getToken.token);
            }
            finally
            {
                server.TokenSeconds = 3600;
            }
        }

        [Fact]
        public void CopyEncoderBlockDecodesWithDeflateStream()
        {
            // The text is 30 characters plus 500 x's, 530 bytes in all, so the 1024-byte buffer
            // holds them as one uncompressed block.
            byte[] data = Encoding.UTF8.GetBytes("stored block, not compressed: " + new string('x', 500));
            var input = new DeflateInput { Buffer = data, StartIndex = 0, Count = data.Length };
            byte[] block = new byte[1024];
            var output = new OutputBuffer();
            output.UpdateBuffer(block);
            new CopyEncoder().GetBlock(input, output, true);

            // Count dropping to 0 shows GetBlock consumed all the input.
            Assert.Equal(0, input.Count);
            var inflated = new MemoryStream();
            // Only the first BytesWritten bytes of the buffer belong to the encoded stream, and
            // DeflateStream must inflate them back to the original bytes.
            using (var deflate = new DeflateStream(new MemoryStream(block, 0, output.BytesWritten), CompressionMode.Decompress))
                deflate.CopyTo(inflated);
            Assert.Equal(data, inflated.ToArray());
        }
    }
}
