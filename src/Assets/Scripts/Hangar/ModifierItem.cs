/*
 * Plain data component holding a cost, two return percentages and four additive stat values, with
 * no behaviour of its own.
 */
using UnityEngine;

public class ModifierItem : MonoBehaviour
{
    public int cost;
    public float returnCashPercentage;
    public float returnUpgrPointsPercentage;
    public float additionalHull;
    public float additionalShield;
    public float additionalMaxEnergy;
    public float additionalEnergyRecharge;
}
