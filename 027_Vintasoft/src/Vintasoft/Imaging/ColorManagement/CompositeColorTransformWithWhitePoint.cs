using System;

using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Performs color conversion from source to target color space with white point meta data.
    /// using several <see cref="ColorTransformWithWhitePoint"/> objects.
    /// </summary>
    /// <include file='IncludeColorManagement.xml' path='ColorManagement/CompositeColorTransformWithWhitePoint/CompositeColorTransformWithWhitePoint[@name="class"]/*' />
    public class CompositeColorTransformWithWhitePoint : CompositeColorTransform, IColorTransformWithWhitePoint
    {

        #region Fields

        /// <summary>
        /// A white reference point of a source color space.
        /// </summary>
        XyzColor sourceWhitePoint;

        /// <summary>
        /// A white reference point of destination color space.
        /// </summary>
        XyzColor destWhitePoint;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeColorTransform"/> class.
        /// </summary>
        /// <param name="sourceWhitePoint">The white reference point of a source color space.</param>
        /// <param name="destWhitePoint">The white reference point of destination color space.</param>
        /// <param name="transforms">The color transformations.</param>
        /// <remarks>
        /// The format of destination color space of <i>N</i>-th  color transformation
        /// must be same as format of source color space of <i>(N+1)</i>-th  color transformation.
        /// </remarks>
        internal CompositeColorTransformWithWhitePoint(string description, XyzColor sourceWhitePoint, XyzColor destWhitePoint, params ColorTransform[] transforms)
            : base(description, transforms)
        {
            // These checks run only after the base constructor has already validated the chain, so
            // a bad chain throws before a null white point does.
            if (sourceWhitePoint == null)
                throw new ArgumentNullException("sourceWhitePoint");
            if (destWhitePoint == null)
                throw new ArgumentNullException("destWhitePoint");

            this.sourceWhitePoint = sourceWhitePoint;
            this.destWhitePoint = destWhitePoint;
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets a white reference point of a source color space.
        /// </summary>
        /// <include file='IncludeColorManagement.xml' path='ColorManagement/CompositeColorTransform/SourceWhitePoint/*' />
        public XyzColor SourceWhitePoint
        {
            get
            {
                return this.sourceWhitePoint;
            }
        }

        /// <summary>
        /// Gets a white reference point of destination color space.
        /// </summary>
        /// <include file='IncludeColorManagement.xml' path='ColorManagement/CompositeColorTransform/DestWhitePoint/*' />
        public XyzColor DestWhitePoint
        {
            get
            {
                return this.destWhitePoint;
            }
        }
        #endregion



        #region Methods

        #region PUBLIC
        /// <summary>
        /// Creates a composite color transform by using chain of color transformations.
        /// </summary>
        /// <param name="description">Describes a composite color transformation. If <b>null</b>, a description is generated.</param>
        /// <param name="transforms">Chain of color transformations.</param>
        /// <returns>Created composite color transformation.</returns>
        /// <include file='IncludeColorManagement.xml' path='ColorManagement/CompositeColorTransformWithWhitePoint/Create/*' />
        public static CompositeColorTransformWithWhitePoint Create(string description, XyzColor sourceWhitePoint, XyzColor destWhitePoint, params ColorTransform[] transforms)
        {
            if (transforms == null)
                throw new ArgumentNullException("transforms");
            if (sourceWhitePoint == null)
                throw new ArgumentNullException("sourceWhitePoint");
            if (destWhitePoint == null)
                throw new ArgumentNullException("destWhitePoint");

            // An empty chain would fail inside the base constructor, which reads transforms[0] and
            // would throw an IndexOutOfRangeException there.
            if (transforms.Length == 0)
                throw new ArgumentException(VintasoftResourcesColorManagement.Resources.CreateColorTransformWithEmptyChain);

            // Color spaces are checked only here. The constructor itself checks only channel count
            // and channel order.
            CompositeColorTransformWithWhitePoint.ValidateColorSpaces(transforms);

            return new CompositeColorTransformWithWhitePoint(description, sourceWhitePoint, destWhitePoint, transforms);
        }
        #endregion

        #endregion
    }
}
