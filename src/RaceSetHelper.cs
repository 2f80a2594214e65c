/*
 * Holds one public GameController.Faction field, with no behaviour of its own.
 */
using UnityEngine;


public class RaceSetHelper : MonoBehaviour 
{
	public GameController.Faction faction;
}
