using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using ColorConversion;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Represents an elliptical selection region.
    /// </summary>
    public class EllipticalSelectionRegion : SelectionRegionBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipticalSelectionRegion"/> class.
        /// </summary>
        public EllipticalSelectionRegion()
            : base()
        {
            // Reset runs before the controllers are created, so the object already holds the four
            // default corners when the builder and transformers receive it.
            Reset();
            base.BuildingInteractionController = new UserInteraction.PointBasedObjectRectangularBuilder(this);
            this.TransformInteractionController = new UserInteraction.PointBasedObjectRectangularTransformer(this);
            this.AvailableTransformInteractionControllers.Add(
                StringTable.Rectangular(), this.TransformInteractionController);
            this.AvailableTransformInteractionControllers.Add(
                StringTable.DistortionByRectOrder(), new UserInteraction.PointBasedObjectDistortionTransformer(this, true));
            this.AvailableTransformInteractionControllers.Add(
                StringTable.Distortion(), new UserInteraction.PointBasedObjectDistortionTransformer(this));
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="EllipticalSelectionRegion"/> class.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        public EllipticalSelectionRegion(Rectangle rect)
            : this()
        {
            // The defaults added by Reset are removed first; otherwise the region would hold eight
            // points and DrawOnGraphicsPath would fall back to the curve branch.
            this.Points.Clear();
            // Corners are added clockwise from top-left: top-left, top-right, bottom-right,
            // bottom-left. DrawOnGraphicsPath relies on this order.
            this.Points.Add(new PointF(rect.X, rect.Y));
            this.Points.Add(new PointF(rect.X + rect.Width, rect.Y));
            this.Points.Add(new PointF(rect.X + rect.Width, rect.Y + rect.Height));
            this.Points.Add(new PointF(rect.X, rect.Y + rect.Height));
            OnStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Resets the selection region parameters to default values.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Four corners of a 0.1 by 0.1 square in the same clockwise order as the rectangle
            // constructor, so a new region already has the four points its ellipse path needs.
            Points.Add(new PointF(0, 0));
            Points.Add(new PointF(0.1f, 0));
            Points.Add(new PointF(0.1f, 0.1f));
            Points.Add(new PointF(0, 0.1f));
        }


        /// <summary>
        /// Creates an instance of the selection region class.
        /// </summary>
        /// <returns>
        /// An instance of the selection region class.
        /// </returns>
        public override SelectionRegionBase CreateInstance()
        {
            return new EllipticalSelectionRegion();
        }
        
        /// <summary>
        /// Updates a graphics path.
        /// </summary>
        /// <param name="path">The graphics path.</param>
        protected override void DrawOnGraphicsPath(GraphicsPath path)
        {
            path.Reset();
            // An ellipse is drawn through its four corners only when there are exactly four
            // points; any other count is drawn as a curve through the points.
            if (Points.Count == 4)
            {
                var rect = new RectangleF(0, 0, 1, 1);
                path.AddEllipse(rect);
                using (var matrix = new Matrix())
                {
                    // The path is warped at ten times its size, and the transform below divides by
                    // ten: scaling by 10 and then by 0.01 gives 0.1 overall. For example, a corner
                    // at (5, 5) is warped to (50, 50) and then transformed back to (5, 5).
                    matrix.Scale(10, 10);
                    // GraphicsPath.Warp expects the destination points in the order top-left,
                    // top-right, bottom-left, bottom-right, so points 3 and 2 are swapped relative
                    // to the clockwise storage order.
                    path.Warp(new PointF[]
                    {
                        Points[0],
                        Points[1],
                        Points[3],
                        Points[2]
                    }, rect, matrix, WarpMode.Perspective);
                    matrix.Scale(0.01f, 0.01f);
                    path.Transform(matrix);
                }
            }
            else
            {
                CurvilinearSelectionRegion.AddCurvePoints(path, Points);
            }
        }
    }
}
