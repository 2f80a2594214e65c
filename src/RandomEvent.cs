/*
 * Tags an event prefab with the RandomEventSpecified type that RandomEvents matches on.
 */
using UnityEngine;

public class RandomEvent : MonoBehaviour
{
    public RandomEvents.RandomEventSpecified randomEventSpecified;
}
