using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The transform that scales points.
    /// </summary>
    internal class ScalingPointTransform : PointFTransform
    {

        float _scaleX;

        float _scaleY;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalingPointTransform"/> class.
        /// </summary>
        internal ScalingPointTransform(float scaleX, float scaleY)
        {
            _scaleX = scaleX;
            _scaleY = scaleY;
        }

        /// <summary>
        /// Gets a value indicating whether the transform has an inverse.
        /// </summary>
        public override bool IsInvertible
        {
            get { return _scaleX != 0 && _scaleY != 0; }
        }

        /// <summary>
        /// Scales the point.
        /// </summary>
        public override PointF TransformPoint(PointF point)
        {
            return new PointF(point.X * _scaleX, point.Y * _scaleY);
        }

        /// <summary>
        /// Scales the vector.
        /// </summary>
        public override PointF TransformVector(PointF vector)
        {
            return TransformPoint(vector);
        }

        /// <summary>
        /// Returns the transform that scales points back.
        /// </summary>
        public override PointFTransform GetInverseTransform()
        {
            return new ScalingPointTransform(1 / _scaleX, 1 / _scaleY);
        }
    }
}
