using System.Collections.Generic;
using UnityEngine;

//The star map: holds its sectors; when the map loads it restores them from LevelData, applies the outcome of the sector just played and lets the advisor comment
public class MapController : MonoBehaviour
{
    public static MapController instance;
    public List<MapSector> allMapSectors;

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
        LevelData.instance.gameCategory = LevelData.GameCategory.Campaign1;

        bool raceWasEradicated = false;
        if (LevelData.instance.savedMapSectorInfoList.Count > 0)
        {
            LevelData.instance.LoadMapInformationFromInfoList();
            MapSector playedSector = allMapSectors.Find(sector => sector.sectorID == LevelData.instance.currentSectorID);
            if (!LevelData.instance.setOutcomeIterated && playedSector != null)
            {
                GameController.Faction previousOwner = playedSector.ownedBy;
                LevelData.instance.SetSectorMapSettingsBasedOnOutcome();
                raceWasEradicated = previousOwner != GameController.Faction.Player && previousOwner != GameController.Faction.Neutral
                    && !allMapSectors.Exists(sector => sector.ownedBy == previousOwner);
            }
        }

        MapMenuUIController.instance.SetGeezerComments(allMapSectors.Exists(sector => sector.isUnderEnemyAttack), raceWasEradicated);
    }
}
