/*
 * Pins a UI canvas above its parent object each frame. It can also drain a timer slider over the
 * hangar's execution time and refill it when repeatTimer is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraInformationScript : MonoBehaviour {

	public Slider timerSlider;
	public GameObject timerBaseObject;
	public bool repeatTimer;

	Transform canvasTransform;

	float differenceY;
	float originalZ;
	float originalRotationZ;

	float timeToExecute;

	void Awake () {
		canvasTransform = GetComponent<RectTransform> ();

		// Both branches leave differenceY at minus the absolute gap, so the canvas is placed that
		// far above the parent. For example, a canvas at y 3 and a parent at y 5 give −2, which
		// puts the canvas at y 7.
		if ((canvasTransform.position.y - transform.parent.position.y) < 0.0f) {
			differenceY = (canvasTransform.position.y - transform.parent.position.y);
		}

		if ((canvasTransform.position.y - transform.parent.position.y) >= 0) {
			differenceY = (transform.parent.position.y - canvasTransform.position.y);
		}
			
		originalZ = canvasTransform.position.z;
		originalRotationZ = 0.0f;
	}

	void Start () {
		canvasTransform.position = new Vector3 (transform.parent.position.x, transform.parent.position.y - differenceY, originalZ);

		if (timerSlider != null) {
			timerSlider.value = 1.0f;
			timeToExecute = timerBaseObject.GetComponent<Hangar> ().setTimerExecution;
		}
	}

	void Update () {
		canvasTransform.position = new Vector3(transform.parent.position.x, transform.parent.position.y - differenceY, originalZ);
		canvasTransform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, originalRotationZ);

		if (timerSlider == null) {
			return;
		}

		if (timerSlider.value > 0.0f) {
			// A full slider empties in timeToExecute seconds; for example, 4 s removes 0.25 per
			// second. The refill runs only when the value is exactly 0.
			timerSlider.value -= Time.deltaTime / timeToExecute;
		}
		else if(repeatTimer && timerSlider.value == 0.0f) {
			timerSlider.value = 1.0f;
		}
	}
}
