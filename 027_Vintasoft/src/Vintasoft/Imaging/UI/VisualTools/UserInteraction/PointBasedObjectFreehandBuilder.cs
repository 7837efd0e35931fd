using System.Collections.Generic;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Builds a point-based object by a freehand drag: the press starts the object at the mouse location, each move
    /// at least <c>minSpace</c> away from the last point adds a point, the release ends the building
    /// (a drag of fewer points than the object needs leaves it without points).
    /// </summary>
    public class PointBasedObjectFreehandBuilder : PointBasedObjectInteractionControllerBase
    {
        int minPointCount;
        float minSpace;
        List<PointF> points;
        ImageBoundsArea area = new ImageBoundsArea(InteractionAreaType.Movable);

        public PointBasedObjectFreehandBuilder(IPointBasedInteractiveObject interactiveObject, int minPointCount, float minSpace)
            : base(interactiveObject)
        {
            this.minPointCount = minPointCount;
            this.minSpace = minSpace;
            InteractionAreaList.Add(area);
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if (args.Action == InteractionAreaAction.Begin)
            {
                points = new List<PointF>();
                points.Add(args.Location);
                SetTransformationPoints(points.ToArray());
            }
            else if (points != null && (args.Action == InteractionAreaAction.Move || args.Action == InteractionAreaAction.End))
            {
                PointF last = points[points.Count - 1];
                float dx = args.Location.X - last.X;
                float dy = args.Location.Y - last.Y;
                if (dx * dx + dy * dy >= minSpace * minSpace)
                {
                    points.Add(args.Location);
                    SetTransformationPoints(points.ToArray());
                }
                if (args.Action == InteractionAreaAction.End)
                {
                    // the object needs its least count of points to be built; a shorter drag builds nothing
                    if (points.Count < minPointCount)
                        SetTransformationPoints(new PointF[0]);
                    points = null;
                }
            }
        }

        public override void Reset()
        {
            base.Reset();
            points = null;
        }
    }
}
