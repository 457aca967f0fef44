using System;
using System.Drawing;

namespace Elnenor.QuickCut.UI.Timeline
{
    /// <summary>
    /// Lighter and darker shades of the timeline colors
    /// </summary>
    public static class ColorUtils
    {
        /// <summary>
        /// A lighter shade of the color
        /// </summary>
        public static Color GetLightColor(Color color)
        {
            return GetLightColor(color, 20);
        }

        /// <summary>
        /// The color with amount added to its red, green and blue, up to white
        /// </summary>
        public static Color GetLightColor(Color color, int amount)
        {
            return Color.FromArgb(color.A,
                                  Math.Min(255, color.R + amount),
                                  Math.Min(255, color.G + amount),
                                  Math.Min(255, color.B + amount));
        }

        /// <summary>
        /// A much darker shade of the color, half its brightness
        /// </summary>
        public static Color GetDarkDarkColor(Color color)
        {
            return Color.FromArgb(color.A, color.R / 2, color.G / 2, color.B / 2);
        }
    }
}
