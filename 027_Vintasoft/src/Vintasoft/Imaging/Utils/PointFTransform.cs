using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The base class of the transforms of points.
    /// </summary>
    public abstract class PointFTransform
    {

        /// <summary>
        /// Gets a value indicating whether the transform has an inverse.
        /// </summary>
        public abstract bool IsInvertible
        {
            get;
        }

        /// <summary>
        /// Transforms a point.
        /// </summary>
        public abstract PointF TransformPoint(PointF point);

        /// <summary>
        /// Transforms the points in place.
        /// </summary>
        public virtual void TransformPoints(PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
                points[i] = TransformPoint(points[i]);
        }

        /// <summary>
        /// Transforms a vector (a difference of two points).
        /// </summary>
        public virtual PointF TransformVector(PointF vector)
        {
            PointF origin = TransformPoint(PointF.Empty);
            PointF end = TransformPoint(vector);
            return new PointF(end.X - origin.X, end.Y - origin.Y);
        }

        /// <summary>
        /// Transforms the vectors in place.
        /// </summary>
        public virtual void TransformVectors(PointF[] vectors)
        {
            for (int i = 0; i < vectors.Length; i++)
                vectors[i] = TransformVector(vectors[i]);
        }

        /// <summary>
        /// Returns the inverse transform.
        /// </summary>
        public abstract PointFTransform GetInverseTransform();

    }
}
