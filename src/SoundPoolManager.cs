/*
 * Keeps pools of pre-spawned sound objects and plays the first idle one when a sound is requested.
 * There is one pool per weapon sound type and one shared pool for explosions. Awake builds the
 * pools, and Start sets every pooled source to half volume. RequestPlaySound sends an enum value
 * to its pool through a per-type cooldown, and SendSoundPlayRequest finds and plays a source. A
 * cooldown advances only when a source was found, so a request to a fully busy pool leaves the
 * next request free to retry at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPoolManager : MonoBehaviour {
    public enum SoundObjectEnum {
        None, missileSO, projectileSO, bolterSO, laserSO, healLaserSO, MegalaserSO, orbSO, plasmaSO, photonSO, pdBolterSO, pdLaserSO, fighterBolterSO, Explosion
    }
    //To add a sound object: 
    // add SOEnum, and create an object reference spot and a list ref, make a block for it close to the others for requests.
    //Spawn it in the Awake method
    //In SoundPool Manager have a request method for each sfx type. Sounds have a limited amount that can repeat in a given iteration

    public static SoundPoolManager instance;
    /// <summary>
    /// Prefabs cloned into the pools; each must carry an AudioSource and a SoundObjectScript, since
    /// SpawnAndAddToList reads both. The three explosion prefabs all feed one pool.
    /// </summary>
    public GameObject missileSO, projectileSO, bolterSO, laserSO, healLaserSO, megaLaserSO, orbSO, plasmaSO, photonSO, pdBolterSO, pdLaserSO, fighterBolterSO, explosion1SO, explosion2SO, explosion3SO;
    /// <summary>
    /// Every spawned AudioSource from every pool, kept so Start can set their volume in one pass.
    /// </summary>
    public List<AudioSource> allPooledAudioSources;
    /// <summary>
    /// Static pools, reassigned on every Awake of this component, so they point to the lists of the
    /// most recently awoken manager.
    /// </summary>
    public static List<SoundObjectScript> missileSOPool, projectileSOPool, bolterSOPool, laserSOPool, healLaserSOPool, megaLaserSOPool, orbSOPool, plasmaSOPool, photonSOPool,
        pdBolterSOPool, pdLaserSOPool, fighterBolterSOPool, explosionSOPool;
    /// <summary>
    /// Copies of each prefab per pool. The explosion count is per prefab, so a value of 2 puts 6
    /// objects into explosionSOPool.
    /// </summary>
    public int numInitialSOToSpawn, numInitialExplosionSOToSpawn;
    GameObject pooledObjectFolder;
    /// <summary>
    /// Each per-type field holds the Time.time before which that type is ignored. They start at 0,
    /// so the first request of each type always reaches its pool. universalSOCooldown is the shared
    /// gap set in Awake.
    /// </summary>
    float universalSOCooldown, missileSOCooldown, projectileSOCooldown, bolterSOCooldown, laserSOCooldown, healLaserSOCooldown, megaLaserSOCooldown, orbSOCooldown, plasmaSOCooldown, photonSOCooldown,
         pdBolterSOCooldown, pdLaserSOCooldown, fighterBolterSOCooldown, explosionSOCooldown;

    void Awake() {
        // Set before spawning because SetParentTransform reads the folder through instance.
        instance = this;
        allPooledAudioSources = new List<AudioSource>();
        missileSOPool = new List<SoundObjectScript>();
        projectileSOPool = new List<SoundObjectScript>();
        bolterSOPool = new List<SoundObjectScript>();
        laserSOPool = new List<SoundObjectScript>();
        healLaserSOPool = new List<SoundObjectScript>();
        megaLaserSOPool = new List<SoundObjectScript>();
        orbSOPool = new List<SoundObjectScript>();
        plasmaSOPool = new List<SoundObjectScript>();
        photonSOPool = new List<SoundObjectScript>();
        pdBolterSOPool = new List<SoundObjectScript>();
        pdLaserSOPool = new List<SoundObjectScript>();
        fighterBolterSOPool = new List<SoundObjectScript>();
        explosionSOPool = new List<SoundObjectScript>();
        universalSOCooldown = 0.2f;
        // A child named InitialPooledObjects must exist under this object; every spawned sound
        // object is parented to it.
        pooledObjectFolder = transform.Find("InitialPooledObjects").gameObject;
        for (int i = 0; i < numInitialSOToSpawn; i++) {
            SpawnAndAddToList(missileSO, missileSOPool);
            SpawnAndAddToList(projectileSO, projectileSOPool);
            SpawnAndAddToList(bolterSO, bolterSOPool);
            SpawnAndAddToList(laserSO, laserSOPool);
            SpawnAndAddToList(healLaserSO, healLaserSOPool);
            SpawnAndAddToList(megaLaserSO, megaLaserSOPool);
            SpawnAndAddToList(orbSO, orbSOPool);
            SpawnAndAddToList(plasmaSO, plasmaSOPool);
            SpawnAndAddToList(photonSO, photonSOPool);
            SpawnAndAddToList(pdBolterSO, pdBolterSOPool);
            SpawnAndAddToList(pdLaserSO, pdLaserSOPool);
            SpawnAndAddToList(fighterBolterSO, fighterBolterSOPool);
        }
        for (int i = 0; i < numInitialExplosionSOToSpawn; i++) {
            SpawnAndAddToList(explosion1SO, explosionSOPool);
            SpawnAndAddToList(explosion2SO, explosionSOPool);
            SpawnAndAddToList(explosion3SO, explosionSOPool);
        }
    }
    /// <summary>
    /// Runs after Awake has filled allPooledAudioSources, so every pooled source gets volume 0.5.
    /// </summary>
    void Start() {
        for (int i = 0; i < allPooledAudioSources.Count; i++) {
            allPooledAudioSources[i].volume = 0.5f;
        }
    }
    void SpawnAndAddToList(GameObject SOToSpawn, List<SoundObjectScript> listToAdd) {
        GameObject spawnedObject = Instantiate(SOToSpawn);
        SoundObjectScript soScriptRef = spawnedObject.GetComponent<SoundObjectScript>();
        SetParentTransform(spawnedObject);
        spawnedObject.SetActive(true);//have to turn on the object to start the coroutine
        listToAdd.Add(soScriptRef);
        allPooledAudioSources.Add(spawnedObject.GetComponent<AudioSource>());
    }
    void SetParentTransform(GameObject gameObjectRef) {
        if (instance.pooledObjectFolder != null)
            gameObjectRef.transform.parent = instance.pooledObjectFolder.transform;
    }
    /// <summary>
    /// Each block tests a different enum value, so at most one block runs, and None matches none
    /// and plays nothing. Scaling by Time.timeScale keeps the gap at 0.2 real seconds: at timeScale
    /// 2, Time.time moves twice as fast, so the cooldown is 0.4 game seconds.
    /// </summary>
    public void RequestPlaySound(SoundPoolManager.SoundObjectEnum soundToPlay) {
        if (soundToPlay == SoundObjectEnum.missileSO) {
            // Still inside this type's cooldown window, so the request is dropped.
            if (Time.time < missileSOCooldown) {
                return;
            }
            // The cooldown is set only when a source actually started playing; a busy pool does
            // not start a new wait.
            if (SendSoundPlayRequest(missileSOPool)) {
                missileSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.projectileSO) {
            if (Time.time < projectileSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(projectileSOPool)) {
                projectileSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.bolterSO) {
            if (Time.time < bolterSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(bolterSOPool)) {
                bolterSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.laserSO) {
            if (Time.time < laserSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(laserSOPool)) {
                laserSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.healLaserSO) {
            if (Time.time < healLaserSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(healLaserSOPool)) {
                healLaserSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.MegalaserSO) {
            if (Time.time < megaLaserSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(megaLaserSOPool)) {
                megaLaserSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.orbSO) {
            if (Time.time < orbSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(orbSOPool)) {
                orbSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.plasmaSO) {
            if (Time.time < plasmaSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(plasmaSOPool)) {
                plasmaSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.photonSO) {
            if (Time.time < photonSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(photonSOPool)) {
                photonSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.pdBolterSO) {
            if (Time.time < pdBolterSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(pdBolterSOPool)) {
                pdBolterSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.pdLaserSO) {
            if (Time.time < pdLaserSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(pdLaserSOPool)) {
                pdLaserSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        if (soundToPlay == SoundObjectEnum.fighterBolterSO) {
            if (Time.time < fighterBolterSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(fighterBolterSOPool)) {
                fighterBolterSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
        // All three explosion variants share this pool in spawn order, so the first idle one of
        // any variant plays.
        if (soundToPlay == SoundObjectEnum.Explosion) {
            if (Time.time < explosionSOCooldown) {
                return;
            }
            if (SendSoundPlayRequest(explosionSOPool)) {
                explosionSOCooldown = Time.time + universalSOCooldown * Time.timeScale;
            }
        }
    }
    /// <summary>
    /// Playes Sound for pick turret, returns true if successful else false
    /// </summary>
    /// <param name="listToCheck"></param>
    /// <returns></returns>
    bool SendSoundPlayRequest(List<SoundObjectScript> listToCheck) {//Goes through the passed in list and plays sound on first object that is not already playing
        // Searches in list order, so earlier entries are reused first. If every source in the pool
        // is playing, it returns false without playing anything.
        for (int i = 0; i < listToCheck.Count; i++) {
            if (!listToCheck[i].audioSource.isPlaying) {
                listToCheck[i].audioSource.Play();
                return true;
            }
        }
        return false;
    }
}
