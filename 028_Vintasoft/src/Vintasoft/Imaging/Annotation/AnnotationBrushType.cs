namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies type of annotation brush.
    /// </summary>
    public enum AnnotationBrushType
    {
        /// <summary>
        /// Unsupported brush type.
        /// </summary>
        Unsupported = 0,

        /// <summary>
        /// Solid brush type.
        /// </summary>
        SolidBrush = 1,

        /// <summary>
        /// Image brush type.
        /// </summary>
        ImageBrush = 3,

        /// <summary>
        /// Linear gradient brush type.
        /// </summary>
        LinearGradientBrush = 4
    }
}
