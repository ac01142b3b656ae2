// Stand-in for Unity's UnityEngine.UI (UGUI package): graphics (Image, RawImage, Text, Shadow),
// selectables (Button, Toggle, InputField, Dropdown), ScrollRect and CanvasScaler. They hold
// their state; nothing is drawn. Button and Toggle react to a pointer click (OnPointerClick)
// only while active, enabled and interactable, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Shadow : UIBehaviour { }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>Off when not interactable or when an enabled CanvasGroup above says so, as in Unity.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    /// <summary>
    /// Only a left click invokes onClick; Unity's Button also invokes it on a keyboard or gamepad
    /// submit event, which this stub does not handle.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        /// <summary>
        /// Null becomes "", but setting text raises no onValueChanged and applies no character
        /// limit or content validation, unlike Unity's InputField, which does.
        /// </summary>
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData
        {
            [SerializeField] private string m_Text;
            public OptionData() { }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        /// <summary>
        /// The value is stored unclamped (5 with two options stays 5) and no onValueChanged is
        /// raised; Unity's Dropdown clamps it to the option range and raises that event when it
        /// changes.
        /// </summary>
        public int value { get { return m_Value; } set { m_Value = value; RefreshShownValue(); } }

        protected virtual void Start() { RefreshShownValue(); }

        public void RefreshShownValue()
        {
            // An index at or past options.Count shows an empty caption here; Unity clamps the
            // index and shows the last option's text.
            if (m_CaptionText != null)
                m_CaptionText.text = m_Value < m_Options.Count && m_Options[m_Value] != null ? m_Options[m_Value].text : "";
        }
    }

    /// <summary>
    /// Dragging moves the content by the pointer's movement on the enabled axes (no inertia or
    /// elasticity). The normalized position is worked out from the content and viewport rects.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;
        private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        private RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public float horizontalNormalizedPosition
        {
            get
            {
                var view = viewRect;
                if (m_Content == null || view == null) return 0f;
                Rect v = view.rect;
                Rect c = m_Content.rect;
                Vector3 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMin, c.yMin, 0f)));
                Vector3 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMax, c.yMax, 0f)));
                float cMin = Mathf.Min(a.x, b.x), cSize = Mathf.Abs(b.x - a.x);
                if (cSize <= v.width) return v.xMin > cMin ? 1f : 0f;
                return (v.xMin - cMin) / (cSize - v.width);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStart = eventData.position;
            m_ContentStart = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || m_Content == null) return;
            // The pointer delta in screen pixels goes straight into anchoredPosition; Unity
            // converts the pointer positions into the viewport's local space first, so the results
            // differ on a scaled canvas.
            Vector2 d = eventData.position - m_PointerStart;
            if (!m_Horizontal) d.x = 0f;
            if (!m_Vertical) d.y = 0f;
            m_Content.anchoredPosition = m_ContentStart + d;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
    }

    public class CanvasScaler : UIBehaviour { }
}
