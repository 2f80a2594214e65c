using UnityEngine;
using System.Collections;

public class CircleRenderer : MonoBehaviour {
	public GameObject objectToDrawAround; //the object around which the circle will be drawn
	public int segments;
	public float radius;
	private LineRenderer line;
	private bool startPulse;
	private float maxCirclePulseRadius;
	private float pulseExpandSpeed;

	void Awake() {
		if (segments == 0) {
			segments = 32; //if no segements value has been selected, default value of 32 is set
		}
		line = gameObject.GetComponent<LineRenderer>();
		// A closed circle needs segments + 1 vertices so the last point repeats the first, e.g. 32
		// segments gives 33 vertices.
		line.SetVertexCount (segments + 1);
		line.useWorldSpace = true;
		startPulse = false;
	}

	void Update() {
		if (startPulse) { //pulse animation starts
			PulseCircle ();
		}
	}

	public void CreatePoints() {
		if (line == null) {
			return;
		}
		float x; 
		float y; 
		float z = 0f;

		float angle = 0f; //angle initialised with 0

		//set the y and x values to correct preset scale -- necessary to keep the circles shape instead of ellipse shape
		float yScale = objectToDrawAround.transform.position.y/radius; 
		float xScale = objectToDrawAround.transform.position.x/radius;
		for (int i = 0; i < (segments + 1); i++)
		{
			x = Mathf.Sin (Mathf.Deg2Rad * angle) + xScale; //add xScale for fixed position -- centers the object correctly
			y = Mathf.Cos (Mathf.Deg2Rad * angle) + yScale;
			line.SetPosition (i,new Vector3(x,y,z) * radius); 
			// Each step adds 360 / segments degrees, e.g. 11.25 for 32 segments.
			angle += (360f / segments);
		}
	}

	//this is the final method that is called to start the pulse animation -- kicks off the pulse
	public void StartCirclePulse(float maxRadius, float expandSpeed) {
		radius = 0.1f; //simulates infinitely small radius to begin
		maxCirclePulseRadius = maxRadius; //sets the maximum circle size to expand towards
		pulseExpandSpeed = expandSpeed; //the speed at which the pulse will expand
		startPulse = true; //activate the Update method
	}

	//this method generates the new points the circle needs to expand
	private void PulseCircle() {
		// Growth is per second, not per frame: speed 5 takes about 0.58 s from 0.1 to 3.
		radius += Time.deltaTime * pulseExpandSpeed;
		CreatePoints ();

		// The last frame may overshoot the maximum, and the reset is not redrawn, so the largest
		// circle stays visible.
		if (radius >= maxCirclePulseRadius) {
			startPulse = false; //stop the pulse animation -- disables Update method
			radius = 0.1f; //reset radius value
		}
	}

	//wave pulse circle -- generates several sequential circles for small charge effect -- unused method
	IEnumerator WavePulseCircle(float maxRadius, float expandSpeed, int waves, float timeBetweenWaves) {
		maxCirclePulseRadius = maxRadius;
		radius = 0.1f;
		pulseExpandSpeed = expandSpeed;
		int loopCount = 0;
		while (loopCount < waves) {
			StartCirclePulse (maxRadius, expandSpeed);
			loopCount++;
			yield return new WaitForSeconds (timeBetweenWaves);
		}
	}

	//derivative of the CreatePoints method used for coroutine call
	IEnumerator CreatePointsMultipleWaves(float cMaxRadius, float cPulseExpandSpeed) {
		float z = 0f;
		float angle = 0f;
		float cRadius = 0.1f;
		while (cRadius <= cMaxRadius) {
			cRadius += Time.deltaTime * cPulseExpandSpeed;
			float yPositionModify = -4f/cRadius;
			for (int i = 0; i < (segments + 1); i++)
			{
				float x = Mathf.Sin (Mathf.Deg2Rad * angle); 
				float y = Mathf.Cos (Mathf.Deg2Rad * angle) + yPositionModify; 
				line.SetPosition (i,new Vector3(x,y,z) * cRadius); 
				angle += (360f / segments);
			}
			print ("calls");
			yield return new WaitForSeconds (Time.deltaTime);
		}
	}

	//resets the circle back to original small radius value
	public void ResetCircle() {
		radius = 0.1f;
		CreatePoints ();
	}

	//disables the line renderer component
	public void DisableLineRenderer() {
		if (line != null) {
			line.enabled = false;
		}
	}
		
	//enables the line renderer component
	public void EnableLineRenderer() {
		if (line != null) {
			line.enabled = true;
		}
	}

	//called to set the segments for the Circle with an int argument 
	public void SetSegments(int segmentsToSet) {
		// Segments only change once Awake has found the LineRenderer.
		if (line != null) {
			segments = segmentsToSet;
			line.SetVertexCount (segments + 1);
		}
	}
}
