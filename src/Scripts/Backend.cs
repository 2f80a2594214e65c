/*
 * Sends form posts to the backend's REST paths from coroutines. A wrapper such as
 * GetAppInstancesRequest calls BackendRequest.begin to create a Request and starts its execute on
 * the given object's MonoBehaviour. Callers then poll isDone and read the reply. execute gets a
 * token from Tokens, posts the fields, and records the status code and body for BackendRequest to
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LanriTo {
	//the backend's REST services. each request carries the app key and an access token (see Tokens)
	public static class Backend {
		
		//the backend reached here is the stand-in on this machine (stubs/BackendServer)
		public static bool debug = true;
		public static string debugUrl = "http://localhost:8888";
		
		public enum Region {
			Europe
		}
		
		internal static string url {
			get {
				// debug starts out true, so debugUrl is used until debug is cleared.
				return debug ? debugUrl : "https://backend.example";
			}
		}
		
		public class Request {
			private readonly string path;
			private readonly string parameters;
			private readonly string publicKey;
			private readonly string secretKey;
			
			public bool reqDone;
			public int code;
			/// <summary>
			/// execute counts attempts here and never resets the value, so a later execute gets
			/// only the attempts left over; the do loop still runs at least once.
			/// </summary>
			public int tries = 3;
			public byte[] bytes = new byte[0];
			
			internal Request(string path, string parameters, string publicKey, string secretKey) {
				this.path = path;
				this.parameters = parameters;
				this.publicKey = publicKey;
				this.secretKey = secretKey;
			}
			
			//posts the params as form fields. a 401 (token refused) is tried again with a new token while tries last
			public IEnumerator execute() {
				reqDone = false;
				do {
					tries--;
					// code still holds the previous attempt's status, so a new token is forced
					// only after a 401; the first attempt uses the cached one.
					Tokens.TokenRequest t = code == 401 ? Tokens.getNewToken(publicKey, secretKey) : Tokens.getToken(publicKey, secretKey);
					while (!t.isDone)
						yield return null;
					
					WWWForm form = new WWWForm();
					// parameters is a query string such as region=Europe. Pieces without '=', or
					// with '=' first, are skipped, and each value is unescaped before it is added
					// as a form field.
					foreach (string p in parameters.Split('&')) {
						int i = p.IndexOf('=');
						if (i > 0)
							form.AddField(p.Substring(0, i), Uri.UnescapeDataString(p.Substring(i + 1)));
					}
					form.AddField("key", publicKey);
					form.AddField("token", t.getToken.token);
					
					WWW job = new WWW(url + "/rest/" + path, form);
					yield return job;
					code = statusCode(job);
					bytes = job.bytes;
				} while (code == 401 && tries > 0);
				reqDone = true;
			}
			
			private static int statusCode(WWW job) {
				string status;
				// the status line comes from the STATUS header, so "HTTP/1.1 401 Unauthorized"
				// gives 401. A missing header or a line with no space gives 0.
				if (!job.responseHeaders.TryGetValue("STATUS", out status))
					return 0;
				string[] args = status.Split(' ');
				return args.Length > 1 ? int.Parse(args[1]) : 0;
			}
		}
		
		public class BackendRequest {
			private Request request;
			
			public Request begin(string path, string parameters, string publicKey, string secretKey) {
				request = new Request(path, parameters, publicKey, secretKey);
				return request;
			}
			
			public bool isDone {
				get {
					// this stays false until begin has been called and that request's coroutine
					// has finished.
					return request != null && request.reqDone;
				}
			}
			
			public bool isSuccess {
				get {
					return isDone && request.code == 200;
				}
			}
			
			public string getResponse {
				get {
					return request == null ? string.Empty : Encoding.UTF8.GetString(request.bytes);
				}
			}
		}
		
		public class AppInstance {
			public readonly string ip;
			public readonly int port;
			
			public AppInstance(string ip, int port) {
				this.ip = ip;
				this.port = port;
			}
		}
		
		//the app's server instances (lobbies) in a region
		public class GetAppInstancesRequest {
			private readonly BackendRequest req = new BackendRequest();
			private List<AppInstance> instances;
			
			public GetAppInstancesRequest(string publicKey, string secretKey, Region region, GameObject gameObject) {
				Request job = req.begin("service/getAppInstances", "region=" + region, publicKey, secretKey);
				gameObject.GetComponent<MonoBehaviour>().StartCoroutine(job.execute());
			}
			
			public bool isDone {
				get {
					return req.isDone;
				}
			}
			
			//ok,<ip>:<port>,<ip>:<port>...
			public List<AppInstance> get {
				get {
					if (instances == null && isDone) {
						instances = new List<AppInstance>();
						string[] args = req.getResponse.Split(',');
						if (args[0] == "ok") {
							for (int i = 1; i < args.Length; i++) {
								string[] v = args[i].Split(':');
								instances.Add(new AppInstance(v[0], int.Parse(v[1])));
							}
						}
					}
					// this is null while the request is still running.
					return instances;
				}
			}
		}
	}
}
