// Stand-in for Unity's UI components (UnityEngine.UI): the state that the scripts set, nothing drawn.
// Not Unity.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;

        public void SetNativeSize()
        {
            if (texture != null) GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Gives the object's own Image here, while Unity's Button gives its target graphic as an
        /// Image.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }
}
