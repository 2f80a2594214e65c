/*
 * While the left mouse button is held, spawns active plasma copies at this object's pose and
 * pushes each one diagonally.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {
    float nextFire;
    Vector2 target;
    public GameObject plasma;
    private GameObject bullet;
    private Rigidbody2D bulletRigidBody;
    public float rechargeTime = .5f;

    void Update () {
        if(Input.GetMouseButton(0) && Time.time >= nextFire) {
            // With the default 0.5, a shot at 3.0 blocks the next until 3.5.
            nextFire = Time.time + rechargeTime;
            bullet = Instantiate(plasma, transform.position, transform.rotation);
            bullet.SetActive(true);
            bulletRigidBody = bullet.GetComponent<Rigidbody2D>();
            bulletRigidBody.AddForce(new Vector2(1, 1));
        }

    }
}
