/*
 * Spins the black hole each frame and removes it once game time reaches its close time. Every save
 * records how long it still has left open.
 */
using UnityEngine;

//The black hole random event: stays open for secondsToClosing seconds, then closes
public class BlackHoleScript : MonoBehaviour
{
    public float secondsToClosing = 60f;
    public float rotateZSpeed;

    private float closeTime;

    void Start()
    {
        SaveMaster.SaveEvent += SaveFunction;
        // Time.time is scaled, so the deadline does not pass while paused. Opened at 100 with 60
        // seconds, it closes at 160.
        closeTime = Time.time + secondsToClosing;
    }

    void Update()
    {
        transform.Rotate(-Vector3.forward * rotateZSpeed * Time.deltaTime);
        if (Time.time >= closeTime)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        SaveMaster.SaveEvent -= SaveFunction;
    }

    void SaveFunction(object sender, System.EventArgs args)
    {
        SavedEnvironmentalEvent tempSave = new SavedEnvironmentalEvent();
        tempSave.randomEventSpecified = GetComponent<RandomEvent>().randomEventSpecified.ToString();
        // Stores the time still left, for example 160 - 130 = 30 seconds.
        tempSave.eventTimeLeft = closeTime - Time.time;
        tempSave.eventPositionX = transform.position.x;
        tempSave.eventPositionY = transform.position.y;
        tempSave.eventPositionZ = transform.position.z;
        SaveMaster.instance.GetListForScene().savedEnvironmentalEvents.Add(tempSave);
    }
}
