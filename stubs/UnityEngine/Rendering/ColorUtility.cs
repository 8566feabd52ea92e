// Stands in for UnityEngine.ColorUtility: reads HTML colour strings into Color.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        private static readonly string[] Names = { "red", "cyan", "blue", "darkblue", "lightblue", "purple", "yellow", "lime", "fuchsia", "white", "silver", "grey", "black", "orange", "brown", "maroon", "green", "olive", "navy", "teal", "aqua", "magenta" };
        private static readonly string[] Hex = { "ff0000", "00ffff", "0000ff", "0000a0", "add8e6", "800080", "ffff00", "00ff00", "ff00ff", "ffffff", "c0c0c0", "808080", "000000", "ffa500", "a52a2a", "800000", "008000", "808000", "000080", "008080", "00ffff", "ff00ff" };

        // "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();
            if (!s.StartsWith("#"))
            {
                int i = System.Array.IndexOf(Names, s.ToLowerInvariant());
                if (i < 0) return false;
                s = "#" + Hex[i];
            }
            s = s.Substring(1);
            if (s.Length == 3 || s.Length == 4)
            {
                string e = string.Empty;
                foreach (char c in s) e += new string(c, 2);
                s = e;
            }
            if (s.Length != 6 && s.Length != 8) return false;
            uint v;
            if (!uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
            if (s.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }
}
