namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Specifies available types of annotation border style.
    /// </summary>
    public enum PdfAnnotationBorderStyleType : int
    {
        /// <summary>
        /// Default is zero and kept apart from Solid, so an unset style can be told from an
        /// explicit one.
        /// </summary>
        Default = 0,
        Solid = 1,
        Dashed = 2,
        Beveled = 3,
        Inset = 4,
        Underline = 5,
    }
}
