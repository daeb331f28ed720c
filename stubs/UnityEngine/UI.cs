// Stand-in for UnityEngine.UI widgets, UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.EventSystems
// (pointer handlers): the widgets keep what is set and draw nothing. A Toggle's isOn fires onValueChanged when
// it changes and switches off the other active toggles of its group; setting an InputField's text fires
// onValueChanged; onEndEdit and Button.onClick are fired by whoever plays the user (the start program, tests).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneFor(Func<Object, Object> remap);

        /// <summary>
        /// Used when an object is copied. Listeners whose target is a UnityEngine.Object are
        /// rebound to that target's copy, static ones are kept, and all others, such as lambdas
        /// capturing other state, are dropped. Unity copies only persistent listeners, not ones
        /// added with AddListener.
        /// </summary>
        internal static List<D> Remap<D>(List<D> calls, Func<Object, Object> remap) where D : Delegate
        {
            var list = new List<D>();
            foreach (D d in calls)
                if (d.Target is Object target) list.Add((D)Delegate.CreateDelegate(typeof(D), remap(target), d.Method));
                else if (d.Target == null) list.Add(d);
            return list;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveListener(UnityAction call) { _calls.Remove(call); }
        public void RemoveAllListeners() { _calls.Clear(); }
        public void Invoke() { foreach (UnityAction a in _calls.ToArray()) a(); }

        internal override UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var e = (UnityEvent)Activator.CreateInstance(GetType(), true);
            e._calls = Remap(_calls, remap);
            return e;
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _calls.Remove(call); }
        public void RemoveAllListeners() { _calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in _calls.ToArray()) a(arg0); }

        internal override UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var e = (UnityEvent<T0>)Activator.CreateInstance(GetType(), true);
            e._calls = Remap(_calls, remap);
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                // Turning a toggle off is never refused here, whereas Unity keeps the last toggle
                // of a group on unless that group allows switching off.
                if (_isOn == value) return;
                _isOn = value;
                if (value && group != null)
                    foreach (Toggle other in FindObjectsOfType<Toggle>())
                        if (other != this && other.group == group) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public void SetAllTogglesOff()
        {
            foreach (Toggle t in FindObjectsOfType<Toggle>()) if (t.group == this) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        float _value;
        /// <summary>
        /// Setting the value fires no event, since this Slider has no onValueChanged. Changing
        /// minValue or maxValue later does not clamp the value again, unlike Unity's Slider.
        /// </summary>
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1f;
    }

    public class VerticalLayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}
