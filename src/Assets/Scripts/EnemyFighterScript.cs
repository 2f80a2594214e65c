/*
 * Enemy-side fighter type that inherits all behaviour from FighterScript unchanged.
 */
using UnityEngine;

public class EnemyFighterScript : FighterScript
{

    public EnemyFighterScript()
    {

    }
} 
