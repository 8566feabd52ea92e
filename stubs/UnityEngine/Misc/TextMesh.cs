// Stands in for UnityEngine.TextMesh, GUI/GUIStyle (immediate-mode labels) and ParticleSystem: they hold what is set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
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
        private static readonly List<string> labels = new List<string>();


        public static void Label(Rect position, string text) { labels.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
        public static void ClearLabels() { labels.Clear(); }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
