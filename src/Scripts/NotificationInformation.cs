/*
 * Shows a modal notification panel with a localized title and body, whose body text is played by a
 * typewriter component. Awake publishes the static instance and caches the Localize components.
 * Start hides both the notification holder and the content. ActivateNotification pauses the game
 * and shows the content, and OnClickOkButton undoes this. A separate 15-second timer can hide the
 * holder on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class NotificationInformation : MonoBehaviour
{
    public static NotificationInformation instance = null;

    public GameObject contentHolder;
    public Text notificationTitleText;
    public Text notificationText;

    private Localize infoTextTitleLocalize;
    private Localize infoTextLocalize;

    void Awake()
    {
        instance = this;

        infoTextTitleLocalize = notificationTitleText.GetComponent<Localize>();
        infoTextLocalize = notificationText.GetComponent<Localize>();
    }

    void Start()
    {
        UIVisibilityManager.instance.notificationHolder.SetActive(false);
        contentHolder.SetActive(false);
    }

    public void ActivateNotification()
    {
        // A second call while the panel is showing does nothing, so the pause is requested only
        // once.
        if (contentHolder.activeSelf == true)
        {
            return;
        }

        PauseScript.instance.GuaranteedPause();
        contentHolder.SetActive(true);
        // The typewriter is reached through UIVisibilityManager's notificationInformation object,
        // not through this component's own notificationText field.
        UIVisibilityManager.instance.notificationInformation.GetComponent<NotificationInformation>().notificationText.GetComponent<UITextTypeWriter>().PlayObjectText();
    }

    public void SetNotificationInformationText(String infoTextLocalizeTerm, string infoTextTitleLocalizeTerm)
    {
        // A null or empty term leaves the previous text in place, so either part can be changed on
        // its own.
        if(!string.IsNullOrEmpty(infoTextTitleLocalizeTerm))
        {
            infoTextTitleLocalize.Term = infoTextTitleLocalizeTerm;
        }

        if(!string.IsNullOrEmpty(infoTextLocalizeTerm))
        {
            infoTextLocalize.Term = infoTextLocalizeTerm;
        }
    }

    public void OnClickOkButton()
    {
        // Cancels a pending DisableNotificationAfterTime timer, along with any other coroutine on
        // this component, so it cannot fire after the panel has closed.
        StopAllCoroutines();
        contentHolder.SetActive(false);
        UIVisibilityManager.instance.notificationHolder.SetActive(false);
        UIVisibilityManager.instance.SetDarkeningPanel();
        PauseScript.instance.UnPauseAndReturnToPrevious();
    }

    /// <summary>
    /// A parameterless wrapper, so it can be called without arguments, such as from a UI event.
    /// </summary>
    public void DisableNotificationAfterTime()
    {
        StartCoroutine(DisableNotificationAfterTime(15f));
    }

    IEnumerator DisableNotificationAfterTime(float secondsToWait)
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(secondsToWait);
        UIVisibilityManager.instance.notificationHolder.SetActive(false);
    }
}
