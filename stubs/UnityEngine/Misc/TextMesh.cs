// Stands in for UnityEngine.TextMesh, GUI/GUIStyle (immediate-mode labels) and ParticleSystem: they hold what is set; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class ParticleSystem : Component { }
}
