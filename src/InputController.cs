/*
 * Singleton on the camera object. It turns a move target into per-unit formation destinations,
 * finds a charged, enabled teleport hub covering a point, and keeps the orthographic camera inside
 * a mapX by mapY rectangle centred on the origin. Awake caches the camera and clamps its position.
 * It then derives a UI scale from the inspector maxZoom, and only after that replaces maxZoom with
 * a value fitted to the screen aspect. CalculateFormationMovePoints passes the heading between
 * calls through formationAngle, so index 0 of a move order must be computed before the other
 * indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputController : MonoBehaviour {

    public static InputController instance;
    
    public List<GameObject> selectedPlayerUnitsList = new List<GameObject>();
    public float unitUIZoomValue;

    public GameObject selectedEnemyUnit;
    public GameObject focusMenu;
    public GameObject hangarFocusMenu;
    public GameObject capturePointCanvas;
    public GameObject moveIndicator;

    /// <summary>
    /// Heading in degrees from the lead unit to the target. It is written only when index 0 is
    /// processed and reused for every later index.
    /// </summary>
    public float formationAngle;
    /// <summary>
    /// Cosine and sine of formationAngle, the unit direction of travel.
    /// </summary>
    public float alterWingmanPosX;
    public float alterWingmanPosY;

    Camera cam;

    //camera bounds
    public float mapX = 80;
    public float mapY = 50;
    /// <summary>
    /// Range the camera centre may take so that the view edges stay on the map; recomputed by
    /// CalculateCameraBoundSettings.
    /// </summary>
    public float minX, maxX, minY, maxY;
    public float vertExtent;
    public float horzExtent;
    public float maxZoom = 8f;
    public float minZoom = 4f;
    public float unitButtonCanvasScale = 0.04f;

    /// <summary>
    /// Lets CalculateCameraBoundSettings lower maxZoom at most once per instance.
    /// </summary>
    bool newMaxZoomSet;

    public GameObject battlestation;

    
    void Awake () {
	
        instance = this;
        cam = GetComponent<Camera>();

        CalculateCameraBoundSettings();

        battlestation = GameObject.FindWithTag("Battlestation");
        // Uses the inspector maxZoom before CalculateMaxZoomForResolution can change it; with
        // defaults 0.04 / 8 = 0.005.
        unitUIZoomValue = unitButtonCanvasScale / maxZoom;

        CalculateMaxZoomForResolution();
    }


    /// <summary>
    /// Returns the destination for the unit at index i. Index 0 goes to targetPosition itself and
    /// records the heading. The others form a V trailing behind it, two units per row, with rows
    /// 1/1.2 world units apart.
    /// </summary>
    public Vector3 CalculateFormationMovePoints(Vector3 targetPosition, int i, List<GameObject> unitListToIterate)
    {
        Vector3 offset;

        if (i == 0)
        {
       
            Vector3 difference = targetPosition - unitListToIterate[0].transform.position;

            float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
            instance.formationAngle = rotationZ;

            instance.alterWingmanPosX = Mathf.Cos(rotationZ * Mathf.PI / 180);
            instance.alterWingmanPosY = Mathf.Sin(rotationZ * Mathf.PI / 180);

            offset = new Vector3(targetPosition.x, targetPosition.y, targetPosition.z);
        }
        else
        {
            // Row number: i=1,2 give 1 and i=3,4 give 2. Odd indices go to one side and even ones
            // to the other.
            float x = Mathf.Floor((i + 1) / 2.0f);
            float y = i % 2;//odd or even number

            if (i % 2 == 0)
            {
                offset = new Vector3(targetPosition.x - x / 1.2f, targetPosition.y - x / 1.2f, targetPosition.z);
            }
            else
            {
                offset = new Vector3(targetPosition.x + (x) / 1.2f, targetPosition.y - x / 1.2f, targetPosition.z);
            }
        }

        // Because offset is built from targetPosition, this is just the local slot. Index 0 gives
        // zero, i=3 gives (-1.67, 1.67) and i=4 gives (1.67, 1.67).
        Vector3 targetWithFormationAngle = targetPosition - offset;

        // rotate our calculated aim point based on target movement vector  
        targetWithFormationAngle = Quaternion.Euler(0, 0, instance.formationAngle + 90) * targetWithFormationAngle;

        //if player sends ships in Tutorial 20, move onto next DialogEvent.
        if (LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage20)
        {
            // The condition is tested on every call, so once per unit rather than once per move
            // order.
            TutorialController.instance.OnClickOk();
        }


        // Rotating by heading+90 turns local +y to point backwards. For heading 90 (moving up) the
        // rotation is 180, so i=1's (-0.83, 0.83) becomes (0.83, -0.83): behind and to the right.
        return targetPosition + targetWithFormationAngle;

    }

    /// <summary>
    /// Returns the first entry of playerShipsList tagged TeleportHub whose TeleportHub child is
    /// charged and enabled and whose position is strictly closer to targetPosition than the child's
    /// radius. Returns null when nothing matches, including for an empty list.
    /// </summary>
    public TeleportHub CalculateWithinTeleportHub(Vector3 targetPosition)
    {
        for(int i = 0; i < GameUnitsScanner.instance.playerShipsList.Count; i++)
        {
            if(GameUnitsScanner.instance.playerShipsList[i].tag == "TeleportHub")//if it's a teleport hub
            {
                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("TeleportHub") == null)//check that it has a teleporthub child
                {
                    continue;
                }

                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("TeleportHub").GetComponent<TeleportHub>().isCharged == false)//check that it's charged
                {
                    continue;
                }

                if (GameUnitsScanner.instance.playerShipsList[i].transform.Find("TeleportHub").GetComponent<TeleportHub>().isEnabled == false)//check that it's enabled
                {
                    continue;
                }

                //it's a charged, enabled teleport hub. Now check if target position is within it's radius
                float teleportHubRadius = GameUnitsScanner.instance.playerShipsList[i].transform.Find("TeleportHub").GetComponent<TeleportHub>().radius;
                // Distance is measured from the parent unit's position, not from the child's.
                if (Vector3.Distance(targetPosition, GameUnitsScanner.instance.playerShipsList[i].transform.position) < teleportHubRadius)
                {
                    return (GameUnitsScanner.instance.playerShipsList[i].transform.Find("TeleportHub").GetComponent<TeleportHub>());
                }    
            }
        }

        return null;
    }


    /// <summary>
    /// Recomputes the view's half extents and the clamp range, then clamps the camera centre.
    /// Example: size 5 at 1920x1080 gives horzExtent 8.89, an x range of -31.11..31.11 and a y
    /// range of -20..20.
    /// </summary>
    public void CalculateCameraBoundSettings()
    {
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

        // When less than 2 units of travel remain on either axis, the current size becomes
        // maxZoom. This happens only the first time.
        if (maxX < 2f && newMaxZoomSet == false)
        {
            maxZoom = cam.orthographicSize;
            newMaxZoomSet = true;
        }
        else if(maxY < 2 && newMaxZoomSet == false)
        {
            maxZoom = cam.orthographicSize;
            newMaxZoomSet = true;
        }
    }

    /// <summary>
    /// Sets maxZoom to the largest size that keeps the view one unit inside the map on both axes,
    /// capped at 18, and shrinks the camera if it is already larger. At 1920x1080 with an 80x50
    /// map, x gives 40/1.778-1 = 21.5 and y gives 24, so 21.5 is picked and then capped to 18.
    /// </summary>
    void CalculateMaxZoomForResolution()
    {
        //Calculate max zoom according to x axis screen resolution
        float xMaxZoom = mapX / 2;
        float testxMaxZoom;
        float aspectRatio = (float)Screen.width / Screen.height;  
        testxMaxZoom = xMaxZoom / aspectRatio;

        testxMaxZoom = testxMaxZoom - 1f;

        //Calculate max zoom according to y axis screen resolution
        float yMaxZoom = mapY / 2 - 1f;

        //Use smaller of the two values we calculated for max zoom
        if (testxMaxZoom  < yMaxZoom)
        {
            maxZoom = testxMaxZoom;
        }
        else
        {
            maxZoom = yMaxZoom;
        }

        if(maxZoom > 18f)
        {
            maxZoom = 18;
        }

        if(cam.orthographicSize > maxZoom)
        {
            cam.orthographicSize = maxZoom;
        }
    }
}
