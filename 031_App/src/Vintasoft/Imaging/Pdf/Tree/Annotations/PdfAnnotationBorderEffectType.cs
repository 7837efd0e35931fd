namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Specifies available types of annotation border effect.
    /// </summary>
    public enum PdfAnnotationBorderEffectType : int
    {
        /// <summary>
        /// Unsupported is zero, so an unset effect never reads as Solid.
        /// </summary>
        Unsupported = 0,
        Solid = 1,
        Cloudy = 2,
    }
}
