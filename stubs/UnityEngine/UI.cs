// Stand-in for Unity's UI (UnityEngine.UI), event system (UnityEngine.EventSystems) and UnityEvent:
// the components hold their values; pointer events are sent by the host's commands.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<Action> m_Calls = new List<Action>();
        public void AddListener(Action call) { m_Calls.Add(call); }
        public void Invoke() { foreach (Action a in m_Calls.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] readonly List<Action<T0>> m_Calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg) { foreach (Action<T0> a in m_Calls.ToArray()) a(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem s_Current;
        public static EventSystem current
        {
            // Found by a scene search on first use and kept until that object is destroyed,
            // whereas Unity sets current itself when an EventSystem is enabled.
            get { return s_Current ? s_Current : s_Current = Object.FindObjectOfType<EventSystem>(); }
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : Events.UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable, IEngineTick
    {
        [SerializeField] string m_Text = "";
        [NonSerialized] bool m_Focused;
        [NonSerialized] int m_FocusFrame;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public bool isFocused { get { return m_Focused; } }
        /// <summary>The host's focus: what a click in the field or ActivateInputField gives.</summary>
        public void SetFocus(bool focused) { m_Focused = focused; m_FocusFrame = Time.frameCount; }
        public void ActivateInputField() { SetFocus(true); }
        public void DeactivateInputField() { m_Focused = false; }

        /// <summary>Return in a field focused before this frame ends the edit: the field loses the focus.</summary>
        void IEngineTick.Tick(float dt)
        {
            if (m_Focused && m_FocusFrame != Time.frameCount && Input.GetKeyDown(KeyCode.Return)) m_Focused = false;
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public class GridLayoutGroup : Behaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing in this stub, while Unity marks the rect so that its layout is rebuilt in
        /// the next layout pass.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
