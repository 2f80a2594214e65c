/*
 * Holds the hit point's faction, copied in Start from the parent Laser cached in Awake, and the
 * target that Laser assigns on ignition.
 */
using UnityEngine;

public class LaserHitPointScript : MonoBehaviour {

	public GameController.Faction faction;
    public GameObject parentUnit;
	public GameObject targetUnit;

    Laser laserTurretScript;

	void Awake()
	{
        laserTurretScript = transform.parent.gameObject.GetComponent<Laser>();
	}

	void Start () {
		faction = laserTurretScript.faction;
	}
}
