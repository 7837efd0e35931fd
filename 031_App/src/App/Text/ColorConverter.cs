using System;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    /// <summary>
    /// Converts colors and paddings to and from the arrays of PDF dictionaries (PDF 32000-1,
    /// 12.5.2: a color array of 0 (transparent), 1 (gray), 3 (RGB) or 4 (CMYK) numbers in 0..1).
    /// </summary>
    internal static class ColorConverter
    {

        /// <summary>
        /// Returns the color of a color array (empty for no array or no components).
        /// </summary>
        internal static Color ConvertFromPdfObjectToColor(PdfArray array)
        {
            return array == null ? Color.Empty : ComponentsToColor(array.GetFloats());
        }

        /// <summary>
        /// Returns the color array of a color (an empty array for an empty color).
        /// </summary>
        internal static PdfArray ConvertFromColorToPdfObject(Color color)
        {
            return PdfArray.GetPdfArray(ColorToComponents(color));
        }

        /// <summary>
        /// Returns the color of a color array (same as <see cref="ConvertFromPdfObjectToColor"/>).
        /// </summary>
        internal static Color ToColor(PdfArray array)
        {
            return ConvertFromPdfObjectToColor(array);
        }

        /// <summary>
        /// Returns the color array of a color (same as <see cref="ConvertFromColorToPdfObject"/>).
        /// </summary>
        internal static PdfArray FromColor(Color color)
        {
            return ConvertFromColorToPdfObject(color);
        }

        /// <summary>
        /// Returns the color of gray, RGB or CMYK components (empty for none).
        /// </summary>
        internal static Color ComponentsToColor(float[] components)
        {
            if (components == null)
                return Color.Empty;
            switch (components.Length)
            {
                case 1:
                    int gray = ToByte(components[0]);
                    return Color.FromArgb(gray, gray, gray);
                case 3:
                    return Color.FromArgb(ToByte(components[0]), ToByte(components[1]), ToByte(components[2]));
                case 4:
                    float black = 1 - components[3];
                    return Color.FromArgb(
                        ToByte((1 - components[0]) * black),
                        ToByte((1 - components[1]) * black),
                        ToByte((1 - components[2]) * black));
                default:
                    return Color.Empty;
            }
        }

        /// <summary>
        /// Returns the RGB components of a color (no components for an empty color).
        /// </summary>
        internal static float[] ColorToComponents(Color color)
        {
            if (color.IsEmpty)
                return new float[0];
            return new float[] { color.R / 255f, color.G / 255f, color.B / 255f };
        }

        /// <summary>
        /// Returns the padding of a rectangle differences array (left, top, right, bottom; the
        /// RD entry, PDF 32000-1, 12.5.6.4).
        /// </summary>
        internal static PaddingF ToPadding(PdfArray array)
        {
            if (array == null || array.Count < 4)
                return PaddingF.Empty;
            return new PaddingF(array.GetFloat(0), array.GetFloat(1), array.GetFloat(2), array.GetFloat(3));
        }

        /// <summary>
        /// Returns the rectangle differences array of a padding.
        /// </summary>
        internal static PdfArray ToRectangleDifferences(PaddingF padding)
        {
            return PdfArray.GetPdfArray(new float[] { padding.Left, padding.Top, padding.Right, padding.Bottom });
        }

        static int ToByte(float value)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }

    }
}
