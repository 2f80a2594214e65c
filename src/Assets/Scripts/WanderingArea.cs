using UnityEngine;

//The area a wandering SpaceshipAI picks its random target positions from, centred on this object
public class WanderingArea : MonoBehaviour {

    public Vector2 size = new Vector2(10f, 10f);

    public Vector3 GetPosition() {
        return transform.position + new Vector3(Random.Range(-size.x, size.x) * 0.5f, Random.Range(-size.y, size.y) * 0.5f, 0f);
    }
}
