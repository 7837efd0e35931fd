using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Draws the border effects of annotations (the BE dictionary, PDF 32000-1, 12.5.4): a cloudy
    /// border is a row of arcs that bulge out of the shape, larger with a larger intensity.
    /// </summary>
    internal static class PdfAnnotationBorderStyleGenerator
    {

        /// <summary>
        /// Determines whether an annotation has a border effect that is drawn (a cloudy border).
        /// </summary>
        internal static bool AreBorderEffectsSupported(PdfAnnotation annotation)
        {
            PdfAnnotationBorderEffect borderEffect = annotation.GetBorderEffect();
            return borderEffect != null && borderEffect.Effect == PdfAnnotationBorderEffectType.Cloudy;
        }

        /// <summary>
        /// Returns how far the border effect reaches out of the shape.
        /// </summary>
        internal static float GetBorderEffectWidth(PdfAnnotation annotation)
        {
            PdfAnnotationBorderEffect borderEffect = annotation.GetBorderEffect();
            float intensity = borderEffect == null ? 0 : borderEffect.Intensity;
            return GetCloudRadius(intensity) + annotation.BorderWidth / 2;
        }

        /// <summary>
        /// Fills (fill color not empty) and outlines (pen not null) a polygon with a cloudy border.
        /// </summary>
        internal static void DrawBorderEffect(PdfAnnotation annotation, PdfGraphics graphics, PdfPen pen, Color fillColor, PointF[] points)
        {
            PdfAnnotationBorderEffect borderEffect = annotation.GetBorderEffect();
            float radius = GetCloudRadius(borderEffect == null ? 0 : borderEffect.Intensity);
            using (GraphicsPath path = CreateCloudPath(points, radius))
            {
                if (!fillColor.IsEmpty)
                    graphics.FillPath(new PdfBrush(fillColor), path);
                if (pen != null && !pen.Color.IsEmpty)
                    graphics.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Fills and outlines a rectangle with a cloudy border.
        /// </summary>
        internal static void DrawBorderEffect(PdfAnnotation annotation, PdfGraphics graphics, PdfPen pen, Color fillColor, RectangleF rect)
        {
            DrawBorderEffect(annotation, graphics, pen, fillColor, new PointF[]
            {
                new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
                new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom)
            });
        }

        /// <summary>
        /// Fills and outlines the ellipse of a rectangle with a cloudy border.
        /// </summary>
        internal static void DrawEllipseBorderEffect(PdfAnnotation annotation, PdfGraphics graphics, PdfPen pen, Color fillColor, RectangleF rect)
        {
            PointF[] points = new PointF[32];
            for (int i = 0; i < points.Length; i++)
            {
                double angle = i * 2 * Math.PI / points.Length;
                points[i] = new PointF(
                    (float)(rect.X + rect.Width / 2 * (1 + Math.Cos(angle))),
                    (float)(rect.Y + rect.Height / 2 * (1 + Math.Sin(angle))));
            }
            DrawBorderEffect(annotation, graphics, pen, fillColor, points);
        }

        /// <summary>
        /// Returns the radius of the cloud arcs of an intensity (0 to 2).
        /// </summary>
        static float GetCloudRadius(float intensity)
        {
            return 3 + 3 * Math.Max(0, intensity);
        }

        /// <summary>
        /// Returns a closed path of half circles along the edges of a polygon, bulging outwards.
        /// </summary>
        static GraphicsPath CreateCloudPath(PointF[] points, float radius)
        {
            GraphicsPath path = new GraphicsPath();
            if (points == null || points.Length < 2)
                return path;
            // the sign of the area tells on which side of the edges the outside is
            double area = 0;
            for (int i = 0; i < points.Length; i++)
            {
                PointF a = points[i], b = points[(i + 1) % points.Length];
                area += a.X * b.Y - b.X * a.Y;
            }
            float sweep = area >= 0 ? 180 : -180;
            for (int i = 0; i < points.Length; i++)
            {
                PointF a = points[i], b = points[(i + 1) % points.Length];
                double dx = b.X - a.X, dy = b.Y - a.Y;
                double length = Math.Sqrt(dx * dx + dy * dy);
                if (length == 0)
                    continue;
                int count = Math.Max(1, (int)Math.Round(length / (2 * radius)));
                float arcRadius = (float)(length / count / 2);
                float startAngle = (float)(Math.Atan2(dy, dx) * 180 / Math.PI) + 180;
                for (int j = 0; j < count; j++)
                {
                    double t = (j + 0.5) / count;
                    float cx = (float)(a.X + dx * t), cy = (float)(a.Y + dy * t);
                    path.AddArc(cx - arcRadius, cy - arcRadius, 2 * arcRadius, 2 * arcRadius, startAngle, sweep);
                }
            }
            path.CloseFigure();
            return path;
        }

    }
}
