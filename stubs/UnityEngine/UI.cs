// Stand-in for Unity's UI package, which cannot run here: the components hold their values and
// nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>Draw order; -1 as Unity gives for a graphic that is not drawn.</summary>
        public int depth { get { return -1; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
    }

    public class Image : Graphic { }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }
}
