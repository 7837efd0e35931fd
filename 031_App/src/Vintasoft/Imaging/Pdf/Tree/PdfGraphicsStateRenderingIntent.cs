namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available rendering intents of graphics state.
    /// </summary>
    public enum PdfGraphicsStateRenderingIntent : int
    {
        /// <summary>
        /// Absolute colorimetric.
        /// </summary>
        AbsoluteColorimetric = 3,

        /// <summary>
        /// Relative colorimetric.
        /// </summary>
        RelativeColorimetric = 1,

        /// <summary>
        /// Saturation.
        /// </summary>
        Saturation = 2,

        /// <summary>
        /// Perceptual.
        /// </summary>
        Perceptual = 0,
    }
}
