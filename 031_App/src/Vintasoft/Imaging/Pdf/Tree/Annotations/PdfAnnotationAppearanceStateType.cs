namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Specifies available types of annotation appearance state.
    /// </summary>
    public enum PdfAnnotationAppearanceStateType : int
    {
        /// <summary>
        /// Normal is zero and so the default appearance state.
        /// </summary>
        Normal = 0,
        Rollover = 1,
        Down = 2,
    }
}
