using UnityEngine;

/// <summary>
/// Start and Update are overridden without calling base, so a station only updates its move icon
/// each frame.
/// </summary>
public class StationaryAI : ShipAI {

    public override void Awake() {
        base.Awake();
        unitType = UnitType.Station;
    }

    // Use this for initialization
    public override void Start() {
        //Set the editing set for all of the capture points in the scene 
        if (transform.tag != "EnemyBase") {
            if(transform.Find("ShipSprite") != null) {
                // Every station not tagged EnemyBase is given the capture point design list.
                transform.Find("ShipSprite").GetComponent<ShipUnit>().designSaveList = ShipUnit.DesignSaveList.CapturePoint;
            }
        }
    }

    // Update is called once per frame
    public override void Update() {
        SetMoveIconPosition();
    }
}
