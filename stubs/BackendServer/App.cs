// Stand-in for the game's backend servers: what the backend keeps for one app (tokens, surveys, scores, accounts, settings, news).
using System;
using System.Collections.Generic;
using System.Linq;

namespace BackendServer
{
    public sealed class App
    {
        internal readonly string secret;
        internal readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
        internal readonly HashSet<string> participated = new HashSet<string>();
        internal readonly List<Score> scores = new List<Score>();
        int nextId;

        public readonly List<Survey> Surveys = new List<Survey>();
        public readonly List<Answer> Answers = new List<Answer>();
        public readonly Dictionary<string, long> Credits = new Dictionary<string, long>();
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        public readonly List<News> News = new List<News>();

        internal App(string secret)
        {
            this.secret = secret;
        }

        // Each question is "text|choice|choice..." (a choice question) or "text" (a free-text one).
        public long AddSurvey(long credits, params string[] questions)
        {
            lock (this)
            {
                var s = new Survey { Id = ++nextId, Credits = credits };
                foreach (string q in questions)
                {
                    string[] parts = q.Split('|');
                    s.Questions.Add(new Question
                    {
                        Id = ++nextId, Text = parts[0], FreeText = parts.Length == 1,
                        Choices = parts.Skip(1).Select(c => new Choice { Id = ++nextId, Text = c }).ToList()
                    });
                }
                Surveys.Add(s);
                return s.Id;
            }
        }

        public void AddNews(string name, string text)
        {
            lock (this) News.Add(new News { Id = ++nextId, Created = Millis(DateTime.UtcNow), Name = name, Text = text });
        }

        public Account AddAccount(string email, string password)
        {
            lock (this) return Accounts[email] = new Account { Password = password, LoginToken = Server.NewToken() };
        }

        internal static long Millis(DateTime t) => (long)(t - DateTime.UnixEpoch).TotalMilliseconds;
    }

    public sealed class Survey
    {
        public long Id, Credits;
        public string Type = "Survey";
        public bool Open = true;
        public List<Question> Questions = new List<Question>();

        // [t:Survey;;][id:7;;][c:100;;][q:1;;text;;Choice{c:11;;Red;{c:12;;Blue;;;][q:2;;text;;FreeText;;]
        internal string Format() => "[t:" + Type + ";;][id:" + Id + ";;][c:" + Credits + ";;]" + string.Concat(Questions.Select(q =>
            "[q:" + q.Id + ";;" + q.Text + ";;" + (q.FreeText ? "FreeText" : "Choice") +
            string.Concat(q.Choices.Select(c => "{c:" + c.Id + ";;" + c.Text + ";")) + ";;]"));
    }

    public sealed class Question
    {
        public int Id;
        public string Text;
        public bool FreeText;
        public List<Choice> Choices;
    }

    public sealed class Choice
    {
        public int Id;
        public string Text;
    }

    public sealed class Answer
    {
        public long SurveyId;
        public int QuestionId, ChoiceId;
        public string Text, AnsweredBy;
    }

    sealed class Score
    {
        public string Table, Nick;
        public int Points;
        public DateTime Time;
    }

    public sealed class Account
    {
        public string Password, LoginToken, Session;
        public DateTime SessionTime;
        public bool Spam;
        public readonly Dictionary<int, Slot> Slots = new Dictionary<int, Slot>();
        internal readonly HashSet<string> uploads = new HashSet<string>();
        internal readonly Dictionary<string, int> downloads = new Dictionary<string, int>();
    }

    public sealed class Slot
    {
        public string FileName, Md5;
        public byte[] Data;
        public long Stamp;
    }

    public sealed class News
    {
        public long Id, Created;
        public string Name, Text;
    }
}
