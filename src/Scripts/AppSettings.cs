/*
 * setApp starts the settings request at once. Polling isRefreshed after the reply arrives parses
 * it into a dictionary of decoded key/value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanriTo {
	//the app's settings as kept on the backend, read when the app is set
	public class AppSettings : MonoBehaviour {
		
		public class Setting {
			public readonly string value;
			
			public Setting(string value) {
				this.value = value;
			}
		}
		
		private Backend.BackendRequest req;
		private readonly Dictionary<string, Setting> values = new Dictionary<string, Setting>();
		private bool refreshed;
		
		public void setApp(string publicKey, string secretKey) {
			refreshed = false;
			req = new Backend.BackendRequest();
			Backend.Request job = req.begin("service/getAppSettings", "nada=n", publicKey, secretKey);
			StartCoroutine(job.execute());
		}
		
		public bool isRefreshed {
			get {
				if (!refreshed && req != null && req.isDone)
					parse(req.getResponse);
				return refreshed;
			}
		}
		
		public Dictionary<string, Setting> Values {
			get {
				return values;
			}
		}
		
		//ok,<hex key>:<hex value>,...
		private void parse(string str) {
			refreshed = true;
			// A reply that is not ok leaves the dictionary empty but still marks it refreshed.
			values.Clear();
			string[] args = str.Split(',');
			if (args[0] != "ok")
				return;
			for (int i = 1; i < args.Length; i++) {
				string[] kv = args[i].Split(':');
				// A repeated key overwrites the earlier value.
				values[Utils.strFromHex(kv[0])] = new Setting(Utils.strFromHex(kv[1]));
			}
		}
	}
}
