using UnityEngine;
using UnityEngine.EventSystems;

//Put on a UI element: hovering it shows its localized tooltip through MouseToolTip
public class UIToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string localizationTerm;

    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseToolTip.instance.currentUITooltip = this;
        MouseToolTip.instance.SetToolTip(localizationTerm);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MouseToolTip.instance.currentUITooltip == this)
        {
            MouseToolTip.instance.currentUITooltip = null;
            MouseToolTip.instance.DeactivateToolTip();
        }
    }
}
