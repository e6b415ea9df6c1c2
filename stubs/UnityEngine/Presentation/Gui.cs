// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, Rect, Screen), and WWW: nothing is drawn and no connection is opened.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    // A button is clicked when the host's input script says so (Host.ClickGui) in the frame it is drawn.
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            return Host.TakeGuiClick(text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Host.TakeGuiClick(text);
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    // A request that has already failed: there is no network here.
    public class WWW
    {
        public WWW(string url)
        {
        }

        public string text { get { return ""; } }
    }
}
