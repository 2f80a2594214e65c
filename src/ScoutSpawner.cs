/*
 * Spawns a copy of scoutUnit at this object's position every spawnTime seconds, with the first
 * spawn one interval after Start.
 */
using UnityEngine;

public class ScoutSpawner : MonoBehaviour {

    public GameObject scoutUnit;

    public float spawnTime;
    private float nextSpawnTime;

    // Use this for initialization
    void Start () 
    {
        nextSpawnTime = Time.time + spawnTime;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Time.time > nextSpawnTime)
        {
            GameObject scoutObject;
            scoutObject = (GameObject)Instantiate(scoutUnit);
            scoutObject.transform.position = transform.position;
            // Hands the spawn interval to the ScoutUnit on the new copy's ShipSprite child.
            scoutObject.transform.Find("ShipSprite").GetComponent<ScoutUnit>().SetSettingsForScout(spawnTime);
            nextSpawnTime = Time.time + spawnTime;
        }
	}

}
