/*
 * Keeps reusable pools of bolt objects so shots can be handed out again instead of being created
 * each time. Awake stores the component in the static instance, and Start builds one static list
 * per bolt prefab, filling each with inactive copies parented under the InitialPooledObjects
 * child. Callers pass a bolt to GetUsableProjectile, which picks the matching pool by the bolt's
 * name and hands back an inactive copy, growing that pool when every copy is active.
 * returnGameObject resets a Projectile- or Missile-tagged bolt and deactivates it, which marks it
 * free again, since a copy's active flag is the only record here of whether it is in use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BoltPoolManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; SetParentTransform and GetUsableProjectileBolt read pooledObjectFolder and
	/// prObject through this field rather than through their own object, so they act on whichever
	/// manager last ran Awake.
	/// </summary>
	public static BoltPoolManager instance;
	public GameObject marineCloneEffect;
	public GameObject explosionMobile;
	public GameObject explosionMobile2x;
	public GameObject finalShipExplosionSmall;
	public GameObject finalShipExplosionMedium;
	public GameObject finalShipExplosionLarge;
	public GameObject debris1;
	public GameObject debris2;
	public GameObject debris3;
	public GameObject debris4;
	public GameObject debris5;
	public GameObject debris6;
	public GameObject upgradePoint;
	/// <summary>
	/// Prefabs cloned into the pools below; GetUsableProjectile pairs each with its pool by a fixed
	/// name, so a bolt whose name matches none of those names falls through to the branch that logs
	/// and returns null.
	/// </summary>
	public GameObject projectileBolt1;
	public GameObject projectileBolt2;
	public GameObject projectileBolt3;
	public GameObject plasmaBolt1;
	public GameObject missileBolt;
	public GameObject orbBolt;
	public GameObject photonBolt;
	public GameObject nukeBolt;
	public GameObject orbBoltOrange;
	public GameObject bigPlasmaBolt;
	public GameObject blackholeBolt;
	public GameObject hackPulseBolt;
	public GameObject disableBolt;
	public GameObject shieldHealBolt;
	public GameObject hullHealBolt;
	public GameObject plasmaEclipseBolt;
	public GameObject freezeBolt;
	public GameObject turretDisableBolt;

	/// <summary>
	/// Per-type pre-spawn counts read by Start. Its loops begin at 1 and stop below the count, so a
	/// count of 10 pre-makes 9 copies, and 0 or 1 pre-makes none; the pools still grow on demand.
	/// </summary>
	public int numProjectileBolt1ToSpawn;
	public int numProjectileBolt2ToSpawn;
	public int numProjectileBolt3ToSpawn;
	public int numPlasmaBolt1ToSpawn;
	public int numMissileBoltToSpawn;
	public int numOrbBoltToSpawn;
	public int numPhotonBoltToSpawn;
	public int numNukeBoltToSpawn;
	public int numOrbBoltOrangeToSpawn;
	public int numBigPlasmaBoltsToSpawn;
	public int numBlackHoleBoltsToSpawn;
	public int numHackPulseBoltToSpawn;
	public int numDisableBoltToSpawn;
	public int numShieldHealBoltToSpawn;
	public int numHullHealBoltToSpawn;
	public int numPlasmaEclipseBoltToSpawn;
	public int numFreezeBoltToSpawn;
	public int numTurretDisableBoltToSpawn;

	/// <summary>
	/// Static, so every caller shares one set of pools; each list holds copies of one prefab, and a
	/// copy is free exactly when it is inactive. They stay null until Start runs, so lookups depend
	/// on that having happened.
	/// </summary>
	public static List<GameObject> projectileBolt1Pool;
	public static List<GameObject> projectileBolt2Pool;
	public static List<GameObject> projectileBolt3Pool;
	public static List<GameObject> plasmaBolt1Pool;
	public static List<GameObject> missileBoltPool;
	public static List<GameObject> orbBoltPool;
	public static List<GameObject> photonBoltPool;
	public static List<GameObject> nukeBoltPool;
	public static List<GameObject> orbBoltOrangePool;
	public static List<GameObject> bigPlasmaBoltPool;
	public static List<GameObject> blackholeBoltPool;
	public static List<GameObject> hackPulseBoltPool;
	public static List<GameObject> disableBoltPool;
	public static List<GameObject> shieldHealBoltPool;
	public static List<GameObject> hullHealBoltPool;
	public static List<GameObject> plasmaEclipseBoltPool;
	public static List<GameObject> freezeBoltPool;
	public static List<GameObject> turretDisableBoltPool;

	/// <summary>
	/// Holds the prefab of the latest GetUsableProjectileBolt call, written through instance and
	/// read right after in that same call.
	/// </summary>
	private GameObject prObject;
	/// <summary>
	/// Public, but Start overwrites it with the InitialPooledObjects child, so a value set before
	/// Start does not survive.
	/// </summary>
	public GameObject pooledObjectFolder;

	private void Awake()
	{
		instance = this;
	}

	private void Start () 
	{
		// Found before any spawning so SetParentTransform can place every pre-made copy under this
		// child.
		pooledObjectFolder = transform.Find ("InitialPooledObjects").gameObject;

		projectileBolt1Pool = new List<GameObject>();
		projectileBolt2Pool = new List<GameObject>();
		projectileBolt3Pool = new List<GameObject>();
		plasmaBolt1Pool = new List<GameObject>();
		missileBoltPool = new List<GameObject>();
		orbBoltPool = new List<GameObject>();
		photonBoltPool = new List<GameObject>();
		nukeBoltPool = new List<GameObject>();
		orbBoltOrangePool = new List<GameObject>();
		bigPlasmaBoltPool = new List<GameObject>();
		blackholeBoltPool = new List<GameObject>();
		hackPulseBoltPool = new List<GameObject> ();
		disableBoltPool = new List<GameObject> ();
		shieldHealBoltPool = new List<GameObject> ();
		hullHealBoltPool = new List<GameObject> ();
		plasmaEclipseBoltPool = new List<GameObject> ();
		freezeBoltPool = new List<GameObject> ();
		turretDisableBoltPool = new List<GameObject> ();

		// Each loop below repeats this pattern with its own count, prefab and pool.
		for (int cInt = 1; cInt < numProjectileBolt1ToSpawn; cInt++) 
		{
			SpawnAndAddToList (projectileBolt1, projectileBolt1Pool);
		}

		for (int cInt = 1; cInt < numProjectileBolt2ToSpawn; cInt++) 
		{
			SpawnAndAddToList (projectileBolt2, projectileBolt2Pool);
		}

		for (int cInt = 1; cInt < numProjectileBolt3ToSpawn; cInt++) 
		{
			SpawnAndAddToList (projectileBolt3, projectileBolt3Pool);
		}

		for (int cInt = 1; cInt < numPlasmaBolt1ToSpawn; cInt++) 
		{
			SpawnAndAddToList (plasmaBolt1, plasmaBolt1Pool);
		}

		for (int cInt = 1; cInt < numMissileBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (missileBolt, missileBoltPool);
		}

		for (int cInt = 1; cInt < numOrbBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (orbBolt, orbBoltPool);
		}

		for (int cInt = 1; cInt < numPhotonBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (photonBolt, photonBoltPool);
		}

		for (int cInt = 1; cInt < numNukeBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (nukeBolt, nukeBoltPool);
		}

		for (int cInt = 1; cInt < numOrbBoltOrangeToSpawn; cInt++) 
		{
			SpawnAndAddToList (orbBoltOrange, orbBoltOrangePool);
		}

		for (int cInt = 1; cInt < numBigPlasmaBoltsToSpawn; cInt++) 
		{
			SpawnAndAddToList (bigPlasmaBolt, bigPlasmaBoltPool);
		}

		for (int cInt = 1; cInt < numBlackHoleBoltsToSpawn; cInt++) 
		{
			SpawnAndAddToList (blackholeBolt, blackholeBoltPool);
		}

		for (int cInt = 1; cInt < numHackPulseBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (hackPulseBolt, hackPulseBoltPool);
		}

		for (int cInt = 1; cInt < numDisableBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (disableBolt, disableBoltPool);
		}

		for (int cInt = 1; cInt < numShieldHealBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (shieldHealBolt, shieldHealBoltPool);
		}

		for (int cInt = 1; cInt < numHullHealBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (hullHealBolt, hullHealBoltPool);
		}

		for (int cInt = 1; cInt < numPlasmaEclipseBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (plasmaEclipseBolt, plasmaEclipseBoltPool);
		}

		for (int cInt = 1; cInt < numFreezeBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (freezeBolt, freezeBoltPool);
		}

		for (int cInt = 1; cInt < numTurretDisableBoltToSpawn; cInt++) 
		{
			SpawnAndAddToList (turretDisableBolt, turretDisableBoltPool);
		}
	}

	void SpawnAndAddToList( GameObject boltToSpawn, List<GameObject> listToAdd )
	{
		// The copy is parented and then deactivated so it starts out free; GetUsableProjectileBolt
		// treats any inactive copy as available.
		GameObject boltObject = Instantiate(boltToSpawn) as GameObject;
		SetParentTransform (boltObject);
		boltObject.SetActive(false);
		listToAdd.Add (boltObject);
	}

	void SetParentTransform( GameObject gameObjectRef )
	{
		// With no folder the copy keeps its default parent but is still added to its pool.
		if (instance.pooledObjectFolder != null) 
		{
			gameObjectRef.transform.parent = instance.pooledObjectFolder.transform;
		}
	}

	//Returns a projectile bolt
	public GameObject GetUsableProjectile(GameObject projectile, string name)
	{
		// Unity names an Instantiate copy after its source plus "(Clone)", so both the prefab and
		// a pooled copy map to the same pool. The name argument is used only in the log message
		// below.
		if (projectile.name == "ProjectileBolt1" || projectile.name == "ProjectileBolt1(Clone)") 
		{
			return GetUsableProjectileBolt (projectileBolt1, projectileBolt1Pool);
		} 
		else if (projectile.name == "ProjectileBolt2" || projectile.name == "ProjectileBolt2(Clone)") 
		{
			return GetUsableProjectileBolt (projectileBolt2, projectileBolt2Pool);
		} 
		else if (projectile.name == "ProjectileBolt3" || projectile.name == "ProjectileBolt3(Clone)") 
		{
			return GetUsableProjectileBolt (projectileBolt3, projectileBolt3Pool);
		} 
		else if (projectile.name == "PlasmaBolt1" || projectile.name == "PlasmaBolt1(Clone)") 
		{
			return GetUsableProjectileBolt (plasmaBolt1, plasmaBolt1Pool);
		} 
		else if (projectile.name == "MissileBolt" || projectile.name == "MissileBolt(Clone)") 
		{
			return GetUsableProjectileBolt (missileBolt, missileBoltPool);
		} 
		else if (projectile.name == "OrbBolt" || projectile.name == "OrbBolt(Clone)") 
		{
			return GetUsableProjectileBolt (orbBolt, orbBoltPool);
		} 
		else if (projectile.name == "PhotonBolt" || projectile.name == "PhotonBolt(Clone)") 
		{
			return GetUsableProjectileBolt (photonBolt, photonBoltPool);
		} 
		else if (projectile.name == "NukeBolt" || projectile.name == "NukeBolt(Clone)") 
		{
			return GetUsableProjectileBolt (nukeBolt, nukeBoltPool);
		} 
		else if (projectile.name == "OrbBoltOrange" || projectile.name == "OrbBoltOrange(Clone)") 
		{
			return GetUsableProjectileBolt (orbBoltOrange, orbBoltOrangePool);
		}
		else if (projectile.name == "BigPlasmaBolt" || projectile.name == "BigPlasmaBolt(Clone)") 
		{
			return GetUsableProjectileBolt (bigPlasmaBolt, bigPlasmaBoltPool);
		}
		else if (projectile.name == "BlackHoleBolt" || projectile.name == "BlackHoleBolt(Clone)") 
		{
			return GetUsableProjectileBolt (blackholeBolt, blackholeBoltPool);
		}
		else if (projectile.name == "HackPulseBolt" || projectile.name == "HackPulseBolt(Clone)") 
		{
			return GetUsableProjectileBolt (hackPulseBolt, hackPulseBoltPool);
		}
		else if (projectile.name == "DisableBolt" || projectile.name == "DisableBolt(Clone)") 
		{
			return GetUsableProjectileBolt (disableBolt, disableBoltPool);
		}
		else if (projectile.name == "ShieldHealBolt" || projectile.name == "ShieldHealBolt(Clone)") 
		{
			return GetUsableProjectileBolt (shieldHealBolt, shieldHealBoltPool);
		}
		else if (projectile.name == "HullHealBolt" || projectile.name == "HullHealBolt(Clone)") 
		{
			return GetUsableProjectileBolt (hullHealBolt, hullHealBoltPool);
		}
		else if (projectile.name == "PlasmaEclipseBolt" || projectile.name == "PlasmaEclipseBolt(Clone)") 
		{
			return GetUsableProjectileBolt (plasmaEclipseBolt, plasmaEclipseBoltPool);
		}
		else if (projectile.name == "FreezeBolt" || projectile.name == "FreezeBolt(Clone)") 
		{
			return GetUsableProjectileBolt (freezeBolt, freezeBoltPool);
		}
		else if (projectile.name == "TurretDisableBolt" || projectile.name == "TurretDisableBolt(Clone)") 
		{
			return GetUsableProjectileBolt (turretDisableBolt, turretDisableBoltPool);
		}
		else 
		{
			// An unmatched name gives a log line and null, and no pool is touched.
			Debug.Log ("No Tag specified for bolt in BoltPoolManager, name: " + name);
			return null;
		}
	}

	public GameObject GetUsableProjectileBolt( GameObject prBoltObject, List<GameObject> listOfObjects )
	{
		// Stored on the shared instance so the grow step below clones the prefab for this pool.
		instance.prObject = prBoltObject;

		// Linear scan for the first inactive copy; it is returned still inactive, so the caller
		// must activate it. A copy that is never deactivated again, such as through
		// returnGameObject, stays taken and is skipped by every later scan.
		var usableGameObject = listOfObjects.Where(item => !item.activeSelf).FirstOrDefault();
		if (usableGameObject != null) 
		{
			return usableGameObject;
		}

		//If there are no bolts left, instantiate/spawn more
		GameObject boltObject = Instantiate(instance.prObject) as GameObject;
		SetParentTransform (boltObject);
		boltObject.SetActive(false);
		// The pool grows by one each time every copy is active, e.g. a pool of 9 with all 9 in use
		// becomes 10; nothing here removes copies.
		listOfObjects.Add (boltObject);
		return boltObject;
	}

	public void returnGameObject(GameObject returnObject)
	{
		
		// Only Projectile or Missile tags are reset; any other object passed in is left untouched
		// and still active, so it stays taken in its pool.
		if (returnObject.tag == "Projectile" || returnObject.tag == "Missile") 
		{
			// Clear removes the trail's stored points, so a reused bolt does not begin with the
			// trail from its previous flight.
			if (returnObject.GetComponent<TrailRenderer> () != null) 
			{
				returnObject.GetComponent<TrailRenderer> ().Clear();
			}
			// Deactivation is what returns the copy to its pool; the ProjectileScript fields and
			// velocity are reset next so the following GetUsableProjectileBolt caller gets a bolt
			// with zero distance traveled, no enemy following, not marked as shot, and no leftover
			// speed.
			returnObject.SetActive(false);
			returnObject.GetComponent<ProjectileScript>().distanceTraveled = 0;
			returnObject.GetComponent<ProjectileScript>().followingEnemy = false;
			returnObject.GetComponent<ProjectileScript>().hasBeenShot = false;
			returnObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		}
	}
}
