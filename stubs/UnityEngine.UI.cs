// Stand-in for Unity's UI (namespace UnityEngine.UI): a Text keeps its text, an Image its sprite; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
