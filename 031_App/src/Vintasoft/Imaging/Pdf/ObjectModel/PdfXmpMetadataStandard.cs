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

        /// <summary>
        /// PDF/A-2 (ISO 19005-2).
        /// </summary>
        Pdf_A_2,

        /// <summary>
        /// PDF/A-3 (ISO 19005-3).
        /// </summary>
        Pdf_A_3,
    }
}
