/*
 * Builds fighters over time, counts the unlaunched ones in fighterCount, and launches them in the
 * way launchMode selects, instantiating hangarSelection at the LaunchPosition child. Every launch
 * path sets up each fighter with the same steps: the launch look, copied AI and turret settings, a
 * link back to this hangar and into hangarFighters, and any focus target. Each path then
 * decrements fighterCount and recounts squads. Update keeps a fixed order each frame: push changed
 * behavior to live fighters, build, then launch. Awake needs a LaunchPosition child, and Start
 * needs the hangar to sit in a slot whose parent carries a ShipUnit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hangar : UpgradableItem
{
    public GameController.Faction faction;
    public GameObject hangarSelection;

    public GameObject hangarFocusTarget; //ship that will become target immediately

    public enum HangarType { Normal, Boarding };

    public bool unlimitedBuild;
    public int amountSquads;
    public int amountPerSquad;

    public float oneBuildTime; //how long does it take to build next fighter
    /// <summary>
    /// Seconds waited between consecutive launches inside the launch coroutines.
    /// </summary>
    public float launchBufferTime;

    /// <summary>
    /// Copied to each fighter only when above zero; otherwise the fighter keeps its own value.
    /// </summary>
    public float maxDefensiveDistance;

    /// <summary>
    /// Gates all launch branches in Update; the one-shot modes clear it after starting their
    /// launch.
    /// </summary>
    public bool launchFighter;

    public int currentSquadMembersAmount; //how many fighter in a squad are built
    public int currentSquadAmount; //which squad has been built

    public enum LaunchMode { LaunchWhenBuilt, LaunchWhenSquadFull, BuildAllAndLaunchAll, LaunchUntilEmpty, LaunchAllCurrent, LaunchOnCommand };
    public LaunchMode launchMode;
    public HangarType hangarType;

    private GameObject fighterSprite;
    private GameObject fighterEngine;
    private Transform launchPosition;

    public int fighterCount; //fighters still waiting to be fired
    /// <summary>
    /// Snapshot of fighterCount taken by LaunchAllCurrentFighters, so its loop length stays fixed
    /// while building continues.
    /// </summary>
    private int tempFighterCount;
    /// <summary>
    /// Time.time at which the next fighter finishes building.
    /// </summary>
    public float nextCompletedFighter;

    /// <summary>
    /// Set when LaunchFightersWhenSquadFull starts LaunchAllCurrentFighters and cleared when that
    /// coroutine ends, so no squad launch starts in between.
    /// </summary>
    private bool waitUntilCoroutineCompleted;
    /// <summary>
    /// Set before LaunchFightersWhenBuilt starts LaunchAllFighters and cleared at its end, so the
    /// per-frame calls do not stack coroutines.
    /// </summary>
    private bool launchAllRunning;

    //fighter behavior settings
    public bool isBuiltByPlayer;

    public ShipAI.ShipBehavior shipBehavior;
    public ShipAI.ShipTargetBehavior shipTargetBehavior;
    public ShipAI.ShipAttackBehavior shipAttackBehavior;
    public bool shipBehaviorChanged;
    public bool shipTargetBehaviorChanged;

    //fighter turret settings
    public Turret fighterTurret;

    /// <summary>
    /// Filled by LinkFighterToHangar; its Count is checked against maxFighterCount in
    /// BuildNewFighter, and the focus and revert methods walk it.
    /// </summary>
    public List<GameObject> hangarFighters;
    public List<SpriteRenderer> hangarSprites;

    public string occupiedTurretSlot; //i.e., "TurretSlot_One"

    public int maxFighterCount;

    public int totalAmountFightersLaunched; //fighters already launched 

    public float setTimerExecution; //numbers must match time of lauch events of all fightes

    public GameObject parentShipSprite;

    //Boarding values
    public int amountMarinesForBoarder;

    public int instanceID;

    public int savedFocusUnitID; //set by save functions only

    public virtual void Awake()
    {
        // A child named LaunchPosition must exist, or this line throws.
        launchPosition = transform.Find("LaunchPosition").transform;

        // Hangars set to BoardTarget start with launching off, so they launch nothing until
        // launchFighter is set elsewhere.
        if (shipAttackBehavior != ShipAI.ShipAttackBehavior.BoardTarget)
        {
            launchFighter = true;
        }

        // The first fighter completes one build time after Awake.
        nextCompletedFighter = Time.time + (oneBuildTime);

        // Total time to build a full complement; for example, 2 squads of 3 at 1.5 s each give 9
        // s.
        setTimerExecution = amountSquads * amountPerSquad * oneBuildTime;

        AddHangarSpritesToList();

        hangarFighters = new List<GameObject>();
        hangarSprites = new List<SpriteRenderer>();

        instanceID = gameObject.GetInstanceID();
    }

    // Start is called before the first frame update
    public virtual void Start()
    {
        // Falls back to a generic icon from Resources when none is assigned.
        if(itemIcon == null)
        {
            itemIcon = Resources.Load("Icons/IconGenericHangar") as GameObject;
        }

        // The hangar's parent is a turret slot and its grandparent is the ship; the slot name and
        // the ship's faction are copied from there.
        parentShipSprite = transform.parent.parent.gameObject;
        faction = parentShipSprite.GetComponent<ShipUnit>().faction;
        occupiedTurretSlot = transform.parent.gameObject.name;

        waitUntilCoroutineCompleted = false;

        currentSquadMembersAmount = 0;
        currentSquadAmount = 0;

        fighterCount = 0;

        totalAmountFightersLaunched = 0;

        // Caps both unlaunched fighters and listed fighters; for example, 2 squads of 3 give 6.
        maxFighterCount = amountSquads * amountPerSquad;

        shipBehaviorChanged = false;
        shipTargetBehaviorChanged = false;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Both flags trigger the same refresh, so a frame with both set refreshes twice.
        if (shipTargetBehaviorChanged)
        {
            SetFighterBehaviorSettingsAllLiveFighters();
            shipTargetBehaviorChanged = false;
        }

        if (shipBehaviorChanged)
        {
            SetFighterBehaviorSettingsAllLiveFighters();
            shipBehaviorChanged = false;
        }

        // Building comes before launching, so a fighter finished this frame can leave in the same
        // frame.
        BuildNewFighter();

        // LaunchWhenBuilt and LaunchWhenSquadFull keep launchFighter on and are checked every
        // frame. LaunchUntilEmpty, LaunchAllCurrent and LaunchOnCommand fire once until
        // launchFighter is set again. BuildAllAndLaunchAll waits until fighterCount reaches
        // maxFighterCount and stays armed only with unlimitedBuild.
        if (launchFighter && launchMode == LaunchMode.LaunchWhenBuilt && fighterCount > 0)
        {
            LaunchFightersWhenBuilt();
            launchFighter = true;
        }
        else if (launchFighter && launchMode == LaunchMode.LaunchWhenSquadFull && fighterCount > 0)
        {
            LaunchFightersWhenSquadFull();
            launchFighter = true;
        }
        else if (launchFighter && launchMode == LaunchMode.LaunchUntilEmpty && fighterCount > 0)
        {
            StartCoroutine(LaunchAllFighters());
            launchFighter = false;
        }
        else if (launchFighter && launchMode == LaunchMode.LaunchAllCurrent && fighterCount > 0)
        {
            StartCoroutine(LaunchAllCurrentFighters());
            launchFighter = false;
        }
        else if (launchFighter && launchMode == LaunchMode.BuildAllAndLaunchAll && fighterCount >= maxFighterCount)
        {
            StartCoroutine(LaunchAllCurrentFighters());
            if (unlimitedBuild)
            {
                launchFighter = true;
            }
            else
            {
                launchFighter = false;
            }
        }
        else if(launchFighter && launchMode == LaunchMode.LaunchOnCommand && fighterCount > 0 && hangarFocusTarget != null)
        {
            LaunchFightersWhenBuilt();
            launchFighter = false;
        }
    }

    public virtual void LaunchFightersWhenBuilt()
    {
        // While LaunchAllFighters is running, further per-frame calls return here.
        if (launchAllRunning)
        {
            return;
        }
        // Two or more waiting fighters go out through the buffered coroutine; exactly one goes out
        // at once in this frame.
        if (fighterCount >= 2)
        {
            launchAllRunning = true;
            StartCoroutine(LaunchAllFighters());
        }
        else if (fighterCount > 0)
        {
            // Spawned at the launch point with z forced to 0 and rotated 90 degrees about z.
            GameObject fighter = Instantiate(hangarSelection, new Vector3(launchPosition.position.x, launchPosition.position.y, 0.0f), Quaternion.Euler(0, 0, 90.0f));
            SetFighterBehaviorSettings(fighter);
            SetFighterTurretSettings(fighter);
            LinkFighterToHangar(fighter);
            FocusSpecificTarget(fighter);
            LaunchFighterAnimation(fighter);
            fighterCount--;
            totalAmountFightersLaunched++;
            TrackSquadAmount();
        }
    }

    public virtual void LaunchFightersWhenSquadFull()
    {
        // More than a squad waiting launches everything currently built once; exactly a squad
        // launches that squad; fewer than a squad does nothing.
        if (fighterCount > amountPerSquad && !waitUntilCoroutineCompleted)
        {
            //launch whatever are there due missing fighters
            StartCoroutine(LaunchAllCurrentFighters());
            waitUntilCoroutineCompleted = true;
        }
        else if (fighterCount == amountPerSquad && !waitUntilCoroutineCompleted)
        {
            StartCoroutine(LaunchSquadOFighters());
        }
    }

    public virtual IEnumerator LaunchSquadOFighters()
    {
        // With no fighters tracked, this logs and yields one frame; the count check below still
        // decides whether anything launches.
        if (currentSquadAmount <= 0 && currentSquadMembersAmount <= 0)
        {
            print("Hangar out of built fighters");
            yield return true;
        }

        // Launches exactly amountPerSquad fighters, waiting launchBufferTime after each.
        if (fighterCount >= amountPerSquad)
        {
            for (var i = 0; i < amountPerSquad; i++)
            {
                GameObject go = Instantiate(hangarSelection, new Vector3(launchPosition.position.x, launchPosition.position.y, 0.0f), Quaternion.Euler(0, 0, 90.0f));
                LaunchFighterAnimation(go);
                SetFighterBehaviorSettings(go);
                SetFighterTurretSettings(go);
                LinkFighterToHangar(go);
                FocusSpecificTarget(go);
                fighterCount--;
                totalAmountFightersLaunched++;

                TrackSquadAmount();

                yield return new WaitForSeconds(launchBufferTime);
            }
        }
    }

    public virtual IEnumerator LaunchAllFighters()
    {
        // Since i appears on both sides, the condition is just fighterCount > 0, so the loop runs
        // until the count is empty. That includes fighters built during the waits: 3 waiting plus
        // 1 built mid-run gives 4 launches.
        for (var i = 0; i < (fighterCount + i); i++)
        {
            GameObject go = Instantiate(hangarSelection, new Vector3(launchPosition.position.x, launchPosition.position.y, 0.0f), Quaternion.Euler(0, 0, 90.0f));
            LaunchFighterAnimation(go);
            SetFighterBehaviorSettings(go);
            SetFighterTurretSettings(go);
            LinkFighterToHangar(go);
            FocusSpecificTarget(go);
            fighterCount--;
            totalAmountFightersLaunched++;

            TrackSquadAmount();

            yield return new WaitForSeconds(launchBufferTime);
        }
        // Clearing this lets LaunchFightersWhenBuilt start a new run.
        launchAllRunning = false;
    }

    public virtual IEnumerator LaunchAllCurrentFighters()
    {
        // Fighters built during the run are left for a later launch; the break covers the count
        // reaching zero through other launches first.
        tempFighterCount = fighterCount;
        for (var i = 0; i < tempFighterCount; i++)
        {
            if (fighterCount <= 0)
            {
                break;
            }

            GameObject go = Instantiate(hangarSelection, new Vector3(launchPosition.position.x, launchPosition.position.y, 0.0f), Quaternion.Euler(0, 0, 90.0f));
            LaunchFighterAnimation(go);
            SetFighterBehaviorSettings(go);
            SetFighterTurretSettings(go);
            LinkFighterToHangar(go);
            FocusSpecificTarget(go);
            fighterCount--;
            totalAmountFightersLaunched++;

            TrackSquadAmount();

            yield return new WaitForSeconds(launchBufferTime);
        }
        tempFighterCount = 0;
        // Reopens LaunchFightersWhenSquadFull for its next launch.
        waitUntilCoroutineCompleted = false;
    }

    /// <summary>
    /// With a focus target set, the fighter is switched to aggressive, ship-focused behavior aimed
    /// at that target, with turret scans overridden and a retarget requested. Without one, the
    /// fighter is left unchanged.
    /// </summary>
    public virtual void FocusSpecificTarget(GameObject go)
    {
        if (hangarFocusTarget != null)
        {
            go.GetComponent<ShipAI>().shipBehavior = ShipAI.ShipBehavior.Aggressive;
            go.GetComponent<ShipAI>().shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusShips;
            go.GetComponent<ShipAI>().targetShip = hangarFocusTarget;
            go.GetComponent<ShipAI>().focusTarget = hangarFocusTarget;
            go.GetComponent<ShipAI>().OverrideAllTurretScans();
            go.GetComponent<ShipAI>().changeTarget = true;
        }
    }

    /// <summary>
    /// Applies the current hangarFocusTarget to every listed fighter, so set the target before
    /// calling this.
    /// </summary>
    public virtual void SetFocusSpecificAllExistingFighters()
    {
        for (var i = 0; i < hangarFighters.Count; i++)
        {
            FocusSpecificTarget(hangarFighters[i]);
        }
    }

    public virtual void RevertToHangarSettings() //usually used by selection manager
    {
        // Clears the focus and restores every listed fighter to the hangar's behavior, aiming it
        // back at its home, which LinkFighterToHangar set to this hangar.
        hangarFocusTarget = null;

        for (var i = 0; i < hangarFighters.Count; i++)
        {
            hangarFighters[i].GetComponent<ShipAI>().shipBehavior = this.shipBehavior;
            hangarFighters[i].GetComponent<ShipAI>().shipTargetBehavior = this.shipTargetBehavior;
            hangarFighters[i].GetComponent<ShipAI>().DisableOverrideAllTurretScans();
            hangarFighters[i].GetComponent<ShipAI>().focusTarget = null;
            hangarFighters[i].GetComponent<ShipAI>().targetShip = hangarFighters[i].GetComponent<ShipAI>().home;
            hangarFighters[i].GetComponent<ShipAI>().changeTarget = true;
        }

        // A boarding hangar with no fighters listed returns its marines to the parent ship and
        // zeroes its own count, so a second call adds nothing.
        if(hangarType == HangarType.Boarding && hangarFighters.Count == 0)
        {
            parentShipSprite.GetComponent<ShipUnit>().amountMarines += amountMarinesForBoarder;
            amountMarinesForBoarder = 0;
        }
    }

    /// <summary>
    /// The fighter needs FighterScript and ShipUnit on itself or its children and ShipAI on its
    /// root; GetComponentInChildren also searches the root.
    /// </summary>
    public virtual void LinkFighterToHangar(GameObject go)
    {
        go.GetComponentInChildren<FighterScript>().parentHangar = this.gameObject;
        go.GetComponentInChildren<ShipUnit>().parentHangarTurretSlot = this.occupiedTurretSlot;
        go.GetComponentInChildren<FighterScript>().faction = faction;
        go.GetComponent<ShipAI>().home = this.gameObject;

        hangarFighters.Add(go);
    }

    public virtual void BuildNewFighter()
    {
        // While the list is full, the timer keeps moving forward, so building resumes a full build
        // time after room frees up.
        if (hangarFighters.Count >= maxFighterCount)
        {
            nextCompletedFighter = Time.time + (oneBuildTime);
        }
        else if (Time.time >= nextCompletedFighter && fighterCount < maxFighterCount && hangarFighters.Count < maxFighterCount)
        {
            fighterCount++;
            TrackSquadAmount();
            nextCompletedFighter = Time.time + (oneBuildTime);
        }
        else if (Time.time >= nextCompletedFighter && unlimitedBuild && fighterCount < maxFighterCount && hangarFighters.Count < maxFighterCount)
        {
            fighterCount++;
            TrackSquadAmount();
            nextCompletedFighter = Time.time + (oneBuildTime);
        }
    }

    public virtual void LaunchFighterAnimation(GameObject go)
    {
        // The colour comes from the ship's SpriteRenderer when present, otherwise from the
        // fighter's own. The engine colour is copied from the slot's Engine particle start colour,
        // alpha is set to 1, and FighterScript is flagged to play its launch animation.
        fighterSprite = go.transform.Find("ShipSprite").gameObject;

        Color originalColor = fighterSprite.GetComponent<SpriteRenderer>().color;
        if (transform.parent.parent.GetComponent<SpriteRenderer>() != null)
        {
            originalColor = transform.parent.parent.GetComponent<SpriteRenderer>().color;
        }

        if (transform.parent.Find("Engine") != null)
        {
            fighterSprite.transform.Find("Engine").GetComponent<EngineExhaustScript>().ChangeEngineColors(transform.parent.Find("Engine").GetComponent<EngineExhaustScript>().engineParticleSystem.main.startColor.color);
        }

        Color transparentColor = originalColor;
        transparentColor.a = 1.0f;

        fighterSprite.GetComponent<SpriteRenderer>().color = transparentColor;
        fighterSprite.GetComponent<FighterScript>().doLaunchAnimation = true;
    }

    public virtual void TrackSquadAmount()
    {
        // For example, 3 squads of 4 with fighterCount 9: i = 0, 1 and 2 match (0, 4, 8 ≤ 9) but
        // 12 does not, so the squad count is 2 and 1 fighter is left over.
        for (var i = 0; i <=  amountSquads; i++)
        {
            if(fighterCount >= (i * amountPerSquad))
            {
                currentSquadAmount = i;
            }
        }

        currentSquadMembersAmount = fighterCount - (currentSquadAmount * amountPerSquad);
    }

    public virtual void SetFighterBehaviorSettings(GameObject go)
    {
        // Each branch copies one matching hangar value onto the fighter's ShipAI; a hangar value
        // matched by no branch leaves the fighter's own setting unchanged.
        go.GetComponent<ShipAI>().faction = faction;

        if(shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusAny)
        {
            go.GetComponent<ShipAI>().shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusAny;
        }

        if (shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusFighters) 
        {
            go.GetComponent<ShipAI>().shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusFighters;
        }

        if (shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusShips)
        {
            go.GetComponent<ShipAI>().shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusShips;
        }

        if (shipTargetBehavior == ShipAI.ShipTargetBehavior.FocusMissiles)
        {
            go.GetComponent<ShipAI>().shipTargetBehavior = ShipAI.ShipTargetBehavior.FocusMissiles;
        }

        if (shipBehavior == ShipAI.ShipBehavior.Defensive)
        {
            go.GetComponent<ShipAI>().shipBehavior = ShipAI.ShipBehavior.Defensive;
        }

        if (shipBehavior == ShipAI.ShipBehavior.Aggressive)
        {
            go.GetComponent<ShipAI>().shipBehavior = ShipAI.ShipBehavior.Aggressive;
        }

        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.AttackAndOrbit)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.AttackAndOrbit;
        }

        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.FollowTarget)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.FollowTarget;
        }

        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.MoveToVectorTarget)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.MoveToVectorTarget;
        }

        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.PatrolTarget)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolTarget;
        }

        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.PatrolVectorTarget)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.PatrolVectorTarget;
        }

        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.SwoopAttack)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.SwoopAttack;
        }

        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.ZigZagTarget)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.ZigZagTarget;
        }

        // Boarders also carry the hangar's marine count onto the fighter's ShipUnit.
        if (shipAttackBehavior == ShipAI.ShipAttackBehavior.BoardTarget)
        {
            go.GetComponent<ShipAI>().shipAttackBehavior = ShipAI.ShipAttackBehavior.BoardTarget;

            //additional boarder settings
            go.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines = amountMarinesForBoarder;
        }

        if(maxDefensiveDistance > 0)
        {
            go.GetComponent<ShipAI>().maxDefensiveDistance = maxDefensiveDistance;
        }
    }

    public virtual void SetFighterBehaviorSettingsAllLiveFighters()
    {
        for (var i = 0; i < hangarFighters.Count; i++)
        {
            SetFighterBehaviorSettings(hangarFighters[i]);
        }
    }

    /// <summary>
    /// Copies the hangar's weapon stats and faction onto the fighter's first child Turret under
    /// ShipSprite, then hides that turret's sprites and animation.
    /// </summary>
    public virtual void SetFighterTurretSettings(GameObject go)
    {
        fighterSprite = go.transform.Find("ShipSprite").gameObject;
        Turret fighterTurret = fighterSprite.GetComponentInChildren<Turret>();

        fighterTurret.faction = faction;
        fighterTurret.rechargeTime = rechargeTime;
        fighterTurret.projectileSpeed = projectileSpeed;
        fighterTurret.accuracy = accuracy;
        fighterTurret.range = range;
        fighterTurret.shieldDamage = shieldDamage;
        fighterTurret.hullDamage = hullDamage;
        fighterTurret.burstRate = burstRate;
        fighterTurret.burstInterval = burstInterval;

        fighterTurret.DisableAllTurretSpritesAndAnimation();
    }

    /// <summary>
    /// Adds to the list only when a HangarSprite child exists.
    /// </summary>
    private void AddHangarSpritesToList()
    {
        if (transform.Find("HangarSprite") != null)
        {
            hangarSprites.Add(transform.Find("HangarSprite").GetComponent<SpriteRenderer>());
        }
    }
}
