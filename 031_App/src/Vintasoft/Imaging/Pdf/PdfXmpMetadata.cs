namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The XMP metadata of a PDF document (the packet of a metadata stream), as the PDF/A
    /// verification reads it.
    /// </summary>
    public partial class PdfXmpMetadata
    {
    }
}
