/*
 * Touch camera and selection for the map screen, active only on mobile platforms. Start sets
 * orthographic size 6, caps the size to fit the map, clamps position and runs an intro that fades
 * the load panel and scrolls from the top bound down to y = 0. Each frame, a single moved touch
 * pans the camera within bounds derived from the camera size and mapX/mapY. A single beginning
 * touch raycasts for a race card or selectable map sector. Both are skipped when the touch is over
 * UI. The drag flag set by panning stops the intro scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapTouchInputController : MonoBehaviour
{
    public static MapTouchInputController instance;

    /// <summary>
    /// Clamping and zoom limits use this object's Camera, while Start and the intro scroll use
    /// Camera.main.
    /// </summary>
    private Camera cam;

    public float panSpeed;

    public float minX;
    public float maxX;

    public float minY;
    public float maxY;

    /// <summary>
    /// World-space map size. It sets the clamp bounds and the zoom cap.
    /// </summary>
    public float mapX = 80;
    public float mapY = 50;

    public float vertExtent;
    public float horzExtent;

    private bool clickOnGUIElement;

    private bool drag;

    private GameObject selectedSector;

    void Awake()
    {
        instance = this;

        cam = GetComponent<Camera>();

        // A disabled component gets no Start or Update, so on other platforms none of this
        // controller runs.
        if (!Application.isMobilePlatform)
            enabled = false;
    }

    void Start()
    {
        Camera.main.orthographicSize = 6f;

        CalculateMaxZoomForResolution();
        ClampCameraXAndY();

        StartCoroutine(StartPanCamera());
    }

    void Update()
    {
        // Only exactly one touch is handled. Moved pans and Began selects; two-finger input does
        // nothing.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                PanWithOneFinger();
            }
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Select();
            }
        }
    }

    void Select()
    {
        Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        // A zero-direction raycast tests only the touch point itself, on the Default layer.
        RaycastHit2D hit2D = Physics2D.Raycast(touchPos, Vector2.zero, 1f, (1 << LayerMask.NameToLayer("Default")));

        if (hit2D.transform != null)
        {
            clickOnGUIElement = false;
            DetectClickOnGUIElement();
            
            // Race cards take priority and end handling, so a sector under the same point is not
            // touched.
            if (hit2D.transform.gameObject.GetComponent<MapRaceCard>() != null && !clickOnGUIElement)
            {
                hit2D.transform.gameObject.GetComponent<MapRaceCard>().OnClickRaceCard();
                return;
            }

            // The previous sector is deselected only when a different selectable sector is hit.
            if (selectedSector != null && hit2D.transform.gameObject.GetComponent<MapSector>() != null &&
                hit2D.transform.gameObject != selectedSector && hit2D.transform.gameObject.GetComponent<MapSector>().isSelectable)
            {
                selectedSector.GetComponent<MapSector>().MakeThisSectorDeselected();              
            }       

            if (hit2D.transform.gameObject.GetComponent<MapSector>() != null && !clickOnGUIElement && hit2D.transform.gameObject.GetComponent<MapSector>().isSelectable)
            {
                hit2D.transform.gameObject.GetComponent<MapSector>().MakeThisSectorSelected();
                selectedSector = hit2D.transform.gameObject;
            }
        }
    }


    private void PanWithOneFinger()
    {
        clickOnGUIElement = false;
        DetectClickOnGUIElement();

        if (!clickOnGUIElement)
        {
            // Once set, drag stays true and the intro scroll in StartPanCamera stops.
            drag = true;

            Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
            // The camera moves against the finger delta, so the map appears to follow the finger;
            // panSpeed converts pixels to world units.
            transform.Translate(-touchDeltaPosition.x * panSpeed, -touchDeltaPosition.y * panSpeed, 0);

            ClampCameraXAndY();
        }
    }

    public void ClampCameraXAndY()
    {
        vertExtent = cam.orthographicSize;
        // With size 6 on 1920×1080, horzExtent is 10.67; a map of 80 by 50 gives x bounds ±29.33
        // and y bounds ±19.
        horzExtent = vertExtent * Screen.width / Screen.height;

        minX = horzExtent - mapX / 2.0f;
        maxX = mapX / 2.0f - horzExtent;
        minY = vertExtent - mapY / 2.0f;
        maxY = mapY / 2.0f - vertExtent;

        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, minX, maxX);
        pos.y = Mathf.Clamp(pos.y, minY, maxY);
        transform.position = pos;
    }

    private void CalculateMaxZoomForResolution()
    {
        // For 1920×1080 and an 80 by 50 map: 40 / 1.778 − 1 = 21.5 against 25 − 1 = 24. The
        // smaller, 21.5, is capped to 18, and size 6 stays unchanged.
        float maxSize;
        float vertExt = mapX / 2.0f;
        float mapRatio = (float)Screen.width / (float)Screen.height;

        vertExt = vertExt / mapRatio - 1f;
        float horErz = mapY / 2.0f - 1f;

        if (vertExt < horErz) 
            maxSize = vertExt;
        else 
            maxSize = horErz;

        if (maxSize > 18)
            maxSize = 18;

        if (cam.orthographicSize > maxSize)
            cam.orthographicSize = maxSize;
    }


    private void DetectClickOnGUIElement()
    {
        PointerEventData pointData = new PointerEventData(EventSystem.current);
        pointData.position = Input.GetTouch(0).position;

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointData, raycastResults);

        // Any one matching hit sets the flag. Callers must reset clickOnGUIElement to false before
        // calling, since this only ever sets it true.
        for (int i = 0; i < raycastResults.Count; i++)
        {
            // Layer 5 is Unity's built-in UI layer.
            if (raycastResults[i].gameObject.tag == "UnitButton" || raycastResults[i].gameObject.layer == 5)
            {
                clickOnGUIElement = true;
            }
        }
    }

    IEnumerator StartPanCamera()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Starts at the top bound computed by ClampCameraXAndY in Start.
        Camera.main.transform.position = new Vector3(0, maxY, Camera.main.transform.position.z);

        StartCoroutine(FadeOutLoadDarkeningPanel());

        // Scrolls down about 2 units per real second until y reaches 0 or the user drags, so a
        // maxY of 19 takes roughly 9.5 seconds.
        while (Camera.main.transform.position.y > 0 && !drag)
        {
            Camera.main.transform.position = new Vector3(0, Camera.main.transform.position.y - Time.unscaledDeltaTime * 2, Camera.main.transform.position.z);

            ClampCameraXAndY();

            // Waiting one unscaled frame time keeps the scroll running even when Time.timeScale is
            // 0.
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }

    private IEnumerator FadeOutLoadDarkeningPanel()
    {
        yield return new WaitForEndOfFrame();
        Image loadDarkeningPanel = MapMenuUIController.instance.loadDarkeningPanel.GetComponent<Image>();
        // Alpha drops by about 1 per real second, so a fully opaque panel fades in roughly a
        // second and is then deactivated.
        while (loadDarkeningPanel.color.a > 0)
        {
            Color newColor = loadDarkeningPanel.color;
            newColor.a -= Time.unscaledDeltaTime;
            loadDarkeningPanel.color = newColor;

            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        MapMenuUIController.instance.loadDarkeningPanel.SetActive(false);
    }
}
