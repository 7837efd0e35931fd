using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    internal static partial class ColorConverter
    {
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
    }
}
