// Stand-in for the engine's UI components (UnityEngine.UI): text, image and button, holding what
// the scripts set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        /// <summary>The Image on the button's object.</summary>
        public Image image => GetComponent<Image>();
    }
}
