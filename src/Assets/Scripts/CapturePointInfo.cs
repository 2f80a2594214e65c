/*
 * Holds one capture point's data: its status, type, owner and capturer, distances, force strength
 * tallies, threat counts by tier and lists of nearby bases, ships and other points. It has no
 * methods, so the code that creates it sets and reads every value.
 */
using UnityEngine;
using System.Collections.Generic;

public class CapturePointInfo  {
	public CapturePointStatus capturePointStatus;
	public GameObject capturePoint;
	public CapturePointScript.CapturePointType capturePointType;
	public GameController.Faction ownedByFaction;
	public GameController.Faction isBeingCapturedBy;
	public bool targetedByOurFaction = false;
	public float distanceToBase;
	public float distanceToClosestThreatPoint;
	/// <summary>
	/// The three force strength fields start at zero, and nothing in this class keeps the Total
	/// field equal to the other two.
	/// </summary>
	public int unitForceStrengthNeeded = 0;
	public int unitForceStrengthNeededTargeted = 0;
	public int unitForceStrengthNeededTotal = 0;
	public int unitForceStrengthPresent = 0;
	public int totalAmountUnitsPresent = 0;
	public int tier1Threats = 0;
	public int tier2Threats = 0;
	public int tier3Threats = 0;
	public int tier4Threats = 0;
	public int tier5Threats = 0;
	public int tier6Threats = 0;
	public int nearbyTotalAmountStations = 0;
	public List<GameObject> closeToFactionBases = new List<GameObject> ();
	public List<GameObject> ownFactionShipsNear = new List<GameObject> ();
	public List<GameObject> otherFactionShipsNear = new List<GameObject> ();
	public List<GameObject> otherCapturePointsNearby = new List<GameObject> ();
	public List<CapturePointInfo> otherCapturePointInfoObjectsNearby = new List<CapturePointInfo> ();

	/// <summary>
	/// Declared in the order NotAtRisk, AtRisk, IncomingThreat, so their underlying values are 0, 1
	/// and 2.
	/// </summary>
	public enum CapturePointStatus {
		NotAtRisk,
		AtRisk,
		IncomingThreat,
	}
}
