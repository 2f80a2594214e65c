/*
 * On start, copies saved volume and mute options onto the sound and music audio sources, changing
 * nothing when no save manager exists or no options data loads.
 */
using UnityEngine;

public class LoadHelper : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        LoadSettingsFromSavedFile();
    }

    private void LoadSettingsFromSavedFile()
    {
        if (SaveMaster.instance != null)
        {
            bool hasSettings = SaveMaster.instance.LoadOptionsData();
            // A false result means no saved options, so the current audio settings stay as they
            // are.
            if (!hasSettings)
            {
                return;
            }
            // Sound and music each take their own volume and mute flag from the same saved
            // settings.
            SoundManager.instance.audioSource.volume = SaveMaster.instance.savedOptionsSettings.soundVolume;
            MusicManager.instance.idleAudioSource.volume = SaveMaster.instance.savedOptionsSettings.musicVolume;
            MusicManager.instance.idleAudioSource.mute = SaveMaster.instance.savedOptionsSettings.musicMuted;
            SoundManager.instance.audioSource.mute = SaveMaster.instance.savedOptionsSettings.soundMuted;
        }
    }
}
