/*
 * Drives the map camera on PC. A right or middle mouse drag and the WASD or arrow keys pan it. A
 * left click picks a race card or a selectable sector. Every move is clamped so the orthographic
 * view stays inside an mapX by mapY rectangle centred on the origin. Start caps the zoom for the
 * screen shape, clamps the camera, then runs an intro that slides the camera from the top edge
 * down to y 0 while a darkening panel fades out. selectedSector holds the last selected sector, so
 * a later click can deselect it before selecting another.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapPCInputController : MonoBehaviour {

    /// <summary>
    /// Static handle assigned in Awake; if several instances wake, the last one to do so is kept.
    /// </summary>
    public static MapPCInputController instance;

    /// <summary>
    /// Scales drag panning per pixel of mouse movement, and key panning after being multiplied by
    /// 20.
    /// </summary>
    public float panSpeed;

    Camera cam;

    private Vector3 lastPosition;


    float cameraStartX;
    float cameraStartY;
    float deltaPanX;
    float deltaPanY;
    /// <summary>
    /// True while the right or middle button is held; StartPanCamera also reads it to stop the
    /// intro scroll.
    /// </summary>
    bool drag = false;

    /// <summary>
    /// Written by ClampCameraXAndY on every call, so values typed into the Inspector for these six
    /// fields are replaced.
    /// </summary>
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    public float vertExtent;
    public float horzExtent;

    /// <summary>
    /// Map width and height in world units; the clamp and zoom maths treat the map as centred on
    /// the origin.
    /// </summary>
    public float mapX = 80;
    public float mapY = 50;

    /// <summary>
    /// True when the current left click also lands on a UI element, which blocks race card and
    /// sector selection.
    /// </summary>
    private bool clickOnGUIElement;
    private GameObject selectedSector;

    private void Awake()
    {
        instance = this;
        cam = GetComponent<Camera>();

        // Test if platform is mobile -> if so disable default input controller
        if (Application.isMobilePlatform == true && SystemInfo.deviceType == DeviceType.Handheld) {
            this.enabled = false;
        }

        // Needs MapMenuUIController.instance to be assigned already; the panel shown here is faded
        // out and hidden by FadeOutLoadDarkeningPanel.
        MapMenuUIController.instance.loadDarkeningPanel.SetActive(true);
    }

    void Start () {

        // A size of 8 is only lowered if CalculateMaxZoomForResolution finds the screen too
        // narrow. The clamp runs before the coroutine so that maxY is computed when StartPanCamera
        // reads it.
        Camera.main.orthographicSize = 8;
        CalculateMaxZoomForResolution();
        ClampCameraXAndY();
        StartCoroutine(StartPanCamera());
    }
	
	void Update () {

        // Releasing both buttons clears drag, so the next press re-anchors lastPosition instead of
        // jumping by however far the mouse moved while released.
        if (Input.GetMouseButton(2) || Input.GetMouseButton(1))
        {
            PanScreenWithMouse();
        } else
        {
            drag = false;
        }

        if (Input.GetMouseButtonDown(0)) {
            Select();
        }

        ExecuteKeyCodes();
    }

    private void ExecuteKeyCodes()
    {
        // Diagonal pairs are tested before single keys because the chain is else-if; with single
        // keys first, W+A would only ever move left. Only pairs from the same scheme count, so A
        // with UpArrow falls through to the A case and moves left only. Unscaled time keeps
        // panning working while timeScale is 0.
        if ((Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.W)) ||
           (Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.UpArrow)))
        {
            // At panSpeed 1 and 60 fps this moves 20 × 1/60 ≈ 0.33 world units per frame on each
            // axis.
            transform.Translate(-panSpeed * 20 * Time.unscaledDeltaTime, panSpeed * 20 * Time.unscaledDeltaTime, 0);
            ClampCameraXAndY();
        }
        else
        if ((Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.S)) ||
            (Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.DownArrow)))
        {
            transform.Translate(-panSpeed * 20 * Time.unscaledDeltaTime, -panSpeed * 20 * Time.unscaledDeltaTime, 0);
            ClampCameraXAndY();
        }
        else
        if ((Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.S)) ||
            (Input.GetKey(KeyCode.RightArrow) && Input.GetKey(KeyCode.DownArrow)))
        {
            transform.Translate(panSpeed * 20 * Time.unscaledDeltaTime, -panSpeed * 20 * Time.unscaledDeltaTime, 0);
            ClampCameraXAndY();
        }
        else
        if ((Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.W)) ||
            (Input.GetKey(KeyCode.RightArrow) && Input.GetKey(KeyCode.UpArrow)))
        {
            transform.Translate(panSpeed * 20 * Time.unscaledDeltaTime, panSpeed * 20 * Time.unscaledDeltaTime, 0);
            ClampCameraXAndY();
        }
        else
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            transform.Translate(-panSpeed * 20 * Time.unscaledDeltaTime, 0, 0);
            ClampCameraXAndY();
        }
        else
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            transform.Translate(panSpeed * 20 * Time.unscaledDeltaTime, 0, 0);
            ClampCameraXAndY();
        }
        else
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            transform.Translate(0, panSpeed * 20 * Time.unscaledDeltaTime, 0);
            ClampCameraXAndY();
        }
        else
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            transform.Translate(0, -panSpeed  * 20 * Time.unscaledDeltaTime, 0);
            ClampCameraXAndY();
        }
    }

    private void Select()
    {
        // A raycast with a zero direction tests only the point under the cursor, and only objects
        // on the Default layer.
        Vector2 pos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 1, 1 << LayerMask.NameToLayer("Default"));

        if (hit.transform != null)
        {
            // Reset before the check, because DetectClickOnGUIElement can set the flag but never
            // clears it.
            clickOnGUIElement = false;

            DetectClickOnGUIElement();

            // A race card takes priority over a sector. A card that sits under a UI element drops
            // into the sector branch instead.
            if (hit.transform.gameObject.GetComponent<MapRaceCard>() != null && clickOnGUIElement == false)
            {
                hit.transform.gameObject.GetComponent<MapRaceCard>().OnClickRaceCard();
            }
            else
            {
                if (selectedSector != null)
                {
                    // The previous sector is deselected only when the new hit is a different,
                    // selectable sector; this test does not look at clickOnGUIElement.
                    if (hit.transform.gameObject.GetComponent<MapSector>() != null &&
                    hit.transform.gameObject != selectedSector && hit.transform.gameObject.GetComponent<MapSector>().isSelectable == true)
                    {
                        selectedSector.GetComponent<MapSector>().MakeThisSectorDeselected();
                    }
                }

                if (hit.transform.gameObject.GetComponent<MapSector>() != null && clickOnGUIElement == false)
                {
                    if (hit.transform.gameObject.GetComponent<MapSector>().isSelectable == true)
                    {
                        hit.transform.gameObject.GetComponent<MapSector>().MakeThisSectorSelected();
                        // Remembered so that a later click on another sector can deselect it.
                        selectedSector = hit.transform.gameObject;
                        MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.Push);
                    }
                }
            }
        }
    }

    void PanScreenWithMouse()
    {
        // The first frame of a drag anchors lastPosition to the cursor, so delta starts at zero
        // and the camera does not jump.
        if (!drag)
        {
            drag = true;
            lastPosition = Input.mousePosition;
            MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.Pan);
        }
        Vector3 delta = Input.mousePosition - lastPosition;
        // Negated so the map follows the cursor. Moving the mouse 10 px right with panSpeed 0.5 at
        // 60 fps moves the camera about 0.083 units left.
        transform.Translate(-delta.x * panSpeed * Time.unscaledDeltaTime, -delta.y * panSpeed * Time.unscaledDeltaTime, 0);
        ClampCameraXAndY();

        lastPosition = Input.mousePosition;
    }

    public void ClampCameraXAndY()
    {
        // Half the view height is the orthographic size, and half the width scales it by the
        // screen aspect. Example: size 8 on 1920×1080 gives horzExtent ≈ 14.22, so with mapX 80
        // and mapY 50, x is held within ±25.78 and y within ±17.
        vertExtent = cam.orthographicSize;
        horzExtent = vertExtent * Screen.width / Screen.height;

        // Calculations assume map is position at the origin
        minX = horzExtent - mapX / 2.0f;
        maxX = mapX / 2.0f - horzExtent;
        minY = vertExtent - mapY / 2.0f;
        maxY = mapY / 2.0f - vertExtent;

        Vector3 v3 = transform.position;
        v3.x = Mathf.Clamp(v3.x, minX, maxX);
        v3.y = Mathf.Clamp(v3.y, minY, maxY);
        transform.position = v3;
    }

    void CalculateMaxZoomForResolution()
    {
        float maxCamSize;
        // Computes the largest size whose half-width fits inside half the map, less one unit, and
        // the same for height. The smaller of the two wins and is capped at 18. On 1920×1080,
        // 40/1.778 − 1 = 21.5 and 25 − 1 = 24, so the cap of 18 applies and a size of 8 is left
        // alone.
        float calculateCamSizeFromWidth = mapX/2;
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        calculateCamSizeFromWidth = calculateCamSizeFromWidth / aspectRatio - 1;
        float calculateCamSizeFromHeight = mapY / 2 - 1;
        if (calculateCamSizeFromWidth < calculateCamSizeFromHeight)
        {
            maxCamSize = calculateCamSizeFromWidth;
        }
        else
        {
            maxCamSize = calculateCamSizeFromHeight;
        }

        if (maxCamSize > 18)
        {
            maxCamSize = 18;
        }

        // This only ever shrinks the camera; a size already under the limit is kept.
        if (cam.orthographicSize > maxCamSize)
        {
            cam.orthographicSize = maxCamSize;
        } 
    }

    /// <summary>
    /// Shows the OnButton cursor when the point under the mouse hits a BoxCollider2D on the Default
    /// layer.
    /// </summary>
    void RaycastDetect()
    {
        Vector2 pos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 1, 1 << LayerMask.NameToLayer("Default"));

        if (hit.transform != null && hit.transform.GetComponent<BoxCollider2D>() != null)
        {
            MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.OnButton);
        }
    }

    private void DetectClickOnGUIElement()
    {
        // Asks the EventSystem for every UI raycast target under the mouse. The first result
        // tagged UnitButton or on layer 5 marks the click as a GUI click.
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, raycastResults);

        for (var i = 0; i < raycastResults.Count; i++)
        {
            if (raycastResults[i].gameObject.tag == "UnitButton" ||
                raycastResults[i].gameObject.layer == 5)
            {
                clickOnGUIElement = true;
                return;
            }
        }
    }

    IEnumerator StartPanCamera() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Starts at the top edge, using the maxY from the clamp in Start, with x reset to 0.
        Camera.main.transform.position = new Vector3(0, maxY, Camera.main.transform.position.z);
        StartCoroutine(FadeOutLoadDarkeningPanel());
        // Scrolls down 2 world units per second of unscaled time until y reaches 0 or a mouse drag
        // begins. Each wait lasts about one frame's unscaled duration. Key panning does not end
        // this loop.
        while (Camera.main.transform.position.y > 0 && drag == false) {
            Camera.main.transform.position = new Vector3(0, Camera.main.transform.position.y - Time.unscaledDeltaTime * 2, Camera.main.transform.position.z);
            ClampCameraXAndY();
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }
    IEnumerator FadeOutLoadDarkeningPanel() {
        yield return new WaitForEndOfFrame();
        Image loadDarkeningPanel = MapMenuUIController.instance.loadDarkeningPanel.GetComponent<Image>();
        // Alpha drops by 1 per second of unscaled time, so a fully opaque panel is gone after
        // about one second; the panel is then deactivated.
        while (loadDarkeningPanel.color.a > 0) {
            Color newColor = loadDarkeningPanel.color;
            newColor.a -= 1.0f * Time.unscaledDeltaTime;
            loadDarkeningPanel.color = newColor;
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        MapMenuUIController.instance.loadDarkeningPanel.SetActive(false);
    }
}
