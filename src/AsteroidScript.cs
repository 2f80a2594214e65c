using UnityEngine;

//An asteroid of an asteroid field: drifts in a random direction and damages the hull of the ships it hits (ShipUnit, tag "Asteroid")
public class AsteroidScript : MonoBehaviour
{
    public float hullDamage = 50f;
    private float speed = 1f;
    private float lifeTime = 30f;

    private Vector3 direction;

    void Start()
    {
        // The angle is uniform over a full turn, and the unit-length direction makes speed the
        // units moved per second: 30 units over the 30 s lifetime.
        float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
        direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}
