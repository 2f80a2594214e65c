/*
 * Looks up its named slot children on wake, and on every save event stores the station's hull,
 * shield, rotation and build-turret state. For the AI, it sorts the active capture points by
 * distance to the station and keeps the nearest ones as its close sectors. RecalibrateAIForMap
 * runs these two steps in the order the second one needs.
 */
using System.Collections.Generic;
using UnityEngine;

//The player's battlestation (on Battlestation/ShipSprite): its item slots, its build turret, and the capture points close to it
public class BattlestationController : MonoBehaviour {

    public GameObject selectedBattlestationSlot;
    public GameObject hangar1, hangar2, hangar3, hangar4;
    public GameObject turretSlot1, turretSlot2, turretSlot3, turretSlot4;
    public GameObject pointDefense1, pointDefense2, pointDefense3, pointDefense4, pointDefense5, pointDefense6, pointDefense7, pointDefense8;
    public BuildTurretScript buildTurretScript;

    public List<GameObject> capturePointsSorted = new List<GameObject>();
    public List<GameObject> closeProximitySectors = new List<GameObject>();

    void Awake() {
        // Each named child must exist: for a missing one Find returns null and reading .gameObject
        // throws.
        hangar1 = transform.Find("Hangar1").gameObject;
        hangar2 = transform.Find("Hangar2").gameObject;
        hangar3 = transform.Find("Hangar3").gameObject;
        hangar4 = transform.Find("Hangar4").gameObject;
        turretSlot1 = transform.Find("TurretSlot1").gameObject;
        turretSlot2 = transform.Find("TurretSlot2").gameObject;
        turretSlot3 = transform.Find("TurretSlot3").gameObject;
        turretSlot4 = transform.Find("TurretSlot4").gameObject;
        pointDefense1 = transform.Find("PointDefense1").gameObject;
        pointDefense2 = transform.Find("PointDefense2").gameObject;
        pointDefense3 = transform.Find("PointDefense3").gameObject;
        pointDefense4 = transform.Find("PointDefense4").gameObject;
        pointDefense5 = transform.Find("PointDefense5").gameObject;
        pointDefense6 = transform.Find("PointDefense6").gameObject;
        pointDefense7 = transform.Find("PointDefense7").gameObject;
        pointDefense8 = transform.Find("PointDefense8").gameObject;
        // The build turret is found as a sibling under the parent object, not as a child of this
        // one.
        buildTurretScript = transform.parent.Find("BuildTurret").GetComponent<BuildTurretScript>();
    }

    void Start() {
        // Subscribing in Start and unsubscribing in OnDestroy keeps a destroyed station out of
        // later saves.
        SaveMaster.SaveEvent += SaveFunction;
    }

    void OnDestroy() {
        SaveMaster.SaveEvent -= SaveFunction;
    }

    //puts a bought item into one of the battlestation's slots
    public void placeTurret(GameObject slot, GameObject item) {
        // UIVisibilityManager does the placement itself, under the slot's transform.
        UIVisibilityManager.instance.placeItem(slot.transform, item);
    }

    //as EnemyAIController does for the enemy bases: the active capture points sorted by distance to this base
    public void CreateOwnCapturePointList() {
        capturePointsSorted.Clear();
        for (int i = 0; i < CapturePointsController.instance.capturePoints.Count; i++) {
            if (CapturePointsController.instance.capturePoints[i].activeSelf) {
                capturePointsSorted.Add(CapturePointsController.instance.capturePoints[i]);
            }
        }
        capturePointsSorted.Sort(delegate (GameObject c1, GameObject c2) {
            // Sorted in ascending order of 2D distance with z ignored, so index 0 is the nearest
            // active point.
            return Vector2.Distance(transform.position, c1.transform.position).CompareTo(Vector2.Distance(transform.position, c2.transform.position));
        });
    }

    //the capture points within AIController's close proximity range of this base, else the closest one
    public void GetAllCloseProximitySectors() {
        // This reads capturePointsSorted, so CreateOwnCapturePointList must have run first; with
        // no active capture points, the fallback index throws.
        closeProximitySectors.Clear();
        for (int i = 0; i < capturePointsSorted.Count; i++) {
            // A point must be strictly closer than the range. Example: with range 10 and points at
            // 4, 8 and 15, the first two are kept; with points at 12 and 15 none pass, and the one
            // at 12 is added as the fallback.
            if (Vector2.Distance(transform.position, capturePointsSorted[i].transform.position) < AIController.instance.closeProximityRange) {
                closeProximitySectors.Add(capturePointsSorted[i]);
            }
        }
        if (closeProximitySectors.Count == 0) {
            closeProximitySectors.Add(capturePointsSorted[0]);
        }
    }

    public void RecalibrateAIForMap() {
        CreateOwnCapturePointList();
        GetAllCloseProximitySectors();
    }

    //the units waiting in the build queue, with the build turret's progress (LevelMaster reads savedBattlestation)
    void SaveFunction(object sender, System.EventArgs args) {
        SavedBattlestation savedBattlestation = new SavedBattlestation();
        ShipUnit shipUnit = GetComponent<ShipUnit>();
        // Rotation is read from the parent's z angle, while hull and shield come from this
        // object's ShipUnit.
        savedBattlestation.rotationZ = transform.parent.rotation.eulerAngles.z;
        savedBattlestation.currentHull = shipUnit.hullAmount;
        savedBattlestation.currentShield = shipUnit.shieldAmount;
        savedBattlestation.buildTurretTimesSwitched = buildTurretScript.timesSwitched;
        savedBattlestation.buildTurretbuildTimeSpent = buildTurretScript.buildTimeSpent;
        savedBattlestation.buildPositionX = buildTurretScript.positionToBuildAt1.x;
        savedBattlestation.buildPositionY = buildTurretScript.positionToBuildAt1.y;
        savedBattlestation.buildPositionZ = buildTurretScript.positionToBuildAt1.z;
        // Each queued unit needs a ShipSprite child with a ShipUnit, and its AI state is always
        // saved as Idle.
        for (int i = 0; i < buildTurretScript.unitsToBuildList.Count; i++) {
            SavedObject savedUnit = new SavedObject();
            buildTurretScript.unitsToBuildList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().SetShipObjectSaveValues(savedUnit);
            savedUnit.shipAIShipState = ShipAI.ShipState.Idle.ToString();
            savedBattlestation.savedBuildTurretQueueObjects.Add(savedUnit);
        }
        // One record is appended for each save event.
        SaveMaster.instance.GetListForScene().savedBattlestation.Add(savedBattlestation);
    }
}
