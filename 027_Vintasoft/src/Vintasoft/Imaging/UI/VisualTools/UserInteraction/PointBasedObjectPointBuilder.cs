using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Builds a point-based object point by point: each click on the image adds a point; a click on the first
    /// point, once the object has its least count of points, finishes the object.
    /// </summary>
    public class PointBasedObjectPointBuilder : PointBasedObjectInteractionControllerBase
    {
        int minPointCount;
        ImageBoundsArea area = new ImageBoundsArea(InteractionAreaType.Clickable);
        InteractionPoint firstPoint = new InteractionPoint("FirstPoint");

        public PointBasedObjectPointBuilder(IPointBasedInteractiveObject interactiveObject, int minPointCount)
            : base(interactiveObject)
        {
            this.minPointCount = minPointCount;
            InteractionAreaList.Add(area);
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if (args.Action != InteractionAreaAction.Click)
                return;
            PointF[] points = GetTransformationPoints();
            if (points.Length >= minPointCount)
            {
                float dx = args.Location.X - points[0].X;
                float dy = args.Location.Y - points[0].Y;
                if (dx * dx + dy * dy <= firstPoint.InteractionRadius * firstPoint.InteractionRadius)
                {
                    OnInteraction(new InteractionEventArgs(args.Area, InteractionAreaAction.End, args.Location, args.Location));
                    return;
                }
            }
            PointF[] newPoints = new PointF[points.Length + 1];
            points.CopyTo(newPoints, 0);
            newPoints[points.Length] = args.Location;
            SetTransformationPoints(newPoints);
        }
    }
}
