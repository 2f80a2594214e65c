using System.Collections.Generic;
using UnityEngine;

//The star map: holds its sectors; when the map loads it restores them from LevelData, applies the outcome of the sector just played and lets the advisor comment
public class MapController : MonoBehaviour
{
    public static MapController instance;
    public List<MapSector> allMapSectors = new List<MapSector>();

    void Awake()
    {
        instance = this;
        if (allMapSectors.Count == 0)
        {
            allMapSectors.AddRange(GetComponentsInChildren<MapSector>());
        }
    }

    void Start()
    {
        //every battle started from the star map is a campaign battle
        LevelData.instance.gameCategory = LevelData.GameCategory.Campaign1;

        bool raceWasEradicated = false;
        //a new campaign starts from turn 0 with the map as it is (MainMenuUI.OnClickCampaign1Button), later turns restore the sectors saved by LevelData
        if (LevelData.instance.currentTurn > 0)
        {
            LevelData.instance.LoadMapInformationFromInfoList();
            if (!LevelData.instance.setOutcomeIterated)
            {
                MapSector playedSector = allMapSectors.Find(sector => sector.sectorID == LevelData.instance.currentSectorID);
                GameController.Faction previousOwner = playedSector != null ? playedSector.ownedBy : GameController.Faction.Neutral;
                LevelData.instance.SetSectorMapSettingsBasedOnOutcome();
                raceWasEradicated = previousOwner != GameController.Faction.Player && previousOwner != GameController.Faction.Neutral
                    && !allMapSectors.Exists(sector => sector.ownedBy == previousOwner);
            }
        }

        MapMenuUIController.instance.SetGeezerComments(allMapSectors.Exists(sector => sector.isUnderEnemyAttack), raceWasEradicated);
    }
}
