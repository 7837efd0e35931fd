using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Provides color transformations from color space to color space with white point meta data.
    /// </summary>
    /// <include file='IncludeColorManagement.xml' path='ColorManagement/ColorTransformWithWhitePoint/ColorTransformWithWhitePoint[@name="class"]/*' />
    public abstract class ColorTransformWithWhitePoint : ColorTransform, IColorTransformWithWhitePoint
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTransformWithWhitePoint"/> class.
        /// </summary>
        /// <param name="description">Describes a color space transformation.</param>
        /// <param name="sourceColorFormat">Source color space format.</param>
        /// <param name="destColorFormat">Destination color space format.</param>
        protected ColorTransformWithWhitePoint(string description, ColorSpaceFormat sourceColorFormat, ColorSpaceFormat destColorFormat)
            : base(description, sourceColorFormat, destColorFormat)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a white reference point of a source color space.
        /// </summary>
        /// <include file='IncludeColorManagement.xml' path='ColorManagement/ColorTransformWithWhitePoint/SourceWhitePoint/*' />
        public abstract XyzColor SourceWhitePoint
        {
            // Derived transforms may build a new instance on each read, so callers should compare
            // white points with Equals and not by reference.
            get;
        }

        /// <summary>
        /// Gets a white reference point of destination color space.
        /// </summary>
        /// <include file='IncludeColorManagement.xml' path='ColorManagement/ColorTransformWithWhitePoint/DestWhitePoint/*' />
        public abstract XyzColor DestWhitePoint
        {
            // Together with SourceWhitePoint, this lets a chain tell whether a change of white
            // reference is needed between two steps.
            get;
        }

        #endregion

    }
}
