using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the type of join used for line joins.
    /// </summary>
    public enum AnnotationPenLineJoin
    {
        /// <summary>
        /// Specifies a mitered join. This produces a sharp corner or a clipped corner.
        /// </summary>
        Miter = LineJoin.Miter,
        /// <summary>
        /// Specifies a beveled join. This produces a diagonal corner.
        /// </summary>
        Bevel = LineJoin.Bevel,
        /// <summary>
        /// Specifies a circular join. This produces a smooth, circular arc between the lines.
        /// </summary>
        Round = LineJoin.Round,
    }
}
