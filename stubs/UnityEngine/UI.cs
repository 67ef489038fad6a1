// Stand-in for Unity UI, its events and TextMeshPro (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, TMPro): not Unity. The widgets hold their state; the example wires
// their events as a scene would.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener) => listeners.Add(listener);

        public void Invoke(T value) => listeners.ForEach(l => l(value));
    }

    /// <summary>
    /// Listeners here take one argument, which Invoke() passes as null; Unity's UnityEvent takes
    /// listeners with no argument.
    /// </summary>
    public class UnityEvent : UnityEvent<object>
    {
        public void Invoke() => Invoke(null);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    /// <summary>A click reaches onClick only while the button is interactable.</summary>
    public class Button : Behaviour
    {
        /// <summary>
        /// Nothing in this stub checks interactable before onClick; in Unity a click on a Button
        /// that is not interactable does not invoke onClick.
        /// </summary>
        public bool interactable = true;
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float current;

        /// <summary>Kept between minValue and maxValue; a change is sent to onValueChanged.</summary>
        public float value
        {
            get => current;
            set
            {
                value = Math.Clamp(value, minValue, maxValue);
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Toggle : Behaviour
    {
        public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (value != on)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;

        public void SetText(string value) => text = value;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Behaviour
    {
        public readonly UnityEvent<string> onValueChanged = new UnityEvent<string>();
        private string current = "";

        /// <summary>A change is sent to onValueChanged.</summary>
        public string text
        {
            get => current;
            set
            {
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void SetTextWithoutNotify(string value) => current = value ?? "";
    }
}
