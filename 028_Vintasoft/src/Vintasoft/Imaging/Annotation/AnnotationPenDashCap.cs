using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the cap style used at the end of the dashes that make up dashed lines.
    /// </summary>
    public enum AnnotationPenDashCap
    {
        /// <summary>
        /// Specifies a flat cap.
        /// </summary>
        Flat = DashCap.Flat,
        /// <summary>
        /// Specifies a round cap.
        /// </summary>
        Round = DashCap.Round,
        /// <summary>
        /// Specifies a triangular cap.
        /// </summary>
        Triangle = DashCap.Triangle,
    }
}
