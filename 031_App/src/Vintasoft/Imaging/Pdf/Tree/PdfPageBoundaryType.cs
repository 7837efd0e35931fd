namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available types of page boundary.
    /// </summary>
    public enum PdfPageBoundaryType : int
    {
        /// <summary>
        /// Undefinded is zero and spelled this way; renaming it breaks callers that use the name.
        /// </summary>
        Undefinded = 0,
        MediaBox = 1,
        CropBox = 2,
        BleedBox = 3,
        TrimBox = 4,
        ArtBox = 5,
    }
}
