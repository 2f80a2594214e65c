using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//Types out the Text it sits on letter by letter, in unscaled time so that it also runs while the game is paused
public class UITextTypeWriter : MonoBehaviour
{
    public float letterDelay = 0.02f;

    private Text text;
    private string fullText;
    private Coroutine writer;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void OnEnable()
    {
        PlayObjectText();
    }

    //a writer stopped by hiding its object leaves the whole text, so a new text set while hidden is the one typed next
    void OnDisable()
    {
        StopTextWriter();
    }

    public void PlayObjectText()
    {
        string current = text.text;
        StopTextWriter();
        // If the old text starts with what is shown, the shown text is a partial typing of it and
        // is kept; otherwise the Text was changed from outside and that becomes the text to type.
        fullText = (fullText != null && fullText.StartsWith(current, System.StringComparison.Ordinal)) ? text.text : current;
        writer = StartCoroutine(PlayText());
    }

    //shows the whole text at once
    public void StopTextWriter()
    {
        if (writer != null)
        {
            StopCoroutine(writer);
            writer = null;
            text.text = fullText;
        }
    }

    IEnumerator PlayText()
    {
        text.text = "";
        foreach (char letter in fullText)
        {
            text.text += letter;
            yield return new WaitForSecondsRealtime(letterDelay);
        }
        // Cleared on finishing so a later StopTextWriter does not write fullText over the Text.
        writer = null;
    }
}
