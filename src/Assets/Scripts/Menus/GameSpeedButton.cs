/*
 * Cycles game speed from a button and keeps the button's icon in step. A click moves Paused to 1x,
 * 1x to 2x, and 4x to 1x. From 2x it goes to 4x, or back to 1x on handheld mobile devices. Each
 * step sets Time.timeScale, PauseScript's gameSpeed and the matching icon, and hides the paused
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSpeedButton : MonoBehaviour {

    public PauseScript.GameSpeed gameSpeed;
    public GameObject normalSpeedIcon;
    public GameObject twoXSpeedIcon;
    public GameObject fourXSpeedIcon;

    bool isMobile;

    void Start() {
        isMobile = false;
        // Both checks must pass; every other device counts as desktop and gets the 4x step.
        if(Application.isMobilePlatform && SystemInfo.deviceType == DeviceType.Handheld) { isMobile = true; }
    }

    /// <summary>
    /// The branches test the state before it is written, so each click advances exactly one step
    /// and the first matching branch wins.
    /// </summary>
    public void OnClickToggleSpeed() {

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);

        if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.Paused) {

            Time.timeScale = 1;
            SetFor1X();
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.Normal;
            UIVisibilityManager.instance.gamePausedText.SetActive(false);
        }
        else if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.Normal) {

            Time.timeScale = 2;
            SetFor2X();
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.twoX;
            UIVisibilityManager.instance.gamePausedText.SetActive(false);
        }
        else if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.twoX && isMobile) {

            Time.timeScale = 1;
            SetFor1X();
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.Normal;
            UIVisibilityManager.instance.gamePausedText.SetActive(false);
        }
        else if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.twoX && !isMobile) {

            Time.timeScale = 4;
            SetFor4X();
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.fourX;
            UIVisibilityManager.instance.gamePausedText.SetActive(false);
        }
        else if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.fourX) {

            Time.timeScale = 1;
            SetFor1X();
            PauseScript.instance.gameSpeed = PauseScript.GameSpeed.Normal;
            UIVisibilityManager.instance.gamePausedText.SetActive(false);
        }
    }

    /// <summary>
    /// Only syncs the icons to PauseScript's state, without touching timeScale; Paused shows the 1x
    /// icon.
    /// </summary>
    public void SetGameSpeedButtonUI() {

        if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.Paused) {

            SetFor1X();
        }
        else if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.Normal) {

            SetFor1X();
        }
        else if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.twoX) {

            SetFor2X();
        }
        else if (PauseScript.instance.gameSpeed == PauseScript.GameSpeed.fourX) {

            SetFor4X();
        }
    }

    public void SetDefault() {

        twoXSpeedIcon.SetActive(false);
        normalSpeedIcon.SetActive(true);
    }

    /// <summary>
    /// Each SetFor method hides the other two icons before showing its own, so exactly one stays
    /// visible.
    /// </summary>
    public void SetFor4X() {

        normalSpeedIcon.SetActive(false);
        twoXSpeedIcon.SetActive(false);
        fourXSpeedIcon.SetActive(true);
    }
    public void SetFor2X() {

        fourXSpeedIcon.SetActive(false);
        normalSpeedIcon.SetActive(false);
        twoXSpeedIcon.SetActive(true);
    }
    public void SetFor1X() {

        fourXSpeedIcon.SetActive(false);
        twoXSpeedIcon.SetActive(false);
        normalSpeedIcon.SetActive(true);
    }
}
