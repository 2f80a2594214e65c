/*
 * Runs the map menu's UI: the panel describing a selected sector, the helper character's comments
 * and the menu buttons. Awake and Start reset time scale and screen sleep, pick the human picture
 * for the current difficulty, and show the default helper panel. Start also tells LevelData to
 * load back to the star map. selectedSector is public and not assigned in this class; it must hold
 * a sector before SetInformationContent runs. The class depends on the LevelData, Permanence and
 * SoundManager singletons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapMenuUIController : MonoBehaviour {

    /// <summary>
    /// Set in Awake so other scripts can reach the active menu controller.
    /// </summary>
    public static MapMenuUIController instance;

    public GameObject informationTextHolder;
    public GameObject defaultInformationTextHolder;
    public GameObject informationCharacter;
    public GameObject humanMainPicture;
    public GameObject loadingScreen;
    public GameObject darkeningPanel;
    public GameObject loadDarkeningPanel;
    public GameObject raceInformationHolder;
    public Image raceInformationCharacter;
    public Text raceInformationRaceText;
    public Text raceInformationWeaponryText;
    public Text raceInformationShortBioText;
    public Text raceInformationLongBioText;
    public GameObject geezerDefaultHelpText;
    public GameObject geezerRaceEradicatedText;
    public GameObject geezerEnemyAttackingText;
    public GameObject geezerSectorVictoryText;
    public GameObject geezerSectorDefeatText;
    public GameObject geezerSelectASectorText;
    public GameObject attackModeText;
    public GameObject defendModeText;
    public GameObject waveAmountText;
    public GameObject difficultyText;
    public GameObject startButton;

    public Slider loadingSlider;
    public Text difficultyTextEdit;
    public Text ownedByTextEdit;
    public Text attackedByTextEdit;

    public Sprite humanDifficultyEasy;
    public Sprite humanDifficultyNormal;
    public Sprite humanDifficultyHard;
    public Sprite humanDifficultyLegend;
    public Sprite schillaeRaceImage;
    public Sprite trolgarRaceImage;
    public Sprite celestialRaceImage;
    public Sprite wandererRaceImage;
    public Sprite unknownRaceImage;
    public Sprite humanRaceImage;
    public Sprite geezerImage;

    public Color32 schillaeColor;
    public Color32 trolgarColor;
    public Color32 celestialColor;
    public Color32 wandererColor;
    public Color32 unknownColor;
    public Color32 humanColor;
    public Color32 raceEradicatedColor;

    public Sprite humanSymbol;
    public Sprite schillaeSymbol;
    public Sprite trolgarSymbol;
    public Sprite celestialSymbol;
    public Sprite wandererSymbol;
    public Sprite unknownSymbol;

    /// <summary>
    /// The sector the player picked. OnClickStartLevelButton handles null, but
    /// SetInformationContent dereferences it directly.
    /// </summary>
    public GameObject selectedSector;

    public Sprite number0;
    public Sprite number1;
    public Sprite number2;
    public Sprite number3;
    public Sprite number4;
    

    // Use this for initialization
    private void Awake()
    {

        instance = this;

        // Time.timeScale is global and survives scene loads, so this undoes any pause left by the
        // previous scene.
        Time.timeScale = 1.0f;
        // Keeps the device screen from dimming while the menu is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        
    }

    private void Start()
    {

        SetHumanMainPicture();

        // Starts freeing assets nothing references any more. The returned operation is not
        // awaited, so unloading continues in the background.
        Resources.UnloadUnusedAssets();

        //set comments
        SetGeezerCommentContent();

        //set the variable so that we load to the starMap
        LevelData.instance.loadToScene = LevelData.LoadToScene.StarMap;

    }

    /// <summary>
    /// Toggles the unlockables holder, then updates the darkening panel. The toggle has to come
    /// first because SetDarkeningPanel reads the holder's new state.
    /// </summary>
    public void OnClickUnlockablesButton()
    {
        if (!Permanence.instance.holder.activeSelf)
        {
            Permanence.instance.holder.SetActive(true);
        }
        else
        {
            Permanence.instance.holder.SetActive(false);
        }
        

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);

        //set the darkening panel
        SetDarkeningPanel();
    }
    public void OnClickStartLevelButton()
    {
        if (selectedSector == null)
        {
            // Clears any other helper comment first, so only the select-a-sector prompt shows.
            DisableAllGeezerComments();
            geezerSelectASectorText.SetActive(true);
        }
        else
        {
            LevelData.instance.StartNewSectorGame(selectedSector);
        }

    }

    public void OnClickQuitGameButton()
    {
        // Loads a scene by name, which must be included in the build settings.
        SceneManager.LoadScene("LoadToMainMenu");
    }

    /// <summary>
    /// Fills the information panel for the selected sector: a picture by owning faction, the owner
    /// and attacker names, and either attack or defend details. A faction not handled below leaves
    /// the picture as it was.
    /// </summary>
    public void SetInformationContent(GameController.Faction ownedByRace, int childIndex)
    {
        //set panels
        defaultInformationTextHolder.SetActive(false);
        informationTextHolder.SetActive(true);

        if (ownedByRace == GameController.Faction.Schillae)
        {
            informationCharacter.GetComponent<Image>().sprite = schillaeRaceImage;
        }
        else if (ownedByRace == GameController.Faction.Trolgar)
        {
            informationCharacter.GetComponent<Image>().sprite = trolgarRaceImage;
        }
        else if (ownedByRace == GameController.Faction.Celestial)
        {
            informationCharacter.GetComponent<Image>().sprite = celestialRaceImage;
        }
        else if (ownedByRace == GameController.Faction.Wanderer)
        {
            informationCharacter.GetComponent<Image>().sprite = wandererRaceImage;
        }
        else if (ownedByRace == GameController.Faction.Unknown)
        {
            informationCharacter.GetComponent<Image>().sprite = unknownRaceImage;
        }
        else if (ownedByRace == GameController.Faction.Player)
        {
            // For the player's own sectors the picture follows the main difficulty. An unmatched
            // difficulty falls back to the Normal picture, and without LevelData the plain human
            // image is used.
            if (LevelData.instance != null)
            {
                if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
                {
                    informationCharacter.GetComponent<Image>().sprite = humanDifficultyEasy;
                }
                else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
                {
                    informationCharacter.GetComponent<Image>().sprite = humanDifficultyNormal;
                }
                else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
                {
                    informationCharacter.GetComponent<Image>().sprite = humanDifficultyHard;
                }
                else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
                {
                    informationCharacter.GetComponent<Image>().sprite = humanDifficultyLegend;
                }
                else
                {
                    informationCharacter.GetComponent<Image>().sprite = humanDifficultyNormal;
                }
            }
            else
            {
                informationCharacter.GetComponent<Image>().sprite = humanRaceImage;
            }
            
        }



        //set text
        ownedByTextEdit.text = ownedByRace.ToString().ToUpper();

        //attacked by race
        if (ownedByRace != GameController.Faction.Player)
        {
            // For any sector not owned by the player, the attacker shown is always the player. A
            // player-owned sector shows the faction stored in its MapSector.attackedBy. Names are
            // upper-cased, so Schillae becomes SCHILLAE.
            attackedByTextEdit.text = GameController.Faction.Player.ToString().ToUpper();
        }
        else
        {
            attackedByTextEdit.text = selectedSector.GetComponent<MapSector>().attackedBy.ToString().ToUpper();
        }



        //set text for modes
        if (!selectedSector.GetComponent<MapSector>().isUnderEnemyAttack)
        {
            // Attack mode: the shared difficultyTextEdit shows childIndex + 1, so index 0 reads 1
            // and index 4 reads 5.
            defendModeText.SetActive(false);
            waveAmountText.SetActive(false);

            attackModeText.SetActive(true);
            difficultyText.SetActive(true);
            difficultyTextEdit.text = (childIndex + 1).ToString();
        }
        else
        {
            // Defend mode: the same text field shows the number of incoming enemy waves instead.
            attackModeText.SetActive(false);
            difficultyText.SetActive(false);

            defendModeText.SetActive(true);
            waveAmountText.SetActive(true);

            difficultyTextEdit.text = selectedSector.GetComponent<MapSector>().amountEnemyWavesIncoming.ToString();
        }
    }

    /// <summary>
    /// Returns the panel to its default state with the helper character's picture, as Start does.
    /// </summary>
    public void SetGeezerCommentContent()
    {
        informationCharacter.GetComponent<Image>().sprite = geezerImage;

        informationTextHolder.SetActive(false);
        defaultInformationTextHolder.SetActive(true);
    }

    /// <summary>
    /// Hides all six helper comments so callers can turn exactly one back on.
    /// </summary>
    private void DisableAllGeezerComments()
    {
        geezerDefaultHelpText.SetActive(false);
        geezerRaceEradicatedText.SetActive(false);
        geezerEnemyAttackingText.SetActive(false);
        geezerSectorVictoryText.SetActive(false);
        geezerSectorDefeatText.SetActive(false);
        geezerSelectASectorText.SetActive(false);

    }

    /// <summary>
    /// Shows one helper comment with a fixed priority. Eradication comes first, then an ongoing
    /// enemy attack, then the last game's result from LevelData.factionThatWon. For that result,
    /// Player shows victory, Neutral the default help, and any other faction defeat. If LevelData
    /// is missing in that last case, every comment stays hidden.
    /// </summary>
    public void SetGeezerComments(bool enemyIsAttacking, bool raceWasEradicated)
    {
        DisableAllGeezerComments();

        //raceeradicated overrules victory or defeat
        if (raceWasEradicated)
        {
            geezerRaceEradicatedText.SetActive(true);
        }
        else
        {
            //enemy is attacking text overrules victory and defeat
            if (enemyIsAttacking)
            {
                geezerEnemyAttackingText.SetActive(true);
            }
            else
            {
                //check if the player has just won
                if(LevelData.instance != null)
                {
                    if (LevelData.instance.factionThatWon == GameController.Faction.Player)
                    {
                        geezerSectorVictoryText.SetActive(true);
                    }
                    else if (LevelData.instance.factionThatWon == GameController.Faction.Neutral)
                    {
                        geezerDefaultHelpText.SetActive(true);
                    }
                    else
                    {
                        geezerSectorDefeatText.SetActive(true);
                    }
                }
                
            }
            
        }
        
    }

    /// <summary>
    /// Closes the race information panel and plays the close sound.
    /// </summary>
    public void OnClickRaceInformationOK()
    {
        raceInformationHolder.SetActive(false);

        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        
    }

    /// <summary>
    /// Same difficulty-to-sprite choice as in SetInformationContent, but on a SpriteRenderer.
    /// Without LevelData the sprite is left unchanged.
    /// </summary>
    private void SetHumanMainPicture()
    {
        if (LevelData.instance != null)
        {
            if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
            {
                humanMainPicture.GetComponent<SpriteRenderer>().sprite = humanDifficultyEasy;
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
            {
                humanMainPicture.GetComponent<SpriteRenderer>().sprite = humanDifficultyNormal;
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
            {
                humanMainPicture.GetComponent<SpriteRenderer>().sprite = humanDifficultyHard;
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
            {
                humanMainPicture.GetComponent<SpriteRenderer>().sprite = humanDifficultyLegend;
            }
            else
            {
                humanMainPicture.GetComponent<SpriteRenderer>().sprite = humanDifficultyNormal;
            }
        }
        
    }

    /// <summary>
    /// Mirrors the unlockables holder: the darkening panel is shown exactly when the holder is
    /// active.
    /// </summary>
    public void SetDarkeningPanel()
    {
        if(Permanence.instance.holder.activeSelf == true)
        {
            darkeningPanel.SetActive(true);
        }
        else
        {
            darkeningPanel.SetActive(false);
        }
    }

}
