using UnityEngine;
using LanriTo;

public class testBugmetrics : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		Bugmetrics bm = gameObject.AddComponent<Bugmetrics>();
		
		string deviceId = "myDeviceId1";
		
		
	// Overwrites the literal, so the real device identifier is what gets sent.
	deviceId = SystemInfo.deviceUniqueIdentifier;
		string productId = "sectorwar";
		string version = "unity_0.1";
		string data = "<data/>";
		
		bm.send(deviceId, productId, version, data);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
