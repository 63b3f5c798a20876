// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Text, Image and RawImage (Unity UI package, not available
// here): they keep their state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private Material m_Material;
        private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// The getter gives null when no material is set, where Unity's gives the graphic's default
        /// material.
        /// </summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private Type m_Type = Type.Simple;
        private FillMethod m_FillMethod = FillMethod.Radial360;
        private float m_FillAmount = 1f;
        private bool m_FillClockwise = true;
        private int m_FillOrigin;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }
}
