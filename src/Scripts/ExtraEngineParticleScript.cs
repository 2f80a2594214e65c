/*
 * Keeps a secondary emitter in step with its parent engine emitter. Each frame it copies the
 * parent's start rotation and sets its own lifetime to 0.1 or 0.3, based on the
 * EngineExhaustScript found one level above that parent.
 */
using UnityEngine;

public class ExtraEngineParticleScript : MonoBehaviour {

	private ParticleSystem parentParticleSystem;
	private ParticleSystem engineParticleSystem;
	private ParticleSystem.MainModule engineParticleSysMain;
	private ParticleSystem.MainModule parentParticleSystemMain;

	private EngineExhaustScript parentEngineExhaust;

	public bool overrideAutoStartStopValues;

	void Start () {
		parentParticleSystem = transform.parent.GetComponent<ParticleSystem> ();
		engineParticleSystem = GetComponent<ParticleSystem> ();

		parentEngineExhaust = parentParticleSystem.transform.parent.GetComponent<EngineExhaustScript> ();

		engineParticleSysMain = engineParticleSystem.main;
		parentParticleSystemMain = parentParticleSystem.main;
	}
	
	void Update () {
		engineParticleSysMain.startRotation =  parentParticleSystemMain.startRotation;

		if (!overrideAutoStartStopValues) {
			EngineOnOff ();
		}
	}

	public void EngineOnOff () {
		// Unlike EngineOnOrOff, this writes the lifetime every frame and follows stoppedMoving
		// rather than speed.
		if (parentEngineExhaust.stoppedMoving) {
			engineParticleSysMain.startLifetime = 0.1f;
		}

		if (!parentEngineExhaust.stoppedMoving) {
			engineParticleSysMain.startLifetime = 0.3f;
		}
	}
}
