/*
 * Handles the "back" action for the menu scenes: Escape or a UI call to OnClickBack closes the
 * innermost open panel or leaves the current scene. Awake stores the active scene and registers
 * the component in a static field. OnClickBack branches on that scene's name, and on StarMap and
 * MainMenu it hides the first open panel it finds before falling back to loading another scene or
 * asking to quit. Every call ends with the close-screen sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GeneralMenuInputController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last component to wake is the one other scripts reach.
    /// </summary>
    public static GeneralMenuInputController instance;

    /// <summary>
    /// Read once in Awake; OnClickBack compares against this stored scene rather than querying it
    /// again.
    /// </summary>
    Scene scene;

	void Awake () {
        instance = this;
        scene = SceneManager.GetActiveScene();	
	}
	
	// Update is called once per frame
	void Update () {
        // Escape uses the same path as the back button, so both behave identically.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnClickBack();
        }
	}

    public void OnClickBack() {
       
        if (scene.name == "Skirmish") {
            SceneManager.LoadScene("LoadToMainMenu");
        }
        else if (scene.name == "StarMap") {

            // An open Permanence holder is closed first and the darkening panel refreshed; only a
            // second back press leaves the map.
            if (Permanence.instance != null) {
                if (Permanence.instance.holder.activeSelf) {
                    Permanence.instance.holder.SetActive(false);
                    MapMenuUIController.instance.SetDarkeningPanel();
                }
                else {
                    SceneManager.LoadScene("LoadToMainMenu");
                }
            }
            else {
                SceneManager.LoadScene("LoadToMainMenu");
            }        
        }
        else if (scene.name == "StoryScreen") {
            SceneManager.LoadScene("LoadToMainMenu");
        }
        else if (scene.name == "ScoreScreen") {
            SceneManager.LoadScene("StarMap");
        }
        else if (scene.name == "MainMenu" && MainMenuUI.instance != null) {
            // Panels are checked in this fixed order and only the first open one is handled:
            // holders 3 and 4 return to 2, while 2 and 5 return to 1.
            if (MainMenuUI.instance.itemHolder2.activeSelf) {
                MainMenuUI.instance.itemHolder2.SetActive(false);
                MainMenuUI.instance.itemHolder1.SetActive(true);
                MainMenuUI.instance.SetTitleImageColor();
            }
            else if (MainMenuUI.instance.itemHolder3.activeSelf) {
                MainMenuUI.instance.itemHolder3.SetActive(false);
                MainMenuUI.instance.itemHolder2.SetActive(true);
                MainMenuUI.instance.SetTitleImageColor();
            }
            else if (MainMenuUI.instance.itemHolder4.activeSelf) {
                MainMenuUI.instance.itemHolder4.SetActive(false);
                MainMenuUI.instance.itemHolder2.SetActive(true);
                MainMenuUI.instance.SetTitleImageColor();
            }
            else if (MainMenuUI.instance.itemHolder5.activeSelf) {
                MainMenuUI.instance.itemHolder5.SetActive(false);
                MainMenuUI.instance.itemHolder1.SetActive(true);
                MainMenuUI.instance.SetTitleImageColor();
            }
            else if (MainMenuUI.instance.optionsMenu.activeSelf) {
                // The key bindings panel saves all settings when closed; with no sub-panel open,
                // the OK handler closes the options menu itself.
                if (InGameOptionsScript.instance.pcBindsHolder.activeSelf) {
                    InGameOptionsScript.instance.pcBindsHolder.SetActive(false);
                    InGameOptionsScript.instance.SaveAllSettings();
                }
                else if (InGameOptionsScript.instance.screenSettingsMenu.activeSelf) {
                    InGameOptionsScript.instance.screenSettingsMenu.SetActive(false);
                }
                else {
                    InGameOptionsScript.instance.OnClickOKButton();
                }
            }
            else if (MainMenuUI.instance.languageMenuHolder.activeSelf) {
                LanguageMenu.instance.OnClickOkButton();
            }
            else if (MainMenuUI.instance.creditsWindow.activeSelf) {
                MainMenuUI.instance.OnClickCreditsExitButton();
            }
            else {
                // With nothing left open, back shows the quit confirmation instead of quitting.
                MainMenuUI.instance.quitGameConfirmationWindow.SetActive(true);
            }
        }
        // Also plays when the scene name matches no branch.
        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);
        
    }
}
