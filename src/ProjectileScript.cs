/*
 * Moves a pooled bolt either in a straight line after ShootProjectile or homing on a target after
 * FollowEnemyUnit(GameObject). Its flight ends either by handing it back to the BoltPoolManager or
 * by exploding it. Update adds the distance moved each frame and checks it against the range from
 * SetProjectileParameters and, for exploding bolts, against distanceToTarget. An explosion spawns
 * a prefab from Resources, turned by the angle SetImpactExplosionRotation stores while homing, and
 * copies any AreaOfEffect settings onto a new object. OnEnable resets the per-flight flag and
 * re-shows the sprite and first child when the pool reuses the object.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour 
{

	/// <summary>
	/// Looked up by object name in Awake. Every way a flight ends returns the bolt through this
	/// pool rather than destroying it.
	/// </summary>
	private BoltPoolManager boltPoolManagerScript;

	public float hullDamage = 50.0f;

	public float shieldDamage = 20.0f;

	public GameObject boltExplosion;

	public GameObject smallBoltExplosion;

	public float spreadDamageTime;

	public GameController.Faction faction;

	public bool hasAOE;

	public bool explodeWhenTargetReached;

	/// <summary>
	/// Position at the previous Update, used to add each frame's displacement to distanceTraveled.
	/// </summary>
	Vector3 lastPosition;

	/// <summary>
	/// Maximum flight distance. It stays zero until SetProjectileParameters runs, so that call must
	/// come before the first Update or the bolt ends on that frame.
	/// </summary>
	float projectileRange;

	float speed;

	Transform targetTransform;

	public bool disabled1Time;

	public bool followingEnemy;

	public bool hasBeenShot;

	public float impactZRotation;

	public float distanceTraveled;

	public float distanceToTarget;

	//Frame time calculations
	float[] frameArray = new float[5];
	int frameCounter;
	float framesSum;
	float avgFrameTime;

	Vector2 targetDirection;

	Vector3 normalizedDirection;
	Vector3 explosionDirection;

	SpriteRenderer boltRenderer;
	GameObject boltWapor;

	/// <summary>
	/// Set once the arrival explosion has fired. It stops movement and a repeat explosion until
	/// OnEnable clears it.
	/// </summary>
	bool afterExplosionEffect;


	public virtual void Awake ()
	{
		boltPoolManagerScript = GameObject.Find("BoltPoolManager").GetComponent<BoltPoolManager>();

		distanceTraveled = 0;
		projectileRange = 0;
		followingEnemy = false;

		boltRenderer = GetComponent<SpriteRenderer>();

		// The first child, when present, is kept as boltWapor and switched back on in OnEnable.
		if(transform.childCount > 0)
		{
			boltWapor = transform.GetChild(0).gameObject;
		}
	}

	public virtual void Start ()
	{
		// Start runs once per object, not once per reuse; SetProjectileInitialPosition sets the
		// baseline for later launches.
		lastPosition = transform.position;
	}

	public virtual void Update ()
	{
		// Straight flight runs only after ShootProjectile. Homing takes precedence once
		// FollowEnemyUnit(GameObject) has set followingEnemy.
		if(hasBeenShot && !afterExplosionEffect && !followingEnemy)
		{
			MoveInDirection();
		}
		else if(followingEnemy && !afterExplosionEffect)
		{
			FollowEnemyUnit();
		}

		// Summing per-frame steps measures path length, so a homing bolt that curves uses up its
		// range faster than the straight distance from launch.
		distanceTraveled += Vector3.Distance(transform.position, lastPosition);
		lastPosition = transform.position;

		if(distanceTraveled >= projectileRange)
		{
			if(explodeWhenTargetReached)
			{
				ExplodeProjectile();
			}
			else
			{
				boltPoolManagerScript.returnGameObject(gameObject);
			}
		}

		if(explodeWhenTargetReached)
		{
			// Example: with distanceToTarget 8 and 0.5 units per frame, the bolt explodes on the
			// sixteenth frame, and the flag keeps it from exploding again.
			if(distanceTraveled >= distanceToTarget && !afterExplosionEffect)
			{
				ExplodeProjectile();
				afterExplosionEffect = true;
			}
		}

	}

	public virtual void ShootProjectile(Vector3 targetPosition, float speed)
	{
		this.speed = speed;
		// The vector passed in is normalized and used as the travel direction, so its length does
		// not change the speed, which is in units per second scaled by Time.smoothDeltaTime.
		normalizedDirection = targetPosition.normalized;
		hasBeenShot = true;
	}

	public virtual void MoveInDirection()
	{
		transform.position += normalizedDirection * speed * Time.smoothDeltaTime;
	}

	public virtual void FollowEnemyUnit(GameObject target)
	{
		if(target != null)
		{
			targetTransform = target.transform;
		}
		else
		{
			// A null target returns the bolt to the pool at once.
			boltPoolManagerScript.returnGameObject(gameObject);
		}

		followingEnemy = true;
	}
	
	public virtual void FollowEnemyUnit()
	{

		if(targetTransform != null)
		{
			// Only x and y are used, so homing happens in the 2D plane.
			targetDirection = new Vector2(targetTransform.position.x, targetTransform.position.y);
			explosionDirection = targetTransform.position - transform.position; //explosion direction in case
			
			float dx = targetTransform.position.x - transform.position.x;
			float dy = targetTransform.position.y - transform.position.y;
			
			// Atan2 of the offset gives the heading in degrees; for example, an offset of (0,2)
			// gives 90. Rotating about z then points the sprite's right side at the target.
			float angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg; // calculates angle between target and current position
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

			SetImpactExplosionRotation(explosionDirection);
			
			// MoveTowards never overshoots, so when the step is larger than the gap the bolt lands
			// exactly on the target's x,y.
			transform.position =  Vector2.MoveTowards(transform.position, targetDirection, speed *  Time.smoothDeltaTime);
			
			float distance = Vector3.Distance(targetTransform.position, transform.position); //distance from ship to bullet

			// Coming within 0.05 units of the target ends the flight by returning the bolt to the
			// pool.
			if(distance < 0.05f)
			{
				boltPoolManagerScript.returnGameObject(gameObject);
			}
		}
		else
		{
			// With the target gone, the bolt keeps flying along the heading it last faced.
			transform.position += transform.right  * speed *  Time.smoothDeltaTime;
		}
	}
	
	private void CalculateAverageFrameRate()
	{
		frameCounter++;
		frameCounter = frameCounter % 5;
		
		frameArray[frameCounter] = Time.deltaTime;
		framesSum = 0;
		
		for(int i = 0; i < frameArray.Length; i++)
		{
			framesSum += frameArray[i];
		}
		
		avgFrameTime = framesSum / 5;
	}

	public virtual void SetProjectileFaction(GameController.Faction newFaction)
	{
		faction = newFaction;
	}

	/// <summary>
	/// Range, speed and damages are set for each launch. hullDamage and shieldDamage set here also
	/// become the area effect's damage.
	/// </summary>
	public virtual void SetProjectileParameters(float maxRange, float speed, float hullDamage, float shieldDamage)
	{
		projectileRange = maxRange;
		this.speed = speed;

		this.hullDamage = hullDamage;
		this.shieldDamage = shieldDamage;
	}

	public virtual void SetProjectileInitialPosition(Vector3 initialLaunchPosition)
	{
		// Resets the distance baseline so the first Update measures travel from the launch point.
		lastPosition = initialLaunchPosition;
	}

	public void SetImpactExplosionRotation(Vector3 direction)
	{
		// Example: direction (1,1) gives 45, and since y > 0 the result is -135. Direction (1,-1)
		// gives -45 and yields 135. Both turn the explosion 180 degrees from the flight direction.
		float anglePlayerToTarget = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg; // calculates angle between target and current position

		if(direction.y > 0.0f)
		{
			impactZRotation = -180.0f + anglePlayerToTarget; 
		}
		else
		{
			impactZRotation = 180.0f + anglePlayerToTarget;
		}

	}

	public void ExplodeProjectile()
	{
		// The prefab is loaded from Resources under Explosions/ using the name of the assigned
		// boltExplosion, so a prefab with that name must exist there.
		GameObject explosion = Instantiate(Resources.Load("Explosions/" + boltExplosion.name)) as GameObject;
		explosion.transform.eulerAngles = new Vector3(0, 0, impactZRotation);
		explosion.transform.position = transform.position;

		ActivateAreaOfEffect();
		ReturnProjectile();
	}

	public void ActivateAreaOfEffect()
	{
		// Only bolts that carry an AreaOfEffect component spawn one. Its settings are copied onto
		// a new object because this bolt goes back to the pool right after, in ExplodeProjectile.
		if(GetComponent<AreaOfEffect>() != null)
		{
			GameObject AOESpawn = new GameObject();
			AOESpawn.AddComponent<AreaOfEffect>();

			AOESpawn.transform.position = transform.position;
			AOESpawn.SetActive(true);

			AreaOfEffect AOEFromTorp = GetComponent<AreaOfEffect>();
			AreaOfEffect AOEToSpawn = AOESpawn.GetComponent<AreaOfEffect>();

			AOEToSpawn.roundDamageInterval = AOEFromTorp.roundDamageInterval;
			AOEToSpawn.timeToPull = AOEFromTorp.timeToPull;

			// Damage comes from this bolt's current values rather than from the template
			// component, and so does the faction below.
			AOEToSpawn.hullDamage = hullDamage;
			AOEToSpawn.shieldDamage = shieldDamage;

			AOEToSpawn.effectRadius = AOEFromTorp.effectRadius;
			AOEToSpawn.delayDamageTime = AOEFromTorp.delayDamageTime;
			AOEToSpawn.effectDuration = AOEFromTorp.effectDuration;
			AOEToSpawn.affectsAlliedUnits = AOEFromTorp.affectsAlliedUnits;
			AOEToSpawn.affectsAlliedShipUnits = AOEFromTorp.affectsAlliedShipUnits;
			AOEToSpawn.affectsAlliedFighters = AOEFromTorp.affectsAlliedFighters;
			AOEToSpawn.affectsEnemyUnits = AOEFromTorp.affectsEnemyUnits;
			AOEToSpawn.affectsEnemyShipUnits = AOEFromTorp.affectsEnemyShipUnits;
			AOEToSpawn.affectsEnemyFighters = AOEFromTorp.affectsEnemyFighters;

			AOEToSpawn.cloaksUnitsWithinAOE = AOEFromTorp.cloaksUnitsWithinAOE;
			AOEToSpawn.cloaksRandomUnitsWithinAOE = AOEFromTorp.cloaksRandomUnitsWithinAOE;
			AOEToSpawn.persuadesUnits = AOEFromTorp.persuadesUnits;
			AOEToSpawn.disablesTurrets = AOEFromTorp.disablesTurrets;
			AOEToSpawn.buffsUnits = AOEFromTorp.buffsUnits;
			AOEToSpawn.healsUnitsHull = AOEFromTorp.healsUnitsHull;
			AOEToSpawn.healsUnitsShield = AOEFromTorp.healsUnitsShield;
			AOEToSpawn.amountHullHeal = AOEFromTorp.amountHullHeal;
			AOEToSpawn.amountShieldHeal = AOEFromTorp.amountShieldHeal;
			AOEToSpawn.damageinRoundsOverEffectDuration = AOEFromTorp.damageinRoundsOverEffectDuration;
			AOEToSpawn.freezesUnits = AOEFromTorp.freezesUnits;
			AOEToSpawn.freezeTime = AOEFromTorp.freezeTime;
			AOEToSpawn.speedsUpUnit = AOEFromTorp.speedsUpUnit;
			AOEToSpawn.timesSpeedUp = AOEFromTorp.timesSpeedUp;

			AOEToSpawn.pushesUnits = AOEFromTorp.pushesUnits;
			AOEToSpawn.pushSpeed = AOEFromTorp.pushSpeed;

			AOEToSpawn.faction = faction;

			AOEToSpawn.ExecuteAreaOfEffect();
		}
	}

	private void ReturnProjectile()
	{
		boltPoolManagerScript.returnGameObject(gameObject);
	}

	public virtual void OnEnable()
	{
		// Pooled bolts are re-enabled for each launch, so the arrival flag and the visuals are
		// restored here.
		afterExplosionEffect = false;
		boltRenderer.enabled = true;

		if(boltWapor != null)
		{
			boltWapor.SetActive(true);
		}
	}

	public virtual void OnDisable()
	{
		
	}
}
