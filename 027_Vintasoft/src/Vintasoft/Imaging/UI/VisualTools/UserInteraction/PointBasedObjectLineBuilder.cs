using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Builds a point-based object by a drag on the image: the object gets its count of points on the line from
    /// where the drag starts to where the mouse is (first point at the start, last point at the mouse).
    /// </summary>
    public class PointBasedObjectLineBuilder : PointBasedObjectInteractionControllerBase
    {
        int pointCount;
        ImageBoundsArea area = new ImageBoundsArea(InteractionAreaType.Movable);

        public PointBasedObjectLineBuilder(IPointBasedInteractiveObject interactiveObject, int pointCount)
            : base(interactiveObject)
        {
            this.pointCount = pointCount;
            InteractionAreaList.Add(area);
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if ((args.Action & (InteractionAreaAction.Begin | InteractionAreaAction.Move | InteractionAreaAction.End)) == 0)
                return;
            PointF start = args.StartLocation;
            PointF end = args.Location;
            PointF[] points = new PointF[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                float t = pointCount == 1 ? 0 : (float)i / (pointCount - 1);
                points[i] = new PointF(start.X + (end.X - start.X) * t, start.Y + (end.Y - start.Y) * t);
            }
            SetTransformationPoints(points);
        }
    }
}
