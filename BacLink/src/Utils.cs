/*
 * Converts between screen pixels and twips (1/1440 inch) with the resolution of a Graphics
 * surface, for the form layouts that were written in twips.
 */
using System;
using System.Drawing;

namespace BacLink
{
    /// <summary>
    /// Pixel and twip conversions along the X and Y axes.
    /// </summary>
    internal static class Utils
    {
        private const double TwipsPerInch = 1440d;

        /// <summary>Converts a horizontal pixel count to twips.</summary>
        public static int ConvertPixelsToXTwips(Graphics g, int pixels) => (int)Math.Round(pixels * TwipsPerInch / g.DpiX);

        /// <summary>Converts a vertical pixel count to twips.</summary>
        public static int ConvertPixelsToYTwips(Graphics g, int pixels) => (int)Math.Round(pixels * TwipsPerInch / g.DpiY);

        /// <summary>Converts a horizontal length in twips to pixels.</summary>
        public static int ConvertTwipsToXPixels(Graphics g, int twips) => (int)Math.Round(twips * g.DpiX / TwipsPerInch);

        /// <summary>Converts a vertical length in twips to pixels.</summary>
        public static int ConvertTwipsToYPixels(Graphics g, int twips) => (int)Math.Round(twips * g.DpiY / TwipsPerInch);
    }
}
