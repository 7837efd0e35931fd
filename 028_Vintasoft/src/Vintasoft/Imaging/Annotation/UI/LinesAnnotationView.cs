using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.TypeConverters;

using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represents an annotation that has a lines.
    /// </summary>
    public class LinesAnnotationView : LineAnnotationViewBase
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LinesAnnotationView"/> class.
        /// </summary>
        /// <param name="annotationData">Annotation data.</param>
        public LinesAnnotationView(LinesAnnotationData annotationData)
            : base(annotationData)
        {
            // Builder takes 2; IsReadyForDrawing needs more than one point before the annotation
            // can be drawn.
            Builder = new PointBasedAnnotationPointBuilder(this, 2);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether lines of annotation must be drawn with interpolation.
        /// </summary>
        /// <value>
        /// <b>true</b> the lines of annotation must be drawn with interpolation;
        /// otherwise, <b>false</b>.
        /// </value>
        [DefaultValue(false)]
        [Description("Indicates whether lines of annotation must be drawn with interpolation.")]
        public bool UseInterpolation
        {
            get
            {
                return data.UseInterpolation;
            }
            set
            {
                data.UseInterpolation = value;
            }
        }

        /// <summary>
        /// Gets or sets the style of line.
        /// </summary>
        [DefaultValue(AnnotationLineStyle.Solid)]
        [Description("The style of line.")]
        public AnnotationLineStyle LineStyle
        {
            get
            {
                return data.LineStyle;
            }
            set
            {
                data.LineStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the line style.
        /// </summary>
        [DefaultValue(16.0f)]
        [Description("The size of the line style.")]
        public float LineStylePatternSize
        {
            get
            {
                return data.LineStylePatternSize;
            }
            set
            {
                data.LineStylePatternSize = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether annotation is ready to use in the interaction mode.
        /// </summary>
        /// <value>
        /// <b>True</b> if annotation has more than one point; otherwise, <b>false</b>.
        /// </value>
        public override bool IsReadyForDrawing
        {
            get
            {
                return Points.Count > 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether annotation is a closed figure.
        /// </summary>
        /// <value>
        /// <b>True</b> if annotation is a closed figure; otherwise, <b>false</b>.
        /// </value>
        protected virtual bool IsClosedFigure
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the annotation data.
        /// </summary>
        private new LinesAnnotationData data
        {
            get
            {
                return (LinesAnnotationData)Data;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether the annotation has point <b>Location</b>.
        /// </summary>
        /// <param name="point">Specified point.</param>
        /// <returns>
        /// <b>True</b> if the annotation has point <b>Location</b>;
        /// otherwise, <b>false</b>.
        /// </returns>
        public override bool IsPointOnFigure(PointF point)
        {
            // Interpolated, cloud and triangle lines do not follow the straight segments between
            // the points, so hit testing uses the generated path. Other styles use the base test.
            if (UseInterpolation ||
                LineStyle == AnnotationLineStyle.Cloud ||
                LineStyle == AnnotationLineStyle.Triangle)
            {
                // The pen width is twice the correction factor, so the tolerance around the
                // outline scales with the resize correction and not with the outline width.
                double correctionFactor = GetResizeCorrectionFactor();

                // get graphics path
                using (GraphicsPath graphicsPath = GetAsGraphicsPath())
                {
                    // The point is moved into the path's own space by removing the location and
                    // then undoing the rotation about the center. Both steps are needed because
                    // the path is built in content space without location or rotation.
                    PointF locationWithouRotation = this.data.GetLocationWithoutRotation();
                    point.X -= locationWithouRotation.X;
                    point.Y -= locationWithouRotation.Y;
                    point = GeometryUtils.RotatePoint(point,
                        this.Data.GetCenterRelativeToLocation(),
                        -Rotation);

                    // create pen to check whether point is on path or not
                    using (Pen outlinePen = new Pen(Color.White, (float)correctionFactor * 2))
                    {
                        // The pen is used only for its width. The color plays no part in
                        // IsOutlineVisible.
                        return graphicsPath.IsOutlineVisible(point, outlinePen);
                    }
                }
            }

            return base.IsPointOnFigure(point);
        }

        /// <summary>
        /// Returns the bounding box of the annotation.
        /// </summary>
        /// <param name="drawingSurface">The drawing surface where the annotation must be rendered at.</param>
        /// <returns>Bounding box of the annotation.</returns>
        public override RectangleF GetDrawingBox(DrawingSurface drawingSurface)
        {
            // These three modes use the same condition as IsPointOnFigure and
            // GetAuthorBoundingBox. A new patterned style must be added to all three places.
            if (UseInterpolation ||
                LineStyle == AnnotationLineStyle.Cloud ||
                LineStyle == AnnotationLineStyle.Triangle)
            {
                RectangleF bounds;
                using (GraphicsPath graphicsPath = GetAsGraphicsPath())
                {
                    // Pen-aware bounds include the outline thickness and the caps, so a thick
                    // cloud outline is not clipped by the drawing box.
                    using (Pen penPath = ObjectConverter.CreateDrawingPen(data.Outline))
                    {
                        using (Matrix graphicsPathTransform = new Matrix())
                        {
                            // get bounding rectangle of the path based on the specified pen
                            bounds = graphicsPath.GetBounds(graphicsPathTransform, penPath);
                        }
                    }
                }

                // get the transformation matrix
                using (Matrix matrix = GetTransformFromContentToImageSpace())
                {
                    // transform bounding rectangle
                    bounds = GeometryUtils.TransformRectangle(bounds, matrix);
                }

                return bounds;
            }
            else
                return base.GetDrawingBox(drawingSurface);
        }

        /// <summary>
        /// Returns the annotation bounding box, that is used by the author of the image
        /// as the height and width of object.
        /// </summary>
        /// <param name="location">Coordinates of a point, that locates top-left corner of the annotation
        /// bounding box.</param>
        /// <param name="size">Height and width of the annotation bounding box.</param>
        /// <param name="rotation">The angle, at which the annotation is rotated relative to its
        /// center point.</param>
        /// <returns>The annotation bounding box, that is used by the author of the image
        /// as the height and width of object.</returns>
        public override RectangleF GetAuthorBoundingBox(PointF location, SizeF size, float rotation)
        {
            if (UseInterpolation ||
                LineStyle == AnnotationLineStyle.Cloud ||
                LineStyle == AnnotationLineStyle.Triangle)
            {
                SizeF origSize = Size;

                // A zero width or height would make the scale factors below divide by zero. In
                // that case the method returns an empty box at the location.
                if (origSize.Height == 0 || origSize.Width == 0)
                    return new RectangleF(location, SizeF.Empty);

                using (GraphicsPath transformedPath = GetAsGraphicsPath())
                {
                    using (Matrix matrix = new Matrix())
                    {
                        var C = this.Data.GetCenterRelativeToLocation();
                        // The location is moved back by the rotated offset of the origin about the
                        // center. This stops rotating about C from also shifting the whole box.
                        if (!C.IsEmpty)
                        {
                            var R = GeometryUtils.RotatePoint(PointF.Empty, C, rotation);
                            location.X -= R.X;
                            location.Y -= R.Y;
                        }
                        // The transforms are prepended, so the path is first scaled to the new
                        // size, then rotated about C, then translated to the location. For
                        // example, a 100x50 path resized to 200x50 scales X by 2 before it is
                        // rotated.
                        matrix.Translate(location.X, location.Y);
                        matrix.Translate(C.X, C.Y);
                        matrix.Rotate(rotation);
                        matrix.Translate(-C.X, -C.Y);
                        matrix.Scale(size.Width / origSize.Width, size.Height / origSize.Height);

                        transformedPath.Transform(matrix);
                        // Flattening turns curves into segments so that GetBounds returns the box
                        // of the drawn outline and not of the Bezier control points.
                        transformedPath.Flatten();

                        RectangleF result = transformedPath.GetBounds();

                        // Half the outline width is added on each side. A 4-unit outline grows a
                        // 100x50 box to 104x54.
                        float outlineHalfThickness = Outline.Width / 2;
                        result.Inflate(outlineHalfThickness, outlineHalfThickness);
                        return result;
                    }
                }
            }
            else
                return base.GetAuthorBoundingBox(location, size, rotation);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// Clone of this instance.
        /// </returns>
        public override object Clone()
        {
            LinesAnnotationView cloneAnnotation = new LinesAnnotationView((LinesAnnotationData)Data.Clone());
            // GripMode is not part of the data, so it must be copied separately. Derived views
            // that override Clone must copy it themselves.
            cloneAnnotation.GripMode = this.GripMode;
            return cloneAnnotation;
        }

        /// <summary>
        /// Draws the annotation in the content space (before converting to the image space).
        /// </summary>
        /// <param name="g">Graphics context where the annotation must be rendered at.</param>
        /// <param name="drawingSurface">The surface for the rendering of image.</param>
        protected override void DrawInContentSpace(Graphics g, DrawingSurface drawingSurface)
        {
            using (GraphicsPath graphicsPath = GetAsGraphicsPath())
            {
                using (Pen penPath = ObjectConverter.CreateDrawingPen(data.Outline))
                {
                    // Patterned styles are made of many arcs or teeth, and caps would be drawn at
                    // each figure end. NoAnchor removes those caps.
                    if (LineStyle != AnnotationLineStyle.Solid)
                    {
                        penPath.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                        penPath.EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                    }

                    // save current clip region of graphics context
                    using (Region previousClip = g.Clip.Clone())
                    {
                        // create graphics path transform matrix
                        using (Matrix pathTransform = new Matrix())
                        {
                            // get bounding rectangle of a graphics path with the specified pen
                            RectangleF bounds = graphicsPath.GetBounds(pathTransform, penPath);

                            // set graphics context clip bounds intersected with bounding rectangle of the shape
                            // in order to not draw outside of path bounds
                            g.IntersectClip(bounds);

                            // draw shape path
                            g.DrawPath(penPath, graphicsPath);

                            // restore previous clip region
                            g.Clip = previousClip;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the annotation in the surface space(after converting from the content space to image space).
        /// </summary>
        /// <param name="g">Graphics context where the annotation must be rendered at.</param>
        /// <param name="drawingSurface">The surface for the rendering of image.</param>
        protected override void DrawInSurfaceSpace(Graphics g, DrawingSurface drawingSurface)
        {
            BlendingMode blendingMode = BlendingMode;
            // Normal blending uses the base rendering. Other blend modes draw the path through
            // DrawAnnotationContent.
            if (blendingMode == BlendingMode.Normal)
            {
                base.DrawInSurfaceSpace(g, drawingSurface);
            }
            else
            {
                AnnotationSolidBrush fillBrush;
                AnnotationPen penBorder = Outline;
                if (IsClosedFigure)
                {
                    // Only closed figures are filled, and only with a solid brush. Any other brush
                    // type gives null, so no fill is drawn.
                    fillBrush = FillBrush as AnnotationSolidBrush;
                    // Border off clears the pen for closed figures. Open figures always keep the
                    // outline.
                    if (!Border)
                        penBorder = null;
                }
                else
                {
                    fillBrush = null;
                }

                // When there is neither a fill nor a border, nothing is drawn.
                if (fillBrush != null || penBorder != null)
                {
                    using (GraphicsPath graphicsPath = GetAsGraphicsPath())
                    {
                        DrawAnnotationContent(g, drawingSurface, blendingMode, graphicsPath, fillBrush, penBorder);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the annotation view as a <see cref="GraphicsPath"/>.
        /// </summary>
        /// <returns>
        /// The annotation view as a <see cref="GraphicsPath"/>.
        /// </returns>
        protected virtual GraphicsPath GetAsGraphicsPath()
        {
            GraphicsPath graphicsPath;
            PointF[] linePoints = data.GetLinePointsInContentSpace();
            if (LineStyle == AnnotationLineStyle.Cloud ||
                LineStyle == AnnotationLineStyle.Triangle)
            {
                // Cloud and triangle paths are built with the pattern size corrected for the
                // outline width, so thicker lines get larger patterns.
                float pattenSize = GetLinestylePatternSizeWithCorrectionProportionalToLineWidth();

                // The cast relies on the Cloud and Triangle enum values matching CloudStyleCode
                // and TriangleStyleCode in LineStyleGeometry.
                graphicsPath = LineStyleGeometry.CreateLinePath(linePoints, (ushort)LineStyle,
                        UseInterpolation, IsClosedFigure, pattenSize);
            }
            else
            {
                graphicsPath = new GraphicsPath();
                // With fewer than two points the path stays empty. An empty path gives empty
                // bounds and fails every hit test.
                if (linePoints.Length > 1)
                {
                    if (UseInterpolation)
                    {
                        Tools.AddInterpolatedLines(graphicsPath, linePoints, IsClosedFigure);
                    }
                    else
                    {
                        graphicsPath.AddLines(linePoints);
                        if (IsClosedFigure)
                            graphicsPath.CloseFigure();
                    }
                }
            }

            return graphicsPath;
        }

        /// <summary>
        /// Returns the size of the line style pattern corrected with the width of the outline.
        /// </summary>
        /// <returns>The size of the line style pattern.</returns>
        private float GetLinestylePatternSizeWithCorrectionProportionalToLineWidth()
        {
            // The pattern grows one unit for each unit of outline width above 1. With a size of 16
            // and a width of 5, the result is 16 + 4 = 20.
            float patternSize = LineStylePatternSize;
            if (Outline != null)
                patternSize += Outline.Width - 1;
            return patternSize;
        }

        #endregion

    }
}
