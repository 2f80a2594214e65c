/*
 * Bobs the object around its start position. Both axes use the same sine, so it slides back and
 * forth along a diagonal, up to amplitude away.
 */
using UnityEngine;

public class FloatySpriteScript : MonoBehaviour {

	public float amplitude;
	public float speed;

	private float y0;
	private float x0;

	void Start () {
		y0 = transform.position.y;
		x0 = transform.position.x;
	}
	
	void Update () {
		Vector3 tempPosition = new Vector3 (x0 + amplitude * Mathf.Sin (speed * Time.time), y0 + amplitude * Mathf.Sin (speed * Time.time), transform.position.z);
		transform.position = tempPosition;
	}
}
