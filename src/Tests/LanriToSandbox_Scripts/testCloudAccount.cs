using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanriTo;

/// <summary>
/// Drives a CloudAccount login that remembers itself: Start logs in with a saved token when the
/// encrypted credentials file can be read, and with the password otherwise. Results arrive through
/// the CloudCallback methods; a successful login stores the email with the new token, and a failed
/// token login retries with the password.
/// </summary>
public class testCloudAccount : MonoBehaviour, CloudAccount.CloudCallback {

	private CloudAccount cloud;
	
	private string email;

	private string encryptionKey;
	
	void Start () {
		
		string app = "APP_ID_PLACEHOLDER_3";
		string key = "SECRET_KEY_PLACEHOLDER_3";
		
		cloud = gameObject.AddComponent<CloudAccount>();
		cloud.setApp(app, key, this);
		
		// The device identifier is the file key, so creds.bin written here reads back only with
		// the same device's identifier.
		encryptionKey = SystemInfo.deviceUniqueIdentifier;
		
		
		email = "player@mail.example";
		
		var tokenInfo = Utils.getStringFromFile(Application.persistentDataPath + "/creds.bin", encryptionKey);
		if (tokenInfo != null) {
			// Stored as email,token; the first part replaces the default email.
			string[] tokens = tokenInfo.Split(new char[]{','});
			email = tokens[0];
			Debug.Log("login in with token");
			cloud.loginToken(email, tokens[1]);
		} else {
			cloud.login(email, "PASSWORD_PLACEHOLDER");
		}
	}
	
	IEnumerator crash(){
		yield return new WaitForSeconds(0.5f);
		string s = null;
		s.PadLeft(1);
		
	}
	

	
	// Update is called once per frame
	void Update () {
		
	}

	//CloudCallback implementation

	public void onRegisterReceived (bool success, bool exists, bool networkError, string nextToken){
		Debug.Log("on register:" + success + " exists:" + exists +" networkError:" + networkError);
		if (success) {
			// A successful registration logs in straight away with the returned token.
			cloud.loginToken(email, nextToken);
		}

	}

	public void onLoginReceived (bool success, bool usedToken, bool networkError, string nextToken){
		Debug.Log("on login:" + success + " usedToken:" + usedToken + " networkError:" + networkError);
		if (success) {
			
			var token = email + "," + nextToken;
		
			// Each successful login saves the token it returned, overwriting the previous file.
			Utils.saveToFile(token, Application.persistentDataPath + "/creds.bin", encryptionKey);
			cloud.listSlots();
		} else if (usedToken) {
			//trying with password
			cloud.login(email, "PASSWORD_PLACEHOLDER");
		} else {
			//password token fails
		}
	}

	public void onSetSpamReceived (bool success){
		Debug.Log("on set spam:" + success + " isAllowSpam:" + cloud.isAllowSpam);
	}

	public void onForgotPasswordReceived (string response){
		Debug.Log("onForgotPasswordReceived:" + response);
	}

	public void onCloudCreditsReceived (bool success, long credits){
		Debug.Log("onCloudCreditsReceived: success:" + success + " credits:" + credits);
	}

	public void onUploadReceived (bool success, int slot){
		Debug.Log("onUploadReceived: success:" + success + " slot:" + slot);
	}

	public void onDownloadReceived (bool success, int slot){
		Debug.Log("onDownloadReceived: success:" + success + " slot:" + slot);
	}

	/// <summary>
	/// Logs the slot count and each slot's number, name, file, MD5 and size.
	/// </summary>
	public void onListSlotsReceived (bool success, List<CloudAccount.Slot> slots){
		Debug.Log ("onListSlotsReceived:" + success + " size:" + slots.Count);
		foreach (var s in slots) {
			Debug.Log(s.slot + " " + s.slotName + " " + s.fileName + " " + s.md5 + " size:" + s.size);
		}
	}
}
