// Stand-in for Unity's UI (UnityEngine.UI): the widgets hold what the scripts set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        /// <summary>
        /// Not clamped here, unlike Unity's Slider, which keeps value within its min and max.
        /// </summary>
        public float value;
    }
}
