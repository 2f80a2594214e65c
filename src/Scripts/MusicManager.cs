/*
 * Plays faction music as two matching tracks, idle and battle, which start together and are
 * crossfaded by volume. Awake sets the idle source on this object to 0.5 and the battle source on
 * the "SecondaryAudioSource" child to 0. Only in the "Main" scene does it pick the clips and start
 * both sources. Every four real seconds Update asks CheckAndSetMusicState whether any player ship
 * or fighter has revealed units. On a change, the track being faded in takes the current play time
 * of the other one, and a coroutine shifts volume from one source to the other.
 */
using System;
using System.Collections;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    public AudioSource idleAudioSource;
    public AudioSource battleAudioSource;

    public AudioClip victoryClip;
    public AudioClip defeatClip;

    public AudioClip schillaeIdle;
    public AudioClip schillaeBattle;
    public AudioClip trolgarIdle;
    public AudioClip trolgarBattle;
    public AudioClip celestialIdle;
    public AudioClip celestialBattle;
    public AudioClip wandererIdle;
    public AudioClip wandererBattle;
    public AudioClip unknownIdle;
    public AudioClip unknownBattle;

    /// <summary>
    /// The pair chosen for this scene by SetRaceClipBasedOnCurrentOpposingFaction or
    /// SetRandomRaceClips.
    /// </summary>
    public AudioClip raceClipIdle;
    public AudioClip raceClipBattle;

    private float currentAudioTime;
    /// <summary>
    /// Target volume that the rising source is capped at during a fade; it is also applied by
    /// SetMusicVolumeForAudioSources.
    /// </summary>
    public float currentVolume;

    public bool isBattle;

    private UnityEngine.SceneManagement.Scene currentScene;
    private bool isMainScene;

    private float updateTime;
    /// <summary>
    /// Starts at 0, so the first check happens on the first Update in the Main scene.
    /// </summary>
    private float nextUpdate;

    void Awake()
    {
        instance = this;

        idleAudioSource = GetComponent<AudioSource>();
        idleAudioSource.volume = 0.5f;
        currentVolume = 0.5f;

        if(transform.Find("SecondaryAudioSource") != null)
        {
            battleAudioSource = transform.Find("SecondaryAudioSource").GetComponent<AudioSource>();
            battleAudioSource.volume = 0f;
        }

        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        if (currentScene.name == "Main")
        {
            SetRaceClipBasedOnCurrentOpposingFaction();
            isMainScene = true;
            idleAudioSource.clip = raceClipIdle;
            // This relies on battleAudioSource being set, either by the child lookup above or in
            // the Inspector.
            battleAudioSource.clip = raceClipBattle;

            idleAudioSource.Play();
            battleAudioSource.Play();
        }

        updateTime = 4f;
    }

    void Update()
    {
        if(isMainScene == false)
        {
            return;
        }

        // Uses realtimeSinceStartup rather than scaled time, so the check keeps running when
        // timeScale changes.
        if (Time.realtimeSinceStartup > nextUpdate)
        {
            CheckAndSetMusicState();
            nextUpdate = Time.realtimeSinceStartup + updateTime;
        }
    }

    public void SwitchToIdleTrack()
    {
        // Copying the play time keeps the two tracks aligned, so the crossfade lands at the same
        // point of the music.
        currentAudioTime = battleAudioSource.time;
        idleAudioSource.time = currentAudioTime;
        StartCoroutine(FadeBetweenIdleAndBattleSources());
    }

    public void SwitchToBattleTrack()
    {
        currentAudioTime = idleAudioSource.time;
        battleAudioSource.time = currentAudioTime;
        StartCoroutine(FadeBetweenIdleAndBattleSources());
    }

    public void CheckAndSetMusicState()
    {
        // A muted idle source skips the check entirely, so isBattle keeps its last value.
        if(idleAudioSource.mute == true)
        {
            return;
        }

        isBattle = false;

        if (GameUnitsScanner.instance != null)
        {
            for (var i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
            {
                // Any Revealer with at least one revealed unit counts as battle. The loop stops at
                // the first hit, and the fighter loop below can also set the flag.
                if (GameUnitsScanner.instance.playerShipsList[i].GetComponent<Revealer>().iHaveRevealedTheseUnits.Count > 0)
                {
                    isBattle = true;
                    break;
                }
            }

            for (var i = 0; i < GameUnitsScanner.instance.playerFightersList.Count; i++)
            {
                if (GameUnitsScanner.instance.playerFightersList[i].GetComponent<Revealer>().iHaveRevealedTheseUnits.Count > 0)
                {
                    isBattle = true;
                    break;
                }
            }
        }

        // A switch starts only when the source to fade in has fallen to exactly 0, which means the
        // previous fade has finished. This keeps a new coroutine from starting while one is still
        // running.
        if (isBattle == false && idleAudioSource.volume == 0)
        {
            SwitchToIdleTrack();
        }
        else if(isBattle == true && battleAudioSource.volume == 0)
        {
            SwitchToBattleTrack();
        }
    }

    /// <summary>
    /// Only the source that matches isBattle gets the new volume; the other one stays where the
    /// last fade left it.
    /// </summary>
    public void SetMusicVolumeForAudioSources()
    {
        if(isBattle == false)
        {
            idleAudioSource.volume = currentVolume;
        }
        else
        {
            battleAudioSource.volume = currentVolume;
        }
    }

    private void SetRaceClipBasedOnCurrentOpposingFaction()
    {
        if(LevelData.instance != null)
        {
            // Only Campaign1 maps factionToPlay to its clips. If that faction is none of the five
            // listed, the race clip fields keep whatever they already hold.
            if(LevelData.instance.gameCategory == LevelData.GameCategory.Campaign1)
            {
                if (LevelData.instance.factionToPlay == GameController.Faction.Schillae)
                {
                    raceClipIdle = schillaeIdle;
                    raceClipBattle = schillaeBattle;
                }
                else if (LevelData.instance.factionToPlay == GameController.Faction.Trolgar)
                {
                    raceClipIdle = trolgarIdle;
                    raceClipBattle = trolgarBattle;
                }
                else if (LevelData.instance.factionToPlay == GameController.Faction.Celestial)
                {
                    raceClipIdle = celestialIdle;
                    raceClipBattle = celestialBattle;
                }
                else if (LevelData.instance.factionToPlay == GameController.Faction.Wanderer)
                {
                    raceClipIdle = wandererIdle;
                    raceClipBattle = wandererBattle;
                }
                else if (LevelData.instance.factionToPlay == GameController.Faction.Unknown)
                {
                    raceClipIdle = unknownIdle;
                    raceClipBattle = unknownBattle;
                }
            }
            else
            {
                SetRandomRaceClips();
            }
        }
        else
        {
            SetRandomRaceClips();
        }
    }

    private void SetRandomRaceClips()
    {
        // The integer Range excludes its upper bound, so this gives 0 to 4 and each branch below
        // is reachable.
        int randomChosenFaction = UnityEngine.Random.Range(0, 5);

        if(randomChosenFaction == 0)
        {
            raceClipIdle = schillaeIdle;
            raceClipBattle = schillaeBattle;
        }
        else if(randomChosenFaction == 1)
        {
            raceClipIdle = trolgarIdle;
            raceClipBattle = trolgarBattle;
        }
        else if(randomChosenFaction == 2)
        {
            raceClipIdle = celestialIdle;
            raceClipBattle = celestialBattle;
        }
        else if(randomChosenFaction == 3)
        {
            raceClipIdle = wandererIdle;
            raceClipBattle = wandererBattle;
        }
        else if(randomChosenFaction == 4)
        {
            raceClipIdle = unknownIdle;
            raceClipBattle = unknownBattle;
        }
    }

    /// <summary>
    /// The rate is 0.3 per real second, so a source at 0.5 needs about 1.7 seconds to reach 0. The
    /// loop ends when the source being faded out reaches 0, and the rising one is capped at
    /// currentVolume.
    /// </summary>
    IEnumerator FadeBetweenIdleAndBattleSources()
    {
        if(isBattle == true)
        {
            while(idleAudioSource.volume > 0)
            {
                battleAudioSource.volume += Time.unscaledDeltaTime * 0.3f;
                idleAudioSource.volume -= Time.unscaledDeltaTime * 0.3f;

                if (battleAudioSource.volume > currentVolume)
                {
                    battleAudioSource.volume = currentVolume;
                }

                // Waits roughly one unscaled frame, so the fade also advances while the game is
                // paused.
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }
        }
        else if(isBattle == false)
        {
            while(battleAudioSource.volume > 0)
            {
                battleAudioSource.volume -= Time.unscaledDeltaTime * 0.3f;
                idleAudioSource.volume += Time.unscaledDeltaTime * 0.3f;

                if (idleAudioSource.volume > currentVolume)
                {
                    idleAudioSource.volume = currentVolume;
                }

                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }
        }
    }
}
