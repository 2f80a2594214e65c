using System.Collections;
using UnityEngine;

namespace LanriTo {
	//sends a bug report (the device, the product and its version, the report's data) to the backend
	public class Bugmetrics : MonoBehaviour {
		
		public void send(string deviceId, string productId, string version, string data) {
			StartCoroutine(post(deviceId, productId, version, data));
		}
		
		private IEnumerator post(string deviceId, string productId, string version, string data) {
			WWWForm form = new WWWForm();
			form.AddField("device", deviceId);
			form.AddField("product", productId);
			form.AddField("version", version);
			form.AddField("data", data);
			WWW job = new WWW(Backend.url + "/rest/bugmetrics", form);
			yield return job;
			if (job.error != null)
				Debug.LogWarning("bugmetrics: " + job.error);
			else
				Debug.Log("bugmetrics: " + job.text);
			job.Dispose();
		}
	}
}
