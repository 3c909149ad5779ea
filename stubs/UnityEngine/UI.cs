// Stand-in for Unity's UI, events and TextMesh Pro types (not Unity itself): they hold what the
// game writes to them; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
        internal UnityEvent Copy() => new UnityEvent { calls = new List<UnityAction>(calls) };
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        float current;
        /// <summary>
        /// Changing minValue or maxValue does not clamp value again here, as Unity's Slider does.
        /// </summary>
        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        /// <summary>Kept between minValue and maxValue; a change calls onValueChanged.</summary>
        public float value
        {
            get => current;
            set
            {
                var clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
