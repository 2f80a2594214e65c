using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CapturePointScript : MonoBehaviour
{
    public CapturePointType capturePointType;                   //capturepoint type, standard or special, special is used for Tutorial
    public GameController.Faction ownedByFaction;               //which faction owns the capture point
    public GameController.Faction isBeingCapturedBy;            //which faction capture the capturepoint, neutral if no faction with units in area

    private GameController.Faction previousIsBeingCapturedBy;   //used to reset influences when the capturing faction changes

    //used to randomize capture point position, for level generation
    public bool positionRandomized;

    public Color assetColor;        // used to change the asset tint based on faction
    public float startScale;        // asset sprite starting scale, used for PingPongScaling()
    public float maxScale;          // used as asset sprite max ending scale, used for PingPongScaling()
    private Vector3 newScale;       // used if PingPongScaling() is used, changing asset sprite scale based on PingPongScaling()
    public float captureRange;      // if units enter this range, it will start to capture
    public float captureTime;       // influence time needed until capturepoint changes ownership to a different faction

    public Color neutralColor;      // Capturepoint color if it doesn't belong to any faction
    public Color playerColor;       // capturepoint color if it belongs to the player
    public Color enemyColor;        // capturepoint color if it belongs to the enemy
    public Color schillaeColor;     // capturepoint color if it belongs to the schillae faction
    public Color trolgarColor;      // capturepoint color if it belongs to the trolgar faction
    public Color celestialColor;    // capturepoint color if it belongs to the celestial faction
    public Color unknownColor;      // capturepoint color if it belongs to the unknown faction
    public Color wandererColor;     // capturepoint color if it belongs to the wanderer faction
    public Color guardianColor;     // capturepoint color if it belongs to the guardian faction
    

    public float nearbyCapturePointVicinityRange;   // a reference to how close the capturepoint wants to generate to other capturepoints
    public float nearbyVicinityRange;               // used to put all units in nearby vicinity in a list for units that can see this capturepoint

    public float cashPerSecond;     // used to generate cash if faction owns the capture point
    public float upgrPerSecond;     // used to generate upgrade points if faction owns the capture point

    public float tempUpgrdHolder;   // used to hold generated upgrade points if amount generated is lower than 1, once temp holder is higher than 1, will be counted as generated and reset tempholder to 0
    public float tempCashHolder;    // used to hold generated bonus cash, once temp holder is higher than 10, will be counted as generated and reset tempholder to 0

    public GameObject buildPositions; // used as reference to get all build positions

    //UNITS CURRENTLY INFLUENCING CAPTURE POINT
    private int playerUnitsInCaptureRange;                      //player Units currently in capture range 
    private int schillaeUnitsInCaptureRange;                    //schillae Units currently in capture range 
    private int trolgarUnitsInCaptureRange;                     //trolgar Units currently in capture range 
    private int celestialUnitsInCaptureRange;                   //celestial Units currently in capture range 
    private int wandererUnitsInCaptureRange;                    //wanderer Units currently in capture range 
    private int unknownUnitsInCaptureRange;                     //unknown Units currently in capture range 
    private int guardianUnitsInCaptureRange;                    //guardian Units currently in capture range 

    public float scanTime;                          // time before capturepoint will update
    private float nextScan;                         // sets nextScan to Time.time + scanTime and is used in Update()

    private float enemyInfluence;                   // Unused enemy influence, 
    private float playerInfluence;                  // how long player has been capturing this point
    public float schillaeInfluence;                 // how long schillae has been capturing this point
    public float trolgarInfluence;                  // how long trolgar has been capturing this point
    private float celestialInfluence;               // how long celestial has been capturing this point
    private float wandererInfluence;                // how long wanderer has been capturing this point
    private float unknownInfluence;                 // how long unknown has been capturing this point
    private float guardianInfluence;                // how long guardian has been capturing this point

    private int factionsWithLargestAmountInCaptureRange;    // used to check how many factions has largest amount in capture range

    //Revealer script
    private Revealer revealer;                      // Revealer script that reveals the area around player-owned capture points

    //particle effects, shown when a faction is capturing a capture point
    private ParticleSystem captureParticleEffect;   //particle effect to be called and played when capture point is capturing

    public GameObject guardianTrap;                 //guardiantrap, spawned when a guardian capture point is being captured by any faction
    public bool guardiansSpawned;                   // checks if a guardian has spawned

    //Capturepoint BG
    public GameObject bgMine;                           //reference to BGMine, reference to asset child object
    private GameObject capturePointIndicatorParent;     //reference to BGMine>CapturePointIndicator, reference to asset child object
    private GameObject capturePointLightsParent;        //reference to BGMine>CapturePointLights, reference to asset child object

    private List<SpriteRenderer> indicatorSprites;       // reference to the children sprites of CapturePointIndicator
    private SpriteRenderer lightTop;                     // reference to the "top" light asset
    private Color lightColor;                            // color of top "light"
    private float randomVarianceToPingPong;              // used to ensure that capturepoint assets does not remain in sync on the same level

    //building references
    public GameObject buildTurret;                          // used to access capturePoint build functionality, uses BuildTurretScript.cs

    public int savedGuardianSpawnTierLevel;                 // used for temp save of guardian trap tier level

    public List<GameObject> otherCapturePointsNearby = new List<GameObject>();      //used to check nearby capture points and store in list
    public List<GameObject> unitsInCapturePointRange = new List<GameObject>();      //used to check units in range of capture point
    public List<GameObject> unitsInNearVicinity = new List<GameObject>();           //used to check units in nearby vicinity of capture point (within a certain vicinity range, more than capture range)

    public List<TargetedBy> targetedBy = new List<TargetedBy>();                    //list used to show which units are targeting this capturepoint
    private List<int> tempIntList = new List<int>();                                //list used to help calculate who claims this capture point

    public enum CapturePointType
    {
        Standard,
        Special
    };

    private void Awake()
    {
        bgMine = transform.Find("BGMine").gameObject;
        capturePointIndicatorParent = bgMine.transform.Find("CapturePointIndicator").gameObject;
        capturePointLightsParent = bgMine.transform.Find("CapturePointLights").gameObject;
        indicatorSprites = new List<SpriteRenderer>();

        for (int i = 0; i < capturePointIndicatorParent.transform.childCount; i++)
        {
            indicatorSprites.Add(capturePointIndicatorParent.transform.GetChild(i).GetComponent<SpriteRenderer>());
        }

        // The first child of CapturePointLights is treated as the top light, and its starting
        // color is kept so only alpha changes later.
        lightTop = capturePointLightsParent.transform.GetChild(0).GetComponent<SpriteRenderer>();
        lightColor = lightTop.color;

        newScale = new Vector3(startScale, startScale, 1);
        revealer = GetComponent<Revealer>();

        if (positionRandomized)
        {
            // The int overload excludes the upper bound, so each axis moves by -2 to 2 whole
            // units.
            int randomAddToX = UnityEngine.Random.Range(-2, 3);
            int randomAddToY = UnityEngine.Random.Range(-2, 3);
            transform.position = new Vector3(transform.position.x + randomAddToX, transform.position.y + randomAddToY, transform.position.z);
        }

        buildPositions = transform.Find("BuildPositions").gameObject;
        buildTurret = transform.Find("BuildTurret").gameObject;
        // z is forced to 1 after any random offset, whatever z the point was placed at.
        transform.position = new Vector3(transform.position.x, transform.position.y, 1);
        
        // Random rotation of 0 to 358 degrees. It is saved in bgMineRotationZ.
        bgMine.transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 359)));

    }

    // Use this for initialization
    void Start()
    {
        // Subscribed here and removed in OnDestroy, so a destroyed point is never asked to save.
        SaveMaster.SaveEvent += SaveFunction;
        
        transform.Find("TutorialArrowSprite").gameObject.SetActive(false);
        // One particle instance per point, parented to it and hidden until a faction is capturing.
        captureParticleEffect = Instantiate(Resources.Load("Misc/CaptureSparksEffect2", typeof(ParticleSystem))) as ParticleSystem;
        captureParticleEffect.transform.position = transform.position;
        captureParticleEffect.transform.SetParent(transform);
        captureParticleEffect.transform.localScale = new Vector3(1, 1, 1);
        captureParticleEffect.gameObject.SetActive(false);

        // Needs physics colliders of other points to already exist, which is why this runs in
        // Start rather than Awake.
        CheckOtherCapturePointsNearbyVicinity();

        //sets the nextScan/scanTime
        nextScan = Time.time + scanTime;
        // Offset of 0 to 1 second added to the pulse clock, so points on one level do not pulse in
        // step.
        randomVarianceToPingPong = UnityEngine.Random.Range(0.0f, 1.0f);

        gameObject.AddComponent<MiniMapItem>();
    }

    // Update is called once per frame
    void Update()
    {
        

        // Points not revealed to the player keep their last colors, so ownership changes are not
        // shown on them.
        if (revealer.isRevealedByPlayer == true)
        {
            PingPongAssetAlpha();
        }

        // The scan interval runs on scaled Time.time, so scans stop while the game time is frozen.
        if (Time.time > nextScan)
        {
            // previousIsBeingCapturedBy is only updated inside CalculateInfluenceFaction. Any
            // change of capturer therefore wipes every faction's progress at the start of the next
            // scan. That includes a change to Neutral when the range empties. Progress gained in
            // the scan where the capturer changed is also discarded here.
            if (isBeingCapturedBy != previousIsBeingCapturedBy)
            {
                ResetInfluences();
            }

            BuildTargetedByList();

            //check units nearby, not in range
            CheckAddShipUnitsNearbyVicinity();

            //check units in range 
            CheckAddUnitInCaptureRange();

            //removes unit from lists (in range/nearby) if unit is destroyed
            ClearCaptureListOfDestroyedUnits();

            // The per-faction counts are recomputed inside CalculateInfluenceFaction when units
            // are in range.
            playerUnitsInCaptureRange = 0;
            //if units are detected in range
            if (unitsInCapturePointRange.Count > 0)
            {
                CalculateInfluenceFaction();
                FireGuardianTrap();
            }
            else
            {
                isBeingCapturedBy = GameController.Faction.Neutral;
            }

            //check if a faction is capturing
            if (isBeingCapturedBy != GameController.Faction.Neutral)
            {
                // This runs before the ownership checks below, so influence gained in this scan
                // can already flip the owner in the same scan.
                StartCoroutine(CapturePoint(scanTime));
            }

            //check if schillae has progress above capture time, if true, change ownership
            if (schillaeInfluence > captureTime && ownedByFaction != GameController.Faction.Schillae)
            {
                assetColor = schillaeColor;
                ClearRevealedUnitsList();
                ownedByFaction = GameController.Faction.Schillae;
                SetBuildTurretTintColor();
                CheckUIWhenOwnerChanged();

            }//check if trolgar has progress above capture time, if true, change ownership
            else if (trolgarInfluence > captureTime && ownedByFaction != GameController.Faction.Trolgar)
            {
                assetColor = trolgarColor;
                ClearRevealedUnitsList();
                ownedByFaction = GameController.Faction.Trolgar;
                SetBuildTurretTintColor();
                CheckUIWhenOwnerChanged();
            }//check if celestial has progress above capture time, if true, change ownership
            else if (celestialInfluence > captureTime && ownedByFaction != GameController.Faction.Celestial)
            {
                assetColor = celestialColor;
                ClearRevealedUnitsList();
                ownedByFaction = GameController.Faction.Celestial;
                SetBuildTurretTintColor();
                CheckUIWhenOwnerChanged();

            }//check if wanderer has progress above capture time, if true, change ownership
            else if (wandererInfluence > captureTime && ownedByFaction != GameController.Faction.Wanderer)
            {
                assetColor = wandererColor;
                ClearRevealedUnitsList();
                ownedByFaction = GameController.Faction.Wanderer;
                SetBuildTurretTintColor();
                CheckUIWhenOwnerChanged();
            }//check if unknown has progress above capture time, if true, change ownership
            else if (unknownInfluence > captureTime && ownedByFaction != GameController.Faction.Unknown)
            {
                assetColor = unknownColor;
                ClearRevealedUnitsList();
                ownedByFaction = GameController.Faction.Unknown;
                SetBuildTurretTintColor();
                CheckUIWhenOwnerChanged();
            }//check if player has progress above capture time, if true, change ownership
            else if (playerInfluence > captureTime && ownedByFaction != GameController.Faction.Player)
            {
                assetColor = playerColor;
                ClearRevealedUnitsList();
                ownedByFaction = GameController.Faction.Player;
                SetBuildTurretTintColor();
                CheckUIWhenOwnerChanged();
                if (LevelData.instance != null)
                {
                    // Capturing a point during tutorial Stage21 advances the tutorial as if OK had
                    // been pressed.
                    if (LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial && TutorialController.instance.tutorialStage == TutorialController.TutorialStage.Stage21)
                        TutorialController.instance.OnClickOk();
                }
            }//check if guardian has progress above capture time, if true, change ownership
            else if (guardianInfluence > captureTime && ownedByFaction != GameController.Faction.Guardian)
            {
                assetColor = guardianColor;
                ClearRevealedUnitsList();
                ownedByFaction = GameController.Faction.Guardian;
                SetBuildTurretTintColor();
                CheckUIWhenOwnerChanged();
            }

            SetCaptureEffect();
            

            GenerateResources();
            SetRevealed();

            nextScan = Time.time + scanTime;
        }
    }


    private void FireGuardianTrap()
    {
        //check if owned by guardian and capturepoint is being captured by a faction, if true, spawn units
        if (ownedByFaction == GameController.Faction.Guardian && isBeingCapturedBy != GameController.Faction.Neutral
            && guardianTrap != null && !guardiansSpawned)
        {
            guardianTrap.GetComponent<UnitSpawn>().SpawnUnits();
            guardiansSpawned = true;
        }
    }

    //pulses the alpha of the indicator sprites and the top light
    private void PingPongAssetAlpha()
    {

        // The indicator alpha swings between 0.6 and 1.0. PingPong over 0.4 at rate 0.1 gives a
        // full cycle of 8 seconds. It uses realtimeSinceStartup, so it keeps pulsing while game
        // time is paused.
        assetColor.a = Mathf.PingPong((Time.realtimeSinceStartup+randomVarianceToPingPong) * 0.1f, 0.4f) + 0.6f;

        for (int i = 0; i < indicatorSprites.Count; i++)
        {
            indicatorSprites[i].color = assetColor;
        }

        // The top light alpha swings between 0 and 0.8, with a full cycle of 1.6 / 0.3, about 5.3
        // seconds.
        lightColor.a = Mathf.PingPong((Time.realtimeSinceStartup+ randomVarianceToPingPong) * 0.3f, 0.8f);
        lightTop.color = lightColor;
    }

    private void PingPongScaling()
    {
        // Scale ranges from startScale to maxScale. maxScale must not be below startScale for the
        // range to make sense.
        newScale = new Vector3(startScale + Mathf.PingPong(Time.realtimeSinceStartup * 0.02f, maxScale - startScale),
            startScale + Mathf.PingPong(Time.realtimeSinceStartup * 0.02f, maxScale - startScale), 1);

        transform.localScale = newScale;

    }

    private void ChangeColor(Color colorToChangeTo)
    {
        Color.Lerp(assetColor, colorToChangeTo, captureTime);
    }

    /// <summary>
    /// Sets the color directly with no fade. Owner values not listed leave assetColor unchanged.
    /// </summary>
    public void SetAssetColor()
    {
        //sets the asset color based on ownership state
        if (ownedByFaction == GameController.Faction.Player)
            assetColor = playerColor;
        else if (ownedByFaction == GameController.Faction.Schillae)
            assetColor = schillaeColor;
        else if (ownedByFaction == GameController.Faction.Trolgar)
            assetColor = trolgarColor;
        else if (ownedByFaction == GameController.Faction.Celestial)
            assetColor = celestialColor;
        else if (ownedByFaction == GameController.Faction.Wanderer)
            assetColor = wandererColor;
        else if (ownedByFaction == GameController.Faction.Unknown)
            assetColor = unknownColor;
        else if (ownedByFaction == GameController.Faction.Guardian)
            assetColor = guardianColor;
        else if (ownedByFaction == GameController.Faction.Neutral)
            assetColor = neutralColor;
    }

    private void ClearCaptureListOfDestroyedUnits()
    {
        //check if list has entries
        if(unitsInCapturePointRange.Count > 0)
        {
            for(int i = 0; i < unitsInCapturePointRange.Count; i++)
            {
                if (unitsInCapturePointRange[i] == null)
                    unitsInCapturePointRange.Remove(unitsInCapturePointRange[i]);
            }
        }
    }

    private void CheckAddShipUnitsNearbyVicinity()
    {
        unitsInNearVicinity.Clear();
        if(nearbyVicinityRange > 0)
        {
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, nearbyVicinityRange);

            for (int i = 0; i < cols.Length; i++)
            {
                // ShipUnit sits on a child collider, so the parent unit root is stored. Units
                // whose root is tagged Fighter never count.
                if(cols[i].GetComponent<ShipUnit>() != null)
                {
                    if (cols[i].transform.parent.tag != "Fighter")
                        unitsInNearVicinity.Add(cols[i].transform.parent.gameObject);
                }
                    
                
            }

        }
    }

    private void CheckAddUnitInCaptureRange()
    {
        // Rebuilt from scratch every scan, so units that left range drop out.
        unitsInCapturePointRange.Clear();
        if (nearbyVicinityRange > 0)
        {
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, captureRange);

            for (int i = 0; i < cols.Length; i++)
            {
                
                // Same filter as the vicinity scan: the parent root is stored, and Fighter-tagged
                // roots are skipped.
                if (cols[i].GetComponent<ShipUnit>() != null)
                {
                    if (cols[i].transform.parent.tag != "Fighter")
                        unitsInCapturePointRange.Add(cols[i].transform.parent.gameObject);
                }

            }
        }
    }

    private void CheckOtherCapturePointsNearbyVicinity()
    {
        unitsInNearVicinity.Clear();
        if (nearbyCapturePointVicinityRange > 0)
        {
            // Runs once from Start, so capture points moved afterwards are not reflected in
            // otherCapturePointsNearby.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, nearbyCapturePointVicinityRange);

            for (int i = 0; i < cols.Length; i++)
            {
                // Excludes this point's own collider.
                if (cols[i].tag == "CapturePoint")
                    if (cols[i].gameObject != this.gameObject)
                        otherCapturePointsNearby.Add(cols[i].gameObject);
            }

        }
    }

    /// <summary>
    /// Records the faction and tier of every MoveIcon within captureRange, i.e. move orders that
    /// end on this point. It is cleared and rebuilt each scan.
    /// </summary>
    private void BuildTargetedByList()
    {
        targetedBy.Clear();
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, captureRange);

        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].tag == "MoveIcon")
            {
                TargetedBy movedTowardCapturePoint = new TargetedBy();
                movedTowardCapturePoint.faction = cols[i].GetComponent<MoveIconScript>().faction; 
                movedTowardCapturePoint.unitTier = cols[i].GetComponent<MoveIconScript>().unitTier;
                targetedBy.Add(movedTowardCapturePoint);
            }
        }

    }

    private void CalculateInfluenceFaction()
    {
        tempIntList.Clear();
        factionsWithLargestAmountInCaptureRange = 0;
        schillaeUnitsInCaptureRange = 0;
        playerUnitsInCaptureRange = 0;
        trolgarUnitsInCaptureRange = 0;
        celestialUnitsInCaptureRange = 0;
        wandererUnitsInCaptureRange = 0;
        unknownUnitsInCaptureRange = 0;
        guardianUnitsInCaptureRange = 0;

        //first check how many belongs to what faction
        for (int i = 0; i < unitsInCapturePointRange.Count; i++)
        {
            // Each entry must be a unit root with a child named "ShipSprite" carrying ShipUnit.
            // Otherwise Find returns null and GetComponent throws.
            if (unitsInCapturePointRange[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction
                == GameController.Faction.Schillae)
            {
                schillaeUnitsInCaptureRange++;
            }
            if (unitsInCapturePointRange[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction
                == GameController.Faction.Trolgar)
            {
                trolgarUnitsInCaptureRange++;
            }
            if (unitsInCapturePointRange[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction
                == GameController.Faction.Celestial)
            {
                celestialUnitsInCaptureRange++;
            }
            if (unitsInCapturePointRange[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction
                == GameController.Faction.Wanderer)
            {
                wandererUnitsInCaptureRange++;
            }
            if (unitsInCapturePointRange[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction
                == GameController.Faction.Unknown)
            {
                unknownUnitsInCaptureRange++;
            }
            if (unitsInCapturePointRange[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction
                == GameController.Faction.Player)
            {
                playerUnitsInCaptureRange++;
            }
            if (unitsInCapturePointRange[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().faction
                == GameController.Faction.Guardian)
            {
                guardianUnitsInCaptureRange++;
            }
        }


        //next check which faction is dominating (has most units)
        int dominatingFactionUnitAmount = Mathf.Max(new int[] { schillaeUnitsInCaptureRange, trolgarUnitsInCaptureRange, celestialUnitsInCaptureRange,
            wandererUnitsInCaptureRange, unknownUnitsInCaptureRange, playerUnitsInCaptureRange, guardianUnitsInCaptureRange });

        tempIntList.Add(schillaeUnitsInCaptureRange);
        tempIntList.Add(trolgarUnitsInCaptureRange);
        tempIntList.Add(celestialUnitsInCaptureRange);
        tempIntList.Add(wandererUnitsInCaptureRange);
        tempIntList.Add(unknownUnitsInCaptureRange);
        tempIntList.Add(playerUnitsInCaptureRange);
        tempIntList.Add(guardianUnitsInCaptureRange);

        // Counts how many factions share the largest unit count.
        for(int i = 0; i < tempIntList.Count; i++)
        {
            if (tempIntList[i] == dominatingFactionUnitAmount)
                factionsWithLargestAmountInCaptureRange++;
        }

        // Stored before the new capturer is chosen, so the next scan can see that the capturer
        // changed and reset influences.
        previousIsBeingCapturedBy = isBeingCapturedBy;
        //if factionsWithLargestAmountInCaptureRange is 1, then only one faction has largest amount in range
        if(factionsWithLargestAmountInCaptureRange == 1)
        {
            if (schillaeUnitsInCaptureRange == dominatingFactionUnitAmount)
            {
                isBeingCapturedBy = GameController.Faction.Schillae;
                // The owner holding the majority blocks capture rather than adding influence to
                // itself.
                if (ownedByFaction == GameController.Faction.Schillae)
                {
                    isBeingCapturedBy = GameController.Faction.Neutral;
                }
            }
            else if (trolgarUnitsInCaptureRange == dominatingFactionUnitAmount)
            {
                isBeingCapturedBy = GameController.Faction.Trolgar;
                if (ownedByFaction == GameController.Faction.Trolgar)
                {
                    isBeingCapturedBy = GameController.Faction.Neutral;
                }
            }
            else if (celestialUnitsInCaptureRange == dominatingFactionUnitAmount)
            {
                isBeingCapturedBy = GameController.Faction.Celestial;
                if (ownedByFaction == GameController.Faction.Celestial)
                {
                    isBeingCapturedBy = GameController.Faction.Neutral;
                }
            }
            else if (wandererUnitsInCaptureRange == dominatingFactionUnitAmount)
            {
                isBeingCapturedBy = GameController.Faction.Wanderer;
                if (ownedByFaction == GameController.Faction.Wanderer)
                {
                    isBeingCapturedBy = GameController.Faction.Neutral;
                }
            }
            else if (unknownUnitsInCaptureRange == dominatingFactionUnitAmount)
            {
                isBeingCapturedBy = GameController.Faction.Unknown;
                if (ownedByFaction == GameController.Faction.Unknown)
                {
                    isBeingCapturedBy = GameController.Faction.Neutral;
                }
            }
            else if (playerUnitsInCaptureRange == dominatingFactionUnitAmount)
            {
                isBeingCapturedBy = GameController.Faction.Player;
                if (ownedByFaction == GameController.Faction.Player)
                {
                    isBeingCapturedBy = GameController.Faction.Neutral;
                }
            }
            else if (guardianUnitsInCaptureRange == dominatingFactionUnitAmount)
            {
                isBeingCapturedBy = GameController.Faction.Guardian;
                if (ownedByFaction == GameController.Faction.Guardian)
                {
                    isBeingCapturedBy = GameController.Faction.Neutral;
                }
            }
        }
        else
        {
            isBeingCapturedBy = GameController.Faction.Neutral;
        }
    }

    /// <summary>
    /// If the canvas is showing this point, its build panel and area are hidden, so they must be
    /// reopened under the new owner.
    /// </summary>
    private void CheckUIWhenOwnerChanged()
    {

        //check if capturepoint canvas is open while requiring buildUI update
        if(CapturePointCanvasScript.instance != null && CapturePointCanvasScript.instance.capturePoint == this.gameObject)
        {
            if(CapturePointCanvasScript.instance.capturePointBuildCanvas.activeSelf == true)
                CapturePointCanvasScript.instance.capturePointBuildCanvas.SetActive(false);

            if (CapturePointCanvasScript.instance.capturePointArea.activeSelf == true)
                CapturePointCanvasScript.instance.capturePointArea.SetActive(false);
        }

        
    }


    /// <summary>
    /// Clears every faction's progress, not only the previous capturer's.
    /// </summary>
    private void ResetInfluences()
    {
        //set all influences to 0
        enemyInfluence = 0;
        playerInfluence = 0;
        schillaeInfluence = 0;
        trolgarInfluence = 0;
        celestialInfluence = 0;
        wandererInfluence = 0;
        unknownInfluence = 0;
        guardianInfluence = 0;
    }

    /// <summary>
    /// Runs once per scan, so amounts are per second times scanTime. AI factions receive the exact
    /// float amounts with no truncation and no bonus. Neutral and other factions receive nothing.
    /// </summary>
    private void GenerateResources()
    {
        if (ownedByFaction == GameController.Faction.Player)
        {
            // The base cash is truncated each scan. For example, 5 per second with a 0.5 scanTime
            // adds (int)2.5 = 2.
            GameController.instance.localPlayerData.currentCash += (int)(cashPerSecond * scanTime);
            if (LevelData.instance != null)
                LevelData.instance.scrapCollected += (int)(cashPerSecond * scanTime);

            // Bonus cash builds up as a float and is paid only above 10. Whatever remains above
            // the whole number is dropped when the holder resets to 0. For example, with
            // cashPerSecond 5, scanTime 0.5, research bonus 0.2 and resource bonus 0.1, each scan
            // adds 0.75. After 14 scans the holder is 10.5, so 10 is paid.
            tempCashHolder += (ResearchController.instance.researchCashUpgrdBonus * (cashPerSecond * scanTime)) + (GameController.instance.localPlayerData.resourceBonus * (cashPerSecond * scanTime));
            if (tempCashHolder > 10)
            {
                GameController.instance.localPlayerData.currentCash += (int)tempCashHolder;
                if (LevelData.instance != null)
                    LevelData.instance.scrapCollected += (int)tempCashHolder;

                tempCashHolder = 0;
            }

            // Base and bonus upgrade points build up together and are paid as a whole number once
            // above 1, and the rest is dropped. For example, 1 per second with scanTime 0.5 and
            // bonuses of 0.2 and 0.1 adds 0.65 per scan. After 2 scans the holder is 1.3, so 1
            // point is paid.
            tempUpgrdHolder += upgrPerSecond * scanTime;
            tempUpgrdHolder += (upgrPerSecond * scanTime * ResearchController.instance.researchCashUpgrdBonus) + (GameController.instance.localPlayerData.resourceBonus * (upgrPerSecond * scanTime));
            if (tempUpgrdHolder > 1)
            {
                GameController.instance.localPlayerData.currentUpgradePoints += (int)tempUpgrdHolder;
                tempUpgrdHolder = 0;
            }
        }
        // An owner whose AI controller is null gets no resources. The AIController.instance itself
        // must exist whenever an AI faction owns the point.
        if (ownedByFaction == GameController.Faction.Schillae)
        {
            if (AIController.instance.schillaeAIController != null)
            {
                AIController.instance.schillaeAIController.cash += cashPerSecond * scanTime;
                AIController.instance.schillaeAIController.upgradePoints += upgrPerSecond * scanTime;
            }
        }
        if (ownedByFaction == GameController.Faction.Trolgar)
        {
            if (AIController.instance.trolgarAIController != null)
            {
                AIController.instance.trolgarAIController.cash += cashPerSecond * scanTime;
                AIController.instance.trolgarAIController.upgradePoints += upgrPerSecond * scanTime;
            }
        }
        if (ownedByFaction == GameController.Faction.Celestial)
        {
            if (AIController.instance.celestialAIController != null)
            {
                AIController.instance.celestialAIController.cash += cashPerSecond * scanTime;
                AIController.instance.celestialAIController.upgradePoints += upgrPerSecond * scanTime;
            }
        }
        if (ownedByFaction == GameController.Faction.Unknown)
        {
            if (AIController.instance.unknownAIController != null)
            {
                AIController.instance.unknownAIController.cash += cashPerSecond * scanTime;
                AIController.instance.unknownAIController.upgradePoints += upgrPerSecond * scanTime;
            }
        }
        if (ownedByFaction == GameController.Faction.Wanderer)
        {
            if (AIController.instance.wandererAIController != null)
            {
                AIController.instance.wandererAIController.cash += cashPerSecond * scanTime;
                AIController.instance.wandererAIController.upgradePoints += upgrPerSecond * scanTime;
            }
        }
        if (ownedByFaction == GameController.Faction.Guardian)
        {
            if (AIController.instance.guardianAIController != null)
            {
                AIController.instance.guardianAIController.cash += cashPerSecond * scanTime;
                AIController.instance.guardianAIController.upgradePoints += upgrPerSecond * scanTime;
            }
        }
    }

    /// <summary>
    /// Called every scan, so the revealer follows ownership within one scan of a change.
    /// </summary>
    private void SetRevealed()
    {
        //if player owns this capturepoint, then it should reveal its surroundings
        if (ownedByFaction == GameController.Faction.Player)
        {
            revealer.EnableRevealer();
        }
        else
        {
            revealer.DisableRevealer();
        }
    }

    private void ClearRevealedUnitsList()
    {
        revealer.ClearRevealedUnitList();
    }

    private void SetCaptureEffect()
    {
        var mainEffect = captureParticleEffect.main;

        // The effect shows whenever any faction is capturing. Its color is only updated for the
        // factions listed below.
        if (isBeingCapturedBy == GameController.Faction.Neutral)
        {
            captureParticleEffect.gameObject.SetActive(false);
        }
        else
        {
            captureParticleEffect.gameObject.SetActive(true);
        }

        if (isBeingCapturedBy == GameController.Faction.Player)
        {
            mainEffect.startColor = playerColor;
        }
        else if (isBeingCapturedBy == GameController.Faction.Schillae)
        {
            mainEffect.startColor = schillaeColor;
        }
        else if (isBeingCapturedBy == GameController.Faction.Trolgar)
        {
            mainEffect.startColor = trolgarColor;
        }
        else if (isBeingCapturedBy == GameController.Faction.Celestial)
        {
            mainEffect.startColor = celestialColor;
        }
        else if (isBeingCapturedBy == GameController.Faction.Wanderer)
        {
            mainEffect.startColor = wandererColor;
        }
        else if (isBeingCapturedBy == GameController.Faction.Unknown)
        {
            mainEffect.startColor = unknownColor;
        }
        else if (isBeingCapturedBy == GameController.Faction.Guardian)
        {
            mainEffect.startColor = guardianColor;
        }
    }

    //changes build turret gameObject color based on factions
    public void SetBuildTurretTintColor()
    {
        // A Neutral owner leaves the turret tint as it was.
        BuildTurretScript buildTurretScript = transform.Find("BuildTurret").GetComponent<BuildTurretScript>();
        if (ownedByFaction == GameController.Faction.Player)
        {
            buildTurretScript.SetTintColors(playerColor);
        }
        else if (ownedByFaction == GameController.Faction.Schillae)
        {
            buildTurretScript.SetTintColors(schillaeColor);
        }
        else if (ownedByFaction == GameController.Faction.Trolgar)
        {
            buildTurretScript.SetTintColors(trolgarColor);
        }
        else if (ownedByFaction == GameController.Faction.Celestial)
        {
            buildTurretScript.SetTintColors(celestialColor);
        }
        else if (ownedByFaction == GameController.Faction.Wanderer)
        {
            buildTurretScript.SetTintColors(wandererColor);
        }
        else if (ownedByFaction == GameController.Faction.Unknown)
        {
            buildTurretScript.SetTintColors(unknownColor);
        }
        else if (ownedByFaction == GameController.Faction.Guardian)
        {
            buildTurretScript.SetTintColors(guardianColor);
        }
    }

    private void OnMouseOver()
    {
        // The button cursor only appears over points the player can see. Leaving always resets it.
        if (revealer.isRevealedByPlayer)
        {
            MouseCursorHelper.instance.SetMouseCursor(MouseCursorHelper.MouseCursor.OnButton);
        }
    }
    private void OnMouseExit()
    {
        MouseCursorHelper.instance.ResetMouseCursor();
    }

    /// <summary>
    /// Influence is added to whichever faction is in isBeingCapturedBy when this runs. The loop has
    /// no yield inside it, so it runs to the end inside the StartCoroutine call. The total added is
    /// about timeToInfluence, overshooting by less than one deltaTime. For example, with scanTime
    /// 0.5 and deltaTime 0.016 it runs 32 passes and adds 0.512.
    /// </summary>
    IEnumerator CapturePoint(float timeToInfluence)
    {

        float time = 0;
        while (time < timeToInfluence)
        {
            if (isBeingCapturedBy == GameController.Faction.Schillae)
            {
                schillaeInfluence += Time.deltaTime;
            }
            else if(isBeingCapturedBy == GameController.Faction.Trolgar)
            {
                trolgarInfluence += Time.deltaTime;
            }
            else if(isBeingCapturedBy == GameController.Faction.Celestial)
            {
                celestialInfluence += Time.deltaTime;
            }
            else if(isBeingCapturedBy == GameController.Faction.Wanderer)
            {
                wandererInfluence += Time.deltaTime;
            }
            else if(isBeingCapturedBy == GameController.Faction.Unknown)
            {
                unknownInfluence += Time.deltaTime;
            }
            else if(isBeingCapturedBy == GameController.Faction.Player)
            {
                playerInfluence += Time.deltaTime;
            }
            else if(isBeingCapturedBy == GameController.Faction.Guardian)
            {
                guardianInfluence += Time.deltaTime;
            }


            // A zero deltaTime would never advance the counter and the loop could not end. The
            // fixed 0.013 step ends it anyway, and adds no influence on those passes. For example,
            // 0.5 / 0.013 gives 39 passes.
            if (Time.deltaTime == 0)
            {
                time += 0.013f;
            }
            else
            {
                time += Time.deltaTime;
            }
                
        }
        yield return true;
    }

    private void OnDestroy()
    {
        SaveMaster.SaveEvent -= SaveFunction;
    }

    // Save Delegate that saves capturepoint gameObject
    void SaveFunction(object sender, System.EventArgs args)
    {
        SavedCapturePoint savedCapturePoint = new SavedCapturePoint();
        savedCapturePoint.siblingIndex = transform.GetSiblingIndex();
        savedCapturePoint.capturePointType = capturePointType.ToString();
        savedCapturePoint.ownedByFaction = ownedByFaction.ToString();
        savedCapturePoint.guardiansSpawned = guardiansSpawned;
        savedCapturePoint.savedGuardianSpawnTierLevel = savedGuardianSpawnTierLevel;


        // Stores the position after any random offset and the forced z of 1.
        savedCapturePoint.positionX = transform.position.x;
        savedCapturePoint.positionY = transform.position.y;
        savedCapturePoint.positionZ = transform.position.z;

        // Stores the random rotation chosen in Awake.
        savedCapturePoint.bgMineRotationZ = bgMine.transform.rotation.eulerAngles.z;

        // The build-turret fields are only written when the queue has entries. They are rewritten
        // on each pass with the same values.
        for (int i = 0; i < buildTurret.GetComponent<BuildTurretScript>().unitsToBuildList.Count; i++)
        {

            SavedObject savedObject = new SavedObject();

            BuildTurretScript tempBuild = buildTurret.GetComponent<BuildTurretScript>();
            tempBuild.unitsToBuildList[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().SetShipObjectSaveValues(savedObject);

            savedCapturePoint.savedBuildTurretQueueObjects.Add(savedObject);
            savedCapturePoint.buildingAtCapturePoint = tempBuild.buildingAtCapturepoint;
            // selectedCapturePointBuildTransform must be set whenever the queue is not empty, or
            // reading its name throws.
            savedCapturePoint.selectedCapturePointBuildTransform = tempBuild.selectedCapturePointBuildTransform.name;
            savedCapturePoint.buildTurretTimesSwitched = tempBuild.timesSwitched;
            savedCapturePoint.buildTurretbuildTimeSpent = tempBuild.buildTimeSpent;

            savedCapturePoint.buildPositionX = tempBuild.positionToBuildAt1.x;
            savedCapturePoint.buildPositionY = tempBuild.positionToBuildAt1.y;
            savedCapturePoint.buildPositionZ = tempBuild.positionToBuildAt1.z;
        }

        SaveMaster.instance.GetListForScene().savedCapturePoints.Add(savedCapturePoint); 
    }
}
