/*
 * Shows a localized tooltip panel and sets its anchor and pivot to the left or right edge, based
 * on where the mouse is. Awake caches the "BG" holder, its "Text" child and that child's Localize
 * component, and it publishes the component through the static instance. SetToolTip then sets the
 * term, shows the holder and picks a side. DeactivateToolTip only hides the holder.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MouseToolTip : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so callers must not use it before this object has woken.
    /// </summary>
    public static MouseToolTip instance = null;
    private GameObject toolTipText;
    private Localize tooltipLocalize;
    private GameObject tooltipHolder;
    private RectTransform rectTransform;

    public UIToolTip currentUITooltip;

    void Awake()
    {
        instance = this;

        rectTransform = GetComponent<RectTransform>();
        tooltipHolder = transform.Find("BG").gameObject;
        toolTipText = transform.Find("BG").Find("Text").gameObject;
        tooltipLocalize = toolTipText.GetComponent<Localize>();
    }

    public void SetToolTip(string localizationTerm)
    {
        // A null or empty term falls back to a fixed term so the panel never shows stale text.
        if(!string.IsNullOrEmpty(localizationTerm))
        {
            tooltipLocalize.Term = localizationTerm;
        }
        else
        {
            tooltipLocalize.Term = "UNIDENTIFIED ITEM";
        }

        tooltipHolder.SetActive(true);

        // Both pivot methods set anchorMin equal to anchorMax, so sizeDelta.x is the panel width.
        // Example: with a 1920-pixel screen and a 300-pixel panel, a mouse x up to 1620 picks the
        // left pivot, and a larger x picks the right pivot.
        if(Input.mousePosition.x <= Screen.width - rectTransform.sizeDelta.x)
        {
            SetForLeftPivot();
        }
        else
        {
            SetForRightPivot();
        }
    }

    public void DeactivateToolTip()
    {
        tooltipHolder.SetActive(false);
    }

    /// <summary>
    /// A left anchor and pivot makes the panel grow rightward from the parent's left edge,
    /// vertically centred.
    /// </summary>
    public void SetForLeftPivot()
    {
        rectTransform.anchorMin = new Vector2(0, 0.5f);
        rectTransform.anchorMax = new Vector2(0, 0.5f);
        rectTransform.pivot = new Vector2(0, 0.5f);
    }

    /// <summary>
    /// Mirrors the left version, so the panel grows leftward from the parent's right edge.
    /// </summary>
    public void SetForRightPivot()
    {
        rectTransform.anchorMin = new Vector2(1, 0.5f);
        rectTransform.anchorMax = new Vector2(1, 0.5f);
        rectTransform.pivot = new Vector2(1, 0.5f);
    }
}
