/*
 * Applies a one-shot area effect, centred on this object's position, to ship units picked by
 * faction and by fighter or ship filters. ExecuteAreaOfEffect gathers unit root objects from a 2D
 * circle overlap into unitsWithinAOE. Then, for each enabled flag, it recolors or fades and cloaks
 * them, disables turrets, heals, buffs, freezes, speeds up or pushes them, and starts either one
 * delayed hit or repeated damage rounds. The coroutines share unitsWithinAOE and unitSprites, and
 * the damage rounds clear and refill unitsWithinAOE, so later steps act on whoever is inside the
 * radius at that moment. Awake must run before ExecuteAreaOfEffect so the lists exist, and the
 * object destroys itself effectDuration plus 30 seconds after executing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The effect methods expect each unit root to carry a ShipAI, a child named "ShipSprite" with a
/// ShipUnit, and optionally a grandchild "Shield" with a ShieldScript, because every lookup below
/// walks that hierarchy from the root.
/// </summary>
public class AreaOfEffect : MonoBehaviour {

    /// <summary>
    /// Read by the hull heal and also passed as the hull bonus of the buff, where it additionally
    /// raises the hull cap by the same amount.
    /// </summary>
    public float amountHullHeal = 200;
    /// <summary>
    /// Read by the shield heal and passed as the shield bonus of the buff; in both cases the shield
    /// stays capped at its maximum.
    /// </summary>
    public float amountShieldHeal = 200;

    public GameController.Faction faction;

    /// <summary>
    /// Holds unit root GameObjects, which are the parents of colliders that carry a ShipUnit, and
    /// never holds the collider objects themselves; the gather methods keep it free of duplicates,
    /// and damage rounds clear and refill it.
    /// </summary>
    public List<GameObject> unitsWithinAOE;
    /// <summary>
    /// Renderers collected for recoloring and fading; each collection pass appends without checking
    /// for entries already present.
    /// </summary>
    public List<SpriteRenderer> unitSprites;
    public List<Turret> unitTurrets;
    public List<Hangar> unitHangars;

    /// <summary>
    /// Seconds between damage rounds and between random-cloak steps, and the divisor of the round
    /// count; ExecuteAreaOfEffect raises values below 1 to 1 only after the round count has been
    /// computed.
    /// </summary>
    public float roundDamageInterval;
    /// <summary>
    /// Forwarded as the second argument of DelayedHullDamage and DelayedShieldDamage, and used as
    /// the length of CenterPull.
    /// </summary>
    public float timeToPull;

    public float hullDamage;
    public float shieldDamage;

    /// <summary>
    /// With a radius of zero or less, every gather method adds nothing, so all effects run over an
    /// empty list.
    /// </summary>
    public float effectRadius;
    public float delayDamageTime;

    public float effectDuration;

    /// <summary>
    /// Each true filter flag adds its matching units, and the results are merged without
    /// duplicates, so for example affectsAlliedUnits plus affectsEnemyUnits selects the same set as
    /// affectsAllUnits.
    /// </summary>
    public bool affectsAllUnits;
    public bool affectsAllShipUnits;
    public bool affectsAllFighterUnits;

    public bool affectsAlliedUnits;
    public bool affectsAlliedShipUnits;
    public bool affectsAlliedFighters;

    public bool affectsEnemyUnits;
    public bool affectsEnemyShipUnits;
    public bool affectsEnemyFighters;

    public bool cloaksUnitsWithinAOE;
    public bool cloaksRandomUnitsWithinAOE;
    public bool persuadesUnits;
    public bool disablesTurrets;
    public bool buffsUnits;
    public bool healsUnitsHull;
    public bool healsUnitsShield;

    /// <summary>
    /// When false, damage lands once after delayDamageTime; when true, it lands in
    /// roundsToGiveDamage rounds spaced roundDamageInterval apart.
    /// </summary>
    public bool damageinRoundsOverEffectDuration;
    public bool freezesUnits;
    public float freezeTime;
    public bool speedsUpUnit;
    public float timesSpeedUp;

    public bool pushesUnits;
    public float pushSpeed;

    /// <summary>
    /// Computed in ExecuteAreaOfEffect; GiveRoundsOfDamage runs this many rounds and the random
    /// cloak runs half as many steps.
    /// </summary>
    int roundsToGiveDamage;

    GameObject battlestation;

    /// <summary>
    /// Replaces any lists the inspector may have serialized with new empty ones, so every execution
    /// starts from empty collections.
    /// </summary>
    void Awake()
    {
        unitsWithinAOE = new List<GameObject>();
        unitSprites = new List<SpriteRenderer>();
        unitTurrets = new List<Turret>();
        unitHangars = new List<Hangar>();
    }

    public void ExecuteAreaOfEffect()
    {

        // The float quotient is truncated toward zero: a duration of 10 with an interval of 3
        // gives 3.33 and so 3 rounds, while a duration of 0.5 with an interval of 2 gives 0 and is
        // raised to 1 below.
        roundsToGiveDamage = (int)(effectDuration / roundDamageInterval);
        if (roundsToGiveDamage < 1)
        {
            roundsToGiveDamage = 1;
        }

        // Must run before every effect block, because each of them reads unitsWithinAOE.
        AddUnitsToAOEAccordingToBooleans();

        if (persuadesUnits)
        {
            // Only hull sprites are collected here for recoloring; turrets go into unitTurrets,
            // which the disablesTurrets block later appends to again.
            AddAllUnitsShipSpritesInWithinAOEListToList();
            AddAllUnitTurretsWithinAOEToList();
            StartCoroutine(PersuadeUnit(effectDuration));
        }

        if (cloaksUnitsWithinAOE)
        {
            // Collects hull, turret, point-defence turret and hangar sprites so that the whole
            // unit fades, not just its hull.
            AddAllUnitsSpritesInWithinAOEListToList();
            StartCoroutine(DecreaseOpacity());
            // The cloak flags are set at once while the fade plays out over later frames;
            // DecreaseOpacity schedules the matching uncloak when its fade ends.
            DisableUnitColliders();
        }

        if (cloaksRandomUnitsWithinAOE)
        {
            // The first random cloak step happens one interval from now, and each step rebuilds
            // the unit list itself rather than using the one gathered above.
            StartCoroutine(CloakUnitsInRoundsWithRandomPick());
        }

        if (disablesTurrets)
        {
            AddAllUnitTurretsWithinAOEToList();
            DisableTurretsInUnitTurretsListForTime(effectDuration);
        }

        if (healsUnitsHull)
        {
            HealShipsHullInUnitWithinAOEList(amountHullHeal);
        }

        if (healsUnitsShield)
        {
            HealShipsShieldInUnitWithinAOEList(amountShieldHeal);
        }

        if (buffsUnits)
        {
            // Reuses the heal amounts as buff amounts and sets a fixed scale of 1.2.
            BuffUnitsInUnitWithinAOEList(amountHullHeal, amountShieldHeal,  1.2f);
        }

        if (freezesUnits)
        {
            FreezeUnitsInUnitWithinAOEList(freezeTime);
        }

        if (pushesUnits)
        {
            StartCoroutine(CenterPush(effectDuration, pushSpeed));
        }

        if (speedsUpUnit)
        {
            SpeedUpUnitsInUnitWithinAOEList(timesSpeedUp, effectDuration);
        }
      


        // The round count above already used the original value, so only the waits change: a
        // duration of 10 with an interval of 0.5 gives 20 rounds, each now 1 second apart.
        if (roundDamageInterval < 1)
        {
            roundDamageInterval = 1;
        }

        if (!damageinRoundsOverEffectDuration)
        {
            StartCoroutine(DelayedDamageStart(delayDamageTime));
        }
        else
        {
            StartCoroutine(GiveRoundsOfDamage(roundDamageInterval));
        }
        

        // Coroutines started on this component stop when the object is destroyed, so anything
        // still running at effectDuration plus 30 seconds ends then.
        Destroy(gameObject, effectDuration + 30);

    }

   

    

    /// <summary>
    /// Applies one hit to every listed unit by calling DelayedHullDamage on its ShipUnit and, where
    /// a Shield child exists, DelayedShieldDamage, passing timeToPull as the second argument of
    /// each call.
    /// </summary>
    void StartGivingDamage()
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            // Destroyed units compare equal to null under Unity's overloaded equality, so units
            // destroyed since the list was built are skipped here.
            if (unitsWithinAOE[i] != null)
            {
                if (unitsWithinAOE[i].transform.Find("ShipSprite") != null)
                {
                    unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().DelayedHullDamage(hullDamage, timeToPull);
                    if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield") != null)
                    {
                        unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().DelayedShieldDamage(shieldDamage, timeToPull);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The checks are independent ifs rather than an else chain, so every true flag contributes and
    /// the list ends up as the union of all selected groups.
    /// </summary>
    void AddUnitsToAOEAccordingToBooleans()
    {
        if (affectsAlliedUnits)
        {
            AddAllAlliedUnitsInAOEToList();
        }
        if (affectsAlliedShipUnits)
        {
            AddAlliedShipUnitsOnlyToList();
        }
        if (affectsAlliedFighters)
        {
            AddAlliedFighterUnitsOnlyToList();
        }
        if (affectsEnemyUnits)
        {
            AddAllEnemyUnitsInAOEToList();
        }
        if (affectsEnemyShipUnits)
        {
            AddEnemyShipUnitsOnlyToList();
        }
        if (affectsEnemyFighters)
        {
            AddEnemyFighterUnitsOnlyToList();
        }
        if (affectsAllUnits)
        {
            AddAllUnitsInAOEToList();
        }
        if (affectsAllShipUnits)
        {
            AddAllShipUnitsInAOEToList();
        }
        if (affectsAllFighterUnits)
        {
            AddAllFighterUnitsInAOEToList();
        }
    }

    /// <summary>
    /// Each gather method queries all 2D colliders overlapping the circle, keeps those carrying a
    /// ShipUnit, and adds the collider's parent as the unit root.
    /// </summary>
    void AddAllUnitsInAOEToList()
    {
        
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    // A unit can own several overlapping colliders, or may already have been added
                    // by another filter, so the Contains check keeps each root in the list once.
                    if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                    {
                        unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                    }
                }
            }
        }
    }

    void AddAllShipUnitsInAOEToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    // Ships and fighters are told apart only by the "Fighter" tag on the unit
                    // root; any other tag counts as a ship.
                    if (collidersInAOERadius[i].transform.parent.tag != "Fighter")
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }
                    
                }
            }
        }
    }

    void AddAllFighterUnitsInAOEToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    if (collidersInAOERadius[i].transform.parent.tag == "Fighter")
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }

                }
            }
        }
    }

    void AddAllEnemyUnitsInAOEToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    // A unit counts as an enemy when its faction differs from this effect's
                    // faction and GameController.AlliancesCheck does not report the two as allied.
                    if (collidersInAOERadius[i].GetComponent<ShipUnit>().faction != faction && !GameController.instance.AlliancesCheck(faction, collidersInAOERadius[i].GetComponent<ShipUnit>().faction))
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }
                }
            }
        }
    }

    void AddEnemyShipUnitsOnlyToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    if ((collidersInAOERadius[i].GetComponent<ShipUnit>().faction != faction && !GameController.instance.AlliancesCheck(faction, collidersInAOERadius[i].GetComponent<ShipUnit>().faction)) && collidersInAOERadius[i].transform.parent.tag != "Fighter")
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }

                }
            }
        }
    }

    void AddEnemyFighterUnitsOnlyToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    if ((collidersInAOERadius[i].GetComponent<ShipUnit>().faction != faction && !GameController.instance.AlliancesCheck(faction, collidersInAOERadius[i].GetComponent<ShipUnit>().faction)) && collidersInAOERadius[i].transform.parent.tag == "Fighter")
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }

                }
            }
        }
    }

    void AddAllAlliedUnitsInAOEToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    // A unit counts as allied when it shares this effect's faction or
                    // AlliancesCheck reports the two factions as allied; this is the exact
                    // complement of the enemy test.
                    if (collidersInAOERadius[i].GetComponent<ShipUnit>().faction == faction || GameController.instance.AlliancesCheck(faction, collidersInAOERadius[i].GetComponent<ShipUnit>().faction))
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }
                }
            }
        }
    }

    void AddAlliedShipUnitsOnlyToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    if ((collidersInAOERadius[i].GetComponent<ShipUnit>().faction == faction || GameController.instance.AlliancesCheck(faction, collidersInAOERadius[i].GetComponent<ShipUnit>().faction)) && collidersInAOERadius[i].transform.parent.tag != "Fighter")
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }
                }
            }
        }
    }

    void AddAlliedFighterUnitsOnlyToList()
    {
        if (effectRadius > 0)
        {
            Collider2D[] collidersInAOERadius = Physics2D.OverlapCircleAll(transform.position, effectRadius);

            for (int i = 0; i < collidersInAOERadius.Length; i++)
            {
                if (collidersInAOERadius[i].GetComponent<ShipUnit>() != null)
                {
                    if ((collidersInAOERadius[i].GetComponent<ShipUnit>().faction == faction || GameController.instance.AlliancesCheck(faction, collidersInAOERadius[i].GetComponent<ShipUnit>().faction)) && collidersInAOERadius[i].transform.parent.tag == "Fighter")
                    {
                        if (!unitsWithinAOE.Contains(collidersInAOERadius[i].transform.parent.gameObject))
                        {
                            unitsWithinAOE.Add(collidersInAOERadius[i].transform.parent.gameObject);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each unit, gathers its hull sprites plus the sprites of whatever is mounted in its
    /// turret, point-defence and hangar slots, so a fade covers every visible part of the unit.
    /// </summary>
    void AddAllUnitsSpritesInWithinAOEListToList()
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            for (int j = 0; j < unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().shipSprites.Count; j++)
            {
                unitSprites.Add(unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().shipSprites[j]);
            }

            for (int j = 0; j < unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                // Only the first child of a slot is read, and empty slots are skipped.
                if (unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    if (unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count > 0)
                    {
                        for (int k = 0; k < unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count; k++)
                        {
                            unitSprites.Add(unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<Turret>().turretSprites[k]);
                        }
                    }
                }
            }

            for (int j = 0; j < unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    if (unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count > 0)
                    {
                        for (int k = 0; k < unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<Turret>().turretSprites.Count; k++)
                        {
                            unitSprites.Add(unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<Turret>().turretSprites[k]);
                        }
                    }
                }
            }

            for (int j = 0; j < unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    if (unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<Hangar>().hangarSprites.Count > 0)
                    {
                        for (int k = 0; k < unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<Hangar>().hangarSprites.Count; k++)
                        {
                            unitSprites.Add(unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<Hangar>().hangarSprites[k]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects hull sprites only, without mounted parts; persuasion uses this set so that only the
    /// hull is recolored.
    /// </summary>
    void AddAllUnitsShipSpritesInWithinAOEListToList()
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            for (int j = 0; j < unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().shipSprites.Count; j++)
            {
                unitSprites.Add(unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().shipSprites[j]);
            }
        }
    }

    /// <summary>
    /// Collects the Turret from the first child of every occupied turret and point-defence slot; it
    /// is called once by persuasion and once by disablesTurrets, appending each time.
    /// </summary>
    void AddAllUnitTurretsWithinAOEToList()
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            for (int j = 0; j < unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots.Count; j++)
            {
                if (unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots[j].transform.childCount > 0)
                {
                    unitTurrets.Add(unitsWithinAOE[i].GetComponent<ShipAI>().turretSlots[j].transform.GetChild(0).GetComponent<Turret>());
                }
            }

            for (int j = 0; j < unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots.Count; j++)
            {
                if (unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.childCount > 0)
                {
                    unitTurrets.Add(unitsWithinAOE[i].GetComponent<ShipAI>().pdTurretSlots[j].transform.GetChild(0).GetComponent<Turret>());
                }
            }
        }
    }

    /// <summary>
    /// The only method that fills unitHangars.
    /// </summary>
    void AddAllUnitHangarsWithinAOEToList()
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            for (int j = 0; j < unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots.Count; j++)
            {
                if (unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots[j].transform.childCount > 0)
                {
                    unitHangars.Add(unitsWithinAOE[i].GetComponent<ShipAI>().hangarSlots[j].transform.GetChild(0).GetComponent<Hangar>());
                }
            }
        }
    }

    /// <summary>
    /// Forwards the duration to each turret's DisableTurretForTime, which owns the actual timing.
    /// </summary>
    void DisableTurretsInUnitTurretsListForTime(float timeToDisable)
    {
        for (int i = 0; i < unitTurrets.Count; i++)
        {
            unitTurrets[i].DisableTurretForTime(timeToDisable);
        }
    }

    /// <summary>
    /// Persuasion is purely visual here: every collected sprite is tinted cyan, and no faction or
    /// ownership value is changed.
    /// </summary>
    void MakeEnemyShipUnitAlly()
    {
        Color allySpriteColor = Color.cyan;

        for (int i = 0; i < unitSprites.Count; i++)
        {
            if (unitSprites[i] != null)
            {
                unitSprites[i].color = allySpriteColor;
            }
        }
    }

    /// <summary>
    /// Tints every collected sprite white; PersuadeUnit pairs this with the cyan tint to apply and
    /// later revert the effect.
    /// </summary>
    void MakeAlliedShipEnemy()
    {
        Color enemySpriteColor = Color.white;

        for (int i = 0; i < unitSprites.Count; i++)
        {
            if (unitSprites[i] != null)
            {
                unitSprites[i].color = enemySpriteColor;
            }
        }
    }

    /// <summary>
    /// Adds the amount and clamps at maxHullAmount: with a max of 1000, a hull of 900 plus 200 ends
    /// at 1000.
    /// </summary>
    void HealShipsHullInUnitWithinAOEList(float hullAmount)
    {

        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            if (unitsWithinAOE[i].transform.Find("ShipSprite") != null)
            {

                unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount += hullAmount;
                if (unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount > unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().maxHullAmount)
                {
                    unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount = unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().maxHullAmount;
                }

            }
        }
    }

    /// <summary>
    /// Sets each unit's hull straight to its maximum, whatever the current value.
    /// </summary>
    void HealShipsHullToMaxInUnitWithinAOEList()
    {

        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            if (unitsWithinAOE[i].transform.Find("ShipSprite") != null)
            {

                unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount = unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().maxHullAmount;
            }
        }
    }

    /// <summary>
    /// Adds the amount to each Shield child's shieldAmount and clamps it at maxShieldAmount, in the
    /// same way as the hull heal.
    /// </summary>
    void HealShipsShieldInUnitWithinAOEList(float shieldAmount)
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield") != null)
            {

                unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().shieldAmount += shieldAmount;
                if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().shieldAmount > unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().maxShieldAmount)
                {
                    unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().shieldAmount = unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().maxShieldAmount;
                }
            }
        }
    }

    /// <summary>
    /// Sets each shield straight to maxShieldAmount.
    /// </summary>
    void HealShipsShieldToMaxInUnitWithinAOEList(float shieldAmount)
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield") != null)
            {

                unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().shieldAmount = unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().maxShieldAmount;
            }
        }
    }

    /// <summary>
    /// The hull may exceed its normal maximum by up to hullAmount: with a max of 1000 and a bonus
    /// of 200, a hull of 950 becomes 1150 and is kept, while a hull of 1100 becomes 1300 and is cut
    /// to 1200.
    /// </summary>
    void BuffUnitsInUnitWithinAOEList(float hullAmount, float shieldAmount, float scaleUP)
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            if (unitsWithinAOE[i].transform.Find("ShipSprite") != null)
            {
                unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount += hullAmount;
                if (unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount > unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().maxHullAmount + hullAmount)
                {
                    unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().hullAmount = unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().maxHullAmount + hullAmount;
                }
            }
        }
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            // Unlike the hull, the shield stays capped at its ordinary maximum.
            if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield") != null)
            {
                unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().shieldAmount += shieldAmount;
                if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().shieldAmount > unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().maxShieldAmount)
                {
                    unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().shieldAmount = unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().maxShieldAmount;
                }
            }
        }

        // The scale is assigned, not multiplied, so every buffed root ends at exactly 1.2 on x and
        // y whatever its previous scale was, and the scale is not reset anywhere here.
        Vector3 buffedScale = new Vector3(scaleUP, scaleUP, 1);

        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            unitsWithinAOE[i].transform.localScale = buffedScale;
        }
    }

    /// <summary>
    /// Delegates to ShipAI.FreezeUnit, which owns the duration handling.
    /// </summary>
    void FreezeUnitsInUnitWithinAOEList(float freezeTime)
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            unitsWithinAOE[i].GetComponent<ShipAI>().FreezeUnit(freezeTime);
        }
    }

    /// <summary>
    /// Delegates to ShipAI.SpeedUpUnit with the multiplier and duration; any restoring of speed is
    /// left to ShipAI.
    /// </summary>
    void SpeedUpUnitsInUnitWithinAOEList(float timesFaster, float effectTime)
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            unitsWithinAOE[i].GetComponent<ShipAI>().SpeedUpUnit(timesFaster, effectTime);
        }
    }

    /// <summary>
    /// Marks each unit's ShipUnit and shield as cloaked and asks the ShipUnit to ensure it uncloaks
    /// after effectDuration; no collider component is touched directly.
    /// </summary>
    void DisableUnitColliders()
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            if (unitsWithinAOE[i] != null)
            {
                unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().isCloaked = true;
                unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().EnsureUncloak(effectDuration);
                if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield") != null)
                {
                    unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().isCloaked = true;
                }
            }
        }
    }

    /// <summary>
    /// Clears the cloak flags on every unit currently in unitsWithinAOE, which may differ from the
    /// set that was cloaked if the list has been rebuilt since.
    /// </summary>
    void EnableUnitColliders()
    {
        for (int i = 0; i < unitsWithinAOE.Count; i++)
        {
            if (unitsWithinAOE[i] != null)
            {
                unitsWithinAOE[i].transform.Find("ShipSprite").GetComponent<ShipUnit>().isCloaked = false;
                if (unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield") != null)
                {
                    unitsWithinAOE[i].transform.Find("ShipSprite").Find("Shield").GetComponent<ShieldScript>().isCloaked = false;
                }
            }
        }
    }

    /// <summary>
    /// Removes randomly chosen entries until no more than minAmountToLeave remain; with 5 units and
    /// a minimum of 1, four removals leave one random unit, and a list already at or below the
    /// minimum is left as it is.
    /// </summary>
    void ReorganizeUnitsWithinAOEListToRandom(int minAmountToLeave)
    {
        while(unitsWithinAOE.Count>minAmountToLeave)
        {
            int indexToRemove = Random.Range(0, unitsWithinAOE.Count);
            unitsWithinAOE.RemoveAt(indexToRemove);
        }
    }

    /// <summary>
    /// Runs roundsToGiveDamage / 2 steps with integer division, so 1 round gives no steps and 5
    /// rounds give 2; each step cloaks one random unit for one interval, and steps are two
    /// intervals apart.
    /// </summary>
    IEnumerator CloakUnitsInRoundsWithRandomPick()
    {
        for (int i = 0; i < (roundsToGiveDamage / 2); i++)
        {
            yield return new WaitForSeconds(roundDamageInterval);
            // Both lists are cleared first so that the fade and the cloak flags apply only to this
            // step's pick.
            unitSprites.Clear();
            unitsWithinAOE.Clear();
            AddUnitsToAOEAccordingToBooleans();
            // Takes a copy of the full selection before it is trimmed to one unit, so that the
            // full set can be put back afterwards.
            List<GameObject> allUnitsWithinAOE = new List<GameObject>(unitsWithinAOE);
            ReorganizeUnitsWithinAOEListToRandom(1);
            AddAllUnitsSpritesInWithinAOEListToList();
            StartCoroutine(DecreaseOpacityForARound(roundDamageInterval));
            DisableUnitColliders();
            // Restores the full selection so that damage rounds, pushes and the later uncloak see
            // every unit in range, not just the pick.
            unitsWithinAOE.Clear();
            unitsWithinAOE.AddRange(allUnitsWithinAOE);
            // After one interval this clears the cloak flags on the whole list and fades the
            // sprites back in.
            StartCoroutine(DisableCloak(roundDamageInterval));

            yield return new WaitForSeconds(roundDamageInterval);
            // A second fade-in on the same sprites at the end of the step.
            StartCoroutine(IncreaseOpacity());
        }
    }

    /// <summary>
    /// Moves each listed unit directly away from this object's centre at pushSpeed world units per
    /// second until the duration ends.
    /// </summary>
    IEnumerator CenterPush(float effectTime, float pushSpeed)
    {
        effectTime = Time.time + effectTime;

        if (unitsWithinAOE != null)
        {
            while (Time.time < effectTime)
            {
                for (int i = 0; i < unitsWithinAOE.Count; i++)
                {
                    if (unitsWithinAOE[i] != null)
                    {
                        // A unit standing exactly at the centre gets a zero direction, since
                        // normalizing a zero vector yields zero, and is not moved.
                        Vector3 directionVector = (unitsWithinAOE[i].transform.position - transform.position).normalized;

                        unitsWithinAOE[i].transform.Translate(directionVector * Time.deltaTime * pushSpeed, Space.World);
                    }
                }
                // Waiting for one frame's deltaTime resumes roughly once per frame; the list is
                // re-read on every pass, so units added by damage rounds start being pushed as
                // well.
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// After the delay, starts a pull lasting timeToPull, starts the damage rounds, and deals one
    /// immediate hit without waiting for the first round.
    /// </summary>
    IEnumerator StartGravitation(float whenToStart)
    {

        yield return new WaitForSeconds(whenToStart);

        StartCoroutine(CenterPull(timeToPull));
        StartCoroutine(GiveRoundsOfDamage(roundDamageInterval));
        StartGivingDamage();

    }

    /// <summary>
    /// Draws each listed unit toward this object's centre at 0.5 world units per second for the
    /// given duration.
    /// </summary>
    IEnumerator CenterPull(float effectTime)
    {
      
        effectTime = Time.time + effectTime;

        if (unitsWithinAOE != null)
        {
            while (Time.time < effectTime)
            {
                for (int i = 0; i < unitsWithinAOE.Count; i++)
                {
                    if (unitsWithinAOE[i] != null)
                    {
                        // MoveTowards never overshoots, so a unit that reaches the centre stays
                        // there instead of oscillating.
                        unitsWithinAOE[i].transform.position = Vector3.MoveTowards(unitsWithinAOE[i].transform.position, transform.position, 0.5f * Time.deltaTime);
                    }
                }
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// If affectsAlliedUnits is set, allied units are tinted white for the duration and then cyan;
    /// otherwise the selected units are tinted cyan and then white.
    /// </summary>
    IEnumerator PersuadeUnit(float duration)
    {
        if (affectsAlliedUnits)
        {
            MakeAlliedShipEnemy();
        }
        else
        {
            MakeEnemyShipUnitAlly();
        }

        yield return new WaitForSeconds(duration);

        if (affectsAlliedUnits)
        {
            MakeEnemyShipUnitAlly();
        }
        else
        {
            MakeAlliedShipEnemy();
        }
    }

    /// <summary>
    /// The first round lands one interval after the start: 5 rounds at an interval of 2 hit at 2,
    /// 4, 6, 8 and 10 seconds.
    /// </summary>
    IEnumerator GiveRoundsOfDamage(float waitTime)
    {
        for (int i = 0; i < roundsToGiveDamage; i++)
        {
            yield return new WaitForSeconds(waitTime);
            // Rebuilding the list each round means units that entered the radius are hit and units
            // that left it are spared.
            unitsWithinAOE.Clear();
            AddUnitsToAOEAccordingToBooleans();
            StartGivingDamage();
        }
    }

    /// <summary>
    /// A single hit on the list gathered when ExecuteAreaOfEffect ran, after the given delay.
    /// </summary>
    IEnumerator DelayedDamageStart(float timeToDelay)
    {
        yield return new WaitForSeconds(timeToDelay);
        StartGivingDamage();
    }


    /// <summary>
    /// Lowers each sprite's alpha by deltaTime on every pass, about 1 per second, until it reaches
    /// 0.4 or below; starting from full opacity this takes roughly 0.6 seconds.
    /// </summary>
    IEnumerator DecreaseOpacity()
    {
        float alpha = 1.0f;
        if (unitSprites.Count > 0)
        {
            while (alpha > 0.4f)
            {
                for (int i = 0; i < unitSprites.Count; i++)
                {
                    if (unitSprites[i] != null)
                    {
                        Color c = unitSprites[i].color;
                        c.a -= Time.deltaTime;
                        // The loop condition follows the alpha of the last non-null sprite
                        // processed on each pass, not the first one or the lowest.
                        alpha = c.a;
                        unitSprites[i].color = c;
                    }
                }
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        // The uncloak is scheduled from the end of the fade, so units become visible again about
        // effectDuration plus the fade time after the start; with no sprites it is scheduled at
        // once.
        StartCoroutine(DisableCloak(effectDuration));
    }

    /// <summary>
    /// The same fade as DecreaseOpacity, but without scheduling an uncloak, because the random
    /// cloak schedules its own.
    /// </summary>
    IEnumerator DecreaseOpacityForARound(float roundTime)
    {
        float alpha = 1.0f;
        if (unitSprites.Count > 0)
        {
            while (alpha > 0.4f)
            {
                for (int i = 0; i < unitSprites.Count; i++)
                {
                    if (unitSprites[i] != null)
                    {
                        Color c = unitSprites[i].color;
                        c.a -= Time.deltaTime;
                        alpha = c.a;
                        unitSprites[i].color = c;
                    }
                }
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Raises each sprite's alpha by deltaTime on every pass until the last non-null sprite reaches
    /// 1 or more, about one second from 0.
    /// </summary>
    IEnumerator IncreaseOpacity()
    {
        // This local only guards the loop until the first pass; the real alpha values are read
        // from the sprites.
        float alpha = 0.1f;
        if (unitSprites.Count > 0)
        {
            while (alpha < 1.0f)
            {
                for (int i = 0; i < unitSprites.Count; i++)
                {
                    if (unitSprites[i] != null)
                    {
                        Color c = unitSprites[i].color;
                        c.a += Time.deltaTime;
                        alpha = c.a;
                        unitSprites[i].color = c;
                    }
                }
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Waits the given time, then fades the collected sprites back in and clears the cloak flags on
    /// the units then in unitsWithinAOE.
    /// </summary>
    IEnumerator DisableCloak(float cloakTime)
    {
        
        yield return new WaitForSeconds(cloakTime);
        StartCoroutine(IncreaseOpacity());
        EnableUnitColliders();

    }

}
