/*
 * Holds the app keys, sends a paged news request to the backend, and parses the reply into the
 * news list when isRefreshed is polled after it arrives. setApp must be called before getNews.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanriTo {
	//the app's news as kept on the backend, newest first
	public class AppNewsService : MonoBehaviour {
		
		public class News {
			public long id;
			public long created;
			public string name;
			public string text;
		}
		
		private string pkey;
		private string secret;
		private Backend.BackendRequest req;
		private readonly List<News> news = new List<News>();
		private bool refreshed;
		
		public void setApp(string publicKey, string secretKey) {
			this.pkey = publicKey;
			this.secret = secretKey;
		}
		
		public void getNews(int start, int count) {
			refreshed = false;
			req = new Backend.BackendRequest();
			Backend.Request job = req.begin("service/getAppNews", "s=" + start + "&e=" + count, pkey, secret);
			StartCoroutine(job.execute());
		}
		
		public bool isRefreshed {
			get {
				// The reply is parsed only once per request: the flag blocks a second parse, and
				// the next getNews clears it.
				if (!refreshed && req != null && req.isDone)
					parse(req.getResponse);
				return refreshed;
			}
		}
		
		public List<News> getNewsList {
			get {
				return news;
			}
		}
		
		//ok,<id>:<created millis>:<hex name>:<hex text>,...
		private void parse(string str) {
			refreshed = true;
			// A reply that does not start with ok still counts as refreshed and leaves the list
			// empty.
			news.Clear();
			string[] args = str.Split(',');
			if (args[0] != "ok")
				return;
			for (int i = 1; i < args.Length; i++) {
				string[] v = args[i].Split(':');
				News n = new News();
				// Each entry needs four colon-separated fields; an id or time that is not a number
				// makes long.Parse throw.
				n.id = long.Parse(v[0]);
				n.created = long.Parse(v[1]);
				n.name = Utils.strFromHex(v[2]);
				n.text = Utils.strFromHex(v[3]);
				news.Add(n);
			}
		}
	}
}
