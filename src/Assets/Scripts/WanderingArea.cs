using UnityEngine;

//The area a wandering SpaceshipAI picks its random target positions from: this object's position and scale
public class WanderingArea : MonoBehaviour {

    public Vector3 GetPosition() {
        Vector3 size = transform.lossyScale;
        return transform.position + new Vector3(Random.Range(-size.x, size.x) * 0.5f, Random.Range(-size.y, size.y) * 0.5f, 0f);
    }
}
