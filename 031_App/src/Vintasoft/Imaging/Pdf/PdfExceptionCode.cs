namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Specifies the kinds of errors found in PDF documents.
    /// </summary>
    public enum PdfExceptionCode
    {
        /// <summary>A page (tree node) has no media box.</summary>
        MediaBoxMissing
    }
}
