using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// A region of the plane bounded by a quadrilateral (for example a transformed rectangle).
    /// </summary>
    public class RegionF
    {

        #region Fields

        PointF[] _points;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionF"/> class bounded by the
        /// quadrilateral of the four points, in order around it.
        /// </summary>
        public RegionF(PointF point1, PointF point2, PointF point3, PointF point4)
        {
            _points = new PointF[] { point1, point2, point3, point4 };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionF"/> class that is the rectangle.
        /// </summary>
        public RegionF(RectangleF rect)
            : this(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
                  new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom))
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the smallest rectangle that contains the region.
        /// </summary>
        public RectangleF Bounds
        {
            get { return GeometryHelper.GetBoundingRect(_points); }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a value indicating whether the point lies in the region.
        /// </summary>
        public bool IsPointInRegion(PointF point)
        {
            return GeometryHelper.IsPointInQuadrilateral(_points[0], _points[1], _points[2], _points[3], point);
        }

        #endregion

    }
}
