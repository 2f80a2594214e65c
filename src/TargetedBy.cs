/*
 * Plain data holder pairing a faction with a unit tier.
 */
using UnityEngine;
using static EnemyAIController;
using static LevelData;

public class TargetedBy
{
    public GameController.Faction faction;
    public UnitTier unitTier;
}
