/*
 * Drives the button canvas attached to a unit. Each frame it follows the parent at a fixed
 * vertical offset, zeroes its z rotation, scales with camera zoom and refreshes repair prices once
 * a second. Awake finds the buttons and cost labels by child name, so the hierarchy must contain
 * them. The repair button spends the cashCost, upgradeCost and timeCost last set by
 * UpdateRepairCost, and only when cash and upgrade points both cover them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitCanvasScript : MonoBehaviour {

    Camera cam;


    Vector3 scaling;

    Transform canvasTransform;
    float differenceY, differenceX;
    float originalZ, originalX;
    float originalRotationZ;

    GameObject engineeringButton, repairButton, toggleOnOffButton;
    Text repairCostCashText, repairCostUpgrdText, repairCostTimeText;

    ShipUnit shipUnitScript;

    int cashCost, upgradeCost, timeCost;

    public Color offButtonToggledOffColor, offButtonToggledOnColor;

    float updateUITime;
   
	// Use this for initialization
	void Awake () 
    {
        canvasTransform = GetComponent<RectTransform>();
        // Both branches store minus the absolute vertical gap, so Update's parent.y - differenceY
        // puts the canvas that far above the parent whichever side it started on; e.g. canvas at 3
        // and parent at 5 give -2 and a later y of 7.
        if(canvasTransform.position.y - transform.parent.position.y < 0)
        {
            differenceY = canvasTransform.position.y - transform.parent.position.y;
        }

        if(canvasTransform.position.y - transform.parent.position.y >= 0)
        {
            differenceY = transform.parent.position.y - canvasTransform.position.y;
        }

        originalZ = canvasTransform.position.z;
        originalX = canvasTransform.position.x;
        originalRotationZ = 0f;

        differenceX = 0f; //the X-Position doesn't change, so it is assigned here.
        scaling = new Vector3();
        cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();

        // The ShipUnit sits on a sibling named ShipSprite under the same parent; its hull and cost
        // values feed the repair price.
        shipUnitScript = transform.parent.Find("ShipSprite").GetComponent<ShipUnit>();

        engineeringButton = transform.Find("EngineeringButton").gameObject;
        repairButton = transform.Find("RepairButton").gameObject;
        toggleOnOffButton = transform.Find("ToggleOnOffButton").gameObject;       

        // Cost labels sit two levels down inside the repair button; if a name does not match, Find
        // returns null and Awake throws.
        repairCostCashText = repairButton.transform.Find("CashIcon").Find("CashTextEdit").GetComponent<Text>();
        repairCostUpgrdText = repairButton.transform.Find("UpgradeIcon").Find("UpgradeTextEdit").GetComponent<Text>();
        repairCostTimeText = repairButton.transform.Find("TimeIcon").Find("TimeTextEdit").GetComponent<Text>();
        
    }

    void Start()
    {
        // Only teleport-hub parents switch the on/off button on; elsewhere it keeps whatever
        // active state the prefab gives it.
        if (transform.parent.tag == "TeleportHub")
        {
            toggleOnOffButton.SetActive(true);
        }
    }

	// Update is called once per frame
	void Update () 
    {
        canvasTransform.position = new Vector3(transform.parent.position.x - differenceX, transform.parent.position.y - differenceY, originalZ);
        canvasTransform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, originalRotationZ);

        // Size is orthographic size times a zoom factor shared through InputController, so the
        // buttons keep a constant screen size.
        scaling = new Vector3(cam.orthographicSize * InputController.instance.unitUIZoomValue, cam.orthographicSize * InputController.instance.unitUIZoomValue, 1f);
        canvasTransform.localScale = scaling;

        // Limits cost recalculation to once a second; updateUITime starts at 0, so the first frame
        // computes at once.
        if(Time.time > updateUITime)
        {
            UpdateRepairCost();
            updateUITime = Time.time + 1f;
        }
	}

    public void OnClickUnitEngineeringButton()
    {
        UIVisibilityManager.instance.OnClickUnitEngineeringButton(transform.parent.gameObject);
    }

    public void OnClickUnitRepairButton()
    {
        // Only cash and upgrade points are checked; timeCost goes to RepairShip with the missing
        // hull amount, and resources are deducted after that call.
        if(GameController.instance.localPlayerData.currentCash >= cashCost && GameController.instance.localPlayerData.currentUpgradePoints >= upgradeCost)
        {
            shipUnitScript.RepairShip(timeCost, (shipUnitScript.maxHullAmount - shipUnitScript.hullAmount));
            GameController.instance.localPlayerData.currentCash -= cashCost;
            GameController.instance.localPlayerData.currentUpgradePoints -= upgradeCost;
            GameController.instance.ImmediateResourceTextUpdate();
        }
        else
        {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.ErrorSound1);
        }
    }

    public void OnClickUnitToggleOnOffButton()
    {
        if(transform.parent.tag == "TeleportHub")
        {
            // The colour set here is the one for the state being left: a disabled hub gets
            // offButtonToggledOffColor as it is enabled, and an enabled hub gets
            // offButtonToggledOnColor.
            if(!transform.parent.Find("TeleportHub").GetComponent<TeleportHub>().isEnabled)
            {
                toggleOnOffButton.GetComponent<Image>().color = offButtonToggledOffColor;
                transform.parent.Find("TeleportHub").GetComponent<TeleportHub>().EnableTeleportManual();
            }
            else
            {
                toggleOnOffButton.GetComponent<Image>().color = offButtonToggledOnColor;
                transform.parent.Find("TeleportHub").GetComponent<TeleportHub>().DisableTeleportManual();
            }
        }
        
    }

    /// <summary>
    /// Places the canvas as soon as it is shown, so it does not sit at a stale spot until the next
    /// Update.
    /// </summary>
    void OnEnable()
    {
        PreWarmPositionAndRotation();
    }

    public void PreWarmPositionAndRotation()
    {
        canvasTransform.position = new Vector3(transform.parent.position.x - differenceX, transform.parent.position.y - differenceY, originalZ);
        canvasTransform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, originalRotationZ);

        scaling = new Vector3(cam.orthographicSize * InputController.instance.unitUIZoomValue, cam.orthographicSize * InputController.instance.unitUIZoomValue, 1f);
        canvasTransform.localScale = scaling;
    }

    public void SetForEngineeringButton()
    {
        repairButton.SetActive(false);
        engineeringButton.SetActive(true);
    }

    /// <summary>
    /// The engineering and repair buttons are shown one at a time; showing repair refreshes its
    /// labels now rather than waiting for the one-second timer.
    /// </summary>
    public void SetForRepairButton()
    {
        engineeringButton.SetActive(false);
        repairButton.SetActive(true);
        UpdateRepairCost();
    }

    void UpdateRepairCost()
    {
        // Price scales with the missing hull fraction: cost 1000 at hull 60 of 100 gives
        // (int)(1000 × 0.4 × 0.8) = 320 cash, 320 / 120 = 2 upgrade points by integer division,
        // and (int)(30 × 0.4) = 12 time; a full hull costs 0 of each.
        cashCost = (int)((float)shipUnitScript.cost * (1f - ((float)shipUnitScript.hullAmount / (float)shipUnitScript.maxHullAmount)) * 0.8f);
        upgradeCost = cashCost / 120;
        timeCost = (int)(30f * (1f - ((float)shipUnitScript.hullAmount / (float)shipUnitScript.maxHullAmount)));

        repairCostCashText.text = cashCost.ToString();
        repairCostUpgrdText.text = upgradeCost.ToString();
        repairCostTimeText.text = timeCost.ToString();
    }
}
