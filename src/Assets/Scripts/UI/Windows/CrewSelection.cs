/*
 * Runs the crew selection screen. A pool of available crew is split among scientist, engineer,
 * pilot and marine groups, each drawn as a grid of icons whose list Count is the group size. Start
 * puts 10 in each group and the rest of amountAvailableUnits in the pool. Plus and minus buttons
 * move one unit between pool and group, redrawing areas through DrawSprites and then recomputing
 * bonuses, limits and labels in SetStatisticSettings. OnClickStartButton writes the results to the
 * local player data and closes the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrewSelection : MonoBehaviour {
    /// <summary>
    /// Set in Awake; if several copies exist, the last one to wake is the one referenced.
    /// </summary>
    public static CrewSelection instance;
    public GameObject crewSelectionScreen;
    public Button startButton;
    public int amountAvailableUnits;
    public int maxUnitsForAGroup;
    public float scientistToResearchRatio;
    public float scientistToResourceRatio;
    public float engineerToShipRatio;
    public float engineerToBuildRatio;
    public float pilotToHangarRatio;
    public float pilotToStationRatio;
    public float marineToShipRatio;
    public float marineToMarineRatio;

    public Sprite availableSprite;
    public Sprite scientistSprite;
    public Sprite engineerSprite;
    public Sprite pilotSprite;
    public Sprite marineSprite;

    public Text buildTimeNumber;
    public Text researchBonusNumber;
    public Text resourcesBonusNumber;
    public Text maxShipsNumber;
    public Text maxHangarsNumber;
    public Text marineBonusNumber;
    public Text maxStationNumber;

    public Text availableAmountNumber;
    public Text scientistAmountNumber;
    public Text engineerAmountNumber;
    public Text pilotAmountNumber;
    public Text marineAmountNumber;

    public Button scientistMinusButton;
    public Button scientistPlusButton;
    public Button engineerMinusButton;
    public Button engineerPlusButton;
    public Button pilotMinusButton;
    public Button pilotPlusButton;
    public Button marineMinusButton;
    public Button marinePlusButton;

    public GameObject availableUnitsIconArea;
    public GameObject scientistIconsArea;
    public GameObject engineerIconsArea;
    public GameObject pilotIconsArea;
    public GameObject marineIconsArea;
    private GameObject iconArea;

    private Sprite spriteToDraw;
    private float buildTimeBonus;
    private float researchBonus;
    private float resourceBonus;
    private float marineBonus;
    private int maxShips;
    private int maxHangars;
    private int maxStations;

    /// <summary>
    /// Each list holds the icon objects drawn in its area. The counts are read as group sizes, so
    /// list and icons must change together, which DrawSprites ensures by clearing and refilling
    /// both.
    /// </summary>
    List<GameObject> availableUnitsList = new List<GameObject>();
    List<GameObject> scientistUnitsList = new List<GameObject>();
    List<GameObject> engineerUnitsList = new List<GameObject>();
    List<GameObject> pilotUnitsList = new List<GameObject>();
    List<GameObject> marineUnitsList = new List<GameObject>();
    /// <summary>
    /// Points at whichever group list the last button click chose; its first empty list is replaced
    /// on the first click.
    /// </summary>
    List<GameObject> addToList = new List<GameObject>();

    private void Awake () {
        instance = this;
    }

    // Use this for initialization
    private void Start () {
        SetStartSettings();
    }

    /// <summary>
    /// The area is matched by name, so the button must pass an object named ScientistIconArea,
    /// EngineerIconArea, PilotIconArea or MarineIconArea.
    /// </summary>
    public void OnClickPlusButton (GameObject iconArea) {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        // maxUnitsForAGroup caps a group by counting the icons already in its area.
        if (iconArea.transform.childCount >= maxUnitsForAGroup) {
            return;
        }

        if (availableUnitsList.Count == 0) {
            return;
        }

        if (availableUnitsList.Count > 0) {
            // The pool loses only its last icon; the pool area is not redrawn here.
            Destroy(availableUnitsList[availableUnitsList.Count - 1]);
            availableUnitsList.RemoveAt(availableUnitsList.Count - 1);
        }

        availableAmountNumber.text = availableUnitsList.Count.ToString();

        int amountToDraw = 0;

        if (iconArea.name == "ScientistIconArea") {
            iconArea = scientistIconsArea;
            spriteToDraw = scientistSprite;
            addToList = scientistUnitsList;
            // DrawSprites clears and redraws the whole group, so it is given the new size: for
            // example, 10 scientists become 11 drawn icons.
            amountToDraw = scientistUnitsList.Count + 1;
            scientistAmountNumber.text = (scientistUnitsList.Count + 1).ToString();
        } else if (iconArea.name == "EngineerIconArea") {
            iconArea = engineerIconsArea;
            spriteToDraw = engineerSprite;
            addToList = engineerUnitsList;
            amountToDraw = engineerUnitsList.Count + 1;
            engineerAmountNumber.text = (engineerUnitsList.Count + 1).ToString();
        } else if (iconArea.name == "PilotIconArea") {
            iconArea = pilotIconsArea;
            spriteToDraw = pilotSprite;
            addToList = pilotUnitsList;
            amountToDraw = pilotUnitsList.Count + 1;
            pilotAmountNumber.text = (pilotUnitsList.Count + 1).ToString();
        } else if (iconArea.name == "MarineIconArea") {
            iconArea = marineIconsArea;
            spriteToDraw = marineSprite;
            addToList = marineUnitsList;
            amountToDraw = marineUnitsList.Count + 1;
            marineAmountNumber.text = (marineUnitsList.Count + 1).ToString();
        }

        DrawSprites(amountToDraw, iconArea, spriteToDraw, addToList);
        SetStatisticSettings();
    }

    public void OnClickMinusButton (GameObject iconArea) {
        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        // Groups cannot drop below 5: a group of 6 goes to 5, and a group of 5 ignores the click.
        // The area's icon count and the list count are both checked.
        if (iconArea.transform.childCount <= 5) {
            return;
        }

        int amountToDraw = 0;

        if (iconArea.name == "ScientistIconArea") {
            if (scientistUnitsList.Count <= 5) {
                return;
            }

            // The last icon is removed first so the group is redrawn at its new, smaller count.
            Destroy(scientistUnitsList[scientistUnitsList.Count - 1]);
            scientistUnitsList.RemoveAt(scientistUnitsList.Count - 1);
            scientistAmountNumber.text = scientistUnitsList.Count.ToString();
            iconArea = scientistIconsArea;
            spriteToDraw = scientistSprite;
            addToList = scientistUnitsList;
            amountToDraw = scientistUnitsList.Count;
        } else if (iconArea.name == "EngineerIconArea") {
            if (engineerUnitsList.Count <= 5) {
                return;
            }

            Destroy(engineerUnitsList[engineerUnitsList.Count - 1]);
            engineerUnitsList.RemoveAt(engineerUnitsList.Count - 1);
            engineerAmountNumber.text = engineerUnitsList.Count.ToString();
            iconArea = engineerIconsArea;
            spriteToDraw = engineerSprite;
            addToList = engineerUnitsList;
            amountToDraw = engineerUnitsList.Count;
        } else if (iconArea.name == "PilotIconArea") {
            if (pilotUnitsList.Count <= 5) {
                return;
            }

            Destroy(pilotUnitsList[pilotUnitsList.Count - 1]);
            pilotUnitsList.RemoveAt(pilotUnitsList.Count - 1);
            pilotAmountNumber.text = pilotUnitsList.Count.ToString();
            iconArea = pilotIconsArea;
            spriteToDraw = pilotSprite;
            addToList = pilotUnitsList;
            amountToDraw = pilotUnitsList.Count;
        } else if (iconArea.name == "MarineIconArea") {
            if (marineUnitsList.Count <= 5) {
                return;
            }

            Destroy(marineUnitsList[marineUnitsList.Count - 1]);
            marineUnitsList.RemoveAt(marineUnitsList.Count - 1);
            marineAmountNumber.text = marineUnitsList.Count.ToString();
            iconArea = marineIconsArea;
            spriteToDraw = marineSprite;
            addToList = marineUnitsList;
            amountToDraw = marineUnitsList.Count;
        }

        DrawSprites(amountToDraw, iconArea, spriteToDraw, addToList);

        // The pool is rebuilt with one more icon, e.g. 30 icons become 31, and its label is
        // updated from the refilled list.
        amountToDraw = availableUnitsList.Count + 1;
        DrawSprites(amountToDraw, availableUnitsIconArea, availableSprite, availableUnitsList);
        availableAmountNumber.text = availableUnitsList.Count.ToString();
        SetStatisticSettings();
    }

    public void OnClickStartButton () {
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial) {
            TutorialController.instance.OnClickOk();
        }

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        // Bonuses are held as percentages and stored as fractions, e.g. 15 becomes 0.15.
        GameController.instance.localPlayerData.buildTimeBonus = buildTimeBonus / 100;
        GameController.instance.localPlayerData.researchBonus = researchBonus / 100;
        GameController.instance.localPlayerData.resourceBonus = resourceBonus / 100;
        GameController.instance.localPlayerData.marineBonus = marineBonus / 100;
        GameController.instance.localPlayerData.maxShips = maxShips;
        GameController.instance.localPlayerData.maxHangars = maxHangars;
        GameController.instance.localPlayerData.maxStations = maxStations;
        GameObject Battlestation = GameObject.FindWithTag("Battlestation");
        // Needs an object tagged Battlestation with ShipSprite and BuildTurret children. Marines
        // grow by the truncated product, e.g. 40 marines with a bonus of 0.15 add 6, giving 46.
        Battlestation.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines += (int)(Battlestation.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines * GameController.instance.localPlayerData.marineBonus);
        Battlestation.transform.Find("BuildTurret").GetComponent<BuildTurretScript>().UpdateTurretStats();
        crewSelectionScreen.SetActive(false);

        // The tutorial unpauses instead of opening research; with no LevelData the non-tutorial
        // path runs.
        if (LevelData.instance != null) {
            if (LevelData.instance.gameCategory != LevelData.GameCategory.Tutorial) {
                UIVisibilityManager.instance.OnClickResearchButton();
                ResearchMenuScript.instance.AutoScrollTree();
                UIVisibilityManager.instance.SetDarkeningPanel();
            } else {
                PauseScript.instance.UnPauseAndReturnToPrevious();
                UIVisibilityManager.instance.SetDarkeningPanel();
            }
        } else {
            UIVisibilityManager.instance.OnClickResearchButton();
            ResearchMenuScript.instance.AutoScrollTree();
            UIVisibilityManager.instance.SetDarkeningPanel();
        }

        if (LevelData.instance != null) {
            LevelData.instance.crewMenuOpen = false;
        }
    }

    private void SetStartSettings () {
        if (LevelData.instance != null) {
            // When loading into sector play with the menu not left open, setup returns before any
            // icons are drawn or statistics computed, so every list stays empty.
            if (LevelData.instance.isLoadingToSectorPlay && !LevelData.instance.crewMenuOpen) {
                return;
            }


            // Easy gives 75, Normal 70, Hard and Legend 65; without LevelData or with any other
            // difficulty the inspector value stays.
            if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy) {
                amountAvailableUnits = 75;
            } else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal) {
                amountAvailableUnits = 70;
            } else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard) {
                amountAvailableUnits = 65;
            } else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend) {
                amountAvailableUnits = 65;
            }
        }

        DrawSprites(10, scientistIconsArea, scientistSprite, scientistUnitsList);
        DrawSprites(10, engineerIconsArea, engineerSprite, engineerUnitsList);
        DrawSprites(10, pilotIconsArea, pilotSprite, pilotUnitsList);
        DrawSprites(10, marineIconsArea, marineSprite, marineUnitsList);
        // The 40 units placed in the four groups come out of the pool, e.g. Normal gives 70 − 40 =
        // 30 pool icons. A total under 40 draws no pool icons.
        DrawSprites(amountAvailableUnits - 40, availableUnitsIconArea, availableSprite, availableUnitsList);

        availableAmountNumber.text = availableUnitsList.Count.ToString();
        scientistAmountNumber.text = scientistUnitsList.Count.ToString();
        engineerAmountNumber.text = engineerUnitsList.Count.ToString();
        pilotAmountNumber.text = pilotUnitsList.Count.ToString();
        marineAmountNumber.text = marineUnitsList.Count.ToString();

        if (LevelData.instance != null) {
            // Marks the menu as open, which lets the early return above be skipped on a later
            // load; OnClickStartButton clears it.
            LevelData.instance.crewMenuOpen = true;
        }

        SetStatisticSettings();
    }

    /// <summary>
    /// Bonuses stay fractional and show as "+value%". Limits truncate after the sum: for example,
    /// 12 engineers × 0.5 plus 10 marines × 0.3 gives (int)9.0 = 9 ships.
    /// </summary>
    private void SetStatisticSettings () {
        researchBonus = scientistUnitsList.Count * scientistToResearchRatio;
        resourceBonus = scientistUnitsList.Count * scientistToResourceRatio;
        buildTimeBonus = engineerUnitsList.Count * engineerToBuildRatio;
        maxShips = (int)(engineerUnitsList.Count * engineerToShipRatio + marineUnitsList.Count * marineToShipRatio);
        maxHangars = (int)(pilotUnitsList.Count * pilotToHangarRatio);
        maxStations = (int)(pilotUnitsList.Count * pilotToStationRatio);
        marineBonus = marineUnitsList.Count * marineToMarineRatio;

        buildTimeNumber.text = "+" + buildTimeBonus.ToString() + "%";
        researchBonusNumber.text = "+" + researchBonus.ToString() + "%";
        resourcesBonusNumber.text = "+" + resourceBonus.ToString() + "%";
        maxShipsNumber.text = maxShips.ToString();
        maxHangarsNumber.text = maxHangars.ToString();
        maxStationNumber.text = maxStations.ToString();
        marineBonusNumber.text = "+" + marineBonus.ToString() + "%";
    }

    /// <summary>
    /// Rebuilds one area from nothing: it destroys the area's children, clears the given list, then
    /// lays out amountToDraw new icons in rows and refills the list. Destroy takes effect at the
    /// end of the frame, so child indices do not shift during the loop.
    /// </summary>
    private void DrawSprites (int amountToDraw, GameObject unitArea, Sprite spriteToDraw, List<GameObject> unitImageList) {
        for (int iconAreaChildIndex = 0; iconAreaChildIndex < unitArea.transform.childCount; iconAreaChildIndex++) {
            Destroy(unitArea.transform.GetChild(iconAreaChildIndex).gameObject);
        }

        unitImageList.Clear();

        float iconAreaWidth = unitArea.GetComponent<RectTransform>().sizeDelta.x;
        float iconAreaHeight = unitArea.GetComponent<RectTransform>().sizeDelta.y;

        float spacingValue = 12;
        // The column count is the area width over the horizontal step; the row count is the area
        // height over the sprite's texture height.
        int widthAmount = (int)(iconAreaWidth / spacingValue);
        int heightAmount = (int)(iconAreaHeight / spriteToDraw.texture.height);

        int heightMultiplikator = 0;

        // Shrinks the step one unit at a time until the number of full rows fits. For example,
        // with width 120, three rows and 45 icons: step 12 gives 10 columns and 4 rows, step 11
        // still gives 10 columns, and step 10 gives 12 columns and 3 rows, so the loop stops.
        while ((amountToDraw / widthAmount) > heightAmount) {
            spacingValue = spacingValue - 1;
            widthAmount = (int)(iconAreaWidth / spacingValue);
            heightAmount = (int)(iconAreaHeight / spriteToDraw.texture.height);
        }

        for (int identicalSpritesIndex = 0; identicalSpritesIndex < amountToDraw; identicalSpritesIndex++) {
            // A new row starts every widthAmount icons, e.g. with 12 columns, index 12 begins the
            // second row.
            if ((identicalSpritesIndex % widthAmount) == 0 && identicalSpritesIndex > 0) {
                heightMultiplikator++;
            }

            GameObject unitImage = new GameObject();
            Image unitImageComponent = unitImage.AddComponent<Image>();
            unitImageComponent.sprite = spriteToDraw;
            // Icons ignore raycasts, so they do not block clicks on the buttons or the UI beneath.
            unitImageComponent.raycastTarget = false;
            unitImage.transform.SetParent(unitArea.transform, false);
            unitImage.GetComponent<RectTransform>().sizeDelta = new Vector2(unitImageComponent.sprite.texture.width, unitImageComponent.sprite.texture.height);
            unitImage.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1);

            // x is the column (index minus the icons in earlier rows) times the step, shifted left
            // by half the area width. y starts half the area height up and drops one texture
            // height per row.
            unitImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(unitImage.GetComponent<RectTransform>().anchoredPosition.x + (identicalSpritesIndex * spacingValue - heightMultiplikator * widthAmount * spacingValue) - iconAreaWidth / 2, unitImage.GetComponent<RectTransform>().anchoredPosition.y + iconAreaHeight / 2 - heightMultiplikator * spriteToDraw.texture.height, 0);

            unitImageList.Add(unitImageComponent.gameObject);
        }
    }
}
