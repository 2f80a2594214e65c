using UnityEngine;

public class PlayerFighterAI : ShipAI
{

	public override void Awake ()
	{
        base.Awake();
        // Set after base.Awake so this faction wins over any set there.
        faction = GameController.Faction.Player;
	}

	// Use this for initialization
	public override void Start ()
	{
        base.Start();
        // Runs after base.Start so the base setup cannot undo the override.
        OverrideAllTurretScans();
	}


	
	// Update is called once per frame
	public override void Update ()
	{
        base.Update();
	    
	}
}
