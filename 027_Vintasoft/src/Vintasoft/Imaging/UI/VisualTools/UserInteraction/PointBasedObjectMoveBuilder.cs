using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Builds a point-based object by moving it: the drag on the image moves the points the object already has by
    /// the way the mouse went since the drag started.
    /// </summary>
    public class PointBasedObjectMoveBuilder : PointBasedObjectInteractionControllerBase
    {
        ImageBoundsArea area = new ImageBoundsArea(InteractionAreaType.Movable);
        PointF[] initialPoints;

        public PointBasedObjectMoveBuilder(IPointBasedInteractiveObject interactiveObject)
            : base(interactiveObject)
        {
            InteractionAreaList.Add(area);
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if ((args.Action & InteractionAreaAction.Begin) != 0)
                initialPoints = GetTransformationPoints();
            if ((args.Action & InteractionAreaAction.Move) == 0 || initialPoints == null)
                return;
            float dx = args.Location.X - args.StartLocation.X;
            float dy = args.Location.Y - args.StartLocation.Y;
            PointF[] points = new PointF[initialPoints.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(initialPoints[i].X + dx, initialPoints[i].Y + dy);
            SetTransformationPoints(points);
        }

        public override void Reset()
        {
            base.Reset();
            initialPoints = null;
        }
    }
}
