/*
 * Keeps the device screen from sleeping once this object starts.
 */
using UnityEngine;
using Facepunch.Steamworks;

public class Loader : MonoBehaviour
{
    void Start()
    {
        // -1 is the value of SleepTimeout.NeverSleep.
        Screen.sleepTimeout = -1;
    }
}
