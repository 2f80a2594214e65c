// Stand-in for Unity: uGUI components (UnityEngine.UI), Canvas and RectTransformUtility. Plain data holders and the behaviour the game's code relies on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public bool pixelPerfect;
        public bool overrideSorting;
        public int sortingOrder;
    }

    public static class RectTransformUtility
    {
        // The screen point meets the rectangle's plane (the overlay plane when cam is null); localPoint is in the rectangle's space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam != null)
            {
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            // This always returns true in the stub. Unity returns false when the screen ray misses
            // the rectangle's plane.
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color32(255, 255, 255, 255),
            highlightedColor = new Color32(245, 245, 245, 255),
            pressedColor = new Color32(200, 200, 200, 255),
            selectedColor = new Color32(245, 245, 245, 255),
            disabledColor = new Color32(200, 200, 200, 128),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        private float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Math.Clamp(value, 0f, 1f); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic;

        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        /// <summary>
        /// The stub returns only the field. Unity also returns false when a parent CanvasGroup
        /// blocks interaction.
        /// </summary>
        public bool IsInteractable() { return interactable; }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored, so any pointer button clicks the button. Unity reacts
            // only to the left button.
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;

        private bool m_IsOn;

        // As in Unity: turning a toggle on turns the others of its group off; the last one on stays on unless the group allows switching off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (group != null && group.IsActive() && IsActive())
                {
                    if (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button flips the toggle in this stub. Unity's toggle reacts only to the
            // left button.
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        // The toggles of this group that are active and enabled, as Unity registers them.
        private IEnumerable<Toggle> Toggles()
        {
            return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive());
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles().ToList())
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return Toggles().Where(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Toggles().ToList())
            {
                t.isOn = false;
            }
            allowSwitchOff = oldAllowSwitchOff;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();

        private float m_MinValue = 0f;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

        public float value { get { return m_Value; } set { Set(value); } }

        private void Set(float input)
        {
            float newValue = Math.Min(Math.Max(input, m_MinValue), m_MaxValue);
            if (m_WholeNumbers)
            {
                newValue = (float)Math.Round(newValue);
            }
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
    }

    [RequireComponent(typeof(RectTransform))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
