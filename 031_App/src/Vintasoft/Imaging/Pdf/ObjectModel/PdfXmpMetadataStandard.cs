namespace Vintasoft.Imaging.Pdf.ObjectModel
{
    /// <summary>
    /// Specifies the standard, which rules the XMP metadata of a PDF document follows.
    /// </summary>
    public enum PdfXmpMetadataStandard
    {
        /// <summary>
        /// PDF/A-1 (ISO 19005-1): the XMP of 2004 with the predefined schemas of PDF/A-1.
        /// </summary>
        Pdf_A_1,
    }
}
