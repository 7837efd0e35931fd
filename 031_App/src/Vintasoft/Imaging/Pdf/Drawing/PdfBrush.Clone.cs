namespace Vintasoft.Imaging.Pdf.Drawing
{
    public partial class PdfBrush
    {

        /// <summary>
        /// Returns a copy of a brush (null for null).
        /// </summary>
        public static PdfBrush Clone(PdfBrush brush)
        {
            if (brush == null)
                return null;
            PdfBrush result = new PdfBrush(brush._color, brush._blendMode);
            result._isSuitableForTransparencyGroupObject = brush._isSuitableForTransparencyGroupObject;
            return result;
        }

    }
}
