// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup and Slider (Unity UI package, not available
// here): they keep their state and fire their events; the host's taps reach them through OnPointerClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public Graphic targetGraphic
        {
            // Falls back to the object's own Graphic when none is assigned, where Unity's getter
            // gives only the assigned one, or null.
            get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        // A button made in the editor carries an Image as its target graphic; one is added if the object lacks it.
        public Image image
        {
            // Unity's getter adds nothing and only casts the target graphic.
            get { if (targetGraphic == null) m_TargetGraphic = gameObject.AddComponent<Image>(); return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Neither the pressed mouse button nor a CanvasGroup that forbids interaction is
            // checked here, though Unity's Button checks both.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool m_IsOn;
        private ToggleGroup m_Group;

        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_IsOn && InActiveGroup()) m_Group.NotifyToggleOn(this);
            }
        }

        private bool InActiveGroup() { return m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled; }

        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (InActiveGroup() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            if (m_IsOn == value) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, the mouse button and any CanvasGroup are not checked here, unlike
            // Unity.
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private bool m_AllowSwitchOff;

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        // The group's members are the active toggles that name it as their group.
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in FindObjectsOfType<Toggle>())
                if (t != toggle && t.group == this) t.isOn = false;
        }

        internal bool AnyTogglesOn()
        {
            foreach (Toggle t in FindObjectsOfType<Toggle>())
                if (t.group == this && t.isOn) return true;
            return false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get { return m_Value; } set { Set(value); } }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
