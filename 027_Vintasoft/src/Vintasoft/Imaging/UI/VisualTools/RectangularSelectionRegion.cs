using System;
using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Represents a rectangular selection region.
    /// </summary>
    /// <remarks>
    /// This selection region supports only rectangular affine transformation.
    /// </remarks>
    public class RectangularSelectionRegion : PolygonalSelectionRegion
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularSelectionRegion"/> class.
        /// </summary>
        public RectangularSelectionRegion()
            : base()
        {
            // Reset gives the region the four default corners before the rectangular builder takes
            // it, in place of the empty point list inherited from the polygon.
            Reset();
            base.BuildingInteractionController = new UserInteraction.PointBasedObjectRectangularBuilder(this);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularSelectionRegion"/> class.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        public RectangularSelectionRegion(Rectangle rect)
            : this()
        {
            // The default corners are removed so the region keeps exactly four points, ordered
            // clockwise from top-left.
            Points.Clear();
            Points.Add(new PointF(rect.X, rect.Y));
            Points.Add(new PointF(rect.X + rect.Width, rect.Y));
            Points.Add(new PointF(rect.X + rect.Width, rect.Y + rect.Height));
            Points.Add(new PointF(rect.X, rect.Y + rect.Height));
            OnStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Resets the selection region parameters to default values.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // A 0.1 by 0.1 square. The rectangular builder moves and scales this square to follow
            // the drag, so it must not be empty.
            Points.Add(new PointF(0, 0));
            Points.Add(new PointF(0.1f, 0));
            Points.Add(new PointF(0.1f, 0.1f));
            Points.Add(new PointF(0, 0.1f));
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates an instance of the selection region class.
        /// </summary>
        /// <returns>
        /// An instance of the selection region class.
        /// </returns>
        public override SelectionRegionBase CreateInstance()
        {
            return new RectangularSelectionRegion();
        }

        #endregion

    }
}
