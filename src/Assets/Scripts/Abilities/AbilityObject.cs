/*
 * Holds one ability's tunable values on its GameObject. The controller reads manaRequired and
 * range for slot enabling and the range circle, and AbilityTurret copies the rest into the fired
 * projectile or an AreaOfEffect.
 */
using UnityEngine;

public class AbilityObject : MonoBehaviour {

    public GameObject abilityProjectileObject;

    public bool isResearched;
    public bool isAvailableForResearch;

    public float range = 8f, projectileSpeed = 2f, hullDamage = 250, shieldDamage = 150, manaRequired = 20;
    public bool isProjectile = true;

    /// <summary>
    /// For AreaOfEffect this radius replaces range, which the turret writes first.
    /// </summary>
    public float effectRadius;
    public float effectDuration;
    public float delayDamageTime;

    // Trait icons in ability description
    public bool affectsPlayerUnits, affectsPlayerShipUnits, affectsPlayerFighters, affectsEnemyUnits, affectsEnemyShipUnits, affectsEnemyFighters, cloaksUnitsWithinAOE, persuadesUnits, disablesTurrets;
    public bool buffsUnits;
    public bool healsUnitsHull, healsUnitsShield;
    public bool freezesUnits;
    public float freezeTime;
    public bool speedsUpUnit;
    public float timesSpeedUp;
    public bool pushesUnits;
    public float pushSpeed;
    public float amountHullHeal = 200f, amountShieldHeal = 200f;
}
