using UnityEngine;

//Pauses the game and sets its speed through Time.timeScale; sits on the GameController object
public class PauseScript : MonoBehaviour {

    public static PauseScript instance;

    public enum GameSpeed { Paused, Normal, twoX, fourX }
    public GameSpeed gameSpeed = GameSpeed.Normal;

    public float slowMotionTimeScale = 0.25f;

    private GameSpeed speedBeforePause = GameSpeed.Normal;

    void Awake() {
        instance = this;
    }

    //applies gameSpeed to Time.timeScale
    public void SetGameSpeed() {
        if (gameSpeed == GameSpeed.Paused) {
            Time.timeScale = 0;
        } else if (gameSpeed == GameSpeed.Normal) {
            Time.timeScale = 1;
        } else if (gameSpeed == GameSpeed.twoX) {
            Time.timeScale = 2;
        } else if (gameSpeed == GameSpeed.fourX) {
            Time.timeScale = 4;
        }
    }

    //the pause key: pauses, or returns to the speed the game had before the pause
    public void TogglePause() {
        if (gameSpeed == GameSpeed.Paused) {
            gameSpeed = speedBeforePause;
        } else {
            speedBeforePause = gameSpeed;
            gameSpeed = GameSpeed.Paused;
        }
        SetGameSpeed();
        UIVisibilityManager.instance.gamePausedText.SetActive(gameSpeed == GameSpeed.Paused);
    }

    //pauses for a menu or a message; while already paused it keeps the speed to return to
    public void GuaranteedPause() {
        if (gameSpeed != GameSpeed.Paused) {
            speedBeforePause = gameSpeed;
            gameSpeed = GameSpeed.Paused;
        }
        SetGameSpeed();
    }

    public void UnPauseAndReturnToPrevious() {
        if (gameSpeed == GameSpeed.Paused) {
            gameSpeed = speedBeforePause;
        }
        SetGameSpeed();
    }

    //slows the game down while the player picks an ability's target
    public void SlowMotion(bool slowMotion) {
        if (slowMotion && gameSpeed != GameSpeed.Paused) {
            Time.timeScale = slowMotionTimeScale;
        } else {
            SetGameSpeed();
        }
    }
}
