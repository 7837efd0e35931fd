using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The transform from pixels of the viewer window to the points of the image viewer: an object given in window
    /// pixels keeps its place in the window and does not move or scale with the image.
    /// </summary>
    public class PixelsToImageViewerPointFTransform : PointFTransform
    {

        /// <summary>
        /// Gets a value indicating whether the transform has an inverse.
        /// </summary>
        public override bool IsInvertible
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the point: a window pixel is a point of the viewer.
        /// </summary>
        public override PointF TransformPoint(PointF point)
        {
            return point;
        }

        /// <summary>
        /// Returns this transform.
        /// </summary>
        public override PointFTransform GetInverseTransform()
        {
            return this;
        }
    }
}
