// Stand-in for the Unity engine's ColorUtility: parses #RGB, #RGBA, #RRGGBB, #RRGGBBAA and Unity's colour names.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        static readonly Dictionary<string, string> names = new Dictionary<string, string>
        {
            {"red", "ff0000"}, {"cyan", "00ffff"}, {"blue", "0000ff"}, {"darkblue", "0000a0"}, {"lightblue", "add8e6"},
            {"purple", "800080"}, {"yellow", "ffff00"}, {"lime", "00ff00"}, {"fuchsia", "ff00ff"}, {"white", "ffffff"},
            {"silver", "c0c0c0"}, {"grey", "808080"}, {"black", "000000"}, {"orange", "ffa500"}, {"brown", "a52a2a"},
            {"maroon", "800000"}, {"green", "008000"}, {"olive", "808000"}, {"navy", "000080"}, {"teal", "008080"},
            {"aqua", "00ffff"}, {"magenta", "ff00ff"},
        };

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string hex;
            if (htmlString[0] == '#') hex = htmlString.Substring(1);
            else if (!names.TryGetValue(htmlString.ToLowerInvariant(), out hex)) return false;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            if (hex.Length == 3 || hex.Length == 4)
            {
                if (hex.Length == 3) v = v << 4 | 0xf;
                color = new Color((v >> 12 & 0xf) / 15f, (v >> 8 & 0xf) / 15f, (v >> 4 & 0xf) / 15f, (v & 0xf) / 15f);
                return true;
            }
            if (hex.Length == 6 || hex.Length == 8)
            {
                if (hex.Length == 6) v = v << 8 | 0xff;
                color = new Color((v >> 24) / 255f, (v >> 16 & 0xff) / 255f, (v >> 8 & 0xff) / 255f, (v & 0xff) / 255f);
                return true;
            }
            return false;
        }
    }
}
