using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records a faction base, its owning faction, required force strength and nearby capture points.
/// </summary>
public class FactionBaseInfo {
	public GameObject factionBase;
	public GameController.Faction ownedByFaction;
	public int unitForceStrengthNeeded;
	public List<GameObject> nearbyCapturePoints = new List<GameObject> ();
}
