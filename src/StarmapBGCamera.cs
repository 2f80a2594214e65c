/*
 * Each frame copies the main camera's x and y onto this object and keeps its own z.
 */
using UnityEngine;

public class StarmapBGCamera : MonoBehaviour {
    Camera mainCam;
    
	void Awake () {
        mainCam = Camera.main;
	}
    void Update() {
        transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, transform.position.z);
    }
}
