using System.Drawing;

using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction.GraphicObjects
{
    /// <summary>
    /// The <see cref="PointFTransform"/> of a graphic object (object to viewer coordinates) made from its
    /// <see cref="InteractiveObjectPointTransform"/>, as <see cref="IInteractiveObject.GetPointTransform"/> gives it.
    /// </summary>
    internal class InteractiveObjectPointFTransform : PointFTransform
    {
        InteractiveObjectPointTransform transform;
        bool toObject;

        internal InteractiveObjectPointFTransform(InteractiveObjectPointTransform transform, bool toObject)
        {
            this.transform = transform;
            this.toObject = toObject;
        }

        public override bool IsInvertible
        {
            get { return true; }
        }

        public override PointF TransformPoint(PointF point)
        {
            return toObject ? transform.PointToObject(point) : transform.PointToViewer(point);
        }

        public override PointFTransform GetInverseTransform()
        {
            return new InteractiveObjectPointFTransform(transform, !toObject);
        }
    }
}
