/*
 * Plays its own AudioSource once, waits the clip length cached in Awake (in scaled time), then
 * deactivates its GameObject.
 */
using UnityEngine;
using System.Collections;

public class SoundObjectScript : MonoBehaviour {

    public AudioSource audioSource;
    float audioLength;

    // Use this for initialization
    void Awake () {
        audioSource = GetComponent<AudioSource>();
        audioLength = audioSource.clip.length;

    }

    public IEnumerator PlayAndDeactivateOnFinish() {
        audioSource.Play();
        yield return new WaitForSeconds(audioLength);
        gameObject.SetActive(false);       
    }
}
