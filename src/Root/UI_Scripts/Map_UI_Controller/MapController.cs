using System.Collections.Generic;
using UnityEngine;

//The star map: holds its sectors; when the map loads it restores them from LevelData, applies the outcome of the sector just played, plays the enemy's turn, sets which sectors can be played and lets the advisor comment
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
                EnemyTurn();
            }
        }

        //a sector bordering a player sector can be played, and a player sector under attack can be defended
        foreach (MapSector sector in allMapSectors)
        {
            if (sector.isUnderEnemyAttack || sector.ownedBy != GameController.Faction.Player && sector.GetNearestHumanSector() != null)
            {
                sector.MakeSectorSelectable();
            }
            else
            {
                sector.MakeSectorNotSelectable();
            }
        }

        MapMenuUIController.instance.SetGeezerComments(allMapSectors.Exists(sector => sector.isUnderEnemyAttack), raceWasEradicated);
    }

    //the enemy's turn: a player sector under attack stays so another turn, else an enemy sector bordering a player sector (not the last attacker) attacks it with as many waves as its difficulty on the map
    void EnemyTurn()
    {
        List<MapSector> underAttack = allMapSectors.FindAll(sector => sector.isUnderEnemyAttack);
        underAttack.ForEach(sector => sector.turnsBeenUnderEnemyAttack++);
        MapSector attacker = underAttack.Count > 0 ? null : allMapSectors.Find(sector => sector.ownedBy != GameController.Faction.Player
            && sector.sectorID != LevelData.instance.previouslySectorAttackedByEnemyID && sector.GetNearestHumanSector() != null);
        if (attacker != null)
        {
            MapSector attacked = attacker.GetNearestHumanSector();
            attacked.isUnderEnemyAttack = true;
            attacked.attackedBy = attacker.ownedBy;
            attacked.amountEnemyWavesIncoming = attacker.transform.GetSiblingIndex() + 1;
            LevelData.instance.previouslySectorAttackedByEnemyID = attacker.sectorID;
        }
    }
}
