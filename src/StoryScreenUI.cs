/*
 * Steps through the story screen: the first Continue replaces the first text with the second, and
 * the next Continue loads the StarMap scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoryScreenUI : MonoBehaviour {
    public enum StoryStage { Stage0, Stage1, Stage2, Stage3, Stage4, Stage5 }
    public static StoryScreenUI instance;
    public StoryStage storyStage;
    public GameObject continueButton, storyText1, storyText2;

    void Awake() {
        instance = this;
        // Restores normal time speed on entering this scene and keeps the device screen from
        // sleeping.
        Time.timeScale = 1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    void Start() {
        if (Application.isMobilePlatform && SystemInfo.deviceType == DeviceType.Handheld) {
            SetMobileButtonPositions();
        }
        storyText1.SetActive(true);
    }
    public void OnClickContinue() {
        if (storyStage == StoryStage.Stage0) {
            storyText1.SetActive(false);
            storyText2.SetActive(true);
        }
        else if (storyStage == StoryStage.Stage1) {
            SceneManager.LoadScene("StarMap");
        }
        // The stage advances after either branch. Stages past Stage1 match no branch, so later
        // clicks do nothing.
        storyStage++;
    }
    void SetMobileButtonPositions() {
        // On handheld devices the Continue button is enlarged to 260 by 70 units.
        Vector2 buttonSize = new Vector2(260f, 70f);
        continueButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
    }
}
