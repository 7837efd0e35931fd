using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using AnnotationSupport;
using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging;


namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represents a view-model for <see cref="ArrowAnnotationData"/>.
    /// </summary>
    public class ArrowAnnotationView : RectangleAnnotationView, ISlidersBasedInteractiveObject
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrowAnnotationView"/> class.
        /// </summary>
        /// <param name="annotationData">The annotation data.</param>
        public ArrowAnnotationView(ArrowAnnotationData annotationData)
            : base(annotationData)
        {
            // setup properties of annotation view
            RectangularObjectBuilder annotationBuilder = (RectangularObjectBuilder)Builder;
            // The default arrow is 1.5 inches by 0.5 inches, a wide shape that suits the arrow.
            annotationBuilder.DefaultSize = new SizeF(
                (float)UnitOfMeasureConverter.ConvertToDeviceIndependentPixels(
                1.5, UnitOfMeasure.Inches),
                (float)UnitOfMeasureConverter.ConvertToDeviceIndependentPixels(
                0.5, UnitOfMeasure.Inches));

            // The slider transformer is composed with the rectangular transformer only when the
            // base class set one up.
            RectangularObjectTransformer annotationTransformer = Transformer as RectangularObjectTransformer;
            if (annotationTransformer != null)
            {
                // The bounding box is shown so the arrow's rectangle is visible while the user
                // edits it.
                annotationTransformer.BoundingBoxArea.IsVisible = true;
                Transformer = new CompositeInteractionController(new SliderBasedObjectPointTransformer(this), annotationTransformer);
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the angle, in degrees, of the cap of annotation. 
        /// <para>Possible values from 0 to 180.</para>
        /// </summary>
        [Description("The angle, in degrees, of the cap of annotation.\r\nPossible values from 0 to 180.")]
        [DefaultValue(90.0f)]
        public float ArrowCapAngle
        {
            get
            {
                return GetArrowData().ArrowCapAngle;
            }
            set
            {
                GetArrowData().ArrowCapAngle = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of arrow's line, expressed as a fraction 
        /// of the height of the annotation.
        /// <para>Possible values from 0 to 1.</para>
        /// </summary>
        [Description("The width of arrow's line, expressed as a fraction of the height of the annotation.\r\nPossible values from 0 to 1.")]
        [DefaultValue(0.4f)]
        public float ArrowLineWidth
        {
            get
            {
                return GetArrowData().ArrowLineWidth;
            }
            set
            {
                GetArrowData().ArrowLineWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the both caps of the arrow are displayed.
        /// </summary>
        [Description("Indicates whether both caps of the arrow are displayed.")]
        [DefaultValue(false)]
        public bool BothCaps
        {
            get
            {
                return GetArrowData().BothCaps;
            }
            set
            {
                GetArrowData().BothCaps = value;
            }
        }

        /// <summary>
        /// Gets a count of sliders.
        /// </summary>
        int ISlidersBasedInteractiveObject.SliderCount
        {
            get
            {
                // Slider 0 controls the cap length, which sets the cap angle. Slider 1 controls
                // the line width.
                return 2;
            }
        }

        #endregion

        #region Private accessors and mutators
        [System.Runtime.CompilerServices.SpecialName]
         ArrowAnnotationData GetArrowData()
        {
            return (ArrowAnnotationData)Data;
        }
        #endregion

        #region Methods

        #region Public methods

        /// <summary>
        /// Returns a clone of this instance of the annotation view.
        /// </summary>
        /// <returns>
        /// A clone of this instance of the annotation view.
        /// </returns>
        public override object Clone()
        {
            return new ArrowAnnotationView((ArrowAnnotationData)Data.Clone());
        }

        /// <summary>
        /// Gets the bounds in the client coordinates which are occupied by the annotation.
        /// </summary>
        /// <param name="drawingSurface">An object that represents the surface used for visualization.</param>
        /// <returns>
        /// A rectangle in client coordinates that represents the bounds that are occupied by the annotation.
        /// </returns>
        public override RectangleF GetDrawingBox(DrawingSurface drawingSurface)
        {
            RectangleF rect = base.GetDrawingBox(drawingSurface);
            // The box is widened by the outline's maximum extent, because the stroke can stick out
            // past the polygon's corners.
            float inflateValue = Tools.GetMaxDeltaForOutline(Outline);
            rect.Inflate(inflateValue, inflateValue);
            return rect;
        }

        #region ISlidersBasedInteractiveObject Members

        /// <summary>
        /// Gets the slider range.
        /// </summary>
        /// <param name="index">Index of the slider.</param>
        /// <param name="min">The minimal value of the slider.</param>
        /// <param name="max">The maximum value of the slider.</param>
        void ISlidersBasedInteractiveObject.GetSliderRange(int index, out PointF min, out PointF max)
        {
            SizeF size = Size;
            float halfWidth = size.Width / 2;
            float halfHeight = size.Height / 2;

            PointF[] points = new PointF[2];

            switch (index)
            {
                case 0:
                    // Slider 0 runs along the top edge. With both caps it goes only to the centre,
                    // because each cap can use at most half the width.
                    points[0] = new PointF(halfWidth, -halfHeight);
                    if (BothCaps)
                        points[1] = new PointF(0, -halfHeight);
                    else
                        points[1] = new PointF(-halfWidth, -halfHeight);
                    break;

                case 1:
                    float currentCapLength;
                    if (BothCaps)
                    {
                        // get cap's length
                        currentCapLength = GetArrowData().GetCapLength();
                        // With both caps, slider 1 starts at the left cap's end, so it stays clear
                        // of that cap.
                        points[0] = new PointF(-halfWidth + currentCapLength, 0);
                        points[1] = new PointF(-halfWidth + currentCapLength, -halfHeight);
                    }
                    else
                    {
                        points[0] = new PointF(-halfWidth, 0);
                        points[1] = new PointF(-halfWidth, -halfHeight);
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("index");
            }

            // The ends of the range are mirrored the same way the arrow is drawn, so the sliders
            // follow the visible shape.
            if (HorizontalMirrored)
            {
                points[0].X = -points[0].X;
                points[1].X = -points[1].X;
            }
            if (VerticalMirrored)
            {
                points[0].Y = -points[0].Y;
                points[1].Y = -points[1].Y;
            }

            Matrix transform = GetTransformFromContentToImageSpace();
            try
            {
                // The range is returned in image space, not content space.
                transform.TransformPoints(points);
            }
            finally
            {
                if (transform != null)
                    transform.Dispose();
            }

            min = points[0];
            max = points[1];
        }

        /// <summary>
        /// Gets the slider value.
        /// </summary>
        /// <param name="index">Index of the slider.</param>
        /// <returns>
        /// Slider value in the range [ 0.0; 1.0 ].
        /// </returns>
        float ISlidersBasedInteractiveObject.GetSliderValue(int index)
        {
            switch (index)
            {
                case 0:
                    float width = Size.Width;
                    // A zero width returns 0, which avoids dividing by zero.
                    if (width == 0)
                        return 0;
                    // get cap's length
                    float currentCapLength = GetArrowData().GetCapLength();
                    // The value is the cap length as a fraction of the width available to it: half
                    // the width when there are two caps, the whole width otherwise.
                    if (BothCaps)
                        return currentCapLength / (width / 2);
                    else
                        return currentCapLength / width;

                case 1:
                    return ArrowLineWidth;

                default:
                    throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Sets the slider value.
        /// </summary>
        /// <param name="index">Index of the slider.</param>
        /// <param name="value">Slider value in the range [ 0.0; 1.0 ].</param>
        void ISlidersBasedInteractiveObject.SetSliderValue(int index, float value)
        {
            switch (index)
            {
                case 0:
                    // get the size of annotation
                    float width = Size.Width;
                    float capLength;
                    if (BothCaps)
                        capLength = width / 2 * value;
                    else
                        capLength = width * value;
                    // A cap length of 0 means a flat cap, so the angle is set to 180 degrees
                    // directly; this also avoids dividing by zero.
                    if (capLength == 0)
                        ArrowCapAngle = 180;
                    else
                        ArrowCapAngle = 2 * (float)GeometryUtils.RadiansToDegrees(Math.Atan(Size.Height / 2 / capLength));
                    break;

                case 1:
                    // The value is stored as given, and the range 0 to 1 is not enforced here.
                    ArrowLineWidth = value;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("index");
            }
        }

        #endregion
        #endregion



        #region Protected methods

        /// <summary>
        /// Draws the arrow annotation in content space.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="drawingSurface">The drawing surface.</param>
        protected override void DrawInContentSpace(Graphics g, DrawingSurface drawingSurface)
        {
            // The shadow is drawn before mirroring is applied, because DrawShadow applies its own
            // mirroring.
            DrawShadow(g);

            // The arrow path is not mirrored, so mirroring is applied to the graphics transform
            // instead.
            if (HorizontalMirrored)
            {
                g.ScaleTransform(-1, 1);
            }
            if (VerticalMirrored)
            {
                g.ScaleTransform(1, -1);
            }

            // if fill brush is specified
            if (FillBrush != null)
            {
                // create and fill the path
                using (GraphicsPath path = CreateArrowPath())
                {
                    using (Brush brush = ObjectConverter.CreateDrawingBrush(FillBrush))
                    {
                        if (brush != null)
                            g.FillPath(brush, path);
                    }
                }
            }

            DrawBorder(g);

            // The scale steps are undone in reverse order, so the caller's transform is left as it
            // was.
            if (VerticalMirrored)
            {
                g.ScaleTransform(1, -1);
            }
            if (HorizontalMirrored)
            {
                g.ScaleTransform(-1, 1);
            }
        }

        /// <summary>
        /// Draws the shadow.
        /// </summary>
        /// <param name="g">The graphics.</param>
        protected override void DrawShadow(Graphics g)
        {
            // if shadow brush is specified
            if (ShadowBrush != null)
            {
                // create a shadow brush
                using (Brush shadowBrush = ObjectConverter.CreateDrawingBrush(ShadowBrush))
                {
                    if (shadowBrush != null)
                    {
                        // create and fill the path
                        using (GraphicsPath path = CreateArrowPath())
                        {
                            // apply shift
                            g.TranslateTransform(ShadowOffset.X, ShadowOffset.Y);
                            // The offset is applied before mirroring, so the shadow's shift is not
                            // flipped by it.
                            if (HorizontalMirrored)
                            {
                                g.ScaleTransform(-1, 1);
                            }
                            if (VerticalMirrored)
                            {
                                g.ScaleTransform(1, -1);
                            }

                            g.FillPath(shadowBrush, path);

                            if (VerticalMirrored)
                            {
                                g.ScaleTransform(1, -1);
                            }
                            if (HorizontalMirrored)
                            {
                                g.ScaleTransform(-1, 1);
                            }
                            // undo shift
                            g.TranslateTransform(-ShadowOffset.X, -ShadowOffset.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the border of arrow.
        /// </summary>
        /// <param name="g">The graphics.</param>
        protected override void DrawBorder(Graphics g)
        {
            if (Border && Outline.Width > 0)
            {
                // create a path
                using (GraphicsPath path = CreateArrowPath())
                {
                    // create a pen
                    using (Pen pen = ObjectConverter.CreateDrawingPen(Outline))
                    {
                        // draw a path
                        g.DrawPath(pen, path);
                    }
                }
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// A new path is returned for each call, and the caller must dispose it.
        /// </summary>
        private GraphicsPath CreateArrowPath()
        {
            // create path
            GraphicsPath path = new GraphicsPath();
            // get points of contour of annotation
            PointF[] points = GetArrowData().GetArrowPointsInContentSpace();
            // add contour to path
            path.AddPolygon(points);
            // return path
            return path;
        }
        #endregion

        #endregion

    }
}
