using System;
using System.Drawing;

using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// A surface an image is shown on, that objects over the image are drawn on: <see cref="Transform"/> takes the
    /// image to the surface, and a part of the surface is visible.
    /// </summary>
    public abstract partial class DrawingSurface : IDisposable
    {
        VintasoftImage image;
        AffineMatrix transform;
        RectangleF visibleRect;

        protected DrawingSurface(VintasoftImage image, AffineMatrix transform, RectangleF visibleRect)
        {
            this.image = image;
            this.transform = transform;
            this.visibleRect = visibleRect;
        }

        /// <summary>
        /// Gets the transform from the image to the surface; a caller may change it (e.g. put a transform before it).
        /// </summary>
        public AffineMatrix Transform
        {
            get { return transform; }
        }

        /// <summary>
        /// Returns the bounds of the image on the surface (empty without an image).
        /// </summary>
        public RectangleF GetImageRect()
        {
            if (image == null)
                return RectangleF.Empty;
            PointF[] corners = { new PointF(0, 0), new PointF(image.Width, 0), new PointF(image.Width, image.Height), new PointF(0, image.Height) };
            PointFAffineTransform.TransformPoints(transform, corners);
            return GetBounds(corners);
        }

        /// <summary>
        /// Returns the visible part of the surface.
        /// </summary>
        public RectangleF GetVisibleRect()
        {
            return visibleRect;
        }

        /// <summary>
        /// Returns the rectangle widened to whole pixels of the surface.
        /// </summary>
        public RectangleF AlignBufferRectOnSurfaceGrid(RectangleF rect)
        {
            return RectangleF.FromLTRB((float)Math.Floor(rect.Left), (float)Math.Floor(rect.Top), (float)Math.Ceiling(rect.Right), (float)Math.Ceiling(rect.Bottom));
        }

        /// <summary>
        /// Draws what the surface shows in its rectangle <paramref name="surfaceRect"/> into <paramref name="destRect"/>.
        /// </summary>
        public void Draw(Graphics g, RectangleF surfaceRect, RectangleF destRect)
        {
            if (image == null || surfaceRect.Width <= 0 || surfaceRect.Height <= 0)
                return;
            PointF[] corners = { new PointF(0, 0), new PointF(image.Width, 0), new PointF(0, image.Height) };
            PointFAffineTransform.TransformPoints(transform, corners);
            float scaleX = destRect.Width / surfaceRect.Width;
            float scaleY = destRect.Height / surfaceRect.Height;
            for (int i = 0; i < corners.Length; i++)
                corners[i] = new PointF(destRect.X + (corners[i].X - surfaceRect.X) * scaleX, destRect.Y + (corners[i].Y - surfaceRect.Y) * scaleY);
            Region clip = g.Clip;
            g.SetClip(destRect);
            image.Draw(g, corners);
            g.Clip = clip;
        }

        public virtual void Dispose()
        {
        }

        static RectangleF GetBounds(PointF[] points)
        {
            float left = points[0].X, top = points[0].Y, right = points[0].X, bottom = points[0].Y;
            foreach (PointF point in points)
            {
                left = Math.Min(left, point.X);
                top = Math.Min(top, point.Y);
                right = Math.Max(right, point.X);
                bottom = Math.Max(bottom, point.Y);
            }
            return RectangleF.FromLTRB(left, top, right, bottom);
        }
    }

    /// <summary>
    /// The surface of an image itself: the image is shown at its own pixels and all of it is visible.
    /// </summary>
    public class ImageDrawingSurface : DrawingSurface
    {
        public ImageDrawingSurface(VintasoftImage image)
            : base(image, new AffineMatrix(), new RectangleF(0, 0, image.Width, image.Height))
        {
        }
    }

    /// <summary>
    /// The surface of a tile of an image: the rectangle <c>imageRect</c> of the image is shown in <c>destRect</c>,
    /// which is the visible part.
    /// </summary>
    public class ImageTileDrawingSurface : DrawingSurface
    {
        public ImageTileDrawingSurface(VintasoftImage image, RectangleF imageRect, RectangleF destRect)
            : base(image, GetTileTransform(imageRect, destRect), destRect)
        {
        }

        static AffineMatrix GetTileTransform(RectangleF imageRect, RectangleF destRect)
        {
            AffineMatrix matrix = new AffineMatrix();
            matrix.Translate(-imageRect.X, -imageRect.Y);
            matrix.Scale(destRect.Width / imageRect.Width, destRect.Height / imageRect.Height);
            matrix.Translate(destRect.X, destRect.Y);
            return matrix;
        }
    }
}
