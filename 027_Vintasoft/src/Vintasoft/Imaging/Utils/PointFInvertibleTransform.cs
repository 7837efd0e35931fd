using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// A transform given together with its inverse.
    /// </summary>
    public class PointFInvertibleTransform : PointFTransform
    {
        PointFTransform transform;
        PointFTransform inverseTransform;

        public PointFInvertibleTransform(PointFTransform transform, PointFTransform inverseTransform)
        {
            this.transform = transform;
            this.inverseTransform = inverseTransform;
        }

        public override bool IsInvertible
        {
            // Always true, because the inverse is supplied rather than computed.
            get { return true; }
        }

        public override PointF TransformPoint(PointF point)
        {
            return transform.TransformPoint(point);
        }

        public override PointFTransform GetInverseTransform()
        {
            // The inverse is the same pair with its two transforms swapped, so inverting twice
            // gives a transform that behaves like the original.
            return new PointFInvertibleTransform(inverseTransform, transform);
        }
    }
}
