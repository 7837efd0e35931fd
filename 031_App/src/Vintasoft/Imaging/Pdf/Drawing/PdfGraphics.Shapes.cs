using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// Lines, rectangles, ellipses, arcs, polygons, paths, images and clipping (ISO 32000-1, 8.5).
    /// Each drawing call sets its colours and line style inside a saved graphics state ("q" ... "Q"),
    /// so it leaves the graphics state as it was.
    /// </summary>
    public sealed partial class PdfGraphics
    {

        #region Properties

        /// <summary>
        /// Gets the resources the graphics registers images, fonts and graphics states in.
        /// </summary>
        internal PdfResources Resources
        {
            get
            {
                if (_resources == null)
                    _resources = _page != null ? _page.Resources : _form.Resources;
                return _resources;
            }
        }

        #endregion



        #region Methods

        #region Creation

        /// <summary>
        /// Returns a graphics that draws on a form XObject; the drawing becomes the content of the
        /// form when the graphics is disposed.
        /// </summary>
        /// <param name="form">The form XObject.</param>
        /// <param name="append">Whether the drawing is appended to the existing content of the form
        /// (otherwise it replaces it).</param>
        public static PdfGraphics FromForm(PdfFormXObjectResource form, bool append)
        {
            return new PdfGraphics(form, append);
        }

        #endregion


        #region Lines and shapes

        /// <summary>
        /// Draws a line.
        /// </summary>
        public void DrawLine(PdfPen pen, PointF point1, PointF point2)
        {
            DrawLines(pen, new PointF[] { point1, point2 });
        }

        /// <summary>
        /// Draws a line through the points, with the line endings of the pen.
        /// </summary>
        public void DrawLines(PdfPen pen, PointF[] points)
        {
            DrawLines(pen, null, points);
        }

        /// <summary>
        /// Draws a line through the points, with the line endings of the pen; closed line endings are
        /// filled with the brush (or, without brush, with the pen colour when the pen matches fill).
        /// </summary>
        public void DrawLines(PdfPen pen, PdfBrush capBrush, PointF[] points)
        {
            if (points.Length == 0)
                return;
            BeginPaint(pen, null);
            AppendPolyline(points, false);
            _content.Append("S\n");
            EndPaint();
            if (points.Length > 1)
            {
                if (pen.StartCap != null)
                    DrawCap(pen, capBrush, pen.StartCap, points[0], points[1]);
                if (pen.EndCap != null)
                    DrawCap(pen, capBrush, pen.EndCap, points[points.Length - 1], points[points.Length - 2]);
            }
        }

        /// <summary>
        /// Draws the outline of a rectangle.
        /// </summary>
        public void DrawRectangle(PdfPen pen, RectangleF rect)
        {
            Rectangle(pen, null, rect);
        }

        /// <summary>
        /// Fills a rectangle.
        /// </summary>
        public void FillRectangle(PdfBrush brush, RectangleF rect)
        {
            Rectangle(null, brush, rect);
        }

        /// <summary>
        /// Fills a rectangle with the brush and draws its outline with the pen; either may be null.
        /// </summary>
        public void Rectangle(PdfPen pen, PdfBrush brush, RectangleF rect)
        {
            if (pen == null && brush == null)
                return;
            BeginPaint(pen, brush);
            AppendNumbers(rect.X, rect.Y, rect.Width, rect.Height);
            _content.Append("re\n");
            EndPath(pen, brush, false);
        }

        /// <summary>
        /// Draws the outline of an ellipse.
        /// </summary>
        public void DrawEllipse(PdfPen pen, RectangleF rect)
        {
            FillAndDrawEllipse(pen, null, rect);
        }

        /// <summary>
        /// Fills an ellipse.
        /// </summary>
        public void FillEllipse(PdfBrush brush, RectangleF rect)
        {
            FillAndDrawEllipse(null, brush, rect);
        }

        /// <summary>
        /// Fills an ellipse with the brush and draws its outline with the pen; either may be null.
        /// </summary>
        public void FillAndDrawEllipse(PdfPen pen, PdfBrush brush, RectangleF rect)
        {
            if (pen == null && brush == null)
                return;
            BeginPaint(pen, brush);
            AppendArc(rect, 0, 360, true);
            _content.Append("h\n");
            EndPath(pen, brush, false);
        }

        /// <summary>
        /// Draws an arc of the ellipse that fits the rectangle; the angles are in degrees, measured
        /// from the x axis towards the y axis.
        /// </summary>
        public void DrawArc(PdfPen pen, RectangleF rect, float startAngle, float sweepAngle)
        {
            BeginPaint(pen, null);
            AppendArc(rect, startAngle, sweepAngle, true);
            _content.Append("S\n");
            EndPaint();
        }

        /// <summary>
        /// Draws the outline of a polygon.
        /// </summary>
        public void DrawPolygon(PdfPen pen, PointF[] points)
        {
            FillAndDrawPolygon(pen, null, points);
        }

        /// <summary>
        /// Fills a polygon.
        /// </summary>
        public void FillPolygon(PdfBrush brush, PointF[] points)
        {
            FillAndDrawPolygon(null, brush, points);
        }

        /// <summary>
        /// Fills a polygon with the brush and draws its outline with the pen; either may be null.
        /// </summary>
        public void FillAndDrawPolygon(PdfPen pen, PdfBrush brush, PointF[] points)
        {
            if ((pen == null && brush == null) || points.Length == 0)
                return;
            BeginPaint(pen, brush);
            AppendPolyline(points, true);
            EndPath(pen, brush, false);
        }

        #endregion


        #region Paths

        /// <summary>
        /// Draws the outline of a path.
        /// </summary>
        public void DrawPath(PdfPen pen, GraphicsPath path)
        {
            DrawPath(pen, path, false);
        }

        /// <summary>
        /// Draws the outline of a path.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="path">The path.</param>
        /// <param name="closeFigures">Whether every figure is closed, also those the path leaves open.</param>
        public void DrawPath(PdfPen pen, GraphicsPath path, bool closeFigures)
        {
            if (path.PointCount == 0)
                return;
            BeginPaint(pen, null);
            AppendPath(path, closeFigures);
            _content.Append("S\n");
            EndPaint();
        }

        /// <summary>
        /// Fills a path (with its fill mode).
        /// </summary>
        public void FillPath(PdfBrush brush, GraphicsPath path)
        {
            FillPath(brush, path, false);
        }

        /// <summary>
        /// Fills a path (with its fill mode).
        /// </summary>
        /// <param name="brush">The brush.</param>
        /// <param name="path">The path.</param>
        /// <param name="closeFigures">Whether every figure is closed, also those the path leaves open.</param>
        public void FillPath(PdfBrush brush, GraphicsPath path, bool closeFigures)
        {
            if (path.PointCount == 0)
                return;
            BeginPaint(null, brush);
            AppendPath(path, closeFigures);
            EndPath(null, brush, path.FillMode == FillMode.Alternate);
        }

        #endregion


        #region Images and clipping

        /// <summary>
        /// Draws an image into a rectangle.
        /// </summary>
        public void DrawImage(PdfImageResource image, RectangleF rect)
        {
            SaveGraphicsState();
            MultiplyTransform(rect.Width, 0, 0, rect.Height, rect.X, rect.Y);
            DrawImage(image);
            RestoreGraphicsState();
        }

        /// <summary>
        /// Intersects the clipping region with a rectangle ("W"); the clip lasts until the graphics
        /// state is restored.
        /// </summary>
        public void IntersectClip(RectangleF rect)
        {
            AppendNumbers(rect.X, rect.Y, rect.Width, rect.Height);
            _content.Append("re W n\n");
        }

        #endregion


        #region Operators

        /// <summary>
        /// Saves the graphics state and sets the colours, opacity and line style of the pen and brush.
        /// </summary>
        void BeginPaint(PdfPen pen, PdfBrush brush)
        {
            SaveGraphicsState();
            float strokeAlpha = pen == null ? 1 : pen.Color.A / 255f;
            float fillAlpha = brush == null ? 1 : brush.Color.A / 255f;
            GraphicsStateBlendMode blendMode = brush == null ? GraphicsStateBlendMode.Normal : brush.BlendMode;
            if (strokeAlpha != 1 || fillAlpha != 1 || blendMode != GraphicsStateBlendMode.Normal)
                _content.Append('/').Append(GetGraphicsStateName(strokeAlpha, fillAlpha, blendMode)).Append(" gs\n");
            if (brush != null)
            {
                AppendColor(brush.Color);
                _content.Append("rg\n");
            }
            if (pen != null)
                AppendPen(pen);
        }

        /// <summary>
        /// Restores the graphics state saved by <see cref="BeginPaint"/>.
        /// </summary>
        void EndPaint()
        {
            RestoreGraphicsState();
        }

        /// <summary>
        /// Paints the current path: fills, strokes or both, then restores the graphics state.
        /// </summary>
        void EndPath(PdfPen pen, PdfBrush brush, bool evenOdd)
        {
            if (pen != null && brush != null)
                _content.Append(evenOdd ? "B*\n" : "B\n");
            else if (brush != null)
                _content.Append(evenOdd ? "f*\n" : "f\n");
            else
                _content.Append("S\n");
            EndPaint();
        }

        /// <summary>
        /// Writes the stroking colour and line style of a pen.
        /// </summary>
        void AppendPen(PdfPen pen)
        {
            AppendColor(pen.Color);
            _content.Append("RG\n");
            AppendNumbers(pen.Width);
            _content.Append("w\n");
            if (pen.LineJoinStyle != GraphicsStateLineJoinStyle.Undefined)
                _content.Append((int)pen.LineJoinStyle).Append(" j\n");
            if (pen.MiterLimit > 0)
            {
                AppendNumbers(pen.MiterLimit);
                _content.Append("M\n");
            }
            if (pen.DashPattern != null && pen.DashPattern.Length > 0)
            {
                _content.Append('[');
                AppendNumbers(pen.DashPattern);
                _content.Append("] ");
                AppendNumbers(pen.DashOffset);
                _content.Append("d\n");
            }
        }

        /// <summary>
        /// Draws a line ending: closed shapes are filled with the brush (or the pen colour when the
        /// pen matches fill) and stroked with a solid pen.
        /// </summary>
        void DrawCap(PdfPen pen, PdfBrush capBrush, PdfLineCap cap, PointF end, PointF previous)
        {
            PdfBrush brush = null;
            if (cap.IsClosed)
            {
                if (capBrush != null)
                    brush = capBrush;
                else if (pen.MatchesFill || cap.IsFilled)
                    brush = new PdfBrush(pen.Color);
            }
            PdfPen solidPen = new PdfPen(pen.Color, pen.Width);
            solidPen.LineJoinStyle = pen.LineJoinStyle;
            solidPen.MiterLimit = pen.MiterLimit;
            BeginPaint(solidPen, brush);
            AppendPolyline(cap.GetPoints(end, previous), cap.IsClosed);
            EndPath(solidPen, brush, false);
        }

        /// <summary>
        /// Writes the red, green and blue components of a colour.
        /// </summary>
        void AppendColor(Color color)
        {
            AppendNumbers(color.R / 255f, color.G / 255f, color.B / 255f);
        }

        /// <summary>
        /// Writes a line through the points ("m", "l"), closed with "h" when asked.
        /// </summary>
        void AppendPolyline(PointF[] points, bool close)
        {
            for (int i = 0; i < points.Length; i++)
            {
                AppendNumbers(points[i].X, points[i].Y);
                _content.Append(i == 0 ? "m\n" : "l\n");
            }
            if (close)
                _content.Append("h\n");
        }

        /// <summary>
        /// Writes the figures of a path: lines ("l"), cubic Bezier curves ("c") and closings ("h").
        /// </summary>
        void AppendPath(GraphicsPath path, bool closeFigures)
        {
            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            for (int i = 0; i < points.Length; i++)
            {
                int type = types[i] & (int)PathPointType.PathTypeMask;
                if (type == (int)PathPointType.Start)
                {
                    if (closeFigures && i > 0 && (types[i - 1] & (int)PathPointType.CloseSubpath) == 0)
                        _content.Append("h\n");
                    AppendNumbers(points[i].X, points[i].Y);
                    _content.Append("m\n");
                }
                else if (type == (int)PathPointType.Bezier && i + 2 < points.Length)
                {
                    AppendNumbers(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
                    _content.Append("c\n");
                    i += 2;
                }
                else
                {
                    AppendNumbers(points[i].X, points[i].Y);
                    _content.Append("l\n");
                }
                if ((types[i] & (int)PathPointType.CloseSubpath) != 0)
                    _content.Append("h\n");
            }
            if (closeFigures && (types[types.Length - 1] & (int)PathPointType.CloseSubpath) == 0)
                _content.Append("h\n");
        }

        /// <summary>
        /// Writes an arc of the ellipse that fits the rectangle as cubic Bezier curves of at most 90 degrees.
        /// </summary>
        void AppendArc(RectangleF rect, float startAngle, float sweepAngle, bool moveToStart)
        {
            double rx = rect.Width / 2.0;
            double ry = rect.Height / 2.0;
            double cx = rect.X + rx;
            double cy = rect.Y + ry;
            int segments = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweepAngle) / 90.0 - 1e-6));
            double step = sweepAngle / segments * Math.PI / 180;
            double angle = startAngle * Math.PI / 180;
            double k = 4.0 / 3.0 * Math.Tan(step / 4);
            if (moveToStart)
            {
                AppendNumbers((float)(cx + rx * Math.Cos(angle)), (float)(cy + ry * Math.Sin(angle)));
                _content.Append("m\n");
            }
            for (int i = 0; i < segments; i++)
            {
                double next = angle + step;
                double cos1 = Math.Cos(angle), sin1 = Math.Sin(angle);
                double cos2 = Math.Cos(next), sin2 = Math.Sin(next);
                AppendNumbers(
                    (float)(cx + rx * (cos1 - k * sin1)), (float)(cy + ry * (sin1 + k * cos1)),
                    (float)(cx + rx * (cos2 + k * sin2)), (float)(cy + ry * (sin2 - k * cos2)),
                    (float)(cx + rx * cos2), (float)(cy + ry * sin2));
                _content.Append("c\n");
                angle = next;
            }
        }

        /// <summary>
        /// Returns the resource name of a graphics state parameter dictionary with the given
        /// opacities and blend mode, made and registered on first use.
        /// </summary>
        string GetGraphicsStateName(float strokeAlpha, float fillAlpha, GraphicsStateBlendMode blendMode)
        {
            string key = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", strokeAlpha, fillAlpha, blendMode);
            string name;
            if (_graphicsStateNames.TryGetValue(key, out name))
                return name;
            PdfDocument document = Resources.Document;
            PdfDictionary parameters = new PdfDictionary(document);
            parameters["Type"] = new PdfName("ExtGState");
            parameters["CA"] = new PdfRealNumber(strokeAlpha);
            parameters["ca"] = new PdfRealNumber(fillAlpha);
            if (blendMode != GraphicsStateBlendMode.Normal)
                parameters["BM"] = new PdfName(blendMode.ToString());
            name = Resources.AddResource("ExtGState", parameters, "GS");
            _graphicsStateNames.Add(key, name);
            return name;
        }

        #endregion

        #endregion

    }
}
