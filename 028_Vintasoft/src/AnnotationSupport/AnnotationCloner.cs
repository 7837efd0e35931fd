/*
 * Makes simplified copies of annotation data, or returns null when an annotation cannot be reduced
 * to the supported form. The public CloneAnnotation checks the exact runtime type and hands the
 * annotation to a private overload. Each overload either clones an unrotated annotation as it is,
 * or rebuilds its geometry as a line, polyline or polygon with the rotation built into the point
 * coordinates. A SimplyfyAnnotationData overload then resets editing flags, metadata, pen style
 * and non-solid brushes. Ellipses and interpolated curves are turned into straight segments by
 * GraphicsPath.Flatten, using MaximumCurveSegmentSquaredLength as the flatness; that value is the
 * only state an instance holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Annotation;

namespace AnnotationSupport
{
    internal class AnnotationCloner
    {
        #region Constructor

        internal AnnotationCloner()
        {
        }

        #endregion



        #region Properties

		/// <summary>
		/// Passed to GraphicsPath.Flatten, cast to float, when ellipses and interpolated curves are
		/// converted. A smaller value gives shorter segments and so more polygon points. A change
		/// affects only later calls.
		/// </summary>
		double _maximumCurveSegmentSquaredLength = 0.25;
		/// <summary>
		/// Gets or sets the flatness that is used when curves are converted to line segments.
		/// </summary>
		/// <value>Default value is 0.25.</value>
		internal double MaximumCurveSegmentSquaredLength
		{
			get
			{
				return _maximumCurveSegmentSquaredLength;
			}
			set
			{
				_maximumCurveSegmentSquaredLength = value;
			}
		}

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// The type test uses GetType() equality, so a class derived from one of the listed types
        /// does not match and, like any unlisted type, yields null.
        /// </summary>
        internal AnnotationData CloneAnnotation(AnnotationData annotation)
        {
            Type annotationDataType = annotation.GetType();

            // A fill counts as empty when it is absent, non-solid, or solid transparent. For
            // example, a bordered rectangle with a gradient fill passes the border gate below, and
            // the gradient is later dropped by SimplyfyAnnotationCommonProperties.
            bool emptyFillBrush = annotation.FillBrush == null || !(annotation.FillBrush is AnnotationSolidBrush) || (annotation.FillBrush as AnnotationSolidBrush).Color == Color.Transparent;
            // Only highlights use this colour.
            Color fillColor = emptyFillBrush ? Color.Transparent : (annotation.FillBrush as AnnotationSolidBrush).Color;

            if (annotationDataType == typeof(RectangleAnnotationData))
                return CloneAnnotation((RectangleAnnotationData)annotation, emptyFillBrush);
            else if (annotationDataType == typeof(EllipseAnnotationData))
                return CloneAnnotation((EllipseAnnotationData)annotation, emptyFillBrush);
            else if (annotationDataType == typeof(LinkAnnotationData))
                return CloneAnnotation((LinkAnnotationData)annotation);
            else if (annotationDataType == typeof(TextAnnotationData))
                return CloneAnnotation((TextAnnotationData)annotation);
            else if (annotationDataType == typeof(HighlightAnnotationData))
                return CloneAnnotation((HighlightAnnotationData)annotation, fillColor);
            else if (annotationDataType == typeof(EmbeddedImageAnnotationData))
                return CloneAnnotation((EmbeddedImageAnnotationData)annotation);
            else if (annotationDataType == typeof(LineAnnotationData))
                return CloneAnnotation((LineAnnotationData)annotation);
            else if (annotationDataType == typeof(LinesAnnotationData))
                return CloneAnnotation((LinesAnnotationData)annotation);
            else if (annotationDataType == typeof(PolygonAnnotationData))
                return CloneAnnotation((PolygonAnnotationData)annotation, emptyFillBrush);
            else
                return null;
        }

        #endregion



        #region PRIVATE

        private AnnotationData CloneAnnotation(RectangleAnnotationData annotation, bool emptyFillBrush)
        {
            // A shape with both a visible solid fill and a border gets null. The ellipse and
            // polygon overloads apply the same gate.
            if (!emptyFillBrush && annotation.Border)
                return null;

            // An unrotated rectangle keeps its type. A rotated one is rebuilt below as a four-node
            // polygon.
            if (annotation.Rotation == 0)
            {
                RectangleAnnotationData rectangle = (RectangleAnnotationData)annotation.Clone();
                SimplyfyAnnotationData(rectangle);

                return rectangle;
            }
            // Location is used as the rectangle's centre here, not its corner.
            PointF center = annotation.Location;
            SizeF size = annotation.Size;
            // Example: centre (100,50), size 40×20 and outline width 2 give 38×18, so the corners
            // before rotation are (81,41), (119,41), (119,59) and (81,59).
            if (annotation.Border && annotation.Outline != null)
            {
                size.Width -= annotation.Outline.Width;
                size.Height -= annotation.Outline.Width;
            }
            PointF[] rectangleNodes = new PointF[4];
            rectangleNodes[0] = new PointF(center.X - size.Width / 2, center.Y - size.Height / 2);
            rectangleNodes[1] = new PointF(center.X + size.Width / 2, center.Y - size.Height / 2);
            rectangleNodes[2] = new PointF(center.X + size.Width / 2, center.Y + size.Height / 2);
            rectangleNodes[3] = new PointF(center.X - size.Width / 2, center.Y + size.Height / 2);
            // The rotation is built into the corner coordinates, so
            // SimplyfyAnnotationCommonProperties can set the polygon's Rotation to zero.
            GeometryUtils.RotatePoints(rectangleNodes, center, annotation.Rotation);
            PolygonAnnotationData result = CreateLineAnnotationData<PolygonAnnotationData>(annotation, rectangleNodes);
            // This gives the same result as the polygon overload, which only forwards down to this
            // method.
            SimplyfyAnnotationCommonProperties(result);

            return result;
        }

        /// <summary>
        /// Ellipses are always turned into polygons, even when unrotated.
        /// </summary>
        private AnnotationData CloneAnnotation(EllipseAnnotationData annotation, bool emptyFillBrush)
        {
            if (!emptyFillBrush && annotation.Border)
                return null;

            PointF center = annotation.Location;
            SizeF size = annotation.Size;
            if (annotation.Border && annotation.Outline != null)
            {
                size.Width -= annotation.Outline.Width;
                size.Height -= annotation.Outline.Width;
            }

            RectangleF rectangle = new RectangleF(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(rectangle);
            // The matrix rotates about the centre: it translates the centre to the origin,
            // rotates, then translates back. Flatten applies it while replacing the ellipse curves
            // with line segments, so PathPoints holds the rotated outline.
            using (Matrix mx = new Matrix())
            {
                mx.Translate(center.X, center.Y);
                mx.Rotate(annotation.Rotation);
                mx.Translate(-center.X, -center.Y);
                path.Flatten(mx, (float)MaximumCurveSegmentSquaredLength);
            }

            PointF[] ellipseNodes = path.PathPoints;
            PolygonAnnotationData result = CreateLineAnnotationData<PolygonAnnotationData>(annotation, ellipseNodes);
            SimplyfyAnnotationCommonProperties(result);

            return result;
        }

        private AnnotationData CloneAnnotation(LinkAnnotationData annotation)
        {
            // Rotated links, text, highlights and embedded images have no point-based equivalent
            // here, so each yields null.
            if (annotation.Rotation != 0)
                return null;

            LinkAnnotationData data = (LinkAnnotationData)annotation.Clone();
            SimplyfyAnnotationData(data);
            return data;
        }

        private AnnotationData CloneAnnotation(TextAnnotationData annotation)
        {
            if (annotation.Rotation != 0)
                return null;

            TextAnnotationData data = (TextAnnotationData)annotation.Clone();
            SimplyfyAnnotationData(data);
            return data;
        }

        private AnnotationData CloneAnnotation(HighlightAnnotationData annotation, Color fillColor)
        {
            if (annotation.Rotation != 0)
                return null;

            HighlightAnnotationData data = (HighlightAnnotationData)annotation.Clone();
            SimplyfyAnnotationData(data, fillColor);
            return data;
        }

        private AnnotationData CloneAnnotation(EmbeddedImageAnnotationData annotation)
        {
            if (annotation.Rotation != 0)
                return null;

            // Mirrored images are rejected as well, because simplification sets both mirror flags
            // to false.
            if (annotation.HorizontalMirrored || annotation.VerticalMirrored)
                return null;

            EmbeddedImageAnnotationData data = (EmbeddedImageAnnotationData)annotation.Clone();
            SimplyfyAnnotationData(data);
            return data;
        }

        private AnnotationData CloneAnnotation(LineAnnotationData annotation)
        {
            LineAnnotationData lineAnnotation;
            // A rotated line is rebuilt from world points with the rotation applied, so the copy
            // can carry zero rotation.
            if (annotation.Rotation == 0)
            {
                lineAnnotation = (LineAnnotationData)annotation.Clone();
            }
            else
            {
                PointF[] worldPoints = GetPointsRelativelyWorldCenter(annotation);
                lineAnnotation = CreateLineAnnotationData<LineAnnotationData>(annotation, worldPoints);
            }

            SimplyfyAnnotationData(lineAnnotation);
            return lineAnnotation;
        }

        private AnnotationData CloneAnnotation(LinesAnnotationData annotation)
        {
            LinesAnnotationData linesAnnotation;
            // An interpolated polyline is always flattened into an open polyline, whatever its
            // rotation; false leaves the path unclosed.
            if (annotation.UseInterpolation)
            {
                linesAnnotation = CreateLinesAnnotationData<LinesAnnotationData>(annotation, false);
            }
            else
            {
                if (annotation.Rotation == 0)
                {
                    linesAnnotation = (LinesAnnotationData)annotation.Clone();
                }
                else
                {
                    PointF[] worldPoints = GetPointsRelativelyWorldCenter(annotation);
                    linesAnnotation = CreateLineAnnotationData<LinesAnnotationData>(annotation, worldPoints);
                }
            }
            SimplyfyAnnotationData(linesAnnotation);
            return linesAnnotation;
        }

        private AnnotationData CloneAnnotation(PolygonAnnotationData annotation, bool emptyFillBrush)
        {
            if (!emptyFillBrush && annotation.Border)
                return null;

            PolygonAnnotationData polygonAnnotation;

            if (annotation.UseInterpolation)
            {
                // Passing true closes the interpolated curve back to the first node.
                polygonAnnotation = CreateLinesAnnotationData<PolygonAnnotationData>(annotation, true);
            }
            else if (annotation.Rotation == 0)
            {
                polygonAnnotation = (PolygonAnnotationData)annotation.Clone();
            }
            else
            {
                PointF[] worldPoints = GetPointsRelativelyWorldCenter(annotation);
                polygonAnnotation = CreateLineAnnotationData<PolygonAnnotationData>(annotation, worldPoints);
            }
            SimplyfyAnnotationData(polygonAnnotation);
            return polygonAnnotation;
        }

        /// <summary>
        /// Sets all four editing permissions to true, clears author, name and tooltip text, sets
        /// ModifiedTime to the default DateTime, and turns off rotation and mirroring. Every path
        /// that reaches here with a rotated source has already built the rotation into the points.
        /// </summary>
        private void SimplyfyAnnotationCommonProperties(AnnotationData data)
        {
            data.CanMove = true;
            data.CanRotate = true;
            data.CanResize = true;
            data.CanMirror = true;

            data.CreatedBy = "";
            data.HorizontalMirrored = false;
            data.ModifiedBy = "";
            data.ModifiedTime = new DateTime();
            data.Name = "";
            data.Rotation = 0;
            data.ToolTip = "";
            data.VerticalMirrored = false;

            if (data.Outline != null)
            {
                data.Outline.Alignment = AnnotationPenAlignment.Center;
                // A non-solid outline brush is replaced by a new default AnnotationSolidBrush
                // rather than removed. A null outline brush stays null.
                if (data.Outline.Brush != null && data.Outline.Brush.Type != AnnotationBrushType.SolidBrush)
                    data.Outline.Brush = new AnnotationSolidBrush();
                data.Outline.DashCap = AnnotationPenDashCap.Flat;
                data.Outline.DashOffset = 0f;
                data.Outline.DashPattern = null;
                data.Outline.DashStyle = AnnotationPenDashStyle.Solid;
                data.Outline.EndCap = new Vintasoft.Imaging.Annotation.LineCap();
                data.Outline.LineJoin = AnnotationPenLineJoin.Miter;
                data.Outline.MiterLimit = 10;
                data.Outline.StartCap = new Vintasoft.Imaging.Annotation.LineCap();
            }

            // Non-solid fills are removed entirely, unlike the outline brush above.
            if (data.FillBrush != null && data.FillBrush.Type != AnnotationBrushType.SolidBrush)
                data.FillBrush = null;
        }

        /// <summary>
        /// The link and text overloads cast to RectangleAnnotationData to reuse this one, and
        /// images reach it through the ImageAnnotationData overload.
        /// </summary>
        private void SimplyfyAnnotationData(RectangleAnnotationData data)
        {
            SimplyfyAnnotationCommonProperties(data);
            data.Symmetry = false;
            data.ShadowBrush = null;
            data.ShadowOffset = new PointF();
        }

        private void SimplyfyAnnotationData(LinkAnnotationData data)
        {
            SimplyfyAnnotationData((RectangleAnnotationData)data);
            data.HoveredLinkAppearance = DefaultAnnotationAppearance.LinkHoveredAppearance;
            data.ClickedLinkAppearance = DefaultAnnotationAppearance.LinkClickedAppearance;
        }

        private void SimplyfyAnnotationData(TextAnnotationData data)
        {
            SimplyfyAnnotationData((RectangleAnnotationData)data);
            // Same rule as the fill brush: only a solid font brush is kept.
            if (data.FontBrush != null && data.FontBrush.Type != AnnotationBrushType.SolidBrush)
                data.FontBrush = null;
            data.FontTransparent = false;
            data.TextPadding = new PaddingF(4);
            data.TextAlign = ContentAlignment.TopLeft;
        }

        private void SimplyfyAnnotationData(HighlightAnnotationData data, Color fillColor)
        {
            // The single-argument simplification runs first; the highlight-specific settings then
            // overwrite it. With alpha set to 128, an opaque solid fill becomes half-transparent.
            // An empty fill gives Color.FromArgb(128, Color.Transparent), which is
            // half-transparent white.
            SimplyfyAnnotationData(data);
            data.BlendingMode = Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply;
            data.Border = false;
            data.FillBrush = new AnnotationSolidBrush(Color.FromArgb(128, fillColor));
        }

        private void SimplyfyAnnotationData(ImageAnnotationData data)
        {
            SimplyfyAnnotationData((RectangleAnnotationData)data);
            data.MaintainAspectRatio = false;
        }

        private void SimplyfyAnnotationData(EmbeddedImageAnnotationData data)
        {
            SimplyfyAnnotationData((ImageAnnotationData)data);
        }

        /// <summary>
        /// Line-based types have nothing extra to reset; the line, lines and polygon overloads each
        /// forward here.
        /// </summary>
        private void SimplyfyAnnotationData(LineAnnotationDataBase data)
        {
            SimplyfyAnnotationCommonProperties(data);
        }

        private void SimplyfyAnnotationData(LineAnnotationData data)
        {
            SimplyfyAnnotationData((LineAnnotationDataBase)data);
        }

        private void SimplyfyAnnotationData(LinesAnnotationData data)
        {
            SimplyfyAnnotationData((LineAnnotationDataBase)data);
        }

        private void SimplyfyAnnotationData(PolygonAnnotationData data)
        {
            SimplyfyAnnotationData((LinesAnnotationData)data);
        }

        /// <summary>
        /// Builds a LineAnnotationData, a LinesAnnotationData, or, for any other T, a
        /// PolygonAnnotationData. The first point becomes Location and every point is stored
        /// relative to it. For example, (10,20), (30,50), (15,60) gives Location (10,20) and points
        /// (0,0), (20,30), (5,40). The caller's array is changed in place, and an empty array
        /// throws. The line case reads only the first two points.
        /// </summary>
        private T CreateLineAnnotationData<T>(AnnotationData annotation, PointF[] worldPoints)
            where T : LineAnnotationDataBase
        {
            // The first point is copied before it is set to zero, because every later offset uses
            // it.
            PointF center = worldPoints[0];
            worldPoints[0].X = 0;
            worldPoints[0].Y = 0;

            for (int i = 1; i < worldPoints.Length; i++)
            {
                worldPoints[i].X -= center.X;
                worldPoints[i].Y -= center.Y;
            }

            LineAnnotationDataBase newAnnotation;
            if (typeof(T) == typeof(LineAnnotationData))
            {
                newAnnotation = new LineAnnotationData();
                newAnnotation.Points[0] = worldPoints[0];
                newAnnotation.Points[1] = worldPoints[1];
            }
            else if (typeof(T) == typeof(LinesAnnotationData))
            {
                newAnnotation = new LinesAnnotationData();
                newAnnotation.Points.AddRange(worldPoints);
            }
            else
            {
                newAnnotation = new PolygonAnnotationData();
                newAnnotation.Points.AddRange(worldPoints);
            }

            newAnnotation.Location = center;

            // Fill and outline are cloned, not shared. Apart from border, visibility and creation
            // time, every other property keeps the new object's default.
            if (annotation.FillBrush != null)
                newAnnotation.FillBrush = (AnnotationBrushBase)annotation.FillBrush.Clone();
            else
                newAnnotation.FillBrush = null;

            if (annotation.Outline != null)
                newAnnotation.Outline = (AnnotationPen)annotation.Outline.Clone();
            else
                newAnnotation.Outline = null;

            newAnnotation.Border = annotation.Border;
            newAnnotation.IsVisible = annotation.IsVisible;
            newAnnotation.CreationTime = annotation.CreationTime;

            return (T)(object)newAnnotation;
        }

        /// <summary>
        /// The world points already include the rotation, so Flatten gets an identity matrix and
        /// only replaces the interpolated curves with line segments at the set flatness. T is
        /// expected to be LinesAnnotationData or PolygonAnnotationData, which
        /// CreateLineAnnotationData builds from the flattened points.
        /// </summary>
        private T CreateLinesAnnotationData<T>(T linesAnnotation, bool isClosed)
            where T : LinesAnnotationData
        {
            PointF[] points;
            using (GraphicsPath path = new GraphicsPath())
            {
                PointF[] worldPoints = GetPointsRelativelyWorldCenter(linesAnnotation);
                Tools.AddInterpolatedLines(path, worldPoints, isClosed);
                using (Matrix mx = new Matrix())
                {
                    path.Flatten(mx, (float)MaximumCurveSegmentSquaredLength);
                }
                points = path.PathPoints;
            }

            return CreateLineAnnotationData<T>(linesAnnotation, points);
        }

        /// <summary>
        /// Returns absolute coordinates with the rotation applied. Each stored point is offset by
        /// the unrotated location, then rotated by Rotation about the annotation centre, whose
        /// relative position is also offset by that location. CreateLineAnnotationData later
        /// changes the array taken from Points.ToArray.
        /// </summary>
        private PointF[] GetPointsRelativelyWorldCenter(LineAnnotationDataBase annotation)
        {
            PointF location = annotation.GetLocationWithoutRotation();
            PointF[] worldPoints = annotation.Points.ToArray();
            for (int i = 0; i < worldPoints.Length; i++)
            {
                worldPoints[i].X += location.X;
                worldPoints[i].Y += location.Y;
            }

            PointF center = annotation.GetCenterRelativeToLocation();
            center.X += location.X;
            center.Y += location.Y;

            GeometryUtils.RotatePoints(worldPoints, center, annotation.Rotation);

            return worldPoints;
        }

        #endregion

        #endregion
    }
}
