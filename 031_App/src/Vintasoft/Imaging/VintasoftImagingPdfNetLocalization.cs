namespace Vintasoft.Imaging
{
    /// <summary>
    /// The localized texts of the PDF library (the texts are the code's own hidden strings).
    /// </summary>
    internal sealed class VintasoftImagingPdfNetLocalization
    {
        static VintasoftImagingPdfNetLocalization _current = new VintasoftImagingPdfNetLocalization();

        /// <summary>
        /// Gets the current localization.
        /// </summary>
        internal static VintasoftImagingPdfNetLocalization Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Gets the name of the virtual metadata node of a PDF page.
        /// </summary>
        internal string PdfPageVirtualMetadataString
        {
            get { return string.Empty; }
        }
    }
}
