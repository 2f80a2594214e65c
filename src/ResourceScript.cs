/*
 * Pulls a spawned resource pickup toward a nearby faction base or harvester ship, and otherwise
 * fades it out. Start picks the target once. Update then waits for the startGravitation delay and
 * moves the object by setting its position directly, clearing the Rigidbody2D velocity so physics
 * does not fight the move. Without a target the sprite fades until the object is destroyed, and
 * the object is destroyed after maxAliveTime seconds in any case.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResourceScript : MonoBehaviour {

    public float startGravitation; //Sekunden, die bis zum einsetzen der Gravitation vergehen sollen
    public float maxSpeed; //Maximale Gravitationsgeschwindigkeit
    private GameObject gravitateTowards;
	private float startToGravitate;
    public bool gravitationStarted;
	public int cashValue;
	public int upgradeValue;

    private Rigidbody2D rigidBody;

	private bool fadedOut = false;
	private Color newColor;
	private SpriteRenderer spriteRenderer;

	private bool gravitateToHarvester;
	private float maxAliveTimePoint;
	private float maxAliveTime = 10;

    // Use this for initialization
    private void Awake() {
        rigidBody = GetComponent<Rigidbody2D>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		// The fade edits this copy of the starting sprite color and writes it back each frame.
		newColor = spriteRenderer.color;
	}

    void Start() {
        gravitateTowards = GetClosestGravitationPoint();
		startToGravitate = Time.time + startGravitation;
        gravitationStarted = false;
		gravitateToHarvester = false;
		maxAliveTimePoint = Time.time + maxAliveTime;
    }

	// Update is called once per frame
	void Update() {
        // A target destroyed later compares equal to null in Unity, so the pickup then drops into
        // the fade branch.
        if (gravitateTowards != null) {
			if (Time.time >= startToGravitate) {
                GravitateTowardsTarget(gravitateTowards.transform, maxSpeed);
            }
        } else {
			if(gravitateTowards == null) {
				if(spriteRenderer.color.a > 0.1f) {
					// Alpha drops 0.2 per second, so from 1.0 it passes 0.1 after 4.5 seconds,
					// before the 10-second lifetime limit.
					newColor.a -= Time.deltaTime * 0.2f;
					spriteRenderer.color = newColor;
				} else {
					Destroy(gameObject);
				}
			}
		}

		if(Time.time > maxAliveTimePoint) { //destroy after a time
			Destroy(gameObject);
		}
	}

	GameObject GetClosestGravitationPoint() {
		// With no bases this returns null even when a harvester is close, so the pickup can only
		// fade.
		if(AIController.instance.factionBases.Count == 0) {
			return null;
		}
		float minDist = Mathf.Infinity;
		float dist = 0;
		int minDistIndex = 0;
		for(int i = 0; i < AIController.instance.factionBases.Count; i++) {
			dist = (AIController.instance.factionBases[i].transform.position - transform.position).sqrMagnitude;

			if(dist < minDist) {
				minDist = dist;
				minDistIndex = i;
			}
		}

		// minDistIndex is shared with the base loop; once a harvester beats the closest distance,
		// the index refers to playerShipsList and gravitateToHarvester records which list to read.
		for(int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++) { //find the closest harvester
			if(GameUnitsScanner.instance.playerShipsList[i].tag == "Harvester") {
				dist = (GameUnitsScanner.instance.playerShipsList[i].transform.position - transform.position).sqrMagnitude;

				if(dist < minDist) {
					minDist = dist;
					minDistIndex = i;
					gravitateToHarvester = true;
				}
			}
		}

		// Ranking uses squared distances, but these checks use real distance: a base is kept only
		// within 16 units and a harvester within 6, otherwise there is no target.
		if(gravitateToHarvester == false) {
			if(Vector2.Distance(AIController.instance.factionBases[minDistIndex].transform.position, transform.position) < 16) {
				return AIController.instance.factionBases[minDistIndex];
			} else {
				return null;
			}
		} else {
			if(Vector2.Distance(GameUnitsScanner.instance.playerShipsList[minDistIndex].transform.position, transform.position) < 6) {
				return GameUnitsScanner.instance.playerShipsList[minDistIndex];
			} else {
				return null;
			}
		}
	}

    void GravitateTowardsTarget(Transform target, float speed) {
        ClearRigidBodyForces();
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.smoothDeltaTime);
    }

    void ClearRigidBodyForces() {
        if (rigidBody.velocity.x != 0.0f || rigidBody.velocity.y != 0.0f) {
            rigidBody.drag = 0;
            rigidBody.angularDrag = 0;
            rigidBody.isKinematic = false;
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = 0.0f;
        }
    }
}
