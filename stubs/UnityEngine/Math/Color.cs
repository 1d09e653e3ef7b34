// Stand-in for UnityEngine's Color and ColorUtility (engine not available here).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        public override bool Equals(object other) => other is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public class ColorUtility
    {
        /// <summary>Parses "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA" (alpha defaults to 1). Colour names are not supported.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
            string h = htmlString.Substring(1);
            if (h.Length == 3 || h.Length == 4)
            {
                var s = new char[h.Length * 2];
                for (int i = 0; i < h.Length; i++) s[2 * i] = s[2 * i + 1] = h[i];
                h = new string(s);
            }
            if (h.Length != 6 && h.Length != 8) return false;
            if (!uint.TryParse(h, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            if (h.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        /// <summary>"RRGGBB" in upper-case hex, each channel clamped to 0..1 and rounded to 0..255.</summary>
        public static string ToHtmlStringRGB(Color color) => Byte(color.r).ToString("X2") + Byte(color.g).ToString("X2") + Byte(color.b).ToString("X2");

        static int Byte(float c) => (int)Math.Round(Math.Clamp(c, 0f, 1f) * 255f);
    }
}
