// Stand-in for Unity's events, event system and UI components, written for this project: plain state
// that the game sets and reads; buttons and event triggers call their listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call set up in the scene or prefab: a method by name on a target object.</summary>
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object[] args;
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        protected void InvokeAll(object[] args)
        {
            foreach (var call in persistent.ToList())
                if (call.target != null) Engine.Call(call.target, call.method, call.args);
            foreach (var listener in listeners.ToList()) Engine.Guard(() => listener.DynamicInvoke(args));
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviour : MonoBehaviour { }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3 }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class Text : Graphic { public string text { get; set; } = ""; }
    public class Image : Graphic { public Sprite sprite { get; set; } }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>
    /// Any value is stored as given: unlike Unity's Slider, there is no minValue..maxValue clamp
    /// and no onValueChanged event.
    /// </summary>
    public class Slider : Selectable { public float value { get; set; } }
    public class InputField : Selectable { public string text { get; set; } = ""; }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical { get; set; } = true;
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class VerticalLayoutGroup : UIBehaviour { }
    public class CanvasScaler : UIBehaviour { public float matchWidthOrHeight { get; set; } }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out or drawn in the stand-in.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
