/*
 * Pushes a projectile with a 2D force, turns it to face the push direction, and destroys any
 * object tagged "Enemy" that it touches.
 */
using UnityEngine;

public class FireProjectile : MonoBehaviour {

	Rigidbody2D rb2d;
	Vector3 direction;

	public FireProjectile (Vector3 direction) {
		this.direction = direction;
	}

	// Use this for initialization
	void Awake () {
		rb2d = GetComponent<Rigidbody2D> ();
	}
	
	public void Shoot (Vector3 direction) {
		rb2d.AddForce (direction);

		// For example, a direction of (0, 1) gives 90°, so the projectile faces up.
		float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "Enemy") {
			Destroy(other.gameObject);
		}
		else { 
			return;
		}
	}
}
