/*
 * Turns desktop mouse and keyboard input into camera moves and unit commands, but only in the
 * scene named "Main". Each frame Update does three things in order. First it runs key zoom or the
 * smoothed scroll zoom. Next it handles click and box selection. Then it handles mouse-drag
 * panning or a move order, and finally edge scrolling and the bound keys in ExecuteKeyCodes. Every
 * camera move is followed by ClampCameraXAndY, which leaves bounding to InputController. The
 * shared selection is InputController.instance.selectedPlayerUnitsList, and each unit's
 * "UnitSelected" child is shown or hidden to match it. Key bindings are read from
 * InGameOptionsScript.instance, so that singleton and InputController must exist before Update
 * runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

public class PCInputController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so whichever instance wakes last is the one other scripts reach through
    /// this field.
    /// </summary>
    public static PCInputController instance = null;

    /// <summary>
    /// Used two ways: the mouse drag multiplies it by the pixel movement per frame, and the pan
    /// keys multiply it by 20.
    /// </summary>
    public float panSpeed;
    Camera cam;

    /// <summary>
    /// Screen position of the mouse on the previous drag frame; PanScreenWithMouse moves the camera
    /// by the difference from it.
    /// </summary>
    Vector3 lastPosition;
    float deltaPanX;
    float deltaPanY;
    /// <summary>
    /// True while the pan key is held. The first held frame resets lastPosition, so the camera does
    /// not jump by however far the mouse moved between drags.
    /// </summary>
    bool drag;

    /// <summary>
    /// Set by a click on empty space. Update clears it once realtimeSinceStartup passes
    /// timerForDoubleClick, which is the click time plus doubleClickRegisterDelay in real seconds,
    /// so pausing does not stretch it.
    /// </summary>
    bool oneClick;
    float timerForDoubleClick;

    public float mapSizeX;
    public float mapSizeY;

    /// <summary>
    /// Width in screen pixels of the band along each edge that triggers edge scrolling.
    /// </summary>
    public float edgeScrollBuffer = 15f;
    public float edgeScrollSpeed = 25f;

    float doubleClickRegisterDelay = 0.4f;
    public float zoomSpeed = 1f;
    /// <summary>
    /// Scratch flag. Every caller sets it to false and then calls DetectClickOnGUIElement, which
    /// can only set it to true. Reading it without that reset would reuse an older check.
    /// </summary>
    bool clickOnGUIElement;

    /// <summary>
    /// Orthographic size that the scroll zoom eases toward. Key zoom copies the live size into it,
    /// so easing does not pull the camera back afterwards.
    /// </summary>
    public float targetOrtho;
    public float mouseZoomSmoothSpeed = 2f;
    public float moveCameraWithZoomSpeed = 10f;
    float lastCameraOrtho;
    /// <summary>
    /// Offset from the camera to the cursor's world point, divided by the orthographic size,
    /// captured on a scroll-in. For example, size 10 with the cursor 5 units to the right gives
    /// (0.5, 0, 0).
    /// </summary>
    Vector3 mousePointVector;

    //Mouseselect
    private static Material lineMaterial;
    /// <summary>
    /// Static, so it is shared by every instance and outlives a destroyed one unless it is reset.
    /// It is true from a selectUnit press on open space until release.
    /// </summary>
    public static bool Selecting = false;
    /// <summary>
    /// World-space corners of the drag, used to pick units.
    /// </summary>
    Vector2 startPos;
    Vector2 endPos;
    /// <summary>
    /// Screen-space corners of the same drag, used only for drawing the band in OnGUI.
    /// </summary>
    Vector2 bandboxStartPos;
    Vector2 bandboxEndPos;
    /// <summary>
    /// World rectangle of the current drag with positive width and height; set to a zero rectangle
    /// on release.
    /// </summary>
    public static Rect SelectionBox;
    Collider2D[] results;

    /// <summary>
    /// Six lists, one per control-group key, created in Awake so that indices 0 to 5 are always
    /// valid. Each list holds unit objects copied from the selection when the group was defined.
    /// </summary>
    List<List<GameObject>> controlGroupLists;

    bool isMainScene;

    // Use this for initialization
    void Awake()
    {
        instance = this;

        // On handheld mobile devices the component disables itself, so Start, Update and OnGUI do
        // not run. Awake still goes on to build the lists and set the scene flag.
        if (Application.isMobilePlatform == true)
        {
            if (SystemInfo.deviceType == DeviceType.Handheld)
            {
                this.enabled = false;
            }
        }

        controlGroupLists = new List<List<GameObject>>();
        for (int i = 0; i < 6; i++)
        {
            List<GameObject> list = new List<GameObject>();
            controlGroupLists.Add(list);
        }

        // Start and Update return at once in any scene other than "Main".
        if (SceneManager.GetActiveScene().name == "Main")
        {
            isMainScene = true;
        }
        else
        {
            isMainScene = false;
        }
    }

    void Start()
    {
        if (isMainScene == false)
        {
            return;
        }

        // The camera is on this same GameObject, so moving transform in this class moves the
        // camera.
        cam = GetComponent<Camera>();
        lastPosition = Input.mousePosition;
        targetOrtho = 10f;

        //Start the camera at the player base
        Vector3 startBasePosition = new Vector3(InputController.instance.battlestation.transform.position.x, InputController.instance.battlestation.transform.position.y, cam.transform.position.z);
        // Centres on the battlestation's x and y but keeps the camera's own z, so its depth is
        // unchanged.
        cam.transform.position = startBasePosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (isMainScene == false)
        {
            return;
        }

        // While the options menu waits for a key to rebind, all input here is skipped, so the
        // pressed key is not also acted on.
        if (InGameOptionsScript.instance.waitingForKey == true)
        {
            return;
        }

        // Held zoom keys take priority over the wheel; the smoothed scroll zoom runs only when
        // neither is held. Unscaled delta time keeps zooming at the same pace while paused or sped
        // up.
        if (Input.GetKey(InGameOptionsScript.instance.keyZoomIn) && cam.orthographicSize >= InputController.instance.minZoom)
        {
            cam.orthographicSize -= zoomSpeed * 10f * Time.unscaledDeltaTime;
            // Syncing the target stops zoomWithScrollTowardsMousePointer from easing back to the
            // old size next frame.
            targetOrtho = cam.orthographicSize;
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.keyZoomOut) && cam.orthographicSize <= InputController.instance.maxZoom)
        {
            cam.orthographicSize += zoomSpeed * 10f * Time.unscaledDeltaTime;
            targetOrtho = cam.orthographicSize;
            ClampCameraXAndY();
        }
        else
        {
            zoomWithScrollTowardsMousePointer();
        }

        // Selection is handled before the pan and move checks, so a click acts on the selection
        // before an action-key move order in the same frame.
        MouseRectSelect();

        // Holding the pan key drags the map; otherwise the action key orders a move to the
        // cursor's world point with z set to 0. A frame with neither key clears drag, so the next
        // drag starts fresh.
        if (Input.GetKey(InGameOptionsScript.instance.panMap))
        {
            PanScreenWithMouse();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.action))
        {
            Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 mouseDownPos = new Vector3(mouseWorldPos.x, mouseWorldPos.y, 0);
            MoveUnits(mouseDownPos);
        }
        else
        {
            drag = false;
        }


        // Ends the double-click window once its real-time deadline has passed.
        if (oneClick == true && Time.realtimeSinceStartup > timerForDoubleClick)
        {
            oneClick = false;
        }

        EdgeScroll();
        ExecuteKeyCodes();
    }

    /// <summary>
    /// Holds two independent else-if chains plus an Escape block. In the first chain only the first
    /// matching key acts each frame. The diagonal pairs are tested before the single directions, so
    /// holding two pan keys moves diagonally.
    /// </summary>
    void ExecuteKeyCodes()
    {
        //if pause key toggle pause
        if (Input.GetKeyDown(InGameOptionsScript.instance.pause))
        {
            PauseScript.instance.TogglePause();
        }

        //game speed keys set the game speed
        else if (Input.GetKeyDown(InGameOptionsScript.instance.speed1X))
        {
            // The enum is set before SetGameSpeed is called, and the on-screen speed button is
            // then updated to show the same speed.
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.Normal;
            PauseScript.instance.SetGameSpeed();
            UIVisibilityManager.instance.gameSpeedButton.GetComponent<GameSpeedButton>().SetFor1X();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.speed2X))
        {
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.twoX;
            PauseScript.instance.SetGameSpeed();
            UIVisibilityManager.instance.gameSpeedButton.GetComponent<GameSpeedButton>().SetFor2X();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.speed4X))
        {
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.fourX;
            PauseScript.instance.SetGameSpeed();
            UIVisibilityManager.instance.gameSpeedButton.GetComponent<GameSpeedButton>().SetFor4X();
        }

        else if (Input.GetKeyDown(InGameOptionsScript.instance.openReinforcementMenu))
        {
            UIVisibilityManager.instance.OnClickReinforcementButton();
        }

        else if (Input.GetKeyDown(InGameOptionsScript.instance.openResearchMenu))
        {
            UIVisibilityManager.instance.OnClickResearchButton();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.openUpgradeMenu))
        {
            UIVisibilityManager.instance.OnClickUpgradeMenuButton();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.revealBuildButtons))
        {
            UIVisibilityManager.instance.OnClickEngineeringRevealButton();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.revealRepairButtons))
        {
            UIVisibilityManager.instance.OnClickRepairRevealButton();
        }

        //press the right code keys to move the camera with keyboard or wasd
        //diagonals should go before regular direction keys so diagonal override direction keys
        else if (Input.GetKey(InGameOptionsScript.instance.panMapLeft) && Input.GetKey(InGameOptionsScript.instance.panMapUp))
        {
            // Key panning moves panSpeed × 20 world units per real second along each axis that is
            // held, then clamps.
            transform.Translate(-panSpeed * 20 * Time.unscaledDeltaTime, panSpeed * 20 * Time.unscaledDeltaTime, 0f);
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.panMapLeft) && Input.GetKey(InGameOptionsScript.instance.panMapDown))
        {
            transform.Translate(-panSpeed * 20 * Time.unscaledDeltaTime, -panSpeed * 20 * Time.unscaledDeltaTime, 0f);
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.panMapRight) && Input.GetKey(InGameOptionsScript.instance.panMapDown))
        {
            transform.Translate(panSpeed * 20 * Time.unscaledDeltaTime, -panSpeed * 20 * Time.unscaledDeltaTime, 0f);
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.panMapRight) && Input.GetKey(InGameOptionsScript.instance.panMapUp))
        {
            transform.Translate(panSpeed * 20 * Time.unscaledDeltaTime, panSpeed * 20 * Time.unscaledDeltaTime, 0f);
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.panMapLeft))
        {
            transform.Translate(-panSpeed * 20 * Time.unscaledDeltaTime, 0f, 0f);
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.panMapRight))
        {
            transform.Translate(panSpeed * 20 * Time.unscaledDeltaTime, 0f, 0f);
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.panMapUp))
        {
            transform.Translate(0f, panSpeed * 20 * Time.unscaledDeltaTime, 0f);
            ClampCameraXAndY();
        }
        else if (Input.GetKey(InGameOptionsScript.instance.panMapDown))
        {
            transform.Translate(0f, -panSpeed * 20 * Time.unscaledDeltaTime, 0f);
            ClampCameraXAndY();
        }

        // Second chain: stop, select-all, control groups and the music toggle can fire in the same
        // frame as a key from the first chain.
        if (Input.GetKeyDown(InGameOptionsScript.instance.stopSelectedUnits))
        {
            StopSelectedUnits();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.selectAllShipsInScreen))
        {
            SelectAllShipsInScreen();
        }

        else if (Input.GetKey(InGameOptionsScript.instance.redefineControlGroup) && Input.GetKeyDown(InGameOptionsScript.instance.controlGroup1))
        {
            CreateControlGroup(0);
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.controlGroup1))
        {
            SelectControlGroup(0);
        }

        else if (Input.GetKey(InGameOptionsScript.instance.redefineControlGroup) && Input.GetKeyDown(InGameOptionsScript.instance.controlGroup2))
        {
            CreateControlGroup(1);
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.controlGroup2))
        {
            SelectControlGroup(1);
        }

        else if (Input.GetKey(InGameOptionsScript.instance.redefineControlGroup) && Input.GetKeyDown(InGameOptionsScript.instance.controlGroup3))
        {
            CreateControlGroup(2);
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.controlGroup3))
        {
            SelectControlGroup(2);
        }

        else if (Input.GetKey(InGameOptionsScript.instance.redefineControlGroup) && Input.GetKeyDown(InGameOptionsScript.instance.controlGroup4))
        {
            CreateControlGroup(3);
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.controlGroup4))
        {
            SelectControlGroup(3);
        }

        else if (Input.GetKey(InGameOptionsScript.instance.redefineControlGroup) && Input.GetKeyDown(InGameOptionsScript.instance.controlGroup5))
        {
            CreateControlGroup(4);
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.controlGroup5))
        {
            SelectControlGroup(4);
        }

        else if (Input.GetKey(InGameOptionsScript.instance.redefineControlGroup) && Input.GetKeyDown(InGameOptionsScript.instance.controlGroup6))
        {
            CreateControlGroup(5);
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.controlGroup6))
        {
            SelectControlGroup(5);
        }
        else if (Input.GetKeyDown(KeyCode.P))
        {
            // Toggles between the battle and idle tracks and keeps MusicManager.isBattle in step
            // with the track chosen.
            if (MusicManager.instance.isBattle == false)
            {
                MusicManager.instance.SwitchToBattleTrack();
                MusicManager.instance.isBattle = true;
            }
            else
            {
                MusicManager.instance.SwitchToIdleTrack();
                MusicManager.instance.isBattle = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape takes the first of these that applies. It closes an open build menu unless
            // the tutorial is showing. Otherwise it opens the options menu if that is closed, or
            // else closes the key-binding panel, the screen settings, a confirmation window, or
            // the options menu itself.
            if (UIVisibilityManager.instance.CheckForMenuOpen() == true && UIVisibilityManager.instance.tutorialMenu.activeSelf == false)
            {
                UIVisibilityManager.instance.OnClickExitBuildMenuButton();
            }
            else if (Input.GetKeyDown(KeyCode.Escape) && InGameOptionsScript.instance.optionsMenuHolder.activeSelf == false)
            {
                InGameOptionsScript.instance.optionsMenuHolder.SetActive(true);

                // Opening options forces a pause; the matching unpause happens when the options
                // menu is closed below.
                if (PauseScript.instance != null)
                {
                    PauseScript.instance.GuaranteedPause();
                }

                InGameOptionsScript.instance.SetDarkeningPanel();
            }
            else if (Input.GetKeyDown(KeyCode.Escape) && InGameOptionsScript.instance.pcBindsHolder.activeSelf == true)
            {
                InGameOptionsScript.instance.pcBindsHolder.SetActive(false);
                InGameOptionsScript.instance.SaveAllSettings();
                
            }
            else if (Input.GetKeyDown(KeyCode.Escape) && InGameOptionsScript.instance.screenSettingsMenu.activeSelf == true)
            {
                InGameOptionsScript.instance.screenSettingsMenu.SetActive(false);
            }
            else if (Input.GetKeyDown(KeyCode.Escape) && InGameOptionsScript.instance.optionsMenuHolder.activeSelf == true)
            {
                // An open confirmation window closes on its own and returns, so the options menu
                // stays open until the next Escape.
                if (InGameOptionsScript.instance.quitConfirmationWindow.activeSelf == true)
                {
                    InGameOptionsScript.instance.quitConfirmationWindow.SetActive(false);
                    return;
                }
                else if (InGameOptionsScript.instance.saveConfirmationWindow.activeSelf == true)
                {
                    InGameOptionsScript.instance.saveConfirmationWindow.SetActive(false);
                    return;
                }

                // Closing the options menu saves all settings and calls
                // UnPauseAndReturnToPrevious, undoing the GuaranteedPause made on opening.
                InGameOptionsScript.instance.optionsMenuHolder.SetActive(false);
                InGameOptionsScript.instance.SaveAllSettings();
                InGameOptionsScript.instance.SetDarkeningPanel();

                if (PauseScript.instance != null)
                {
                    PauseScript.instance.UnPauseAndReturnToPrevious();
                }
            }
        }
    }

    /// <summary>
    /// Coroutine. It waits eight seconds of scaled game time, then silently explodes every ship
    /// tagged "Boarder" in the given faction's GameUnitsScanner list. Factions other than Celestial
    /// and Guardian are ignored. Each ship's ShipUnit is found on its "ShipSprite" child.
    /// </summary>
    IEnumerator DestroyBoarders(GameController.Faction factionToDestroyFrom)
    {
        yield return new WaitForSeconds(8f);

        if (factionToDestroyFrom == GameController.Faction.Celestial)
        {
            for (int i = 0; i < GameUnitsScanner.instance.allCelestialShipsList.Count; i++)
            {
                if (GameUnitsScanner.instance.allCelestialShipsList[i].tag == "Boarder")
                {
                    GameUnitsScanner.instance.allCelestialShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShipSilently();
                }
            }
        }
        else if (factionToDestroyFrom == GameController.Faction.Guardian)
        {
            for (int i = 0; i < GameUnitsScanner.instance.allGuardianShipsList.Count; i++)
            {
                if (GameUnitsScanner.instance.allGuardianShipsList[i].tag == "Boarder")
                {
                    GameUnitsScanner.instance.allGuardianShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShipSilently();
                }
            }
        }
    }

    void PanScreenWithMouse()
    {
        // The first drag frame sets the Pan cursor and takes the current mouse position as the
        // base.
        if (!drag)
        {
            drag = true;
            lastPosition = Input.mousePosition;
            MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.Pan);
        }

        // The camera moves opposite to the mouse, so the map follows the cursor. For example, a
        // 30-pixel move to the right with panSpeed 0.5 at 60 fps shifts the camera 0.25 units
        // left.
        Vector3 posDelta = (Input.mousePosition - lastPosition);
        transform.Translate(-posDelta.x * panSpeed * Time.unscaledDeltaTime, -posDelta.y * panSpeed * Time.unscaledDeltaTime, 0);
        ClampCameraXAndY();
        lastPosition = Input.mousePosition;
    }

    void zoomWithScrollTowardsMousePointer()
    {
        // A scroll-in, unless the pointer is over UI, records the cursor's offset from the camera
        // scaled by 1 / orthographicSize. This is the drift direction used while the size shrinks.
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            clickOnGUIElement = false;
            DetectClickOnGUIElement();

            if (clickOnGUIElement == true)
            {
                return;
            }

            Vector3 mousePointInWorldPoint = cam.ScreenToWorldPoint(Input.mousePosition);
            float distanceMult = (1f / cam.orthographicSize) * 1f;
            mousePointVector = (mousePointInWorldPoint - transform.position) * distanceMult;
        }

        // The wheel changes the target, not the size. One wheel unit with zoomSpeed 1 moves the
        // target by 10, clamped to InputController's min and max zoom. A positive scroll lowers
        // the size, which zooms in.
        float scroll = Input.GetAxis("Mouse ScrollWheel");

        if (scroll != 0)
        {
            clickOnGUIElement = false;
            DetectClickOnGUIElement();

            if (clickOnGUIElement == true)
            {
                return;
            }

            targetOrtho -= scroll * zoomSpeed * 10f;
            targetOrtho = Mathf.Clamp(targetOrtho, InputController.instance.minZoom, InputController.instance.maxZoom);
        }

        lastCameraOrtho = cam.orthographicSize;
        // Runs every frame, wheel or not, easing at mouseZoomSmoothSpeed × zoomSpeed units per
        // real second. With the defaults 2 and 1, going from 10 to 6 takes 2 seconds.
        cam.orthographicSize = Mathf.MoveTowards(cam.orthographicSize, targetOrtho, mouseZoomSmoothSpeed * zoomSpeed * Time.unscaledDeltaTime);

        // The camera moves only on frames where the size shrank, by mousePointVector ×
        // moveCameraWithZoomSpeed × delta time. Zooming out leaves the position unchanged.
        if (cam.orthographicSize != lastCameraOrtho && lastCameraOrtho > cam.orthographicSize)
        {
            transform.position += (mousePointVector * Time.unscaledDeltaTime * moveCameraWithZoomSpeed);
        }

        ClampCameraXAndY();
    }

    /// <summary>
    /// Runs only when edge scrolling is on in the options. The x and y tests are separate, so a
    /// corner scrolls diagonally. A cursor outside the window fails every range test and does not
    /// scroll. With the defaults the speed is 25 × 20 = 500 units per real second.
    /// </summary>
    void EdgeScroll()
    {
        if (!InGameOptionsScript.instance.edgeScroll)
        {
            return;
        }

        float xPos = Input.mousePosition.x;
        float yPos = Input.mousePosition.y;
        Vector3 cameraPosition = cam.transform.position;

        if (xPos >= 0 && xPos < edgeScrollBuffer)
        {
            cameraPosition.x -= edgeScrollSpeed * 20 * Time.unscaledDeltaTime;
            cam.transform.position = cameraPosition;
            ClampCameraXAndY();
        }
        else if (xPos <= Screen.width && xPos >= Screen.width - edgeScrollBuffer)
        {
            cameraPosition.x += edgeScrollSpeed * 20 * Time.unscaledDeltaTime;
            cam.transform.position = cameraPosition;
            ClampCameraXAndY();
        }

        if (yPos >= 0 && yPos < edgeScrollBuffer)
        {
            cameraPosition.y -= edgeScrollSpeed * 20 * Time.unscaledDeltaTime;
            cam.transform.position = cameraPosition;
            ClampCameraXAndY();
        }
        else if (yPos <= Screen.height && yPos >= Screen.height - edgeScrollBuffer)
        {
            cameraPosition.y += edgeScrollSpeed * 20 * Time.unscaledDeltaTime;
            cam.transform.position = cameraPosition;
            ClampCameraXAndY();
        }
    }

    /// <summary>
    /// On a selectUnit press, an open ability-target or spawn-position chooser takes the click
    /// first. Otherwise a click that is not on UI selects under the cursor and starts a box drag.
    /// </summary>
    void MouseRectSelect()
    {
        if (Input.GetKeyDown(InGameOptionsScript.instance.selectUnit) && UIVisibilityManager.instance.chooseAbilityTargetPosition.activeSelf)
        {
            SetAbilityTargetPosition();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.selectUnit) && UIVisibilityManager.instance.chooseUnitSpawnPosition.activeSelf)
        {
            SetSpawnPosition();
        }
        else if (Input.GetKeyDown(InGameOptionsScript.instance.selectUnit))
        {
            clickOnGUIElement = false;
            DetectClickOnGUIElement();

            if (clickOnGUIElement == false)
            {
                SelectUnit();
                Selecting = true;
                startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                bandboxStartPos = Input.mousePosition;
            }
        }

        // Release ends the drag and zeroes the box whether or not a drag had started.
        if (Input.GetKeyUp(InGameOptionsScript.instance.selectUnit))
        {
            Selecting = false;
            SelectionBox = new Rect(new Vector2(0, 0), new Vector2(0, 0));
        }

        if (Selecting == true)
        {
            endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            bandboxEndPos = Input.mousePosition;

            // The signs of sx and sy tell which way the drag went. Each case puts the rectangle's
            // origin at the lower-left corner with a positive size. For example, start (2,5) and
            // end (6,1) give sx −4 and sy 4, so the origin is (2,1) and the size is (4,4). If
            // either difference is exactly zero, no case matches and the previous box stays.
            var sx = startPos.x - endPos.x;
            var sy = startPos.y - endPos.y;

            if (sx < 0 && sy < 0)
            {
                SelectionBox = new Rect(startPos, new Vector2(-sx, -sy));
            }

            if (sx < 0 && sy > 0)
            {
                SelectionBox = new Rect(new Vector2(startPos.x, endPos.y), new Vector2(-sx, sy));
            }

            if (sx > 0 && sy < 0)
            {
                SelectionBox = new Rect(new Vector2(endPos.x, startPos.y), new Vector2(sx, -sy));
            }

            if (sx > 0 && sy > 0)
            {
                SelectionBox = new Rect(new Vector2(endPos.x, endPos.y), new Vector2(sx, sy));
            }

            // Recomputed every frame of the drag, so units join or leave as the box grows or
            // shrinks.
            AddUnitsAccordingToSelection();
        }
    }

    /// <summary>
    /// Bounding is done by InputController; every camera move in this class calls this straight
    /// after moving.
    /// </summary>
    void ClampCameraXAndY()
    {
        InputController.instance.CalculateCameraBoundSettings();
    }

    /// <summary>
    /// Moves the camera amount / orthographicSize of the way toward zoomTowards. For example, size
    /// 10 and amount 2 move it 20% of the distance.
    /// </summary>
    void ZoomOrthoCamera(Vector3 zoomTowards, float amount)
    {
        float mult = (1 / cam.orthographicSize) * amount;

        transform.position += (zoomTowards - transform.position) * mult;
    }


    /// <summary>
    /// Ignores clicks on UI. Otherwise it moves the chooser UI element to the cursor's screen
    /// position and stores the matching world point, with z set to 0, in AlliedUnitSpawn.
    /// </summary>
    void SetSpawnPosition()
    {
        clickOnGUIElement = false;
        DetectClickOnGUIElement();

        if (clickOnGUIElement == false)
        {
            UIVisibilityManager.instance.chooseUnitSpawnPosition.transform.position = Input.mousePosition;
            Vector2 mousePosition2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            AlliedUnitSpawn.instance.spawnPosition = new Vector3(mousePosition2D.x, mousePosition2D.y, 0);
        }
    }

    /// <summary>
    /// Same pattern as SetSpawnPosition, but the world point goes to AbilityTurret as its target.
    /// </summary>
    void SetAbilityTargetPosition()
    {
        clickOnGUIElement = false;
        DetectClickOnGUIElement();

        if (clickOnGUIElement == false)
        {
            UIVisibilityManager.instance.chooseAbilityTargetPosition.transform.position = Input.mousePosition;
            Vector2 mousePosition2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            AbilityTurret.instance.targetPosition = new Vector3(mousePosition2D.x, mousePosition2D.y, 0);
        }
    }

    /// <summary>
    /// Applies a click to whatever is under the cursor. A player ship changes the selection, a
    /// revealed enemy ship becomes the focused enemy, and a revealed capture point opens or closes
    /// its panel. Empty space clears selections.
    /// </summary>
    void SelectUnit()
    {
        Vector2 mousePosition2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 mousePosition3D = new Vector3(mousePosition2D.x, mousePosition2D.y, 0);

        // 1 << NameToLayer builds a mask with only the Default layer's bit set.
        Collider2D[] hits = Physics2D.OverlapPointAll(mousePosition2D, 1 << LayerMask.NameToLayer("Default"));

        GameObject target = null;
        GameObject capturePointTarget = null;
        GameObject shipTarget = null;

        // A ship beats any capture point. The loop stops at the first ShipUnit collider whose
        // parent exists, is not tagged Fighter and has no FighterScript. Capture points only
        // remember the last one seen. The parent of a ShipUnit collider is the object stored in
        // the selection list.
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.GetComponent<ShipUnit>() != null)
            {
                if (hits[i].transform.parent == null)
                {
                    continue;
                }

                if (hits[i].transform.parent.tag != "Fighter" && hits[i].transform.GetComponent<FighterScript>() == null)
                {
                    shipTarget = hits[i].gameObject;
                    break;
                }
            }
            else if (hits[i].transform.GetComponent<CapturePointScript>() != null)
            {
                capturePointTarget = hits[i].gameObject;
            }
        }

        if (shipTarget != null)
        {
            target = shipTarget;
        }
        else if (capturePointTarget != null)
        {
            target = capturePointTarget;
        }

        if (target != null)
        {
            clickOnGUIElement = false;
            DetectClickOnGUIElement();

            if (target.transform.GetComponent<ShipUnit>() != null)
            {
                if (target.transform.GetComponent<ShipUnit>().faction == GameController.Faction.Player && clickOnGUIElement == false)
                {
                    // While removeUnitSelection is held, the clicked unit is dropped. Otherwise a
                    // plain click clears the old selection first, and with addUnitSelection held
                    // the click toggles the unit.
                    if (Input.GetKey(InGameOptionsScript.instance.removeUnitSelection))
                    {
                        InputController.instance.selectedPlayerUnitsList.Remove(target.transform.parent.gameObject);
                        target.transform.parent.Find("UnitSelected").gameObject.SetActive(false);
                    }
                    else
                    {
                        if (Input.GetKey(InGameOptionsScript.instance.addUnitSelection) == false)
                        {
                            for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
                            {
                                InputController.instance.selectedPlayerUnitsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
                            }

                            InputController.instance.selectedPlayerUnitsList.Clear();
                        }

                        // Units that are building or teleporting cannot be selected. With a plain
                        // click the old selection has already been cleared by this point, so
                        // nothing ends up selected.
                        if (target.transform.parent.Find("ShipSprite").GetComponent<ShipUnit>().underConstructionOrTeleporting == true)
                        {
                            return;
                        }

                        // Because of the clear above, a plain click always lands in the add
                        // branch; only add-held clicks can reach the toggle-off branch.
                        if (InputController.instance.selectedPlayerUnitsList.Contains(target.transform.parent.gameObject) == false)
                        {
                            InputController.instance.selectedPlayerUnitsList.Add(target.transform.parent.gameObject);
                            target.transform.parent.Find("UnitSelected").gameObject.SetActive(true);

                            //Deselect enemy target if player select a player unit
                            if (InputController.instance.selectedEnemyUnit != null)
                            {
                                FocusController.instance.CheckUnitFocusedTargetWithTurret();
                            }
                        }
                        else
                        {
                            InputController.instance.selectedPlayerUnitsList.Remove(target.transform.parent.gameObject);
                            target.transform.parent.Find("UnitSelected").gameObject.SetActive(false);
                        }
                    }
                }
                else if (target.transform.GetComponent<ShipUnit>().faction != GameController.Faction.Player && clickOnGUIElement == false)
                {
                    // Enemy units with a Revealer are ignored until the player has revealed them;
                    // units without a Revealer can always be focused.
                    if (target.transform.parent.GetComponent<Revealer>() != null)
                    {
                        if (target.transform.parent.GetComponent<Revealer>().isRevealedByPlayer == false)
                        {
                            return;
                        }
                    }

                    SelectEnemyUnit(target.transform.parent.gameObject);
                }
            }
            else if (target.transform.gameObject.GetComponent<CapturePointScript>() != null && clickOnGUIElement == false)
            {
                if (target.transform.gameObject.GetComponent<Revealer>().isRevealedByPlayer == false)
                {
                    return;
                }

                // Clicking the capture point already shown closes its panel. A different capture
                // point replaces it, with the build canvas hidden until SetBuildCanvas runs for a
                // point the player owns.
                if (InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePoint == target.transform.gameObject)
                {
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointArea.SetActive(false);
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointBuildCanvas.SetActive(false);
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePoint = null;
                }
                else
                {
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePoint = target.transform.gameObject;
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().SetCapturePointInformation(target.transform.gameObject.GetComponent<CapturePointScript>());
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointArea.SetActive(true);
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointBuildCanvas.SetActive(false);

                    if (InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePoint.GetComponent<CapturePointScript>().ownedByFaction == GameController.Faction.Player)
                    {
                        InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().SetBuildCanvas();
                    }

                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().PreWarmCapturePointAreaUI();
                    InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().SetIconsForBuildSlots();
                }
            }
        }
        else
        {
            //Deselect Capture point
            InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointArea.SetActive(false);
            InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePointBuildCanvas.SetActive(false);
            InputController.instance.capturePointCanvas.GetComponent<CapturePointCanvasScript>().capturePoint = null;

            // The capture panel above closes on any empty click, but the enemy focus is cleared
            // only when the click is not on UI.
            clickOnGUIElement = false;
            DetectClickOnGUIElement();

            if (InputController.instance.selectedEnemyUnit != null && clickOnGUIElement == false)
            {
                InputController.instance.hangarFocusMenu.SetActive(false);

                FocusController.instance.DisableFocusMenu();
                InputController.instance.selectedEnemyUnit = null;
            }

            // The first empty click opens the double-click window; a second click inside the
            // window finds oneClick already true and does not restart the timer.
            if (!oneClick && clickOnGUIElement == false)
            {
                oneClick = true;
                timerForDoubleClick = Time.realtimeSinceStartup + doubleClickRegisterDelay;
            }

            // Holding add or remove keeps the current player selection on an empty click.
            if (Input.GetKey(InGameOptionsScript.instance.addUnitSelection) || Input.GetKey(InGameOptionsScript.instance.removeUnitSelection))
            {
                return;
            }

            for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
            {
                InputController.instance.selectedPlayerUnitsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
            }

            InputController.instance.selectedPlayerUnitsList.Clear();
        }
    }

    /// <summary>
    /// Three cases, each needing the caller's last UI check to be false. Another enemy already
    /// focused means the focus switches and the focus menu and unit buttons are reopened. The same
    /// enemy means focus is toggled off. No enemy focused means it is simply set.
    /// </summary>
    void SelectEnemyUnit(GameObject unitToSelect)
    {
        if (InputController.instance.selectedEnemyUnit != null && unitToSelect != InputController.instance.selectedEnemyUnit && clickOnGUIElement == false)
        {
            InputController.instance.hangarFocusMenu.SetActive(false);

            FocusController.instance.DisableFocusMenu();
            InputController.instance.selectedEnemyUnit = unitToSelect;
            FocusController.instance.CheckUnitFocusedTargetWithTurret();
            FocusController.instance.EnableFocusMenu();
            FocusController.instance.gameObject.SetActive(true);
            FocusController.instance.unitButtonCanvas.SetActive(true);
        }
        else if (InputController.instance.selectedEnemyUnit != null && unitToSelect == InputController.instance.selectedEnemyUnit && clickOnGUIElement == false)
        {
            InputController.instance.hangarFocusMenu.SetActive(false);

            FocusController.instance.DisableFocusMenu();
            InputController.instance.selectedEnemyUnit = null;
        }
        else if (clickOnGUIElement == false)
        {
            InputController.instance.selectedEnemyUnit = unitToSelect;
            FocusController.instance.EnableFocusMenu();
        }
    }

    /// <summary>
    /// Brings the player ship selection into line with the drag box. A box whose squared size is
    /// under 0.6 counts as a click and changes nothing; for example, 0.5 by 0.5 gives 0.5.
    /// </summary>
    void AddUnitsAccordingToSelection()
    {
        if (Selecting == true)
        {
            if (SelectionBox.size.sqrMagnitude < 0.6f)
            {
                return;
            }

            if (MouseCursorHelper.instance.mouseCursor != MouseCursorHelper.MouseCursor.BoxSelect)
            {
                MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.BoxSelect);
            }

            // Ships that are building or teleporting are skipped. Ships inside the box are added,
            // or removed while removeUnitSelection is held. Ships outside are dropped unless add
            // or remove is held, so a plain drag leaves exactly the boxed ships selected.
            for (int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
            {
                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().underConstructionOrTeleporting == true)
                {
                    continue;
                }

                // Rect.Contains looks only at the x and y of the unit root's position.
                if (SelectionBox.Contains(GameUnitsScanner.instance.playerShipsList[i].transform.position))
                {
                    if (Input.GetKey(InGameOptionsScript.instance.removeUnitSelection))
                    {
                        InputController.instance.selectedPlayerUnitsList.Remove(GameUnitsScanner.instance.playerShipsList[i]);
                        GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
                        continue;
                    }

                    if (InputController.instance.selectedPlayerUnitsList.Contains(GameUnitsScanner.instance.playerShipsList[i]) == false)
                    {
                        InputController.instance.selectedPlayerUnitsList.Add(GameUnitsScanner.instance.playerShipsList[i]);
                        GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitSelected").gameObject.SetActive(true);
                    }
                }

                if (SelectionBox.Contains(GameUnitsScanner.instance.playerShipsList[i].transform.position) == false)
                {
                    if (Input.GetKey(InGameOptionsScript.instance.addUnitSelection))
                    {
                        continue;
                    }

                    if (Input.GetKey(InGameOptionsScript.instance.removeUnitSelection))
                    {
                        continue;
                    }

                    if (InputController.instance.selectedPlayerUnitsList.Contains(GameUnitsScanner.instance.playerShipsList[i]))
                    {
                        InputController.instance.selectedPlayerUnitsList.Remove(GameUnitsScanner.instance.playerShipsList[i]);
                        GameUnitsScanner.instance.playerShipsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops the unit from the current selection, hiding its marker, and also from every control
    /// group that holds it.
    /// </summary>
    public void RemoveUnitFromSelected(GameObject go)
    {
        if (InputController.instance.selectedPlayerUnitsList.Contains(go))
        {
            InputController.instance.selectedPlayerUnitsList.Remove(go);
            go.transform.Find("UnitSelected").gameObject.SetActive(false);
        }

        for (int i = 0; i < controlGroupLists.Count; i++)
        {
            if (controlGroupLists[i].Contains(go))
            {
                controlGroupLists[i].Remove(go);
            }
        }
    }

    //If button pointer down is pressed try to prevent the ability below to start by
    //detecting if a button was pressed
    void DetectClickOnGUIElement()
    {
        // Raycasts the EventSystem at the cursor and sets the flag if any hit is tagged UnitButton
        // or sits on layer 5. It never sets the flag back to false.
        PointerEventData pointerData = new PointerEventData(EventSystem.current);

        pointerData.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(pointerData, results);

        for (int i = 0; i < results.Count; i++)
        {
            if (results[i].gameObject.tag == "UnitButton" || results[i].gameObject.layer == 5)
            {
                clickOnGUIElement = true;
            }
        }
    }

    /// <summary>
    /// Orders each selected non-station unit to its formation slot around targetPosition.
    /// InputController works out each slot from the unit's index in the selection.
    /// </summary>
    void MoveUnits(Vector3 targetPosition)
    {
        TeleportHub selectedTeleporter = null;

        clickOnGUIElement = false;
        DetectClickOnGUIElement();

        if (InputController.instance.selectedPlayerUnitsList.Count > 0 && clickOnGUIElement == false)
        {
            // Giving an order turns off the select-all toggle and restores its button colours.
            if (UIVisibilityManager.instance.selectAllUnitsButtonIsToggled == true)
            {
                UIVisibilityManager.instance.selectAllUnitsButtonIsToggled = false;
                UIVisibilityManager.instance.SetSelectAllUnitsButtonColorTheme(true);
            }

            for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
            {
                // Stations get no move order, but they still lose their marker under
                // auto-deselect.
                if (InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().unitType != ShipAI.UnitType.Station)
                {
                    InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.MoveToVectorTarget;
                    InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().targetShip = null;

                    Vector3 calculatedTargetPosition = InputController.instance.CalculateFormationMovePoints(targetPosition, i, InputController.instance.selectedPlayerUnitsList);

                    InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().vectorTarget = calculatedTargetPosition;
                    InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().changeTarget = true;

                    // The hub check uses the clicked point, so it gives the same result for every
                    // unit. When it finds a hub, each unit warps, and ExecuteTeleport runs once
                    // after the loop.
                    selectedTeleporter = InputController.instance.CalculateWithinTeleportHub(targetPosition);

                    if (selectedTeleporter != null)
                    {
                        InputController.instance.selectedPlayerUnitsList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().ScaleDownAndWarpToPosition(calculatedTargetPosition);
                    }
                    if (InputController.instance.selectedPlayerUnitsList[i].transform.Find("MoveIcon") != null)
                    {
                        InputController.instance.selectedPlayerUnitsList[i].transform.Find("MoveIcon").gameObject.SetActive(true);
                        InputController.instance.selectedPlayerUnitsList[i].transform.Find("MoveIcon").GetComponent<MoveIconScript>().ChangeMoveIconPosition(calculatedTargetPosition);
                    }

                    MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.MoveUnit);
                }

                //Deselects the units after giving a order to move
                if (InGameOptionsScript.instance.autoDeselectOnMoveCommand == true)
                {
                    InputController.instance.selectedPlayerUnitsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
                }
            }

            if (selectedTeleporter != null)
            {
                selectedTeleporter.ExecuteTeleport();
            }
        }

        // With auto-deselect on, the whole selection is cleared even if no order was given because
        // the click was on UI or nothing was selected. Otherwise only the move indicator is
        // hidden.
        if (InGameOptionsScript.instance.autoDeselectOnMoveCommand == true)
        {
            UIVisibilityManager.instance.selectAllUnitsButtonIsToggled = false;
            UIVisibilityManager.instance.SetSelectAllUnitsButtonColorTheme(true);

            for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
            {
                InputController.instance.selectedPlayerUnitsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
            }

            InputController.instance.selectedPlayerUnitsList.Clear();
        }
        else
        {
            InputController.instance.moveIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// Sets every selected unit, stations included, to Stopped and sets changeTarget, as MoveUnits
    /// does after changing a unit's behaviour.
    /// </summary>
    void StopSelectedUnits()
    {
        for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
        {
            InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.Stopped;
            InputController.instance.selectedPlayerUnitsList[i].GetComponent<ShipAI>().changeTarget = true;
        }
    }

    void SelectAllShipsInScreen()
    {
        UIVisibilityManager.instance.OnClickSelectAllUnitsButton();
    }

    /// <summary>
    /// Replaces the group with a snapshot of the current selection; later selection changes do not
    /// alter it.
    /// </summary>
    void CreateControlGroup(int index)
    {
        controlGroupLists[index].Clear();

        for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
        {
            controlGroupLists[index].Add(InputController.instance.selectedPlayerUnitsList[i]);
        }
    }

    /// <summary>
    /// Replaces the selection with the group's members and shows their markers; an empty group
    /// leaves nothing selected.
    /// </summary>
    void SelectControlGroup(int index)
    {
        for (int i = 0; i < InputController.instance.selectedPlayerUnitsList.Count; i++)
        {
            InputController.instance.selectedPlayerUnitsList[i].transform.Find("UnitSelected").gameObject.SetActive(false);
        }

        InputController.instance.selectedPlayerUnitsList.Clear();

        for (int i = 0; i < controlGroupLists[index].Count; i++)
        {
            InputController.instance.selectedPlayerUnitsList.Add(controlGroupLists[index][i]);
            controlGroupLists[index][i].transform.Find("UnitSelected").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Draws the band in screen coordinates from bandboxStartPos to the current mouse position,
    /// with a translucent fill and a 2-pixel border.
    /// </summary>
    public void OnGUI()
    {
        if (Selecting == true)
        {
            var rect = UnityExtensions.GetScreenRect(bandboxStartPos, Input.mousePosition);
            UnityExtensions.DrawScreenRect(rect, new Color(0.0f, 0.40f, 0.6f, 0.25f));
            UnityExtensions.DrawScreenRectBorder(rect, 2, new Color(0.0f, 0.3f, 0.6f));
        }
    }

    void OnDestroy()
    {
        // Clears the static drag flag so no other instance starts out believing a drag is active.
        Selecting = false;
    }
}
