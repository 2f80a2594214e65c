/*
 * Keeps match and campaign settings on one persistent singleton that survives scene loads, so
 * values chosen on the star map or skirmish menu can still be read in the battle scene and on the
 * score screen. A start method copies the sector or menu choices into the fields, resets the score
 * counters and loads the "LoadToMain" scene asynchronously while driving a UI slider. During
 * battle, the win-condition checks look at AIController's remaining bases, store factionThatWon
 * and load the score screen. SetSectorMapSettingsBasedOnOutcome then writes that result onto the
 * chosen map sector. Sector snapshots and a flat copy of the settings are kept as strings and
 * plain values, so SaveMaster can persist them and the Load methods can rebuild them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelData : MonoBehaviour
{
    public bool isLoadingStarMap;
    /// <summary>
    /// Cleared by StartNewSectorGame at the start of every sector game.
    /// </summary>
    public bool isLoadingToSectorPlay;
    public bool crewMenuOpen;
    /// <summary>
    /// False from the start of a sector game until SetSectorMapSettingsBasedOnOutcome has applied
    /// factionThatWon to the sector, so it records whether the outcome has already reached the map;
    /// it is also saved and restored.
    /// </summary>
    public bool setOutcomeIterated;

    public LoadToScene loadToScene;
    public GameCategory gameCategory;
    public MapType mapType;
    public PlayerSituation playerSituation;
    public GameMode gameMode;
    public TeamMode teamMode;
    public MainDifficulty mainDifficulty;
    public StartCash startCash;
    public WaveAmount waveAmount;
    /// <summary>
    /// In a normal sector fight this is the sector's owner; in a wave defense it is the faction
    /// attacking the sector (see StartNewSectorGame). It is also what wins a failed wave defense.
    /// </summary>
    public GameController.Faction factionToPlay;
    /// <summary>
    /// The sector's sibling index in its parent transform, recorded by
    /// SetSectorDifficultyAmplifierValue and used to pick sectorDifficultyAmplifier.
    /// </summary>
    public int currentSectorSiblingID;

    /*
     The factions below (playerFaction, playerAllyFaction, enemy1 and enemy2)
     have nothing to do with the actual faction the player is playing, they
     serve as visual and control the placement of bases at start of a scirmish
     */
    public GameController.Faction playerFaction;
    public GameController.Faction playerAllyFaction;
    public GameController.Faction enemy1Faction;
    public GameController.Faction enemy2Faction;

    public bool randomEnvironmentalEventsOn;
    public bool randomReinforcementEventsOn;
    public bool randomResourceEventsOn;
    //Stuff added in V6.4
    public static LevelData instance;
    /// <summary>
    /// Incremented once per StartNewSectorGame call, so it counts sector battles started rather
    /// than map turns taken in any other way.
    /// </summary>
    public int currentTurn;
    public string currentSectorID;
    public string previouslySectorAttackedByEnemyID;
    /// <summary>
    /// Copied from the sector only when it is under enemy attack; in a normal fight it keeps its
    /// previous value.
    /// </summary>
    public int enemyAttackWaveAmount;
    public MapSector currentSelectedMapSector;

    public enum GameCategory
    {
        Campaign1,
        Skirmish,
        Tutorial
    }
    public enum MapType
    {
        Scattered2v2,               //Size7
        ThreeCloseCP2v2,            //Size6
        CloseCPLines2v2,            //Size5
        TwoCloseCPDiamondMiddle2v2, //Size7
        DiamondMiddleLine1v1,       //Size4
        DiamondMiddleLine1v1Side,   //Size3
        Tutorial,                   //Size1
    }
    public enum PlayerSituation
    {
        Neutral,
        OneWinFromVictory,  //Player is one win from winning entire UB Map
        OneLossFromLosing,  //Player is one loss from loosing entire UB Map
    }
    public enum GameMode
    {
        BaseVSBase,
        WaveDefense,
    }
    public enum LoadToScene
    {
        StarMap,
        InSectorPlay,
    }
    public enum MainDifficulty
    {
        Easy,
        Normal,
        Hard,
        Legend
    }
    public enum StartCash // NOTE: not used
    {
        Low,   
        Medium,
        High,
    }
    public enum WaveAmount // NOTE: not used
    {
        Low,
        Medium,
        Endless, //NOTE: Will/may not be used. Unreleased
    }
    public enum TeamMode
    {
        oneVSone,
        twoVStwo,
    }
    /// <summary>
    /// Written by the win-condition checks and then copied onto the selected sector's owner;
    /// Neutral is used when no bases are left.
    /// </summary>
    public GameController.Faction factionThatWon;
    /// <summary>
    /// Filled by CreateInfoObjectsOfMapSectors and read back by LoadMapInformationFromInfoList;
    /// Awake replaces it with an empty list.
    /// </summary>
    public List<SavedMapSectorInfo> savedMapSectorInfoList;
    /// <summary>
    /// Flat, string-based copy of the fields below, filled by CreateLevelDataSettings for saving
    /// and read by LoadLevelDataSettings.
    /// </summary>
    public SavedLevelDataSettings savedLevelDataSettings;

    //NOTE: Required Local variables to hold relevant score information
    public int shipsDestroyed;
    public int fightersDestroyed;
    public int unitsBuilt;
    public int scrapCollected;
    public int capturedPoints;

    //NOTE: These must of these are no longer used and might be edited out at some point.
    public float difficultyAmplifier;
    public float sectorDifficultyAmplifier;
    public float playerStartCashBonusEasy;
    public float playerStartCashBonusNormal;
    public float playerStartCashBonusHard;
    public float playerStartCashBonusLegend;
    public int playerStartUpgradePointsEasy;
    public int playerStartUpgradePointsNormal;
    public int playerStartUpgradePointsHard;
    public int playerStartUpgradePointsLegend;
    public float lessEnemyHullPercentageEasy;
    public float lessEnemyHullPercentageNormal;
    public float lessEnemyHullPercentageHard;
    public float lessEnemyHullPercentageLegend;
    public float lessEnemyShieldPercentageEasy;
    public float lessEnemyShieldPercentageNormal;
    public float lessEnemyShieldPercentageHard;
    public float lessEnemyShieldPercentageLegend;
    public float bonusToEAICashPerSecond;
    public float bonusToEAIUpgradesPerSecond;
    public float bonusToEAIDefCashPerSecond;
    public float waveTimeMinusPercentageFloat;
    public float allWaveAITiersChanceBonus;
    public float allEnemyTiersCheaperPercentageFloat;
    public float bonusToEAIStartingCash;
    public float bonusToEAIDefStartingCash;
    public float bonusStartUpgradePointsForEAI;
    public int shipUnitsMaxMapSector1;
    public int stationUnitsMaxMapSector1;
    public int shipUnitsMaxMapSector2;
    public int stationUnitsMaxMapSector2;
    public int shipUnitsMaxMapSector3;
    public int stationUnitsMaxMapSector3;
    public int shipUnitsMaxMapSector4;
    public int stationUnitsMaxMapSector4;
    public int shipUnitsMaxMapSector5;
    public int stationUnitsMaxMapSector5;
    public int enemyBoarderAmountMarinesEasy;
    public int enemyBoarderAmountMarinesNormal;
    public int enemyBoarderAmountMarinesHard;
    public int enemyBoarderAmountMarinesLegend;

    private void Awake()
    {
        // Marking the object persistent before the duplicate check means every copy survives the
        // load until the check below removes it, so the first instance keeps its fields across
        // scene changes.
        DontDestroyOnLoad(transform.gameObject);            //NOTE: Should this be changed to DontDestroyOnLoadIf to avoid so much junk objects? This was only added for the tutorial, regardless feels better this way
        if ( instance == null ) instance = this;
        else if ( instance != this ) Destroy(gameObject);    //Detroy duplicate game objects with LevelData.cs script of which should only be one incarnation of a LeveLData.cs object

        // Both containers start empty on every Awake, including on a duplicate that is about to be
        // destroyed; the surviving instance keeps its own lists.
        this.savedMapSectorInfoList = new List<SavedMapSectorInfo>();
        this.savedLevelDataSettings = new SavedLevelDataSettings();
    }

    void Start()
    {
        // Paired with the unsubscribe in OnDestroy, so a destroyed duplicate does not stay
        // attached to the static scene event.
        SceneManager.activeSceneChanged += OnSceneChange;
    }

    /// <summary>
    /// Entry point from the star map. It must run while MapController's sectors still exist,
    /// because SetPlayerSituation and CreateInfoObjectsOfMapSectors read them before the scene is
    /// replaced.
    /// </summary>
    public void StartNewSectorGame(GameObject sector)
    {
        this.isLoadingToSectorPlay = false;
        this.loadToScene = LoadToScene.InSectorPlay;
        ResetScoreValues();

        //NOTE: New Code v7.1
        MapSector mapSector = sector.GetComponent<MapSector>();
        // Read sector data before loading, because the sector objects belong to the star map scene
        // that is about to unload.
        this.currentTurn++;
        this.currentSectorID = mapSector.sectorID;
        this.mapType = mapSector.mapType;
        currentSelectedMapSector = sector.GetComponent<MapSector>();
        // The sector's position among its siblings sets the difficulty: for example, a sector at
        // index 3 gives sectorDifficultyAmplifier 1.3.
        SetSectorDifficultyAmplifierValue(currentSelectedMapSector.transform.GetSiblingIndex());
        

        // Chooses the battle type: an unattacked sector is a base-versus-base fight for its owner,
        // while a sector under attack becomes a wave defense whose wave count comes from the
        // sector.
        if(!mapSector.isUnderEnemyAttack)
        {
            this.factionToPlay = mapSector.ownedBy;
            this.gameMode = GameMode.BaseVSBase;
        }
        else
        {
            this.factionToPlay = mapSector.attackedBy;

            this.enemyAttackWaveAmount = mapSector.amountEnemyWavesIncoming;

            this.gameMode = GameMode.WaveDefense;
        }

        SetPlayerSituation();
        // Reset here so the outcome of this new battle is not treated as already applied to the
        // map.
        this.setOutcomeIterated = false;
        // Snapshot of every sector's state, taken after the turn and player situation are set and
        // before the scene unloads.
        CreateInfoObjectsOfMapSectors();
        MapMenuUIController.instance.loadingScreen.SetActive(true);
        // The coroutine runs on this persistent object, so it keeps updating the slider while the
        // old scene is torn down.
        StartCoroutine(AsynchronousLoad("LoadToMain", MapMenuUIController.instance.loadingSlider));
    }


    public void StartNewSkirmishGame()
    {
        this.loadToScene = LoadToScene.InSectorPlay;
        ResetScoreValues();
        // Skirmish uses the menu difficulty (0 to 3) only; sectorDifficultyAmplifier keeps
        // whatever value it last had.
        SetDifficultyAmplifierValue();

        SkirmishMenuUI.instance.loadingScreen.SetActive(true);
        StartCoroutine(AsynchronousLoad("LoadToMain", SkirmishMenuUI.instance.loadingSlider));
    }

    public void StartTutorial()         //NOTE: This function onyl works for the current version of the tutorial.
    {
        // Disable all events
        this.randomEnvironmentalEventsOn = false;
        this.randomReinforcementEventsOn = false;
        this.randomResourceEventsOn = false;
        ResetScoreValues();

        // Uses the main menu's slider; no loading screen object is switched on here, unlike the
        // sector and skirmish starts.
        StartCoroutine(AsynchronousLoad("LoadToMain", MainMenuUI.instance.loadingSlider));
    }

    /*
    ------------------------------------------------------------------------------------------
        Various functions below regardig AI and UB Mode 
    ------------------------------------------------------------------------------------------
      */

    public void CheckSectorWinCondition()
    {
        // Exactly one base left: whoever owns it wins. Both branches give the same result, the
        // faction of that base's "ShipSprite" ShipUnit.
        if(AIController.instance.factionBases.Count == 1)
        {
            // Each check finds the faction on the child named "ShipSprite" of a base; a base
            // without that child or ShipUnit component would throw here.
            if(AIController.instance.factionBases[0].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player)
            {
                factionThatWon = GameController.Faction.Player;
                StartCoroutine(WaitUntilScoreScreen());
            }
            else
            {
                factionThatWon = AIController.instance.factionBases[0].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction;
                StartCoroutine(WaitUntilScoreScreen());
            }
        }
        else if (AIController.instance.factionBases.Count == 2)
        {
            GameController.Faction baseOne = AIController.instance.factionBases[0].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction;
            GameController.Faction baseTwo = AIController.instance.factionBases[1].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction;

            if (GameController.instance.AlliancesCheck( baseOne, baseTwo ) )
            {
                // An allied pair that includes the player counts as a player win, even if base 0
                // belongs to the ally.
                if (baseOne == GameController.Faction.Player || baseTwo == GameController.Faction.Player)
                {
                    factionThatWon = GameController.Faction.Player;
                }
                else
                {
                    factionThatWon = AIController.instance.factionBases[0].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction;
                }

                StartCoroutine(WaitUntilScoreScreen());                
            }
        }
        else
        {
            // Zero bases, or three or more: the match ends only once no base belongs to the
            // player. For example, three enemy bases with none of the player's give the win to the
            // faction of base 0.
            int playerBasesLeft = 0;
            for (int i = 0; i < AIController.instance.factionBases.Count; i++)
            {
                if (AIController.instance.factionBases[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player)
                {
                    playerBasesLeft++;
                }
            }

            if(playerBasesLeft == 0)
            {
                // With an empty base list there is no faction to credit, so Neutral is recorded as
                // the winner.
                if(AIController.instance.factionBases.Count > 0)
                {
                    factionThatWon = AIController.instance.factionBases[0].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction;
                }
                else
                {
                    factionThatWon = GameController.Faction.Neutral;
                }
                StartCoroutine(WaitUntilScoreScreen());
            }
        }
    }

    /// <summary>
    /// The flag chooses between a 4-second delay before the score screen and loading it at once.
    /// </summary>
    public void CheckWaveDefenseWinCondition(bool waitUntilScoreScreen)
    {
        // One base left that belongs to the player is a successful defense. One base left that is
        // not the player's leaves this call without any effect.
        if (AIController.instance.factionBases.Count == 1)
        {
            if (AIController.instance.factionBases[0].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction == GameController.Faction.Player)
            {
                factionThatWon = GameController.Faction.Player;

                if (waitUntilScoreScreen != false)
                {
                    StartCoroutine(WaitUntilScoreScreen());
                }
                else
                {
                    LoadScoreScreen();
                }
            }
        }
        else            //Enemey won. Or UB defense failed
        {
            // After losing a defense battle, the faction attack parameter resets
            factionThatWon = factionToPlay;

            if (waitUntilScoreScreen != false)
            {
                StartCoroutine(WaitUntilScoreScreen());
            }
            else
            {
                LoadScoreScreen();
            }
        }
    }

    /// <summary>
    /// Applies factionThatWon to the battled sector on the star map and clears its attack state, so
    /// the sector is no longer marked as under attack.
    /// </summary>
    public void SetSectorMapSettingsBasedOnOutcome()
    {
        // Unity's overloaded null check is also true for a MapSector destroyed by a scene change,
        // so after the star map reloads the sector is found again by currentSectorID.
        if (currentSelectedMapSector == null)
        {
            for (int i = 0; i < MapController.instance.allMapSectors.Count; i++)
            {
                if (MapController.instance.allMapSectors[i].sectorID == this.currentSectorID)
                {
                    this.currentSelectedMapSector = MapController.instance.allMapSectors[i];
                    break;
                }
            }
        }

        // If no sector matches the ID, nothing on the map changes, but the outcome is still marked
        // as applied below.
        if (currentSelectedMapSector != null)
        {
            // The colour transition is started while ownedBy still holds the old owner, so this
            // call must stay before the assignment on the next line.
            currentSelectedMapSector.SetLerpColorBasedOnOwnerChange(currentSelectedMapSector.ownedBy, factionThatWon);
            currentSelectedMapSector.ownedBy = factionThatWon;
            currentSelectedMapSector.isUnderEnemyAttack = false;
            currentSelectedMapSector.turnsBeenUnderEnemyAttack = 0;
            currentSelectedMapSector.SetSectorColorAndSymbolBasedOnOwner();
        }
        setOutcomeIterated = true;
    }

    /// <summary>
    /// Factions are stored as enum names so the snapshot holds only strings, numbers and flags. New
    /// entries are added to whatever the list already holds.
    /// </summary>
    public void CreateInfoObjectsOfMapSectors()
    {
        for (int i = 0; i < MapController.instance.allMapSectors.Count; i++)
        {
            SavedMapSectorInfo newSavedMapSectorInfo = new SavedMapSectorInfo();
            newSavedMapSectorInfo.sectorID = MapController.instance.allMapSectors[i].sectorID;
            newSavedMapSectorInfo.ownedBy = MapController.instance.allMapSectors[i].ownedBy.ToString();
            newSavedMapSectorInfo.attackedBy = MapController.instance.allMapSectors[i].attackedBy.ToString();
            newSavedMapSectorInfo.isUnderEnemyAttack = MapController.instance.allMapSectors[i].isUnderEnemyAttack;
            newSavedMapSectorInfo.amountEnemyWavesIncoming = MapController.instance.allMapSectors[i].amountEnemyWavesIncoming;
            newSavedMapSectorInfo.turnsBeenUnderEnemyAttack = MapController.instance.allMapSectors[i].turnsBeenUnderEnemyAttack;
            newSavedMapSectorInfo.isSelectable = MapController.instance.allMapSectors[i].isSelectable;

            this.savedMapSectorInfoList.Add(newSavedMapSectorInfo);
        }
    }

    /// <summary>
    /// Matches sectors by sectorID, not by position. Because the inner loop does not stop at a
    /// match, the last list entry with a given ID is the one that takes effect.
    /// </summary>
    public void LoadMapInformationFromInfoList()
    {
        for (int i = 0; i < MapController.instance.allMapSectors.Count; i++)
        {
            for (int j = 0; j < this.savedMapSectorInfoList.Count; j++)
            {
                if(MapController.instance.allMapSectors[i].sectorID == this.savedMapSectorInfoList[j].sectorID)
                {
                    // Enum.Parse throws on a name that is not a Faction member, so renaming a
                    // faction makes older stored names fail here.
                    MapController.instance.allMapSectors[i].ownedBy = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedMapSectorInfoList[j].ownedBy);
                    MapController.instance.allMapSectors[i].attackedBy = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedMapSectorInfoList[j].attackedBy);
                    // Colour and symbol are refreshed right after ownedBy is restored; the attack
                    // fields are set afterwards.
                    MapController.instance.allMapSectors[i].SetSectorColorAndSymbolBasedOnOwner();
                    MapController.instance.allMapSectors[i].isUnderEnemyAttack = this.savedMapSectorInfoList[j].isUnderEnemyAttack;
                    MapController.instance.allMapSectors[i].amountEnemyWavesIncoming = this.savedMapSectorInfoList[j].amountEnemyWavesIncoming;
                    MapController.instance.allMapSectors[i].turnsBeenUnderEnemyAttack = this.savedMapSectorInfoList[j].turnsBeenUnderEnemyAttack;
                    MapController.instance.allMapSectors[i].isSelectable = this.savedMapSectorInfoList[j].isSelectable;
                    
                }
            }
        }
    }

    /// <summary>
    /// Copies the live fields into savedLevelDataSettings, turning enums into their names. Scene
    /// references such as currentSelectedMapSector are not stored; only currentSectorID is.
    /// </summary>
    public void CreateLevelDataSettings()
    {
        this.savedLevelDataSettings.factionThatWon = this.factionThatWon.ToString();
        this.savedLevelDataSettings.setOutcomeIterated = this.setOutcomeIterated;
        this.savedLevelDataSettings.crewMenuOpen = this.crewMenuOpen;
        this.savedLevelDataSettings.loadToScene = this.loadToScene.ToString();
        this.savedLevelDataSettings.gameCategory = this.gameCategory.ToString();
        this.savedLevelDataSettings.mapType = this.mapType.ToString();
        this.savedLevelDataSettings.playerSituation = this.playerSituation.ToString();
        this.savedLevelDataSettings.gameMode = this.gameMode.ToString();
        this.savedLevelDataSettings.teamMode = this.teamMode.ToString();
        this.savedLevelDataSettings.mainDifficulty = this.mainDifficulty.ToString();
        this.savedLevelDataSettings.startCash = this.startCash.ToString();
        this.savedLevelDataSettings.waveAmount = this.waveAmount.ToString();
        this.savedLevelDataSettings.factionToPlay = this.factionToPlay.ToString();
        this.savedLevelDataSettings.currentSectorSiblingID = this.currentSectorSiblingID;
        this.savedLevelDataSettings.previouslySectorAttackedByEnemyID = this.previouslySectorAttackedByEnemyID;
        this.savedLevelDataSettings.playerFaction = this.playerFaction.ToString();
        this.savedLevelDataSettings.playerAllyFaction = this.playerAllyFaction.ToString();
        this.savedLevelDataSettings.enemy1Faction = this.enemy1Faction.ToString();
        this.savedLevelDataSettings.enemy2Faction = this.enemy2Faction.ToString();
        this.savedLevelDataSettings.randomEnvironmentalEventsOn = this.randomEnvironmentalEventsOn;
        this.savedLevelDataSettings.randomReinforcementEventsOn = this.randomReinforcementEventsOn;
        this.savedLevelDataSettings.randomResourceEventsOn = this.randomResourceEventsOn;
        this.savedLevelDataSettings.currentTurn = this.currentTurn;
        this.savedLevelDataSettings.currentSectorID = this.currentSectorID;
        this.savedLevelDataSettings.enemyAttackWaveAmount = this.enemyAttackWaveAmount;
        this.savedLevelDataSettings.difficultyAmplifier = this.difficultyAmplifier;
        this.savedLevelDataSettings.sectorDifficultyAmplifier = this.sectorDifficultyAmplifier;
        this.savedLevelDataSettings.shipsDestroyed = this.shipsDestroyed;
        this.savedLevelDataSettings.fightersDestroyed = this.fightersDestroyed;
        this.savedLevelDataSettings.unitsBuilt = this.unitsBuilt;
        this.savedLevelDataSettings.scrapCollected = this.scrapCollected;
        this.savedLevelDataSettings.capturedPoints = this.capturedPoints;
    }

    /// <summary>
    /// Reverse of CreateLevelDataSettings. Every enum is read back with Enum.Parse, so a missing or
    /// unknown name in any one field throws and stops the rest of the restore.
    /// </summary>
    public void LoadLevelDataSettings()
    {
        this.factionThatWon = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedLevelDataSettings.factionThatWon);
        this.setOutcomeIterated = this.savedLevelDataSettings.setOutcomeIterated;
        this.crewMenuOpen = this.savedLevelDataSettings.crewMenuOpen;
        this.loadToScene = (LoadToScene)System.Enum.Parse(typeof(LoadToScene), this.savedLevelDataSettings.loadToScene);
        this.gameCategory = (GameCategory)System.Enum.Parse(typeof(GameCategory), this.savedLevelDataSettings.gameCategory);
        this.mapType = (MapType)System.Enum.Parse(typeof(MapType), this.savedLevelDataSettings.mapType);
        this.playerSituation = (PlayerSituation)System.Enum.Parse(typeof(PlayerSituation), this.savedLevelDataSettings.playerSituation);
        this.gameMode = (GameMode)System.Enum.Parse(typeof(GameMode), this.savedLevelDataSettings.gameMode);
        this.teamMode = (TeamMode)System.Enum.Parse(typeof(TeamMode), this.savedLevelDataSettings.teamMode);
        this.mainDifficulty = (MainDifficulty)System.Enum.Parse(typeof(MainDifficulty), this.savedLevelDataSettings.mainDifficulty);
        this.startCash = (StartCash)System.Enum.Parse(typeof(StartCash), this.savedLevelDataSettings.startCash);
        this.waveAmount = (WaveAmount)System.Enum.Parse(typeof(WaveAmount), this.savedLevelDataSettings.waveAmount);
        this.factionToPlay = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedLevelDataSettings.factionToPlay);
        this.currentSectorSiblingID = this.savedLevelDataSettings.currentSectorSiblingID;
        this.previouslySectorAttackedByEnemyID = this.savedLevelDataSettings.previouslySectorAttackedByEnemyID;
        this.playerFaction = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedLevelDataSettings.playerFaction);
        this.playerAllyFaction = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedLevelDataSettings.playerAllyFaction);
        this.enemy1Faction = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedLevelDataSettings.enemy1Faction);
        this.enemy2Faction = (GameController.Faction)System.Enum.Parse(typeof(GameController.Faction), this.savedLevelDataSettings.enemy2Faction);
        this.randomEnvironmentalEventsOn = this.savedLevelDataSettings.randomEnvironmentalEventsOn;
        this.randomReinforcementEventsOn = this.savedLevelDataSettings.randomReinforcementEventsOn;
        this.randomResourceEventsOn = this.savedLevelDataSettings.randomResourceEventsOn;
        this.currentTurn = this.savedLevelDataSettings.currentTurn;
        this.currentSectorID = this.savedLevelDataSettings.currentSectorID;
        this.enemyAttackWaveAmount = this.savedLevelDataSettings.enemyAttackWaveAmount;
        this.difficultyAmplifier = this.savedLevelDataSettings.difficultyAmplifier;
        this.sectorDifficultyAmplifier = this.savedLevelDataSettings.sectorDifficultyAmplifier;
        this.shipsDestroyed = this.savedLevelDataSettings.shipsDestroyed;
        this.fightersDestroyed = this.savedLevelDataSettings.fightersDestroyed;
        this.unitsBuilt = this.savedLevelDataSettings.unitsBuilt;
        this.scrapCollected = this.savedLevelDataSettings.scrapCollected;
        this.capturedPoints = this.savedLevelDataSettings.capturedPoints;
    }

    /// <summary>
    /// Classifies the campaign map: every sector not owned by the player, including neutral ones,
    /// counts as an enemy sector.
    /// </summary>
    void SetPlayerSituation()
    {
        int amountOfEnemySectors = 0;
        int amountOfPlayerSectors = 0;

        // Without a MapController, as in scenes that have no star map, playerSituation keeps its
        // previous value.
        if (MapController.instance != null)
        {
            for (int i = 0; i < MapController.instance.allMapSectors.Count; i++)
            {
                if (MapController.instance.allMapSectors[i].ownedBy != GameController.Faction.Player)
                {
                    amountOfEnemySectors++;
                }
                else if (MapController.instance.allMapSectors[i].ownedBy == GameController.Faction.Player)
                {
                    amountOfPlayerSectors++;
                }
            }

            // The enemy check comes first, so with one sector each side (1 and 1) the result is
            // OneWinFromVictory. Example: 4 player sectors and 1 enemy sector also give
            // OneWinFromVictory; 1 player and 3 enemy give OneLossFromLosing.
            if (amountOfEnemySectors <= 1)
            {
                this.playerSituation = PlayerSituation.OneWinFromVictory;
            }
            else if (amountOfPlayerSectors <= 1)
            {
                this.playerSituation = PlayerSituation.OneLossFromLosing;
            }
            else
            {
                this.playerSituation = PlayerSituation.Neutral;
            }
        }
    }

    IEnumerator AsynchronousLoad( string scene, Slider sliderToUse )
    {
        // Waiting one frame lets the loading screen that the caller just activated be drawn before
        // the load starts.
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        // With activation held back, Unity stops reported progress at 0.9 until activation is
        // allowed, which is why progress is scaled by 0.9 below.
        ao.allowSceneActivation = false;

        while (! ao.isDone )
        {
            // Maps 0 to 0.9 onto the full slider: for example, a progress of 0.45 shows as 0.5,
            // and 0.9 shows as a full bar.
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            sliderToUse.value = progress;

            if( ao.progress == 0.9f )
            {
                // Activation is switched back on once loading reports 0.9; isDone becomes true
                // only after the new scene activates, which ends the loop.
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    IEnumerator WaitUntilScoreScreen()
    {
        // WaitForSeconds uses scaled time, so the delay does not run out while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(4f);       //NOTE: wait for 4f after death anim.
        LoadScoreScreen();
    }

    void LoadStarMap()
    {
        SceneManager.LoadScene("StarMap"); //NOTE: Not used?
    }

    void LoadScoreScreen()
    {
        SceneManager.LoadScene("LoadToScoreScreen");
    }

    /// <summary>
    /// Lets other scripts run a slider-driven load on this persistent object, so the coroutine is
    /// not stopped when their own scene unloads.
    /// </summary>
    public void LoadSceneWithSlider( string sceneToLoad, Slider slider )
    {
        StartCoroutine(AsynchronousLoad(sceneToLoad, slider));
    }

    /// <summary>
    /// Called by every start method so score counters from an earlier match do not carry into the
    /// next one.
    /// </summary>
    void ResetScoreValues()
    {
        this.shipsDestroyed = 0;
        this.fightersDestroyed = 0;
        this.unitsBuilt = 0;
        this.scrapCollected = 0;
        this.capturedPoints = 0;
    }

    /// <summary>
    /// Maps the menu difficulty to 0, 1, 2 or 3 for Easy through Legend; any other value leaves
    /// difficultyAmplifier unchanged.
    /// </summary>
    public void SetDifficultyAmplifierValue()
    {
        if(this.mainDifficulty == MainDifficulty.Easy)
        {
            this.difficultyAmplifier = 0f;
        }
        else if(this.mainDifficulty == MainDifficulty.Normal)
        {
            this.difficultyAmplifier = 1f;
        }
        else if(this.mainDifficulty == MainDifficulty.Hard)
        {
            this.difficultyAmplifier = 2f;
        }
        else if (this.mainDifficulty == MainDifficulty.Legend)
        {
            this.difficultyAmplifier = 3f;
        }
    }

    /// <summary>
    /// Each sibling step adds 0.1: index 0 gives 1.0 and index 4 gives 1.4, and every index from 5
    /// upward is capped at 1.5. The last branch gives 1.0 for negative input.
    /// </summary>
    public void SetSectorDifficultyAmplifierValue(int sectorSiblingID)
    {
        currentSectorSiblingID = sectorSiblingID;
        if (sectorSiblingID == 0)
        {
            this.sectorDifficultyAmplifier = 1f;
        }
        else if (sectorSiblingID == 1)
        {
            this.sectorDifficultyAmplifier = 1.1f;
        }
        else if (sectorSiblingID == 2)
        {
            this.sectorDifficultyAmplifier = 1.2f;
        }
        else if (sectorSiblingID == 3)
        {
            this.sectorDifficultyAmplifier = 1.3f;
        }
        else if (sectorSiblingID == 4)
        {
            this.sectorDifficultyAmplifier = 1.4f;
        }
        else if (sectorSiblingID >= 5)
        {
            this.sectorDifficultyAmplifier = 1.5f;
        }
        else
        {
            this.sectorDifficultyAmplifier = 1f;
        }
    }

    public void SaveGameOutcome()
    {
        // Skirmish results are never saved; only other categories reach the save step.
        if (gameCategory == GameCategory.Skirmish)
            return;

        // The settings snapshot must be refreshed before SaveMaster saves, otherwise it would save
        // the values from the previous snapshot.
        CreateLevelDataSettings();

        if (SaveMaster.instance != null)
        {
            SaveMaster.instance.SaveMapData();
        }      
    }

    /// <summary>
    /// Saves when the application is paused (pauseStatus true). In the "Main" scene the running
    /// battle is saved; on "ScoreScreen" the outcome is saved, but only in Campaign1.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Scene currentScene = SceneManager.GetActiveScene();

            if (currentScene.name == "Main")        //NOTE: Known bug, gets called on player surrender and player quit whilest the game is paused :(
            {
                SaveMaster.instance.SaveInSectorPlay();
            }
            else if (currentScene.name == "ScoreScreen" && ( gameCategory == GameCategory.Campaign1 ) )              //NOTE: Known bug, gets called on player surrender and player quit whilest the game is paused :(
            {
                SaveGameOutcome();   // This function saves the game, but if the user pauses ingame it also saves that game!
            }
        }
    }

    void OnDestroy()
    {
        //  Unsubscribe OnScene.. here.
        SceneManager.activeSceneChanged -= OnSceneChange;
    }

    /// <summary>
    /// Going back to "MainMenu" stops every coroutine on this object, including a pending
    /// WaitUntilScoreScreen, so a delayed score-screen load cannot fire after leaving the match.
    /// </summary>
    public void OnSceneChange(Scene previousScene, Scene newScene)
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            StopAllCoroutines();
        }
    }
}
