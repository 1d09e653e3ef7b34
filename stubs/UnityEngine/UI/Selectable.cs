// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, Scrollbar and ScrollRect (engine not available here): real click handling and listener lists.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        internal bool CanBeClicked => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>A click runs the listeners when the button is interactable, active and enabled.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanBeClicked) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>Setting a different value raises onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        /// <summary>A click flips isOn when the toggle is interactable, active and enabled.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanBeClicked) isOn = !isOn;
        }
    }

    public class Scrollbar : Selectable { }
    public class ScrollRect : UIBehaviour { }
}
