/*
 * Switches a shared unit-building menu between reinforcement mode and defensive mode, and tints
 * its background panels. Each mode setter tells UnitInformation whether building happens at a
 * capture point. It then points the two ScrollRects at that mode's unit list and designed-unit
 * list, and hides the other mode's pair, so exactly one pair is visible after either call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReinforcementMenuScript : MonoBehaviour
{
    // ReinforcementMenu - launch reinforcements
    public GameObject unitInformation;
    public GameObject unitItems;
    public GameObject designedUnitItems;

    public GameObject reinforcemenetUnitList;
    public GameObject reinforcemenDesignUnitList;
    public GameObject trashDesignButton;
    public GameObject defensiveUnitList;
    public GameObject defensiveSavedUnitList;

    public Color reinforcementsMenuColor;
    public Color designedUnitsMenuColor;

    public Image unitListBG;
    public Image unitInformationBG;
    public Image unitSpriteBG;
    public Image characterBG;
    public Image textAreaBG;
    public Image preInstalledItemsBG;
    public Image installedItemsAreaBG;

    public Text explanationText;

    /// <summary>
    /// Applies one colour to all seven background images. It does not read the two colour fields
    /// itself, so callers pass the colour in.
    /// </summary>
    public void SetMenuColor(Color color)
    {
        unitListBG.color = color;
        unitInformationBG.color = color;
        unitSpriteBG.color = color;
        characterBG.color = color;
        textAreaBG.color = color;
        preInstalledItemsBG.color = color;
        installedItemsAreaBG.color = color;
    }


    public void SetListsForReinforcementUnitBuilding()
    {
        // False marks reinforcement building, as opposed to the capture-point case set by the
        // defensive method below.
        unitInformation.GetComponent<UnitInformation>().buildingAtCapturePoint = false;
        // A ScrollRect scrolls only the RectTransform set as its content, so the content swap and
        // the active-state swap below must change together.
        unitItems.GetComponent<ScrollRect>().content = reinforcemenetUnitList.GetComponent<RectTransform>();
        designedUnitItems.GetComponent<ScrollRect>().content = reinforcemenDesignUnitList.GetComponent<RectTransform>();
        defensiveUnitList.SetActive(false);
        defensiveSavedUnitList.SetActive(false);
        reinforcemenetUnitList.SetActive(true);
        reinforcemenDesignUnitList.SetActive(true);
    }

    public void SetListsForDefensiveUnitBuilding()
    {
        // True marks building at a capture point; UnitInformation reads this flag.
        unitInformation.GetComponent<UnitInformation>().buildingAtCapturePoint = true;
        unitItems.GetComponent<ScrollRect>().content = defensiveUnitList.GetComponent<RectTransform>();
        designedUnitItems.GetComponent<ScrollRect>().content = defensiveSavedUnitList.GetComponent<RectTransform>();
        reinforcemenetUnitList.SetActive(false);
        reinforcemenDesignUnitList.SetActive(false);
        defensiveUnitList.SetActive(true);
        defensiveSavedUnitList.SetActive(true);
    }
}
