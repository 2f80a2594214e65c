/*
 * Handles saving and loading game state as binary files under Application.persistentDataPath, with
 * one folder per save slot plus shared settings and stats folders. A save runs InitializeList,
 * then SaveData, then the level settings refresh, then SaveMapData. Inside SaveData, FireSaveEvent
 * empties the active scene's lists and raises SaveEvent so subscribers can refill them before
 * savedLists is written. Loads read the same files back into this object, GameController,
 * LevelData and GameStats, and each load resolves types through LanriTo.AllowedTypesBinder. The
 * saveSlot field picks the folder for the slot-specific calls; the options and stats files do not
 * depend on it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

public class SaveMaster : MonoBehaviour {

    /// <summary>
    /// Set by the first SaveMaster to wake. Later copies destroy their own GameObject, so this
    /// keeps pointing at the persistent one across scene loads.
    /// </summary>
    public static SaveMaster instance;

    public delegate void SaveDelegate(object sender, System.EventArgs args);
    /// <summary>
    /// Raised by FireSaveEvent with a null sender and null args. At that moment the active scene's
    /// lists have just been replaced with empty ones, so handlers fill fresh lists.
    /// </summary>
    public static event SaveDelegate SaveEvent;

    public PlayerStatistics savedPlayerData = new PlayerStatistics();
    /// <summary>
    /// Holds one entry per scene, matched on sceneID against the active scene's build index. The
    /// whole list, including other scenes' entries, is written to savedObjects.binary.
    /// </summary>
    public List<SavedObjectList> savedLists = new List<SavedObjectList>();
    public SavedOptionsSettings savedOptionsSettings = new SavedOptionsSettings();

    public bool isSceneBeingLoaded = false;
    public enum SaveSlot { Skirmish, Slot1, Slot2, Slot3, Slot4, None }
    /// <summary>
    /// Picks the folder used by ReturnRightSaveFolder. None makes SaveData return without writing,
    /// but every other slot-based method falls back to the skirmish folder for it.
    /// </summary>
    public SaveSlot saveSlot;

    public bool isSceneBeingTransitioned = true;

    void Awake () 
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            // Destroy is deferred to the end of the frame, so the two lines below still run on a
            // duplicate. They only create folders and set a static path, which gives the same
            // result either way.
            Destroy(gameObject);
        }

        // Creates every folder the slot, settings and stats paths can point to, so later
        // File.Create calls find their directory.
        CreateSaveFolder();
        savesDirectoryPath = Application.persistentDataPath + "/Saves";
	}
	

	void Start () 
    {
	    
	}
	

	void Update () 
    {

	}
    
    public void FireSaveEvent()
    {
        // Each list is replaced before the event so nothing from an earlier save is kept.
        // GetListForScene has to return an entry here, which InitializeList ensures for the active
        // scene.
        GetListForScene().savedObjects = new List<SavedObject>();
        GetListForScene().savedBattlestationIcons = new List<SavedBattlestationIcon>();
        GetListForScene().savedFighters = new List<SavedFighter>();
        GetListForScene().savedBattlestation = new List<SavedBattlestation>();
        GetListForScene().savedCapturePoints = new List<SavedCapturePoint>();
        GetListForScene().savedEnemyAIControllers = new List<SavedEnemyAIController>();
        GetListForScene().savedDesignedUnits = new List<SavedDesignedUnit>();
        GetListForScene().savedGlobalTurretSettings = new List<SavedGlobalTurretSettings>();
        GetListForScene().savedEnvironmentalEvents = new List<SavedEnvironmentalEvent>();
        GetListForScene().savedResourceEvents = new List<SavedResourceEvent>();
        GetListForScene().savedResearchObjects = new List<SavedResearchObject>();

        // An event with no subscribers is null, so invoking it unchecked would throw a
        // NullReferenceException.
        if (SaveEvent != null)
        {
            SaveEvent(null, null);
        }
    }

    public void SaveData()
    {
        // With no slot chosen, nothing is written and no folder is made.
        if (saveSlot == SaveSlot.None)
        {
            return;
        }
        string tempSavesFolderLocation = ReturnRightSaveFolder();
        if (!Directory.Exists(tempSavesFolderLocation))
        {
            Directory.CreateDirectory(tempSavesFolderLocation);
        }

        // The event runs first so the active scene's lists are filled before savedLists is
        // serialized below.
        FireSaveEvent();

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream file = File.Create(tempSavesFolderLocation + "/save.binary");
        FileStream file2 = File.Create(tempSavesFolderLocation + "/savedObjects.binary");

        // Player stats are taken from GameController at save time, so this field mirrors whatever
        // was last saved.
        savedPlayerData = GameController.instance.localPlayerData;
        binaryFormatter.Serialize(file, savedPlayerData);
        // Serializes every scene's entry, not only the active scene's.
        binaryFormatter.Serialize(file2, savedLists);

        file.Close();
        file2.Close();
    }

    public void LoadData()
    {
        string tempSavesFolderLocation = ReturnRightSaveFolder();
        // Type resolution during deserialization is handed to LanriTo.AllowedTypesBinder, created
        // from typeof(SaveMaster). Every load in this class sets up its formatter the same way.
        BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new LanriTo.AllowedTypesBinder(typeof(SaveMaster)) };
        // FileMode.Open throws if a file is missing and there is no existence check here. Both
        // files come from one SaveData call on the same slot.
        FileStream file = File.Open(tempSavesFolderLocation + "/save.binary", FileMode.Open);
        FileStream file2 = File.Open(tempSavesFolderLocation + "/savedObjects.binary", FileMode.Open);

        savedPlayerData = (PlayerStatistics)binaryFormatter.Deserialize(file);
        GameController.instance.localPlayerData = savedPlayerData;
        // Replaces the whole list, dropping any entry InitializeList added before the load.
        savedLists = (List<SavedObjectList>)binaryFormatter.Deserialize(file2);

        file.Close();
        file2.Close();
    }

    /// <summary>
    /// There is no None check here, so with SaveSlot.None this writes into the skirmish folder
    /// through the fallback in ReturnRightSaveFolder.
    /// </summary>
    public void SaveMapData()
    {
        string tempSavesFolderLocation = ReturnRightSaveFolder();
        if (!Directory.Exists(tempSavesFolderLocation))
        {
            Directory.CreateDirectory(tempSavesFolderLocation);
        }

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream file3 = File.Create(tempSavesFolderLocation + "/savedMapObjects.binary");
        FileStream file4 = File.Create(tempSavesFolderLocation + "/savedLevelData.binary");

        // Both values are read from LevelData.instance as they are now. SaveInSectorPlay calls
        // CreateLevelDataSettings just before this.
        binaryFormatter.Serialize(file3, LevelData.instance.savedMapSectorInfoList);
        binaryFormatter.Serialize(file4, LevelData.instance.savedLevelDataSettings);

        file3.Close();
        file4.Close();
    }

    public void LoadMapData()
    {
        string tempSavesFolderLocation = ReturnRightSaveFolder();

        // Only the map objects file is checked. savedLevelData.binary is opened on the basis that
        // SaveMapData writes both files together.
        if (!File.Exists(tempSavesFolderLocation + "/savedMapObjects.binary"))
        {
            return;
        }

        BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new LanriTo.AllowedTypesBinder(typeof(SaveMaster)) };
        FileStream file3 = File.Open(tempSavesFolderLocation + "/savedMapObjects.binary", FileMode.Open);
        FileStream file4 = File.Open(tempSavesFolderLocation + "/savedLevelData.binary", FileMode.Open);

        LevelData.instance.savedMapSectorInfoList = (List<SavedMapSectorInfo>)binaryFormatter.Deserialize(file3);
        LevelData.instance.savedLevelDataSettings = (SavedLevelDataSettings)binaryFormatter.Deserialize(file4);

        file3.Close();
        file4.Close();
    }
    
    public void SaveOptionsData()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/settings"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/settings");
        }

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // Options live in one global file, independent of saveSlot.
        FileStream file = File.Create(Application.persistentDataPath + "/settings/savedSettings.binary");

        binaryFormatter.Serialize(file, savedOptionsSettings);

        file.Close();
    }

    /// <summary>
    /// Returns true after loading. When the file is absent it returns false and leaves
    /// savedOptionsSettings as it was, which is a default instance until something assigns it.
    /// </summary>
    public bool LoadOptionsData()
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new LanriTo.AllowedTypesBinder(typeof(SaveMaster)) };
        //check if file exists
        if (File.Exists(Application.persistentDataPath + "/settings/savedSettings.binary"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/settings/savedSettings.binary", FileMode.Open);
            savedOptionsSettings = (SavedOptionsSettings)binaryFormatter.Deserialize(file);
            file.Close();
            return true;
        }
        return false;
    }

    public void SaveInSectorPlay()
    {
        // The order matters. The active scene's entry must exist before SaveData fires the event,
        // and the level settings must be rebuilt before SaveMapData serializes them.
        InitializeList();
        SaveData();
        LevelData.instance.CreateLevelDataSettings();
        SaveMapData();
    }

    public void SaveGameStats()
    {
        //for now we save into the generic not specific to skirmish or sector play

        if (!Directory.Exists(Application.persistentDataPath + "/Saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves/stats"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves/stats");
        }

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // Stats go to one shared file under Saves/stats whatever saveSlot holds.
        FileStream file = File.Create(Application.persistentDataPath + "/Saves/stats/gameStats.binary");

        binaryFormatter.Serialize(file, GameStats.instance.savedGameStats);

        file.Close();
    }

    public void LoadGameStats()
    {
        //check if the file already exists
        BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new LanriTo.AllowedTypesBinder(typeof(SaveMaster)) };
        // If the file is missing, GameStats keeps its current savedGameStats.
        if (File.Exists(Application.persistentDataPath + "/Saves/stats/gameStats.binary"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/Saves/stats/gameStats.binary", FileMode.Open);

            GameStats.instance.savedGameStats = (SavedGameStats)binaryFormatter.Deserialize(file);

            file.Close();
        }
    }

    public bool CheckIfSaveExists()
    {
        string tempSavesFolderLocation = ReturnRightSaveFolder();

        // Uses savedMapObjects.binary as the marker. Only SaveMapData writes it, so SaveData on
        // its own does not make this return true.
        if (File.Exists(tempSavesFolderLocation + "/savedMapObjects.binary"))
        {
            return true;
        }
        return false;
    }

    public bool CheckIfSaveSlotInUse(int index)
    {
        string tempSavesFolderLocation = Application.persistentDataPath + "/Saves";
        string slotNumber = index.ToString();
        // The index is put straight into the folder name, so 2 gives Saves/slot2. CreateSaveFolder
        // only makes slot1 to slot4, and 0 gives slot0 rather than the skirmish folder.
        string tempSavesFolderLocation2 = tempSavesFolderLocation + "/slot" + slotNumber;

        if (File.Exists(tempSavesFolderLocation2 + "/savedLevelData.binary"))
        {
            return true;
        }
        return false;
    }

    public string GetDifficultyFromSavedLevelData(int index)
    {
        string returnString = string.Empty;

        string tempSavesFolderLocation = Application.persistentDataPath + "/Saves";
        string slotNumber = index.ToString();
        string tempSavesFolderLocation2 = tempSavesFolderLocation + "/slot" + slotNumber;

        if (File.Exists(tempSavesFolderLocation2 + "/savedLevelData.binary"))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new LanriTo.AllowedTypesBinder(typeof(SaveMaster)) };
            FileStream file4 = File.Open(tempSavesFolderLocation2 + "/savedLevelData.binary", FileMode.Open);
            // Deserializes the whole settings object just to read mainDifficulty. When the slot
            // has no file, an empty string is returned.
            SavedLevelDataSettings tempSavedLevelDataSettings = (SavedLevelDataSettings)binaryFormatter.Deserialize(file4);
            returnString = tempSavedLevelDataSettings.mainDifficulty;
            file4.Close();
        }

        return returnString;
    }

    /// <summary>
    /// Creates the same folder set that ReturnRightSaveFolder, SaveOptionsData and SaveGameStats
    /// build paths into.
    /// </summary>
    private void CreateSaveFolder()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/settings"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/settings");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves/stats"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves/stats");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves/skirmish"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves/skirmish");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves/slot1"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves/slot1");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves/slot2"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves/slot2");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves/slot3"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves/slot3");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/Saves/slot4"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves/slot4");
        }

    }

    /// <summary>
    /// Skirmish returns the skirmish path directly, and None reaches the same path through the
    /// final return.
    /// </summary>
    private string ReturnRightSaveFolder()
    {
        if (saveSlot == SaveSlot.Skirmish)
        {
            return Application.persistentDataPath + "/Saves/skirmish";
        }
        else if (saveSlot == SaveSlot.Slot1)
        {
            return Application.persistentDataPath + "/Saves/slot1";
        }
        else if (saveSlot == SaveSlot.Slot2)
        {
            return Application.persistentDataPath + "/Saves/slot2";
        }
        else if (saveSlot == SaveSlot.Slot3)
        {
            return Application.persistentDataPath + "/Saves/slot3";
        }
        else if (saveSlot == SaveSlot.Slot4)
        {
            return Application.persistentDataPath + "/Saves/slot4";
        }

        return Application.persistentDataPath + "/Saves/skirmish";
    }

    public void InitializeList()
    {
        if (savedLists == null)
        {
            print("Saved ship list was null");
            savedLists = new List<SavedObjectList>();
        }

        bool foundScene = false;
        for (int i = 0; i < savedLists.Count; i++)
        {
            // Only whether a match exists is needed, so an entry is added for a scene at most once
            // and the loop never creates duplicates.
            if (savedLists[i].sceneID == UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex)
            {
                foundScene = true;
            }
        }

        if (!foundScene)
        {
            // The new entry is keyed by the active build index so that GetListForScene finds it
            // afterwards.
            SavedObjectList tempSavedShipList = new SavedObjectList(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            savedLists.Add(tempSavedShipList);
        }
    }
    
    public SavedObjectList GetListForScene()
    {
        // Returns the first entry whose sceneID matches the active build index. It returns null
        // when InitializeList has not yet added one.
        for (int i = 0; i < savedLists.Count; i++)
        {
            if (savedLists[i].sceneID == UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex)
            {
                return savedLists[i];
            }
        }
        return null;
    }

    /// <summary>
    /// //checking and reducing file size section
    /// </summary>
    public void CompressSavesDirectory()
    {
        // Writes saves.gz inside the same directory it compresses. The callback only logs each
        // file name to the console.
        UnityExtensions.CompressDirectory(savesDirectoryPath, savesDirectoryPath + "/saves.gz", delegate(string fileName)
        {
            System.Console.WriteLine("Compressing {0}...", fileName);
        });
    }
    
    public bool DeCompressSavesDirectory()
    {
        // Extracts saves.gz back into the saves directory and passes on the bool returned by
        // DecompressToDirectory.
        return UnityExtensions.DecompressToDirectory(savesDirectoryPath + "/saves.gz", savesDirectoryPath, delegate(string fileName)
        {
            System.Console.WriteLine("DeCompressing {0}...", fileName);
        });
    }

    /// <summary>
    /// Set in Awake to persistentDataPath plus "/Saves", and null until some SaveMaster has woken.
    /// </summary>
    public static string savesDirectoryPath;
}
