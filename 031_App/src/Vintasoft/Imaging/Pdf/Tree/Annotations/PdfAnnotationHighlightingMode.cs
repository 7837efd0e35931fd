namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Specifies available highlighting modes of annotation.
    /// </summary>
    public enum PdfAnnotationHighlightingMode : int
    {
        /// <summary>
        /// Default is zero and separate from None, so an unset mode can be told from an explicit
        /// "no highlighting".
        /// </summary>
        Default = 0,
        None = 1,
        Invert = 2,
        Outline = 3,
        Push = 4,
    }
}
