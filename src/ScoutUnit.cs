using UnityEngine;

//A fighter sent out by a ScoutSpawner that flies for a while and then disappears
public class ScoutUnit : FighterScript {

    private float aliveTimeLeft;

    public void SetSettingsForScout(float aliveTime) {
        aliveTimeLeft = aliveTime;
    }

    void Update() {
        aliveTimeLeft -= Time.deltaTime;
        if (aliveTimeLeft <= 0) {
            ExplodeShipSilently();
        }
    }

    public override void SaveFunction(object sender, System.EventArgs args) {
        base.SaveFunction(sender, args);
        SavedFighter savedScout = SaveMaster.instance.GetListForScene().savedFighters[SaveMaster.instance.GetListForScene().savedFighters.Count - 1];
        savedScout.isScoutUnit = true;
        savedScout.aliveTimeLeft = aliveTimeLeft;
    }
}
