// Stand-in for the Unity engine's UI and events (UnityEngine.UI, UnityEngine.Events) and the
// namespaces the project names without calling into (UnityEngine.SceneManagement,
// UnityEngine.EventSystems). Only what the project and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// A listener set in the scene: a method by name on a target, with a fixed argument or the
    /// event's own.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName, Object argument = null)
        {
            calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in calls.ToList())
            {
                if (call.target == null) continue;
                var m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(q => q.Name == call.methodName && q.GetParameters().Length == (call.argument != null ? 1 : args.Length));
                m.Invoke(call.target, call.argument != null ? new object[] { call.argument } : args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToList()) l();
        }
    }

    /// <summary>
    /// Only persistent listeners run here; Unity's UnityEvent&lt;T0&gt; also takes runtime
    /// listeners through AddListener, which this stub does not offer.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float fill = 1;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>
        /// Raises onValueChanged only when the value changes.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        [SerializeField] float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// Clamped to the range; raises onValueChanged only when the value changes.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(wholeNumbers ? (float)Math.Round(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text;
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// Only stores the number; Unity's ScrollRect moves its content to match it.
        /// </summary>
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.EventSystems
{
}
