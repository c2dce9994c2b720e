// Engine stand-in: UnityEngine.UI components (text, toggle, slider, raw image). They hold their values.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// Unlike Unity's Slider, setting minValue or maxValue does not re-clamp the current value;
        /// only the value setter clamps.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }
    }
}
