/*
 * Counts eventTime down each frame and spawns asteroids around itself until it runs out. While it
 * is alive, every save adds its kind, remaining time and position to the scene's save list.
 */
using UnityEngine;

//The asteroid field random event: for eventTime seconds it sends asteroids through the area, asteroidDensity of them a second
public class AsteroidField : MonoBehaviour
{
    public float eventTime = 60f;
    public float asteroidDensity = 0.5f;
    public GameObject asteroidPrefab;
    public Vector2 fieldSize = new Vector2(20f, 20f);

    /// <summary>
    /// Holds the fraction of an asteroid owed so far. At a density of 0.5, one asteroid spawns
    /// every 2 seconds of game time.
    /// </summary>
    private float asteroidsDue;

    void Start()
    {
        SaveMaster.SaveEvent += SaveFunction;
    }

    void Update()
    {
        eventTime -= Time.deltaTime;
        if (eventTime <= 0)
        {
            Destroy(gameObject);
            return;
        }

        asteroidsDue += asteroidDensity * Time.deltaTime;
        // This is a loop rather than an if, so a long frame can spawn several asteroids at once.
        while (asteroidsDue >= 1f && asteroidPrefab != null)
        {
            asteroidsDue -= 1f;
            GameObject asteroid = Instantiate(asteroidPrefab);
            // Random.Range(-20, 20) * 0.5 gives an offset of -10 to 10, which centres the
            // fieldSize rectangle on the event.
            asteroid.transform.position = transform.position + new Vector3(Random.Range(-fieldSize.x, fieldSize.x) * 0.5f, Random.Range(-fieldSize.y, fieldSize.y) * 0.5f, 0f);
        }
    }

    void OnDestroy()
    {
        // SaveEvent is static, so unsubscribing stops it from calling a destroyed field.
        SaveMaster.SaveEvent -= SaveFunction;
    }

    void SaveFunction(object sender, System.EventArgs args)
    {
        SavedEnvironmentalEvent tempSave = new SavedEnvironmentalEvent();
        tempSave.randomEventSpecified = GetComponent<RandomEvent>().randomEventSpecified.ToString();
        tempSave.eventTimeLeft = eventTime;
        tempSave.eventPositionX = transform.position.x;
        tempSave.eventPositionY = transform.position.y;
        tempSave.eventPositionZ = transform.position.z;
        SaveMaster.instance.GetListForScene().savedEnvironmentalEvents.Add(tempSave);
    }
}
