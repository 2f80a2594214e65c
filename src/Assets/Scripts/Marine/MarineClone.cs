/*
 * Periodically restores marines to nearby allied ship units. Awake needs a parent with ShipAI and
 * a CircleRenderer and LineRenderer on this object. Update redraws the radius circle about every
 * 0.12 seconds and starts a pass every scanTime seconds. Each pass re-reads the parent's faction
 * and collects qualifying units into a shared list. It then adds one marine to each unit below its
 * original count, spawns an effect at that unit's marines bar, and clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarineClone : MonoBehaviour
{
    /// <summary>
    /// Read from transform.parent in Awake, so the object must be a child of something with ShipAI
    /// or Start and every pass will throw.
    /// </summary>
    private ShipAI parentShipAI;
    private GameController.Faction faction;
    private float cloneRadius;
    private float scanTime;
    private float nextScan;
    private float nextUIUpdate;

    private CircleRenderer circleRenderer;
    private LineRenderer lineRenderer;

    /// <summary>
    /// Filled by ScanForUnits and emptied at the end of every pass, so it only ever holds the
    /// results of the current scan.
    /// </summary>
    private List<ShipUnit> alliedUnitsNearbyShipUnitsScripts;

    void Awake()
    {
        alliedUnitsNearbyShipUnitsScripts = new List<ShipUnit>();

        parentShipAI = transform.parent.GetComponent<ShipAI>();

        circleRenderer = GetComponent<CircleRenderer>();
        lineRenderer = GetComponent<LineRenderer>();
        // Both ends of the line take the start colour with its alpha set to 0.55, giving a
        // uniformly translucent outline.
        Color myColor = lineRenderer.startColor;
        myColor.a = 0.55f;
        lineRenderer.startColor = myColor;
        lineRenderer.endColor = myColor;
    }

    void Start()
    {
        cloneRadius = 3;
        scanTime = 10;
        faction = parentShipAI.faction;
        circleRenderer.radius = cloneRadius;
        circleRenderer.CreatePoints();
    }

	void Update()
	{
        // nextUIUpdate starts at 0, so the circle is redrawn on the first frame and then at most
        // every 0.12 seconds.
        if (Time.time > nextUIUpdate)
        {
            circleRenderer.CreatePoints();
            nextUIUpdate = Time.time + 0.12f;
        }

        // nextScan also starts at 0, so the first pass runs on the first Update and later passes
        // every 10 seconds.
        if (Time.time > nextScan)
        {
            ReplenishMarinesAOE();
            nextScan = Time.time + scanTime;
        }
    }


    private void ReplenishMarinesAOE()
    {
        // The faction is re-read on every pass, so a change in the parent's faction applies from
        // the next scan on.
        faction = parentShipAI.faction;
        ScanForUnits();
        ReplenishNearbyUnits();
        // Without this clear, the next scan would append the same units again and they would gain
        // several marines per pass.
        alliedUnitsNearbyShipUnitsScripts.Clear();
    }

    private void ScanForUnits()
    {
        // Only colliders on the Default layer within cloneRadius (3 units) are considered.
        Collider2D[] allCols = Physics2D.OverlapCircleAll(transform.position, cloneRadius, 1 << LayerMask.NameToLayer("Default"));
        for (int i = 0; i < allCols.Length; i++)
        {
            ShipUnit shipScript = allCols[i].GetComponent<ShipUnit>();
            if (shipScript != null)
            {
                if (shipScript.faction == faction || GameController.instance.AlliancesCheck(faction, shipScript.faction))
                {
                    // Units whose transform has no parent are skipped, as are units whose parent
                    // is tagged Fighter.
                    if (shipScript.transform.parent != null && shipScript.transform.parent.tag != "Fighter")
                        alliedUnitsNearbyShipUnitsScripts.Add(shipScript);
                }                
            }
        }
    }

    private void ReplenishNearbyUnits()
    {
        for (int i = 0; i < alliedUnitsNearbyShipUnitsScripts.Count; i++)
        {
            // One marine per unit per pass, never above the original count: a unit at 3 of 5
            // reaches 4 now and 5 after the next pass, 10 seconds later.
            if (alliedUnitsNearbyShipUnitsScripts[i].amountMarines < alliedUnitsNearbyShipUnitsScripts[i].amountMarinesOriginal)
            {
                alliedUnitsNearbyShipUnitsScripts[i].amountMarines++;
                alliedUnitsNearbyShipUnitsScripts[i].UpdateMarinesBar();
                GameObject pe = Instantiate(BoltPoolManager.instance.marineCloneEffect);
                pe.transform.position = alliedUnitsNearbyShipUnitsScripts[i].marinesBar.transform.position;
                // The effect's lifetime matches the scan interval, so it lasts until the next
                // pass.
                pe.GetComponent<ParticleSystemAutoDestroy>().duration = scanTime;
            }

        }
    }
}
