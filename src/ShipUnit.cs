/*
 * Runs one combat unit in a Unity scene. The component sits on a child object, and its parent
 * holds the whole unit: health canvas, selection box, AI and revealer, so most lookups go through
 * transform.parent. Awake wires up the pooled managers and UI, collects the slots by tag and, for
 * any faction other than the player's, fills them with random weapons. Start joins the save event
 * and unit scanner, then sets tints and one-time original values. Trigger hits reach the shield,
 * the hull, healing or resource pickup. Zero hull leads through ExplodeShip to staged explosions,
 * drops and a delayed destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipUnit : MonoBehaviour
{
    /// <summary>
    /// Selects which saved-design list the unit belongs to; it is written into the save record as
    /// its enum name.
    /// </summary>
    public ShipUnit.DesignSaveList designSaveList;

    /// <summary>
    /// Colour applied by TintLaserTurrets to every fitted damage laser (muzzle sprite, material and
    /// line renderer ends) at Start.
    /// </summary>
    public Color laserTint = Color.white;
    public GameController.Faction faction;

    public EnemyAIController.UnitTier unitTier;
    public SavedObject.ObjectType objectType;
    public BoltPoolManager boltPoolManagerScript;
    public GameUnitsScanner gameUnitsScanner;

    public string resourcesRaceFolder;

    /// <summary>
    /// Number of staggered small blasts that ExplodeShipWithTime plays before FinalExplosions.
    /// SetShipExplosionSettings overwrites it for some tiers; other tiers keep the inspector value.
    /// </summary>
    public int amountSmallExplosions;
    /// <summary>
    /// Chooses the FinalExplosions pattern; 0 to 3 have layouts, and any other value falls back to
    /// a single blast plus a console message.
    /// </summary>
    public int amountFinalExplosions;

    /// <summary>
    /// Prefab pools that PopulateTurretSlots picks from at random, one independent pick per empty
    /// slot. An empty list means that kind of slot is left unfilled.
    /// </summary>
    public List<GameObject> turretSelection;
    public List<GameObject> pointDefenseSelection;
    public List<GameObject> hangarSelection;

    public List<SpriteRenderer> shipSprites;
    public List<SpriteRenderer> allUnitSprites;

    public bool lockTurretRotationToSprite;

    /// <summary>
    /// Marine count captured once by SetUnitOriginalValues after bonuses are applied; it is the
    /// denominator for the marines bar.
    /// </summary>
    public int amountMarinesOriginal;
    /// <summary>
    /// Multiplier turning shieldAmount into a 0..1 slider value (1 / maxShieldAmount), kept at 0
    /// when the unit has no shield so the division never happens.
    /// </summary>
    public float shieldBarRatio;

    public float maxHullAmount;
    public float maxShieldAmount;
    /// <summary>
    /// Max hull and shield after difficulty scaling, captured once in SetUnitOriginalValues and
    /// saved alongside the current maxima.
    /// </summary>
    public float maxHullAmountOriginal;
    public float maxShieldAmountOriginal;
    public int cost;
    public int originalCost;
    public int cashValue;
    public int dropScrapBits;
    public int upgradeValue;
    public int dropUpgrBits;

    public Slider hullBar;
    public Slider shieldBar;
    public Slider marinesBar;

    public float maxScaleSize;
	public float growFactor;

    public bool doLaunchAnimation;

    /// <summary>
    /// Named slot references filled by SetUpSlotPositions; each is null when the prefab has no
    /// direct child of that name.
    /// </summary>
    public Transform turretSlot1;
    public Transform turretSlot2;
    public Transform turretSlot3;
    public Transform turretSlot4;
    public Transform turretSlot5;
    public Transform turretSlot6;
    public Transform turretSlot7;
    public Transform turretSlot8;

    public Transform hangar1;
    public Transform hangar2;
    public Transform hangar3;
    public Transform hangar4;
    public Transform hangar5;

    public Transform pointDefense1;
    public Transform pointDefense2;
    public Transform pointDefense3;
    public Transform pointDefense4;
    public Transform pointDefense5;
    public Transform pointDefense6;
    public Transform pointDefense7;
    public Transform pointDefense8;
    public Transform pointDefense9;
    public Transform pointDefense10;
    public Transform pointDefense11;
    public Transform pointDefense12;

    /// <summary>
    /// Slot objects gathered by tag in SetUpSlotPositions. turretSlots also receives ExtraSlot
    /// children, which PopulateTurretSlots never fills because they are not counted.
    /// </summary>
    public List<GameObject> turretSlots;
    public List<GameObject> pdTurretSlots;
    public List<GameObject> hangarSlots;

    /// <summary>
    /// Set once the first fatal hit triggers ExplodeShip, so later damage ticks cannot start a
    /// second explosion sequence.
    /// </summary>
    public bool isExploding;

    /// <summary>
    /// Counts of tagged slots; they bound the loops in PopulateTurretSlots, which map loop index i
    /// to the named slot with number i + 1.
    /// </summary>
    private int amountTurretSlots;
    private int amountHangars;
    private int amountPointDefense;

    public float hullAmount = 1000f;
    public float shieldAmount = 1000f;
    public int amountMarines = 20;

    /// <summary>
    /// Multiplier turning hullAmount into a 0..1 slider value, 1 / maxHullAmount; for example a max
    /// of 1000 gives 0.001.
    /// </summary>
    public float hullBarRatio;

    public GameObject healthCanvas;
    public GameObject engine;

    /// <summary>
    /// Not read or written anywhere in this component.
    /// </summary>
    public string parentHangarTurretSlot;

	public BoxCollider2D unitCollider;

    /// <summary>
    /// While true, Scale does not re-enable the health canvas and engine at the end of its grow
    /// animation; repair and warp set it for their duration.
    /// </summary>
    public bool underConstructionOrTeleporting;

    public float startLocalRotationZ;

    /// <summary>
    /// When true, Start does not subscribe SaveFunction, so the unit is left out of saves.
    /// </summary>
    public bool doNotSave;

    public GameObject capturePointParent;
    public GameObject buildPositionParent;

    /// <summary>
    /// Repair progress kept so SetShipObjectSaveValues can record an unfinished repair;
    /// RepairShipWithTime updates these each step.
    /// </summary>
    private bool unitInRepair;

    private float savedRepairAmountLeft;
    private float savedRepairTimeLeft;

    /// <summary>
    /// Not read in this component.
    /// </summary>
    public float underConstructionTime;
    
    public bool isClone;

    public bool isSavedDesign;

    public int savedUnitID;

    /// <summary>
    /// Guards SetUnitOriginalValues so difficulty scaling, marine bonus and cost setup run only
    /// once per unit, including units restored with this flag already set.
    /// </summary>
    public bool originalValuesSet;

    /// <summary>
    /// While true, OnTriggerEnter2D ignores every collision; EnsureUncloak clears it after a delay.
    /// </summary>
    public bool isCloaked;
    private bool cloakingStarted;

    [Header("Preset textures/materials Fields")]
    private Color unitSelectedColor;

    private GameObject unitSelected;
    private GameObject uiBoxCorner1;
    private GameObject uiBoxCorner2;
    private GameObject uiBoxCorner3;
    private GameObject uiBoxCorner4;
    private GameObject unitButtonCanvas;
    private GameObject unitInformationCanvas;
    
    /// <summary>
    /// Shield handler on the "Shield" child; it receives hits while shieldAmount is above zero and
    /// has its values synced in AlterMaxHullAndShieldAccordingToDifficulty.
    /// </summary>
    public ShieldScript shieldScript;
    public Revealer unitRevealer;
    /// <summary>
    /// Handle of the pending uncloak timer, kept so a new EnsureUncloak call can cancel the
    /// previous one.
    /// </summary>
    private Coroutine ensureUncloak;

    public virtual void Awake()
    {
        // The lists are created before SetUpSlotPositions fills them; every later pass over slots
        // relies on them being non-null.
        turretSlots = new List<GameObject>();
        pdTurretSlots = new List<GameObject>();
        hangarSlots = new List<GameObject>();

        // unit objects are children of the parent prefab object
        if (BoltPoolManager.instance == null)
        {
            // Falls back to looking the manager up by scene object name when its static instance
            // is not yet assigned, which can happen when this Awake runs before the manager's.
            boltPoolManagerScript = GameObject.Find("BoltPoolManager").GetComponent<BoltPoolManager>();
        }
        else
        {
            boltPoolManagerScript = BoltPoolManager.instance;
        }

        if (GameUnitsScanner.instance == null)
        {
            gameUnitsScanner = GameObject.Find("GameController").GetComponent<GameUnitsScanner>();
        }
        else
        {
            gameUnitsScanner = GameUnitsScanner.instance;
        }

        // Children of the parent unit, not of this object; the three sliders must be found before
        // SetUpHealthBars reads them.
        healthCanvas = transform.parent.Find("HealthCanvas").gameObject;
        hullBar = healthCanvas.transform.Find("HullBar").gameObject.GetComponent<Slider>();
        shieldBar = healthCanvas.transform.Find("ShieldBar").gameObject.GetComponent<Slider>();
        marinesBar = healthCanvas.transform.Find("MarinesBar").GetComponent<Slider>();

        shipSprites = new List<SpriteRenderer>();

        // Current values start at the inspector maxima; difficulty scaling in Start may lower both
        // maxima and reset these again.
        hullAmount = maxHullAmount;
        shieldAmount = maxShieldAmount;

        // Must run before PopulateTurretSlots at the end of Awake, because that loop relies on the
        // slot counts and named slot references set here.
        SetUpSlotPositions();

        SetUpHealthBars();

        unitCollider = transform.GetComponent<BoxCollider2D>();

        
        // The engine is optional; when it is missing, engine stays null.
        if (transform.Find("Engine") != null)
        {
            engine = transform.Find("Engine").gameObject;
            SetUpEngine();
        }

        unitSelected = transform.parent.Find("UnitSelected").gameObject;

        uiBoxCorner1 = unitSelected.transform.Find("uiBoxCorner1").gameObject;
        uiBoxCorner2 = unitSelected.transform.Find("uiBoxCorner2").gameObject;
        uiBoxCorner3 = unitSelected.transform.Find("uiBoxCorner3").gameObject;
        uiBoxCorner4 = unitSelected.transform.Find("uiBoxCorner4").gameObject;

        // Assumes a "Shield" child with a ShieldScript; OnTriggerEnter2D calls it whenever shields
        // are up.
        shieldScript = transform.Find("Shield").GetComponent<ShieldScript>();

        // The selection corners are sized from the collider, so without a BoxCollider2D they keep
        // their prefab placement.
        if (unitCollider != null)
        {
            SetUnitSelectedSettings();
        }

        SetUpUnitCanvases();

        AddShipSpritesToList();

        // Non-fighter units get a range indicator on the parent, added only when none is present,
        // so it is never duplicated.
        if (this.transform.parent.tag != "Fighter")
        {
            if (this.transform.parent.GetComponent<UnitRangeIndicator>() == null)
            {
                this.transform.parent.gameObject.AddComponent<UnitRangeIndicator>();
            }
        }

        unitRevealer = transform.parent.GetComponent<Revealer>();

        // Player units keep whatever is already fitted; other factions get random loadouts. Slots
        // that already have a child are skipped in either case.
        if (faction != GameController.Faction.Player)
        {
            PopulateTurretSlots();
        }
    }

    public virtual void Start()
    {
        // The matching unsubscribe is in OnDestroy.
        if (!doNotSave)
        {
            SaveMaster.SaveEvent += SaveFunction;
        }

        // Runs after Awake has fitted weapons, so the randomly spawned enemy lasers are tinted
        // too.
        TintLaserTurrets();

        gameObject.layer = 0;

        gameUnitsScanner.AddUnit(transform.parent.gameObject);

        // initializing bools
        isExploding = false;

		// Unity 2D trigger callbacks need a Rigidbody2D on at least one side. A kinematic,
		// simulated body lets OnTriggerEnter2D fire without physics moving the ship.
		if (gameObject.GetComponent<Rigidbody2D>() == null)
		{
			gameObject.AddComponent(typeof(Rigidbody2D));
		}

        gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        gameObject.GetComponent<Rigidbody2D>().simulated = true;

        // Built after the turrets and hangars exist, since their sprites are collected from the
        // fitted slot children.
        AddAllUnitsSpritesToList();
        SetUnitTintColorBasedOnBG();

        // Ship settings, value, marine bonus and difficulty scaling happen here before the
        // explosion counts and the marines bar, which depend on the tier and the final marine
        // count.
        SetUnitOriginalValues();
        SetShipExplosionSettings();

        UpdateMarinesBar();

        if (transform.parent.gameObject.GetComponent<MiniMapItem>() == null)
        {
            transform.parent.gameObject.AddComponent<MiniMapItem>();
        }
        
        // For the launch animation, the health canvas and engine are hidden until Scale finishes
        // growing the unit from 0.1 to maxScaleSize.
        if (doLaunchAnimation)
        {
            if (healthCanvas != null)
            {
                healthCanvas.SetActive(false);
            }
            if (transform.tag != "Fighter")
            {
                engine.SetActive(false);
            }
          
            StartCoroutine(Scale());
        }

    }
		
    /// <summary>
    /// Routes each trigger contact. With shields up, everything except missiles and asteroids goes
    /// to the shield script; otherwise the tag decides between projectile damage, laser damage or
    /// healing, debris pickup and asteroid impact.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        GameObject hitObject = other.gameObject;

        if (isCloaked)
        {
            return;
        }

        // Missiles and asteroids skip this branch even with shields up, so they always reach the
        // hull-side handling below.
        if (shieldAmount > 0 && other.tag != "Missile" && other.tag != "Asteroid")
        {
            shieldScript.CheckHit(other);
        }
        else
        {
            if (other.tag == "Projectile" || other.tag == "Missile")
            {
                ProjectileScript projectile = hitObject.GetComponent<ProjectileScript>();

                // Hits from the own faction or an allied faction are ignored and the projectile is
                // left in play.
                if (projectile.faction != faction && !GameController.instance.AlliancesCheck(faction, projectile.faction))
                {

                    if (projectile.boltExplosion != null)
                    {
                        GameObject boltExplosion;

                        // On fighters the smaller impact effect is placed at the unit's centre;
                        // larger units show the full effect where the projectile touched.
                        if (transform.parent.gameObject.tag == "Fighter")
                        {
                            boltExplosion = Instantiate(Resources.Load("Explosions/" + projectile.smallBoltExplosion.name)) as GameObject;
                            boltExplosion.transform.eulerAngles = new Vector3(0, 0, projectile.impactZRotation);
                            boltExplosion.transform.position = transform.parent.transform.position;
                        }
                        else
                        {
                            boltExplosion = Instantiate(Resources.Load("Explosions/" + projectile.boltExplosion.name)) as GameObject;
                            boltExplosion.transform.eulerAngles = new Vector3(0, 0, projectile.impactZRotation);
                            boltExplosion.transform.position = other.transform.position;
                        }
                    }

                    // Area projectiles hand damage to their own area effect, so this unit takes no
                    // direct hullDamage from them.
                    if (projectile.hasAOE)
                    {
                        projectile.ActivateAreaOfEffect();
                    }
                    else
                    {
                        TakeDamage(projectile.hullDamage);
                    }

                    // The projectile goes back to the pool rather than being destroyed, whether or
                    // not it had area effect.
                    boltPoolManagerScript.returnGameObject(other.gameObject);
                    SetSituationMessage();

                } 
                else 
                {
                    return;
                }
            }
            else if (other.tag == "LaserHitPoint")
            {
                Laser laser = hitObject.transform.parent.GetComponent<Laser>();
                LaserHitPointScript laserPoint = hitObject.GetComponent<LaserHitPointScript>();

                // The target check means a laser point aimed at another unit passes through
                // without effect; a null target affects whatever it touches.
                if (laser.turretType == Turret.TurretType.Damage)
                {
                    if (laserPoint.targetUnit != null && laserPoint.targetUnit != transform.parent.gameObject)
                    {
                        return;
                    }

                    if (laserPoint.faction != faction && !GameController.instance.AlliancesCheck(faction, laserPoint.faction))
                    {
                        // Laser damage is spread over the firing length in 20 ticks by
                        // TakeDamageOverTime; the hit point is then disabled so this contact is
                        // not counted twice.
                        StartCoroutine(TakeDamageOverTime(laser.hullDamage, laser.fireLength));
                        hitObject.SetActive(false);
                        SetSituationMessage();
                    }
                }

                else if (laser.turretType == Turret.TurretType.Healing) 
                {
                    if (laserPoint.targetUnit != null && laserPoint.targetUnit != transform.parent.gameObject)
                    {
                        return;
                    }

                    // Healing lasers only heal the same or allied factions, spread over the fire
                    // length like damage.
                    if (hitObject.GetComponent<LaserHitPointScript>().faction == faction || GameController.instance.AlliancesCheck(faction, laserPoint.faction))
                    {
                        StartCoroutine(HealHullOverTime(laser.hullDamage, laser.fireLength));
                        hitObject.SetActive(false);
                    }
                }

            }
            else if (other.tag == "Debris")
            {
                // AI-owned units add the debris value to their controller's cash and upgrade
                // points.
                if (transform.parent.GetComponent<EnemyAIController>() != null)
                {
                    transform.parent.GetComponent<EnemyAIController>().cash += other.gameObject.GetComponent<ResourceScript>().cashValue;
                    transform.parent.GetComponent<EnemyAIController>().upgradePoints += other.gameObject.GetComponent<ResourceScript>().upgradeValue;
                    Destroy(other.gameObject);
                }
                else if (transform.parent.tag == "Harvester" && faction == GameController.Faction.Player)
                {
                    GameController.instance.localPlayerData.currentCash += other.gameObject.GetComponent<ResourceScript>().cashValue;

                    if (LevelData.instance != null)
                    {
                        LevelData.instance.scrapCollected += other.gameObject.GetComponent<ResourceScript>().cashValue;
                    }

                    GameController.instance.localPlayerData.currentUpgradePoints += other.gameObject.GetComponent<ResourceScript>().upgradeValue;
                    Destroy(other.gameObject);
                }
            }
            else if (other.tag == "Asteroid")
            {
                TakeDamage(hitObject.GetComponent<AsteroidScript>().hullDamage);
            }
        }
    }

    /// <summary>
    /// Raises an under-attack alert for player units only. Battlestations and station-type AI units
    /// get their own message; everything else gets the generic unit message, positioned at the
    /// parent.
    /// </summary>
    public void SetSituationMessage()
    {
        if (faction != GameController.Faction.Player)
        {
            return;
        }

        if (transform.parent.tag == "Battlestation")
        {
            SituationMessages.instance.IndicateMessage(SituationMessages.SituationMessage.BattlestationUnderAttack, this.transform.parent.position);
        }
        else if (transform.parent.GetComponent<ShipAI>().unitType == ShipAI.UnitType.Station)
        {
            SituationMessages.instance.IndicateMessage(SituationMessages.SituationMessage.StationUnderAttack, this.transform.parent.position);
        }
        else
        {
            SituationMessages.instance.IndicateMessage(SituationMessages.SituationMessage.UnitUnderAttack, this.transform.parent.position);
        }
    }
		
	/// <summary>
	/// Makes the three sliders display-only, with fill images that don't block raycasts, and
	/// computes the ratios. With no shield, the shield bar is forced to 0 and its ratio to 0, so 1
	/// / 0 is never taken.
	/// </summary>
	public virtual void SetUpHealthBars()
    {
        if (healthCanvas == null)
        {
            return;
        }
        hullBar.interactable = false;
        hullBar.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().raycastTarget = false;
        shieldBar.interactable = false;
        shieldBar.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().raycastTarget = false;
        marinesBar.interactable = false;
        marinesBar.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().raycastTarget = false;

        healthCanvas.GetComponent<HealthBarControllerScript>().isClone = isClone;

        // Initial fills are fractions of max; for example hull 750 of 1000 gives 0.75.
        hullBar.value = hullAmount / maxHullAmount;
        shieldBar.value = shieldAmount / maxShieldAmount;

        hullBarRatio = 1 / maxHullAmount;
        // check for if maxShieldAmount is 0
        if (maxShieldAmount != 0)
        {
            shieldBarRatio = 1 / maxShieldAmount;
        }
        else 
        {
            shieldBar.value = 0;
            shieldBarRatio = 0;
        }

    }

    /// <summary>
    /// Sets the marines fill from the current and original counts, then colours it by band.
    /// Example: 15 of 20 is 0.75, the top band; 5 of 20 is 0.25, the lowest band; 1 of 20 is 0.05
    /// and is raised to 0.25.
    /// </summary>
    public virtual void UpdateMarinesBar()
    {
        if (marinesBar != null)
        {
            // With no original count the fill keeps its previous value instead of dividing by
            // zero.
            if (amountMarinesOriginal != 0)
            {
                marinesBar.value = (float)amountMarines / (float)amountMarinesOriginal;
            }
         
            // Very low fills are shown at 0.25, presumably so a nearly empty bar remains visible;
            // it then falls into the lowest colour band.
            if (marinesBar.value < 0.1f)
            {
                marinesBar.value = 0.25f;
            }

            if (marinesBar.value > 0.7f)
            {
                marinesBar.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().color = new Color32(96, 171, 82, 255);
            } 
            else if (marinesBar.value > 0.3f) 
            {
                marinesBar.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().color = new Color32(255, 194, 85, 255);
            }
            else 
            {
                marinesBar.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().color = new Color32(248, 122, 122, 255);
            }
        }
    }

    /// <summary>
    /// Sets marines and cost for non-player units. The tag "Boarder" takes priority over tier, and
    /// the chain is if/else, so a boarder never reaches the tier branches. Integer Random.Range
    /// excludes its upper bound, so Random.Range(10, 25) yields 10 to 24.
    /// </summary>
    public virtual void SetShipSettings()
    {
        if (faction == GameController.Faction.Player)
        {
            return;
        }

        if (transform.parent.tag == "Boarder")
        {
            // Boarder marines come from the level's per-difficulty settings; without level data a
            // random 10 to 24 is used.
            if (LevelData.instance != null)
            {
                if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
                {
                    amountMarines = LevelData.instance.enemyBoarderAmountMarinesEasy;
                }
                else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
                {
                    amountMarines = LevelData.instance.enemyBoarderAmountMarinesNormal;
                }
                else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
                {
                    amountMarines = LevelData.instance.enemyBoarderAmountMarinesHard;
                }
                else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
                {
                    amountMarines = LevelData.instance.enemyBoarderAmountMarinesLegend;
                }
            }
            else
            {
                amountMarines = Random.Range(10, 25);
            }

            // Each cost is read from the AI controller's per-tier cost, minus a fixed offset for
            // some tiers, and cast to int; for example a tier-6 cost of 12000 gives 10000.
            cost = (int)AIController.instance.tier3Cost;
            
        }

        else if (unitTier == EnemyAIController.UnitTier.Def1)
        {
            amountMarines = Random.Range(50, 80);
            cost = (int)(AIController.instance.def1Cost - 1000f);
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier1)
        {
            amountMarines = 1;
            cost = (int)AIController.instance.tier1Cost;
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier2)
        {
            amountMarines = 2;
            cost = (int)AIController.instance.tier2Cost;
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier3)
        {
            amountMarines = Random.Range(30, 40);
            cost = (int)(AIController.instance.tier3Cost - 1000f);
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier4)
        {
            amountMarines = Random.Range(50, 60);
            cost = (int)(AIController.instance.tier4Cost - 1000f);
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier5)
        {
            amountMarines = Random.Range(60, 70);
            cost = (int)(AIController.instance.tier5Cost - 1000f);
        }

        else if (unitTier == EnemyAIController.UnitTier.Tier6)
        {
            amountMarines = Random.Range(80, 95);
            cost = (int)(AIController.instance.tier6Cost - 2000f);
        }
    }

    /// <summary>
    /// Randomises explosion counts per tier using exclusive upper bounds: Def1 gives 2 to 4 small
    /// and 2 to 3 final, Tier6 gives 4 to 5 small and 3 final. Tiers not listed keep their
    /// inspector values.
    /// </summary>
    private void SetShipExplosionSettings()
    {
        if (unitTier == EnemyAIController.UnitTier.Def1)
        {
            amountSmallExplosions = Random.Range(2, 5);
            amountFinalExplosions = Random.Range(2, 4);
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier3)
        {
            amountSmallExplosions = Random.Range(1, 3);
            amountFinalExplosions = Random.Range(1, 3);
        } 
        else if (unitTier == EnemyAIController.UnitTier.Tier4)
        {
            amountSmallExplosions = Random.Range(2, 4);
            amountFinalExplosions = Random.Range(2, 4);
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier5)
        {
            amountSmallExplosions = Random.Range(3, 5);
            amountFinalExplosions = 3;
        }
        else if (unitTier == EnemyAIController.UnitTier.Tier6)
        {
            amountSmallExplosions = Random.Range(4, 6);
            amountFinalExplosions = 3;
        }
    }
        
    /// <summary>
    /// Applies the background controller's tint to the ship's own sprites; turret and hangar
    /// sprites are not in shipSprites, so they are untouched.
    /// </summary>
    public virtual void SetUnitTintColorBasedOnBG()
    {
        for (int i = 0; i < shipSprites.Count; i++)
        {
            shipSprites[i].color = BackgroundController.instance.unitTintColor;
        }
    }

    /// <summary>
    /// Passes the clone flag to the engine's exhaust script when it has one.
    /// </summary>
    public virtual void SetUpEngine()
    {
        if (engine.GetComponent<EngineExhaustScript>() != null)
        {
            engine.GetComponent<EngineExhaustScript>().isClone = this.isClone;
        }
    }

    /// <summary>
    /// Collects direct children by tag into the slot lists and counts them. It then resolves the
    /// fixed named slots with Transform.Find, which takes a direct child here because the names
    /// contain no path separator.
    /// </summary>
    public virtual void SetUpSlotPositions()
    {
        amountTurretSlots = 0;
        amountHangars = 0;
        amountPointDefense = 0;

        foreach (Transform child in transform)
        {
            if (child.tag == "TurretSlot")
            {
                amountTurretSlots = amountTurretSlots + 1;
                turretSlots.Add(child.gameObject);
            }
            if (child.tag == "Hangar")
            {
                amountHangars = amountHangars + 1;
                hangarSlots.Add(child.gameObject);
            }
            if (child.tag == "PointDefense")
            {
                amountPointDefense = amountPointDefense + 1;
                pdTurretSlots.Add(child.gameObject);
            }
            // ExtraSlot children join turretSlots for tinting, sprite gathering and saving, but
            // are not counted in amountTurretSlots.
            if (child.tag == "ExtraSlot")
            {
                turretSlots.Add(child.gameObject);
            }           
        }

        turretSlot1 = transform.Find("TurretSlot1");
        turretSlot2 = transform.Find("TurretSlot2");
        turretSlot3 = transform.Find("TurretSlot3");
        turretSlot4 = transform.Find("TurretSlot4");
        turretSlot5 = transform.Find("TurretSlot5");
        turretSlot6 = transform.Find("TurretSlot6");
        turretSlot7 = transform.Find("TurretSlot7");
        turretSlot8 = transform.Find("TurretSlot8");

        pointDefense1 = transform.Find("PointDefense1");
        pointDefense2 = transform.Find("PointDefense2");
        pointDefense3 = transform.Find("PointDefense3");
        pointDefense4 = transform.Find("PointDefense4");
        pointDefense5 = transform.Find("PointDefense5");
        pointDefense6 = transform.Find("PointDefense6");
        pointDefense7 = transform.Find("PointDefense7");
        pointDefense8 = transform.Find("PointDefense8");
        pointDefense9 = transform.Find("PointDefense9");
        pointDefense10 = transform.Find("PointDefense10");
        pointDefense11 = transform.Find("PointDefense11");
        pointDefense12 = transform.Find("PointDefense12");

        hangar1 = transform.Find("Hangar1");
        hangar2 = transform.Find("Hangar2");
        hangar3 = transform.Find("Hangar3");
        hangar4 = transform.Find("Hangar4");
        hangar5 = transform.Find("Hangar5");
    }
		
	/// <summary>
	/// For each counted slot type, loop index i fills the slot numbered i + 1 with a random prefab
	/// from the matching selection, but only if that slot has no child yet. Counts past the named
	/// references (8 turrets, 12 point defences, 5 hangars) match no branch and do nothing.
	/// </summary>
	public virtual void PopulateTurretSlots()
	{
        for (int i = 0; i < amountTurretSlots; i++)
        {
            if (turretSelection.Count == 0)
            {
                break;
            }

            // A new pick is made per slot; for example with 3 prefabs each slot independently
            // draws index 0, 1 or 2.
            int rnd = Random.Range(0, turretSelection.Count);

            if (i == 0)
            {
                if (turretSlot1.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot1);
                }
            } 
            if (i == 1)
            {
                if (turretSlot2.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot2);
                }
            } 
            if (i == 2)
            {
                if (turretSlot3.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot3);
                }
            } 
            if (i == 3)
            {
                if (turretSlot4.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot4);
                }
            } 
            if (i == 4)
            {
                if (turretSlot5.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot5);
                }
            } 
            if (i == 5)
            {
                if (turretSlot6.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot6);
                }
            } 
            if (i == 6)
            {
                if (turretSlot7.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot7);
                }
            }
            if (i == 7) 
            {
                if (turretSlot8.childCount == 0)
                {
                    spawnTurretOnShip(turretSelection[rnd], turretSlot8);
                }
            }
		}

        for (int i = 0; i < amountPointDefense; i++)
        {
            if (pointDefenseSelection.Count == 0)
            {
                break;
            }

            int rnd = Random.Range(0, pointDefenseSelection.Count);

            if (i == 0)
            {
                if (pointDefense1.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense1);
                }
            } 
            if (i == 1)
            {
                if (pointDefense2.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense2);
                }
            } 
            if (i == 2)
            {
                if (pointDefense3.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense3);
                }
            } 
            if (i == 3)
            {
                if (pointDefense4.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense4);
                }
            } 
            if (i == 4)
            {
                if (pointDefense5.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense5);
                }
            } 
            if (i == 5)
            {
                if (pointDefense6.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense6);
                }
            } 
            if (i == 6)
            {
                if (pointDefense7.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense7);
                }
            }
            if (i == 7) 
            {
                if (pointDefense8.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense8);
                }
            }
            if (i == 8)
            {
                if (pointDefense9.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense9);
                }
            } 
            if (i == 9)
            {
                if (pointDefense10.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense10);
                }
            } 
            if (i == 10)
            {
                if (pointDefense11.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense11);
                }
            } 
            if (i == 11)
            {
                if (pointDefense12.childCount == 0)
                {
                    spawnPointDefenseOnShip(pointDefenseSelection[rnd], pointDefense12);
                }
            }
        }

		for (int i = 0; i < amountHangars; i++)
		{
            if (hangarSelection.Count == 0)
            {
                break;
            }

            int rnd = Random.Range(0, hangarSelection.Count);

			if (i == 0)
            {
                if (hangar1.childCount == 0)
                {
                    spawnHangarOnShip(hangarSelection[rnd], hangar1);
                }
			} 
		    if (i == 1) 
            {  
                if (hangar2.childCount == 0)
                {
                    spawnHangarOnShip(hangarSelection[rnd], hangar2);
                }
			} 
 		    if (i == 2)
            {
                if (hangar3.childCount == 0)
                {
                    spawnHangarOnShip(hangarSelection[rnd], hangar3);
                }
			} 
		    if (i == 3)
            {
                if (hangar4.childCount == 0)
                {
                    spawnHangarOnShip(hangarSelection[rnd], hangar4);
                }
			} 
		    if (i == 4)
            {
                if (hangar5.childCount == 0)
                {
                    spawnHangarOnShip(hangarSelection[rnd], hangar5);
                }
			} 
		}
	}
		
    /// <summary>
    /// Walks turret and point-defence slots and tints only the first child, and only when that
    /// child is a damage Laser; healing lasers and non-laser turrets are skipped.
    /// </summary>
    public virtual void TintLaserTurrets()
    {
        for (int i = 0; i < turretSlots.Count; i++)
        {   
            if (turretSlots[i].transform.childCount > 0)
            {
                if (turretSlots[i].transform.GetChild(0).GetComponent<Laser>() != null)
                {
                    if (turretSlots[i].transform.GetChild(0).GetComponent<Laser>().turretType != Turret.TurretType.Damage)
                    {
                        continue;
                    }

                    // Expects the laser to have a "Muzzle" child sprite, a Renderer and a
                    // LineRenderer; all four colour targets get the same laserTint.
                    turretSlots[i].transform.GetChild(0).Find("Muzzle").GetComponent<SpriteRenderer>().color = laserTint;
                    turretSlots[i].transform.GetChild(0).GetComponent<Renderer>().material.color = laserTint;
                    turretSlots[i].transform.GetChild(0).GetComponent<LineRenderer>().startColor = laserTint;
                    turretSlots[i].transform.GetChild(0).GetComponent<LineRenderer>().endColor = laserTint;
                }
            }
        }

        for (int i = 0; i < pdTurretSlots.Count; i++)
        { 
            if (pdTurretSlots[i].transform.childCount > 0)
            {
                if (pdTurretSlots[i].transform.GetChild(0).GetComponent<Laser>() != null)
                {
                    if (pdTurretSlots[i].transform.GetChild(0).GetComponent<Laser>().turretType != Turret.TurretType.Damage)
                    {
                        continue;
                    }

                    pdTurretSlots[i].transform.GetChild(0).Find("Muzzle").GetComponent<SpriteRenderer>().color = laserTint;
                    pdTurretSlots[i].transform.GetChild(0).GetComponent<Renderer>().material.color = laserTint;
                    pdTurretSlots[i].transform.GetChild(0).GetComponent<LineRenderer>().startColor = laserTint;
                    pdTurretSlots[i].transform.GetChild(0).GetComponent<LineRenderer>().endColor = laserTint;
                }
            }
        }
    }

    /// <summary>
    /// Subtracts damage directly with no floor, so hull can go negative; the bar shows hullAmount
    /// times hullBarRatio. The first time hull reaches zero or below, ExplodeShip runs and
    /// isExploding blocks any repeat.
    /// </summary>
    public virtual void TakeDamage(float hullDamage)
    {
        hullAmount -= hullDamage;

        if (hullBar != null)
        {
            hullBar.value = hullAmount * hullBarRatio;
        }


        if (hullAmount <= 0f)
        {
            if (!isExploding)
            {
                ExplodeShip();
                isExploding = true;
            }
        }
    }

    /// <summary>
    /// Adds heal only while hull is below max and refreshes the bar. It keeps the same fatal check
    /// as TakeDamage, so negative healing amounts act like damage.
    /// </summary>
    public virtual void HealHull(float hullDamage)
    {
        if (hullAmount < maxHullAmount)
        {
            hullAmount += hullDamage;
        }
      
        if (hullBar != null)
        {
            hullBar.value = hullAmount * hullBarRatio;
        }


        if (hullAmount <= 0f)
        {
            if (!isExploding)
            {
                ExplodeShip();
                isExploding = true;
            }
        }
    }

    /// <summary>
    /// Applies damage in 20 equal ticks spaced time / 20 apart. Example: 200 damage over 2 seconds
    /// removes 10 hull every 0.1 s. The fatal check runs each tick and is guarded by isExploding.
    /// </summary>
    public virtual IEnumerator TakeDamageOverTime(float hullDamage, float time)
    {
        int loopCount = 0;
        while (loopCount < 20)
        {
            hullAmount -= hullDamage / 20f;
            if (hullBar != null)
            {
                hullBar.value = hullAmount* hullBarRatio;
            }
            loopCount = loopCount + 1;

            if (hullAmount <= 0f)
            {
                if (!isExploding)
                {
                    ExplodeShip();
                    isExploding = true;
                }
            }
            
            yield return new WaitForSeconds(time / 20f);
        }
    }

    /// <summary>
    /// Public entry point for callers that want damage spread over time without starting the
    /// coroutine themselves.
    /// </summary>
    public void DelayedHullDamage(float hullDamage, float spreadDamagetime)
    {
        StartCoroutine(TakeDamageOverTime(hullDamage, spreadDamagetime));    
    }

    /// <summary>
    /// Heals in 20 ticks like TakeDamageOverTime; each tick adds hullDamage / 20 only while hull is
    /// below max.
    /// </summary>
    public virtual IEnumerator HealHullOverTime(float hullDamage, float time)
    {
        int loopCount = 0;
        while (loopCount < 20)
        {
            if (hullAmount < maxHullAmount)
            {
                hullAmount += hullDamage / 20f;
            }
            if (hullBar != null)
            {
                hullBar.value = hullAmount * hullBarRatio;
            }

            loopCount = loopCount + 1;

            if (hullAmount <= 0f)
            {
                if (!isExploding)
                {
                    ExplodeShip();
                    isExploding = true;
                }
            }

            yield return new WaitForSeconds(time / 20f);
        }
    }

    /// <summary>
    /// Takes hull damage in 20 ticks and refreshes both bars each tick; the shield bar shows the
    /// current shieldAmount, which this routine does not change. The counter advances after the
    /// wait, so the last wait comes before the loop ends.
    /// </summary>
    public virtual IEnumerator TakeDamageOverTimeShieldPenetrating(float hullDamage, float shieldDamage, float time)
    {
        int loopCount = 0;
        while (loopCount < 20)
        {
            hullAmount -= hullDamage / 20f;

            if (hullAmount <= 0f && !isExploding)
            {
                ExplodeShip();
                isExploding = true;
            }

            hullBar.value = hullAmount * hullBarRatio;
            shieldBar.value = shieldAmount * shieldBarRatio;

            yield return new WaitForSeconds(time / 20f);

            loopCount = loopCount + 1;
        }
    }

    /// <summary>
    /// Full death path: hide the unit's button canvas, let the UI manager close any build menu for
    /// this unit, drop it from the scanner and faction bases, start the explosion sequence, then
    /// spawn debris and upgrade pickups worth this unit's values.
    /// </summary>
    public virtual void ExplodeShip()
    {
        unitButtonCanvas.SetActive(false);
        UIVisibilityManager.instance.CheckAndDisableIfUnitInBuildMenu(transform.parent.gameObject);

        gameUnitsScanner.RemoveUnit(transform.parent.gameObject);

        RemoveBaseFromFactionBaseList();

        AddShipExplosion();

        DropResources(dropScrapBits, dropUpgrBits, cashValue, upgradeValue);

    }

    /// <summary>
    /// Same removal and explosion sequence as ExplodeShip, but without the UI clean-up and without
    /// dropping resources.
    /// </summary>
    public virtual void ExplodeShipWithoutResourceDrop()
    {
        gameUnitsScanner.RemoveUnit(transform.parent.gameObject);

        RemoveBaseFromFactionBaseList();

        AddShipExplosion();
    }

    /// <summary>
    /// Removes the unit from tracking and destroys the parent at once, with no effects or drops.
    /// </summary>
    public virtual void ExplodeShipSilently()
    {
        gameUnitsScanner.RemoveUnit(transform.parent.gameObject);

        RemoveBaseFromFactionBaseList();

        Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// A unit counts as a faction base when its parent has an EnemyAIController or this object has
    /// a BattlestationController; either way the parent is removed from the AI's base list.
    /// </summary>
    void RemoveBaseFromFactionBaseList()
    {
        if (transform.parent.GetComponent<EnemyAIController>() != null)
        {
            AIController.instance.factionBases.Remove(transform.parent.gameObject);
        }

        else if (transform.GetComponent<BattlestationController>() != null)
        {
            AIController.instance.factionBases.Remove(transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Spawns scrapCount random debris and upgradeCount upgrade pickups at the unit's centre, each
    /// pushed outward. Values are split with integer division: 250 cash over 6 bits gives 41 each.
    /// A zero count skips its loop, so the division never runs.
    /// </summary>
    public virtual void DropResources(int scrapCount, int upgradeCount, int totalCashValue, int totalUpgradeValue)
    {
        float spreadPower = 2f;
        float resourcePower = .12f;

        // spawn cash
        for (int i = 0; i < scrapCount; i++)
        {
            // The push origin is a random point within 0.3 units of the centre; since the pickup
            // spawns at the centre, it is pushed away from that point in a random direction.
            Vector3 explosionPosition = transform.position - new Vector3(Random.Range(-.3f, .3f), Random.Range(-.3f, .3f), 0);

            GameObject tempScrap;

            // Integer range 0 to 5 picks one of the six pooled debris prefabs.
            int spawnObjectSelection = Random.Range(0, 6);

            if (spawnObjectSelection == 0)
            {
                tempScrap = GameObject.Instantiate(BoltPoolManager.instance.debris1);
            }
            else if (spawnObjectSelection == 1)
            {
                tempScrap = GameObject.Instantiate(BoltPoolManager.instance.debris2);
            }
            else if (spawnObjectSelection == 2)
            {
                tempScrap = GameObject.Instantiate(BoltPoolManager.instance.debris3);
            }
            else if (spawnObjectSelection == 3)
            {
                tempScrap = GameObject.Instantiate(BoltPoolManager.instance.debris4);
            }
            else if (spawnObjectSelection == 4)
            {
                tempScrap = GameObject.Instantiate(BoltPoolManager.instance.debris5);
            }
            else
            {
                tempScrap = GameObject.Instantiate(BoltPoolManager.instance.debris6);
            }

            tempScrap.GetComponent<ResourceScript>().cashValue = (int)(totalCashValue / scrapCount);
            tempScrap.transform.position = transform.position;
            AddExplosionForce(tempScrap.GetComponent<Rigidbody2D>(), resourcePower * 100f, explosionPosition, spreadPower);
        }

        // spawn upgrade points
        for (int i = 0; i < upgradeCount; i++)
        {
            Vector3 explosionPosition = transform.position - new Vector3(Random.Range(-.3f, .3f), Random.Range(-.3f, .3f), 0);
            GameObject upgradePoint = GameObject.Instantiate(BoltPoolManager.instance.upgradePoint);
            upgradePoint.GetComponent<ResourceScript>().upgradeValue = (int)(totalUpgradeValue / upgradeCount);
            upgradePoint.transform.position = transform.position;
            AddExplosionForce(upgradePoint.GetComponent<Rigidbody2D>(), resourcePower * 100f, explosionPosition, spreadPower);
        }
    }

    /// <summary>
    /// Applies a linear falloff force along the line from the origin to the body. Example: distance
    /// 0.3, radius 2 and force 12 give a factor of 1 - 0.15 = 0.85 and a push of 10.2. Beyond the
    /// radius the factor clamps to 0.
    /// </summary>
    void AddExplosionForce(Rigidbody2D body, float expForce, Vector3 expPosition, float expRadius)
    {
        var dir = (body.transform.position - expPosition);
        float calc = 1 - (dir.magnitude / expRadius);
        if (calc <= 0)
        {
            calc = 0;
        }

        body.AddForce(dir.normalized * expForce * calc);
    }

    /// <summary>
    /// Starts the timed blasts and the sprite tumble, then checks victory right away, before the
    /// parent is destroyed.
    /// </summary>
    public virtual void AddShipExplosion()
    {
        StartCoroutine(ExplodeShipWithTime(amountSmallExplosions));
        StartCoroutine(RotateShipSprites());

        CheckGameVictoryConditions();

    }

    /// <summary>
    /// Visual blasts play only when the unit is graphically revealed: each small blast is 0.5 s
    /// apart at a random hull point, followed by the final pattern. The parent is destroyed 1.2 s
    /// after the last step, revealed or not; for example 3 small blasts give about 2.7 s in total.
    /// </summary>
    public virtual IEnumerator ExplodeShipWithTime(int amountExplosions)
    {
        if (unitRevealer.isRevealedGraphically)
        {
            for (int i = 0; i < amountExplosions; i++)
            {
                GameObject exp2 = Instantiate(BoltPoolManager.instance.explosionMobile);
                Vector3 explosionPosition = RandomExplosionShipPosition();

                exp2.transform.position = explosionPosition;

                PlayExplosionSound();

                yield return new WaitForSeconds(0.5f);
            }

            FinalExplosions();
        }

        Destroy(transform.parent.gameObject, 1.2f);
    }

    /// <summary>
    /// Places the final blasts in the collider's local space through TransformPoint, so they follow
    /// the ship's rotation and scale. The count 2 puts blasts at the left and right collider edges
    /// plus a medium centre blast; 3 adds a centre blast and a large one.
    /// </summary>
    public virtual void FinalExplosions()
    {
        BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();

        if (amountFinalExplosions == 0)
        {
            return;
        }

        else if (amountFinalExplosions == 1)
        {
            GameObject exp = Instantiate(BoltPoolManager.instance.explosionMobile2x);
            GameObject exp2 = Instantiate(BoltPoolManager.instance.finalShipExplosionSmall);

            exp.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x, boxCollider.offset.y, 0));
            exp2.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x, boxCollider.offset.y, 0));

            PlayExplosionSound();
        }

        else if (amountFinalExplosions == 2)
        {
            GameObject exp = Instantiate(BoltPoolManager.instance.explosionMobile2x);
            GameObject exp2 = Instantiate(BoltPoolManager.instance.explosionMobile2x);
            GameObject exp3 = Instantiate(BoltPoolManager.instance.finalShipExplosionMedium);

            exp.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x - (boxCollider.size.x / 2), boxCollider.offset.y, 0));
            exp2.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x + (boxCollider.size.x / 2), boxCollider.offset.y, 0));
            exp3.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x, boxCollider.offset.y, 0));

            PlayExplosionSound();
        }
        else if (amountFinalExplosions == 3)
        {
            GameObject exp = Instantiate(BoltPoolManager.instance.explosionMobile2x);
            GameObject exp2 = Instantiate(BoltPoolManager.instance.explosionMobile2x);
            GameObject exp3 = Instantiate(BoltPoolManager.instance.explosionMobile2x);
            GameObject exp4 = Instantiate(BoltPoolManager.instance.finalShipExplosionLarge);

            exp.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x, boxCollider.offset.y, 0));
            exp2.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x - (boxCollider.size.x / 2), boxCollider.offset.y, 0));
            exp3.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x + (boxCollider.size.x / 2), boxCollider.offset.y, 0));
            exp4.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x, boxCollider.offset.y, 0));

            PlayExplosionSound();
        }
        else
        {
            GameObject exp = Instantiate(BoltPoolManager.instance.explosionMobile2x);
            exp.transform.position = transform.TransformPoint(new Vector3(boxCollider.offset.x, boxCollider.offset.y, 0));

            print("Amount final explosions can only be between 0 and 3");
        }
    }

    /// <summary>
    /// Counts kills of non-player units in the level data. In base-versus-base mode the death of
    /// any base triggers the sector win check; in wave defense only a battlestation's death
    /// triggers that mode's check.
    /// </summary>
    private void CheckGameVictoryConditions()
    {
        if (LevelData.instance != null)
        {
            if (faction != GameController.Faction.Player)
            {
                LevelData.instance.shipsDestroyed++;
            }

            if (LevelData.instance.gameMode == LevelData.GameMode.BaseVSBase)
            {
                if (transform.parent.GetComponent<EnemyAIController>() != null)
                {
                    LevelData.instance.CheckSectorWinCondition();
                }

                else if (transform.GetComponent<BattlestationController>() != null)
                {
                    LevelData.instance.CheckSectorWinCondition();
                }
            }
            else if (LevelData.instance.gameMode == LevelData.GameMode.WaveDefense)
            {
                if (transform.GetComponent<BattlestationController>() != null)
                {
                    LevelData.instance.CheckWaveDefenseWinCondition(true);
                }
            }
        }

    }

    /// <summary>
    /// Plays the explosion sound only when the unit is in front of the main camera and inside its
    /// viewport (each coordinate strictly between 0 and 1) and is revealed to the player.
    /// </summary>
    public virtual void PlayExplosionSound()
    {
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(transform.position);
        bool onScreen = screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;

        if (!onScreen)
        {
            return;
        }

        if (unitRevealer.isRevealedByPlayer && SoundPoolManager.instance != null)
        {
            SoundPoolManager.instance.RequestPlaySound(SoundPoolManager.SoundObjectEnum.Explosion);
        }
    }

    /// <summary>
    /// Picks one of six points at a third of the collider's width, and in four cases also a third
    /// of its height, from the collider centre. The point is then converted to world space so the
    /// blasts stay on the hull.
    /// </summary>
    public virtual Vector3 RandomExplosionShipPosition()
    {
        BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();

        int rnd = Random.Range(0, 6);

		Vector3 explosionPosition = new Vector3();

		if (rnd == 0)
		{
			explosionPosition = transform.TransformPoint(new Vector3(boxCollider.offset.x - (boxCollider.size.x / 3), boxCollider.offset.y, 0));
		} 
		else if (rnd == 1)
		{
			explosionPosition = transform.TransformPoint(new Vector3(boxCollider.offset.x + (boxCollider.size.x / 3), boxCollider.offset.y, 0));
		} 
		else if (rnd == 2)
		{
			explosionPosition = transform.TransformPoint(new Vector3(boxCollider.offset.x + (boxCollider.size.x / 3), boxCollider.offset.y + (boxCollider.size.y / 3), 0));
		}
		else if (rnd == 3)
		{
			explosionPosition = transform.TransformPoint(new Vector3(boxCollider.offset.x + (boxCollider.size.x / 3), boxCollider.offset.y - (boxCollider.size.y / 3), 0));
		} 
		else if (rnd == 4)
		{
			explosionPosition = transform.TransformPoint(new Vector3(boxCollider.offset.x - (boxCollider.size.x / 3), boxCollider.offset.y + (boxCollider.size.y / 3), 0));
		} 
		else if (rnd == 5)
		{
			explosionPosition = transform.TransformPoint(new Vector3(boxCollider.offset.x - (boxCollider.size.x / 3), boxCollider.offset.y - (boxCollider.size.y / 3), 0));
		} 
		else {
			explosionPosition = transform.TransformPoint(new Vector3(boxCollider.offset.x - (boxCollider.size.x / 3), boxCollider.offset.y, 0));
		}

		return explosionPosition;
    }
		
	/// <summary>
	/// Spawns the prefab at the slot with identity rotation, parents it to the slot, then gives its
	/// Turret the ship sprite, rotation lock and faction. Named upgradable items also get the
	/// faction's global upgrades when that service exists.
	/// </summary>
	public virtual void spawnTurretOnShip(GameObject turret, Transform turretSlot)
    {
        GameObject spawnedTurret = Instantiate(turret, turretSlot.position, Quaternion.identity) as GameObject;
    	spawnedTurret.transform.SetParent(turretSlot);

        Turret t = spawnedTurret.GetComponent<Turret>();

        if (t != null)
        {
            t.parentShipSprite = this.gameObject;
            t.lockTurretRotation = this.lockTurretRotationToSprite;
            t.faction = faction;

            // With rotation locked to the sprite, the turret applies its lock immediately so it
            // starts aligned.
            if (lockTurretRotationToSprite)
            {
                t.LockTurretRotation();
            }
        }

        if (spawnedTurret.GetComponent<UpgradableItem>().turretEnumName != UpgradableItem.TurretName.Unnamed)
        {
            if (GlobalTurretUpgrades.instance != null)
            {
                GlobalTurretUpgrades.instance.LoadGlobalSettingsFromList(spawnedTurret.GetComponent<UpgradableItem>(), faction);
            }
        }	
	}
		
	/// <summary>
	/// Hangars are parented like turrets but have their "HangarSprite" child hidden. Player hangars
	/// also get a focus icon in the UI, which RemoveHangarsFromFocusController removes when the
	/// ship is destroyed.
	/// </summary>
	public virtual void spawnHangarOnShip(GameObject hangar, Transform hangarSlot)
    {
        GameObject spawnedHangar = Instantiate(hangar, hangarSlot.position, Quaternion.identity) as GameObject;
        spawnedHangar.transform.SetParent(hangarSlot);
        spawnedHangar.GetComponent<Hangar>().faction = faction;

        if (spawnedHangar.transform.Find("HangarSprite") != null)
        {
            spawnedHangar.transform.Find("HangarSprite").gameObject.SetActive(false);
        }

        if (spawnedHangar.GetComponent<UpgradableItem>().turretEnumName != UpgradableItem.TurretName.Unnamed)
        {
            if (GlobalTurretUpgrades.instance != null)
            {
                GlobalTurretUpgrades.instance.LoadGlobalSettingsFromList(spawnedHangar.GetComponent<UpgradableItem>(), faction);
            }
        }

        if (UIVisibilityManager.instance != null && faction == GameController.Faction.Player)
        {
            UIVisibilityManager.instance.PlaceHangarFocusIcon(spawnedHangar);
        }
	}

    /// <summary>
    /// A point defence can be a Turret, a Laser or both; each component found gets the faction and
    /// the ship sprite before global upgrades are loaded.
    /// </summary>
    public virtual void spawnPointDefenseOnShip(GameObject pointDefense, Transform pointDefenseSlot)
    {
        GameObject spawnedPointDefense = Instantiate(pointDefense, pointDefenseSlot.position, Quaternion.identity) as GameObject;
        spawnedPointDefense.transform.SetParent(pointDefenseSlot);

        if (spawnedPointDefense.GetComponent<Turret>() != null)
        {
            spawnedPointDefense.GetComponent<Turret>().faction = faction;
            spawnedPointDefense.GetComponent<Turret>().parentShipSprite = this.gameObject;
        }
        if (spawnedPointDefense.GetComponent<Laser>() != null)
        {
            spawnedPointDefense.GetComponent<Laser>().faction = faction;
            spawnedPointDefense.GetComponent<Laser>().parentShipSprite = this.gameObject;
        }

        if (spawnedPointDefense.GetComponent<UpgradableItem>().turretEnumName != UpgradableItem.TurretName.Unnamed)
        {
            if (GlobalTurretUpgrades.instance != null)
            {
                GlobalTurretUpgrades.instance.LoadGlobalSettingsFromList(spawnedPointDefense.GetComponent<UpgradableItem>(), faction);
            }
        }  
    }

    /// <summary>
    /// Grows the unit from 0.1 scale until x reaches maxScaleSize. The timer accumulates, so growth
    /// speeds up each frame: with growFactor 0.1 and 0.02 s frames, the steps are 0.002, 0.004,
    /// 0.006 and so on. A zero deltaTime uses 0.013 so growth continues while time is paused.
    /// </summary>
    public virtual IEnumerator Scale()
    {
        
        transform.localScale = new Vector3(0.1f, 0.1f, 1);
        float timer = 0;
        while (maxScaleSize > transform.localScale.x)
        {
            if (Time.deltaTime == 0)
            {
                timer += 0.013f;
            }
            else
            {
                timer += Time.deltaTime;
            }
        	transform.localScale += new Vector3(1, 1, 0) * timer * growFactor;
            yield return null;
        }
        // The UI and engine come back only when no repair or warp is in progress; this runs once,
        // at the end of the growth.
        if (!underConstructionOrTeleporting)
        {
            if (healthCanvas != null)
            {
                healthCanvas.SetActive(true);
            }
            engine.SetActive(true);
        }
    }

    /// <summary>
    /// Warp sequence: open holes at both ends and wait 2 s. Then shrink with the same accelerating
    /// step as Scale until x is at most 0.05, wait 2 s, move the parent, restore the selection box
    /// if the unit is still selected, and regrow. The flag is cleared before Scale so its end
    /// re-enables the canvas and engine.
    /// </summary>
    public virtual IEnumerator ScaleDownAndWarp(Vector3 targetPosition)
    {
        healthCanvas.SetActive(false);
        engine.SetActive(false);

        // Create a Warp Hole on current Position of Ship | JumpInScript will handle all particle and closing activity on the hole
        GameObject jumpHole = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
        jumpHole.transform.position = transform.parent.position;

        jumpHole.GetComponent<JumpInScript>().faction = faction;
        jumpHole.GetComponent<JumpInScript>().blackHoleMaxScale = 0.6f;
        jumpHole.GetComponent<JumpInScript>().addTimeToClosing(2.0f); // We want a longer life time to match our animation timing

        // Create a Warp Hole on target position where ship will be jumping to
        GameObject jumpHoleEnd = Instantiate(Resources.Load("JumpHoles/JumpInHoleSchillae")) as GameObject;
        jumpHoleEnd.transform.position = targetPosition;

        jumpHoleEnd.GetComponent<JumpInScript>().faction = faction;
        jumpHoleEnd.GetComponent<JumpInScript>().blackHoleMaxScale = 0.6f;
        jumpHoleEnd.GetComponent<JumpInScript>().addTimeToClosing(2.0f); // We want a longer life time to match our animation timing

        // Wait to let holes fully activate's their animation
        yield return new WaitForSeconds(2.0f);

        float timer = 0;
        while (transform.localScale.x > 0.05f)
        {
            if (Time.deltaTime == 0)
            {
                timer += 0.013f;
            }
            else
            {
                timer += Time.deltaTime;
            }
            transform.localScale -= new Vector3(1, 1, 0) * timer * growFactor;
            yield return null;
        }

        // Optional Waiting after shrinking animation for now
        yield return new WaitForSeconds(2.0f);

        underConstructionOrTeleporting = false;
        transform.parent.position = targetPosition;

        if (InputController.instance.selectedPlayerUnitsList.Contains(transform.parent.gameObject))
        {
            unitSelected.SetActive(true);
        }

        StartCoroutine(Scale());
    }

    /// <summary>
    /// Stops the AI and hides the selection box before the coroutine starts, so the unit neither
    /// attacks nor shows as selected while it warps.
    /// </summary>
    public void ScaleDownAndWarpToPosition(Vector3 targetPosition)
    {
        underConstructionOrTeleporting = true;
        transform.parent.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.Stopped;
        transform.parent.GetComponent<ShipAI>().changeTarget = true;
        unitSelected.SetActive(false);

        StartCoroutine(ScaleDownAndWarp(targetPosition));
    }

    /// <summary>
    /// Collects this object's SpriteRenderer and those on direct children only; deeper objects such
    /// as fitted turrets are not included.
    /// </summary>
    public virtual void AddShipSpritesToList()
    {
        if (GetComponent<SpriteRenderer>() != null)
        {
            shipSprites.Add(GetComponent<SpriteRenderer>());
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<SpriteRenderer>() != null)
            {
                if (transform.GetChild(i).GetComponent<SpriteRenderer>() != null)
                {
                    shipSprites.Add(transform.GetChild(i).GetComponent<SpriteRenderer>());
                }
            }
        }
    }

    /// <summary>
    /// Derives drop values from cost with integer division: a cost of 3000 gives 150 cash and 6
    /// upgrade points, while 400 gives 0 upgrade points, which is then raised to 1. Fighters drop
    /// two scrap bits only; other units drop by the tier enum's underlying integer.
    /// </summary>
    public virtual void SetUnitValue()
    {
        cashValue = (int)(cost / 20);
        upgradeValue = (int)(cost / 500);

        // not let common fighters have zero
        if (upgradeValue == 0)
        {
            upgradeValue = 1;
        }

        if (transform.parent.tag == "Fighter")
        {
            dropScrapBits = 2;
            dropUpgrBits = 0;
        }
        else
        {
            dropUpgrBits = (int)unitTier;
            dropScrapBits = 2 * (int)unitTier;
        }
    }

    /// <summary>
    /// Fighters get no canvases. Any existing button canvas is removed at once and a fresh one is
    /// instantiated, while an existing information canvas is reused. Both sit one unit above the
    /// parent, start hidden, and lose the "(Clone)" suffix so later name lookups such as the one
    /// here match.
    /// </summary>
    private void SetUpUnitCanvases()
    {
        if (transform.parent.tag == "Fighter")
        {
            return;
        }

        if (transform.parent.Find("UnitButtonCanvas") != null)
        {
            DestroyImmediate(transform.parent.Find("UnitButtonCanvas").gameObject);
        }

        unitButtonCanvas = Instantiate(Resources.Load("UserInterface/UnitButtonCanvas")) as GameObject;
        unitButtonCanvas.transform.SetParent(transform.parent);

        Vector3 buttonCanvasPosition = new Vector3(0, 1, 0);
        unitButtonCanvas.transform.localPosition = buttonCanvasPosition;
        unitButtonCanvas.name = unitButtonCanvas.name.Replace("(Clone)", string.Empty);
        unitButtonCanvas.SetActive(false);

        if (transform.parent.Find("UnitInformationCanvas") == null)
        {
            unitInformationCanvas = Instantiate(Resources.Load("UserInterface/UnitInformationCanvas")) as GameObject;
            unitInformationCanvas.transform.SetParent(transform.parent);
            unitInformationCanvas.transform.localPosition = buttonCanvasPosition;
            unitInformationCanvas.name = unitInformationCanvas.name.Replace("(Clone)", string.Empty);
            unitInformationCanvas.SetActive(false);
        }
        else
        {
            unitInformationCanvas = transform.parent.Find("UnitInformationCanvas").gameObject;
        }
        
    }
		
	/// <summary>
	/// Offsets the selection box by the negated collider offset, then puts the four corners at plus
	/// or minus half the collider size in parent space. A quaternion z of 0 means no z rotation;
	/// any other rotation swaps width and height.
	/// </summary>
	private void SetUnitSelectedSettings()
    {
		Vector3 unitSelectedPosition = new Vector3(-unitCollider.offset.x, -unitCollider.offset.y, 0);

        // I place the unit selected elsewhere, because it gets rotated with the unit
        unitSelected.transform.localPosition = unitSelectedPosition;

        Quaternion startRotation = transform.localRotation;

        BoxCollider2D boxCollider = unitCollider;

        float sizeX, sizeY;
        if (transform.localRotation.z == 0)
        {
            sizeX = boxCollider.size.x;
            sizeY = boxCollider.size.y;
        }
        else
        {
            sizeX = boxCollider.size.y;
            sizeY = boxCollider.size.x;
        }
         

        unitSelectedColor = new Color32(190, 250, 255, 255 );

		uiBoxCorner3.transform.position = transform.parent.TransformPoint(new Vector3(sizeX / 2, sizeY / 2, 0));
		uiBoxCorner3.GetComponent<SpriteRenderer>().color = unitSelectedColor;

		uiBoxCorner1.transform.position = transform.parent.TransformPoint(new Vector3(sizeX / 2, -(sizeY / 2), 0));
		uiBoxCorner1.GetComponent<SpriteRenderer>().color = unitSelectedColor;

		uiBoxCorner4.transform.position = transform.parent.TransformPoint(new Vector3(-(sizeX / 2), sizeY / 2, 0));
		uiBoxCorner4.GetComponent<SpriteRenderer>().color = unitSelectedColor;

        uiBoxCorner2.transform.position = transform.parent.TransformPoint(new Vector3(-(sizeX / 2), -(sizeY / 2), 0));
		uiBoxCorner2.GetComponent<SpriteRenderer>().color = unitSelectedColor;

    }

    /// <summary>
    /// Rebuilds the full sprite list from scratch (the clear prevents duplicates on repeated
    /// calls): the ship sprites, then the sprites reported by each fitted turret, point defence and
    /// hangar, and the shield sprites. Each filled slot's first child is expected to carry the
    /// matching component.
    /// </summary>
    public virtual void AddAllUnitsSpritesToList()
    {
        allUnitSprites.Clear();

        // adding the gameObject and all it's children sprites
        for (int i = 0; i < shipSprites.Count; i++)
        {   
            allUnitSprites.Add(shipSprites[i]);
        }

        for (int i = 0; i < turretSlots.Count; i++)
        {
            if (turretSlots[i].transform.childCount > 0 && turretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count > 0)
            {
                for (int j = 0; j < turretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count; j++)
                {
                    allUnitSprites.Add(turretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretSprites[j]);
                }
            }
        }

        for (int i = 0; i < pdTurretSlots.Count; i++)
        {
            if (pdTurretSlots[i].transform.childCount > 0 && pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count > 0)
            {
                for (int j = 0; j < pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count; j++)
                {
                    allUnitSprites.Add(pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretSprites[j]);
                }
            }
        }

        for (int i = 0; i < hangarSlots.Count; i++)
        {
            if (hangarSlots[i].transform.childCount > 0 && hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().hangarSprites.Count > 0)
            {
                for (int j = 0; j < hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().hangarSprites.Count; j++)
                {
                    allUnitSprites.Add(hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().hangarSprites[j]);
                }
            }
        }

        if (shieldScript != null)
        {
            for (int j = 0; j < shieldScript.shieldSprites.Count; j++)
            {
                allUnitSprites.Add(shieldScript.shieldSprites[j]);
            }
        }
    }

    /// <summary>
    /// Removes the focus icon of every fitted hangar under a direct child tagged "Hangar", when the
    /// UI manager exists.
    /// </summary>
    public void RemoveHangarsFromFocusController()
    {
        // delete all hangars from player UI
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).tag == "Hangar")
            {
                if (transform.GetChild(i).childCount > 0 && UIVisibilityManager.instance != null)
                {
                    UIVisibilityManager.instance.focusMenu.GetComponent<FocusController>().RemoveHangarFocusIcon(transform.GetChild(i).GetChild(0).gameObject);
                }
            }
        }
    }

	/// <summary>
	/// Cleans up external references to the destroyed unit: closes the enemy focus menu if this
	/// unit was the selected enemy, clears hangar icons for player units, drops it from both input
	/// controllers and the scanner, and unsubscribes from saving. Removing a handler that was never
	/// added has no effect in C#.
	/// </summary>
	public virtual void OnDestroy()
    {
        if (faction != GameController.Faction.Player && InputController.instance.selectedEnemyUnit == transform.parent.gameObject && InputController.instance.focusMenu != null)
        {
            FocusController.instance.DisableFocusMenu();
        }

        if (faction == GameController.Faction.Player)
        {
            RemoveHangarsFromFocusController();
        }

        if (TouchInputController.instance != null)
        {
            TouchInputController.instance.RemoveUnitFromSelected(transform.parent.gameObject);
        }

        if (PCInputController.instance != null)
        {
            PCInputController.instance.RemoveUnitFromSelected(transform.parent.gameObject);
        }

        if (gameUnitsScanner != null)
        {
            gameUnitsScanner.RemoveUnitFromAllUnitLists(transform.parent.gameObject);
        }

        SaveMaster.SaveEvent -= SaveFunction;
    }

    /// <summary>
    /// Restarts the uncloak timer, so only the most recent delay is pending; for example calls with
    /// 5 s and then 2 s uncloak 2 s after the second call.
    /// </summary>
    public void EnsureUncloak(float afterSeconds)
    {
        if (ensureUncloak != null)
        {
            StopCoroutine(ensureUncloak);
        }
        ensureUncloak = StartCoroutine(EnsureUncloakAfterXSeconds(afterSeconds));
    }

    /// <summary>
    /// Starts the timed repair; see RepairShipWithTime for the per-step amounts.
    /// </summary>
    public void RepairShip(float timeCost, float repairAmount)
    {
        StartCoroutine(RepairShipWithTime(timeCost, repairAmount));
    }

    /// <summary>
    /// Runs only once per unit. Tier settings set the marines and cost, the cost sets drop values,
    /// player non-fighters get the marine bonus (30 marines with a 0.2 bonus become 36), and
    /// difficulty scales enemy maxima. The resulting values are then stored as originals.
    /// </summary>
    public void SetUnitOriginalValues()
    {
        if (!originalValuesSet)
        {
            SetShipSettings();

            SetUnitValue();

            // set marine bonus for player units according to level
            if (faction == GameController.Faction.Player)
            {
                if (transform.tag != "Fighter")
                {
                    amountMarines = amountMarines + (int)(amountMarines * GameController.instance.localPlayerData.marineBonus);
                }
            }

            AlterMaxHullAndShieldAccordingToDifficulty();

            // used for selling and repairing and damaging
            originalCost = cost;
            maxHullAmountOriginal = maxHullAmount;
            maxShieldAmountOriginal = maxShieldAmount;

            amountMarinesOriginal = amountMarines;

            originalValuesSet = true;
        }
    }

    /// <summary>
    /// Enemy maxima shrink by the level's per-difficulty fractions; for example 2000 hull with 0.25
    /// becomes 1500. Current values and the shield script are reset to the new maxima and the bars
    /// rebuilt, so the ratios match. Without level data nothing changes.
    /// </summary>
    public void AlterMaxHullAndShieldAccordingToDifficulty()
    {
        if (faction == GameController.Faction.Player)
        {
            return;
        }

        if (LevelData.instance != null)
        {
            if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Easy)
            {
                maxHullAmount = maxHullAmount - (maxHullAmount * LevelData.instance.lessEnemyHullPercentageEasy);
                maxShieldAmount = maxShieldAmount - (maxShieldAmount * LevelData.instance.lessEnemyShieldPercentageEasy);
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Normal)
            {
                maxHullAmount = maxHullAmount - (maxHullAmount * LevelData.instance.lessEnemyHullPercentageNormal);
                maxShieldAmount = maxShieldAmount - (maxShieldAmount * LevelData.instance.lessEnemyShieldPercentageNormal);
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard)
            {
                maxHullAmount = maxHullAmount - (maxHullAmount * LevelData.instance.lessEnemyHullPercentageHard);
                maxShieldAmount = maxShieldAmount - (maxShieldAmount * LevelData.instance.lessEnemyShieldPercentageHard);
            }
            else if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
            {
                maxHullAmount = maxHullAmount - (maxHullAmount * LevelData.instance.lessEnemyHullPercentageLegend);
                maxShieldAmount = maxShieldAmount - (maxShieldAmount * LevelData.instance.lessEnemyShieldPercentageLegend);
            }
        

            hullAmount = maxHullAmount;
            shieldAmount = maxShieldAmount;

            if (shieldScript != null)
            {
                shieldScript.maxShieldAmount = maxShieldAmount;
                shieldScript.shieldAmount = maxShieldAmount;
            }

            SetUpHealthBars();

        }
    }

    /// <summary>
    /// Handler for the save event: builds a record from the current state and appends it to the
    /// scene's saved-object list.
    /// </summary>
    public virtual void SaveFunction(object sender, System.EventArgs args)
    {
        SavedObject shipObject = new SavedObject();
        
        SetShipObjectSaveValues(shipObject);
     
        SaveMaster.instance.GetListForScene().savedObjects.Add(shipObject);
    }

    /// <summary>
    /// Copies identity, transform, health, marines, cost, AI behaviour, repair progress, engine
    /// colour and fitted items into the record. Enums are stored as their names and positions as
    /// separate floats.
    /// </summary>
    public void SetShipObjectSaveValues(SavedObject shipObject)
    {
   
        shipObject.race = faction.ToString();

        shipObject.tag = transform.parent.tag;
        shipObject.objectName = gameObject.transform.parent.name;
        shipObject.objectType = objectType;
        shipObject.faction = faction.ToString();


        shipObject.positionX = transform.parent.position.x;
        shipObject.positionY = transform.parent.position.y;
        shipObject.positionZ = transform.parent.position.z;

        shipObject.rotationZ = transform.parent.rotation.eulerAngles.z;

        shipObject.hullAmount = hullAmount;
        shipObject.shieldAmount = shieldAmount;

        shipObject.maxHullAmount = this.maxHullAmount;
        shipObject.maxShieldAmount = this.maxShieldAmount;

        shipObject.maxHullAmountOriginal = this.maxHullAmountOriginal;
        shipObject.maxShieldAmountOriginal = this.maxShieldAmountOriginal;

        shipObject.amountMarines = amountMarines;

        shipObject.amountMarinesOriginal = amountMarinesOriginal;

        shipObject.cost = this.cost;
        shipObject.originalCost = this.originalCost;

        shipObject.isClone = this.isClone;
        shipObject.isSavedDesign = this.isSavedDesign;

        shipObject.originalValuesSet = originalValuesSet;

        shipObject.doNotSave = doNotSave;

        // The parent's instance ID identifies the unit within the saved data.
        shipObject.unitID = transform.parent.gameObject.GetInstanceID();
        shipObject.designSaveList = designSaveList.ToString();

        ShipAI shipAI = transform.parent.GetComponent<ShipAI>();

        shipObject.shipAIshipBehavior = shipAI.shipBehavior.ToString();
        shipObject.shipAIshipAttackBehavior = shipAI.shipAttackBehavior.ToString();
        shipObject.shipAIshipTargetBehavior = shipAI.shipTargetBehavior.ToString();
        shipObject.shipAIShipState = shipAI.shipState.ToString();

        shipObject.shipAIVectorTargetX = shipAI.vectorTarget.x;
        shipObject.shipAIVectorTargetY = shipAI.vectorTarget.y;
        shipObject.shipAIVectorTargetZ = shipAI.vectorTarget.z;

        shipObject.ceaseFireEnabled = transform.parent.GetComponent<Revealer>().ceaseFireEnabled;

        shipObject.unitInRepair = unitInRepair;
        shipObject.savedRepairAmountLeft = savedRepairAmountLeft;
        shipObject.savedRepairTimeLeft = savedRepairTimeLeft;

        if (capturePointParent != null)
        {
            shipObject.capturePointParent = capturePointParent.name;
        }

        if (buildPositionParent != null)
        {
            shipObject.buildPositionParent = buildPositionParent.name;
        }

        // When the engine has an exhaust script, its original-values flag is also written to the
        // record's originalValuesSet field, after the ship's own value.
        if (engine != null && engine.GetComponent<EngineExhaustScript>() != null)
        {
            shipObject.engineOriginalRotation = engine.GetComponent<EngineExhaustScript>().engineOriginalRotation;
            shipObject.originalValuesSet = engine.GetComponent<EngineExhaustScript>().originalValuesSet;

            if (engine.GetComponent<EngineExhaustScript>().engineParticleSystem != null)
            {
                var main = engine.GetComponent<EngineExhaustScript>().engineParticleSystem.main;
                shipObject.engineColorR = main.startColor.color.r;
                shipObject.engineColorG = main.startColor.color.g;
                shipObject.engineColorB = main.startColor.color.b;
                shipObject.engineColorA = main.startColor.color.a;
            }
        }

        if (transform.parent.tag == "TeleportHub")
        {
            if (transform.parent.Find("TeleportHub") != null)
            {
                shipObject.teleportTimerSliderValue = transform.parent.Find("TeleportHub").GetComponent<TeleportHub>().timerSlider.value;
            }
        }

        // saving weapons inside turrets and hangars

        for (int i = 0; i < turretSlots.Count; i++)
        {
            if (turretSlots[i].transform.childCount == 0)
            {
                continue;
            }

            SavedItem savedItem = new SavedItem();

            savedItem.faction = faction.ToString();
            savedItem.slotTag = turretSlots[i].transform.tag;
            savedItem.slotChildIndex = i;

            savedItem.objectName = turretSlots[i].transform.GetChild(0).name;

            savedItem.turretTargetMode = turretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretTargetMode.ToString();
            savedItem.turretTargetShipMode = turretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretTargetShipMode.ToString();

            shipObject.savedItems.Add(savedItem);
        }

        for (int i = 0; i < pdTurretSlots.Count; i++)
        {
            if (pdTurretSlots[i].transform.childCount == 0)
            {
                continue;
            }

            SavedItem savedItem = new SavedItem();

            savedItem.faction = faction.ToString();
            savedItem.slotTag = pdTurretSlots[i].transform.tag;
            savedItem.slotChildIndex = i;

            savedItem.objectName = pdTurretSlots[i].transform.GetChild(0).name;

            savedItem.turretTargetMode = pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretTargetMode.ToString();
            savedItem.turretTargetShipMode = pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().turretTargetShipMode.ToString();

            shipObject.savedItems.Add(savedItem);
        }

        for (int i = 0; i < hangarSlots.Count; i++)
        {
            if (hangarSlots[i].transform.childCount == 0)
            {
                continue;
            }

            SavedItem savedItem = new SavedItem();

            savedItem.faction = faction.ToString();
            savedItem.slotTag = hangarSlots[i].transform.tag;
            savedItem.slotChildIndex = i;

            savedItem.objectName = hangarSlots[i].transform.GetChild(0).name;

            savedItem.itemRotationZ = hangarSlots[i].transform.GetChild(0).transform.localRotation.eulerAngles.z;

            savedItem.shipBehavior = hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().shipBehavior.ToString();
            savedItem.shipAttackBehavior = hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().shipAttackBehavior.ToString();
            savedItem.shipTargetBehavior = hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().shipTargetBehavior.ToString();

            // Hangars also store their instance ID and, when one is set, their focus target's
            // instance ID.
            savedItem.hangarInstanceID = hangarSlots[i].transform.GetChild(0).gameObject.GetInstanceID();

            if (hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().hangarFocusTarget != null)
            {
                savedItem.focusShipUnitID = hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().hangarFocusTarget.GetInstanceID();
            }

            shipObject.savedItems.Add(savedItem);
        }
        
    }

    /// <summary>
    /// Clears the cloak after the delay; EnsureUncloak keeps at most one of these timers pending.
    /// </summary>
    IEnumerator EnsureUncloakAfterXSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        isCloaked = false;
    }

    /// <summary>
    /// Marks the unit as in repair, stops its AI, deselects it and shows the information canvas.
    /// Weapons and fighter production are delayed until the repair time ends. Hull then rises in
    /// 30ths of the amount, clamped at max, at timeCost / 30 intervals.
    /// </summary>
    IEnumerator RepairShipWithTime(float timeCost, float amountToRepair)
    {
        underConstructionOrTeleporting = true;
        unitInRepair = true;
        transform.parent.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.Stopped;
        transform.parent.GetComponent<ShipAI>().changeTarget = true;

        if (InputController.instance.selectedPlayerUnitsList.Contains(transform.parent.gameObject))
        {
            InputController.instance.selectedPlayerUnitsList.Remove(transform.parent.gameObject);
            unitSelected.SetActive(false);
        }

        unitButtonCanvas.SetActive(false);
        unitInformationCanvas.SetActive(true);
    

        for (int i = 0; i < turretSlots.Count; i++)
        {
            if (turretSlots[i].transform.childCount > 0)
            {
                turretSlots[i].transform.GetChild(0).GetComponent<Turret>().nextFire = Time.time + timeCost;
            }
        }

        for (int i = 0; i < pdTurretSlots.Count; i++)
        {
            if (pdTurretSlots[i].transform.childCount > 0)
            {
                pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().nextFire = Time.time + timeCost;
            }
        }

        for (int i = 0; i < hangarSlots.Count; i++)
        {
            if (hangarSlots[i].transform.childCount > 0)
            {
                hangarSlots[i].transform.GetChild(0).GetComponent<Hangar>().nextCompletedFighter = Time.time + timeCost;
            }
        }

        // Example: repairing 300 hull over 6 seconds adds 10 per step with a 0.2 s wait between
        // steps.
        float amountPerIteration = amountToRepair / 30;
        float waitPerIteration = timeCost / 30;

        savedRepairAmountLeft = amountToRepair;
        savedRepairTimeLeft = timeCost;

        // The loop runs for i from 0 through 30; the clamp keeps hull at or below max, and the
        // saved leftovers are updated after each step.
        for (int i = 0; i <= 30; i++)
        {
            if (hullAmount < maxHullAmount)
            {
                hullAmount = hullAmount + amountPerIteration;
                
                if (hullAmount > maxHullAmount)
                {
                    hullAmount = maxHullAmount;
                }

                hullBar.value = hullAmount * hullBarRatio;
            }

            savedRepairTimeLeft = savedRepairTimeLeft - waitPerIteration;
            savedRepairAmountLeft = savedRepairAmountLeft - amountPerIteration;

            yield return new WaitForSeconds(waitPerIteration);
        }
        unitInRepair = false;
        underConstructionOrTeleporting = false;
        unitInformationCanvas.SetActive(false);
    }

    /// <summary>
    /// Picks a random spin direction per ship sprite, with indices matching shipSprites, then
    /// rotates every sprite except the one named "ShipSprite" at 15 degrees per second. The loop
    /// runs for 200 steps, each waiting one frame's deltaTime, or until the parent is destroyed.
    /// </summary>
    IEnumerator RotateShipSprites()
    {
        List<int> directionIntList = new List<int>();

        for (int i = 0; i < shipSprites.Count; i++)
        {
            int rnd = Random.Range(0, 2);
            directionIntList.Add(rnd);
        }

        for (int i = 0; i < 200; i++)
        {
            for (int j = 0; j < shipSprites.Count; j++)
            {
                if (shipSprites[j].name == "ShipSprite")
                {
                    continue;
                }

                if (directionIntList[j] == 0)
                {
                    shipSprites[j].transform.Rotate(new Vector3(0, 0, Time.deltaTime * 15f));
                } 
                else 
                {
                    shipSprites[j].transform.Rotate(new Vector3(0, 0, -Time.deltaTime * 15f));
                }
            }

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// Saved-design list a unit belongs to, stored by name in the save record.
    /// </summary>
    public enum DesignSaveList
    {
        Reinforcement,
        CapturePoint
    }

}
