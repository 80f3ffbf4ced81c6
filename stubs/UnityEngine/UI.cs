// Stand-in for Unity's UI (UnityEngine.UI): Text and Image keep their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }
}
