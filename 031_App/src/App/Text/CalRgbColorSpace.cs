using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;

namespace App.Text
{
    /// <summary>
    /// Represents a CalRGB color space, that is one of the device independent color spaces.
    /// </summary>
    internal class CalRgbColorSpace : CalibratedColorSpace
    {
        /// <summary>
        /// Three zero components, one per coordinate, shared by all instances.
        /// </summary>
        static float[] defaultWhitePoint = new float[3];

        /// <summary>
        /// Initializes a new instance of the <see cref="CalRgbColorSpace"/> class.
        /// </summary>
        /// <param name="document">The document to which this <see cref="CalRgbColorSpace"/> object belongs.</param>
        /// <param name="basicObject">The basic PDF object.</param>
        internal CalRgbColorSpace(PdfDocument document, PdfBasicObject basicObject) :
            base(document, basicObject)
        {
        }

        /// <summary>
        /// Returns the default white point whatever the basic object holds.
        /// </summary>
        internal override float[] GetWhitePoint()
        {
            // Every call returns the same shared array, so writing to the result changes the white
            // point seen by every CalRgbColorSpace.
            return defaultWhitePoint;
        }

        /// <summary>
        /// Gets the family of this <see cref="PdfColorSpace"/>.
        /// </summary>
        public override PdfColorSpaceFamily Family
        {
            get { return PdfColorSpaceFamily.CalRGB; }
        }

        /// <summary>
        /// Gets the count of color components in this color space.
        /// </summary>
        public override int ColorComponentCount
        {
            // Each CalRGB colour has exactly three components.
            get { return 3; }
        }
    }
}
