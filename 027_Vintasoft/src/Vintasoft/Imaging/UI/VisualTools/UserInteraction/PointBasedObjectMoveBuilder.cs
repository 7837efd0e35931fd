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

        public PointBasedObjectMoveBuilder(IPointBasedInteractiveObject interactiveObject)
            : base(interactiveObject)
        {
            InteractionAreaList.Add(area);
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            MoveTransformationPoints(args, true);
        }
    }
}
