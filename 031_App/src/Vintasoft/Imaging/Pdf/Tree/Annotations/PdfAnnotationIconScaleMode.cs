namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Specifies available scale modes of annotation icon.
    /// </summary>
    public enum PdfAnnotationIconScaleMode : int
    {
        /// <summary>
        /// AlwaysScale is zero and so the default; NeverScale is the last value.
        /// </summary>
        AlwaysScale = 0,
        ScaleIfIconBigger = 1,
        ScaleIfIconSmaller = 2,
        NeverScale = 3,
    }
}
