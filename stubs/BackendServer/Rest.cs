// Stand-in for the game's backend servers: the HTTP REST backend (tokens, surveys, leaderboards, cloud accounts, settings, news).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace BackendServer
{
    sealed class Rest
    {
        readonly Server server;
        readonly int port;
        WebApplication web;
        public string Url;

        public Rest(Server server, int port)
        {
            this.server = server;
            this.port = port;
        }

        public void Start()
        {
            var b = WebApplication.CreateSlimBuilder();
            b.Logging.ClearProviders();
            b.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            web = b.Build();
            ((IApplicationBuilder)web).Run(Handle);
            web.StartAsync().GetAwaiter().GetResult();
            Url = web.Services.GetService(typeof(Microsoft.AspNetCore.Hosting.Server.IServer)) is Microsoft.AspNetCore.Hosting.Server.IServer s
                ? s.Features.Get<IServerAddressesFeature>().Addresses.First() : null;
        }

        // Set when the web host stops: on Ctrl+C or SIGTERM, or by Stop.
        public System.Threading.CancellationToken Stopping => web.Lifetime.ApplicationStopping;

        public void Stop()
        {
            web?.StopAsync().GetAwaiter().GetResult();
            web = null;
        }

        async Task Handle(HttpContext ctx)
        {
            IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
            byte[] file = null;
            if (form.Files["file"] is IFormFile f)
            {
                var ms = new MemoryStream();
                await f.CopyToAsync(ms);
                file = ms.ToArray();
            }
            int status = 200;
            object reply = Answer(ctx.Request.Path.Value ?? "", k => form[k].ToString(), form.Files["file"]?.FileName, file, ref status);
            ctx.Response.StatusCode = status;
            await ctx.Response.Body.WriteAsync(reply as byte[] ?? Encoding.UTF8.GetBytes((string)reply));
        }

        object Answer(string path, Func<string, string> F, string fileName, byte[] file, ref int status)
        {
            if (path == "/rest/auth/newToken")
            {
                return NewToken(server[F("key")], F("key"), F("data"), F("hmac"));
            }
            if (path == "/rest/bugmetrics")
            {
                lock (server.BugReports) server.BugReports.Add(new[] { F("device"), F("product"), F("version"), F("data") });
                return "ok";
            }
            if (path == "/upload")
            {
                App a = server[F("app")];
                if (a == null || file == null) return "error";
                lock (a) return Upload(a, F("account"), F("token"), F("slot"), fileName, file);
            }
            App app = server[F("key")];
            if (!path.StartsWith("/rest/service/"))
            {
                status = 404;
                return "error";
            }
            if (app == null || !ValidToken(app, F("token")))
            {
                status = 401;
                return "Unauthorized";
            }
            lock (app) return Service(app, path.Substring("/rest/service/".Length), F);
        }

        string NewToken(App app, string key, string data, string hmac)
        {
            if (app == null) return "Error";
            byte[] h = HMACSHA256.HashData(Encoding.UTF8.GetBytes(app.secret), Encoding.UTF8.GetBytes(key + data));
            if (Convert.ToHexString(h).ToLowerInvariant() != hmac) return "Error";
            string token = Server.NewToken();
            lock (app) app.tokens[token] = DateTime.UtcNow.AddSeconds(server.TokenSeconds);
            return "Ok," + token + "," + server.TokenSeconds;
        }

        static bool ValidToken(App app, string token)
        {
            lock (app) return app.tokens.TryGetValue(token, out DateTime expires) && expires > DateTime.UtcNow;
        }

        object Service(App app, string path, Func<string, string> F)
        {
            switch (path)
            {
                case "getAppInstances":
                    return "ok,127.0.0.1:" + server.LobbyPort;
                case "getAppSettings":
                    return "ok" + string.Concat(app.Settings.Select(s => "," + Hex(s.Key) + ":" + Hex(s.Value)));
                case "getAppNews":
                    return "ok" + string.Concat(app.News.AsEnumerable().Reverse().Skip(Int(F("s"))).Take(Int(F("e")))
                        .Select(n => "," + n.Id + ":" + n.Created + ":" + Hex(n.Name) + ":" + Hex(n.Text)));
                case "getOpenSurveys":
                    return "ok" + string.Concat(app.Surveys.Where(s => s.Open).Select(s => "," + s.Id));
                case "canParticipateInSurvey":
                {
                    Survey s = FindSurvey(app, F("sid"));
                    bool can = s != null && s.Open && !app.participated.Contains(s.Id + ":" + F("aid"));
                    return (can ? "ok," : "no,") + F("sid");
                }
                case "getSurvey":
                    return FindSurvey(app, F("sid"))?.Format() ?? "error";
                case "answerQuestion":
                    return AnswerQuestion(app, FindSurvey(app, F("sid")), F);
                case "sql/insert":
                    app.scores.Add(new Score { Table = F("table"), Nick = FromHex(F("p")), Points = Int(F("s")), Time = DateTime.UtcNow });
                    return "ok";
                case "sql/get":
                {
                    var list = Ranking(app, F("table"), F("t"));
                    int i = list.FindIndex(x => x.Nick == FromHex(F("p")));
                    return i < 0 ? "0 " + F("p") + " 0" : Entry(i, list[i]);
                }
                case "sql/range":
                {
                    int start = Int(F("s"));
                    return string.Join(",", Ranking(app, F("table"), F("t")).Skip(start).Take(Int(F("e"))).Select((x, k) => Entry(start + k, x)));
                }
                case "sql/id":
                    return app.scores.Any(x => x.Table == F("table") && x.Nick == FromHex(F("p"))) ? "true" : "false";
            }
            return Cloud(app, path, F);
        }

        static object AnswerQuestion(App app, Survey s, Func<string, string> F)
        {
            if (s == null || !s.Open) return "error";
            string aid = F("aid");
            if (F("part") == "1")
            {
                if (app.participated.Add(s.Id + ":" + aid)) app.Credits[aid] = app.Credits.GetValueOrDefault(aid) + s.Credits;
                return "ok";
            }
            app.Answers.Add(new Answer
            {
                SurveyId = s.Id, QuestionId = Int(F("qid")), ChoiceId = Int(F("cid")), AnsweredBy = aid,
                Text = F("data") == "" ? null : FromHex(F("data"))
            });
            return "ok";
        }

        // Best score of each nick in the table within the period, highest first.
        static List<Score> Ranking(App app, string table, string type)
        {
            DateTime today = DateTime.UtcNow.Date;
            DateTime since = type == "Daily" ? today : type == "Weekly" ? today.AddDays(-(((int)today.DayOfWeek + 6) % 7))
                : type == "Monthly" ? new DateTime(today.Year, today.Month, 1) : DateTime.MinValue;
            return app.scores.Where(x => x.Table == table && x.Time >= since).GroupBy(x => x.Nick)
                .Select(g => g.OrderByDescending(x => x.Points).ThenBy(x => x.Time).First())
                .OrderByDescending(x => x.Points).ThenBy(x => x.Time).ToList();
        }

        static string Entry(int index, Score s) => (index + 1) + " " + Hex(s.Nick) + " " + s.Points;

        object Cloud(App app, string path, Func<string, string> F)
        {
            string email = F("email");
            Account acc = app.Accounts.GetValueOrDefault(email);
            switch (path)
            {
                case "registerCloudAccount":
                    return acc != null ? "e2215,account exists" : "ok," + app.AddAccount(email, F("p")).LoginToken;
                case "loginV2CloudAccount":
                    return acc != null && acc.Password == F("p") ? Login(acc) : "error";
                case "loginTokenCloudAccount":
                    return acc != null && acc.LoginToken == F("lt") ? Login(acc) : "error";
                case "forgotCloudAccount":
                    return acc != null ? "ok,password reset sent to " + email : "error,unknown account";
                case "getCloudAccount":
                {
                    if (acc == null || !acc.downloads.Remove(F("nt"), out int n) || F("slot") != "slot" + n) return "error";
                    return acc.Slots.TryGetValue(n, out Slot slot) ? slot.Data : new byte[0];
                }
            }
            // The rest need the session token, which each answer replaces.
            if (acc == null || acc.Session != F("nt") || acc.SessionTime < DateTime.UtcNow.AddHours(-1)) return "error";
            string nt = NewSession(acc);
            switch (path)
            {
                case "refreshCloudAccount":
                    return "ok," + nt;
                case "setCloudAccount":
                    acc.Spam = bool.Parse(F("spam"));
                    return "ok," + nt + "," + acc.Spam;
                case "getCloudCredits":
                    return "ok," + nt + "," + app.Credits.GetValueOrDefault(email);
                case "listCloudAccount":
                    return "ok," + nt + string.Concat(acc.Slots.OrderBy(s => s.Key).Select(s =>
                        ",{slot" + s.Key + ":" + s.Value.FileName + ":" + s.Value.Data.Length + ":" + s.Value.Stamp + ":" + s.Value.Md5 + "}"));
                case "uploadCloudAccount":
                {
                    string token = Server.NewToken();
                    acc.uploads.Add(token);
                    return "ok," + nt + "," + Url + "/upload," + token;
                }
                case "getDTokenCloudAccount":
                {
                    string token = Server.NewToken();
                    int n = Int(F("sl"));
                    acc.downloads[token] = n;
                    return "ok," + nt + "," + token + "," + (acc.Slots.TryGetValue(n, out Slot slot) ? slot.Md5 : "null");
                }
            }
            return "error";
        }

        static string Login(Account acc)
        {
            acc.LoginToken = Server.NewToken();
            return "ok," + NewSession(acc) + "," + acc.Spam + "," + acc.LoginToken;
        }

        static string NewSession(Account acc)
        {
            acc.SessionTime = DateTime.UtcNow;
            return acc.Session = Server.NewToken();
        }

        static string Upload(App app, string email, string token, string slot, string fileName, byte[] file)
        {
            Account acc = app.Accounts.GetValueOrDefault(email ?? "");
            if (acc == null || !acc.uploads.Remove(token) || !slot.StartsWith("slot") || !int.TryParse(slot.Substring(4), out int n)) return "error";
            string md5 = Convert.ToHexString(MD5.HashData(file)).ToLowerInvariant();
            acc.Slots[n] = new Slot { FileName = fileName, Data = file, Md5 = md5, Stamp = App.Millis(DateTime.UtcNow) };
            return "ok," + md5;
        }

        static Survey FindSurvey(App app, string id) => app.Surveys.Find(s => s.Id.ToString() == id);

        static int Int(string s) => int.TryParse(s, out int i) ? i : 0;

        static string Hex(string s) => Convert.ToHexString(Encoding.UTF8.GetBytes(s)).ToLowerInvariant();

        static string FromHex(string s)
        {
            try { return Encoding.UTF8.GetString(Convert.FromHexString(s)); }
            catch (FormatException) { return s; }
        }
    }
}
