/// <summary>
/// Serializable research state: improvement and damage-reduction factors, one text entry per
/// research type, a repair-drone flag and cash and marine bonuses.
/// </summary>
[System.Serializable]
public class SavedResearchController
{
	public float speedImprovementFactor;
	public float shieldImprovementFactor;
	public float hullImprovementFactor;
	/// <summary>
	/// The vision factor is the only whole-number factor.
	/// </summary>
	public int visionImprovementFactor;
	public float hullDmgReductionFactor;
	public float shieldDmgRectionFactor;

	/// <summary>
	/// Research entries are stored as text rather than as flags.
	/// </summary>
	public string engineMod;
	public string shieldMod;
	public string hullMod;
	public string improvedVision;
	public string improvedScrap;
	public string enhancedBuild;
	public string homingMod;
	public string rapidFireMod;
	public string areaOfEffectMod;
	public string marineTraining;
	public string advancedTurrets;
	public bool showRepairDrones;

	public float researchCashUpgrdBonus;
	public float marineAttackBonus;
	public float marineDefenseBonus;

	public SavedResearchController() {}
}
