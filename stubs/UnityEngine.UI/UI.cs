// Stand-ins for Unity's UI components: plain state, nothing drawn.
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
        public float value;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
