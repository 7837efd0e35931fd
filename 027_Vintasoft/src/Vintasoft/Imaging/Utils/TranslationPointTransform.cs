using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The transform that moves points by an offset.
    /// </summary>
    internal class TranslationPointTransform : PointFTransform
    {

        float _offsetX;

        float _offsetY;

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationPointTransform"/> class.
        /// </summary>
        internal TranslationPointTransform(float offsetX, float offsetY)
        {
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        /// <summary>
        /// Gets a value indicating whether the transform has an inverse.
        /// </summary>
        public override bool IsInvertible
        {
            get { return true; }
        }

        /// <summary>
        /// Moves the point.
        /// </summary>
        public override PointF TransformPoint(PointF point)
        {
            return new PointF(point.X + _offsetX, point.Y + _offsetY);
        }

        /// <summary>
        /// Returns the vector unchanged.
        /// </summary>
        public override PointF TransformVector(PointF vector)
        {
            return vector;
        }

        /// <summary>
        /// Returns the transform that moves points back.
        /// </summary>
        public override PointFTransform GetInverseTransform()
        {
            return new TranslationPointTransform(-_offsetX, -_offsetY);
        }
    }
}
