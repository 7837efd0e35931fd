using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Where the image of an <see cref="ImageViewer"/> is shown: the transforms between the image and the viewer.
    /// </summary>
    public class ImageViewerState
    {
        ImageViewer viewer;

        internal ImageViewerState(ImageViewer viewer)
        {
            this.viewer = viewer;
        }

        /// <summary>
        /// Returns the transform from image coordinates to viewer coordinates: the rotation of the image, its scale, then
        /// the scroll.
        /// </summary>
        public AffineMatrix GetTransformToViewer()
        {
            float scale = viewer.GetImageScale();
            System.Drawing.Point offset = viewer.GetScrollOffset();
            AffineMatrix matrix = viewer.Image == null ? new AffineMatrix() : viewer.GetImageRotation(viewer.Image);
            matrix.Scale(scale, scale);
            matrix.Translate(-offset.X, -offset.Y);
            return matrix;
        }

        /// <summary>
        /// Gets the part of the image that is visible in the viewer, in image coordinates.
        /// </summary>
        public System.Drawing.RectangleF ImageVisibleRect
        {
            get
            {
                VintasoftImage image = viewer.Image;
                if (image == null)
                    return System.Drawing.RectangleF.Empty;
                System.Drawing.Size client = viewer.GetClientAreaSize();
                System.Drawing.PointF[] corners =
                {
                    new System.Drawing.PointF(0, 0), new System.Drawing.PointF(client.Width, 0),
                    new System.Drawing.PointF(client.Width, client.Height), new System.Drawing.PointF(0, client.Height)
                };
                PointFAffineTransform.TransformPoints(GetTransformToImage(), corners);
                float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
                foreach (System.Drawing.PointF corner in corners)
                {
                    left = System.Math.Min(left, corner.X);
                    top = System.Math.Min(top, corner.Y);
                    right = System.Math.Max(right, corner.X);
                    bottom = System.Math.Max(bottom, corner.Y);
                }
                System.Drawing.RectangleF visible = System.Drawing.RectangleF.FromLTRB(left, top, right, bottom);
                return System.Drawing.RectangleF.Intersect(visible, new System.Drawing.RectangleF(0, 0, image.Width, image.Height));
            }
        }

        /// <summary>
        /// Returns the transform from viewer coordinates to image coordinates.
        /// </summary>
        public AffineMatrix GetTransformToImage()
        {
            return AffineMatrix.Invert(GetTransformToViewer());
        }
    }
}
