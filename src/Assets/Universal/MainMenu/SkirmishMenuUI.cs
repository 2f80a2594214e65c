/*
 * Runs the skirmish setup screen, keeping the match settings on the shared LevelData singleton and
 * launching the game from them. Start builds the button groups, paints every setting button in its
 * unselected colours, writes the defaults into LevelData, and then repaints the buttons that match
 * those values. Each setting click writes one LevelData field, repaints that button's group as
 * unselected and repaints the current choices as selected. Each team slot keeps its race in its
 * own RaceSetHelper until launch, when those races are copied into LevelData. The race popup,
 * duplicate clearing and the launch check run in a fixed order after every race pick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkirmishMenuUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so if a second instance wakes it replaces the first.
    /// </summary>
    public static SkirmishMenuUI instance;

    /// <summary>
    /// OnClickSettingButton and OnClickRaceSelectSlot pick their branch from the clicked
    /// GameObject's name, not from these fields. The scene's button names must therefore match the
    /// string literals used there.
    /// </summary>
    public Button playerRaceButton, playerAllyRaceButton, enemy1RaceButton, enemy2RaceButton, schillaeRaceSelectButton, trolgarRaceSelectButton, 
        celestialRaceSelectButton, wandererRaceSelectButton, unknownRaceSelectButton, dominationModeButton, underSiegeModeButton, oneVSoneButton, twoVStwoButton,
        easyDifficultyButton, normalDifficultyButton, hardDifficultyButton, lowCashButton, mediumCashButton, highCashButton, environmentalEventsButton,
        reinforcementEventsButton, resourcesEventsButton, lowWaveAmountButton, mediumWaveAmountButton, endlessWaveAmountButton, map1Button, map2Button, map3Button, launchButton;
    public Text playerRaceText, playerAllyRaceText, enemy1RaceText, enemy2RaceText;
    public GameObject raceSelectMenu, waveAmountSelectionParent, mapSelectionParent;
    /// <summary>
    /// These colours mark the selected option (enabled) and the unselected options (disabled)
    /// within a settings group. Only the visual normal colour changes; whether a button can be
    /// clicked does not depend on these colours.
    /// </summary>
    public Color buttonDisabledColor, textDisabledColor, buttonEnabledColor, textEnabledColor;
    public Sprite noneSprite;
    public GameObject loadingScreen;
    public Slider loadingSlider;

    /// <summary>
    /// Filled once in Start. allSettingsButtons holds every setting button. Each other settings
    /// list holds one category, so a click repaints only its own group. teamSelectSlotButtons holds
    /// the four race slots.
    /// </summary>
    private List<Button> allSettingsButtons, teamSelectSlotButtons, difficultyButtonsList, startingCashButtonsList, randomEventsButtonsList, waveAmountButtonsList, mapSelectionButtonsList, gameModeButtonsList, teamModeButtonsList;
    /// <summary>
    /// The slot whose race popup was last opened. It stays set after the popup closes, and
    /// CheckForDuplicateRace skips it.
    /// </summary>
    private GameObject selectedTeamSlot;

    /// <summary>
    /// The lists are created here so they exist before Start fills them; calling any helper before
    /// then would throw on a null list.
    /// </summary>
    void Awake()
    {
        instance = this;

        allSettingsButtons = new List<Button>();
        teamSelectSlotButtons = new List<Button>();
        difficultyButtonsList = new List<Button>();
        startingCashButtonsList = new List<Button>();
        randomEventsButtonsList = new List<Button>();
        waveAmountButtonsList = new List<Button>();
        mapSelectionButtonsList = new List<Button>();
        gameModeButtonsList = new List<Button>();
        teamModeButtonsList = new List<Button>();
        // A time scale of 1 runs time-driven UI at normal speed. A sleep timeout of -1 is Unity's
        // SleepTimeout.NeverSleep, so the screen stays on while this menu is open.
        Time.timeScale = 1f;
        Screen.sleepTimeout = -1;
    }

    /// <summary>
    /// The order matters. The lists must be filled before SetAllSettingsButtonsDisabled, or it
    /// recolours nothing. All buttons must be painted unselected before the selected ones are
    /// painted. Defaults must be in LevelData before EnableButtonsAccordingToSetSettings reads
    /// them.
    /// </summary>
    void Start()
    {
        AddAllTeamSlotButtonsToList();
        AddAllSettingButtonsToList();
        SetAllSettingsButtonsDisabled();
        SetDefaultSettings();
        EnableButtonsAccordingToSetSettings();
        SetAvailableRaceSelectBasedOnAlreadySelected();

        loadingScreen.SetActive(false);
    }

    /// <summary>
    /// Reads each slot's faction from its RaceSetHelper and copies it into LevelData before
    /// starting the game.
    /// </summary>
    public void OnClickLaunchButton()
    {
        LevelData.instance.playerFaction = playerRaceButton.GetComponent<RaceSetHelper>().faction;
        // Whatever race was picked for the player slot, playerFaction leaves this method as
        // Faction.Player, so the player slot's race is not stored here.
        if (LevelData.instance.playerFaction != GameController.Faction.Player)
        {
            LevelData.instance.playerFaction = GameController.Faction.Player; //If player chose a non-player faction to play as, desginate player's faction as player.
        }
        LevelData.instance.playerAllyFaction = playerAllyRaceButton.GetComponent<RaceSetHelper>().faction;
        LevelData.instance.enemy1Faction = enemy1RaceButton.GetComponent<RaceSetHelper>().faction;
        LevelData.instance.enemy2Faction = enemy2RaceButton.GetComponent<RaceSetHelper>().faction;

        // In 1v1 the hidden ally and second enemy slots may still hold races from an earlier 2v2
        // setup, so they are forced to Neutral here. factionToPlay is set only in this branch; in
        // 2v2 it keeps whatever value LevelData already had.
        if (LevelData.instance.teamMode == LevelData.TeamMode.oneVSone)
        {
            LevelData.instance.playerAllyFaction = GameController.Faction.Neutral;
            LevelData.instance.enemy2Faction = GameController.Faction.Neutral;
            LevelData.instance.factionToPlay = LevelData.instance.enemy1Faction;
        }

        LevelData.instance.StartNewSkirmishGame();
    }

    /// <summary>
    /// The slot passed in must carry a RaceSetHelper and the children Character and
    /// RaceTextHolder/RaceText, because OnClickRaceSelectSlot writes to all three.
    /// </summary>
    public void OnClickTeamSlot(GameObject go)
    {
        selectedTeamSlot = go;
        raceSelectMenu.SetActive(true);
    }

    /// <summary>
    /// Every time we select a race for a team slot, this is called and the slot is updated accordingly.
    /// </summary>
    /// <param name="button"></param>
    public void OnClickRaceSelectSlot(Button button)
    {
        // Guards against a race button being clicked before any slot was opened.
        if (selectedTeamSlot == null) { return; }
        // Every named branch copies the picked button's sprite and faction into the slot and shows
        // the faction name in upper case, for example a faction Trolgar shows as TROLGAR. A button
        // whose name matches no branch leaves the slot unchanged, but the steps after the chain
        // still run.
        if (button.name.Equals("SchillaeRaceSelectButton"))
        {
            selectedTeamSlot.transform.Find("Character").GetComponent<Image>().sprite = button.GetComponent<Image>().sprite;
            selectedTeamSlot.GetComponent<RaceSetHelper>().faction = button.GetComponent<RaceSetHelper>().faction;
            selectedTeamSlot.transform.Find("RaceTextHolder").Find("RaceText").GetComponent<Text>().text = button.GetComponent<RaceSetHelper>().faction.ToString().ToUpper();
        }
        else if (button.name.Equals("TrolgarRaceSelectButton"))
        {
            selectedTeamSlot.transform.Find("Character").GetComponent<Image>().sprite = button.GetComponent<Image>().sprite;
            selectedTeamSlot.GetComponent<RaceSetHelper>().faction = button.GetComponent<RaceSetHelper>().faction;
            selectedTeamSlot.transform.Find("RaceTextHolder").Find("RaceText").GetComponent<Text>().text = button.GetComponent<RaceSetHelper>().faction.ToString().ToUpper();
        }
        else if (button.name.Equals("CelestialRaceSelectButton"))
        {
            selectedTeamSlot.transform.Find("Character").GetComponent<Image>().sprite = button.GetComponent<Image>().sprite;
            selectedTeamSlot.GetComponent<RaceSetHelper>().faction = button.GetComponent<RaceSetHelper>().faction;
            selectedTeamSlot.transform.Find("RaceTextHolder").Find("RaceText").GetComponent<Text>().text = button.GetComponent<RaceSetHelper>().faction.ToString().ToUpper();
        }
        else if (button.name.Equals("WandererRaceSelectButton"))
        {
            selectedTeamSlot.transform.Find("Character").GetComponent<Image>().sprite = button.GetComponent<Image>().sprite;
            selectedTeamSlot.GetComponent<RaceSetHelper>().faction = button.GetComponent<RaceSetHelper>().faction;
            selectedTeamSlot.transform.Find("RaceTextHolder").Find("RaceText").GetComponent<Text>().text = button.GetComponent<RaceSetHelper>().faction.ToString().ToUpper();
        }
        else if (button.name.Equals("UnknownRaceSelectButton"))
        {
            selectedTeamSlot.transform.Find("Character").GetComponent<Image>().sprite = button.GetComponent<Image>().sprite;
            selectedTeamSlot.GetComponent<RaceSetHelper>().faction = button.GetComponent<RaceSetHelper>().faction;
            selectedTeamSlot.transform.Find("RaceTextHolder").Find("RaceText").GetComponent<Text>().text = button.GetComponent<RaceSetHelper>().faction.ToString().ToUpper();
        }
        else if (button.name.Equals("NoneRaceSelectButton"))
        {
            // The None button takes its picture from its NoneIcon child, unlike the race buttons,
            // which use their own Image sprite.
            selectedTeamSlot.transform.Find("Character").GetComponent<Image>().sprite = button.transform.Find("NoneIcon").GetComponent<Image>().sprite;
            selectedTeamSlot.GetComponent<RaceSetHelper>().faction = button.GetComponent<RaceSetHelper>().faction;
            selectedTeamSlot.transform.Find("RaceTextHolder").Find("RaceText").GetComponent<Text>().text = button.GetComponent<RaceSetHelper>().faction.ToString().ToUpper();
        }
        // The new race is now in the selected slot, so any other slot holding the same race is
        // cleared. Race availability and launch validity are then recomputed from the updated
        // slots.
        CheckForDuplicateRace(selectedTeamSlot.GetComponent<RaceSetHelper>().faction);
        SetAvailableRaceSelectBasedOnAlreadySelected();
        raceSelectMenu.SetActive(false);
        CheckValidSettings();
    }

    public void OnClickBackButton()
    {
        GeneralMenuInputController.instance.OnClickBack();
    }

    /// <summary>
    /// Recomputes which race buttons in the popup can be clicked from the races already held by the
    /// slots. Every button is first reset to clickable, so a race freed by a change becomes
    /// available again.
    /// </summary>
    private void SetAvailableRaceSelectBasedOnAlreadySelected()
    {
        //Start by making all interactable
        schillaeRaceSelectButton.interactable = true;
        trolgarRaceSelectButton.interactable = true;
        celestialRaceSelectButton.interactable = true;
        wandererRaceSelectButton.interactable = true;
        unknownRaceSelectButton.interactable = true;
        //Then deactivate any that were used
        for (int i = 0; i < teamSelectSlotButtons.Count; i++)
        {
            // In 2v2 each of the four slots blocks its race. Example: player Schillae and enemy1
            // Celestial leave only Trolgar, Wanderer and Unknown clickable. A Neutral slot matches
            // no branch and blocks nothing, and the None button is never blocked.
            if (LevelData.instance.teamMode == LevelData.TeamMode.twoVStwo) //only disable races if we are in 2v2. If 1v1, only disable for the enemy since player can choose race
            {
                if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Schillae)
                {
                    schillaeRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Trolgar)
                {
                    trolgarRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Celestial)
                {
                    celestialRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Wanderer)
                {
                    wandererRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Unknown)
                {
                    unknownRaceSelectButton.interactable = false;
                }
            }
            else if (LevelData.instance.teamMode == LevelData.TeamMode.oneVSone && teamSelectSlotButtons[i] == enemy1RaceButton)
            {
                if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Schillae)
                {
                    schillaeRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Trolgar)
                {
                    trolgarRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Celestial)
                {
                    celestialRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Wanderer)
                {
                    wandererRaceSelectButton.interactable = false;
                }
                else if (teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction == GameController.Faction.Unknown)
                {
                    unknownRaceSelectButton.interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// Resets every slot except selectedTeamSlot that holds the given faction to Neutral, with
    /// noneSprite and the upper-case Neutral name. The hidden 1v1 slots are checked too. If the
    /// given faction is Neutral, the matching Neutral slots are simply rewritten with the same
    /// state.
    /// </summary>
    private void CheckForDuplicateRace(GameController.Faction faction)
    {
        for (int i = 0; i < teamSelectSlotButtons.Count; i++)
        {
            if (teamSelectSlotButtons[i].gameObject != selectedTeamSlot && faction == teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction)
            {
                teamSelectSlotButtons[i].GetComponent<RaceSetHelper>().faction = GameController.Faction.Neutral;
                teamSelectSlotButtons[i].transform.Find("Character").GetComponent<Image>().sprite = noneSprite;
                teamSelectSlotButtons[i].transform.Find("RaceTextHolder").Find("RaceText").GetComponent<Text>().text = GameController.Faction.Neutral.ToString().ToUpper();
            }
        }
    }

    /// <summary>
    /// The first if/else chain handles the single-choice settings. The event toggles sit in a
    /// separate if chain after it. Every branch repaints its whole group as unselected, and the
    /// call at the end repaints the current values as selected. A name that matches nothing still
    /// triggers the repaint and the click sound.
    /// </summary>
    public void OnClickSettingButton(Button button)
    {
        if (button.name.Equals("DominationModeButton"))
        {
            // Domination also forces 1v1, so both the game mode group and the team mode group are
            // repainted.
            LevelData.instance.gameMode = LevelData.GameMode.BaseVSBase;
            LevelData.instance.teamMode = LevelData.TeamMode.oneVSone;
            SetOneVSOneUIElements();
            SetDominationGameModeUIElements();
            SetAvailableRaceSelectBasedOnAlreadySelected();

            DisableAllButtonsInList(gameModeButtonsList);
            DisableAllButtonsInList(teamModeButtonsList);
        }
        else if (button.name.Equals("UnderSiegeModeButton"))
        {
            // Under Siege is 1v1 only. SetUnderSiegeGameModeUIElements lays out the 1v1 slots and
            // hides the 2v2 button.
            LevelData.instance.teamMode = LevelData.TeamMode.oneVSone;
            LevelData.instance.gameMode = LevelData.GameMode.WaveDefense;
            SetUnderSiegeGameModeUIElements();
            SetAvailableRaceSelectBasedOnAlreadySelected();

            DisableAllButtonsInList(gameModeButtonsList);
            DisableAllButtonsInList(teamModeButtonsList);
        }
        else if (button.name.Equals("1v1"))
        {
            // teamMode is written before the layout helper runs, because that helper ends in
            // CheckValidSettings, which reads teamMode.
            LevelData.instance.teamMode = LevelData.TeamMode.oneVSone;
            SetOneVSOneUIElements();
            SetAvailableRaceSelectBasedOnAlreadySelected();

            DisableAllButtonsInList(teamModeButtonsList);
        }
        else if (button.name.Equals("2v2"))
        {
            LevelData.instance.teamMode = LevelData.TeamMode.twoVStwo;
            SetTwoVSTwoUIElements();
            SetAvailableRaceSelectBasedOnAlreadySelected();

            DisableAllButtonsInList(teamModeButtonsList);
        }

        else if (button.name.Equals("EasyDifficultyButton"))
        {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Easy;

            DisableAllButtonsInList(difficultyButtonsList);
        }
        else if (button.name.Equals("NormalDifficultyButton"))
        {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Normal;

            DisableAllButtonsInList(difficultyButtonsList);
        }
        else if (button.name.Equals("HardDifficultyButton"))
        {
            LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Hard;

            DisableAllButtonsInList(difficultyButtonsList);
        }

        else if (button.name.Equals("LowCashButton"))
        {
            LevelData.instance.startCash = LevelData.StartCash.Low;

            DisableAllButtonsInList(startingCashButtonsList);
        }
        else if (button.name.Equals("MediumCashButton"))
        {
            LevelData.instance.startCash = LevelData.StartCash.Medium;

            DisableAllButtonsInList(startingCashButtonsList);
        }
        else if (button.name.Equals("HighCashButton"))
        {
            LevelData.instance.startCash = LevelData.StartCash.High;

            DisableAllButtonsInList(startingCashButtonsList);
        }

        else if (button.name.Equals("LowWaveAmountButton"))
        {
            LevelData.instance.waveAmount = LevelData.WaveAmount.Low;

            DisableAllButtonsInList(waveAmountButtonsList);
        }
        else if (button.name.Equals("MediumWaveAmountButton"))
        {
            LevelData.instance.waveAmount = LevelData.WaveAmount.Medium;

            DisableAllButtonsInList(waveAmountButtonsList);
        }
        else if (button.name.Equals("EndlessWaveAmountButton"))
        {
            LevelData.instance.waveAmount = LevelData.WaveAmount.Endless;

            DisableAllButtonsInList(waveAmountButtonsList);
        }

        else if (button.name.Equals("Map1Button"))
        {
            LevelData.instance.mapType = LevelData.MapType.Scattered2v2;

            DisableAllButtonsInList(mapSelectionButtonsList);
        }
        else if (button.name.Equals("Map2Button"))
        {
            LevelData.instance.mapType = LevelData.MapType.ThreeCloseCP2v2;

            DisableAllButtonsInList(mapSelectionButtonsList);
        }
        else if (button.name.Equals("Map3Button"))
        {
            LevelData.instance.mapType = LevelData.MapType.CloseCPLines2v2;

            DisableAllButtonsInList(mapSelectionButtonsList);
        }

        // Each toggle flips its own flag. The whole events group is then painted unselected, and
        // each flag that is still on is painted selected again. Example: with all three on,
        // clicking Environmental turns it off, and only Reinforcement and Resources show as
        // selected.
        if (button.name.Equals("EnvironmentalButton"))
        {
            LevelData.instance.randomEnvironmentalEventsOn = !LevelData.instance.randomEnvironmentalEventsOn;

            DisableAllButtonsInList(randomEventsButtonsList);
        }
        else if (button.name.Equals("ReinforcementButton"))
        {
            LevelData.instance.randomReinforcementEventsOn = !LevelData.instance.randomReinforcementEventsOn;

            DisableAllButtonsInList(randomEventsButtonsList);
        }
        else if (button.name.Equals("ResourcesButton"))
        {
            LevelData.instance.randomResourceEventsOn = !LevelData.instance.randomResourceEventsOn;

            DisableAllButtonsInList(randomEventsButtonsList);
        }

        // This call only paints selected colours. It relies on the branch above having painted the
        // clicked group unselected first.
        EnableButtonsAccordingToSetSettings();

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    /// <summary>
    /// anchoredPosition is a Vector2, so the z of this Vector3 is dropped. The offset scales with
    /// the button: a localScale of 1 places it at (0, -90), and 0.5 places it at (0, -45). The
    /// hidden slots keep their races, which OnClickLaunchButton later forces to Neutral.
    /// </summary>
    private void SetOneVSOneUIElements()
    {
        playerRaceButton.GetComponent<RectTransform>().anchoredPosition =
                new Vector3(0f * playerRaceButton.transform.localScale.x, -90f * playerRaceButton.transform.localScale.y, 0f);
        enemy1RaceButton.GetComponent<RectTransform>().anchoredPosition =
                new Vector3(0f * enemy1RaceButton.transform.localScale.x, -90f * enemy1RaceButton.transform.localScale.y, 0f);
        playerAllyRaceButton.gameObject.SetActive(false);
        enemy2RaceButton.gameObject.SetActive(false);

        CheckValidSettings();
    }

    /// <summary>
    /// Both visible slots go back to (0, 0), and the ally and second enemy slots are shown again.
    /// Launch validity is rechecked because enemy2 now counts toward it.
    /// </summary>
    private void SetTwoVSTwoUIElements()
    {
        playerRaceButton.GetComponent<RectTransform>().anchoredPosition =
                new Vector3(0 * playerRaceButton.transform.localScale.x, 00f * playerRaceButton.transform.localScale.y, 0f);
        enemy1RaceButton.GetComponent<RectTransform>().anchoredPosition =
                new Vector3(0f * enemy1RaceButton.transform.localScale.x, 00f * enemy1RaceButton.transform.localScale.y, 0f);
        playerAllyRaceButton.gameObject.SetActive(true);
        enemy2RaceButton.gameObject.SetActive(true);

        CheckValidSettings();
    }

    /// <summary>
    /// teamMode must already be oneVSone when this runs, because CheckValidSettings inside
    /// SetOneVSOneUIElements reads it. Map choice is hidden and the wave count choice is shown.
    /// </summary>
    private void SetUnderSiegeGameModeUIElements()
    {
        SetOneVSOneUIElements(); //team mode 1v1
        twoVStwoButton.gameObject.SetActive(false); //can only play 1v1
        SetAvailableRaceSelectBasedOnAlreadySelected();
        mapSelectionParent.SetActive(false);
        waveAmountSelectionParent.SetActive(true); //allow you to select number of waves
    }

    /// <summary>
    /// Shows the 2v2 button again in case Under Siege hid it, and swaps the wave count choice for
    /// map choice.
    /// </summary>
    private void SetDominationGameModeUIElements()
    {
        SetOneVSOneUIElements();
        twoVStwoButton.gameObject.SetActive(true); //here we can play 2v2
        SetAvailableRaceSelectBasedOnAlreadySelected();
        waveAmountSelectionParent.SetActive(false);  //don't allow number of waves selection
        mapSelectionParent.SetActive(true); //allow map selection
    }

    /// <summary>
    /// Called once from Start. The LevelData values written here are the state that
    /// EnableButtonsAccordingToSetSettings paints right after.
    /// </summary>
    private void SetDefaultSettings()
    {
        //Set enums to default
        LevelData.instance.gameMode = LevelData.GameMode.BaseVSBase;
        LevelData.instance.teamMode = LevelData.TeamMode.oneVSone;
        LevelData.instance.mainDifficulty = LevelData.MainDifficulty.Easy;
        LevelData.instance.startCash = LevelData.StartCash.Low;
        LevelData.instance.waveAmount = LevelData.WaveAmount.Low;
        LevelData.instance.randomEnvironmentalEventsOn = true;
        LevelData.instance.randomReinforcementEventsOn = true;
        LevelData.instance.randomResourceEventsOn = true;
        LevelData.instance.mapType = LevelData.MapType.Scattered2v2;
        //Setup UI accordingly
        waveAmountSelectionParent.SetActive(false);
        mapSelectionParent.SetActive(true);
        // At this point the slots hold the factions set in the scene, so the launch check inside
        // this call sees those values.
        SetOneVSOneUIElements();
    }

    /// <summary>
    /// Launch starts clickable and is switched off if a rule fails. Example: in 2v2 with enemy1
    /// Neutral and enemy2 Trolgar it stays clickable, while in 1v1 with the same slots it is
    /// switched off. Only race picks and team layout changes call this; other setting clicks do not
    /// recheck it.
    /// </summary>
    private void CheckValidSettings()
    {
        launchButton.interactable = true;
        //Check that atleast one opponent is set
        if (enemy1RaceButton.GetComponent<RaceSetHelper>().faction == GameController.Faction.Neutral && enemy2RaceButton.GetComponent<RaceSetHelper>().faction == GameController.Faction.Neutral)
        {
            launchButton.interactable = false;
        }
        //Check that enemy1's isn't set to neutral if in oneVSone
        if (LevelData.instance.teamMode == LevelData.TeamMode.oneVSone && enemy1RaceButton.GetComponent<RaceSetHelper>().faction == GameController.Faction.Neutral)
        {
            launchButton.interactable = false;
        }
    }

    /// <summary>
    /// Paints the button matching each current LevelData value as selected, one per group, plus
    /// each event toggle that is on. It never paints anything unselected, so a stale selected
    /// colour remains unless its group was painted unselected first. A value outside the listed
    /// cases leaves that group with no selected button.
    /// </summary>
    private void EnableButtonsAccordingToSetSettings()
    {
        //Game mode
        if (LevelData.instance.gameMode == LevelData.GameMode.BaseVSBase)
        {
            EnableButton(dominationModeButton);
        }
        else if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense)
        {
            EnableButton(underSiegeModeButton);
        }
        //Team mode
        if (LevelData.instance.teamMode == LevelData.TeamMode.oneVSone)
        {
            EnableButton(oneVSoneButton);
        }
        else if (LevelData.instance.teamMode == LevelData.TeamMode.twoVStwo)
        {
            EnableButton(twoVStwoButton);
        }
        //Difficulty
        if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
        {
            EnableButton(easyDifficultyButton);
        }
        else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
        {
            EnableButton(normalDifficultyButton);
        }
        else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
        {
            EnableButton(hardDifficultyButton);
        }
        //Cash
        if (LevelData.instance.startCash == LevelData.StartCash.Low)
        {
            EnableButton(lowCashButton);
        }
        else if (LevelData.instance.startCash == LevelData.StartCash.Medium)
        {
            EnableButton(mediumCashButton);
        }
        else if (LevelData.instance.startCash == LevelData.StartCash.High)
        {
            EnableButton(highCashButton);
        }
        //Wave amount
        if (LevelData.instance.waveAmount == LevelData.WaveAmount.Low)
        {
            EnableButton(lowWaveAmountButton);
        }
        else if (LevelData.instance.waveAmount == LevelData.WaveAmount.Medium)
        {
            EnableButton(mediumWaveAmountButton);
        }
        else if (LevelData.instance.waveAmount == LevelData.WaveAmount.Endless)
        {
            EnableButton(endlessWaveAmountButton);
        }
        //Map Type
        if (LevelData.instance.mapType == LevelData.MapType.Scattered2v2)
        {
            EnableButton(map1Button);
        }
        else if (LevelData.instance.mapType == LevelData.MapType.ThreeCloseCP2v2)
        {
            EnableButton(map2Button);
        }
        else if (LevelData.instance.mapType == LevelData.MapType.CloseCPLines2v2)
        {
            EnableButton(map3Button);
        }
        //Environmental Events
        if (LevelData.instance.randomEnvironmentalEventsOn)
        {
            EnableButton(environmentalEventsButton);
        }
        //Reinforcements Events
        if (LevelData.instance.randomReinforcementEventsOn)
        {
            EnableButton(reinforcementEventsButton);
        }
        //Resource Events
        if (LevelData.instance.randomResourceEventsOn)
        {
            EnableButton(resourcesEventsButton);
        }
    }

    /// <summary>
    /// ColorBlock is a struct, so it is copied, changed and assigned back; changing
    /// button.colors.normalColor in place would not compile. The button needs a child named Text
    /// holding a Text component.
    /// </summary>
    private void EnableButton(Button button)
    {
        ColorBlock cb = button.colors;
        cb.normalColor = buttonEnabledColor;
        button.colors = cb;
        button.transform.Find("Text").GetComponent<Text>().color = textEnabledColor;
    }

    /// <summary>
    /// Changes colours only; interactable is left as it is. Run once in Start so every group begins
    /// unselected before the defaults are painted.
    /// </summary>
    private void SetAllSettingsButtonsDisabled()
    {
        for (int i = 0; i < allSettingsButtons.Count; i++)
        {
            ColorBlock cb = allSettingsButtons[i].colors;
            cb.normalColor = buttonDisabledColor;
            allSettingsButtons[i].colors = cb;
            allSettingsButtons[i].transform.Find("Text").GetComponent<Text>().color = textDisabledColor;
        }
    }

    /// <summary>
    /// Same recolouring as SetAllSettingsButtonsDisabled, limited to one group so clicks in other
    /// groups keep their selection.
    /// </summary>
    private void DisableAllButtonsInList(List<Button> listToDisable)
    {
        for (int i = 0; i < listToDisable.Count; i++)
        {
            ColorBlock cb = listToDisable[i].colors;
            cb.normalColor = buttonDisabledColor;
            listToDisable[i].colors = cb;
            listToDisable[i].transform.Find("Text").GetComponent<Text>().color = textDisabledColor;
        }
    }

    /// <summary>
    /// Each setting button goes into allSettingsButtons and into exactly one group list. This must
    /// run only once, since a second call would add every button again.
    /// </summary>
    private void AddAllSettingButtonsToList()
    {
        allSettingsButtons.Add(dominationModeButton);
        allSettingsButtons.Add(underSiegeModeButton);
        gameModeButtonsList.Add(dominationModeButton);
        gameModeButtonsList.Add(underSiegeModeButton);

        allSettingsButtons.Add(oneVSoneButton);
        allSettingsButtons.Add(twoVStwoButton);
        teamModeButtonsList.Add(oneVSoneButton);
        teamModeButtonsList.Add(twoVStwoButton);

        allSettingsButtons.Add(easyDifficultyButton);
        allSettingsButtons.Add(normalDifficultyButton);
        allSettingsButtons.Add(hardDifficultyButton);
        difficultyButtonsList.Add(easyDifficultyButton);
        difficultyButtonsList.Add(normalDifficultyButton);
        difficultyButtonsList.Add(hardDifficultyButton);

        allSettingsButtons.Add(lowCashButton);
        allSettingsButtons.Add(mediumCashButton);
        allSettingsButtons.Add(highCashButton);
        startingCashButtonsList.Add(lowCashButton);
        startingCashButtonsList.Add(mediumCashButton);
        startingCashButtonsList.Add(highCashButton);

        allSettingsButtons.Add(environmentalEventsButton);
        allSettingsButtons.Add(reinforcementEventsButton);
        allSettingsButtons.Add(resourcesEventsButton);
        randomEventsButtonsList.Add(environmentalEventsButton);
        randomEventsButtonsList.Add(reinforcementEventsButton);
        randomEventsButtonsList.Add(resourcesEventsButton);

        allSettingsButtons.Add(lowWaveAmountButton);
        allSettingsButtons.Add(mediumWaveAmountButton);
        allSettingsButtons.Add(endlessWaveAmountButton);
        waveAmountButtonsList.Add(lowWaveAmountButton);
        waveAmountButtonsList.Add(mediumWaveAmountButton);
        waveAmountButtonsList.Add(endlessWaveAmountButton);

        allSettingsButtons.Add(map1Button);
        allSettingsButtons.Add(map2Button);
        allSettingsButtons.Add(map3Button);
        mapSelectionButtonsList.Add(map1Button);
        mapSelectionButtonsList.Add(map2Button);
        mapSelectionButtonsList.Add(map3Button);
    }

    /// <summary>
    /// The order is player, ally, enemy1, enemy2. OnClickLaunchButton reads the slots by field
    /// rather than by this order.
    /// </summary>
    private void AddAllTeamSlotButtonsToList()
    {
        teamSelectSlotButtons.Add(playerRaceButton);
        teamSelectSlotButtons.Add(playerAllyRaceButton);
        teamSelectSlotButtons.Add(enemy1RaceButton);
        teamSelectSlotButtons.Add(enemy2RaceButton);
    }
}
