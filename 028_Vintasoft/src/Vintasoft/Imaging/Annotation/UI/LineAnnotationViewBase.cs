using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using AnnotationSupport;

using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;


namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Defines the rendering for line annotation view.
    /// </summary>
    public abstract class LineAnnotationViewBase : AnnotationView, IPointBasedAnnotation
    {

        #region Fields

        GripMode gripMode;

        PointBasedAnnotationPointTransformer pointTransformer;
        PointBasedAnnotationRectangularTransformer rectangularTransformer;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="LineAnnotationViewBase"/> class.
        /// </summary>
        /// <param name="data">Annotation data.</param>
        protected LineAnnotationViewBase(LineAnnotationDataBase data)
            : base(data)
        {
            // Both transformers are created before Transformer is assigned, so the grip mode
            // default of Rectangular matches the active controller from the start.
            this.RectangularTransformer = new PointBasedAnnotationRectangularTransformer(this);
            this.PointTransformer = new PointBasedAnnotationPointTransformer(this);
            // The gripMode field is left at its default, Rectangular, so this assignment keeps the
            // field and the active transformer in step.
            this.Transformer = RectangularTransformer;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the line annotation data.
        /// </summary>
        new LineAnnotationDataBase Data
        {
            get
            {
                return (LineAnnotationDataBase)base.Data;
            }
        }

        /// <summary>
        /// Gets the points of annotation.
        /// </summary>
        /// <value>The points of annotation.</value>
        [Description("The points of annotation.")]
        public AnnotationPointCollection Points
        {
            get
            {
                return Data.Points;
            }
        }

        /// <summary>
        /// Gets or sets blending mode of annotation.
        /// </summary>
        /// <value>
        /// A <see cref="BlendingMode" /> enumeration member that specifies the blending mode of annotation.
        /// The default value is <see cref="BlendingMode.Normal" />.
        /// </value>
        [Description("Blending mode of annotation.")]
        [DefaultValue(BlendingMode.Normal)]
        public BlendingMode BlendingMode
        {
            get
            {
                return Data.BlendingMode;
            }
            set
            {
                Data.BlendingMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the grip mode of annotation.
        /// </summary>
        /// <value>
        /// A <see cref="GripMode" /> enumeration member that specifies
        /// the grip mode of annotation.
        /// The default value is <see cref="GripMode.Rectangular" />.
        /// </value>
        [Description("The grip mode of annotation.")]
        [DefaultValue(GripMode.Rectangular)]
        public GripMode GripMode
        {
            get
            {
                return gripMode;
            }
            set
            {
                if (gripMode != value)
                {
                    gripMode = value;

                    // A mode outside the three handled values changes the field but leaves the
                    // previous Transformer in place.
                    switch (gripMode)
                    {
                        case GripMode.Rectangular:
                            this.Transformer = RectangularTransformer;
                            break;

                        case GripMode.Points:
                            this.Transformer = PointTransformer;
                            break;

                        case GripMode.RectangularAndPoints:
                            // A new composite is built on each switch into this mode; the point
                            // transformer is listed first.
                            this.Transformer = new CompositeInteractionController(
                                PointTransformer,
                                RectangularTransformer);
                            break;
                    }
                    // Raised only when the mode actually changes, so setting the same mode twice
                    // does not notify twice.
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this view is ready for image creation.
        /// </summary>
        /// <value><b>true</b> if this view is ready for image creation; otherwise, <b>false</b>.</value>
        public override bool IsReadyForDrawing
        {
            get
            {
                // The view counts as drawable as soon as at least one point exists in content
                // space; an empty point list blocks drawing.
                PointF[] linePoints = Data.GetLinePointsInContentSpace();
                return linePoints.Length > 0;
            }
        }

        /// <summary>
        /// Gets or sets the points transformer that is used by the view.
        /// </summary>
        /// <value>
        /// The points transformer that is used by the view.
        /// The default value is <see cref="PointBasedAnnotationPointTransformer" />
        /// object.
        /// </value>
        [Browsable(false)]
        public virtual PointBasedAnnotationPointTransformer PointTransformer
        {
            get
            {
                return pointTransformer;
            }
            set
            {
                // If this transformer is the active one, the view switches to the replacement
                // before the field changes, so the view never keeps using a detached controller.
                // When the view is in combined mode, the active Transformer is the composite, so
                // the composite keeps the old instance.
                if (pointTransformer != null && Transformer == pointTransformer)
                    Transformer = value;
                pointTransformer = value;
            }
        }

        /// <summary>
        /// Gets or sets the rectangular transformer that is used by the view.
        /// </summary>
        /// <value>
        /// The rectangular transformer that is used by the view.
        /// The default value is <see cref="PointBasedAnnotationRectangularTransformer" />
        /// object.
        /// </value>
        [Browsable(false)]
        public virtual PointBasedAnnotationRectangularTransformer RectangularTransformer
        {
            get
            {
                return rectangularTransformer;
            }
            set
            {
                // Same rule as for PointTransformer: the active controller is swapped only when it
                // is exactly the old rectangular transformer.
                if (rectangularTransformer != null && Transformer == rectangularTransformer)
                    Transformer = value;
                rectangularTransformer = value;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Returns a value indicating whether the view supports blending.
        /// </summary>
        /// <returns>Always <b>true</b>.</returns>
        internal override bool SupportsBlending()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the view uses a blending mode other than normal.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the blending mode is not <see cref="BlendingMode.Normal" />; otherwise, <b>false</b>.
        /// </returns>
        internal override bool HasBlending()
        {
            return BlendingMode != BlendingMode.Normal;
        }

        /// <summary>
        /// Gives a value indicating whether a specified point is located on the figure.
        /// </summary>
        /// <param name="point">The point in image coordinate system.</param>
        /// <returns>
        /// <b>true</b> if a specified point is located on the figure; otherwise, <b>false</b>.
        /// </returns>
        public override bool IsPointOnFigure(PointF point)
        {
            double distance = this.Distance;

            PointF[] linePoints = Data.GetLinePointsInImageSpace();

            // Only segments between consecutive points are tested; the last point is not joined
            // back to the first. With fewer than two points the loop never runs and the result is
            // always false.
            for (int i = 0; i < linePoints.Length - 1; i++)
            {
                // The comparison is strict, so a point at exactly Distance from a segment is not
                // on the figure.
                if (GeometryUtils.GetDistanceFromPointToLine(linePoints[i], linePoints[i + 1], point) < distance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the rectangle that bonds the object.
        /// </summary>
        /// <param name="drawingSurface">The drawing surface.</param>
        /// <returns>The rectangle that bonds the object.</returns>
        public override RectangleF GetDrawingBox(DrawingSurface drawingSurface)
        {
            RectangleF result = GeometryUtils.GetBoundingRectangle(Data.GetLinePointsInImageSpace());

            // Widens the box by the outline's extent so thick strokes are not clipped at the edges
            // of the points' bounds.
            float maxDelta = Tools.GetMaxDeltaForOutline(Outline);

            result.Inflate(maxDelta, maxDelta);
            return result;
        }

        /// <summary>
        /// Draws a figure.
        /// </summary>
        /// <param name="g">Graphics for drawing.</param>
        /// <param name="drawingSurface">Drawing surface.</param>
        /// <param name="blendingMode">A blending mode.</param>
        /// <param name="figurePath">The path of a figure.</param>
        /// <param name="fillBrush">Fill brush, which is used for drawing.</param>
        /// <param name="strokePen">Stroke pen, which is used for drawing.</param>
        internal void DrawAnnotationContent(Graphics g, DrawingSurface drawingSurface, BlendingMode blendingMode, GraphicsPath figurePath, AnnotationSolidBrush fillBrush, AnnotationPen strokePen)
        {
            RectangleF bufferBoundingBox = GetDrawingBox(drawingSurface);

            // transform bounding box to buffer space
            bufferBoundingBox = GeometryUtils.TransformRectangleAffine(bufferBoundingBox, drawingSurface.Transform);

            // The drawing area is limited to the part of the image that is also visible, so
            // blending never touches pixels outside either.
            RectangleF boundsInsideBuffer = RectangleF.Intersect(drawingSurface.GetImageRect(), drawingSurface.GetVisibleRect());

            bufferBoundingBox.Intersect(boundsInsideBuffer);

            // An empty intersection skips grid alignment; the empty rectangle is still passed on
            // for drawing.
            if (!bufferBoundingBox.IsEmpty)
                // align bounding box with grid
                bufferBoundingBox = drawingSurface.AlignBufferRectOnSurfaceGrid(bufferBoundingBox);

            using (Matrix transformMatrix = GetTransformFromContentSpace(drawingSurface))
            {
                // Appended after the content-to-surface transform so the path lands in coordinates
                // relative to the buffer rectangle's top-left corner.
                transformMatrix.Translate(-bufferBoundingBox.X, -bufferBoundingBox.Y, MatrixOrder.Append);
                Tools.FillAndStrokePathWithBlending(
                    g,
                    drawingSurface,
                    figurePath,
                    transformMatrix,
                    blendingMode,
                    fillBrush,
                    strokePen,
                    bufferBoundingBox,
                    false);
            }
        }

        /// <summary>
        /// Sets the properties of interaction controller.
        /// </summary>
        /// <param name="controller">The interaction controller.</param>
        protected internal override void SetInteractionControllerProperties(IInteractionController controller)
        {
            base.SetInteractionControllerProperties(controller);

            // The rectangular transformer receives all four permissions. The point transformer
            // only receives CanMove, which also shows or hides its move area.
            PointBasedAnnotationRectangularTransformer t1 = controller as PointBasedAnnotationRectangularTransformer;
            if (t1 != null)
            {
                t1.CanMove = Data.CanMove;
                t1.CanResize = Data.CanResize;
                t1.CanRotate = Data.CanRotate;
                t1.CanMirror = Data.CanMirror;
            }
            else
            {
                PointBasedAnnotationPointTransformer t2 = controller as PointBasedAnnotationPointTransformer;
                if (t2 != null)
                {
                    t2.CanMove = Data.CanMove;
                }
            }
        }

        #endregion


        #region IPointBasedAnnotation Members

        float IPointBasedAnnotation.RotationAngle
        {
            get
            {
                return Rotation;
            }
            set
            {
                Rotation = value;
            }
        }
        #endregion


        #region IPointBasedInteractiveObject Members

        int IPointBasedInteractiveObject.PointCount
        {
            get
            {
                return Points.Count;
            }
        }

        PointF IPointBasedInteractiveObject.GetPoint(int index)
        {
            return Points[index];
        }

        void IPointBasedInteractiveObject.SetPoint(int index, PointF newValue)
        {
            // An index equal to Count appends a point, so a controller can grow the figure by
            // writing one past the end. A larger index goes to the collection's indexer unchanged.
            if (index == Points.Count)
                Points.Add(newValue);
            else
                Points[index] = newValue;
            OnStateChanged();
        }

        void IPointBasedInteractiveObject.CopyPointsTo(PointF[] points)
        {
            // The target array must already hold at least Points.Count elements.
            Points.CopyTo(points, 0);
        }

        void IPointBasedInteractiveObject.SetPoints(PointF[] points)
        {
            // Replaces the whole point list and then raises a single state change.
            Points.ClearAndAddRange(points);
            OnStateChanged();
        }
        #endregion
    }
}
