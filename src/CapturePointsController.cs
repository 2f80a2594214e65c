/*
 * Sets up every direct child as a capture point and holds the shared tuning values. Awake collects
 * the children into capturePoints, then copies colors into each CapturePointScript, then copies
 * ranges and timings and rolls a random type, owner and guardian garrison for each. The order
 * matters: the color pass resets assetColor to neutral, and the later type roll overwrites it with
 * guardianColor for guardian-owned points. ReloadSettingsAfterLoadGame re-applies the tuning
 * values without rerolling, rebuilds guardian traps from the saved tier and refreshes colors.
 * Every child must carry a CapturePointScript.
 */
using System.Collections.Generic;
using UnityEngine;

public class CapturePointsController : MonoBehaviour
{
    public static CapturePointsController instance;

    public float captureTime;

    public Color neutralColor;
    public Color playerColor;
    public Color enemyColor;
    public Color alliedColor;
    public Color schillaeColor;
    public Color trolgarColor;
    public Color celestialColor;
    public Color unknownColor;
    public Color wandererColor;
    public Color guardianColor;

    /// <summary>
    /// Income rates per second; the capture point canvas displays them multiplied by 60.
    /// </summary>
    public float strdCapturePointCashPerSecond = 1f;
    public float specCapturePointCashPerSecond = 2f;

    public float upgrBonusPerSecondStrd = 0.1f;
    public float upgrBonusPerSecondSpec = 0.15f;

    /// <summary>
    /// Copied into each capture point during Awake and on reload, so changes made here in between
    /// reach capture points only through ReloadSettingsAfterLoadGame.
    /// </summary>
    public float captureRange = 2f;
    public float nearbyCapturePointVicinityRange = 10f;
    public float nearbyVicinityRange = 6f;

    public float scanTime = 2f;

    /// <summary>
    /// Filled in Awake in hierarchy order with every direct child.
    /// </summary>
    public List<GameObject> capturePoints = new List<GameObject>();

    void Awake()
    {
        instance = this;
        GetAllCapturePoints();
        SetCapturePointColors();
        SetSettingsForCapturePoints();
    }

    void SetCapturePointColors()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Every point starts neutral-colored; SetCapturePointType later gives guardian-owned
            // points the guardian color.
            transform.GetChild(i).GetComponent<CapturePointScript>().assetColor = neutralColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().neutralColor = neutralColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().enemyColor = enemyColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().playerColor = playerColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().schillaeColor = schillaeColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().trolgarColor = trolgarColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().celestialColor = celestialColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().wandererColor = wandererColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().unknownColor = unknownColor;
            transform.GetChild(i).GetComponent<CapturePointScript>().guardianColor = guardianColor;
        }
    }

    void GetAllCapturePoints()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            capturePoints.Add(transform.GetChild(i).gameObject);
        }
    }

    void SetSettingsForCapturePoints()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var capturePointScript = transform.GetChild(i).GetComponent<CapturePointScript>();

            capturePointScript.nearbyCapturePointVicinityRange = nearbyCapturePointVicinityRange;
            capturePointScript.nearbyVicinityRange = nearbyVicinityRange;
            capturePointScript.captureRange = captureRange;
            capturePointScript.captureTime = captureTime;
            capturePointScript.scanTime = scanTime;

            // The type is rolled before the rates below, so each point receives the rates of its
            // rolled type.
            SetCapturePointType(capturePointScript);

            // Two independent checks; a point of any other type keeps whatever rates it already
            // had.
            if (capturePointScript.capturePointType == CapturePointScript.CapturePointType.Standard)
            {
                capturePointScript.cashPerSecond = strdCapturePointCashPerSecond;
                capturePointScript.upgrPerSecond = upgrBonusPerSecondStrd;
            }

            if(capturePointScript.capturePointType == CapturePointScript.CapturePointType.Special)
            {
                capturePointScript.cashPerSecond = specCapturePointCashPerSecond;
                capturePointScript.upgrPerSecond = upgrBonusPerSecondSpec;
            }
        }
    }

    /// <summary>
    /// Does not call SetCapturePointType, so the loaded type and owner are kept; only tuning
    /// values, guardian traps and colors are rebuilt.
    /// </summary>
    public void ReloadSettingsAfterLoadGame()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var capturePointScript = transform.GetChild(i).GetComponent<CapturePointScript>();

            capturePointScript.nearbyCapturePointVicinityRange = nearbyCapturePointVicinityRange;
            capturePointScript.nearbyVicinityRange = nearbyVicinityRange;
            capturePointScript.captureRange = captureRange;
            capturePointScript.captureTime = captureTime;
            capturePointScript.scanTime = scanTime;

            if (capturePointScript.capturePointType == CapturePointScript.CapturePointType.Standard)
            {
                capturePointScript.cashPerSecond = strdCapturePointCashPerSecond;
                capturePointScript.upgrPerSecond = upgrBonusPerSecondStrd;
            }

            if (capturePointScript.capturePointType == CapturePointScript.CapturePointType.Special)
            {
                capturePointScript.cashPerSecond = specCapturePointCashPerSecond;
                capturePointScript.upgrPerSecond = upgrBonusPerSecondSpec;
            }

            if(capturePointScript.ownedByFaction == GameController.Faction.Guardian)
            {
                // A new trap is loaded from Resources, placed on the capture point and parented to
                // it, replacing the guardianTrap reference.
                capturePointScript.guardianTrap = Instantiate(Resources.Load("RandomEvents/GuardianTrap")) as GameObject;
                capturePointScript.guardianTrap.transform.position = capturePointScript.transform.position;
                capturePointScript.guardianTrap.transform.SetParent(capturePointScript.transform);
                capturePointScript.guardianTrap.GetComponent<UnitSpawn>().isGuardingCapturePoint = true;

                // Restores the tier recorded by SetCapturePointType so the rebuilt garrison
                // matches the saved one.
                capturePointScript.guardianTrap.GetComponent<UnitSpawn>().spawnTierLevel = capturePointScript.savedGuardianSpawnTierLevel;
            }

            // Colors are refreshed after the owner is settled so they match the loaded faction.
            capturePointScript.SetAssetColor();
            capturePointScript.SetBuildTurretTintColor();
        }
    }

    void SetCapturePointType(CapturePointScript capturePointScript)
    {
        if(LevelData.instance != null && LevelData.instance.gameCategory == LevelData.GameCategory.Tutorial)
        {
            // Random.Range with ints excludes the maximum, so this yields 0 or 1, giving Special
            // or Standard at even odds; tutorial points are always neutral and never get a trap.
            var randomNumber = Random.Range(0, 2);

            if (randomNumber == 1)
            {
                capturePointScript.capturePointType = CapturePointScript.CapturePointType.Special;
                capturePointScript.ownedByFaction = GameController.Faction.Neutral;
            }
            else if (randomNumber == 0)
            {
                capturePointScript.capturePointType = CapturePointScript.CapturePointType.Standard;
                capturePointScript.ownedByFaction = GameController.Faction.Neutral;
            }

            return; // Skip like normally as we don't need random CPs in the tutorial.
        }

        // Values 0 to 9: 8 and 9 (20%) give a Special guardian point, 4 to 7 (40%) a Standard
        // guardian point, and 0 to 3 (40%) a Standard neutral point.
        var randomTypeNumber = Random.Range(0, 10);

        if (randomTypeNumber >= 8)
        {
            capturePointScript.capturePointType = CapturePointScript.CapturePointType.Special;
            capturePointScript.ownedByFaction = GameController.Faction.Guardian;
            capturePointScript.assetColor = guardianColor;
        }
        else if (randomTypeNumber >= 4)
        {
            capturePointScript.capturePointType = CapturePointScript.CapturePointType.Standard;
            capturePointScript.ownedByFaction = GameController.Faction.Guardian;
            capturePointScript.assetColor = guardianColor;
        }
        else if (randomTypeNumber >= 0)
        {
            capturePointScript.capturePointType = CapturePointScript.CapturePointType.Standard;
            capturePointScript.ownedByFaction = GameController.Faction.Neutral;
        }

        if(capturePointScript.ownedByFaction == GameController.Faction.Guardian)
        {
            capturePointScript.guardianTrap = Instantiate(Resources.Load("RandomEvents/GuardianTrap")) as GameObject;
            capturePointScript.guardianTrap.transform.position = capturePointScript.transform.position;
            capturePointScript.guardianTrap.transform.SetParent(capturePointScript.transform);
            capturePointScript.guardianTrap.GetComponent<UnitSpawn>().isGuardingCapturePoint = true;

            // Special guardian points get tier 3 on Hard or Legend and tier 2 otherwise; without
            // LevelData the tier is left as the trap prefab sets it.
            if(capturePointScript.capturePointType == CapturePointScript.CapturePointType.Special)
            {
                // Level 3 Guardian Fortress on Hard/Legend, Level 2 Fortress on Easy/Medium
                if(LevelData.instance != null)
                {
                    if (LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Hard || LevelData.instance.mainDifficulty == LevelData.MainDifficulty.Legend)
                    {
                        capturePointScript.guardianTrap.GetComponent<UnitSpawn>().spawnTierLevel = 3;
                    }
                    else
                    {
                        capturePointScript.guardianTrap.GetComponent<UnitSpawn>().spawnTierLevel = 2;
                    }
                }
            }
            else // Capture Point is Standard
            {
                // Standard guardian points get tier 1 or 2 at even odds.
                var randomTierNumber = Random.Range(0, 2);

                if(randomTierNumber == 0)
                {
                    capturePointScript.guardianTrap.GetComponent<UnitSpawn>().spawnTierLevel = 1;
                }
                else
                {
                    capturePointScript.guardianTrap.GetComponent<UnitSpawn>().spawnTierLevel = 2;
                }
            }
        }
        // Neutral and tutorial points have no trap, so nothing is saved for them.
        if(capturePointScript.guardianTrap != null)
        {
            capturePointScript.savedGuardianSpawnTierLevel = capturePointScript.guardianTrap.GetComponent<UnitSpawn>().spawnTierLevel;
        }
    }
}
