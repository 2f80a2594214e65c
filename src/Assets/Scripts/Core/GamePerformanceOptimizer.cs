/*
 * Holds scan intervals and their random spreads for player and enemy turrets, fighters and
 * revealers, read through the shared instance. Awake caps the frame rate at 60. On Windows, Linux
 * and macOS standalone players it also halves the player revealer interval and spread, so 1.0
 * becomes 0.5.
 */
using UnityEngine;

public class GamePerformanceOptimizer : MonoBehaviour
{
    public static GamePerformanceOptimizer instance;

    public float scanTimePlayerTurrets;
    public float randomizeScanPlayerTurrets;
    public float scanTimePlayerFighters;
    public float randomizeScanPlayerFighters;
    public float scanTimeEnemyTurrets;
    public float randomizeScanEnemyTurrets;
    public float scanTimeEnemyFighters;
    public float randomizeScanEnemyFighters;

    public float playerRevealerScanTime;
    public float randomizePlayerRevealerScanTime;

    public float revealerScanTime = 2;
    public float randomizeRevealerScan = 0.5f;

    void Awake()
    {
        instance = this;

        Application.targetFrameRate = 60;

        //lower revealer scan time on desktop players
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            playerRevealerScanTime = playerRevealerScanTime / 2;
            randomizePlayerRevealerScanTime = randomizePlayerRevealerScanTime / 2;
        }
    }
}
