/*
 * Spins this transform every frame, either orbiting the parent on the Z axis or turning in place
 * on each axis with a non-zero speed.
 */
using UnityEngine;

public class rotatingScript : MonoBehaviour {

	public bool rotateAroundParent;
	public float rotateXSpeed;
	public float rotateYSpeed;
	public float rotateZSpeed;
	
	// Update is called once per frame
	void Update () {

		// In orbit mode only rotateZSpeed is used, and the method returns before the per-axis
		// turns.
		if(rotateAroundParent){
			transform.RotateAround(transform.parent.position,Vector3.forward, -rotateZSpeed * Time.deltaTime);
			return;
		}


		if(rotateZSpeed != 0){
			transform.Rotate(-Vector3.forward * rotateZSpeed * Time.deltaTime);
		}

		if(rotateXSpeed != 0){
			transform.Rotate(-Vector3.up * rotateXSpeed * Time.deltaTime);
		}

		if(rotateYSpeed != 0){
			transform.Rotate(-Vector3.left * rotateYSpeed * Time.deltaTime);
		}

	}
}
