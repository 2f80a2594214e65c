/*
 * Plays a click sound on pointer down when a SoundManager exists, and tracks whether the pointer
 * is held. It expects a Button on the same object, which is read on every press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool _pressed;

    public PointerListener()
    {
    }

    /// <summary>
    /// Implement IPointerDownHandler interface method OnPointerDown.
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {

        if (SoundManager.instance != null)
        {
            SoundManager.instance.PlaySound(SoundManager.SoundClip.GeneralButtonClick);
        }

            UnityEngine.UI.Button button = gameObject.GetComponent<UnityEngine.UI.Button>();
            if (!button.IsActive() || !button.IsInteractable())
            {
                button.onClick.Invoke();
            }
            _pressed = true;

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressed = false;
    }
}
