// Stand-in for UnityEngine.UI.ScrollRect and GridLayoutGroup (Unity UI package, not available here): they keep
// their state; no layout or scrolling physics is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private RectTransform m_Content;
        private Vector2 m_Velocity;
        private float m_VerticalNormalizedPosition = 1f;

        // A scroll view made in the editor holds its content in a child; one is made if none was assigned.
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    GameObject go = new GameObject("Content", typeof(RectTransform));
                    go.transform.SetParent(transform, false);
                    m_Content = (RectTransform)go.transform;
                }
                return m_Content;
            }
            set { m_Content = value; }
        }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }

        public void StopMovement() { m_Velocity = Vector2.zero; }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }
}
