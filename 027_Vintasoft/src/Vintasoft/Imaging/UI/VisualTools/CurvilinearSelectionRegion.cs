using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.UI.VisualTools.UserInteraction;


namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Curvilinear selection region.
    /// </summary>
    public class CurvilinearSelectionRegion : SelectionRegionBase
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CurvilinearSelectionRegion"/> class.
        /// </summary>
        public CurvilinearSelectionRegion()
        {
            // Building uses a PointBasedObjectPointBuilder with the argument 3.
            BuildingInteractionController = new PointBasedObjectPointBuilder(this, 3);

            TransformInteractionController = new PointBasedObjectRectangularTransformer(this);

            // Each transformation mode key may be added only once; a second Add with the same key
            // throws.
            base.AvailableTransformInteractionControllers.Add(ColorConversion.StringTable.Rectangular(), TransformInteractionController);
            // Distortion transformer created with true; handles
            // TransformationModes.InnerPointsTransformation.
            base.AvailableTransformInteractionControllers.Add(ColorConversion.StringTable.DistortionByRectOrder(), new PointBasedObjectDistortionTransformer(this, true));
            base.AvailableTransformInteractionControllers.Add(ColorConversion.StringTable.Distortion(), new PointBasedObjectDistortionTransformer(this));
            base.AvailableTransformInteractionControllers.Add(ColorConversion.StringTable.Polygonal(), new PointBasedObjectPointTransformer(this));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurvilinearSelectionRegion"/> class.
        /// </summary>
        /// <param name="points">
        /// An array of <see cref="System.Drawing.PointF"/> that represents the shape of a curvilinear region.
        /// </param>
        public CurvilinearSelectionRegion(PointF[] points)
            : this()
        {
            Points.AddRange(points);
            // Raised after the points are added so listeners see the full shape.
            OnStateChanged(EventArgs.Empty);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns new instance of selection region.
        /// </summary>
        /// <returns>
        /// New instance of selection region.
        /// </returns>
        public override SelectionRegionBase CreateInstance()
        {
            return new CurvilinearSelectionRegion();
        }
        #endregion


        #region Drawing

        /// <summary>
        /// Draws the object on the specified graphics path.
        /// </summary>
        /// <param name="path">The graphics path.</param>
        protected override void DrawOnGraphicsPath(GraphicsPath path)
        {
            // Reset discards the previous shape so the path holds only the current points.
            path.Reset();
            AddCurvePoints(path, Points);
        }

        /// <summary>
        /// Sets the graphics path of specified multi-point object.
        /// </summary>
        /// <param name="path">The graphics path.</param>
        /// <param name="multiPointObjectPoints">
        /// The points of multi-point object.
        /// </param>
        internal static void AddCurvePoints(GraphicsPath path, List<PointF> multiPointObjectPoints)
        {
            // With zero or one point nothing is added, so the path stays empty after the Reset in
            // DrawOnGraphicsPath.
            if (multiPointObjectPoints.Count > 1)
            {
                List<PointF> filteredMultiPointObjectPoints = new List<PointF>();
                filteredMultiPointObjectPoints.Add(multiPointObjectPoints[0]);
                for (int i = 1; i < multiPointObjectPoints.Count; i++)
                {
                    // Only consecutive duplicates are dropped; equal points that are not adjacent,
                    // including last equal to first, are kept.
                    if (multiPointObjectPoints[i] != multiPointObjectPoints[i - 1])
                        filteredMultiPointObjectPoints.Add(multiPointObjectPoints[i]);
                }

                PointF[] wPoints = filteredMultiPointObjectPoints.ToArray();
                // GraphicsPath.AddClosedCurve needs at least three points, so two distinct points
                // are drawn as a straight line; one distinct point, such as [(5,5),(5,5)], still
                // reaches AddLines.
                if (wPoints.Length < 3)
                    path.AddLines(wPoints);
                else
                    path.AddClosedCurve(wPoints);
            }
        }
        #endregion
    }
}
