/*
 * Shows and hides the targeting help panel, pausing the game while it is open and restoring the
 * previous state on OK; instance holds the most recently awoken copy.
 */
using UnityEngine;

public class HelpWindowsScript : MonoBehaviour
{
    public static HelpWindowsScript instance;

    public GameObject targetingHelp;

    void Awake()
    {
        instance = this;
    }

    public void OnClickOK()
    {
        targetingHelp.SetActive(false);
        PauseScript.instance.UnPauseAndReturnToPrevious();
    }

    public void OnClickTargetingHelp()
    {
        UIVisibilityManager.instance.helpMenu.SetActive(true);
        targetingHelp.SetActive(true);

        PauseScript.instance.GuaranteedPause();
    }
}
