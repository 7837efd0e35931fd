using System;
using System.Drawing;

using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Simple elliptical selection region.
    /// </summary>
    public class SimpleEllipticalSelectionRegion : EllipticalSelectionRegion
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="SimpleEllipticalSelectionRegion"/> class.
        /// </summary>
        public SimpleEllipticalSelectionRegion()
        {
            // Clearing first removes the transform controllers set up by the base region, so the
            // only controller left is the non-rotating one added below.
            AvailableTransformInteractionControllers.Clear();

            PointBasedObjectRectangularTransformer simpleObjectTransform = new PointBasedObjectRectangularTransformer(this);
            // Rotation is turned off so the region stays axis-aligned and can only be moved and
            // resized.
            simpleObjectTransform.CanRotate = false;
            this.TransformInteractionController = simpleObjectTransform;

            // The controller is registered under a localized string-table key.
            this.AvailableTransformInteractionControllers.Add(CultureHelper.StringTable.kwa(), simpleObjectTransform);
        }

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="SimpleEllipticalSelectionRegion"/> class.
        /// </summary>
        /// <param name="rect">A rectangle (with integer values for its location
        /// and size) that is to be contained in the ellispse.</param>
        public SimpleEllipticalSelectionRegion(Rectangle rect)
            : this()
        {
            this.Points.Clear();
            // Points are added clockwise from top-left, as the base region stores them: top-left,
            // top-right, bottom-right, bottom-left. For example, (10,20,30,40) gives (10,20),
            // (40,20), (40,60), (10,60).
            this.Points.Add(new PointF(rect.X, rect.Y));
            this.Points.Add(new PointF(rect.X + rect.Width, rect.Y));
            this.Points.Add(new PointF(rect.X + rect.Width, rect.Y + rect.Height));
            this.Points.Add(new PointF(rect.X, rect.Y + rect.Height));
            // Raised once, after all four points are set.
            this.OnStateChanged(EventArgs.Empty);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates a new instance of the current object.
        /// </summary>
        /// <returns>New instance of the current object.</returns>
        public override SelectionRegionBase CreateInstance()
        {
            // Uses the parameterless constructor, so the copy has the same transformer setup but
            // no points.
            return new SimpleEllipticalSelectionRegion();
        }

        #endregion

    }
}
