using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Builds a rectangular object by a drag on the image from one corner to the other; an object that may not be
    /// resized, or a click without a drag, gets a rectangle of <see cref="DefaultSize"/> at the mouse.
    /// </summary>
    public class RectangularObjectBuilder : PointBasedObjectInteractionControllerBase
    {
        IRectangularInteractiveObject rectangularObject;
        ImageBoundsArea area = new ImageBoundsArea(InteractionAreaType.Movable);
        bool canResize = true;
        SizeF defaultSize;

        public RectangularObjectBuilder(IRectangularInteractiveObject interactiveObject)
            : base(new RectangularObjectPoints(interactiveObject))
        {
            rectangularObject = interactiveObject;
            InteractionAreaList.Add(area);
        }

        public bool CanResize
        {
            get { return canResize; }
            set { canResize = value; }
        }

        /// <summary>
        /// Gets or sets the size of a rectangle built without a drag.
        /// </summary>
        public SizeF DefaultSize
        {
            get { return defaultSize; }
            set { defaultSize = value; }
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            PointF start = args.StartLocation;
            PointF end = args.Location;
            bool finishing = (args.Action & InteractionAreaAction.End) != 0;
            if (!canResize || (finishing && start == end))
            {
                if ((args.Action & (InteractionAreaAction.Begin | InteractionAreaAction.Move | InteractionAreaAction.End)) != 0)
                    rectangularObject.SetRectangle(end.X, end.Y, end.X + defaultSize.Width, end.Y + defaultSize.Height);
                return;
            }
            if ((args.Action & (InteractionAreaAction.Begin | InteractionAreaAction.Move | InteractionAreaAction.End)) != 0)
                rectangularObject.SetRectangle(start.X, start.Y, end.X, end.Y);
        }
    }
}
