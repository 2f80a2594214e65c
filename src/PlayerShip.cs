/*
 * Player-side ship type that adds no members to ShipUnit.
 */
using UnityEngine;

public class PlayerShip : ShipUnit
{ 
}
