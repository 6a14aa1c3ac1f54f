// Stand-ins for Unity's UI components: plain state, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Font font;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public readonly SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>
        /// A change raises onValueChanged, as dragging the slider does.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                if (current == value) return;
                // The value is not clamped here, unlike Unity, which keeps it between minValue and
                // maxValue (0 to 1 by default).
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public class SliderEvent
        {
            readonly List<Action<float>> listeners = new List<Action<float>>();

            public void AddListener(Action<float> call) { listeners.Add(call); }

            internal void Invoke(float value) { foreach (Action<float> call in listeners) call(value); }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
