// Stand-in for Unity's UI package (UnityEngine.UI Text, Image, Button, Slider): components that keep
// their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>value stays between minValue and maxValue, as Unity's slider keeps it.</summary>
    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1f;
        float current;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}
