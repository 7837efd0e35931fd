using System.Text;
using System.Globalization;
using System.Drawing.Drawing2D;

namespace AnnotationSupport
{
    /// <summary>
    /// Converts blend patterns to strings and back.
    /// </summary>
    internal static class BlendText
    {
        /// <summary>
        /// Converts <see cref="Blend"/> object to <see cref="string"/>.
        /// </summary>
        /// <param name="blend">
        /// An object that defines the blend pattern for a custom gradient.
        /// </param>
        /// <returns>
        /// <see cref="Blend"/> object represented by string.
        /// </returns>
        internal static string FormatBlend(Blend blend)
        {
            StringBuilder sb = new StringBuilder();
            foreach (float factor in blend.Factors)
            {
                // Each value is written using the separator format string, so the factors and
                // positions lists are each separated by ';' and the two lists are joined by a
                // single space.
                sb.AppendFormat(CultureInfo.InvariantCulture, StringTable.TwoFloatSeparatedBySemicolon(), factor);
            }
            sb.Append(' ');
            foreach (float position in blend.Positions)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, StringTable.TwoFloatSeparatedBySemicolon(), position);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts string to <see cref="Blend"/> object.
        /// </summary>
        /// <param name="stringBlend">
        /// An object that defines the blend pattern for a custom gradient represented by string.
        /// </param>
        /// <returns>
        /// <see cref="Blend"/> object.
        /// </returns>
        internal static Blend ParseBlend(string stringBlend)
        {
            char[] semicolonSeparator = new char[] { ';' };
            // Expects exactly one space separating the factors from the positions; without it,
            // indexing the second part throws.
            string[] arrStrFactors = stringBlend.Split(new char[] { ' ' });

            string[] strFactors = arrStrFactors[0].Split(semicolonSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            int divider = strFactors.Length;
            float[] factors = new float[divider];
            for (int i = 0; i < divider; i++)
            {
                factors[i] = float.Parse(strFactors[i], CultureInfo.InvariantCulture);
            }

            string[] strPositions = arrStrFactors[1].Split(semicolonSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            divider = strPositions.Length;
            float[] positions = new float[divider];
            for (int i = 0; i < divider; i++)
            {
                positions[i] = float.Parse(strPositions[i], CultureInfo.InvariantCulture);
            }

            // The Blend is sized by the positions count, but both arrays replace its defaults
            // anyway.
            Blend blend = new Blend(divider);
            blend.Factors = factors;
            blend.Positions = positions;
            return blend;
        }
    }
}
