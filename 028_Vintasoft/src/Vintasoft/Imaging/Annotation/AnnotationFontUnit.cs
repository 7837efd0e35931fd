using System.Drawing;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the unit of measure for the font size.
    /// </summary>
    public enum AnnotationFontUnit : byte
    {
        /// <summary>
        /// The font size specifies the size of the font in document coordinate system.
        /// </summary>
        World = (byte)GraphicsUnit.World,

        /// <summary>
        /// The font size specifies the size of the font in display coordinate system.
        /// </summary>
        Display = (byte)GraphicsUnit.Display,

        /// <summary>
        /// The font size specifies the size of the font in points.
        /// </summary>
        Point = (byte)GraphicsUnit.Point,

        /// <summary>
        /// The font size specifies the size of the font in inches.
        /// </summary>
        Inch = (byte)GraphicsUnit.Inch,

        /// <summary>
        /// The font size specifies the size of the font in 1/300 inch units.
        /// </summary>
        Document = (byte)GraphicsUnit.Document,

        /// <summary>
        /// The font size specifies the size of the font in millimeters.
        /// </summary>
        Millimeter = (byte)GraphicsUnit.Millimeter
    }
}
