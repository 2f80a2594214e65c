/*
 * Shows the cloud-save prompt once, after totalPlayTime passes 4800, and handles its yes and no
 * answers.
 */
using UnityEngine;

public class PopUpNotifications : MonoBehaviour
{
    public static PopUpNotifications instance;
    public GameObject cloudPopUp;

    private void Awake()
    {
        instance = this;
    }

	void Start ()
	{
        // The shown flag is saved at once so the prompt does not return in later sessions.
        if (GameStats.instance.totalPlayTime > 300*16 && !GameStats.instance.cloudPopUpShown)
	    {
	        cloudPopUp.SetActive(true);
	        GameStats.instance.cloudPopUpShown = true;
	        GameStats.instance.SaveDataToDisk();
	    }

    }
	
    public void OnClickCloudPopUpYes()
    {
        cloudPopUp.SetActive(false);
        MainMenuUI.instance.OnClickCloudSaveButton();
    }

    public void OnClickCloudPopUpNo()
    {
        cloudPopUp.SetActive(false);
    }
}
