/*
 * Turns a hex colour string into an opaque Color, and returns black when the text does not parse
 * as hex.
 */
using System.Globalization;
using System.Windows.Media;

namespace Telerik.QSF.WP
{
    internal static class ColorConverter
    {
        public static Color ConvertFromString(string argb)
        {
            uint value;
            if (uint.TryParse(argb.TrimStart('#', '0'), NumberStyles.HexNumber, null, out value))
            {
                uint alpha = 255u;
                // Each channel is cut to its byte, so for "#FF8000" red is 0xFF, green is 0xFF80 →
                // 0x80 and blue is 0x8000 → 0x00. Any alpha digits are dropped, and alpha is
                // always 255.
                uint red = value >> 16;
                uint green = value << 8 >> 16;
                uint blue = value << 16 >> 16;
                return Color.FromArgb((byte)alpha, (byte)red, (byte)green, (byte)blue);
            }

            return Colors.Black;
        }
    }
}
