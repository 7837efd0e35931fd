namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available flags of bookmark.
    /// </summary>
    public enum PdfBookmarkFlags : int
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// Italic text.
        /// </summary>
        Italic = 1,

        /// <summary>
        /// Bold text.
        /// </summary>
        Bold = 2,
    }
}
