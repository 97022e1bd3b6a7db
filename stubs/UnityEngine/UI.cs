// A stand-in for Unity's UI, not Unity: the UI components that the scripts call.
// Nothing is drawn: each keeps the state that the scripts set and read.
namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, setting value here neither clamps it to a range nor fires onValueChanged.
    /// </summary>
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
