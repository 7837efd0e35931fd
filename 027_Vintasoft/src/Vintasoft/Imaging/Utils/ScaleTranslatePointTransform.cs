using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The transform that scales points and then moves them by an offset.
    /// </summary>
    internal class ScaleTranslatePointTransform : PointFTransform
    {

        float _scaleX;

        float _scaleY;

        float _offsetX;

        float _offsetY;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleTranslatePointTransform"/> class.
        /// </summary>
        internal ScaleTranslatePointTransform(float scaleX, float scaleY, float offsetX, float offsetY)
        {
            _scaleX = scaleX;
            _scaleY = scaleY;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        /// <summary>
        /// Gets a value indicating whether the transform has an inverse.
        /// </summary>
        public override bool IsInvertible
        {
            get { return _scaleX != 0 && _scaleY != 0; }
        }

        /// <summary>
        /// Scales and moves the point.
        /// </summary>
        public override PointF TransformPoint(PointF point)
        {
            return new PointF(point.X * _scaleX + _offsetX, point.Y * _scaleY + _offsetY);
        }

        /// <summary>
        /// Scales the vector.
        /// </summary>
        public override PointF TransformVector(PointF vector)
        {
            return new PointF(vector.X * _scaleX, vector.Y * _scaleY);
        }

        /// <summary>
        /// Returns the transform that moves and scales points back.
        /// </summary>
        public override PointFTransform GetInverseTransform()
        {
            return new ScaleTranslatePointTransform(1 / _scaleX, 1 / _scaleY, -_offsetX / _scaleX, -_offsetY / _scaleY);
        }
    }
}
