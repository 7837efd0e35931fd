using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using ColorConversion;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Represents a polygonal selection region.
    /// </summary>
    public class PolygonalSelectionRegion : SelectionRegionBase
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonalSelectionRegion"/> class.
        /// </summary>
        public PolygonalSelectionRegion()
            : base()
        {
            // A polygon needs at least three points to be built.
            base.BuildingInteractionController = new UserInteraction.PointBasedObjectPointBuilder(this, 3);
            this.TransformInteractionController = new UserInteraction.PointBasedObjectRectangularTransformer(this);
            this.AvailableTransformInteractionControllers.Add(
                StringTable.Rectangular(), this.TransformInteractionController);
            this.AvailableTransformInteractionControllers.Add(
                StringTable.DistortionByRectOrder(), new UserInteraction.PointBasedObjectDistortionTransformer(this, true));
            this.AvailableTransformInteractionControllers.Add(
                StringTable.Distortion(), new UserInteraction.PointBasedObjectDistortionTransformer(this));
            this.AvailableTransformInteractionControllers.Add(
                StringTable.Polygonal(), new UserInteraction.PointBasedObjectPointTransformer(this));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonalSelectionRegion"/> class.
        /// </summary>
        /// <param name="points">The array of points that represents the area of this polygonal selection region.</param>
        public PolygonalSelectionRegion(PointF[] points)
            : this()
        {
            Points.AddRange(points);
            OnStateChanged(EventArgs.Empty);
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
            return new PolygonalSelectionRegion();
        }

        /// <summary>
        /// Gets transform from points in user coordinates to the points in original image coordinates.
        /// </summary>
        /// <param name="viewer">The image viewer.</param>
        public override Utils.PointFTransform GetPointTransform(ImageViewer viewer)
        {
            // Viewer coordinates are mapped to image coordinates through a transform whose
            // image-side result is rounded. The selection snaps to whole pixels in the original
            // image.
            Utils.PointFTransform viewerToClient = Utils.PointFAffineTransform.FromMatrix(viewer.ViewerState.GetTransformToViewer());
            Utils.PointFTransform originalToDispaly = new Utils.PointFRoundingTransform(Utils.PointFAffineTransform.FromMatrix(viewer.ViewerState.GetTransformToImage()));
            
            return new Utils.PointFInvertibleTransform(viewerToClient, originalToDispaly);
        }

        /// <summary>
        /// Updates a graphics path.
        /// </summary>
        /// <param name="path">The graphics path.</param>
        protected override void DrawOnGraphicsPath(GraphicsPath path)
        {
            path.Reset();
            // With fewer than two points the path stays empty. With exactly two points it is an
            // open line; three or more points close the shape.
            if (Points.Count >= 2)
            {
                path.AddLines(Points.ToArray());
                if (Points.Count > 2)
                {
                    path.CloseFigure();
                }
            }
        }

        #endregion

    }
}
