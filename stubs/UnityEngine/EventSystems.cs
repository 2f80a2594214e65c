// Stand-in for Unity: the event system (UnityEngine.EventSystems). Plain data holders and the behaviour the game's code relies on.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        // Stand-in API: what the pointer is over. The host or a test fills it; RaycastAll reports its live, active objects in order.
        public static readonly List<GameObject> objectsUnderPointer = new List<GameObject>();

        private GameObject m_CurrentSelected;

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// Only stores the object; Unity also sends a deselect event to the old selection and a
        /// select event to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in objectsUnderPointer)
            {
                if (go != null && go.activeInHierarchy)
                {
                    raycastResults.Add(new RaycastResult { gameObject = go, screenPosition = eventData.position });
                }
            }
        }

        public bool IsPointerOverGameObject()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this), results);
            return results.Count > 0;
        }

        /// <summary>
        /// pointerId is ignored here; Unity checks that pointer's own position.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
