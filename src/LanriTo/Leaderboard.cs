/*
 * Sends leaderboard operations (score insert, single-player lookup, ranked range and name
 * existence) to the backend and runs them strictly one at a time from a FIFO queue in Update.
 * Query methods return a handle at once, and the caller polls its isDone. The first time isDone
 * sees the request finished, it parses the reply text into the handle's fields. Player names go
 * out hex-encoded through Utils.strToHex and come back through strFromHex. setApp must run before
 * any call, because the keys are captured when each request is built.
 */
using System.Collections.Generic;
using UnityEngine;
using static LanriTo.Backend;
using System;

namespace LanriTo
{
    public class Leaderboard : MonoBehaviour
    {
        public enum Type
        {
            Daily,
            Weekly,
            Monthly,
            Alltime
        }
        /// <summary>
        /// Handle for playerExists. The whole reply text is parsed as a bool, so Exists stays false
        /// until isDone has seen the request finish.
        /// </summary>
        public class NameCheck
        {
            public readonly string player;
            internal BackendRequest req;
            private bool parsed;
            private bool exists;
            public NameCheck(string player)
            {
                this.player = player;
            }
            public bool isDone
            {
                get
                {
                    if(req.isDone && !parsed)
                    {
                        parse(req.getResponse);
                    }
                    return req.isDone;
                }
            }
            public bool Exists
            {
                get { return exists; }
            }
            private void parse(string str)
            {
                parsed = true;
                exists = bool.Parse(str);
            }
        }
        /// <summary>
        /// Handle for range. The reply is a comma-separated list of Scoring entries, each filled in
        /// place by Scoring.parse.
        /// </summary>
        public class Range
        {
            private List<Scoring> scores;
            internal BackendRequest req;
            private bool parsed;
            public Range()
            {
                scores = new List<Scoring>();
            }
            public bool isDone
            {
                get
                {
                    if (req.isDone && !parsed)
                    {
                        parse(req.getResponse);
                    }
                    return req.isDone;
                }
            }
            public List<Scoring> Scores
            {
                get { return scores; }
            }
            private void parse(string str)
            {
                parsed = true;
                string[] scorings = str.Split(new char[] { ',' });
                foreach(string s in scorings)
                {
                    Scoring sc = new Scoring();
                    scores.Add(sc);
                    sc.parse(s);
                }
            }
        }
        /// <summary>
        /// One leaderboard row. A handle returned by get parses its own reply through isDone, while
        /// a row inside a Range is filled directly by Range.parse.
        /// </summary>
        public class Scoring
        {
            private bool parsed;
            private int rank;
            private int score;
            private string nick;
            internal BackendRequest req;
            public int Rank
            {
                get { return rank; }
            }
            public int Score
            {
                get { return score; }
            }
            public string Name
            {
                get { return nick; }
            }
            public bool isDone
            {
                get
                {
                    if(req.isDone && !parsed)
                    {
                        parse(req.getResponse);
                    }
                    return req.isDone;
                }
            }
            /// <summary>
            /// An entry is rank, hex-encoded name and score separated by single spaces; for
            /// example, 3, a hex name and 120 give Rank 3 and Score 120.
            /// </summary>
            internal void parse(string str)
            {
                parsed = true;
                string[] val = str.Split(new char[] { ' ' });
                rank = int.Parse(val[0]);
                nick = Utils.strFromHex(val[1]);
                score = int.Parse(val[2]);
            }
        }
        private string pkey;
        private string secret;
        private Request current;
        /// <summary>
        /// Requests wait here in the order they were made, while current is the one executing.
        /// </summary>
        private Queue<Request> queue = new Queue<Request>();

        private void Start()
        {

        }
        /// <summary>
        /// Starts at most one request per frame and frees the slot only after reqDone, which keeps
        /// calls from overlapping.
        /// </summary>
        private void Update()
        {
            if (current == null)
            {
                if (queue.Count > 0)
                {
                    current = queue.Dequeue();
                    StartCoroutine(current.execute());
                }
            }
            else if (current.reqDone)
            {
                // The retry repeats only while current.tries is above zero; after that the request
                // is dropped like any other finished one.
                if (current.code == 401 && current.tries > 0)
                {
                    //request was not done due to time error. retry 
                    StartCoroutine(current.execute());
                }
                else
                {
                    // Any other finished outcome, success or failure, frees the slot for the next
                    // queued request.
                    current = null;
                }
            }
        }
        public void setApp(string publicKey, string secretKey)
        {
            this.pkey = publicKey;
            this.secret = secretKey;
        }
        /// <summary>
        /// Returns no handle, so the caller cannot learn whether the insert succeeded.
        /// </summary>
        public void addScore(string player, int score, string table)
        {
            string ps = "table="+table+"&p=" + Utils.strToHex(player) + "&s=" + score;
            
            BackendRequest r = new BackendRequest();
            queue.Enqueue(r.begin("service/sql/insert", ps, pkey, secret));

        }

        /// <summary>
        /// type is sent by its enum name, such as Weekly; i and table are passed through exactly as
        /// given, without encoding.
        /// </summary>
        public Scoring get(string player, Type type, string i, string table)
        {
            string ps = "table="+table+"&p=" + Utils.strToHex(player) +
                "&t=" + type +
                "&i=" + i;

            Scoring s = new Scoring();
            s.req = new BackendRequest();
            queue.Enqueue(s.req.begin("service/sql/get", ps, pkey, secret));
            return s;
           
        }

        /// <summary>
        /// start and limit are sent as s and e.
        /// </summary>
        public Range range(Type type, string i, int start, int limit, string table)
        {
            string ps = "table="+table+"&s=" + start + "&e=" + limit +
                "&i=" + i +
                "&t=" + type;
            Range r = new Range();
            r.req = new BackendRequest();
            queue.Enqueue(r.req.begin("service/sql/range", ps, pkey, secret));
            return r;
        }
        public NameCheck playerExists(string player, string table)
        {
            string ps = "table=" + table + "&p=" + Utils.strToHex(player);
            NameCheck n = new NameCheck(player);
            n.req = new BackendRequest();
            queue.Enqueue(n.req.begin("service/sql/id", ps, pkey, secret));
            return n;
        }
    }
}
