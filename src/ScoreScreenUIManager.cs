/*
 * Drives the end-of-match score screen from the results stored on LevelData.instance. Start picks
 * the return button, fills the stat texts, computes XP and adds it to GameStats, then shows the
 * victory or defeat look and music. If the match ended a campaign, it also opens the end-game
 * section, which overrides the button chosen earlier. Achievements for kill and build counts, and
 * for a campaign win, go through SendAchievementUnlocked. That method records each id in
 * GameStats, reports it to the mobile game services when they are available, and triggers it
 * through Steam on desktop builds where the Steam library file is present.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Facepunch.Steamworks;

public class ScoreScreenUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned unconditionally in Awake, so the most recently woken score screen is referenced.
    /// </summary>
    public static ScoreScreenUIManager instance;

    // set to the game's Steam app id
    private const uint STEAM_APP_ID = 0u;

    public GameObject victoryText;
    public GameObject defeatText;

    public Text mainDifficultyTextEdit;
    public Text shipsDestroyedTextEdit;
    public Text fightersDestroyedTextEdit;
    public Text unitsBuiltTextEdit;
    public Text scrapCollectedTextEdit;
    public Text capturedPointsTextEdit;
    public Text commandershipTextEdit;
    public Text difficultyBonusTextEdit;
    public Text totalTextEdit;
    public Image backgroundImage;
    public Image largeTextBGImage;

    public GameObject starMapButton;
    public GameObject mainMenuButton;

    public GameObject endGameSection;
    public GameObject campaignVictoryText;
    public GameObject campaignLossText;

    /// <summary>
    /// Applied to largeTextBGImage for the match outcome and again for the campaign end.
    /// </summary>
    public Color victoryTextBGColor;
    public Color defeatTextBGColor;

    void Awake()
    {
        instance = this;
        // Restores normal time scale and keeps the device screen from sleeping while the results
        // are shown.
        Time.timeScale = 1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        // Stays hidden unless CampaignVictory or CampaignLoss turns it on.
        endGameSection.SetActive(false);
        if (LevelData.instance != null)
        {
            // Skirmish and tutorial matches return to the main menu, and every other category
            // returns to the star map.
            if (LevelData.instance.gameCategory == LevelData.GameCategory.Skirmish || LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial)
            {
                mainMenuButton.SetActive(true);
                starMapButton.SetActive(false);
            }
            else
            {
                starMapButton.SetActive(true);
                mainMenuButton.SetActive(false);
            }
            // Set whenever LevelData exists, regardless of category.
            LevelData.instance.loadToScene = LevelData.LoadToScene.StarMap;
        }

        // SetSettingsBasedOnOutcome runs after the button choice above and can override it. Its
        // campaign-end branches force the main menu button on.
        SetScoreTextsFromPlayThrough();
        SetExperienceFromPlayThrough();
        SetSettingsBasedOnOutcome();
        CheckNumberAchievements();

        if (Application.isMobilePlatform)
        {
            // Only handheld mobile devices get the enlarged buttons.
            if (SystemInfo.deviceType == DeviceType.Handheld)
            {
                SetMobileButtonPositions();
            }
        }
    }

    public void OnClickStarMapButton()
    {
        SceneManager.LoadScene("LoadToStarMap");
    }

    public void OnClickMainMenuButton()
    {
        if (LevelData.instance != null)
        {
        }
        SceneManager.LoadScene("MainMenu");
    }

    void SetScoreTextsFromPlayThrough()
    {
        if (LevelData.instance != null)
        {
            // Shows the difficulty enum name in capitals, for example Hard becomes "HARD".
            mainDifficultyTextEdit.text = LevelData.instance.mainDifficulty.ToString().ToUpper();
            shipsDestroyedTextEdit.text = LevelData.instance.shipsDestroyed.ToString();
            fightersDestroyedTextEdit.text = LevelData.instance.fightersDestroyed.ToString();
            unitsBuiltTextEdit.text = LevelData.instance.unitsBuilt.ToString();
            scrapCollectedTextEdit.text = LevelData.instance.scrapCollected.ToString();
        }
    }

    void SetExperienceFromPlayThrough()
    {
        if (LevelData.instance == null)
        {
            return;
        }

        // A tutorial shows zeros and returns before GameStats is touched, so it never adds XP.
        if (LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial)
        {
            //no xp for tutorial
            capturedPointsTextEdit.text = (0).ToString();
            commandershipTextEdit.text = (0).ToString();
            difficultyBonusTextEdit.text = (0f).ToString("F1");
            totalTextEdit.text = (0).ToString();
            //End of no xp
            return;
        }

        // Each captured point is worth 4 XP, so 6 points give 24.
        int capturedPointXP = LevelData.instance.capturedPoints * 4;
        int commanderShipBonusXP = 0;
        // A win gives a flat 50 whatever the point count. A loss scales with points: under 4 gives
        // 0, 4 gives 10, 5 to 6 give 20, 7 to 9 give 30, and 10 or more give 40.
        if (LevelData.instance.factionThatWon == GameController.Faction.Player)
        {
            commanderShipBonusXP = 50;
        }
        else if (LevelData.instance.capturedPoints < 4)
        {
            commanderShipBonusXP = 0;
        }
        else if (LevelData.instance.capturedPoints < 5)
        {
            commanderShipBonusXP = 10;
        }
        else if (LevelData.instance.capturedPoints < 7)
        {
            commanderShipBonusXP = 20;
        }
        else if (LevelData.instance.capturedPoints < 10)
        {
            commanderShipBonusXP = 30;
        }
        else if (LevelData.instance.capturedPoints >= 10)
        {
            commanderShipBonusXP = 40;
        }

        // Stays at 1 for any difficulty not matched below.
        float difficultyBonusScore = 1f;

        if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
        {
            difficultyBonusScore = 1f;
        }
        else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
        {
            difficultyBonusScore = 1.1f;
        }
        else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
        {
            difficultyBonusScore = 1.25f;
        }
        else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
        {
            difficultyBonusScore = 1.5f;
        }

        // The cast truncates. A loss on Hard with 6 points gives (24 + 20) × 1.25 = 55, and a win
        // on Normal with 3 points gives (12 + 50) × 1.1 = 68.2, which becomes 68.
        int totalXP = (int)((capturedPointXP + commanderShipBonusXP) * difficultyBonusScore);

        capturedPointsTextEdit.text = capturedPointXP.ToString();
        commandershipTextEdit.text = commanderShipBonusXP.ToString();
        difficultyBonusTextEdit.text = difficultyBonusScore.ToString("F1");
        totalTextEdit.text = totalXP.ToString();

        if (GameStats.instance != null)
        {
            // XP is added and written to disk each time this screen starts with GameStats present.
            GameStats.instance.currentXP += totalXP;
            GameStats.instance.SaveDataToDisk();

            if (NPBinding.GameServices.IsAvailable())
            {
                //if player has won the game and has played for a certain amount of time:
                if (LevelData.instance.factionThatWon == GameController.Faction.Player)
                {
                    // The flag is set right after asking, so the review prompt is skipped while it
                    // stays true.
                    if (GameStats.instance.totalPlayTime >= 7200f && !GameStats.instance.userAskedToReviewGame1Time)
                    {
                        NPBinding.Utility.RateMyApp.AskForReviewNow();
                        GameStats.instance.userAskedToReviewGame1Time = true;
                    }
                }       
            }
        }
    }

    void SetSettingsBasedOnOutcome()
    {
        if (LevelData.instance != null)
        {
            // Any winning faction other than Player takes the defeat branch.
            if (LevelData.instance.factionThatWon == GameController.Faction.Player)
            {
                defeatText.SetActive(false);
                victoryText.SetActive(true);
                largeTextBGImage.color = victoryTextBGColor;
                MusicManager.instance.idleAudioSource.clip = MusicManager.instance.victoryClip;
                MusicManager.instance.idleAudioSource.Play();

                // A campaign victory needs both conditions: the player was one win from victory,
                // and the category is Campaign1.
                if (LevelData.instance.playerSituation == LevelData.PlayerSituation.OneWinFromVictory && LevelData.instance.gameCategory == LevelData.GameCategory.Campaign1)
                {
                    CampaignVictory();
                }
            }
            else
            {
                victoryText.SetActive(false);
                defeatText.SetActive(true);
                largeTextBGImage.color = defeatTextBGColor;
                MusicManager.instance.idleAudioSource.clip = MusicManager.instance.defeatClip;
                MusicManager.instance.idleAudioSource.Play();

                // The loss branch checks gameMode for WaveDefense rather than gameCategory.
                if (LevelData.instance.playerSituation == LevelData.PlayerSituation.OneLossFromLosing && LevelData.instance.gameMode == LevelData.GameMode.WaveDefense)
                {
                    CampaignLoss();
                }
            }
        }

    }

    void CampaignVictory()
    {
        campaignLossText.SetActive(false);
        largeTextBGImage.color = victoryTextBGColor;
        campaignVictoryText.SetActive(true);

        endGameSection.SetActive(true);

        // Overrides the button choice made in Start, so a finished campaign always leads to the
        // main menu.
        starMapButton.SetActive(false);
        mainMenuButton.SetActive(true);

        //achievements
        CheckCampaignWinAchievements();
    }

    void CampaignLoss()
    {
        campaignVictoryText.SetActive(false);
        largeTextBGImage.color = defeatTextBGColor;
        campaignLossText.SetActive(true);

        endGameSection.SetActive(true);

        starMapButton.SetActive(false);
        mainMenuButton.SetActive(true);
    }

    void SetMobileButtonPositions()
    {
        // Only the size of both buttons changes; their positions are left as they are.
        Vector2 tempSize = new Vector2(260, 70);
        starMapButton.GetComponent<RectTransform>().sizeDelta = tempSize;
        mainMenuButton.GetComponent<RectTransform>().sizeDelta = tempSize;
    }

    void CheckCampaignWinAchievements()
    {
        if (LevelData.instance != null)
        {
            // Each difficulty maps to its own achievement id, always reported at 100 percent.
            if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
            {
                SendAchievementUnlocked("win_campaign_easy", 100);
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
            {
                SendAchievementUnlocked("win_campaign_normal", 100);
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
            {
                SendAchievementUnlocked("win_campaign_hard", 100);
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
            {
                SendAchievementUnlocked("win_campaign_legend", 100);
            }
        }
    }

    void CheckNumberAchievements()
    {
        if (LevelData.instance != null)
        {
            // These checks are independent ifs, so 120 ships destroyed reports both the 50 and the
            // 100 ship achievements.
            if (LevelData.instance.shipsDestroyed >= 50)
            {
                SendAchievementUnlocked("destroy_50_ships_mission", 100);
            }
            if (LevelData.instance.shipsDestroyed >= 100)
            {
                SendAchievementUnlocked("destroy_100_ships_mission", 100);
            }
            if (LevelData.instance.fightersDestroyed >= 100)
            {
                SendAchievementUnlocked("destroy_100_fighters_mission", 100);
            }
            if (LevelData.instance.fightersDestroyed >= 200)
            {
                SendAchievementUnlocked("destroy_200_fighters_mission", 100);
            }
            if (LevelData.instance.unitsBuilt >= 20)
            {
                SendAchievementUnlocked("build_20_units_mission", 100);
            }
            if (LevelData.instance.unitsBuilt >= 40)
            {
                SendAchievementUnlocked("build_40_units_mission", 100);
            }
        }
    }

    void SendAchievementUnlocked(string achievementID, double percentageCompleted)
    {
        string GLOBAL_ACHIEVEMNT_ID = achievementID;
        double _COMPLETED_PERCENTAGE = percentageCompleted;

        //adding an easy save here to add the achievement for posisble unlocking on google? later
        if (GameStats.instance != null)
        {
            if (NPBinding.GameServices.IsAvailable())
            {
                // The id is recorded locally before it is reported, and it is never added twice.
                if (!GameStats.instance.achievementsUnlockedList.Contains(GLOBAL_ACHIEVEMNT_ID))
                {
                    GameStats.instance.achievementsUnlockedList.Add(GLOBAL_ACHIEVEMNT_ID);
                }
            }
        }

        //for mobile users
        if (NPBinding.GameServices.IsAvailable())
        {
            NPBinding.GameServices.ReportProgressWithGlobalID(GLOBAL_ACHIEVEMNT_ID, _COMPLETED_PERCENTAGE, ( ( bool _status, string _error ) => {
                if (_status)
                {
                    // A successful report removes the id again, so the list keeps only ids the
                    // game services have not confirmed.
                    GameStats.instance.achievementsUnlockedList.Remove(GLOBAL_ACHIEVEMNT_ID);
                }
                else
                {
                }
            }) );
        }

        //we're gonna check if we're running on sandbox or steam build here, we can't do this 
        //within the TargetFramework Configurations of visual studio because this function 
        //will be outside of the Steamworks directory and build errors will occur
        //on the project regardless of condition
        //so we'll do it in runtime here
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.LinuxPlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Only desktop players and the Windows editor get here. The editor keeps
            // Application.dataPath as is, while the Windows and Linux players go up one folder and
            // macOS goes up two to look for the Steam library.
            string dataPathToUse = Application.dataPath;
            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                dataPathToUse += @"/../../";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.LinuxPlayer)
            {
                dataPathToUse += "/../";
            }

            // Looks for the .so file on Linux, the .dylib on macOS and steam_api64.dll otherwise.
            // When the file is absent, the whole Steam step is skipped.
            if (File.Exists(dataPathToUse + (Application.platform == RuntimePlatform.LinuxPlayer ? "/libsteam_api.so" : Application.platform == RuntimePlatform.OSXPlayer ? "/libsteam_api.dylib" : "/steam_api64.dll")))
            {
                Config.ForUnity(Application.platform.ToString());
                // A new Client is created for each achievement and disposed below, so nothing
                // Steam-related persists between calls.
                Client SteamClient = new Client(STEAM_APP_ID);
                if (SteamClient != null)
                {
                    if (SteamClient.Achievements != null)
                    {
                        // The achievement list is refreshed before the lookup. An id that Find
                        // does not return leaves achieve null, and nothing is triggered.
                        SteamClient.Achievements.Refresh();
                        Facepunch.Steamworks.Achievement achieve = SteamClient.Achievements.Find(GLOBAL_ACHIEVEMNT_ID);

                        if (achieve != null)
                        {
                            achieve.Trigger(true);
                        }
                    }

                    SteamClient.Dispose();
                    SteamClient = null;
                }
            }
        }


        if (GameStats.instance != null)
        {
            // Writes GameStats so that changes to achievementsUnlockedList made above are saved.
            GameStats.instance.SaveDataToDisk();
        }
    }
}
