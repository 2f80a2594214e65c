/*
 * Aims and fires the ability chosen on the ability bar. SetAbility stores the AbilityObject, its
 * projectile flag and its prefab, and once fireAbility is set Update takes one of two paths.
 * Projectile abilities rotate the turret toward targetPosition; within 1 degree the mana cost is
 * subtracted, a pooled projectile is launched along the turret's facing, and the turret turns back
 * toward the Battlestation. Other abilities instantiate the prefab at the turret at once, copy the
 * ability's effect values into its AreaOfEffect and subtract the mana. The rotation methods write
 * targetWithinDegrees and Update reads it in the same frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityTurret : MonoBehaviour {
    public GameController.Faction faction;
    public static AbilityTurret instance;

    // Special projectiles
    public GameObject nukeBolt, plasmaEMP, blackholeBolt, plasmaPulse;

    // Turret settings
    public float turretRotateSpeed;
    
    // Projectile Instance
    public GameObject abilityProjectileObject;

    public Transform gunPoint;
    /// <summary>
    /// Absolute angle, in degrees, still left to turn, as written by whichever rotation method ran
    /// last.
    /// </summary>
    public float targetWithinDegrees;

    // Turret fire status management
    public bool fireAbility;
    

    public Vector3 targetPosition = new Vector3(0f, 0f, 0f);
    public Vector3 defaultPosition = new Vector3(0f, 0f, 0f);
    public List<Vector3> targetPositionList;
    public List<SpriteRenderer> turretSprites;
    private bool isEnemy;

    private bool rotateBackToDefault;
    private bool isProjectile;

    public AbilityObject abilityObject;

    void Awake() {
        instance = this;
        isEnemy = false;
        turretSprites = new List<SpriteRenderer>();
        AddTurretSpritesToList();
        // Requires a scene object named Battlestation; the turret turns back to face its position
        // after each projectile shot.
        defaultPosition = GameObject.Find("Battlestation").transform.position;
        // Overrides any Inspector value so fired projectiles are tagged with the player faction.
        faction = GameController.Faction.Player;
    }

    // Update is called once per frame
    void Update() {
        // Projectiles
        if (fireAbility && isProjectile) {
            RotateTurretTowardsTargetWithTime();
            // The angle is measured before this frame's turn. A gap of 1.5 degrees is snapped shut
            // now but fires next frame, when it reads about 0.
            if (targetWithinDegrees < 1f) {
                // The cost is subtracted unconditionally here; the only mana test is the
                // controller's slot enabling.
                UIVisibilityManager.instance.manaBar.GetComponent<ManaBarScript>().currentMana -= abilityObject.manaRequired;
                ShootAt();
                fireAbility = false;
                rotateBackToDefault = true;
            }
        } else if (rotateBackToDefault) {
            RotateTurretToDefault();
            if (targetWithinDegrees < 1f) {
                rotateBackToDefault = false;
            }
        }
        
        // Direct influence abilities
        if (fireAbility && !isProjectile) {
            // Instantiated as a child of the turret, so the prefab must carry an AreaOfEffect for
            // LoadAbilitySettings.
            GameObject abilityMarker = Instantiate(abilityProjectileObject, this.transform);
            LoadAbilitySettings(abilityMarker);

            UIVisibilityManager.instance.manaBar.GetComponent<ManaBarScript>().currentMana -= abilityObject.manaRequired;
            // Place on the turret's position
            abilityMarker.transform.position = this.transform.position;
            
            fireAbility = false;
        }
    }

    // Get direction and angle for the Shoot call
    private void ShootAt() {
        // The turret's local x axis is its facing, matching the rotation methods where an Euler z
        // of 0 points along +x. For right = (0,1,0) the angle is 90.
        Vector3 position = this.transform.right;
        float angle = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;

        Shoot(position, angle);
    }

    // Shooting process
    void Shoot(Vector3 direction, float angle) {
        // GET REFERENCE FROM BOLT MANAGER CLASS, STATIC REF
        abilityProjectileObject = BoltPoolManager.instance.GetComponent<BoltPoolManager>()
            .GetUsableProjectile(abilityProjectileObject, abilityProjectileObject.name);

        // Initializes and sets projectile
        abilityProjectileObject.GetComponent<ProjectileScript>().SetProjectileFaction(faction);
        // abilityProjectileObject now holds the pooled instance rather than the prefab, and
        // SetAbility puts the prefab back on the next selection. The distance is measured from the
        // turret centre, though the shot starts at gunPoint.
        abilityProjectileObject.GetComponent<ProjectileScript>().distanceToTarget = Vector3.Distance(targetPosition, this.transform.position);
        abilityProjectileObject.GetComponent<ProjectileScript>().SetProjectileParameters(
            abilityObject.range,
            abilityObject.projectileSpeed,
            abilityObject.hullDamage,
            abilityObject.shieldDamage
        );
        abilityProjectileObject.GetComponent<ProjectileScript>().SetProjectileInitialPosition(this.transform.position);

        // Place the projectile at the gun point
        abilityProjectileObject.transform.position = gunPoint.transform.position;
        
        abilityProjectileObject.SetActive(true);

        // Set bullet rotation, referenced setting is animated sprite
        abilityProjectileObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // Call projectile's method to move forward
        abilityProjectileObject.GetComponent<ProjectileScript>().ShootProjectile(direction, abilityObject.projectileSpeed);
        abilityProjectileObject.GetComponent<ProjectileScript>().SetImpactExplosionRotation(direction);


        // These settings go to the explosion referenced by the ability's prefab, not by the pooled
        // instance, and only when it has an AreaOfEffect.
        if (abilityObject.isProjectile) {
            if (abilityObject.abilityProjectileObject.GetComponent<ProjectileScript>().boltExplosion.GetComponent<AreaOfEffect>() != null) {
                GameObject go = abilityObject.abilityProjectileObject.GetComponent<ProjectileScript>().boltExplosion;
                LoadAbilitySettings(go);
            }
        }
    }

    private void RotateTurretTowardsTargetWithTime() {
        float x = targetPosition.x - this.transform.position.x;
        float y = targetPosition.y - this.transform.position.y;
        // Angle in the XY plane from turret to target, in degrees; a target straight above gives
        // 90.
        float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        Quaternion angleR = Quaternion.Euler(new Vector3(0, 0, angle));

        targetWithinDegrees = Mathf.Abs(GetSignedAngle(this.transform.rotation, angleR, this.transform.forward));
        // Slerp by a fixed fraction closes only part of the gap each frame and never lands
        // exactly, so under 2 degrees the turret snaps with t = 1.
        if (targetWithinDegrees < 2) {
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, angleR, 1f);
        }
        else {
            // Example: speed 5 and deltaTime 0.02 give t = 0.1, turning 9 of a remaining 90
            // degrees this frame. Slerp clamps t above 1, which turns a large t into a snap.
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, angleR, turretRotateSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Returns the turn from rotation A to B about axis, in the range -180 to 180 degrees.
    /// </summary>
    private float GetSignedAngle(Quaternion A, Quaternion B, Vector3 axis) {
        float angle = 0f;
        Vector3 axis2;
        (B * Quaternion.Inverse(A)).ToAngleAxis(out angle, out axis2);
        // ToAngleAxis reports 0 to 360 degrees about its own axis, so if that axis points away
        // from the given one the turn is reversed in sign.
        if (Vector3.Angle(axis, axis2) > 90f) {
            angle = -angle;
        }

        // DeltaAngle wraps the result, so 350 becomes -10.
        return Mathf.DeltaAngle(0f, angle);
    }

    private void RotateTurretToDefault() {
        // Same as the target turn, but aimed at the Battlestation position cached in Awake.
        float x = defaultPosition.x - this.transform.position.x;
        float y = defaultPosition.y - this.transform.position.y;
        float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        Quaternion angleR = Quaternion.Euler(new Vector3(0, 0, angle));

        targetWithinDegrees = Mathf.Abs(GetSignedAngle(this.transform.rotation, angleR, this.transform.forward));
        if (targetWithinDegrees < 2) {
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, angleR, 1f);
        }
        else {
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, angleR, turretRotateSpeed * Time.deltaTime);
        }
    }

    // Sets the ability gameobject, it gets called from the AbilitiesController class
    public void SetAbility(AbilityObject abilityObject) {
        // Called from AbilitiesController before the confirm button sets fireAbility, so later
        // fires use these values.
        this.abilityObject = abilityObject;
        isProjectile = abilityObject.isProjectile;
        abilityProjectileObject = abilityObject.abilityProjectileObject;
    }

    private void LoadAbilitySettings(GameObject go) {
        go.GetComponent<AreaOfEffect>().hullDamage = abilityObject.hullDamage;
        go.GetComponent<AreaOfEffect>().shieldDamage = abilityObject.shieldDamage;
        // Overwritten by effectRadius a few lines below, so the AOE radius comes from
        // effectRadius, not range.
        go.GetComponent<AreaOfEffect>().effectRadius = abilityObject.range;
        // Effect
        go.GetComponent<AreaOfEffect>().effectDuration = abilityObject.effectDuration;
        go.GetComponent<AreaOfEffect>().effectRadius = abilityObject.effectRadius;
        go.GetComponent<AreaOfEffect>().delayDamageTime = abilityObject.delayDamageTime;

        go.GetComponent<AreaOfEffect>().affectsEnemyUnits = abilityObject.affectsEnemyUnits;
        go.GetComponent<AreaOfEffect>().affectsEnemyShipUnits = abilityObject.affectsEnemyShipUnits;
        go.GetComponent<AreaOfEffect>().affectsEnemyFighters = abilityObject.affectsEnemyFighters;
        go.GetComponent<AreaOfEffect>().affectsAlliedUnits = abilityObject.affectsPlayerUnits;
        go.GetComponent<AreaOfEffect>().affectsAlliedShipUnits = abilityObject.affectsPlayerShipUnits;
        go.GetComponent<AreaOfEffect>().affectsAlliedFighters = abilityObject.affectsPlayerFighters;

        go.GetComponent<AreaOfEffect>().cloaksUnitsWithinAOE = abilityObject.cloaksUnitsWithinAOE;

        go.GetComponent<AreaOfEffect>().persuadesUnits = abilityObject.persuadesUnits;
        go.GetComponent<AreaOfEffect>().disablesTurrets = abilityObject.disablesTurrets;

        go.GetComponent<AreaOfEffect>().healsUnitsHull = abilityObject.healsUnitsHull;
        go.GetComponent<AreaOfEffect>().healsUnitsShield = abilityObject.healsUnitsShield;
        go.GetComponent<AreaOfEffect>().amountHullHeal = abilityObject.amountHullHeal;
        go.GetComponent<AreaOfEffect>().amountShieldHeal = abilityObject.amountShieldHeal;

        go.GetComponent<AreaOfEffect>().buffsUnits = abilityObject.buffsUnits;
        go.GetComponent<AreaOfEffect>().freezesUnits = abilityObject.freezesUnits;
        go.GetComponent<AreaOfEffect>().freezeTime = abilityObject.freezeTime;
        go.GetComponent<AreaOfEffect>().pushesUnits = abilityObject.pushesUnits;
        go.GetComponent<AreaOfEffect>().pushSpeed = abilityObject.pushSpeed;
        go.GetComponent<AreaOfEffect>().speedsUpUnit = abilityObject.speedsUpUnit;
        go.GetComponent<AreaOfEffect>().timesSpeedUp = abilityObject.timesSpeedUp;
    }

    private void AddTurretSpritesToList() {
        // Only direct children are checked, and the turret's own SpriteRenderer is not included.
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).GetComponent<SpriteRenderer>() != null) {
                turretSprites.Add(transform.GetChild(i).GetComponent<SpriteRenderer>());
            }
        }
    }
    
}
