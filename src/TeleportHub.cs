/*
 * Runs a player ship's teleport charge. A canvas follows the parent ship, and a slider fills once
 * per second until full; the engine object and a range circle are then shown. Manual enable and
 * disable calls decide whether the charged state is displayed, and ExecuteTeleport empties the
 * charge so it refills.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CircleRenderer))]
public class TeleportHub : MonoBehaviour {
    public float radius;
    public int secondsToCharge;
    public bool isCharged, isEnabled;
    public Slider timerSlider;
    public GameObject engine;
    Transform canvasTransform;
    public float differenceY;
    float originalZ, originalRotationZ, timerToSliderRatio, nextTimerUpdate, timerUpdateInterval;
    CircleRenderer circleRenderer;
    public bool doNotReset;

    void Awake() {
        canvasTransform = GetComponent<RectTransform>();
        circleRenderer = GetComponent<CircleRenderer>();
        //Get Data For ship to line up the CircleCanvas with its parent
        if (!transform.parent.Find("ShipSprite").GetComponent<ShipUnit>().isClone) {
            if (canvasTransform.position.y - transform.parent.position.y < 0) {
                differenceY = canvasTransform.position.y - transform.parent.position.y;
            }
            if (canvasTransform.position.y - transform.parent.position.y >= 0) {
                differenceY = transform.parent.position.y - canvasTransform.position.y;
            }
            originalZ = canvasTransform.position.z;
        }
        if (GetComponent<GraphicRaycaster>() != null) {
            // Removing the GraphicRaycaster stops this canvas from receiving UI pointer raycasts.
            Destroy(GetComponent<GraphicRaycaster>());
        }
    }
    // Use this for initialization
    void Start () {
        //Disable the teleport element, which parents everything this, unless the ship is the player
        if (transform.parent.GetComponent<ShipAI>().faction != GameController.Faction.Player) {
            // Only the player's ships keep their teleport hub active.
            gameObject.SetActive(false);
        }
        //Set Data for circleRenderer
        circleRenderer.radius = radius;
        circleRenderer.CreatePoints();

        //Set the Timer Element to 0
        originalRotationZ = 0f;
        // With secondsToCharge 5, each one-second tick adds 0.2. The slider reaches 1 after five
        // ticks, and the next tick calls EnableTeleport.
        timerToSliderRatio = 1 / (float)secondsToCharge;
        timerUpdateInterval = 1;
        // doNotReset keeps a slider value that was set before Start.
        if (!doNotReset) {
            timerSlider.value = 0f;
        }
        
        engine.SetActive(false);
        circleRenderer.DisableLineRenderer();
        isEnabled = true;
    }
	// Update is called once per frame
	void Update () {

        //Update the circlerenderer properties
        canvasTransform.position = new Vector3(transform.parent.position.x, transform.parent.position.y + (differenceY), originalZ);
        // The z rotation is held at originalRotationZ (0) rather than following the ship.
        canvasTransform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, originalRotationZ);
        //Progress the slider
        if (Time.time > nextTimerUpdate) {
            if (timerSlider.value < 1) {
                timerSlider.value = timerSlider.value + (timerToSliderRatio * timerUpdateInterval);
            }
            else if (!isCharged) {
                EnableTeleport();
            }
            nextTimerUpdate = Time.time + timerUpdateInterval;
        }
    }
    
    void EnableTeleport() {
        isCharged = true;
        // A charge reached while manually disabled is recorded but not shown until
        // EnableTeleportManual.
        if (isEnabled) {
            engine.SetActive(true);
            circleRenderer.EnableLineRenderer();
        }
    }
    public void DisableTeleportManual() {
        isEnabled = false;
        engine.SetActive(false);
        circleRenderer.DisableLineRenderer();
    }
    public void EnableTeleportManual() {
        isEnabled = true;
        engine.SetActive(true);
        circleRenderer.EnableLineRenderer();
    }
    public void ExecuteTeleport() {
        engine.SetActive(false);
        isCharged = false;
        // Zeroing the slider makes the following ticks charge it again from empty.
        timerSlider.value = 0f;
        circleRenderer.DisableLineRenderer();
    }
}
