/*
 * A Turret that fires a continuous beam in four phases. Igniting fades the muzzle in over
 * igniteLaserTime. Firing draws a LineRenderer to the target for fireLength seconds. Extinguishing
 * fades muzzle, beam and end sprite out over the same igniteLaserTime, and Sleeping waits for the
 * next shot. Update scans only while Sleeping, rotates toward the target, starts ignition when
 * every shot condition holds, and runs the ignition fade; LateUpdate runs Firing and
 * Extinguishing. The target's ShipUnit and ShieldScript are cached whenever targetShip changes, so
 * healing lasers can skip full targets.
 */
using UnityEngine;

public class Laser : Turret {
            
    public float fireLength;
    public float igniteLaserTime;
    public float laserLineWidth;
    public float randomLaserHitVariation;

    LineRenderer lineRenderer;

    /// <summary>
    /// Order is Sleeping, Igniting, Firing, Extinguishing, then Sleeping again; losing the target
    /// can jump straight to Sleeping.
    /// </summary>
    enum LaserPhase {Sleeping, Igniting, Firing, Extinguishing}
    LaserPhase laserPhase;

    SpriteRenderer laserMuzzle;
    SpriteRenderer laserEndSpriteRenderer;

    bool extinguishCompleted;
    /// <summary>
    /// Game time at which Firing ends, set when ignition completes.
    /// </summary>
    float timeToFire;
    /// <summary>
    /// Game time until which the fading beam keeps tracking the target.
    /// </summary>
    float timeToExtinguish;
    /// <summary>
    /// Full-opacity colours captured in Start, so each shot can restore them after the previous
    /// fade lowered their alpha.
    /// </summary>
    Color lineMaterialColor;
    Color laserEndColor;

    public GameObject laserHitPoint;
    LaserHitPointScript laserHitPointScript;

    GameObject laserEnd;

    /// <summary>
    /// Target seen before the latest scan, compared afterwards to detect a change.
    /// </summary>
    GameObject lastTargetShip;
    ShipUnit currentTargetShipUnitScript;
    ShieldScript currentTargetShipShieldScript;

    bool soundPlayedForIteration;
    bool laserEndActivatedOnceForIteration;
    bool ignitingStarted;

    /// <summary>
    /// True once the work for entering Sleeping has run. It is cleared on ignition and on target
    /// loss so that the work runs again.
    /// </summary>
    bool sleepingIterationDone;

    /// <summary>
    /// Replaces Turret's Awake. It finds the GunPoint, Muzzle, LaserEnd and HitPoint children and
    /// the scene's GamePerformanceOptimizer and GameController objects; any missing one makes it
    /// throw.
    /// </summary>
    public override void Awake()
    {
        gunPoint = transform.Find("GunPoint");
        laserMuzzle = transform.Find("Muzzle").gameObject.GetComponent<SpriteRenderer>();
        laserEnd = transform.Find("LaserEnd").gameObject;
        laserHitPoint = transform.Find("HitPoint").gameObject;
        laserHitPointScript = laserHitPoint.GetComponent<LaserHitPointScript>();
        laserEndSpriteRenderer = laserEnd.GetComponent<SpriteRenderer>();

        gamePerformanceOptimizer = GameObject.Find("GamePerformanceOptimizer").GetComponent<GamePerformanceOptimizer>();
        
        gameUnitsScanner = GameObject.Find("GameController").GetComponent<GameUnitsScanner>();

        // Absolute time of the first scan, using scanTime as it stands before Start picks the
        // per-faction value.
        nextScan = scanTime;
        AddTurretSpritesToList();

        lastTargetShip = null;

        SetFactionAndMoreSettingsBasedOnParent();
    }

    public override void Start () {

        // Runs Turret's Start first. randomLaserHitVariation is then forced to 0.08, replacing any
        // inspector value.
        base.Start();

        laserPhase = LaserPhase.Sleeping;
        randomLaserHitVariation = 0.08f;

        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.enabled = false;
        // World space, so the beam endpoints below are world positions.
        lineRenderer.useWorldSpace = true;
        lineRenderer.startWidth = laserLineWidth;
        lineRenderer.endWidth = laserLineWidth;
        lineRenderer.sortingLayerName = "Lasers";
      

        // The muzzle starts fully transparent because ignition raises its alpha from 0.
        Color correctMuzzleAlpha = laserMuzzle.color;
        correctMuzzleAlpha.a = 0f;
        laserMuzzle.color = correctMuzzleAlpha;

        foundEnemy = false;

        // An absolute time, so no shot can happen before rechargeTime seconds of game time.
        nextFire = rechargeTime;

        lineMaterialColor = lineRenderer.startColor;
        laserEndColor = laserEnd.GetComponent<SpriteRenderer>().color;

        laserHitPoint.SetActive(false);
        laserEnd.SetActive(false);

        // 360 keeps the under-4-degree fire check failing until the first rotation pass measures
        // the real angle.
        targetWithinDegrees = 360f;

        ActivateMuzzle(false);

        if (faction == GameController.Faction.Player)
        {
            // The scan interval is the faction's base plus a random part from 0 up to the
            // randomize value, which spreads turret scans over different frames.
            randomAdjustRangeForScan = Random.value * gamePerformanceOptimizer.randomizeScanPlayerTurrets;

            scanTime = gamePerformanceOptimizer.scanTimePlayerTurrets + randomAdjustRangeForScan;
        }
        else
        {
            randomAdjustRangeForScan = Random.value * gamePerformanceOptimizer.randomizeScanEnemyTurrets;

            scanTime = gamePerformanceOptimizer.scanTimeEnemyTurrets + randomAdjustRangeForScan;
        }
    }

    public override void Update()
    {
        // When the target is deactivated, drop it and return to Sleeping at once, even mid-shot.
        // Clearing sleepingIterationDone makes the cleanup block below hide the beam this frame.
        if (targetShip != null && !targetShip.activeSelf)
        {
            targetWithinDegrees = 100f;//just stops us from igniting the laser after a unit has been destroyed, which makes it look weird

            targetShip = null;

            enemyInRange = false;

            laserPhase = LaserPhase.Sleeping;

            sleepingIterationDone = false;
        }

        // Scans only while Sleeping, so the target cannot change during a shot.
        if (Time.time > nextScan && (laserPhase == LaserPhase.Sleeping))
        {
            // First target after having none: cache its components before the scan can replace it.
            if (lastTargetShip == null && targetShip != null)//target acquired
            {
                lastTargetShip = targetShip;

                //aquire the targetShip child objects first
                if (targetShip.transform.Find("ShipSprite") != null)
                {
                    // Expects ShipUnit on a ShipSprite child and ShieldScript on that child's
                    // Shield child; a target lacking them does not overwrite the cached scripts.
                    currentTargetShipUnitScript = targetShip.transform.Find("ShipSprite").GetComponent<ShipUnit>();
                    if (currentTargetShipUnitScript.transform.Find("Shield") != null)
                    {
                        currentTargetShipShieldScript = currentTargetShipUnitScript.transform.Find("Shield").GetComponent<ShieldScript>();
                    }
                }
            }

            if (overrideTurretScan == false)
            {
                TurretDefaultScan();
            }
            else
            {
                OverrideTurretScan();
            }

            // Covers any change from the scan, including a switch to null.
            if (lastTargetShip != targetShip)//target changed
            {
                lastTargetShip = targetShip;
                //aquire the targetShip child objects first
                if (targetShip != null && targetShip.transform.Find("ShipSprite") != null)
                {
                    currentTargetShipUnitScript = targetShip.transform.Find("ShipSprite").GetComponent<ShipUnit>();
                    if (currentTargetShipUnitScript.transform.Find("Shield") != null)
                    {
                        currentTargetShipShieldScript = currentTargetShipUnitScript.transform.Find("Shield").GetComponent<ShieldScript>();
                    }
                }
            }
        }

        if (targetShip != null && !lockTurretRotation)
        {
            RotateTurretTowardsTargetWithTime();
        }

        if (targetShip != null && targetShip.activeSelf)
        {
            // Range is re-evaluated every frame, not only on scans.
            CalculateEnemyInTurretRange(targetShip.transform.position);
            // Ignites only when recharged, a target is found and in range, the laser is idle, the
            // turret is within 4 degrees (rotation snaps at under 5) and the ship sprite is
            // aligned.
            if (Time.time > nextFire && foundEnemy == true && enemyInRange == true && laserPhase == LaserPhase.Sleeping && targetWithinDegrees < 4f && shipSpriteWithinDegrees)
            {
                // Healing turrets skip targets already at full hull or shield (e.g. 100/100 = 1)
                // and wait one more rechargeTime before checking again.
                if (turretType == TurretType.Healing && currentTargetShipUnitScript != null && currentTargetShipUnitScript.hullAmount / currentTargetShipUnitScript.maxHullAmount >= 1f)
                {
                    nextFire = Time.time + rechargeTime;
                    return;
                }
                else if (turretType == TurretType.HealingShield && currentTargetShipShieldScript != null && currentTargetShipShieldScript.shieldAmount / currentTargetShipShieldScript.maxShieldAmount >= 1f)
                {
                    nextFire = Time.time + rechargeTime;
                    return;
                }
                else
                {
                    laserPhase = LaserPhase.Igniting;
                    // Example: rechargeTime 2 and fireLength 1 allow the next ignition 3 s from
                    // now. Ignition and fade times are not added.
                    nextFire = Time.time + rechargeTime + fireLength;//now we are firing a laser, so we will set the nextfire when the actual shot is over
                }           
            }
        }

        //perform one time things here when the laser is turned off
        if (laserPhase == LaserPhase.Sleeping && !sleepingIterationDone)
        {
            //make sure we correctly reset muzzle alpha
            Color correctMuzzleAlpha = laserMuzzle.color;
            correctMuzzleAlpha.a = 0f;
            laserMuzzle.color = correctMuzzleAlpha;

            // Per-shot flags are reset so the next shot plays its sound and activates the end
            // sprite again.
            soundPlayedForIteration = false;

            lineRenderer.enabled = false;
            laserEnd.SetActive(false);
            laserHitPoint.SetActive(false);
            // The hit point is parked at the turret while idle.
            laserHitPoint.transform.position = transform.position;

            ActivateMuzzle(false);

            laserEndActivatedOnceForIteration = false;

            ignitingStarted = false;

            sleepingIterationDone = true;
        }

        if (laserPhase == LaserPhase.Igniting)
        {
            if (!ignitingStarted)
            {
                // On the first Igniting frame, hand the target to the hit point and show the
                // muzzle and hit point.
                laserHitPointScript.targetUnit = targetShip;
                ActivateMuzzle(true);
                laserHitPoint.SetActive(true);
                // Lets the Sleeping cleanup run again when this shot ends.
                sleepingIterationDone = false;

                ignitingStarted = true;
            }
            
            // Called every Igniting frame; it switches to Firing once the alpha reaches 1.
            IgniteLaserMuzzle();
        }

    }

    //This will happen after Update of weapons
    public override void LateUpdate()
    {
        if (targetShip != null && syncTurretWithShipSprite)
        {
            CalculateShipSpriteAngleToFaceTarget();
        }

        if (laserPhase == LaserPhase.Firing)
        {
            // Sound and animation play only when the player can see this unit, and once per shot.
            if (parentUnitRevealer.isRevealedByPlayer && !soundPlayedForIteration)
            {
                AnimateAndPlaySound();
                soundPlayedForIteration = true;
            }
            ShootLaser();
        }

        if (laserPhase == LaserPhase.Extinguishing)
        {
            ExtinguishLaser();
        }
        
    }

    /// <summary>
    /// Draws the beam while the target stays active and aligned and timeToFire has not passed, then
    /// sets the fade deadline and moves to Extinguishing. If the target is lost or leaves the
    /// 4-degree cone, the end sprite is hidden and the fade starts without a new deadline.
    /// </summary>
    void ShootLaser()
    {
        if (targetShip != null && targetShip.activeSelf && targetWithinDegrees < 4f && shipSpriteWithinDegrees)
        {
            laserHitPoint.transform.position = targetShip.transform.position;
            lineRenderer.enabled = true;

            if (Time.time <= timeToFire) {

                // Random.value is in 0..1, so the end point lands up to 0.08 above and to the
                // right of the target centre, moving each frame.
                float lastVariationValueX = Random.value * randomLaserHitVariation;
                float lastVariationValueY = Random.value * randomLaserHitVariation;
                Vector3 shotDirection = new Vector3(targetShip.transform.position.x + lastVariationValueX, targetShip.transform.position.y + lastVariationValueY, 0);

                lineRenderer.SetPosition(0, gunPoint.transform.position);
                lineRenderer.SetPosition(1, shotDirection);

                laserEnd.transform.position = shotDirection;

                if (laserEndActivatedOnceForIteration == false)
                {
                    // The end sprite is activated once per shot and only moved afterwards.
                    laserEnd.SetActive(true);
                    laserEndActivatedOnceForIteration = true;
                }
            }
            else
            {
                timeToExtinguish = Time.time + igniteLaserTime;
                laserPhase = LaserPhase.Extinguishing;
            }
        }
        else
        {
            laserEnd.SetActive(false);
            laserPhase = LaserPhase.Extinguishing;
        }
    }

    void ActivateMuzzle(bool activate)
    {
        laserMuzzle.enabled = activate;
    }

    /// <summary>
    /// Raises muzzle alpha by deltaTime / igniteLaserTime each frame; for example, 0.5 s at 60 fps
    /// adds about 0.033, reaching 1 in about 30 frames. On the frame after alpha reaches 1, it sets
    /// timeToFire, restores full beam and end colours, and switches to Firing.
    /// </summary>
    void IgniteLaserMuzzle()
    {
        Color currentMuzzleColor = laserMuzzle.color;

        if(laserMuzzle.color.a < 1f)
        {
            currentMuzzleColor.a += (Time.deltaTime / igniteLaserTime);
        }
        else
        {
            timeToFire = Time.time + fireLength;

            lineRenderer.startColor = lineMaterialColor;
            lineRenderer.endColor = lineMaterialColor;
            laserEndSpriteRenderer.color = laserEndColor;

            laserPhase = LaserPhase.Firing;       
        }

        laserMuzzle.color = currentMuzzleColor;
    }

    /// <summary>
    /// Before timeToExtinguish the beam keeps following the target with jitter. Alpha falls by
    /// deltaTime / igniteLaserTime and is copied to the beam and end sprite, so the fade lasts as
    /// long as ignition. At alpha 0 or below the phase returns to Sleeping, and the next Update's
    /// cleanup hides everything.
    /// </summary>
    void ExtinguishLaser()
    {
        Color currentMuzzleColor = laserMuzzle.color;
        Color currentLaserColor = lineRenderer.startColor;

        if (Time.time <= timeToExtinguish)
        {
            float lastVariationValueX = Random.value * randomLaserHitVariation;
            float lastVariationValueY = Random.value * randomLaserHitVariation;
            Vector3 shotDirection;

            if (targetShip != null && targetShip.activeSelf)
            {
                shotDirection = new Vector3(targetShip.transform.position.x + lastVariationValueX, targetShip.transform.position.y + lastVariationValueY, 0);

                lineRenderer.SetPosition(0, gunPoint.transform.position);
                lineRenderer.SetPosition(1, shotDirection);
                laserEnd.transform.position = shotDirection;
            }
            else
            {
                // Target lost: Sleeping now, although the fade step below still runs this frame.
                laserPhase = LaserPhase.Sleeping;
            }
        }
            

        if (laserMuzzle.color.a > 0f)
        {
            currentMuzzleColor.a -= (Time.deltaTime / igniteLaserTime);
            currentLaserColor.a = currentMuzzleColor.a;

            laserMuzzle.color = currentMuzzleColor;

            lineRenderer.startColor = currentLaserColor;
            lineRenderer.endColor = currentLaserColor;

            laserEndSpriteRenderer.color = currentMuzzleColor;      
        }
        else
        {
            laserPhase = LaserPhase.Sleeping;
        }
    }

    public override void RotateTurretTowardsTargetWithTime()
    {
        // Fighters snap straight to the target. A turret whose parent is not graphically revealed
        // skips rotation and reports 0 degrees, which passes the aim check.
        if (parentUnit.tag == "Fighter")
        {
            LookAtTarget();
            return;
        }
       
        if (parentUnitRevealer != null && !parentUnitRevealer.isRevealedGraphically)
        {
            targetWithinDegrees = 0f;
            return;
        }


        float dx = targetShip.transform.position.x - transform.position.x;
        float dy = targetShip.transform.position.y - transform.position.y;
        float rotationZ = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;


        Quaternion rot = Quaternion.Euler(new Vector3(0, 0, rotationZ));

        // Absolute angle between the current and desired rotation; the fire checks require under
        // 4.
        targetWithinDegrees = Mathf.Abs(GetSignedAngle(transform.rotation, rot, transform.forward));
        if (targetWithinDegrees < 5f)
        {
            LookAtTarget();
        }
        else
        {
            // Each frame turns by turretRotateSpeed * deltaTime of the remaining gap, so rotation
            // slows as it closes in until the 5-degree snap.
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, turretRotateSpeed * Time.deltaTime);
        }

    }
}
