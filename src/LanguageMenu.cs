/*
 * Controls the language selection panel. Opening it highlights the button for the language I2
 * Localization reports as current. OK hides the panel, plays a close sound and has MainMenuUI
 * update its darkening panel. Highlighting first paints every button in nonSelectedColor, then
 * paints at most one in selectedColor by exact match on the language name, so an unlisted name
 * leaves none highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LanguageMenu : MonoBehaviour {

    public static LanguageMenu instance;

    public GameObject languageMenuHolder;
    public GameObject englishButton;
    public GameObject russianButton;
    public GameObject germanButton;
    public GameObject portugeseButton;
    public GameObject italianButton;
    public GameObject spanishButton;
    public GameObject frenchButton;
    public GameObject chineseButton;

    public Color nonSelectedColor;
    public Color32 selectedColor;

    void Awake()
    {
        // Global access point; a later Awake replaces the reference.
        instance = this;
    }

    /// <summary>
    /// Refreshes the highlight before playing the click sound, so the menu reflects the language
    /// active at that moment.
    /// </summary>
    public void OnClickLanguageButton()
    {
        SetHighlightBasedOnCurrentLanguage();

        SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
    }

    public void OnClickOkButton()
    {
        languageMenuHolder.SetActive(false);

        SoundManager.instance.PlaySound(SoundManager.SoundClip.CloseScreen);

        MainMenuUI.instance.SetDarkeningPanel();
    }

    /// <summary>
    /// The names must match I2's language names exactly, e.g. "English (United States)" rather than
    /// "English", or no button lights up.
    /// </summary>
    public void SetHighlightBasedOnCurrentLanguage()
    {
        ResetAllButtons();

        if (LocalizationManager.CurrentLanguage == "English (United States)")
        {
            englishButton.GetComponent<Image>().color = selectedColor;
        }
        else if (LocalizationManager.CurrentLanguage == "Russian")
        {
            russianButton.GetComponent<Image>().color = selectedColor;
        }
        else if (LocalizationManager.CurrentLanguage == "German")
        {
            germanButton.GetComponent<Image>().color = selectedColor;
        }
        else if (LocalizationManager.CurrentLanguage == "Portuguese")
        {
            portugeseButton.GetComponent<Image>().color = selectedColor;
        }
        else if (LocalizationManager.CurrentLanguage == "Italian")
        {
            italianButton.GetComponent<Image>().color = selectedColor;
        }
        else if (LocalizationManager.CurrentLanguage == "Spanish")
        {
            spanishButton.GetComponent<Image>().color = selectedColor;
        }
        else if (LocalizationManager.CurrentLanguage == "French")
        {
            frenchButton.GetComponent<Image>().color = selectedColor;
        }
        else if (LocalizationManager.CurrentLanguage == "Chinese (Simplified)")
        {
            chineseButton.GetComponent<Image>().color = selectedColor;
        }
    }

    /// <summary>
    /// Every button must carry an Image component for these colour assignments to work.
    /// </summary>
    void ResetAllButtons()
    {
        englishButton.GetComponent<Image>().color = nonSelectedColor;
        russianButton.GetComponent<Image>().color = nonSelectedColor;
        germanButton.GetComponent<Image>().color = nonSelectedColor;
        portugeseButton.GetComponent<Image>().color = nonSelectedColor;
        italianButton.GetComponent<Image>().color = nonSelectedColor;
        spanishButton.GetComponent<Image>().color = nonSelectedColor;
        frenchButton.GetComponent<Image>().color = nonSelectedColor;
        chineseButton.GetComponent<Image>().color = nonSelectedColor;
    }
}
