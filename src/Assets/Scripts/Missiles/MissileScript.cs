/*
 * Missile projectile that has its own hull and can be shot down. Trigger contacts with
 * projectiles, laser hit points or missiles of a non-allied faction reduce hull. Projectiles and
 * missiles do so at once; lasers spread damage over the laser's fire length. When hull reaches
 * zero the missile goes back to BoltPoolManager. OnDisable restores full hull for reuse and, after
 * the first disable, registers or unregisters the missile with GameUnitsScanner.
 */
using System.Collections;
using UnityEngine;

public class MissileScript : ProjectileScript
{
    public float hullAmount;
    /// <summary>
    /// Captured from the inspector hull value in Awake so OnDisable can restore it.
    /// </summary>
    private float maxHullAmount;

    public override void Awake()
    {
        base.Awake();

        maxHullAmount = hullAmount;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Inactive pooled missiles ignore any contacts still being reported.
        if (!gameObject.activeSelf)
        {
            return;
        }

        GameObject otherAsset = other.gameObject;

        // Own-faction or allied projectiles and missiles are ignored and end handling early.
        if (other.tag == "Projectile")
        {
            GameController.Faction otherFaction = otherAsset.GetComponent<ProjectileScript>().faction;

            if (otherFaction != faction && !GameController.instance.AlliancesCheck(faction, otherFaction))
            {
                TakeDamage(otherAsset.GetComponent<ProjectileScript>().hullDamage);
            }
            else
            {
                return;
            }
        }

        if (other.tag == "LaserHitPoint")
        {
            GameController.Faction otherFaction = otherAsset.GetComponent<LaserHitPointScript>().faction;

            if (otherFaction != faction && !GameController.instance.AlliancesCheck(faction, otherFaction))
            {
                // Damage comes from the laser on the hit point's parent, and the hit point is
                // deactivated on contact.
                StartCoroutine(TakeDamageOverTime(otherAsset.transform.parent.GetComponent<Laser>().hullDamage, otherAsset.transform.parent.GetComponent<Laser>().fireLength));
                otherAsset.SetActive(false);
            }
        }

        if (other.tag == "Missile")
        {
            GameController.Faction otherFaction = otherAsset.GetComponent<ProjectileScript>().faction;

            if (otherFaction != faction && !GameController.instance.AlliancesCheck(faction, otherFaction))
            {
                // The explosion appears at the other missile's position, and only this missile's
                // hull is reduced here.
                GameObject pe = Instantiate(boltExplosion);
                pe.transform.position = other.transform.position;

                TakeDamage(otherAsset.GetComponent<ProjectileScript>().hullDamage);
            }
            else
            {
                return;
            }
        }
    }

    public virtual void TakeDamage(float hullDamage)
    {
        hullAmount -= hullDamage;

        // At zero or below, the missile is handed back to the pool rather than destroyed.
        if (hullAmount <= 0)
        {
            BoltPoolManager.instance.returnGameObject(gameObject);
        }
    }

    public virtual IEnumerator TakeDamageOverTime(float hullDamage, float time)
    {
        yield return new WaitForEndOfFrame();

        if (!gameObject.activeSelf)
        {
            // If the missile was pooled during the frame wait, its coroutines are stopped.
            StopAllCoroutines();
            yield return true;
        }

        int loopCount = 0;

        // Ten ticks of one tenth of the damage, each time/10 apart: 20 damage over 1 second
        // removes 2 hull every 0.1 seconds.
        while (loopCount < 10)
        {
            hullAmount -= hullDamage / 10;
            loopCount += 1;

            if (hullAmount <= 0)
            {
                BoltPoolManager.instance.returnGameObject(gameObject);
            }

            yield return new WaitForSeconds(time / 10);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Registration waits until OnDisable has set disabled1Time, so the first enable does not
        // register the missile.
        if (disabled1Time)
        {
            GameUnitsScanner.instance.AddOrRemoveMissile(gameObject, true);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // Pooled missiles come back at full hull.
        hullAmount = maxHullAmount;

        if (disabled1Time)
        {
            GameUnitsScanner.instance.AddOrRemoveMissile(gameObject, false);
        }

        // Set after the unregister check, so the first disable does not unregister and every later
        // enable and disable does.
        disabled1Time = true;
    }
}
