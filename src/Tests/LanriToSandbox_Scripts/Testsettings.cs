using UnityEngine;
using LanriTo;

/// <summary>
/// Loads remote app settings through an AppSettings component and, once isRefreshed is true, logs
/// each key with its value a single time, then drops the reference.
/// </summary>
public class Testsettings : MonoBehaviour {
	
	AppSettings settings;

	// Use this for initialization
	void Start () {
		string app = "APP_ID_PLACEHOLDER_4";
		string key = "SECRET_KEY_PLACEHOLDER_4";
		settings = gameObject.AddComponent<AppSettings>();
		settings.setApp(app, key);
	}
	
	// Update is called once per frame
	void Update () {
		if (settings != null) {
			if (settings.isRefreshed) {
				foreach (var pair in settings.Values) {
					Debug.Log(pair.Key + " " + pair.Value.value);
				}
				settings = null;
			
			}
		
		}	
	}
}
