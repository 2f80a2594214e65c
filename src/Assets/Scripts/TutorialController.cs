/*
 * Runs a scripted tutorial as a linear series of stages. Each advance increments tutorialStage,
 * and ExecuteStageSettings then hides a fixed baseline of UI objects and shows only the buttons,
 * arrows and menus that stage needs. Advances come from OnClickOk, which also swaps the visible
 * text object, from the public IterateTutorialStageOneFurtherWithoutText, from a timed coroutine,
 * and from Update polling the player's selection state. The help panel is animated open and closed
 * by coroutines that resize this object's RectTransform width. StopAllCoroutines runs before each
 * such animation starts, so two resizes never run at once. In a non-tutorial level the component
 * switches itself off in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so when several instances exist the last one to wake is the one
    /// referenced.
    /// </summary>
    public static TutorialController instance;

    /// <summary>
    /// Advanced only by ++, so stages must run in declaration order. Incrementing past Stage39
    /// gives an unnamed value that matches no branch, and ExecuteStageSettings then only runs
    /// HideEverything.
    /// </summary>
    public TutorialStage tutorialStage;

    public GameObject crewSelectionMenu;
    public GameObject helpMenu;
    public GameObject topBar;

    public GameObject upgradeMenuButton;
    public GameObject researchMenuButton;
    public GameObject reinforcementMenuButton;
    public GameObject settingsButton;
    public GameObject mainUIButtonsHelpButton;

    public GameObject pauseButton;
    public GameObject speedUpButton;
    public GameObject revealUnitBuildButton;
    public GameObject repairRevealButton;
    public GameObject selectUnitsOnScreenButton;
    public GameObject exitBuildMenuButton;

    public GameObject reinforcementBuyButton;

    public GameObject unitBuildMenuSlot1;
    public GameObject unitBuildMenuSave;
    public GameObject unitBuildMenuSell;
    public GameObject questionMarkIcon;
    public GameObject designedUnitsListParent;

    public GameObject okButton;
    public GameObject quitButton;

    public GameObject battlestationBuildMenuSlotArrow;
    public GameObject turretBuildMenuArrow;
    public GameObject turretBuildMenuArrowUpgrade;
    public GameObject accuracyUpgradeArrow;
    public GameObject upgradeMenuButtonArrow;
    public GameObject exitButtonArrow;
    public GameObject reinforcementBuyArrow;
    public GameObject unitBuildMenuArrow;
    public GameObject unitBuildMenuArrowOrigRot;
    public GameObject designedListArrow;
    public GameObject engineerRevealButtonArrow;
    public GameObject reinforcementButtonArrow;
    public GameObject upgradeButtonArrow;
    public GameObject researchButtonArrow;
    public GameObject researchSlotArrow;
    public GameObject startResearchArrow;

    /// <summary>
    /// Indexed by currentTextObject. Both help-screen coroutines change the alpha of every entry,
    /// so each needs a Text component. StopTextWriter also needs a UITextTypeWriter on the current
    /// entry.
    /// </summary>
    public List<GameObject> textObjects;

    /// <summary>
    /// Does not track the stage one-to-one: OnClickOk skips it when entering Stage2, and
    /// IterateTutorialStageOneFurtherWithoutText never touches it. Moving past the last entry makes
    /// OnClickOk throw.
    /// </summary>
    int currentTextObject = 0;

    /// <summary>
    /// Found by tag in Awake and used by stages 5, 7 and 10. It stays null if nothing carries the
    /// tag.
    /// </summary>
    GameObject battlestation;

    public GameObject helpCharacter;
    public GameObject helpTextTitle;
    /// <summary>
    /// The width (sizeDelta.x) of this object's own RectTransform is what OpenHelpScreen and
    /// CloseHelpScreen animate.
    /// </summary>
    RectTransform helpScreenRectTransform;
    /// <summary>
    /// Requires a direct child named "TextBG"; Awake throws if none exists. Its Image is toggled by
    /// the help-screen coroutines.
    /// </summary>
    GameObject helpTextBGParent;

    public enum TutorialStage
    {
        Stage0,
        Stage1,
        Stage2,
        Stage3,
        Stage4,
        Stage5,
        Stage6,
        Stage7,
        Stage8,
        Stage9,
        Stage10,
        Stage11,
        Stage12,
        Stage13,
        Stage14,
        Stage15,
        Stage16,
        Stage17,
        Stage18,
        Stage19,
        Stage20,
        Stage21,
        Stage22,
        Stage23,
        Stage24,
        Stage25,
        Stage26,
        Stage27,
        Stage28,
        Stage29,
        Stage30,
        Stage31,
        Stage32,
        Stage33,
        Stage34,
        Stage35,
        Stage36,
        Stage37,
        Stage38,
        Stage39
    }

    /// <summary>
    /// Runs before Start. Deactivating the object here means Start and Update never run outside the
    /// tutorial. When no LevelData instance exists, the controller stays active.
    /// </summary>
    void Awake()
    {
        instance = this;

        battlestation = GameObject.FindWithTag("Battlestation");

        helpTextBGParent = transform.Find("TextBG").gameObject;

        helpScreenRectTransform = GetComponent<RectTransform>();

        if(LevelData.instance != null)
        {
            if (LevelData.instance.gameCategory != LevelData.GameCategory.Tutorial)
            {
                gameObject.SetActive(false);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        currentTextObject = 0;

        // Sets the starting baseline. Nothing moves to Stage1 until OnClickOk is first called.
        HideEverything();
    }

    /// <summary>
    /// Shared timer for both polls in Update. It is measured in real time, so polling continues
    /// while game time is paused or scaled.
    /// </summary>
    float nextScan = 0;
    /// <summary>
    /// Set at the end of SpawnDummy and cleared once a unit is selected or no enemy ships remain.
    /// </summary>
    bool playerNeedsToSelectUnit = false;
    /// <summary>
    /// Set on entering Stage35 and cleared once the focus canvas appears or no enemy ships remain.
    /// </summary>
    bool playerNeedsToClickOnEnemyUnit = false;

    // Update is called once per frame
    void Update()
    {
        // Checks at most every 0.2 real seconds. It also passes when no enemy ships are left, so
        // the tutorial cannot stall if the dummy is gone.
        if (playerNeedsToSelectUnit)
        {
            if(Time.realtimeSinceStartup > nextScan)
            {
                if(InputController.instance.selectedPlayerUnitsList.Count > 0 || GameUnitsScanner.instance.enemyForPlayerAllShips.Count == 0)
                {
                    // Goes through OnClickOk, so the text changes too. Entering Stage35 sets
                    // playerNeedsToClickOnEnemyUnit. Because nextScan was just pushed 0.2 s ahead,
                    // the second check below cannot fire in this same frame.
                    OnClickOk();
                    playerNeedsToSelectUnit = false;
                }
                nextScan = Time.realtimeSinceStartup + 0.2f;
            }
        }

        if (playerNeedsToClickOnEnemyUnit)
        {
            if (Time.realtimeSinceStartup > nextScan)
            {
                // Passes when FocusController's unitButtonCanvas is active, or when no enemy ships
                // remain.
                if (FocusController.instance.unitButtonCanvas.activeSelf || GameUnitsScanner.instance.enemyForPlayerAllShips.Count == 0)
                {
                    // Moves from Stage35 to Stage36 without swapping text, so the Stage35 text
                    // stays on screen.
                    IterateTutorialStageOneFurtherWithoutText();
                    playerNeedsToClickOnEnemyUnit = false;
                }
                nextScan = Time.realtimeSinceStartup + 0.2f;
            }
        }
    }

    /// <summary>
    /// Resets the baseline that every stage builds on. Objects not listed here, such as okButton,
    /// exitBuildMenuButton and several arrows, keep their state across stages, so stages hide them
    /// explicitly. For example, Stage13 hides the engineerRevealButtonArrow shown at Stage4.
    /// </summary>
    void HideEverything()
    {
        crewSelectionMenu.SetActive(false);
        topBar.SetActive(false);
        upgradeMenuButton.SetActive(false);
        researchMenuButton.SetActive(false);
        reinforcementMenuButton.SetActive(false);
        settingsButton.SetActive(false);
        mainUIButtonsHelpButton.SetActive(false);

        pauseButton.SetActive(false);
        speedUpButton.SetActive(false);
        revealUnitBuildButton.SetActive(false);
        repairRevealButton.SetActive(false);
        selectUnitsOnScreenButton.SetActive(false);

        battlestationBuildMenuSlotArrow.SetActive(false);
        turretBuildMenuArrow.SetActive(false);
        exitButtonArrow.SetActive(false);
        unitBuildMenuArrow.SetActive(false);
        unitBuildMenuArrowOrigRot.SetActive(false);
        upgradeButtonArrow.SetActive(false);
        accuracyUpgradeArrow.SetActive(false);
        turretBuildMenuArrowUpgrade.SetActive(false);
        researchSlotArrow.SetActive(false);
        startResearchArrow.SetActive(false);

        questionMarkIcon.SetActive(false);
        quitButton.SetActive(false);
    }

    /// <summary>
    /// Starting at Stage0 with index 0: an OK moves to Stage1 and shows text 1. The next OK moves
    /// to Stage2, hides text 1 and shows nothing while the crew menu is up. The next call moves to
    /// Stage3 and shows text 2.
    /// </summary>
    public void OnClickOk()
    {
        // Hides the current text before the index moves, so at most one text object stays active.
        textObjects[currentTextObject].SetActive(false);

        tutorialStage++;

        if(tutorialStage != TutorialStage.Stage2)
        {
            currentTextObject++;
            textObjects[currentTextObject].SetActive(true);
        }

        ExecuteStageSettings();
    }

    public void OnClickQuit()
    {
        // Loads the scene by name, so a scene named "MainMenu" must be in the build.
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Advances without hiding or swapping text, so the current text object stays visible into the
    /// next stage.
    /// </summary>
    public void IterateTutorialStageOneFurtherWithoutText()
    {
        tutorialStage++;
        ExecuteStageSettings();
    }

    /// <summary>
    /// The stage must already be incremented by the caller. Each branch only adds visibility on top
    /// of HideEverything's baseline, apart from explicit hides.
    /// </summary>
    void ExecuteStageSettings()
    {
        HideEverything();

        if(tutorialStage == TutorialStage.Stage2)
        {
            // Besides stopping any help-screen animation, this cancels a pending
            // WaitUntilNextPhase or SpawnDummy.
            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());
            crewSelectionMenu.SetActive(true);
            okButton.SetActive(false);
        }
        else if(tutorialStage == TutorialStage.Stage3)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());
            okButton.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage4)
        {
            okButton.SetActive(false);
            revealUnitBuildButton.SetActive(true);
            engineerRevealButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage5)
        {
            // Keeps the camera's own z, so only the view centre moves onto the battlestation.
            Vector3 newCameraPosition = new Vector3(battlestation.transform.position.x, battlestation.transform.position.y, Camera.main.transform.position.z);

            Camera.main.transform.position = newCameraPosition;
        }
        else if(tutorialStage == TutorialStage.Stage6)
        {
            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());
            exitBuildMenuButton.SetActive(false);
            battlestationBuildMenuSlotArrow.SetActive(true);
            turretBuildMenuArrow.SetActive(true);


        }
        else if (tutorialStage == TutorialStage.Stage7)
        {
            battlestation.transform.Find("UnitButtonCanvas").gameObject.SetActive(false);

            // Toggles the flag rather than setting it, so the result depends on its value when
            // this stage is entered.
            UIVisibilityManager.instance.engineerButtonsRevealed = !UIVisibilityManager.instance.engineerButtonsRevealed;

            exitBuildMenuButton.SetActive(true);
            exitButtonArrow.SetActive(true);
        }
        else if (tutorialStage == TutorialStage.Stage8)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());
            okButton.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage9)
        {
            okButton.SetActive(false);
            reinforcementMenuButton.SetActive(true);
            reinforcementButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage10)
        {
            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());

            // Applied to the battlestation's "BuildTurret" child. Both lookups throw if that child
            // or its BuildTurretScript is missing.
            battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>().switchBuildPosTime = 3;
            battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>().howManyTimesToSwitchPos = 3;

            reinforcementMenuButton.SetActive(false);
            reinforcementButtonArrow.SetActive(false);
            exitBuildMenuButton.SetActive(false);
            reinforcementBuyArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage11)
        {
            StopAllCoroutines();
            UIVisibilityManager.instance.reinforcementMenu.SetActive(false);
            UIVisibilityManager.instance.exitBuildMenuButton.SetActive(false);
            // Unpauses before the 10-second timer starts. WaitForSeconds counts scaled time, so a
            // paused game would hold the timer.
            PauseScript.instance.UnPauseAndReturnToPrevious();
            StartCoroutine(OpenHelpScreen());
            // Calls OnClickOk after 10 seconds to reach Stage12. Any StopAllCoroutines before
            // then, including one in a later stage, cancels it.
            StartCoroutine(WaitUntilNextPhase(10f));
        }
        else if(tutorialStage == TutorialStage.Stage12)
        {
            revealUnitBuildButton.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage13)
        {
            revealUnitBuildButton.SetActive(false);
            engineerRevealButtonArrow.SetActive(false);
            exitBuildMenuButton.SetActive(false);
            battlestation.transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
        }
        else if(tutorialStage == TutorialStage.Stage14)
        {
            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());
            unitBuildMenuSave.SetActive(false);
            unitBuildMenuSell.SetActive(false);
            unitBuildMenuArrow.SetActive(true);
            turretBuildMenuArrow.SetActive(true);

            // Places the arrow 15 units below slot 1's anchored position. Slot 1 at (120, -40)
            // puts the arrow at (120, -55).
            Vector2 newArrowPos = new Vector2(unitBuildMenuSlot1.GetComponent<RectTransform>().anchoredPosition.x, unitBuildMenuSlot1.GetComponent<RectTransform>().anchoredPosition.y - 15);
            unitBuildMenuArrow.GetComponent<RectTransform>().anchoredPosition = newArrowPos;
        }
        else if(tutorialStage == TutorialStage.Stage15)
        {
            exitBuildMenuButton.SetActive(true);
            exitButtonArrow.SetActive(true);
        }
        else if (tutorialStage == TutorialStage.Stage16)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());
            unitBuildMenuSave.SetActive(true);
            unitBuildMenuSell.SetActive(false);
            exitBuildMenuButton.SetActive(false);
            unitBuildMenuArrowOrigRot.SetActive(true);

            // Offsets the arrow 60 right of and 40 above the save button's anchored position.
            Vector2 newArrowPos = new Vector2(unitBuildMenuSave.GetComponent<RectTransform>().anchoredPosition.x + 60, unitBuildMenuSave.GetComponent<RectTransform>().anchoredPosition.y + 40);
            unitBuildMenuArrowOrigRot.GetComponent<RectTransform>().anchoredPosition = newArrowPos;
        }
        else if(tutorialStage == TutorialStage.Stage17)
        {
            
            // Every player ship must have a "UnitButtonCanvas" child, or the lookup throws.
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
            {
                GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
            }
            // Toggled again here, mirroring Stage7, before closing the build menu through
            // UIVisibilityManager.
            UIVisibilityManager.instance.engineerButtonsRevealed = !UIVisibilityManager.instance.engineerButtonsRevealed;
            UIVisibilityManager.instance.OnClickExitBuildMenuButton();

            reinforcementMenuButton.SetActive(true);
            reinforcementButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage18)
        {
            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());

            exitBuildMenuButton.SetActive(false);
            reinforcementBuyButton.SetActive(false);
            reinforcementBuyArrow.SetActive(false);
            designedListArrow.SetActive(true);
            // A fixed anchored position, not one derived from the list's contents.
            designedListArrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
        }
        else if(tutorialStage == TutorialStage.Stage19)
        {
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
            {
                GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
            }

            // Set outright to false here, unlike the toggles in Stage7 and Stage17.
            UIVisibilityManager.instance.engineerButtonsRevealed = false;

            designedListArrow.SetActive(false);
            reinforcementBuyButton.SetActive(true);
            reinforcementBuyArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage20)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());
            UIVisibilityManager.instance.reinforcementMenu.SetActive(false);
            UIVisibilityManager.instance.exitBuildMenuButton.SetActive(false);
            PauseScript.instance.UnPauseAndReturnToPrevious();
            okButton.SetActive(false);
        }
        else if(tutorialStage == TutorialStage.Stage21)
        {
            // Only capture points that have a "TutorialArrowSprite" child get an arrow. Points
            // without one are skipped rather than throwing.
            for (int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++)
            {
                if (CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite") != null)
                {
                    CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite").gameObject.SetActive(true);
                }
            }
        }
        else if(tutorialStage == TutorialStage.Stage22)
        {
            // Clears every arrow first, so after the next loop only player-owned points show one.
            for (int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++)
            {
                if (CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite") != null)
                {
                    CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite").gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++)
            {
                // Each capture point must carry a CapturePointScript, or GetComponent returns null
                // and the ownership check throws.
                if (CapturePointsController.instance.capturePoints[i].GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Player)
                {
                    if (CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite") != null)
                    {
                        CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite").gameObject.SetActive(true);
                    }
                }
            }

            topBar.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage23)
        {
            for (int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++)
            {
                if (CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite") != null)
                {
                    CapturePointsController.instance.capturePoints[i].transform.Find("TutorialArrowSprite").gameObject.SetActive(false);
                }

                // Disabling the collider on every point makes capture points stop responding to 2D
                // physics from this stage on. Each point must have a BoxCollider2D.
                CapturePointsController.instance.capturePoints[i].GetComponent<BoxCollider2D>().enabled = false;
            }

            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());
        }
        else if (tutorialStage == TutorialStage.Stage24)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());
            UIVisibilityManager.instance.reinforcementMenu.SetActive(false);
            UIVisibilityManager.instance.exitBuildMenuButton.SetActive(false);
            // Closes the reinforcement menu and resumes play, as in Stage11 and Stage20, before
            // revealing the upgrade button.
            PauseScript.instance.UnPauseAndReturnToPrevious();
            upgradeMenuButton.SetActive(true);
            upgradeMenuButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage25)
        {
            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());

            exitBuildMenuButton.SetActive(false);
            upgradeMenuButton.SetActive(false);
            upgradeMenuButtonArrow.SetActive(false);
            // Stages 25 to 28 add one arrow each, leading through the turret upgrade flow and
            // ending on the exit arrow.
            turretBuildMenuArrowUpgrade.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage26)
        {
            accuracyUpgradeArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage27)
        {
            upgradeButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage28)
        {
            exitBuildMenuButton.SetActive(true);
            exitButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage29)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());
            researchMenuButton.SetActive(true);
            researchButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage30)
        {
            StopAllCoroutines();
            StartCoroutine(CloseHelpScreen());

            exitBuildMenuButton.SetActive(false);
            researchMenuButton.SetActive(false);
            researchButtonArrow.SetActive(false);
            // Stages 30 to 32 repeat the pattern for research: slot arrow, start arrow, then exit
            // arrow.
            researchSlotArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage31)
        {
            startResearchArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage32)
        {
            exitBuildMenuButton.SetActive(true);
            exitButtonArrow.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage33)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());
            okButton.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage34)
        {
            //Spawn Jump in point and dummy ship.
            Vector3 battleStationPos = GameUnitsScanner.instance.battlestation.transform.position;
            // The position comes from GameUnitsScanner's battlestation, not the tagged field, 3
            // units above it at z 0.
            Vector3 spawnAtPos = new Vector3(battleStationPos.x, battleStationPos.y + 3, 0);
            GameObject jumpInPoint = Instantiate(Resources.Load("JumpHoles/JumpInHoleGuardian")) as GameObject;
            jumpInPoint.transform.position = spawnAtPos;
            jumpInPoint.GetComponent<JumpInScript>().faction = GameController.Faction.Guardian;
            // Sets the jump-in point's faction and blackHoleMaxScale directly after spawning.
            jumpInPoint.GetComponent<JumpInScript>().blackHoleMaxScale = 0.8f;
            // The dummy appears 1.5 seconds later in scaled time. Since nothing here stops
            // coroutines, a later StopAllCoroutines before then would cancel the spawn.
            StartCoroutine(SpawnDummy(spawnAtPos));

            Vector3 newCameraPosition = new Vector3(spawnAtPos.x, spawnAtPos.y, Camera.main.transform.position.z);

            Camera.main.transform.position = newCameraPosition;

            okButton.SetActive(false);
        }
        else if(tutorialStage == TutorialStage.Stage35)
        {
            okButton.SetActive(false);
            // Update polls this flag to leave Stage35, so no OK button is offered.
            playerNeedsToClickOnEnemyUnit = true;
        }
        else if(tutorialStage == TutorialStage.Stage36)
        {
            okButton.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage37)
        {
            okButton.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage38)
        {
            okButton.SetActive(true);
        }
        else if(tutorialStage == TutorialStage.Stage39)
        {
            StopAllCoroutines();
            StartCoroutine(OpenHelpScreen());

            okButton.SetActive(false);

            quitButton.SetActive(true);
            mainUIButtonsHelpButton.SetActive(true);

            // Final stage: the help panel opens with the quit and help buttons and the help menu.
            // No further advance is wired here.
            helpMenu.SetActive(true);
        }
    }

    void StopTextWriter()
    {
        // Works on the entry at the current index only. Any other typewriter that is still running
        // is left alone.
        textObjects[currentTextObject].GetComponent<UITextTypeWriter>().StopTextWriter();
    }

    IEnumerator WaitUntilNextPhase(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);

        OnClickOk();
    }

    IEnumerator CloseHelpScreen()
    {
        // Deferring to the end of the frame lets the same frame's stage changes finish before
        // anything is hidden.
        yield return new WaitForEndOfFrame();

        StopTextWriter();

        helpCharacter.SetActive(false);
        helpTextTitle.SetActive(false);

        helpTextBGParent.GetComponent<Image>().enabled = false;

        // Sets alpha to zero instead of deactivating, so each text's active state, managed by
        // OnClickOk, is kept.
        for(int i = 0; i < textObjects.Count;i++)
        {
            Color currentColor = textObjects[i].GetComponent<Text>().color;
            currentColor.a = 0;
            textObjects[i].GetComponent<Text>().color = currentColor; 
        }

        // Shrinks by 2000 units per real second. At about 60 fps each step is about 33 units, so
        // going from 440 to 20 or less takes 13 steps and ends near 7, below the threshold.
        while (helpScreenRectTransform.sizeDelta.x > 20)
        {
            float timeToWait = Time.unscaledDeltaTime;

            // If unscaledDeltaTime is 0, the width would never change and the loop would not end,
            // so 0.013 s is used instead.
            if(timeToWait == 0)
            {
                timeToWait = 0.013f;
            }

            Vector2 newSize = new Vector2(helpScreenRectTransform.sizeDelta.x - 2000 * timeToWait, helpScreenRectTransform.sizeDelta.y);
            helpScreenRectTransform.sizeDelta = newSize;
            // Uses real-time waits so the animation runs while the game is paused.
            yield return new WaitForSecondsRealtime(timeToWait);
        }
    }

    IEnumerator OpenHelpScreen()
    {
        yield return new WaitForEndOfFrame();

        // Grows at the same rate until the width reaches 440, and may overshoot it. The character,
        // title, background and text are shown only after the loop, once the panel is full width.
        while (helpScreenRectTransform.sizeDelta.x < 440)
        {
            float timeToWait = Time.unscaledDeltaTime;

            if(timeToWait == 0)
            {
                timeToWait = 0.013f;
            }

            Vector2 newSize = new Vector2(helpScreenRectTransform.sizeDelta.x + 2000 * timeToWait, helpScreenRectTransform.sizeDelta.y);
            helpScreenRectTransform.sizeDelta = newSize;
            yield return new WaitForSecondsRealtime(timeToWait);
        }

        helpCharacter.SetActive(true);
        helpTextTitle.SetActive(true);

        helpTextBGParent.GetComponent<Image>().enabled = true;

        for (int i = 0; i < textObjects.Count; i++)
        {
            Color currentColor = textObjects[i].GetComponent<Text>().color;
            // Restores full opacity to every text object. Which one is visible still depends only
            // on its active state.
            currentColor.a = 1;
            textObjects[i].GetComponent<Text>().color = currentColor;
        }
    }

    IEnumerator SpawnDummy(Vector3 spawnAtPosition)
    {
        // Scaled-time delay, which gives the jump-in effect from Stage34 time to play first.
        yield return new WaitForSeconds(1.5f);
        GameObject targetDummy = Instantiate(Resources.Load("Objects/Tutorial/Guardian Lightscout")) as GameObject;
        targetDummy.transform.position = spawnAtPosition;

        // Sets both maximum and current hull to 100, so the dummy starts at full health.
        targetDummy.transform.Find("ShipSprite").GetComponent<ShipUnit>().maxHullAmount = 100;
        targetDummy.transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount = 100;

        // Hides each selected unit's "UnitSelected" marker before the list is emptied, so markers
        // match the cleared selection.
        for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
        {
            InputController.instance.selectedPlayerUnitsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
        }

        // Cleared after the loop because the loop walks this same list. The empty selection makes
        // the Update poll wait for a fresh selection.
        InputController.instance.selectedPlayerUnitsList.Clear();

        // Raised only once the dummy exists, so Update cannot pass on the enemy-count check before
        // the dummy has spawned.
        playerNeedsToSelectUnit = true;
    }
}
