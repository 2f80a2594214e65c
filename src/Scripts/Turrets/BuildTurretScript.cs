/*
 * Builds queued unit prefabs one at a time, driven by a per-frame state machine in Update. For
 * each unit it spawns a half-transparent copy with its turrets, hangars, engine and UI switched
 * off, then sweeps a beam and spark effect between random points on the unit for a fixed number of
 * intervals. When the build completes it restores the unit, registers it for saving and with the
 * parent AI's list, and moves to the next queued prefab. The queue head (unitToBuild) and the live
 * instance (unitUnderConstruction) are shared by every phase. If the live instance is destroyed
 * mid-build, the head is dropped and the machine restarts or idles.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuildTurretScript : MonoBehaviour
{
    /// <summary>
    /// InstantiateUnit, DrawBuildPos and Completed each run for a single frame before changing
    /// phase. Building repeats every frame until its segment deadline passes, and Idle does
    /// nothing.
    /// </summary>
    public enum BuildPhase {Idle, InstantiateUnit, DrawBuildPos, Building, Completed }
    public BuildPhase buildPhase;
    public EnemyAIController.UnitTier unitTier;

    public GameObject buildSparkEffect;

    [Header("Line renderer")]
    public Color laserTint;

    [Header("Unit settings")]
    public List<GameObject> unitsToBuildList = new List<GameObject>();
    public GameObject unitToBuild;

    [Header("Position Settings")]
    public Vector3 positionToBuildAt1;
    public Vector3 positionToBuildAt2;

    private LineRenderer lineRenderer;
    /// <summary>
    /// Created in Awake as a child of this turret and shown only while a build is running.
    /// </summary>
    private GameObject buildEffect;

    [Header("Build Speed Settings")]
    public float buildTime;
    public float switchBuildPosTime;
    public int howManyTimesToSwitchPos;
    /// <summary>
    /// An absolute Time.time deadline for the current beam segment.
    /// </summary>
    private float timeToSwitch;

    /// <summary>
    /// Seconds elapsed in the current segment. Divided by switchBuildPosTime, it gives the 0 to 1
    /// lerp factor.
    /// </summary>
    private float lerpTime;
    /// <summary>
    /// Counts finished segments; the build completes when it reaches howManyTimesToSwitchPos.
    /// </summary>
    public int timesSwitched;
    private Vector3 newPos;

    public GameObject unitUnderConstruction;

    /// <summary>
    /// Refers to the parent EnemyAIController's own availableUnits list, so units added at
    /// completion appear there directly.
    /// </summary>
    public List<GameObject> parentAIUnitsAvailableList;

    [Header("Capture point building")]
    public bool buildingAtCapturepoint;
    /// <summary>
    /// Copied from the capture point transform when a unit is queued there, and used as the spawn
    /// position.
    /// </summary>
    private Vector3 capturePointBuildPosition;
    public GameObject selectedCapturePointBuildTransform;

    [Header("User interface")]
    private Slider progressSlider;
    /// <summary>
    /// Fixed in Start as 6 × 4 = 24 seconds.
    /// </summary>
    private float totalBuildTime;
    /// <summary>
    /// 1/24, so the slider reads 0.5 after 12 seconds of building.
    /// </summary>
    private float progressSliderRatio;
    public float buildTimeSpent;

    [Header("Load last known values")]
    public bool loadLastKnownValues;
    public Vector3 loadedBuildPosition;
    public int loadedTimesSwitched;
    public float loadedBuildTimeSpent;


    /// <summary>
    /// Caches components and creates the hidden spark effect before Start and Update need them.
    /// </summary>
    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        if (transform.parent != null && transform.parent.GetComponent<EnemyAIController>() != null)
        {
            // Only set when the parent has an EnemyAIController; otherwise completed units are not
            // added to any AI list.
            parentAIUnitsAvailableList = transform.parent.GetComponent<EnemyAIController>().availableUnits;
        }
        if (transform.Find("SliderCanvas") != null)
        {
            progressSlider = transform.Find("SliderCanvas").Find("ProgressSlider").GetComponent<Slider>();

        }
        // Parented to the turret so it follows the turret and is destroyed along with it.
        buildEffect = Instantiate(buildSparkEffect, positionToBuildAt1, Quaternion.identity);
        buildEffect.transform.SetParent(transform);
        buildEffect.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (progressSlider != null)
        {
            progressSlider.value = 0f;
        }
        // These assignments override any inspector values. Calling UpdateTurretStats before Start
        // would therefore have its switch time overwritten.
        buildTime = 6.0f;
        switchBuildPosTime = 6.0f;
        howManyTimesToSwitchPos = 4;
        // Computed once from the starting switch time. UpdateTurretStats later changes
        // switchBuildPosTime but not this total or the slider ratio.
        totalBuildTime = switchBuildPosTime * howManyTimesToSwitchPos;
        progressSliderRatio = 1.0f / totalBuildTime;

        if (transform.parent != null && transform.parent.Find("ShipSprite") != null)
        {
            // Takes the owning ship's tint when a ShipSprite sibling exists; otherwise the
            // inspector tint is kept.
            laserTint = transform.parent.Find("ShipSprite").GetComponent<ShipUnit>().laserTint;
        }
        // Beam endpoints are set from world positions, so the line must use world space.
        lineRenderer.useWorldSpace = true;
        lineRenderer.sortingLayerName = "Background";
        lineRenderer.sortingOrder = -1;
        SetTintColors(laserTint);
    }

    // Update is called once per frame
    void Update()
    {
        if (buildPhase == BuildPhase.InstantiateUnit)
        {
            if (!buildingAtCapturepoint)
            {
                // Random spawn near the turret: up to 2 units left or right, and 1.5 to 3 units
                // above.
                positionToBuildAt1 = new Vector3(transform.position.x + UnityEngine.Random.Range(-2f, 2f), transform.position.y + UnityEngine.Random.Range(1.5f, 3f), transform.position.z);
            }
            else
            {
                positionToBuildAt1 = capturePointBuildPosition;
            }

            if(unitsToBuildList.Count > 0)
            {
                unitToBuild = unitsToBuildList[0];
            }
            // Reset before the optional load so that saved progress can override it.
            timesSwitched = 0;
            buildEffect.SetActive(true);
            lineRenderer.enabled = true;
            // Collapses the beam to zero length at the turret until the first segment is chosen.
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.SetPosition(1, transform.position);
            buildEffect.transform.position = transform.position;

            // Runs before ConstructUnit so that a loaded position becomes the spawn point.
            if (loadLastKnownValues)
            {
                LoadLastKnownValues();
            }
            ConstructUnit();

            buildPhase = BuildPhase.DrawBuildPos;
        }
        else if (buildPhase == BuildPhase.DrawBuildPos)
        {
            // A destroyed Unity object compares equal to null, so this catches a unit killed
            // between phases.
            if (unitUnderConstruction == null)
            {
                ResetAfterUnitDestroyedMidBuild();
                return;
            }
            // Both ends are drawn independently from six spots and may land on the same spot,
            // which leaves the beam still for that segment.
            positionToBuildAt1 = RandomPositionOnUnitCollider();
            positionToBuildAt2 = RandomPositionOnUnitCollider();
            timeToSwitch = Time.time + switchBuildPosTime;
            lerpTime = 0f;
            buildPhase = BuildPhase.Building;
        }
        else if (buildPhase == BuildPhase.Building)
        {
            if (unitUnderConstruction == null)
            {
                ResetAfterUnitDestroyedMidBuild();
                return;
            }
            // Counts total build time across all segments, for the slider and for saving progress.
            buildTimeSpent += Time.deltaTime;
            if (progressSlider != null)
            {
                progressSlider.value = buildTimeSpent * progressSliderRatio;
            }
            lerpTime += Time.deltaTime;
            // Vector3.Lerp clamps its factor at 1, so a frame past the deadline holds the beam at
            // the segment end.
            newPos = Vector3.Lerp(positionToBuildAt1, positionToBuildAt2, lerpTime/switchBuildPosTime);
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.SetPosition(1, newPos);
            buildEffect.transform.position = newPos;
            // With defaults each segment lasts 6 s and four segments finish the build in about 24
            // s. A build resumed with timesSwitched 2 needs only two more segments.
            if (Time.time > timeToSwitch)
            {
                timesSwitched++;
                if (timesSwitched >= howManyTimesToSwitchPos)
                {
                    buildPhase = BuildPhase.Completed;
                }
                else
                {
                    buildPhase = BuildPhase.DrawBuildPos;
                }
            }    
        }
        else if (buildPhase == BuildPhase.Completed)
        {
            if (unitUnderConstruction == null)
            {
                ResetAfterUnitDestroyedMidBuild();
                return;
            }
            // Cleared here so the next queued unit starts its progress from zero.
            buildTimeSpent = 0f;
            if (progressSlider != null)
            {
                progressSlider.value = 0f;
            }
            lineRenderer.enabled = false;
            buildEffect.SetActive(false);
            // Undoes ConstructUnit by re-enabling the first child of every turret, point-defense
            // and hangar slot.
            ShipUnit shipUnit = unitUnderConstruction.transform.Find("ShipSprite").GetComponent<ShipUnit>();
            ShipAI shipAIUnit = unitUnderConstruction.GetComponent<ShipAI>();

            for (int i = 0; i < shipAIUnit.turretSlots.Count; i++)
            {
                if (shipAIUnit.turretSlots[i].transform.childCount > 0)
                {
                    shipAIUnit.turretSlots[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            for (int i = 0; i < shipAIUnit.pdTurretSlots.Count; i++)
            {
                if (shipAIUnit.pdTurretSlots[i].transform.childCount > 0)
                {
                    shipAIUnit.pdTurretSlots[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            for (int i = 0; i < shipAIUnit.hangarSlots.Count; i++)
            {
                if (shipAIUnit.hangarSlots[i].transform.childCount > 0)
                {
                    shipAIUnit.hangarSlots[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            shipUnit.underConstructionOrTeleporting = false;
            // The engine is shown only if the Revealer marks the unit as drawn. An uncharged
            // teleport hub keeps its engine off even then.
            if (unitUnderConstruction.GetComponent<Revealer>().shouldThisUnitBeDrawn)
            {
                shipUnit.engine.SetActive(true);
                if(unitUnderConstruction.tag == "TeleportHub" && !unitUnderConstruction.transform.Find("TeleportHub").GetComponent<TeleportHub>().isCharged)
                {
                    shipUnit.engine.SetActive(false);
                }
            }
            unitUnderConstruction.transform.Find("HealthCanvas").gameObject.SetActive(true);
            // The engineering button takes precedence when both button types are revealed. Only
            // player units get a button canvas.
            if (UIVisibilityManager.instance.engineerButtonsRevealed && shipUnit.faction == GameController.Faction.Player)
            {
                unitUnderConstruction.transform.Find("UnitButtonCanvas").gameObject.SetActive(true);
                unitUnderConstruction.transform.Find("UnitButtonCanvas").GetComponent<UnitCanvasScript>().SetForEngineeringButton();
            }
            else if (UIVisibilityManager.instance.repairButtonsRevealed && shipUnit.faction == GameController.Faction.Player)
            {
                unitUnderConstruction.transform.Find("UnitButtonCanvas").gameObject.SetActive(true);
                unitUnderConstruction.transform.Find("UnitButtonCanvas").GetComponent<UnitCanvasScript>().SetForRepairButton();
            }

            // Keeps the ShipSprite renderer's RGB and forces alpha to 1, undoing the 0.5 alpha set
            // during construction, and applies it to every ship sprite.
            Color c = unitUnderConstruction.transform.Find("ShipSprite").GetComponent<SpriteRenderer>().color;
            c.a = 1.0f;
            for (int i = 0; i < shipUnit.shipSprites.Count; i++)
            {
                shipUnit.shipSprites[i].color = c;
            }

            // Normal builds become Available, while capture-point builds become Stationary. Only
            // player-faction units trigger a completion message.
            if (!buildingAtCapturepoint)
            {
                unitUnderConstruction.GetComponent<ShipAI>().shipState = ShipAI.ShipState.Available;
                if(unitUnderConstruction.GetComponent<ShipAI>().faction == GameController.Faction.Player)
                {
                    SituationMessages.instance.IndicateMessage(SituationMessages.SituationMessage.UnitCompleted, unitUnderConstruction.transform.position);
                }
            }
            else
            {
                unitUnderConstruction.GetComponent<ShipAI>().shipState = ShipAI.ShipState.Stationary;
                if (unitUnderConstruction.GetComponent<ShipAI>().faction == GameController.Faction.Player)
                {
                    SituationMessages.instance.IndicateMessage(SituationMessages.SituationMessage.StationCompleted, unitUnderConstruction.transform.position);
                }
            }
            if (parentAIUnitsAvailableList != null)
            {
                parentAIUnitsAvailableList.Add(unitUnderConstruction);
            }
            // Reverses the save exclusion set in ConstructUnit, so the finished unit is saved from
            // now on.
            shipUnit.doNotSave = false;
            SaveMaster.SaveEvent += new SaveMaster.SaveDelegate(shipUnit.SaveFunction);
            // Removes the first matching reference, which is the queue head that unitToBuild was
            // taken from.
            unitsToBuildList.Remove(unitToBuild);
            UpdateUserInterfaceBuildQueue();
            // Chains directly into the next build on the following frame.
            if (unitsToBuildList.Count > 0)
            {
                buildPhase = BuildPhase.InstantiateUnit;
            }
            else
            {
                buildPhase = BuildPhase.Idle;
            }
        }
    }

    /// <summary>
    /// Picks one of six points at a third of the collider size from its offset: the left or right
    /// middle, or one of the four diagonal corners, all in ShipSprite local space. For size (3, 2)
    /// and offset (0, 0), spot 2 gives local (1, 0.667). The collider is read from the prefab,
    /// while the transform used to convert the point to world space belongs to the live instance.
    /// </summary>
    private Vector3 RandomPositionOnUnitCollider()
    {
        BoxCollider2D buildUnitBoxCollider = unitToBuild.transform.Find("ShipSprite").GetComponent<BoxCollider2D>();
        // The integer overload excludes the upper bound, giving 0 to 5.
        int randomSpot = UnityEngine.Random.Range(0, 6);
        Vector3 buildLocation = new Vector3();
        if (randomSpot == 0)
        {
            buildLocation = unitUnderConstruction.transform.Find("ShipSprite").TransformPoint(new Vector3(buildUnitBoxCollider.offset.x - buildUnitBoxCollider.size.x / 3,
                buildUnitBoxCollider.offset.y, 0));
        }
        else if (randomSpot == 1)
        {
            buildLocation = unitUnderConstruction.transform.Find("ShipSprite").TransformPoint(new Vector3(buildUnitBoxCollider.offset.x + buildUnitBoxCollider.size.x / 3,
                buildUnitBoxCollider.offset.y, 0));
        }
        else if (randomSpot == 2)
        {
            buildLocation = unitUnderConstruction.transform.Find("ShipSprite").TransformPoint(new Vector3(buildUnitBoxCollider.offset.x + buildUnitBoxCollider.size.x / 3,
                buildUnitBoxCollider.offset.y + buildUnitBoxCollider.size.y / 3, 0));
        }
        else if (randomSpot == 3)
        {
            buildLocation = unitUnderConstruction.transform.Find("ShipSprite").TransformPoint(new Vector3(buildUnitBoxCollider.offset.x + buildUnitBoxCollider.size.x / 3,
                buildUnitBoxCollider.offset.y - buildUnitBoxCollider.size.y / 3, 0));
        }
        else if (randomSpot == 4)
        {
            buildLocation = unitUnderConstruction.transform.Find("ShipSprite").TransformPoint(new Vector3(buildUnitBoxCollider.offset.x - buildUnitBoxCollider.size.x / 3,
                buildUnitBoxCollider.offset.y + buildUnitBoxCollider.size.y / 3, 0));
        }
        else if (randomSpot == 5)
        {
            buildLocation = unitUnderConstruction.transform.Find("ShipSprite").TransformPoint(new Vector3(buildUnitBoxCollider.offset.x - buildUnitBoxCollider.size.x / 3,
                buildUnitBoxCollider.offset.y - buildUnitBoxCollider.size.y / 3, 0));
        }
        else
        {
            buildLocation = unitUnderConstruction.transform.Find("ShipSprite").TransformPoint(new Vector3(buildUnitBoxCollider.offset.x - buildUnitBoxCollider.size.x / 3,
                buildUnitBoxCollider.offset.y, 0));
        }
        return buildLocation;
    }

    private void ConstructUnit()
    {
        // Spawns at positionToBuildAt1, which is either the random or loaded point, or the capture
        // point position.
        GameObject buildUnit = Instantiate(unitToBuild, positionToBuildAt1, Quaternion.identity);
        if (buildingAtCapturepoint)
        {
            // Capture-point units are parented to the chosen build transform and tagged so they
            // save under the capture point list.
            buildUnit.transform.SetParent(selectedCapturePointBuildTransform.transform);
            buildUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().designSaveList = ShipUnit.DesignSaveList.CapturePoint;
            buildUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().capturePointParent = transform.parent.gameObject;
            buildUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>().buildPositionParent = selectedCapturePointBuildTransform;
        }
        buildUnit.SetActive(true);
        buildUnit.transform.Find("HealthCanvas").gameObject.SetActive(false);
        if (buildUnit.transform.Find("UnitSelected") != null)
        {
            buildUnit.transform.Find("UnitSelected").gameObject.SetActive(false);
        }
        if (buildUnit.transform.Find("UnitButtonCanvas") != null)
        {
            buildUnit.transform.Find("UnitButtonCanvas").gameObject.SetActive(false);
        }
        Color c = buildUnit.transform.Find("ShipSprite").GetComponent<SpriteRenderer>().color;
        // Half alpha marks the unit as under construction until Completed restores it.
        c.a = 0.5f;
        ShipUnit shipUnitScript = buildUnit.transform.Find("ShipSprite").GetComponent<ShipUnit>();
        LorraNex.Acceleration accelerationScript = buildUnit.GetComponent<LorraNex.Acceleration>();
        ShipAI shipAIScript = buildUnit.GetComponent<ShipAI>();
        Revealer revealerScript = buildUnit.GetComponent<Revealer>();
        for (int i = 0; i < shipUnitScript.shipSprites.Count; i++)
        {
            shipUnitScript.shipSprites[i].color = c;
        }
        shipUnitScript.underConstructionOrTeleporting = true;
        shipUnitScript.engine.SetActive(false);
        // Uses the fixed 24 s total, not any build-time bonus applied later.
        shipUnitScript.underConstructionTime = totalBuildTime;
        for (int i = 0; i < shipAIScript.turretSlots.Count; i++)
        {
            if (shipAIScript.turretSlots[i].transform.childCount > 0)
            {
                shipAIScript.turretSlots[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < shipAIScript.pdTurretSlots.Count; i++)
        {
            if (shipAIScript.pdTurretSlots[i].transform.childCount > 0)
            {
                shipAIScript.pdTurretSlots[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < shipAIScript.hangarSlots.Count; i++)
        {
            if (shipAIScript.hangarSlots[i].transform.childCount > 0)
            {
                shipAIScript.hangarSlots[i].transform.GetChild(0).gameObject.SetActive(false);
                if (shipAIScript.faction == GameController.Faction.Player)
                {
                    // Player hangars still get a focus icon even though the hangar child is hidden
                    // here.
                    UIVisibilityManager.instance.PlaceHangarFocusIcon(shipAIScript.hangarSlots[i].transform.GetChild(0).gameObject);
                }
            }
        }

        // Stores base values first, so the Original fields used by the research bonuses below hold
        // unmodified stats.
        if (!shipUnitScript.originalValuesSet)
        {
            shipUnitScript.SetUnitOriginalValues();
        }


        //RESEARCH ENGINE
        if (ResearchController.instance.engineMod != ResearchController.EngineMod.None && shipUnitScript.faction == GameController.Faction.Player)
        {
            if (ResearchController.instance.engineMod != ResearchController.EngineMod.NewUnit)
            {
                // Both branches apply the same one-time increase, for example a max speed of 10
                // with factor 0.1 becomes 11.
                accelerationScript.maxSpeed += accelerationScript.maxSpeed * ResearchController.instance.speedImprovementFactor;
            }
            else
            {
                accelerationScript.maxSpeed += accelerationScript.maxSpeed * ResearchController.instance.speedImprovementFactor;
            }
        }
        //RESEARCH SHIELD
        if (ResearchController.instance.shieldMod != ResearchController.ShieldMod.None && shipUnitScript.faction == GameController.Faction.Player)
        {
            if (ResearchController.instance.shieldMod != ResearchController.ShieldMod.NewUnit)
            {
                // The max shield scales with the enum's integer level. Base 100, factor 0.1 and
                // level 3 give 130; at the NewUnit level, one level is subtracted.
                shipUnitScript.maxShieldAmount = shipUnitScript.maxShieldAmountOriginal + shipUnitScript.maxShieldAmountOriginal * ResearchController.instance.shieldImprovementFactor * (int)ResearchController.instance.shieldMod;
            }
            else
            {
                shipUnitScript.maxShieldAmount = shipUnitScript.maxShieldAmountOriginal + shipUnitScript.maxShieldAmountOriginal * ResearchController.instance.shieldImprovementFactor * ((int)ResearchController.instance.shieldMod - 1);
            }
            // The unit starts with full shields at the new maximum.
            shipUnitScript.shieldAmount = shipUnitScript.maxShieldAmount;

        }
        //RESEARCH HULL
        if (ResearchController.instance.hullMod != ResearchController.HullMod.None && shipUnitScript.faction == GameController.Faction.Player)
        {
            if (ResearchController.instance.hullMod != ResearchController.HullMod.NewUnit)
            {
                shipUnitScript.maxHullAmount = shipUnitScript.maxHullAmountOriginal + shipUnitScript.maxHullAmountOriginal * ResearchController.instance.hullImprovementFactor * (int)ResearchController.instance.hullMod;
            }
            else
            {
                shipUnitScript.maxHullAmount = shipUnitScript.maxHullAmountOriginal + shipUnitScript.maxHullAmountOriginal * ResearchController.instance.hullImprovementFactor * ((int)ResearchController.instance.hullMod - 1);
            }
            shipUnitScript.hullAmount = shipUnitScript.maxHullAmount;
        }
        //RESEARCH VISION
        if (ResearchController.instance.improvedVision != ResearchController.ImprovedVision.None && shipUnitScript.faction == GameController.Faction.Player)
        {
            if (ResearchController.instance.improvedVision != ResearchController.ImprovedVision.NewUnit)
            {
                // An additive bonus: level × factor is added to the reveal radius, and
                // setRevealRadius is kept equal to it.
                revealerScript.radius += (int)ResearchController.instance.improvedVision * ResearchController.instance.visionImprovementFactor;
            }
            else
            {
                revealerScript.radius += ((int)ResearchController.instance.improvedVision - 1) * ResearchController.instance.visionImprovementFactor;
            }
            revealerScript.setRevealRadius = revealerScript.radius;
        }

        buildUnit.GetComponent<ShipAI>().shipState = ShipAI.ShipState.Idle;

        if (shipUnitScript.isClone)
        {
            var stringCloneName = buildUnit.name;
            if (stringCloneName.Contains("(Clone)"))
            {
                // Trims the last seven characters, the length of "(Clone)", so "Frigate(Clone)"
                // becomes "Frigate".
                var cleanCloneName = stringCloneName.Substring(0, stringCloneName.Length - 7);
                buildUnit.name = cleanCloneName;
            }
            shipUnitScript.amountMarines = shipUnitScript.amountMarinesOriginal;
        }

        // Keeps the unfinished unit out of saves by unsubscribing its save handler until Completed
        // re-subscribes it.
        shipUnitScript.doNotSave = true;
        shipUnitScript.isSavedDesign = false;
        SaveMaster.SaveEvent -= new SaveMaster.SaveDelegate(shipUnitScript.SaveFunction);
        unitUnderConstruction = buildUnit;
    }

    /// <summary>
    /// Starts the state machine only when the queue was empty. Otherwise the new unit waits until
    /// the current build completes.
    /// </summary>
    public void AddUnitToBuild(GameObject unit)
    {
        unitsToBuildList.Add(unit);
        if (unitsToBuildList.Count == 1)
        {
            buildPhase = BuildPhase.InstantiateUnit;
        }
    }

    /// <summary>
    /// The capture point flag and position are stored on the turret, not per queued unit, so a
    /// later call replaces the target for every unit still waiting.
    /// </summary>
    public void AddUnitToBuildAtCapturePoint(GameObject unit, GameObject selectedCapturePointBuildTransform)
    {
        buildingAtCapturepoint = true;
        capturePointBuildPosition = selectedCapturePointBuildTransform.transform.position;
        this.selectedCapturePointBuildTransform = selectedCapturePointBuildTransform;
        unitsToBuildList.Add(unit);
        if (unitsToBuildList.Count == 1)
        {
            buildPhase = BuildPhase.InstantiateUnit;
        }
    }

    /// <summary>
    /// Capture-point builds keep their capture point position instead of the saved one. The flag is
    /// cleared so later builds start fresh.
    /// </summary>
    private void LoadLastKnownValues()
    {
        if (!buildingAtCapturepoint)
        {
            positionToBuildAt1 = loadedBuildPosition;
        }
        timesSwitched = loadedTimesSwitched;
        buildTimeSpent = loadedBuildTimeSpent;
        loadLastKnownValues = false;

    }

    /// <summary>
    /// Drops the destroyed unit's queue entry and hides the beam. It then moves on to the next
    /// prefab or goes idle.
    /// </summary>
    private void ResetAfterUnitDestroyedMidBuild()
    {
        unitsToBuildList.Remove(unitToBuild);
        if (progressSlider != null)
        {
            progressSlider.value = 0f;
        }
        UpdateUserInterfaceBuildQueue();
        if (unitsToBuildList.Count > 0)
        {
            buildPhase = BuildPhase.InstantiateUnit;
        }
        else
        {
            buildPhase = BuildPhase.Idle;
        }
        lineRenderer.enabled = false;
        buildEffect.SetActive(false);
    }

    /// <summary>
    /// Refreshes the build queue panel only when this turret is the one currently selected, and
    /// does nothing when no UnitInformation exists.
    /// </summary>
    private void UpdateUserInterfaceBuildQueue()
    {
        if(UnitInformation.instance == null)
        {
            return;
        }
        if (UnitInformation.instance.selectedBuildTurret != null && UnitInformation.instance.selectedBuildTurret == this)
        {
            UnitInformation.instance.SetBuildTurretBuildQueueSettings(this);
        }
    }

    /// <summary>
    /// Only applies to player-owned parents. With buildTime 6 and a bonus of 0.25, each segment
    /// lasts 4.5 s, so four segments take 18 s. The new value also changes the lerp speed of the
    /// current segment.
    /// </summary>
    public void UpdateTurretStats()
    {
        //build time bonus
        if (transform.parent != null && transform.parent.GetComponent<ShipAI>() != null && transform.parent.GetComponent<ShipAI>().faction == GameController.Faction.Player)
        {
            switchBuildPosTime = (buildTime * (1 - GameController.instance.localPlayerData.buildTimeBonus));
        }
    }

    /// <summary>
    /// Depends on the line renderer and spark effect cached in Awake. The particle main module is a
    /// struct view whose setters write through to the system.
    /// </summary>
    public void SetTintColors(Color color)
    {
        lineRenderer.material.color = color;
        ParticleSystem particleSystemScript = buildEffect.GetComponent<ParticleSystem>();
        var colorModule = particleSystemScript.main;
        colorModule.startColor = color;
    }
}
