/*
 * Stores an RGB colour and renders it as a hex string for an HTML attribute: (255, 128, 0) gives
 * "#ff8000", including the surrounding double quotes.
 */
using System;

namespace HTMLExporter
{
    public class HTMLColour
    {
        private int r;
        private int g;
        private int b;

        public HTMLColour(int red, int green, int blue)
        {
            // Values above 255 are clamped, so 300 becomes 255.
            this.r = red < 256 ? red : 255;
            this.g = green < 256 ? green : 255;
            this.b = blue < 256 ? blue : 255;
        }

        public virtual string ToHTML()
        {
            return "\"#" + SafeStr(Convert.ToString(r, 16)) + SafeStr(Convert.ToString(g, 16))
                    + SafeStr(Convert.ToString(b, 16)) + "\"";
        }

        /// <summary>
        /// Pads a one-digit hex value to two digits, so 0 becomes "00" and 10 becomes "0a".
        /// </summary>
        private String SafeStr(String s)
        {
            if (s.Length == 1)
            {
                return "0" + s;
            }
            return s;
        }

        public static HTMLColour WhiteColour()
        {
            return new HTMLColour(255, 255, 255);
        }

        public static HTMLColour BlackColour()
        {
            return new HTMLColour(0, 0, 0);
        }
    }
}
