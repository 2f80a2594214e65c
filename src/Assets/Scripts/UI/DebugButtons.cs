/*
 * Debug button handlers. One toggles the fog of war by switching the OwnFogOfWarManager colour
 * between alpha 0 and alpha 255. One destroys every faction base that is not the player's, and one
 * destroys the player's bases.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugButtons : MonoBehaviour {
    public GameObject fogOfWar;
    /// <summary>
    /// Starts true in Start, so the first click clears the fog and the next restores it.
    /// </summary>
    private bool fogOn;


    private void Start () {
        fogOn = true;
    }

    public void OnClickFogOfWarButton () {
        if (fogOn) {
            Color32 fogColor = new Color32(0, 0, 0, 0);
            fogOfWar.GetComponent<OwnFogOfWarManager>()._fogOfWarColor = fogColor;
            fogOn = false;
        } else {
            Color32 fogColor = new Color32(0, 0, 0, 255);
            fogOfWar.GetComponent<OwnFogOfWarManager>()._fogOfWarColor = fogColor;
            fogOn = true;
        }
    }

    public void OnClickVictoryButton () {
        for (int i = 0; i < AIController.instance.factionBases.Count; i++) {
            // Each entry in factionBases is expected to have a ShipSprite child with a ShipUnit,
            // whose faction decides whether it is exploded.
            if (AIController.instance.factionBases[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction != GameController.Faction.Player) {
                AIController.instance.factionBases[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShip();
            }
        }

        if (LevelData.instance != null && LevelData.instance.gameMode == LevelData.GameMode.WaveDefense) {
            // In wave defense mode this also sets the wave AI's waveAmount to 1.
            EnemyWaveAIController.instance.waveAmount = 1;
        }
    }

    public void OnClickDefeatButton () {
        for (int i = 0; i < AIController.instance.factionBases.Count; i++) {
            if (AIController.instance.factionBases[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player) {
                AIController.instance.factionBases[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().ExplodeShip();
            }
        }
    }
}
