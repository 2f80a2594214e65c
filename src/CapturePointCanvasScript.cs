/*
 * Positions and fills a screen-space panel for one capture point. While the area panel is active,
 * each frame projects the capture point's world position (with z forced to 0) to screen
 * coordinates and moves both the info area and the build canvas there. SetCapturePointInformation
 * fills the income, owner and guardian-strength readouts. A click on one of the four build-slot
 * buttons resolves, by button name, to the matching build position under the capture point. The
 * result either opens the engineering screen for a player unit already there, or opens the
 * reinforcement menu in defensive mode and pauses the game. Every method reads the public
 * capturePoint field, so it must reference the current capture point before any of them is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CapturePointCanvasScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several copies exist, the one whose Awake ran last is the one
    /// referenced.
    /// </summary>
    public static CapturePointCanvasScript instance;

    public Camera mainCamera;

    public GameObject capturePointArea;
    public GameObject capturePointBuildCanvas;

    public GameObject capturePoint;
    public GameObject occupiedIcon;
    public Text cashBonusText;
    public Text upgrBonusText;
    public Text ownedByText;
    public GameObject guardianForceStrength;

    /// <summary>
    /// Cached once in Awake from the build canvas; InstantiateIconsForBuildSlots and
    /// ClearIconsFromBuildSlots parent and remove occupied-slot icons under these.
    /// </summary>
    GameObject capturePointBuildSlotTopLeft;
    GameObject capturePointBuildSlotTopRight;
    GameObject capturePointBuildSlotBottomLeft;
    GameObject capturePointBuildSlotBottomRight;

    float testX;

    void Awake()
    {
        instance = this;
        // Transform.Find without a path searches only direct children, so each slot must be an
        // immediate child with exactly this name, or reading .gameObject on the null result
        // throws.
        capturePointBuildSlotTopLeft = capturePointBuildCanvas.transform.Find("BuildSlotTopLeft").gameObject;
        capturePointBuildSlotTopRight = capturePointBuildCanvas.transform.Find("BuildSlotTopRight").gameObject;
        capturePointBuildSlotBottomLeft = capturePointBuildCanvas.transform.Find("BuildSlotBottomLeft").gameObject;
        capturePointBuildSlotBottomRight = capturePointBuildCanvas.transform.Find("BuildSlotBottomRight").gameObject;
    }

    void Update()
    {
        // Projection runs only while the area panel is shown; the build canvas is moved along with
        // it.
        if (capturePointArea.activeSelf)
        {
            capturePointArea.transform.position = mainCamera.WorldToScreenPoint(new Vector3(capturePoint.transform.position.x, capturePoint.transform.position.y, 0));

            capturePointBuildCanvas.transform.position = mainCamera.WorldToScreenPoint(new Vector3(capturePoint.transform.position.x, capturePoint.transform.position.y, 0));
        }
    }

    /// <summary>
    /// Performs the same projection as Update once, on demand, so both panels can be placed before
    /// Update next runs.
    /// </summary>
    public void PreWarmCapturePointAreaUI()
    {
        capturePointArea.transform.position = mainCamera.WorldToScreenPoint(new Vector3(capturePoint.transform.position.x, capturePoint.transform.position.y, 0));

        capturePointBuildCanvas.transform.position = mainCamera.WorldToScreenPoint(new Vector3(capturePoint.transform.position.x, capturePoint.transform.position.y, 0));
    }

    public void SetCapturePointInformation(CapturePointScript capturePointScript)
    {
        // Rates are stored per second and shown per minute, truncated by the int cast: a
        // cashPerSecond of 1 shows "60" and 2 shows "120".
        cashBonusText.text = ((int)(capturePointScript.cashPerSecond * 60)).ToString();
        upgrBonusText.text = ((int)(capturePointScript.upgrPerSecond * 60)).ToString();
        ownedByText.text = capturePointScript.ownedByFaction.ToString();
        Color tempColor = capturePointScript.assetColor;
        // Alpha is forced to 1 so the owner text stays fully opaque even when the asset color is
        // translucent.
        tempColor.a = 1f;
        ownedByText.color = tempColor;

        SetGuardianForceStrengthSymbols(capturePointScript);
    }

    /// <summary>
    /// Non-Guardian points hide the indicator. A Guardian point with no trap leaves the indicator
    /// as the previous call set it. Tier 3 shows both child symbols, tier 2 shows only the first,
    /// and any other tier shows the indicator with neither. The indicator needs at least two
    /// children.
    /// </summary>
    void SetGuardianForceStrengthSymbols(CapturePointScript capturePointScript)
    {
        if(capturePointScript.ownedByFaction != GameController.Faction.Guardian)
        {
            guardianForceStrength.SetActive(false);
        }
        else if(capturePointScript.guardianTrap != null)
        {
            var unitSpawn = capturePointScript.guardianTrap.GetComponent<UnitSpawn>();

            if(unitSpawn.spawnTierLevel == 3)
            {
                guardianForceStrength.SetActive(true);
                guardianForceStrength.transform.GetChild(0).gameObject.SetActive(true);
                guardianForceStrength.transform.GetChild(1).gameObject.SetActive(true);
            }
            else if(unitSpawn.spawnTierLevel == 2)
            {
                guardianForceStrength.SetActive(true);
                guardianForceStrength.transform.GetChild(0).gameObject.SetActive(true);
                guardianForceStrength.transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                guardianForceStrength.SetActive(true);
                guardianForceStrength.transform.GetChild(0).gameObject.SetActive(false);
                guardianForceStrength.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    public void OnClickBuildSlot(GameObject buildSlot)
    {
        var buildTransform = GetBuildPositionTransform(buildSlot);

        // An occupied position holds the unit as its first child, which must contain a
        // "ShipSprite" child carrying ShipUnit.
        if (buildTransform.transform.childCount > 0) // If there is already a Unit here
        {
            if (buildTransform.transform.GetChild(0).Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player) // Check if that unit is the player unit to edit
            {
                UIVisibilityManager.instance.OnClickUnitEngineeringButton(buildTransform.transform.GetChild(0).gameObject);
            }
            else
            {
                // Slots holding a unit of any other faction do nothing.
                return;
            }
        }
        else // Build a unit from the reinforcement menu
        {
            UIVisibilityManager.instance.reinforcementMenu.SetActive(true);
            UIVisibilityManager.instance.exitBuildMenuButton.SetActive(true);
            UIVisibilityManager.instance.MoveExitbutton();
            UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().SetListsForDefensiveUnitBuilding();
            UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().unitInformation.GetComponent<UnitInformation>().SetDefaultDefensive();
            // These three selections tell the unit-information panel which capture point, slot
            // button and build position a later build will use.
            UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().unitInformation.GetComponent<UnitInformation>().selectedCapturePoint = capturePoint;
            UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().unitInformation.GetComponent<UnitInformation>().selectedCapturePointBuildSlot = buildSlot;
            UIVisibilityManager.instance.reinforcementMenu.GetComponent<ReinforcementMenuScript>().unitInformation.GetComponent<UnitInformation>().selectedCapturePointBuildTransform = buildTransform;

            // The build queue comes from the capture point's "BuildTurret" child, the same object
            // CheckUnitUnderConstruction inspects.
            UnitInformation.instance.SetBuildTurretBuildQueueSettings(capturePoint.transform.Find("BuildTurret").GetComponent<BuildTurretScript>());

            PauseScript.instance.GuaranteedPause();

            // LevelData may be absent, so it is null-checked first; in the tutorial, only stage 22
            // advances on opening this menu.
            if(LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage22)
            {
                TutorialController.instance.IterateTutorialStageOneFurtherWithoutText();
            }

            UIVisibilityManager.instance.SetDarkeningPanel();
            SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralMenuOpen);
        }
    }

    /// <summary>
    /// Maps a slot button name to the build position of the same corner, e.g. "BuildSlotTopLeft" to
    /// "TopLeft". An unrecognised name is logged, and the capture point object itself is returned.
    /// </summary>
    GameObject GetBuildPositionTransform(GameObject selectedBuildSlot)
    {
        if (selectedBuildSlot.name == "BuildSlotTopLeft")
        {
            return capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("TopLeft").gameObject;
        }
        else if (selectedBuildSlot.name == "BuildSlotTopRight")
        {
            return capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("TopRight").gameObject;
        }
        else if (selectedBuildSlot.name == "BuildSlotBottomLeft")
        {
            return capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("BottomLeft").gameObject;
        }
        else if (selectedBuildSlot.name == "BuildSlotBottomRight")
        {
            return capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("BottomRight").gameObject;
        }
        else
        {
            print("No such build slot found for Capture Point" + selectedBuildSlot.name);
        }

        return capturePoint.gameObject;
    }

    /// <summary>
    /// Adds one occupied icon under each slot button whose build position has any child. SetParent
    /// with worldPositionStays false keeps the icon's prefab local layout inside the slot.
    /// </summary>
    public void InstantiateIconsForBuildSlots()
    {
        if (capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("TopLeft").childCount > 0)
        {
            GameObject newOccupiedIcon = Instantiate(occupiedIcon);
            newOccupiedIcon.transform.SetParent(capturePointBuildSlotTopLeft.transform, false);
        }

        if (capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("TopRight").childCount > 0)
        {
            GameObject newOccupiedIcon = Instantiate(occupiedIcon);
            newOccupiedIcon.transform.SetParent(capturePointBuildSlotTopRight.transform, false);
        }

        if (capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("BottomLeft").childCount > 0)
        {
            GameObject newOccupiedIcon = Instantiate(occupiedIcon);
            newOccupiedIcon.transform.SetParent(capturePointBuildSlotBottomLeft.transform, false);
        }

        if (capturePoint.GetComponent<CapturePointScript>().buildPositions.transform.Find("BottomRight").childCount > 0)
        {
            GameObject newOccupiedIcon = Instantiate(occupiedIcon);
            newOccupiedIcon.transform.SetParent(capturePointBuildSlotBottomRight.transform, false);
        }
    }

    /// <summary>
    /// Removes only the first child of each slot, matching the single icon
    /// InstantiateIconsForBuildSlots adds. Destroy is deferred to the end of the frame, so
    /// childCount still counts the icon until then.
    /// </summary>
    public void ClearIconsFromBuildSlots()
    {
        if (capturePointBuildSlotTopLeft.transform.childCount > 0)
        {
            Destroy(capturePointBuildSlotTopLeft.transform.GetChild(0).gameObject);
        }

        if (capturePointBuildSlotTopRight.transform.childCount > 0)
        {
            Destroy(capturePointBuildSlotTopRight.transform.GetChild(0).gameObject);
        }

        if (capturePointBuildSlotBottomLeft.transform.childCount > 0)
        {
            Destroy(capturePointBuildSlotBottomLeft.transform.GetChild(0).gameObject);
        }

        if (capturePointBuildSlotBottomRight.transform.childCount > 0)
        {
            Destroy(capturePointBuildSlotBottomRight.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Clearing before instantiating keeps each slot at one icon per refresh rather than stacking
    /// new ones.
    /// </summary>
    public void SetIconsForBuildSlots()
    {
        ClearIconsFromBuildSlots();
        InstantiateIconsForBuildSlots();
    }

    /// <summary>
    /// Only ever shows the build canvas; it stays hidden while the turret is building, and this
    /// method never hides it.
    /// </summary>
    public void SetBuildCanvas()
    {
        if (!CheckUnitUnderConstruction())
        {
            capturePointBuildCanvas.SetActive(true);
        }
    }

    bool CheckUnitUnderConstruction()
    {
        // Any phase other than Idle counts as under construction.
        if (capturePoint.transform.Find("BuildTurret").GetComponent<BuildTurretScript>().buildPhase != BuildTurretScript.BuildPhase.Idle)
        {
            return true;
        }

        return false;
    }
}
