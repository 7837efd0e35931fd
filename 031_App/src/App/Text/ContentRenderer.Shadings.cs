using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    /// <summary>
    /// Function-based, axial and radial shadings (PDF 32000-1, 8.7.4.5.2 - 8.7.4.5.4) of the "sh"
    /// operator and of shading patterns (8.7.4.2); mesh shadings (types 4 - 7) are not drawn.
    /// </summary>
    internal sealed partial class ContentRenderer
    {
        #region Constants

        /// <summary>The number of colours a shading's function is sampled at.</summary>
        const int ShadingColorSteps = 256;

        #endregion


        #region Methods

        partial void PaintShading(string name)
        {
            PdfDictionary shading = GetResource("Shading", name) as PdfDictionary;
            if (shading == null)
                return;
            using (Matrix shadingToDevice = _state.Ctm.Clone())
            {
                shadingToDevice.Multiply(_device, MatrixOrder.Append);
                PaintShading(shading, shadingToDevice);
            }
        }

        partial void FillWithPattern(string name, GraphicsPath path)
        {
            PdfDictionary pattern = GetResource("Pattern", name) as PdfDictionary;
            if (pattern is PdfStream && pattern.GetInt("PatternType") == 1)
            {
                FillWithTilingPattern((PdfStream)pattern, path);
                return;
            }
            if (pattern == null || pattern.GetInt("PatternType") != 2)
                return;
            PdfDictionary shading = pattern.GetDictionary("Shading");
            if (shading == null)
                return;
            float[] m = GetFloats(pattern, "Matrix", null);
            using (Matrix shadingToDevice = m != null && m.Length >= 6 ? new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]) : new Matrix())
            {
                // pattern space is the default space of the page
                shadingToDevice.Multiply(_device, MatrixOrder.Append);
                GraphicsState saved = _graphics.Save();
                try
                {
                    // the path is in user space: the graphics transform is CTM x device here
                    SetClip(path);
                    PaintShading(shading, shadingToDevice);
                }
                finally
                {
                    _graphics.Restore(saved);
                }
            }
        }

        /// <summary>
        /// Paints a function-based, axial or radial shading over the clipping region.
        /// </summary>
        void PaintShading(PdfDictionary shading, Matrix shadingToDevice)
        {
            int type = shading.GetInt("ShadingType");
            if (type < 1 || type > 3)
                return;
            ContentColorSpace space = CreateColorSpace(shading.Get("ColorSpace"), 0);
            Func<float[], float[]> function = CreateFunction(shading.Get("Function"), 0);
            if (space == null || function == null)
                return;
            if (type == 1)
            {
                // function-based: the Matrix maps the Domain rectangle to the shading space
                float[] m = GetFloats(shading, "Matrix", null);
                using (Matrix domainToDevice = m != null && m.Length >= 6 ? new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]) : new Matrix())
                {
                    domainToDevice.Multiply(shadingToDevice, MatrixOrder.Append);
                    PaintFunctionShading(space, function, GetFloats(shading, "Domain", new float[] { 0, 1, 0, 1 }), domainToDevice);
                }
                return;
            }
            float[] coords = GetFloats(shading, "Coords", null);
            if (coords == null || coords.Length < (type == 2 ? 4 : 6))
                return;
            float[] domain = GetFloats(shading, "Domain", new float[] { 0, 1 });
            bool extendStart = false, extendEnd = false;
            PdfArray extend = shading.GetArray("Extend");
            if (extend != null && extend.Count >= 2)
            {
                PdfBoolean start = extend.Get(0) as PdfBoolean;
                PdfBoolean end = extend.Get(1) as PdfBoolean;
                extendStart = start != null && start.Value;
                extendEnd = end != null && end.Value;
            }

            // the colours of the function sampled over the domain
            int[] colors = new int[ShadingColorSteps];
            for (int i = 0; i < colors.Length; i++)
            {
                float t = domain[0] + (domain[1] - domain[0]) * i / (colors.Length - 1);
                Color? color = space.ToColor(function(new float[] { t }));
                colors[i] = color.HasValue ? WithAlpha(color.Value, _state.FillAlpha).ToArgb() : 0;
            }

            PaintShadingPixels(shadingToDevice, delegate (PointF point)
            {
                float s = type == 2 ? GetAxialParameter(coords, point) : GetRadialParameter(coords, point, extendStart, extendEnd);
                if (float.IsNaN(s) || (s < 0 && !extendStart) || (s > 1 && !extendEnd))
                    return 0;
                s = Math.Max(0, Math.Min(1, s));
                return colors[(int)Math.Round(s * (colors.Length - 1))];
            });
        }

        /// <summary>
        /// Paints a function-based shading (8.7.4.5.2): the colour of each point is the function
        /// of its domain coordinates; points outside the domain are not painted.
        /// </summary>
        void PaintFunctionShading(ContentColorSpace space, Func<float[], float[]> function, float[] domain, Matrix domainToDevice)
        {
            if (domain.Length < 4)
                return;
            PaintShadingPixels(domainToDevice, delegate (PointF point)
            {
                if (point.X < domain[0] || point.X > domain[1] || point.Y < domain[2] || point.Y > domain[3])
                    return 0;
                Color? color = space.ToColor(function(new float[] { point.X, point.Y }));
                return color.HasValue ? WithAlpha(color.Value, _state.FillAlpha).ToArgb() : 0;
            });
        }

        /// <summary>
        /// Paints the clipping region pixel by pixel: the colour (ARGB, 0 = not painted) of each
        /// device pixel is given for its centre in shading space.
        /// </summary>
        void PaintShadingPixels(Matrix shadingToDevice, Func<PointF, int> colorAt)
        {
            _graphics.ResetTransform();
            RectangleF clip = _graphics.VisibleClipBounds;
            Rectangle region = Rectangle.FromLTRB(
                (int)Math.Floor(clip.Left), (int)Math.Floor(clip.Top),
                (int)Math.Ceiling(clip.Right), (int)Math.Ceiling(clip.Bottom));
            if (region.Width <= 0 || region.Height <= 0)
                return;
            using (Matrix deviceToShading = shadingToDevice.Clone())
            {
                if (!deviceToShading.IsInvertible)
                    return;
                deviceToShading.Invert();
                using (Bitmap bitmap = new Bitmap(region.Width, region.Height, PixelFormat.Format32bppArgb))
                {
                    int[] pixels = new int[region.Width * region.Height];
                    PointF[] row = new PointF[region.Width];
                    for (int y = 0; y < region.Height; y++)
                    {
                        for (int x = 0; x < row.Length; x++)
                            row[x] = new PointF(region.X + x + 0.5f, region.Y + y + 0.5f);
                        deviceToShading.TransformPoints(row);
                        for (int x = 0; x < row.Length; x++)
                            pixels[y * region.Width + x] = colorAt(row[x]);
                    }
                    BitmapData data = bitmap.LockBits(new Rectangle(0, 0, region.Width, region.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                    try
                    {
                        for (int y = 0; y < region.Height; y++)
                            Marshal.Copy(pixels, y * region.Width, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), region.Width);
                    }
                    finally
                    {
                        bitmap.UnlockBits(data);
                    }
                    _graphics.DrawImageUnscaled(bitmap, region.X, region.Y);
                }
            }
        }

        /// <summary>
        /// The position (0 at the start point, 1 at the end point) of a point of an axial shading.
        /// </summary>
        static float GetAxialParameter(float[] coords, PointF p)
        {
            float dx = coords[2] - coords[0], dy = coords[3] - coords[1];
            float length = dx * dx + dy * dy;
            if (length == 0)
                return float.NaN;
            return ((p.X - coords[0]) * dx + (p.Y - coords[1]) * dy) / length;
        }

        /// <summary>
        /// The largest s for which the point lies on the circle of a radial shading with centre
        /// c0 + s (c1 - c0) and radius r0 + s (r1 - r0), r(s) not negative; NaN when there is none.
        /// </summary>
        static float GetRadialParameter(float[] coords, PointF p, bool extendStart, bool extendEnd)
        {
            double cx = coords[3] - coords[0], cy = coords[4] - coords[1], dr = coords[5] - coords[2];
            double px = p.X - coords[0], py = p.Y - coords[1], r0 = coords[2];
            double a = cx * cx + cy * cy - dr * dr;
            double b = px * cx + py * cy + r0 * dr;
            double c = px * px + py * py - r0 * r0;
            double[] roots;
            if (Math.Abs(a) < 1e-12)
            {
                if (b == 0)
                    return float.NaN;
                roots = new double[] { c / (2 * b) };
            }
            else
            {
                double discriminant = b * b - a * c;
                if (discriminant < 0)
                    return float.NaN;
                double sqrt = Math.Sqrt(discriminant);
                roots = new double[] { (b + sqrt) / a, (b - sqrt) / a };
            }
            double best = double.NaN;
            foreach (double s in roots)
            {
                if (r0 + s * dr < 0)
                    continue;
                if ((s < 0 && !extendStart) || (s > 1 && !extendEnd))
                    continue;
                if (double.IsNaN(best) || s > best)
                    best = s;
            }
            return (float)best;
        }

        #endregion
    }
}
