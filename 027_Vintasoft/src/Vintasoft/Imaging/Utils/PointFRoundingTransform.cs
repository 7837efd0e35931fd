using System;
using System.Drawing;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// A transform whose results are rounded to whole numbers; its inverse is the inverse of the transform it rounds.
    /// </summary>
    public class PointFRoundingTransform : PointFTransform
    {
        PointFTransform transform;

        public PointFRoundingTransform(PointFTransform transform)
        {
            this.transform = transform;
        }

        public override bool IsInvertible
        {
            get { return transform.IsInvertible; }
        }

        public override PointF TransformPoint(PointF point)
        {
            PointF p = transform.TransformPoint(point);
            return new PointF((float)Math.Round(p.X), (float)Math.Round(p.Y));
        }

        public override PointFTransform GetInverseTransform()
        {
            return transform.GetInverseTransform();
        }
    }
}
