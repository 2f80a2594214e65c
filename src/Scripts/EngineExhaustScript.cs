/*
 * Keeps an engine's exhaust particles pointed against the ship's heading, and shortens or
 * lengthens the exhaust as the ship stops or moves. Start records a base angle once. Each frame,
 * Update recomputes the particle start rotation from that angle and the grandparent ship's Z
 * rotation, then calls EngineOnOrOff unless overrideAutoStartStopValues is set.
 * ExtraEngineParticleScript on child emitters reads the stoppedMoving flag set here.
 */
using UnityEngine;

public class EngineExhaustScript : MonoBehaviour {

	public ParticleSystem engineParticleSystem;
	public ParticleSystem.MainModule engineParticleSysMain;
	private ParticleSystem.MinMaxCurve tempMinMaxCurve;


	public float engineOriginalRotation;
	public float shipParentRotationEuler;
	private float engineRotation;


	public bool stoppedMoving;
	public bool overrideAutoStartStopValues;
	public bool isClone;
	public bool originalValuesSet;

	LorraNex.Acceleration shipAccelerationScript;


	void Awake() {
		stoppedMoving = false;
		engineParticleSystem = transform.Find ("EngineParticles").GetComponent<ParticleSystem>();
		engineParticleSysMain = engineParticleSystem.main;
	}

	void Start () {
		shipParentRotationEuler = transform.parent.parent.rotation.eulerAngles.z;
		shipAccelerationScript = transform.parent.parent.GetComponent<LorraNex.Acceleration> ();

		// For clones, or when originalValuesSet is already true, this is skipped and the existing
		// engineOriginalRotation is kept; FighterScript saves that angle together with the flag.
		if (!isClone && !originalValuesSet) {
			ParticleSystem.MainModule mainSettings = engineParticleSystem.main;
			float startingRotation = mainSettings.startRotation.constant;

			// startRotation is in radians, so it is converted to degrees before the ship's angle
			// is removed; for example 1.5708 rad with the ship at 30° gives 90 − 30 = 60°.
			engineOriginalRotation = (startingRotation * (180.0f/Mathf.PI)) - shipParentRotationEuler;
			originalValuesSet = true;
		}
	}

	void Update () {
		shipParentRotationEuler = transform.parent.parent.rotation.eulerAngles.z;

		tempMinMaxCurve = engineParticleSysMain.startRotation;
		// For example, with an original angle of 60° and the ship at 30°, this gives 360 − 60 − 30
		// = 270°, or about 4.71 rad.
		tempMinMaxCurve.constant = (360.0f - engineOriginalRotation - shipParentRotationEuler) * (Mathf.PI/180.0f);
		engineParticleSysMain.startRotation = tempMinMaxCurve;

		if (!overrideAutoStartStopValues) {
			EngineOnOrOff ();
		}
	}

	public void EngineOnOrOff () {
		// stoppedMoving latches, so lifetime is written only when the ship starts or stops moving.
		// If there is no Acceleration component, neither branch runs.
		if (shipAccelerationScript != null && shipAccelerationScript.currentSpeed <= 0.0f && !stoppedMoving) {
			engineParticleSysMain.startLifetime = 0.1f;
			stoppedMoving = true;
		}

		if (shipAccelerationScript != null && shipAccelerationScript.currentSpeed > 0.0f && stoppedMoving) {
			engineParticleSysMain.startLifetime = 0.3f;
			stoppedMoving = false;
		}
	}

	public void ChangeEngineColors (Color newColor) {
		if (engineParticleSystem != null) {
			engineParticleSysMain.startColor = newColor;
		}

		// Only direct children of the engine particle object are recoloured.
		for (int i = 0; i < engineParticleSystem.gameObject.transform.childCount; i++) {
			if (engineParticleSystem.gameObject.transform.GetChild (i).GetComponent<ParticleSystem> () != null) {
				ParticleSystem childParticleSys = engineParticleSystem.gameObject.transform.GetChild (i).GetComponent<ParticleSystem> ();
				ParticleSystem.MainModule childMainParticleSysMain = childParticleSys.main;
				childMainParticleSysMain.startColor = newColor;
			}
		}
	}
}
