// Stand-in for UnityEngine.EventSystems.EventSystem, BaseEventData, PointerEventData and RaycastResult
// (Unity UI package, not available here): the UI raycast hits only the object that the host pressed.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();
        private static EventSystem s_Lazy;
        private GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(e => e == null);
                if (s_Enabled.Count > 0) return s_Enabled[s_Enabled.Count - 1];
                // With no enabled EventSystem, this stub creates one on a new object and keeps it,
                // where Unity's current gives null.
                if (s_Lazy == null) s_Lazy = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Lazy;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        protected override void OnEnable() { s_Enabled.Remove(this); s_Enabled.Add(this); }
        protected override void OnDisable() { s_Enabled.Remove(this); }

        /// <summary>
        /// This only stores the object; Unity also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject target = Input.PointerTarget;
            if (target == null || !target.activeInHierarchy) return;
            Graphic graphic = target.GetComponent<Graphic>();
            if (graphic != null && graphic.enabled && graphic.raycastTarget)
                raycastResults.Add(new RaycastResult { gameObject = target });
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
        public bool dragging { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
