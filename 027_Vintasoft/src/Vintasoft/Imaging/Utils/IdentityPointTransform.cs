using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The transform that leaves points unchanged.
    /// </summary>
    internal class IdentityPointTransform : PointFTransform
    {

        /// <summary>
        /// Gets a value indicating whether the transform has an inverse.
        /// </summary>
        public override bool IsInvertible
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the point unchanged.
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
