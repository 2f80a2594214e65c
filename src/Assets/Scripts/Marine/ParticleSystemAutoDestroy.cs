using UnityEngine;

//Removes a one-shot effect once its duration has passed
public class ParticleSystemAutoDestroy : MonoBehaviour {

    public float duration = 1f;

    private float timeAlive;

    void Update() {
        timeAlive += Time.deltaTime;
        if (timeAlive >= duration) {
            Destroy(gameObject);
        }
    }
}
