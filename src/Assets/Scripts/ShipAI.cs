/*
 * Drives one ship, station or fighter through Unity's Awake, Start and Update calls. Awake caches
 * the sprite child, scene singletons and the turret, point-defence and hangar slots under the
 * sprite. Each frame, Update decides whether a new target is needed. RefreshTarget does the
 * choosing: it runs scanner queries, may pull defensive units back toward home, and as a last step
 * falls back to home or the battlestation. The changeTarget flag links a target change to the
 * movement command (orbit, follow, swoop, zig-zag, patrol or stop) sent to the SpaceshipAI
 * component. Slow and speed effects run as coroutines and are restored from acceleration values
 * captured in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorraNex;

/// <summary>
/// Expects a child named "ShipSprite" that carries a ShipUnit, plus scene objects named
/// "Battlestation", "GameController" and "GamePerformanceOptimizer". Awake looks these up by name
/// and would fail without them.
/// </summary>
public class ShipAI : MonoBehaviour {

    public enum UnitType {
        Ship,
        Station
    }

    /// <summary>
    /// Chooses what the Scan methods rank by: Standard finds the nearest enemy with damage
    /// targeting, Healing finds the ally with the most damaged hull, and HealingShield the ally
    /// with the most damaged shield.
    /// </summary>
    public enum UnitClass {
        Standard,
        Healing,
        HealingShield
    }

    public enum ShipBehavior {
        Defensive,
        Aggressive
    }

    public enum ShipState {
        Available,
        Engaging,
        FarAway,
        ExecutingMoveCommand,
		DefendingLocation,
		ArrivedAtDestination,
		Idle,
        Stationary,
        EmergencyProtect
    }

    /// <summary>
    /// Update sends movement commands only for AttackAndOrbit, FollowTarget, PatrolTarget,
    /// SwoopAttack, ZigZagTarget, BoardTarget and Stopped. BoardTarget also turns off the periodic
    /// rescan and turns on the distance check in BoardTargetCheck.
    /// </summary>
    public enum ShipAttackBehavior {
        AttackAndOrbit,
        FollowTarget,
        PatrolTarget,
        SwoopAttack,
        BoardTarget,
        ZigZagTarget,
        MoveToVectorTarget,
        PatrolVectorTarget,
        Scout,
        Stopped
    }

    /// <summary>
    /// Picks which scan RefreshTarget runs first, and which TargetShipMode the turrets are given by
    /// SetTargetAllTurrets and SetTurretScanFighter.
    /// </summary>
    public enum ShipTargetBehavior {
        FocusShips,
        FocusFighters,
        FocusAny,
        FocusMissiles
    }

    public GameController.Faction faction;
    /// <summary>
    /// When non-zero, Start copies this angle into every turret and point-defence turret and
    /// switches on their syncing with the ship sprite.
    /// </summary>
    public float faceTargetAttackAngle;
    /// <summary>
    /// Start adds a random offset of up to ±0.2 to this value, so a value of 3 ends up somewhere
    /// between 2.8 and 3.2. AttackAndOrbit then passes it on as the orbit radius.
    /// </summary>
    public float shipOrbitDistance;
    /// <summary>
    /// scanTime is the interval between periodic rescans, set in Start. nextScan is the Time.time
    /// at which Update runs the next one.
    /// </summary>
    public float scanTime;
    public float nextScan;
    public GameObject targetShip;
    /// <summary>
    /// Holds the last target that a follow, swoop or zig-zag command was sent for. Update compares
    /// it with targetShip so those commands are not sent again for the same target.
    /// </summary>
    public GameObject lastTargetShip;
    /// <summary>
    /// When set, this replaces targetShip just before a movement command is sent. BoardTargetCheck
    /// also uses it as the boarding or docking destination.
    /// </summary>
    public GameObject focusTarget;
    public GameObject home;
    public Vector3 vectorTarget;

    /// <summary>
    /// Set whenever the target may have changed. The next pass through Update's dispatch block
    /// sends one movement command and then clears the flag.
    /// </summary>
    public bool changeTarget;
    private bool orbitingAndFacingTarget;
    /// <summary>
    /// The largest distance between a target and home that a Defensive unit will accept. Beyond
    /// this, RefreshTarget makes home the target.
    /// </summary>
    public float maxDefensiveDistance = 4.5f;
    public float randomAdjustRangeForScan;

    /// <summary>
    /// While true and a target exists, RefreshTarget returns at once, so the current target is kept
    /// through every rescan.
    /// </summary>
    public bool forcedAttackOnTarget;
    public float shipRotationSpeed;

    public List<GameObject> turretSlots;
    public List<GameObject> pdTurretSlots;
    public List<GameObject> hangarSlots;

    /// <summary>
    /// The sprite's starting local Z angle, recorded in Awake. RotateShipTowardsTargetWithTime
    /// subtracts it so that sprites drawn at different base rotations still face the target.
    /// </summary>
    private float shipSpriteStartLocalRotationZ;

    public SpaceshipAI spaceShipAI;

    public GameObject battlestation;

    /// <summary>
    /// The last destination handed to SpaceshipAI, always flattened onto the z = 0 plane.
    /// </summary>
    private Vector3 targetDestination;
    private Transform shipSprite;

    private GameUnitsScanner gameUnitsScanner;
    private GamePerformanceOptimizer gamePerformanceOptimizer;

    public UnitType unitType;
    public UnitClass unitClass;
    public ShipBehavior shipBehavior;
    public ShipAttackBehavior shipAttackBehavior;
    public ShipTargetBehavior shipTargetBehavior;
    public ShipState shipState;
    /// <summary>
    /// A Time.time deadline. SetRevealed keeps a non-allied unit's revealer on until this time
    /// passes.
    /// </summary>
    public float revealTime;
    /// <summary>
    /// Mirrors whether the latest Scan call returned a target. The Behavior methods read it to
    /// decide on fallbacks.
    /// </summary>
    private bool foundEnemy;

    public GameObject moveIcon;

    private Acceleration acceleration;

    /// <summary>
    /// A snapshot of the Acceleration values taken in Awake. Freeze and speed effects always
    /// restore these, not the values that were current when the effect started.
    /// </summary>
    private float origAcceleration;
    private float origMaxSpeed;
    private float origBrakingSpeed;

    public Revealer revealer;

    /// <summary>
    /// The slot lists are replaced here and then filled by GatherAllSlots at the end. That step
    /// needs shipSprite, which is set a few lines earlier, so it must stay after that lookup.
    /// </summary>
    public virtual void Awake() {
        turretSlots = new List<GameObject>();
        pdTurretSlots = new List<GameObject>();
        hangarSlots = new List<GameObject>();
        foundEnemy = false;
        changeTarget = false;
        spaceShipAI = GetComponent<SpaceshipAI>();
        shipSprite = gameObject.transform.Find("ShipSprite");
        // Copies the root object's tag onto the sprite, so lookups made through the sprite see the
        // same unit tag.
        shipSprite.tag = this.tag;

        battlestation = GameObject.Find("Battlestation");
        gameUnitsScanner = GameObject.Find("GameController").GetComponent<GameUnitsScanner>();
        gamePerformanceOptimizer = GameObject.Find("GamePerformanceOptimizer").GetComponent<GamePerformanceOptimizer>();
        targetDestination = new Vector3();

        shipSpriteStartLocalRotationZ = shipSprite.localEulerAngles.z;
        // The faction is read from the sprite's ShipUnit, not set on this component. Changing
        // ShipUnit.faction after Awake does not update this copy.
        faction = shipSprite.GetComponent<ShipUnit>().faction;

		// The acceleration snapshot is taken only when an Acceleration component exists. Every
		// speed-changing method checks acceleration for null and does nothing without it.
		if(this.GetComponent<Acceleration>() != null){
			acceleration = this.GetComponent<Acceleration>();
			GrabOriginalAccelerationSettings();
		}

        SetMoveIconForShip();

        if (this.GetComponent<Revealer>() != null) {
            revealer = this.GetComponent<Revealer>();
        }

        GatherAllSlots();
    }

    public virtual void Start() {
        // Player units are revealed for their whole life. Other factions are toggled through
        // SetRevealed.
        if (faction == GameController.Faction.Player) {
            GetComponent<Revealer>().EnableRevealer();
        }
        orbitingAndFacingTarget = false;
        shipOrbitDistance = shipOrbitDistance + Random.Range(-0.2f, 0.2f);

        // Rescan intervals are staggered per unit. For example, with a base of 1.0 and a randomize
        // range of 0.5, Random.value = 0.4 gives scanTime = 1.0 + 0.2 = 1.2. This spreads scans
        // across frames instead of running them all on the same one.
        if (faction == GameController.Faction.Player)
        {
            randomAdjustRangeForScan = Random.value * (gamePerformanceOptimizer.randomizeScanPlayerFighters);
            scanTime = gamePerformanceOptimizer.scanTimePlayerFighters + randomAdjustRangeForScan;
        }
        else
        {
            randomAdjustRangeForScan = Random.value * (gamePerformanceOptimizer.randomizeScanEnemyFighters);
            scanTime = gamePerformanceOptimizer.scanTimeEnemyFighters + randomAdjustRangeForScan;
        }
        // Forces the first Update to send a movement command, even though no target has changed
        // yet.
        changeTarget = true;

        if (faceTargetAttackAngle != 0) {
            for (int i = 0; i < turretSlots.Count; i++) {
                // Assumes the Turret sits on the first child of each slot. Other methods in this
                // class use GetComponentInChildren instead.
                turretSlots[i].transform.GetChild(0).GetComponent<Turret>().syncTurretWithShipSprite = true;
                turretSlots[i].transform.GetChild(0).GetComponent<Turret>().shipSpriteAttackAngle = faceTargetAttackAngle;
            }
            for (int i = 0; i < pdTurretSlots.Count; i++) {
                pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().syncTurretWithShipSprite = true;
                pdTurretSlots[i].transform.GetChild(0).GetComponent<Turret>().shipSpriteAttackAngle = faceTargetAttackAngle;
            }
        }
    }

    public virtual void Update() {
        // A destroyed or deactivated target triggers a rescan at once, without waiting for the
        // timer.
        if (targetShip == null || !targetShip.activeSelf) {
            RefreshTarget();
            changeTarget = true;
        }
        // Boarding units check their distance to focusTarget every frame, because the boarding or
        // docking trigger depends on getting within 0.3 units.
        if (shipAttackBehavior == ShipAttackBehavior.BoardTarget) {
            BoardTargetCheck();
        }

		// Periodic rescan, skipped for boarding units so that their focusTarget-driven course is
		// not replaced.
		if (Time.time > nextScan && shipAttackBehavior != ShipAttackBehavior.BoardTarget) {
			// While heading home, the unit patrols around it, using the Last finish type, and
			// still rescans so it can leave as soon as a new target is found.
			if (targetShip == home && home != null) {
				PatrolTarget (targetShip.transform);
                spaceShipAI.finishFlyingType = SpaceshipAI.FinishFlyingType.Last;
				RefreshTarget();
				changeTarget = true;
			} else if (shipAttackBehavior == ShipAttackBehavior.SwoopAttack || shipAttackBehavior == ShipAttackBehavior.ZigZagTarget) {
				if (lastTargetShip == null || targetShip == null) {
					RefreshTarget();
					changeTarget = true;
				} else if (spaceShipAI.IsSwoopFinished ()) {
					PatrolTarget (targetShip.transform);
					shipAttackBehavior = ShipAttackBehavior.PatrolTarget;
				} else if (targetShip.transform.Find ("ShipSprite") != null
					&& targetShip.transform.Find ("ShipSprite").GetComponent<ShipUnit> ().faction == this.faction) {
					RefreshTarget ();
					changeTarget = true;
				}
			} else {
				RefreshTarget();
				changeTarget = true;
			}
			// The timer restarts only after a scan has run. Frames between scans reuse the current
			// target.
			nextScan = Time.time + scanTime;
		}
    if (targetShip != null) {
      // Rotation runs every frame, independent of the scan timer, so the sprite keeps tracking a
      // target that is moving.
      RotateShipTowardsTargetWithTime();
    }

		if (changeTarget) {
			// No attack command is sent while the target is home; that case is handled by the
			// patrol branch above. focusTarget overrides whatever the scan picked.
			if (targetShip != null && targetShip != home) {
				if (focusTarget != null) {
					targetShip = focusTarget;
				}
				// AttackAndOrbit and Stopped are sent again on every target change. The other
				// styles are skipped when the target equals lastTargetShip, so an attack run
				// already under way is not restarted.
				if (shipAttackBehavior == ShipAttackBehavior.AttackAndOrbit) {
					AttackAndOrbit (targetShip.transform);
				} else if (shipAttackBehavior == ShipAttackBehavior.FollowTarget && targetShip != lastTargetShip) {
					FollowTarget (targetShip.transform);
				} else if (shipAttackBehavior == ShipAttackBehavior.SwoopAttack && targetShip != lastTargetShip) {
					SwoopAttack (targetShip.transform);
				} else if (shipAttackBehavior == ShipAttackBehavior.PatrolTarget && targetShip != lastTargetShip) {
					PatrolTarget (targetShip.transform);
				} else if (shipAttackBehavior == ShipAttackBehavior.ZigZagTarget && targetShip != lastTargetShip) {
					ZigZagTarget (targetShip.transform);
				} else if (shipAttackBehavior == ShipAttackBehavior.Stopped) {
					StopUnit();
				} else if (shipAttackBehavior == ShipAttackBehavior.BoardTarget && targetShip != lastTargetShip) {
					FollowTarget (targetShip.transform);
				}
				// When a swoop or zig-zag pass has already finished, the unit moves into orbit
				// around the same target.
				if (shipAttackBehavior == ShipAttackBehavior.SwoopAttack && spaceShipAI.IsSwoopFinished ()) {
					shipAttackBehavior = ShipAttackBehavior.AttackAndOrbit;
					AttackAndOrbit (targetShip.transform);
				} else if (shipAttackBehavior == ShipAttackBehavior.ZigZagTarget && spaceShipAI.IsSwoopFinished ()) {
					shipAttackBehavior = ShipAttackBehavior.AttackAndOrbit;
					AttackAndOrbit (targetShip.transform);
				}
			}
			// Sits outside the home check, so a boarding unit still follows its target even when
			// that target is home, which is how it flies back to dock.
			if (shipAttackBehavior == ShipAttackBehavior.BoardTarget && targetShip != lastTargetShip) {
				FollowTarget (targetShip.transform);
			}
			changeTarget = false;
		}
    }

    /// <summary>
    /// Clears any waypoints and starts an orbit at shipOrbitDistance. It does not set
    /// lastTargetShip, so Update's dispatch sends this again on every target change.
    /// </summary>
    public virtual void AttackAndOrbit(Transform target) {
		SetTurretScanFighter (target.gameObject);
		targetDestination = new Vector3 (target.transform.position.x, target.transform.position.y, 0);
		spaceShipAI.ClearWaypoints ();
		spaceShipAI.orbitDistance = shipOrbitDistance;
		spaceShipAI.StartOrbittingTarget (target);
	}

	/// <summary>
	/// A single curved pass at the target's position at the moment of the call. It flies over the
	/// target with a fixed curve of 4 and a stopping distance of 2.5. Recording lastTargetShip
	/// stops Update from starting the pass again for the same target.
	/// </summary>
	public virtual void SwoopAttack(Transform target) {
		lastTargetShip = target.gameObject;
		SetTurretScanFighter (target.gameObject);
		targetDestination = new Vector3 (target.transform.position.x, target.transform.position.y, 0);
		spaceShipAI.ClearWaypoints ();
		spaceShipAI.swoopCurveAmount = 4f;
		spaceShipAI.swoopRandom = true;
		spaceShipAI.ChangeFlyingStyle (SpaceshipAI.MovingType.SwoopToPosition, targetDestination);
		spaceShipAI.finishFlyingType = SpaceshipAI.FinishFlyingType.FlyOver;
		spaceShipAI.stoppingDistance = 2.5f;
	}

	/// <summary>
	/// Like SwoopAttack but with a zig-zag path. It keeps the FlyOver finish type, so Update's
	/// IsSwoopFinished checks apply to it too.
	/// </summary>
	public virtual void ZigZagTarget(Transform target) {
		lastTargetShip = target.gameObject;
		SetTurretScanFighter (target.gameObject);
		targetDestination = new Vector3 (target.transform.position.x, target.transform.position.y, 0);
		spaceShipAI.ClearWaypoints ();
		spaceShipAI.swoopCurveAmount = 4f;
		spaceShipAI.ZigZagToTarget (targetDestination, 5);

		spaceShipAI.finishFlyingType = SpaceshipAI.FinishFlyingType.FlyOver;
	}



    /// <summary>
    /// Waypoint move to a transform's current position. Unlike MoveToVectorWayPoint, it leaves the
    /// finish type unchanged.
    /// </summary>
    public virtual void MoveToWayPoint(Transform target) {
        targetDestination = new Vector3(target.transform.position.x, target.transform.position.y, 0);
        spaceShipAI.ClearWaypoints();
        spaceShipAI.ChangeFlyingStyle(SpaceshipAI.MovingType.WaypointMove, targetDestination);
    }

	/// <summary>
	/// Sets the moving type first, then hands the live transform to SpaceshipAI so the target is
	/// followed as it moves. Only targetDestination is a fixed snapshot.
	/// </summary>
	public virtual void FollowTarget(Transform target) {
		lastTargetShip = target.gameObject;
		SetTurretScanFighter (target.gameObject);
		spaceShipAI.movingType = SpaceshipAI.MovingType.FollowTarget;
		targetDestination = new Vector3 (target.transform.position.x, target.transform.position.y, 0);
		spaceShipAI.StartFollowingTarget (target);
	}

	public virtual void PatrolTarget(Transform target) {
		targetDestination = new Vector3 (target.transform.position.x, target.transform.position.y, 0);
		spaceShipAI.ClearWaypoints ();
		spaceShipAI.ChangeFlyingStyle (SpaceshipAI.MovingType.Patrol, targetDestination);
	}

	/// <summary>
	/// Waypoint move to a fixed point that ends with the Stop finish type, so the unit halts on
	/// arrival.
	/// </summary>
	public virtual void MoveToVectorWayPoint(Vector3 target) {
		targetDestination = new Vector3(target.x, target.y, 0);
        spaceShipAI.ClearWaypoints();
		spaceShipAI.ChangeFlyingStyle(SpaceshipAI.MovingType.WaypointMove, targetDestination);
		spaceShipAI.finishFlyingType = SpaceshipAI.FinishFlyingType.Stop;
	}

	/// <summary>
	/// Patrols a fixed point, with the Last finish type.
	/// </summary>
	public virtual void PatrolVectorTarget(Vector3 target) {
		targetDestination = new Vector3 (target.x, target.y, 0);
		spaceShipAI.ClearWaypoints ();
		spaceShipAI.ChangeFlyingStyle (SpaceshipAI.MovingType.Patrol, targetDestination);
		spaceShipAI.finishFlyingType = SpaceshipAI.FinishFlyingType.Last;
	}

	/// <summary>
	/// Halts at once: waypoints cleared, move icon hidden and, when an Acceleration component
	/// exists, current and target speed set to zero.
	/// </summary>
	public virtual void StopUnit() {
		spaceShipAI.ClearWaypoints ();
		spaceShipAI.movingType = SpaceshipAI.MovingType.Stopped;
		moveIcon.SetActive (false);
		if (acceleration != null) {
			acceleration.currentSpeed = 0;
			acceleration.targetSpeed = 0;
		}
	}

	/// <summary>
	/// Within 0.3 units of a non-home focusTarget, and with no boarding battle already in the UI,
	/// it opens the boarding screen with both sides' marine counts and pauses the game. It also
	/// unsubscribes this sprite's save handler and stops the unit, so this branch runs only once.
	/// Within 0.3 of home, the unit docks instead. Without a focusTarget, it turns back toward
	/// home.
	/// </summary>
	private void BoardTargetCheck() {
		if (focusTarget != null) {
			float distanceToTarget = Vector3.Distance(transform.position,focusTarget.transform.position);
			if (distanceToTarget < 0.3f && focusTarget != home && BoardingUnitsScript.instance.uiBattleInProgress == false) {
                UIVisibilityManager.instance.boardingMenu.GetComponent<BoardingUnitsScript>().menuScreen.SetActive(true);
                BoardingUnitsScript.instance.SetUpBoardingScreen(focusTarget, this.gameObject, shipSprite.GetComponent<ShipUnit>().amountMarines, focusTarget.transform.Find("ShipSprite").GetComponent<ShipUnit>().amountMarines);
				PauseScript.instance.GuaranteedPause ();
				SaveMaster.SaveEvent -= transform.Find ("ShipSprite").GetComponent<ShipUnit> ().SaveFunction;
				shipAttackBehavior = ShipAttackBehavior.Stopped;
			} else if (distanceToTarget < 0.3f && focusTarget == home) {
				// Docking removes the unit from the scanner and from its hangar's list, and adds
				// its marines to the parent ship before the object is destroyed.
				GameUnitsScanner.instance.RemoveUnit (this.gameObject);
				if (shipSprite.GetComponent<FighterScript> () != null) {
					shipSprite.GetComponent<FighterScript> ().RemoveFromParentHangarList ();
				}
				if(home.GetComponent<Hangar>() != null){
					home.GetComponent<Hangar> ().parentShipSprite.GetComponent<ShipUnit> ().amountMarines += shipSprite.GetComponent<ShipUnit> ().amountMarines;
					home.GetComponent<Hangar> ().parentShipSprite.GetComponent<ShipUnit> ().UpdateMarinesBar ();
				}
				Destroy (this.gameObject);
			}
		} else {
			// Setting changeTarget makes Update's BoardTarget branch send a new follow command on
			// the next frame.
			focusTarget = home;
			changeTarget = true;
		}
	}

	/// <summary>
	/// Snaps the sprite toward the target in one step. The -90 turns the atan2 angle, measured from
	/// +X, into one measured from +Y. A target straight above gives atan2 = 90, so the rotation is
	/// 0.
	/// </summary>
	public virtual void FaceTarget() {
        Vector3 differenceVector = targetShip.transform.position - transform.position;
		float angle = Mathf.Atan2 (differenceVector.y, differenceVector.x) * Mathf.Rad2Deg - 90;
		shipSprite.rotation = Quaternion.Euler (0, 0, angle);
	}

	public virtual void CalculateAngleToFaceTarget() {
		Vector3 dirTarget = targetShip.transform.position - shipSprite.transform.position;
		float diffAngle = Mathf.Abs( Vector3.Angle (shipSprite.transform.right, dirTarget) - shipSpriteStartLocalRotationZ);
	}

    /// <summary>
    /// Lerps the sprite from its current rotation toward a rotation offset by byAngles, stepping t
    /// by deltaTime / inTime each frame. The loop ends as soon as t reaches 1, so the last frame
    /// set may stop just short of toAngle.
    /// </summary>
    public virtual IEnumerator RotateShip(Vector3 byAngles, float inTime)
    {
        Quaternion fromAngle = shipSprite.rotation;
        Quaternion toAngle = Quaternion.Euler(shipSprite.eulerAngles + byAngles);
        for (float t = 0f; t < 1; t += Time.deltaTime / inTime)
        {
            shipSprite.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
            yield return null;
        }
    }

    /// <summary>
    /// Example: a target at offset (1, 1) gives 45°. With a starting local Z of 90, the sprite is
    /// aimed at -45°. Revealed units turn smoothly: a speed of 5 with deltaTime 0.02 closes 10% of
    /// the remaining gap per frame. Unrevealed units snap straight to the angle.
    /// </summary>
    public virtual void RotateShipTowardsTargetWithTime() {
        float differenceX = targetShip.transform.position.x - transform.position.x;
        float differenceY = targetShip.transform.position.y - transform.position.y;
        float angle = Mathf.Atan2(differenceY, differenceX) * Mathf.Rad2Deg;
        var rotation = Quaternion.Euler(new Vector3(0f, 0f, angle - shipSpriteStartLocalRotationZ));
        if (revealer.isRevealedGraphically)
        {
            shipSprite.rotation = Quaternion.Lerp(shipSprite.rotation, rotation, shipRotationSpeed * Time.deltaTime);
        }
        else {
            shipSprite.rotation = rotation;
        }
    }

    /// <summary>
    /// Only objects tagged "Fighter" are affected, and only the turret under the sprite's
    /// "TurretSlot1". The final else catches any value outside the four listed behaviors.
    /// </summary>
    public virtual void SetTurretScanFighter(GameObject target) {
        if (this.tag == "Fighter") {
            GameObject turretSlot = shipSprite.Find("TurretSlot1").gameObject;
            Turret turret = turretSlot.GetComponentInChildren<Turret>();

            if (shipTargetBehavior == ShipTargetBehavior.FocusFighters) {
                turret.turretTargetShipMode = Turret.TargetShipMode.Fighter;
            } else if (shipTargetBehavior == ShipTargetBehavior.FocusShips) {
                turret.turretTargetShipMode = Turret.TargetShipMode.LargeShip;
            } else if (shipTargetBehavior == ShipTargetBehavior.FocusAny) {
                turret.turretTargetShipMode = Turret.TargetShipMode.AnyShip;
            } else if (shipTargetBehavior == ShipTargetBehavior.FocusMissiles) {
                turret.turretTargetShipMode = Turret.TargetShipMode.Missile;
            } else {
                turret.turretTargetShipMode = Turret.TargetShipMode.AnyShip;
            }
        }
    }

	/// <summary>
	/// Looks for large ships only. Standard units search for enemies with damage targeting. Healing
	/// and HealingShield units search with healing targeting for the ship with the most damaged
	/// hull or shield.
	/// </summary>
	public virtual void ScanForNearestEnemyShip() {
		if(unitClass == UnitClass.Standard){
			targetShip = gameUnitsScanner.SortTargetsRevealedFactor (faction, this.gameObject, Turret.TargetShipMode.LargeShip, Turret.TargetMode.Nearest,Turret.TurretType.Damage,100f);
			if (targetShip != null) {
				foundEnemy = true;
			} else {
				foundEnemy = false;
			}
		}else if(unitClass == UnitClass.Healing || unitClass == UnitClass.HealingShield){
			if(unitClass == UnitClass.Healing){
				targetShip = gameUnitsScanner.SortTargetsRevealedFactor (faction, this.gameObject, Turret.TargetShipMode.LargeShip, Turret.TargetMode.MostDamagedHull, Turret.TurretType.Healing,100f);
			}else if(unitClass == UnitClass.HealingShield){
				targetShip = gameUnitsScanner.SortTargetsRevealedFactor (faction, this.gameObject, Turret.TargetShipMode.LargeShip, Turret.TargetMode.MostDamagedShield, Turret.TurretType.Healing,100f);
			}
			if (targetShip != null) {
				foundEnemy = true;
			} else {
				foundEnemy = false;
			}

		}
	}

	/// <summary>
	/// Same three unitClass branches as ScanForNearestEnemyShip, but restricted to fighters.
	/// </summary>
	public virtual void ScanForNearestEnemyFighter() {
		if(unitClass == UnitClass.Standard){

			targetShip =  gameUnitsScanner.SortTargetsRevealedFactor(faction, this.gameObject, Turret.TargetShipMode.Fighter, Turret.TargetMode.Nearest,Turret.TurretType.Damage,100f);
		if (targetShip != null) {
			foundEnemy = true;
		} else {
			foundEnemy = false;
			}
		}else if(unitClass == UnitClass.Healing || unitClass == UnitClass.HealingShield){
			if(unitClass == UnitClass.Healing){
				targetShip = gameUnitsScanner.SortTargetsRevealedFactor (faction, this.gameObject, Turret.TargetShipMode.Fighter, Turret.TargetMode.MostDamagedHull,Turret.TurretType.Healing,100f);
			}else if(unitClass == UnitClass.HealingShield){
				targetShip = gameUnitsScanner.SortTargetsRevealedFactor (faction, this.gameObject, Turret.TargetShipMode.Fighter, Turret.TargetMode.MostDamagedShield,Turret.TurretType.Healing,100f);
			}
			if (targetShip != null) {
				foundEnemy = true;
			} else {
				foundEnemy = false;
			}

		}
	}

	/// <summary>
	/// Same three unitClass branches, with no restriction on ship size. RefreshTarget and the
	/// Behavior methods use it as the general fallback.
	/// </summary>
	public virtual void ScanForNearestAnyShip() {
		if(unitClass == UnitClass.Standard){
			targetShip = gameUnitsScanner.SortTargetsRevealedFactor(faction, this.gameObject, Turret.TargetShipMode.AnyShip, Turret.TargetMode.Nearest,Turret.TurretType.Damage,100f);
			if (targetShip != null) {
				foundEnemy = true;
			} else {
				foundEnemy = false;
			}
		}else if(unitClass == UnitClass.Healing || unitClass == UnitClass.HealingShield){
			if(unitClass == UnitClass.Healing){
				targetShip = gameUnitsScanner.SortTargetsRevealedFactor (faction, this.gameObject, Turret.TargetShipMode.AnyShip, Turret.TargetMode.MostDamagedHull,Turret.TurretType.Healing,100f);
			}else if(unitClass == UnitClass.HealingShield){
				targetShip = gameUnitsScanner.SortTargetsRevealedFactor (faction, this.gameObject, Turret.TargetShipMode.AnyShip, Turret.TargetMode.MostDamagedShield,Turret.TurretType.Healing,100f);
			}
			if (targetShip != null) {
				foundEnemy = true;
			} else {
				foundEnemy = false;
			}
		}
	}

	/// <summary>
	/// Ignores unitClass and always searches for the nearest missile with damage targeting. It uses
	/// SortTargetsByDistance rather than the revealed-factor sort.
	/// </summary>
	public virtual void ScanForNearestMissile() {
        targetShip = gameUnitsScanner.SortTargetsByDistance(faction, this.gameObject, Turret.TargetShipMode.Missile, Turret.TargetMode.Nearest,Turret.TurretType.Damage);
		if (targetShip != null) {
			foundEnemy = true;
		} else {
			foundEnemy = false;
		}
	}

	/// <summary>
	/// Turns on overrideTurretScan for main turret slots only. Point-defence slots are left alone.
	/// </summary>
	public virtual void OverrideAllTurretScans() {
		for (int i = 0; i < turretSlots.Count; i++) {
			turretSlots [i].GetComponentInChildren<Turret> ().overrideTurretScan = true;
		}
	}

    public virtual void DisableOverrideAllTurretScans() {
		for (int i = 0; i < turretSlots.Count; i++) {
			turretSlots [i].GetComponentInChildren<Turret> ().overrideTurretScan = false;
		}
	}

    /// <summary>
    /// The turret's target and range check are set only when the target is not home, so turrets
    /// never aim at their own home. The targeting mode follows shipTargetBehavior in every case.
    /// </summary>
    public virtual void SetTargetAllTurrets() {
        for (int i = 0; i < turretSlots.Count; i++) {
            if (targetShip != home) {
	    turretSlots [i].GetComponentInChildren<Turret> ().targetShip = targetShip;
		turretSlots [i].GetComponentInChildren<Turret> ().CalculateEnemyInTurretRange (targetShip.transform.position);
            }
		if (shipTargetBehavior == ShipTargetBehavior.FocusAny) {
			turretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.AnyShip;
		}
		if (shipTargetBehavior == ShipTargetBehavior.FocusFighters) {
			turretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.Fighter;
		}
		if (shipTargetBehavior == ShipTargetBehavior.FocusShips) {
			turretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.LargeShip;
		}
		if (shipTargetBehavior == ShipTargetBehavior.FocusMissiles) {
			turretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.Missile;
		}
	}
    }

	/// <summary>
	/// Point-defence turrets take the current target and a mode from the argument, not from
	/// shipTargetBehavior. Every caller in this class passes FocusFighters.
	/// </summary>
	public virtual void OverrideTargetingAllPDTurrets(ShipTargetBehavior newTargetBehavior) {
		for (int i = 0; i < pdTurretSlots.Count; i++) {
			pdTurretSlots [i].GetComponentInChildren<Turret> ().targetShip = targetShip;
			if (newTargetBehavior == ShipTargetBehavior.FocusAny) {
				pdTurretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.AnyShip;
			}
			if (newTargetBehavior == ShipTargetBehavior.FocusFighters) {
				pdTurretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.Fighter;
			}
			if (newTargetBehavior == ShipTargetBehavior.FocusShips) {
				pdTurretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.LargeShip;
			}
			if (newTargetBehavior == ShipTargetBehavior.FocusMissiles) {
				pdTurretSlots [i].GetComponentInChildren<Turret> ().turretTargetShipMode = Turret.TargetShipMode.Missile;
			}
		}
	}

	/// <summary>
	/// Used when a defensive fighter falls back to home, so its single turret is not left aiming at
	/// the old target.
	/// </summary>
	public virtual void SetNullTargetFighterTurret() {
        if (this.tag == "Fighter") {
            GameObject turretSlot = shipSprite.Find("TurretSlot1").gameObject;
            Turret turret = turretSlot.GetComponentInChildren<Turret>();
            turret.targetShip = null;
        }
    }

    /// <summary>
    /// Runs the scan chosen by shipTargetBehavior, then applies corrections in order: replace a
    /// home target, pull defensive units back, then fall back to any ship and finally to home. Each
    /// step reads the targetShip left by the step before, so the order matters.
    /// </summary>
    public virtual void RefreshTarget() {
        if (forcedAttackOnTarget && targetShip != null) {
            return;
        }

		if (shipTargetBehavior == ShipTargetBehavior.FocusFighters) {
			BehaviorFocusNearestFighters ();
		}

		if (shipTargetBehavior == ShipTargetBehavior.FocusShips) {
			BehaviorFocusNearestLargeShips ();
		}

		if (shipTargetBehavior == ShipTargetBehavior.FocusAny) {
			BehaviorFocusNearestAnyShip ();
		}

		if (shipTargetBehavior == ShipTargetBehavior.FocusMissiles) {
			BehaviorFocusNearestMissile ();
		}

        // In the rare case that the scan still targets our own home
        if (targetShip == home) {
            BehaviorFocusNearestAnyShip();
        }

        // Defensive: fighters will defend home only
        // Ensure fighter isnt too far from its home first
        if (shipBehavior == ShipBehavior.Defensive && home != null) {
            // distance stays 0 when there is no target. Because of this, a null target under
            // FocusFighters does not trigger the any-ship fallback; it reaches the home assignment
            // below instead.
            float distance = 0;
            if(targetShip != null)
                distance = Vector3.Distance (targetShip.transform.position, home.transform.position);
            if ((shipTargetBehavior == ShipTargetBehavior.FocusShips && distance >= maxDefensiveDistance) ||
                (shipTargetBehavior == ShipTargetBehavior.FocusShips && targetShip == null)) {
                BehaviorFocusNearestAnyShip ();
            }
            if (shipTargetBehavior == ShipTargetBehavior.FocusFighters && distance >= maxDefensiveDistance) {
                BehaviorFocusNearestAnyShip ();
            }
            // Distance is measured again because the fallback scans above may have picked a
            // different target. For example, a target 5 units from home with maxDefensiveDistance
            // 4.5 sends the unit home.
            if (targetShip != null)
                distance = Vector3.Distance (targetShip.transform.position, home.transform.position);
            if (distance >= maxDefensiveDistance || targetShip == null) {
                targetShip = home;
                SetNullTargetFighterTurret();
            }
        }
        // Null check again
        if (targetShip == null || !targetShip.activeSelf) {
            BehaviorFocusNearestAnyShip();
            if (targetShip == null || !targetShip.activeSelf) {
                BehaviorReturnToHome();
            }
        }
    }

	/// <summary>
	/// Fighters first, ships as a fallback. Turrets are re-aimed only when one of the two scans
	/// finds something; otherwise targetShip is left null.
	/// </summary>
	public virtual void BehaviorFocusNearestFighters() {
		ScanForNearestEnemyFighter ();
		if (foundEnemy) {
			SetTargetAllTurrets ();
			OverrideTargetingAllPDTurrets (ShipTargetBehavior.FocusFighters);
		} else {
			ScanForNearestEnemyShip ();
			if (foundEnemy) {
				SetTargetAllTurrets ();
				OverrideTargetingAllPDTurrets (ShipTargetBehavior.FocusFighters);
			}

		}
	}

	/// <summary>
	/// The reverse order to BehaviorFocusNearestFighters: large ships first, then fighters.
	/// </summary>
	public virtual void BehaviorFocusNearestLargeShips() {
		ScanForNearestEnemyShip ();
		if (foundEnemy) {
			SetTargetAllTurrets ();
			OverrideTargetingAllPDTurrets (ShipTargetBehavior.FocusFighters);
		} else {
			ScanForNearestEnemyFighter ();
			if (foundEnemy) {
				SetTargetAllTurrets ();
				OverrideTargetingAllPDTurrets (ShipTargetBehavior.FocusFighters);
			}

		}
	}

	public virtual void BehaviorFocusNearestAnyShip() {
		ScanForNearestAnyShip ();
		if (foundEnemy) {
			SetTargetAllTurrets ();
			OverrideTargetingAllPDTurrets (ShipTargetBehavior.FocusFighters);
		}
	}

	/// <summary>
	/// There is no fallback scan here, and point-defence targeting is left unchanged.
	/// </summary>
	public virtual void BehaviorFocusNearestMissile() {
		ScanForNearestMissile ();
		if (foundEnemy) {
			SetTargetAllTurrets ();
		}
	}

	/// <summary>
	/// A unit without a home turns Aggressive, so RefreshTarget's defensive pull-back no longer
	/// applies. It then adopts a random ship of its own faction, or heads for the battlestation
	/// when none exists.
	/// </summary>
	public virtual void BehaviorReturnToHome() {
        if (home != null) {
            targetShip = home;
        } else {
            // The fighter is homeless. Set to aggressive and search for nearest base (if there are any in same faction), if not go to own battlestation.
            shipBehavior = ShipBehavior.Aggressive;
            FindNewHomeForFighter();
            if (home == null) {
                targetShip = battlestation;
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so a list of 3 gives an index of 0, 1
    /// or 2. An empty list, or a faction not listed here, leaves home unchanged.
    /// </summary>
    void FindNewHomeForFighter() {
        if (faction == GameController.Faction.Player) {
            if (GameUnitsScanner.instance.playerShipsList.Count > 0) {
                int index = Random.Range (0, GameUnitsScanner.instance.playerShipsList.Count);
                home = GameUnitsScanner.instance.playerShipsList [index];
            }
        } else if (faction == GameController.Faction.Schillae) {
            if (GameUnitsScanner.instance.schillaeShipsList.Count > 0) {
                int index = Random.Range (0, GameUnitsScanner.instance.schillaeShipsList.Count);
                home = GameUnitsScanner.instance.schillaeShipsList [index];
            }
        } else if (faction == GameController.Faction.Trolgar) {
            if (GameUnitsScanner.instance.trolgarShipsList.Count > 0) {
                int index = Random.Range (0, GameUnitsScanner.instance.trolgarShipsList.Count);
                home = GameUnitsScanner.instance.trolgarShipsList [index];
            }
        } else if (faction == GameController.Faction.Celestial) {
            if (GameUnitsScanner.instance.celestialShipsList.Count > 0) {
                int index = Random.Range (0, GameUnitsScanner.instance.celestialShipsList.Count);
                home = GameUnitsScanner.instance.celestialShipsList [index];
            }
        } else if (faction == GameController.Faction.Wanderer) {
            if (GameUnitsScanner.instance.wandererShipsList.Count > 0) {
                int index = Random.Range (0, GameUnitsScanner.instance.wandererShipsList.Count);
                home = GameUnitsScanner.instance.wandererShipsList [index];
            }
        } else if (faction == GameController.Faction.Unknown) {
            if (GameUnitsScanner.instance.unknownShipsList.Count > 0) {
                int index = Random.Range (0, GameUnitsScanner.instance.unknownShipsList.Count);
                home = GameUnitsScanner.instance.unknownShipsList [index];
            }
        } else if (faction == GameController.Faction.Guardian) {
            if (GameUnitsScanner.instance.guardianShipsList.Count > 0) {
                int index = Random.Range (0, GameUnitsScanner.instance.guardianShipsList.Count);
                home = GameUnitsScanner.instance.guardianShipsList [index];
            }
        }
    }

	/// <summary>
	/// With no target, only non-player units pull the icon back onto themselves. A player unit's
	/// icon stays where it was last placed.
	/// </summary>
	public virtual void SetMoveIconPosition(){
		if (this.moveIcon != null) {
			if (this.targetShip != null) {
				this.moveIcon.transform.position = this.targetShip.transform.position;
			} else if(this.faction != GameController.Faction.Player){
				this.moveIcon.transform.position = this.transform.position;
			}
		}
    }

	public virtual void WaitForTeammateAttack(int mates){
	}

    /// <summary>
    /// Clearing first keeps repeated calls from adding duplicates. Only direct children of the
    /// sprite are checked, and "ExtraSlot" children are added to the main turret list.
    /// </summary>
    void GatherAllSlots() {
        turretSlots.Clear();
        pdTurretSlots.Clear();
        hangarSlots.Clear();

        foreach (Transform child in shipSprite) {
            if (child.tag == "TurretSlot") {
                turretSlots.Add(child.gameObject);
            }
            if (child.tag == "PointDefense") {
                pdTurretSlots.Add(child.gameObject);
            }
            if (child.tag == "Hangar") {
                hangarSlots.Add(child.gameObject);
            }
            if (child.tag == "ExtraSlot") {
                turretSlots.Add(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Applies only to units that are neither player-owned nor allied with the player. The revealer
    /// is switched only on a change of state, so a frame where Time.time equals revealTime changes
    /// nothing.
    /// </summary>
    public virtual void SetRevealed() {
		if (faction != GameController.Faction.Player 
            && !GameController.instance.AlliancesCheck (faction, GameController.Faction.Player)
            && revealer != null)
        {
			if (Time.time < revealTime && revealer.isEnabled == false) {
				revealer.EnableRevealer();
			} else if(Time.time > revealTime && revealer.isEnabled == true) {
				revealer.DisableRevealer();
			}
		}
    }

	/// <summary>
	/// Reuses an existing "MoveIcon" child or creates one under this object. Either way it has a
	/// MoveIconScript and starts active.
	/// </summary>
	void SetMoveIconForShip () {
		if (this.transform.Find ("MoveIcon") != null) {
			moveIcon = this.transform.Find ("MoveIcon").gameObject;
			if (moveIcon.GetComponent<MoveIconScript> () == null) {
				moveIcon.AddComponent<MoveIconScript> ();
			}
		} else {
			moveIcon = new GameObject ();
			moveIcon.name = "MoveIcon";
			moveIcon.transform.SetParent (this.transform);
			moveIcon.AddComponent<MoveIconScript> ();
		}
		moveIcon.SetActive (true);
    }

	void GrabOriginalAccelerationSettings(){
		if(acceleration != null){
			origAcceleration = acceleration.acceleration;
			origMaxSpeed = acceleration.maxSpeed;
			origBrakingSpeed = acceleration.brakingSpeed;
		}
	}
	
	/// <summary>
	/// Restores the Awake snapshot. It is called when freeze or speed effects end, and by
	/// EnsureAccelerationSettings.
	/// </summary>
	public void SetOriginalAccelerationSettings(){
		if(acceleration != null){
			acceleration.acceleration = origAcceleration;
			acceleration.maxSpeed = origMaxSpeed;
			acceleration.brakingSpeed = origBrakingSpeed;
		}
	}

	public void FreezeUnit(float timeToFreeze){
		if(acceleration != null){
			StartCoroutine( FreezeForSeconds(timeToFreeze) );
		}
	}

	public void SpeedUpUnit(float timesFaster, float effectTime){
		if(acceleration != null){
			StartCoroutine( SpeedenUpUnit(timesFaster,effectTime) );
		}
	}

	/// <summary>
	/// StopAllCoroutines cancels every coroutine on this component, including any RotateShip runs,
	/// before restoring the original speeds.
	/// </summary>
	public void EnsureAccelerationSettings(){
		StopAllCoroutines();
		SetOriginalAccelerationSettings();
    }

    /// <summary>
    /// Freezing also sets braking to 1 and current speed to 0, so the unit halts at once. The
    /// original values come back after timeToFreeze seconds.
    /// </summary>
    IEnumerator FreezeForSeconds(float timeToFreeze){
		if(acceleration != null){
			acceleration.acceleration = 0f;
			acceleration.maxSpeed = 0f;
			acceleration.brakingSpeed = 1f;
			acceleration.currentSpeed = 0f;
			yield return new WaitForSeconds(timeToFreeze);
			SetOriginalAccelerationSettings();
		}
    }

	/// <summary>
	/// Multiplies the current values, not the originals. Overlapping calls therefore compound (2×
	/// then 2× gives 4×), and the first one to finish restores the original values.
	/// </summary>
	IEnumerator SpeedenUpUnit(float timesFaster, float effectTime){
		if(acceleration != null){
			acceleration.acceleration = acceleration.acceleration * timesFaster;
			acceleration.maxSpeed = acceleration.maxSpeed * timesFaster;
			acceleration.brakingSpeed = acceleration.brakingSpeed * timesFaster;
			yield return new WaitForSeconds(effectTime);
			SetOriginalAccelerationSettings();
		}
    }
}
