using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the style used for dashed lines drawn with a AnnotationPen object.
    /// </summary>
    public enum AnnotationPenDashStyle
    {
        /// <summary>
        /// Specifies a solid line.
        /// </summary>
        Solid = DashStyle.Solid,
        /// <summary>
        /// Specifies a line consisting of dashes.
        /// </summary>
        Dash = DashStyle.Dash,
        /// <summary>
        /// Specifies a line consisting of single-point dashes.
        /// </summary>
        Dot = DashStyle.Dot,
        /// <summary>
        /// Specifies a line consisting of dashes and single-point dashes.
        /// </summary>
        DashDot = DashStyle.DashDot,
        /// <summary>
        /// Specifies a line consisting of dashes followed by two single-point dashes.
        /// </summary>
        DashDotDot = DashStyle.DashDotDot,
        /// <summary>
        /// Specifies a line consisting of a custom style defined by a AnnotationPen object.
        /// </summary>
        Custom = DashStyle.Custom
    }
}
