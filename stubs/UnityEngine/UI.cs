// The stand-in's UI: the slider and the text that the scripts set.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        /// <summary>
        /// Unity's Slider clamps value to maxValue; this field does not.
        /// </summary>
        public float maxValue, value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
