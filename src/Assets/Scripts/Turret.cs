/*
 * Drives a ship-mounted gun: it picks a target on a timer, tracks how that target moves, turns
 * toward it, and fires pooled projectiles when range, aim and cooldown allow. Update samples the
 * target's position every 0.2 seconds and then runs either the default priority scan or the
 * override scan. FixedUpdate checks the firing conditions and launches shots, and LateUpdate
 * rotates the turret. These steps share state through fields: targetShip, lastTarget, foundEnemy,
 * enemyInRange, targetWithinDegrees, shipSpriteWithinDegrees and nextFire. Start reads the
 * faction, ship sprite, revealer and parent unit from the transform hierarchy, so the turret
 * expects to sit two levels below its ship sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Turret : UpgradableItem{
    public GameObject projectile;
    public GameObject boltPoolManager;
    /// <summary>
    /// With burstRate, these flags choose how ShootAt fires. Homing is checked before prediction,
    /// so homing wins when both are set.
    /// </summary>
    public bool isHoming;
    public bool isPredict;
    /// <summary>
    /// When set, TurretDefaultScan never falls back to non-priority targets, so the turret only
    /// engages its own ship mode.
    /// </summary>
    public bool isSingleFocus;
    public GameObject focusingFireShip;

    public enum TargetMode
    {
        Nearest,
        Furthest,
        Strongest,
        Weakest,
        MostDamagedHull,
        MostDamagedShield
    }

    /// <summary>
    /// Chooses which scan TurretDefaultScan runs first and which fallbacks
    /// ScanForNonPrioritizedTargets tries after it.
    /// </summary>
    public enum TargetShipMode
    {
        Fighter,
        LargeShip,
        AnyShip,
        Missile
    }

    public TargetMode turretTargetMode;
    public TargetShipMode turretTargetShipMode;

    public enum TurretType
    {
        Damage,
        Healing,
        HealingShield
    }

    /// <summary>
    /// Passed to the units scanner with each ranged or sorted target query.
    /// </summary>
    public TurretType turretType;

    public SoundPoolManager.SoundObjectEnum soundObject; // One time play shooting sound

    public GameController.Faction faction; // Global factions, other units found in ShipAI.faction
    public bool isBuiltByPlayer;

    public GameUnitsScanner gameUnitsScanner;
    public AudioSource soundManager;

    // Components of the object
    // This fires the projectile, rotates towards enemy etc
    public Transform gunPoint;
    private Rigidbody2D projectileRigidBody;
    public GameObject parentShipSprite; // Must be included

    public GameObject parentUnit; // Includes fighter, flagship, ship
    public GameObject targetFighterShip;
    public GameObject targetShip;
    /// <summary>
    /// Set only in GetTargetDirection. FixedUpdate fires only when this equals targetShip, so a new
    /// target must be sampled once before it is shot at.
    /// </summary>
    public GameObject lastTarget;
    /// <summary>
    /// Previous sample of the target's position, used to work out targetFlyDirection and
    /// targetSpeed for lead prediction.
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// Time of that sample; the speed is distance divided by the time elapsed since it.
    /// </summary>
    private float lastPositionTime;
    private Vector3 targetFlyDirection;
    private float targetSpeed;
    private Vector3 localDirection;
    private float travelTime;
    


    // Using the delta time to rotate towards targets
    public float scanTime = 2f;
    public float randomizeScanTimeRange = 1f;

    // Variables for the turret.
    public float turretRotateSpeed;
    /// <summary>
    /// Absolute angle between the turret's heading and its target. FixedUpdate fires only below 10
    /// degrees. It is set to 0 wherever the turret snaps, is locked, or is not drawn, and 0 always
    /// passes that check.
    /// </summary>
    public float targetWithinDegrees;
    public bool foundEnemy;
    /// <summary>
    /// When true, Update runs OverrideTurretScan instead of the default scan. That scan keeps the
    /// targetShip set from outside until it becomes invalid, then clears this flag.
    /// </summary>
    public bool overrideTurretScan; // used for other purposes than scan (Fofo)
    public bool lockTurretRotation; // if no rotation is wanted
    public bool syncTurretWithShipSprite;
    /// <summary>
    /// Earliest Time.time for the next shot. Bursts and DisableTurretForTime push it later.
    /// </summary>
    public float nextFire;
    public bool enemyInRange; // Enemy is in the range of the turret
    /// <summary>
    /// Starts at scanTime in Awake. Each scan then sets it to the current time plus scanTime.
    /// </summary>
    public float nextScan; // Next time to turret performs a scan for enemies
    public float randomAdjustRangeForScan; // Randomize the interval for scanning

    // The turret animator, used on the turret itself
    private Animator turretAnimator;

    // Set this value to look for the direction an enemy is going (on truth)
    private float targetDirectionScanTime = 0.2f;
    private float nextTargetDirectionScan;
    private string turretName;

    // For mouse over menu
    public List<SpriteRenderer> turretSprites;

    public GamePerformanceOptimizer gamePerformanceOptimizer;

    // For syncing turret with ship rotation
    private Transform shipSprite;
    public float shipSpriteAngleToTarget;
    public float shipSpriteStartLocalRotationZ;
    public float shipSpriteAttackAngle;
    /// <summary>
    /// Firing gate for turrets that sync with the ship sprite. It starts true, so turrets that
    /// never sync are not blocked by it.
    /// </summary>
    public bool shipSpriteWithinDegrees = true;
    public ShipAI shipAI;

    public Revealer parentUnitRevealer;

    /// <summary>
    /// Finds the shared optimizer and units scanner by object name, so both scene objects must
    /// exist before turrets wake. nextScan starts at the default scanTime, so the first scan waits
    /// that many seconds of game time. Start later replaces scanTime but not nextScan.
    /// </summary>
    public virtual void Awake()
    {
        gamePerformanceOptimizer = GameObject.Find("GamePerformanceOptimizer").GetComponent<GamePerformanceOptimizer>();
        gameUnitsScanner = GameObject.Find("GameController").GetComponent<GameUnitsScanner>();
        turretAnimator = gameObject.GetComponent<Animator>();

        // Init mouse over list
        turretSprites = new List<SpriteRenderer>();

        nextScan = scanTime;
        targetDirectionScanTime = 0.2f;
        isBuiltByPlayer = false;
        overrideTurretScan = false;
        // Runs after the list is created, because it adds to turretSprites.
        AddTurretSpritesToList();
    }

    /// <summary>
    /// Runs the hierarchy lookup first, since the faction it sets picks the player or enemy scan
    /// timing below.
    /// </summary>
    public virtual void Start(){
        SetFactionAndMoreSettingsBasedOnParent();

        // An assigned ship sprite wins. Otherwise the grandparent is taken as the ship sprite.
        // Either way, the sprite's parent is the unit and holds the Revealer.
        if (parentShipSprite != null)
        {
            shipSprite = parentShipSprite.transform;
            parentUnitRevealer = parentShipSprite.transform.parent.GetComponent<Revealer>();
            parentUnit = parentShipSprite.transform.parent.gameObject;
        } else if (transform.parent != null && transform.parent.parent != null)
        {
            parentShipSprite = transform.parent.parent.gameObject;
            parentUnitRevealer = parentShipSprite.transform.parent.GetComponent<Revealer>();
            parentUnit = parentShipSprite.transform.parent.gameObject;
        }

        // Fighter turrets never rotate in LateUpdate. RotateTurretTowardsTargetWithTime also snaps
        // them straight to the target.
        if (parentUnit != null && parentUnit.tag == "Fighter")
        {
            lockTurretRotation = true;
        }



        turretName = gameObject.name;

        // Name it GunPoint pls
        gunPoint = transform.Find("GunPoint");
        // Shoot and ShootAsFollowing place projectiles at gunPoint, so a turret without this child
        // cannot fire.
        if(gunPoint == null){
            Debug.Log("No Gunpoint found");
        }

        // Scan time handling
        if (faction == GameController.Faction.Player)
        {
            // Scan time adjustments for players
            randomAdjustRangeForScan = Random.value * gamePerformanceOptimizer.randomizeScanPlayerTurrets; // Values 0 - 0.999...
            // Spreads scans so turrets do not all query on the same frame. For example, a base of
            // 1 with a randomize range of 0.5 and Random.value 0.4 gives 1.2 seconds.
            scanTime = gamePerformanceOptimizer.scanTimePlayerTurrets + randomAdjustRangeForScan;
        }
        else
        {
            // Scan time adjustments for enemies
            randomAdjustRangeForScan = Random.value * gamePerformanceOptimizer.randomizeScanEnemyTurrets; // Values 0 - 0.999...
            scanTime = gamePerformanceOptimizer.scanTimeEnemyTurrets + randomAdjustRangeForScan;
        }

        enemyInRange = false;
    }

    /// <summary>
    /// Each frame this drops an inactive target, samples target motion on a fixed interval, and
    /// then runs one of the two scans.
    /// </summary>
    public virtual void Update(){
        // Clearing lastTarget as well means a reactivated target must be sampled again before
        // FixedUpdate will fire at it.
        if(targetShip != null && !targetShip.activeSelf)
        {
            targetShip = null;
            lastTarget = null;
        }

        // Sampling every 0.2 seconds, not every frame, gives a measurable displacement for the
        // speed estimate.
        if(Time.time > nextTargetDirectionScan){
            if(targetShip != null && targetShip.activeSelf){
            GetTargetDirection();

            } 
        
        nextTargetDirectionScan = Time.time + targetDirectionScanTime;
        }

        // Scan for enemies
        if(!overrideTurretScan){
            TurretDefaultScan();
        }
        else{
            OverrideTurretScan();
        }        

    }

    /// <summary>
    /// Shots go out on the physics step. Every condition must hold: same target as the last sample,
    /// active target, ship sprite facing allowed, in range, found, aimed within 10 degrees, and
    /// cooldown elapsed.
    /// </summary>
    public virtual void FixedUpdate(){
        // Sync turret with shipSprite rotation
        if(targetShip != null && syncTurretWithShipSprite)
        {
            CalculateShipSpriteAngleToFaceTarget();
        }

        if(targetShip != null && targetShip == lastTarget && targetShip.activeSelf && shipSpriteWithinDegrees)
        {
            // Range is checked again here because the target can move between scans.
            CalculateEnemyInTurretRange(targetShip.transform.position);

            if (Time.time > nextFire && foundEnemy && enemyInRange && targetWithinDegrees < 10)
            {
                // Takes a fresh motion sample just before firing, so predicted shots lead from
                // current data.
                GetTargetDirection();
                
                ShootAt();
                // Set after ShootAt returns. A burst coroutine has already run its first shot by
                // then, so that shot's extra interval is overwritten. Later burst shots still add
                // theirs.
                nextFire = Time.time + rechargeTime;

            }
        }
        
    }

    /// <summary>
    /// Rotation runs after movement for the frame, so the turret aims from the unit's final
    /// position.
    /// </summary>
    public virtual void LateUpdate()
    {
        // Rotates the turret towards an enemy

        if (targetShip != null && !lockTurretRotation)
        {
            RotateTurretTowardsTargetWithTime();
        }

    }

    /// <summary>
    /// The muzzle animation and sound run only when the player can see the parent unit. The shot
    /// itself is fired either way.
    /// </summary>
    private void ShootAt()
    {
        if (parentUnitRevealer.isRevealedByPlayer)
        {
            AnimateAndPlaySound();
        }
        // Straight and homing shots use the turret's current facing. Predicted shots compute their
        // own direction.
        Vector3 targetDirection = transform.right;
        float turretAngle = (Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg);

        // Chooses homing, predicted or straight fire, as single shots or as a timed burst
        // coroutine, from the two flags and burstRate.
        if (isHoming && burstRate == 1)
        {
            ShootAsFollowing(targetDirection, turretAngle);
        }
        else if (isPredict && burstRate == 1)
        {
            ShootWithPredict();
        }
        else if (isHoming && burstRate > 1)
        {
            StartCoroutine(ShootAsBurstWithHoming(targetDirection, turretAngle, burstInterval, burstRate));
        }
        else if (isPredict && burstRate > 1)
        {
            StartCoroutine(ShootAsBurstWithPredict(burstInterval, burstRate));
        }
        else if(!isPredict && !isHoming && burstRate > 1)
        {
            StartCoroutine(ShootAsBurst(targetDirection, turretAngle, burstInterval, burstRate));
        } else
        {
            Shoot(targetDirection, turretAngle);
            print("Burst is set to 0, not allowed unless laser");
        }

    }

    /// <summary>
    /// Takes a projectile from the pool and stores it back in projectile, so the next call passes
    /// the returned object as the template.
    /// </summary>
    private void Shoot(Vector3 direction, float angle)
    {

        if (targetShip == null)
        {
            return;
        }

        // Set the projectile to an inactive projectile (with help of the PoolManager)
        projectile = boltPoolManager.GetComponent<BoltPoolManager>().GetUsableProjectile(projectile, projectile.name);
        projectile.GetComponent<ProjectileScript>().SetProjectileFaction(faction);
        projectile.GetComponent<ProjectileScript>().SetProjectileParameters(range, projectileSpeed, hullDamage, shieldDamage);
        projectile.GetComponent<ProjectileScript>().SetProjectileInitialPosition(transform.position);
        // Position is set before SetActive, so the projectile is enabled at the gun point and not
        // at its old spot.
        projectile.transform.position = gunPoint.transform.position;
        projectile.SetActive(true);

        //Set direction straight ahead to avoid wierd bugs
        projectile.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        projectile.GetComponent<ProjectileScript>().ShootProjectile(direction, projectileSpeed);
        projectile.GetComponent<ProjectileScript>().SetImpactExplosionRotation(direction);
    }

    /// <summary>
    /// Fires burstAmount shots, each burstIntervalTime apart. Each shot pushes nextFire later so
    /// the cooldown covers the burst. For example, a recharge of 2 and three shots 0.1 apart end
    /// with nextFire at about the start time plus 2.2.
    /// </summary>
    IEnumerator ShootAsBurst(Vector3 direction, float angle, float burstIntervalTime, int burstAmount)
    {
        for (int i = 0; i < burstAmount; i++)
        {
            // Extends the cooldown by one interval per shot.
            nextFire += burstIntervalTime;

            Shoot(direction, angle);

            yield return new WaitForSeconds(burstIntervalTime);
        }
    }

    /// <summary>
    /// Same timing as ShootAsBurst, but each shot recomputes its lead from the latest motion
    /// sample.
    /// </summary>
    IEnumerator ShootAsBurstWithPredict(float burstIntervalTime, int burstAmount)
    {
        for (int i = 0; i < burstAmount; i++)
        {
            nextFire += burstIntervalTime;
            ShootWithPredict();
            yield return new WaitForSeconds(burstIntervalTime);
        }
    }

    /// <summary>
    /// Same timing as ShootAsBurst, with homing projectiles.
    /// </summary>
    IEnumerator ShootAsBurstWithHoming(Vector3 direction, float angle, float burstIntervalTime, int burstAmount)
    {
        for (int i = 0; i < burstAmount; i++)
        {
            nextFire += burstIntervalTime;
            ShootAsFollowing(direction, angle);
            yield return new WaitForSeconds(burstIntervalTime);
        }
    }

    /// <summary>
    /// Leads the target by the time a projectile needs to reach it. With travelTime at 0, the first
    /// distance is to the target's current position.
    /// </summary>
    private void ShootWithPredict()
    {
        if (targetShip == null)
        {
            return;
        }

        travelTime = 0;
        float distanceToPredictedTarget = Vector3.Distance(targetShip.transform.position + targetFlyDirection.normalized * targetSpeed * travelTime,transform.position);
        float speedOfArrow = projectileSpeed; //Both px/s
        // Example: turret at the origin, target at (10,0) moving along (0,1) at 2, projectile
        // speed 5. The distance is 10, the travel time is 2, and the predicted point is (10,4).
        travelTime = distanceToPredictedTarget / speedOfArrow;

        Vector3 predictedTarget = (targetShip.transform.position + targetFlyDirection.normalized * targetSpeed * travelTime);
        // Random.Range with ints gives 0 to 99, so an accuracy of 80 aims true on 80 of 100 rolls.
        int hitChance = Random.Range(0, 100);
        Vector3 localDirection;
        if (hitChance < accuracy)
        {
            localDirection = predictedTarget - transform.position;
        }
        else
        {
            // A miss shifts the aim point by up to half a unit on each axis.
            Vector3 randomOffset = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)); // Ideally this should increase as more distance from origin
            localDirection = predictedTarget - transform.position - randomOffset;
        }

        // The angle is taken from the aim vector, so the projectile's rotation matches its flight
        // direction.
        float turretAngle = (Mathf.Atan2(localDirection.y, localDirection.x) * Mathf.Rad2Deg);

        Shoot(localDirection, turretAngle);

    }

    /// <summary>
    /// Sets up a pooled projectile the same way as Shoot, but hands it the target to follow instead
    /// of a fixed direction.
    /// </summary>
    private void ShootAsFollowing(Vector3 direction, float angle)
    {
        if (targetShip == null)
        {
            return;
        }

        // Set the projectile to an inactive projectile (with help of the PoolManager)
        projectile = boltPoolManager.GetComponent<BoltPoolManager>().GetUsableProjectile(projectile, projectile.name);
        projectile.GetComponent<ProjectileScript>().SetProjectileFaction(faction);
        projectile.GetComponent<ProjectileScript>().SetProjectileParameters(range, projectileSpeed, hullDamage, shieldDamage);
        projectile.GetComponent<ProjectileScript>().SetProjectileInitialPosition(transform.position);
        projectile.transform.position = gunPoint.transform.position;
        projectile.SetActive(true);
        projectile.GetComponent<ProjectileScript>().FollowEnemyUnit(targetShip);
    }

    // This is a scan for all turrets with priority ships
    public virtual void TurretDefaultScan()
    {
        // Runs on the scan timer. It searches the priority ship mode first, then the fallbacks if
        // nothing was found.
        if (Time.time > nextScan)
        {
            nextScan = Time.time + scanTime;

            // Rewritten to look for any ship for both factions
            if (turretTargetShipMode == TargetShipMode.LargeShip)
            {
                ScanForNearestEnemyShip();
            }
            else if (turretTargetShipMode == TargetShipMode.Fighter)
            {
                ScanForNearestEnemyFighter();        
            }
            else if (turretTargetShipMode == TargetShipMode.AnyShip)
            {
                ScanForNearestAnyShip();
            }
            else if (turretTargetShipMode == TargetShipMode.Missile)
            {
                ScanForNearestMissile();
            }

            // If no unit with prio is in range, look after smaller ships
            if (!foundEnemy)
            {
                // Single-focus turrets skip fallbacks, so they stay idle until a priority target
                // appears.
                if (!isSingleFocus)
                {
                    ScanForNonPrioritizedTargets();
                }

            }
            else
            {
                // The AnyShip scan sets foundEnemy without a range check, so enemyInRange is
                // refreshed here for FixedUpdate.
                CalculateEnemyInTurretRange(targetShip.transform.position);
            }


        }
    }


    // Used when the scanning has been overriden
    public virtual void OverrideTurretScan()
    {
        // Keeps the target set from outside and leaves override mode when the target is gone, has
        // no ShipAI, shares this faction, has ceasefire enabled, or is out of range.
        if (Time.time > nextScan)
        {
            nextScan = Time.time + scanTime;
            if(targetShip == null){
                foundEnemy = false;
                overrideTurretScan = false;
                return;
            }

            // Look for units
            if (targetShip != null && targetShip.activeSelf)
            {
                ShipAI targetShipAI = targetShip.GetComponent<ShipAI>();

                if(targetShipAI == null)
                {
                    foundEnemy = false;
                    overrideTurretScan = false;
                    return;
                }

                // Same-faction targets are dropped, so an override target is never fired on by its
                // own side.
                if (targetShipAI.faction == faction)
                {
                    foundEnemy = false;
                    overrideTurretScan = false;
                    return;
                }
                // Ceasefire on the target's Revealer stops firing and returns the turret to normal
                // scanning.
                if (!targetShip.GetComponent<Revealer>().ceaseFireEnabled)
                {
                    foundEnemy = true;
                }
                else
                {
                    foundEnemy = false;
                    overrideTurretScan = false;
                }
            }

            if (foundEnemy)
            {
                CalculateEnemyInTurretRange(targetShip.transform.position);
                // Override mode is kept up to 3 units past range, so it does not flicker off at
                // the edge. Firing still needs the strict range check above.
                if (!CalculateEnemyInTurretRangeWithMarginal(targetShip.transform.position, 3f))
                {
                    foundEnemy = false;
                    overrideTurretScan = false;
                }
            }
        }
    }

    /// <summary>
    /// Asks the scanner for a large ship within range. foundEnemy is true only if that ship also
    /// passes this turret's own distance check.
    /// </summary>
    public virtual void ScanForNearestEnemyShip()
    {
        // Each scan overwrites targetShip, including with null when nothing matches.
        targetShip = gameUnitsScanner.SortTargetsRevealedFactor(faction, gameObject, TargetShipMode.LargeShip, turretTargetMode, turretType, range);
        if (targetShip != null)
        {
            CalculateEnemyInTurretRange(targetShip.transform.position);
            if (enemyInRange)
            {
                foundEnemy = true;
            }
            else
            {
                foundEnemy = false;
            }
        }
        else
        {
            foundEnemy = false;
        }
    }

    public virtual void ScanForNearestEnemyFighter()
    {
        targetShip = gameUnitsScanner.SortTargetsRevealedFactor(faction, gameObject, TargetShipMode.Fighter, turretTargetMode, turretType, range);
        if (targetShip != null)
        {
            CalculateEnemyInTurretRange(targetShip.transform.position);
            if (enemyInRange)
            {
                foundEnemy = true;
            }
            else
            {
                foundEnemy = false;
            }
        }
        else
        {
            foundEnemy = false;
        }
    }

    /// <summary>
    /// Unlike the other scans, this one trusts the scanner's range filter and sets foundEnemy
    /// without checking enemyInRange.
    /// </summary>
    public virtual void ScanForNearestAnyShip()
    {
        targetShip = gameUnitsScanner.SortTargetsRevealedFactor(faction, gameObject, TargetShipMode.AnyShip, turretTargetMode, turretType, range);
        if (targetShip != null)
        {
            foundEnemy = true;
        }
        else
        {
            foundEnemy = false;
        }
    }

    public virtual void ScanForNearestMissile()
    {
        // Missiles are sorted by distance without a range argument, so range is checked here.
        targetShip = gameUnitsScanner.SortTargetsByDistance(faction, gameObject, TargetShipMode.Missile, turretTargetMode, turretType);

        if (targetShip != null)
        {
            CalculateEnemyInTurretRange(targetShip.transform.position);
            if (enemyInRange)
            {
                foundEnemy = true;
            }
            else
            {
                foundEnemy = false;
            }
        }
        else
        {
            foundEnemy = false;
        }
    }

    // If no priority target is within range
    public virtual void ScanForNonPrioritizedTargets(){
        // If no fighters are found, priory should be on large ships, but if both
        // are within range the fighters should be engaged first.
        if (turretTargetShipMode == TargetShipMode.LargeShip)
        {
            // Each fallback scan overwrites targetShip and foundEnemy. The last scan that runs
            // decides the target.
            ScanForNearestEnemyFighter();
        }
        // If no large ship is found, it should look for fighters, but if any are there
        // the large ship should be engaged
        if (turretTargetShipMode == TargetShipMode.Fighter)
        {
            // Point defense tries missiles first and looks for large ships only if no missile is
            // in range.
            if(gameObject.tag == "PointDefense"){
                ScanForNearestMissile();
                if (!foundEnemy)
                {
                    ScanForNearestEnemyShip();
                
                }
            
            }
            else{
                ScanForNearestEnemyShip();            
            }
        }
        // When turret priory is missiles, look after ships
        if (turretTargetShipMode == TargetShipMode.Missile)
        {

            // Missile-priority turrets fall back to fighters, then to large ships. AnyShip mode
            // has no fallback.
            ScanForNearestEnemyFighter();
            if (!foundEnemy)
            {
                ScanForNearestEnemyShip();
            }
        }

    }

    /// <summary>
    /// Estimates target heading and speed from the change since the previous sample. It is called
    /// from Update on a 0.2 second timer and again just before each shot.
    /// </summary>
    private void GetTargetDirection(){
        // A new target has no valid previous position, so the old target's position is not carried
        // over.
        if (targetShip != lastTarget){
            lastPosition = new Vector3(0, 0, 0);
        }

        targetFlyDirection = targetShip.transform.position - lastPosition;
        // distance/time = speed
        float elapsedSinceLastPosition = Time.time - lastPositionTime;
        // Skips the division when no time has passed, as when the Update sample and the pre-shot
        // sample fall on the same frame. The previous speed is then kept.
        if (elapsedSinceLastPosition > 0f)
        {
            // Example: a move of 1 unit over 0.2 seconds gives a speed of 5.
            targetSpeed = (targetShip.transform.position - lastPosition).magnitude / elapsedSinceLastPosition;
        }

        // Recording lastTarget is what marks the target as sampled and allows FixedUpdate to fire.
        lastTarget = targetShip;
        lastPosition = targetShip.transform.position;
        lastPositionTime = Time.time;
        
    }

    /// <summary>
    /// Inclusive check, so a target at exactly range counts as in range.
    /// </summary>
    public virtual void CalculateEnemyInTurretRange(Vector3 nearestEnemyPos)
    {
        float distanceToEnemy = Vector3.Distance(nearestEnemyPos, transform.position);

        if (range >= distanceToEnemy)
        {
            enemyInRange = true;
        }
        else
        {
            enemyInRange = false;
        }

    }

    /// <summary>
    /// Allows marginal extra distance. For example, range 10, distance 12.5 and margin 3 pass,
    /// because 10 &gt;= 9.5.
    /// </summary>
    public virtual bool CalculateEnemyInTurretRangeWithMarginal(Vector3 nearestEnemyPos, float marginal)
    {
        float distanceToEnemy = Vector3.Distance(nearestEnemyPos, transform.position);

        if (range >= distanceToEnemy - marginal)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Limits firing to targets inside the ship sprite's attack arc, for turrets synced with the
    /// sprite.
    /// </summary>
    public virtual void CalculateShipSpriteAngleToFaceTarget()
    {

        // A unit the player cannot see is not held to the arc, so it can always fire.
        if (!parentUnitRevealer.isRevealedByPlayer)
        {
            shipSpriteWithinDegrees = true;
            return;
        }

        if (shipSprite != null)
        {
            
            Vector3 dirLocal = transform.InverseTransformPoint(targetShip.transform.position);
            // Atan2 of x over y measures the angle from the local up axis, offset by the ship's
            // starting local rotation.
            shipSpriteAngleToTarget = Mathf.Atan2(dirLocal.x, dirLocal.y) * Mathf.Rad2Deg - shipSpriteStartLocalRotationZ;

            // The arc runs from 0 up to shipSpriteAttackAngle, so targets on the negative side are
            // outside it.
            if (shipSpriteAngleToTarget <= shipSpriteAttackAngle && shipSpriteAngleToTarget >= 0)
            {
                shipSpriteWithinDegrees = true;
                if (lockTurretRotation)
                {
                    // A locked turret never rotates, so its aim check is cleared here when the
                    // ship itself faces the target.
                    targetWithinDegrees = 0;
                }
            }
            else
            {
                shipSpriteWithinDegrees = false;
            }
        }

    }

    // Plays an animation on the turret and a single sound for the turret
    public virtual void AnimateAndPlaySound()
    {

        // Plays sprite animation
        if (turretAnimator != null)
        {
            turretAnimator.SetTrigger("fireAnimation");
        }

        // Don't play the sound if it's not identified in inspector
        if (soundObject == SoundPoolManager.SoundObjectEnum.None)
        {
            return;
        }

        // These sounds are only played if the sound is within the player's view
        Vector3 distanceFromPlayer = Camera.main.WorldToViewportPoint(transform.position);
        // Viewport coordinates from 0 to 1 with positive z mean the turret is on screen and in
        // front of the camera.
        bool isInScreen = distanceFromPlayer.z > 0 && distanceFromPlayer.x > 0 && distanceFromPlayer.x < 1 && distanceFromPlayer.y > 0 && distanceFromPlayer.y < 1;
        if (!isInScreen)
        {
            return;
        }

        if (soundObject != SoundPoolManager.SoundObjectEnum.None)
        {
            SoundPoolManager.instance.RequestPlaySound(soundObject);
        }


    }

    /// <summary>
    /// Turns the turret toward the target over time and records how far off its aim is. Fighters
    /// snap instead.
    /// </summary>
    public virtual void RotateTurretTowardsTargetWithTime()
    {
        if (parentUnit.tag == "Fighter")
        {
            LookAtTarget();
            return;
        }

        if (parentUnitRevealer != null)
        {
            // A unit not drawn on screen skips rotation and reports perfect aim, so it can still
            // fire.
            if (parentUnitRevealer.isRevealedGraphically == false)
            {

                targetWithinDegrees = 0f;
                return;
            }
        }

        float ax = targetShip.transform.position.x - transform.position.x;
        float ay = targetShip.transform.position.y - transform.position.y;

        float angle = Mathf.Atan2(ay, ax) * Mathf.Rad2Deg;

        Quaternion qAngle = Quaternion.Euler(new Vector3(0, 0, angle));
        // Measured before this frame's turn, so the firing check uses the heading the turret had
        // at the start of the step.
        targetWithinDegrees = Mathf.Abs(GetSignedAngle(transform.rotation, qAngle, transform.forward));

        // Lerp covers a fixed share of the remaining angle each frame. For example, a speed of 5
        // with a deltaTime of 0.02 covers 10 percent.
        transform.rotation = Quaternion.Lerp(transform.rotation, qAngle, turretRotateSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Points straight at the target with no turn time, and marks the aim as exact.
    /// </summary>
    public virtual void LookAtTarget()
    {
        float ax = targetShip.transform.position.x - transform.position.x;
        float ay = targetShip.transform.position.y - transform.position.y;
        float angle = Mathf.Atan2(ay, ax) * Mathf.Rad2Deg;
        Quaternion qAngle = Quaternion.Euler(new Vector3(0, 0, angle));
        transform.rotation = qAngle;
        targetWithinDegrees = 0;
    }

    // Used to see if a rotation is within the limit of targetShipWithin degrees
    public virtual float GetSignedAngle(Quaternion A, Quaternion B, Vector3 axis)
    {
        // Returns the rotation from A to B as a signed angle, negative when its axis points away
        // from the given axis.
        float angle;
        Vector3 axis2;

        (B * Quaternion.Inverse(A)).ToAngleAxis(out angle, out axis2);

        // Compare the axis to see if we're rotating clockwise or counter clockwise
        if (Vector3.Angle(axis, axis2) > 90)
            angle *= -1.0f;

        // Wraps the result into -180 to 180, so 270 becomes -90.
        return Mathf.DeltaAngle(0f, angle);
    }

    /// <summary>
    /// Matches the turret's local Z rotation to the ship sprite's.
    /// </summary>
    public virtual void LockTurretRotation()
    {
        transform.localEulerAngles = new Vector3(0, 0, parentShipSprite.transform.localEulerAngles.z);
    }

    // For mouse over functions
    public virtual void AddTurretSpritesToList()
    {
        // Collects the turret's child sprites for mouse-over handling. It skips muzzle and laser
        // end sprites, and for a laser base it takes its first child's sprite.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<SpriteRenderer>() != null)
            {
                if (transform.GetChild(i).name == "Muzzle" || transform.GetChild(i).name == "LaserEnd"){
                    continue;
                }
                

                turretSprites.Add(transform.GetChild(i).GetComponent<SpriteRenderer>());
            }
            // For laser turrets
            if (transform.GetChild(i).name == "LaserBase" && transform.GetChild(i).GetChild(0) != null && transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>() != null)
            {
                // The laser base's own sprite is added by the check above. This adds the sprite of
                // its first child as well.
                turretSprites.Add(transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>());
            }

        }
    }

    /// <summary>
    /// Hides every collected sprite and stops the animator. Sprites not collected in Awake stay
    /// visible.
    /// </summary>
    public virtual void DisableAllTurretSpritesAndAnimation()
    {
        if (transform.GetComponent<Animator>() != null)
        {
            transform.GetComponent<Animator>().enabled = false;
        }

        for (int i = 0; i < turretSprites.Count; i++)
        {
            turretSprites[i].enabled = false;
        }
    }

    /// <summary>
    /// Delays the next shot by the given number of seconds, on top of any remaining cooldown.
    /// </summary>
    public virtual void DisableTurretForTime(float seconds)
    {
        nextFire += seconds;
    }
    // Edit starting faction dependent on boss and elite enemies
    public virtual void SetFactionAndMoreSettingsBasedOnParent()
    {
        // Reads settings from the hierarchy: the grandparent's ShipUnit gives the faction and
        // starting rotation, and the great-grandparent gives the ShipAI.
        if (transform.parent != null)
        {
            // The shipsprite
            if (transform.parent.parent != null)
            {
                shipSprite = transform.parent.parent;

                if (shipSprite.GetComponent<ShipUnit>() != null)
                {
                    shipSpriteStartLocalRotationZ = shipSprite.GetComponent<ShipUnit>().startLocalRotationZ;
                    // Overrides any faction set in the inspector whenever the grandparent has a
                    // ShipUnit.
                    faction = shipSprite.GetComponent<ShipUnit>().faction;
                }
            }
            // Shipunit
            if (transform.parent.parent != null && transform.parent.parent.parent != null && transform.parent.parent.parent.GetComponent<ShipAI>() != null)
            {
                shipAI = transform.parent.parent.parent.GetComponent<ShipAI>();
            }

        }
    }

}
