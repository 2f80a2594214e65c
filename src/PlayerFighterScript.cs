/*
 * Player-side fighter type that adds no members to FighterScript.
 */
using UnityEngine;

public class PlayerFighterScript : FighterScript
{
}
