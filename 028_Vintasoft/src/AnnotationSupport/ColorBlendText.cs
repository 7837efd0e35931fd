using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace AnnotationSupport
{
    /// <summary>
    /// Converts multicolor gradients to strings and back.
    /// </summary>
    internal static class ColorBlendText
    {
        /// <summary>
        /// Converts <see cref="ColorBlend"/> object to <see cref="string"/>.
        /// </summary>
        /// <param name="colorBlend">
        /// An object that defines a multicolor linear gradient.
        /// </param>
        /// <returns>
        /// <see cref="ColorBlend"/> object represented by string.
        /// </returns>
        internal static string FormatColorBlend(ColorBlend colorBlend)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Color color in colorBlend.Colors)
            {
                // Colours are stored as hex ARGB integers, so the alpha channel survives the round
                // trip.
                sb.AppendFormat(CultureInfo.InvariantCulture, StringTable.TwoHexSeparatedBySemicolon(), color.ToArgb());
            }
            sb.Append(' ');
            foreach (float position in colorBlend.Positions)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, StringTable.TwoFloatSeparatedBySemicolon(), position);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts string to <see cref="ColorBlend"/> object.
        /// </summary>
        /// <param name="stringColorBlend">
        /// An object that defines a multicolor linear gradient represented by string.
        /// </param>
        /// <returns>
        /// <see cref="ColorBlend"/> object.
        /// </returns>
        internal static ColorBlend ParseColorBlend(string stringColorBlend)
        {
            char[] semicolonSeparator = new char[] { ';' };
            // Expects the colours and positions separated by one space, the same layout as the
            // blend format.
            string[] arrStrColors = stringColorBlend.Split(new char[] { ' ' });

            string[] strColors = arrStrColors[0].Split(semicolonSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            int divider = strColors.Length;
            Color[] colors = new Color[divider];
            for (int i = 0; i < divider; i++)
            {
                // HexNumber parsing reverses the hex written by FormatColorBlend; values above
                // 7FFFFFFF wrap into negative ints, which still map back to the same ARGB colour.
                int color = int.Parse(strColors[i], System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                colors[i] = Color.FromArgb(color);
            }

            string[] strPositions = arrStrColors[1].Split(semicolonSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            divider = strPositions.Length;
            float[] positions = new float[divider];
            for (int i = 0; i < divider; i++)
            {
                positions[i] = float.Parse(strPositions[i], CultureInfo.InvariantCulture);
            }

            ColorBlend colorBlend = new ColorBlend(divider);
            colorBlend.Colors = colors;
            colorBlend.Positions = positions;
            return colorBlend;
        }
    }
}
