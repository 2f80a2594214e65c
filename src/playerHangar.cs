/*
 * Hangar that, after the base Awake, takes its fighter turret from the first turret slot of the
 * PlayerFighterScript under hangarSelection.
 */
using UnityEngine;

public class playerHangar : Hangar
{
    private PlayerFighterScript playerFighterScript;

	public override void Awake ()
	{
        base.Awake();
        playerFighterScript = hangarSelection.GetComponentInChildren<PlayerFighterScript>();
        fighterTurret = playerFighterScript.turretSelection[0].GetComponent<Turret>();
	}

	public override void Start ()
	{
        base.Start();
	}
}
