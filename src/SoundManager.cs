using UnityEngine;

/// <summary>
/// Survives scene loads and plays through a single AudioSource, so each accepted sound replaces
/// whatever clip was playing.
/// </summary>
public class SoundManager : MonoBehaviour {
    public enum SoundClip {
        GeneralButtonClick, Buy, ResearchMenu, UpgradeMenu, RevealBuildButtons, ReinforcementMenu, OpenUnitBuildMenu, GeneralMenuOpen, ErrorSound1, CloseScreen, UpgradeItem, MapSelect, TypeWrite, ScifiBattle
    }
    public static SoundManager instance;
    public AudioSource audioSource;
    public AudioClip buySound, researchMenuSound, upgradeMenuSound, revealBuildButtonsOnUnitsSound, reinforcementMenuSound, openUnitBuildMenuSound, generalMenuOpenSound, generalButtonClickSound, errorSound, closeScreenSound, upgradeItemSound, mapSelect, typeWrite, scifiBattle;
    float lastPlayTime;
    SoundClip lastSoundSclip;
    // Use this for initialization
    void Awake() {
        // The first SoundManager keeps the instance. A later duplicate destroys itself, and
        // because Destroy is deferred the lines below still run on it.
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;
            //Sets this to not be destroyed when reloading scene
            DontDestroyOnLoad(gameObject);
        }
        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy(gameObject);
        }
        audioSource = GetComponent<AudioSource>();
        // Volume is reset to half on every Awake.
        audioSource.volume = 0.5f;
    }
    
    public void PlaySound(SoundClip soundClipToPlay) {//This method is for playing each sound clip.
        //If the time between now and the last time a sound was played is less than 0.125 seconds don't do anything (to prevent buggy sound from overlapping)
        if (Time.realtimeSinceStartup - lastPlayTime < 0.125f * 1){
            return;
        }
        //If the game is trying to play the typeWrite sound and the last sound was not the typeWrite sound and a sound is still playing then return
        if (soundClipToPlay == SoundClip.TypeWrite && lastSoundSclip != SoundClip.TypeWrite && audioSource.isPlaying) {
            return;
        }
        //If a sound is passed as an enum value, enter the corresponding block
        lastPlayTime = Time.realtimeSinceStartup;
        lastSoundSclip = soundClipToPlay;
        // Any value without a branch below falls back to the button click.
        AudioClip clipToPlay = generalButtonClickSound;
        if (soundClipToPlay == SoundClip.Buy) {
            clipToPlay = buySound;
        }
        else if (soundClipToPlay == SoundClip.ErrorSound1) {
            clipToPlay = errorSound;
        }
        else if (soundClipToPlay == SoundClip.GeneralButtonClick) {
            clipToPlay = generalButtonClickSound;
        }
        else if (soundClipToPlay == SoundClip.GeneralMenuOpen) {
            clipToPlay = generalMenuOpenSound;
        }
        else if (soundClipToPlay == SoundClip.OpenUnitBuildMenu) {
            clipToPlay = openUnitBuildMenuSound;
        }
        else if (soundClipToPlay == SoundClip.ReinforcementMenu) {
            clipToPlay = reinforcementMenuSound;
        }
        else if (soundClipToPlay == SoundClip.ResearchMenu) {
            clipToPlay = researchMenuSound;
        }
        else if (soundClipToPlay == SoundClip.RevealBuildButtons) {
            clipToPlay = revealBuildButtonsOnUnitsSound;
        }
        else if (soundClipToPlay == SoundClip.UpgradeMenu) {
            clipToPlay = upgradeMenuSound;
        }
        else if (soundClipToPlay == SoundClip.CloseScreen) {
            clipToPlay = closeScreenSound;
        }
        else if (soundClipToPlay == SoundClip.UpgradeItem) {
            clipToPlay = upgradeItemSound;
        }
        else if (soundClipToPlay == SoundClip.MapSelect) {
            clipToPlay = mapSelect;
        }
        else if (soundClipToPlay == SoundClip.TypeWrite) {
            clipToPlay = typeWrite;
        }
        else if (soundClipToPlay == SoundClip.ScifiBattle) {
            clipToPlay = scifiBattle;
        }
        //Set the audiosource for this gameobject to the clip that corresponds to the soundClipToPlay enum value that was passed in. The audioSource is saved as a variable (so we don't have to run getComponent) 
        audioSource.clip = clipToPlay;
        //Start to play the audio clip
        audioSource.Play();
    }
}
