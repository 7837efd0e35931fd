using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Changes a point-based object point by point: one handle a point, moving a handle moves its point; while
    /// <see cref="CanMove"/> is set, dragging the object itself moves all its points.
    /// </summary>
    public class PointBasedObjectPointTransformer : PointBasedObjectInteractionControllerBase
    {
        InteractiveObjectArea moveArea;
        bool canMove = true;

        public PointBasedObjectPointTransformer(IPointBasedInteractiveObject interactiveObject)
            : base(interactiveObject)
        {
            moveArea = new InteractiveObjectArea("Move", interactiveObject, InteractionAreaType.Movable);
        }

        /// <summary>
        /// Gets or sets whether the object can be moved as a whole (the default), besides point by point.
        /// </summary>
        public bool CanMove
        {
            get { return canMove; }
            set { canMove = value; }
        }

        /// <summary>
        /// Puts one handle on each point of the object, then the area of the object itself when it can be moved.
        /// </summary>
        public override void UpdateInteractionAreas(ImageViewer viewer)
        {
            PointF[] points = GetTransformationPoints();
            InteractiveObject.GetPointTransform(viewer).TransformPoints(points);
            InteractionAreaList.Remove(moveArea);
            while (InteractionAreaList.Count < points.Length)
                InteractionAreaList.Add(new InteractionRectangularPoint("Point"));
            while (InteractionAreaList.Count > points.Length)
                InteractionAreaList.RemoveAt(InteractionAreaList.Count - 1);
            for (int i = 0; i < points.Length; i++)
                ((InteractionPoint)InteractionAreaList[i]).Location = points[i];
            if (canMove)
                InteractionAreaList.Add(moveArea);
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if (args.Area == moveArea)
            {
                MoveTransformationPoints(args, canMove);
                return;
            }
            int index = InteractionAreaList.IndexOf(args.Area);
            if (index < 0 || index >= InteractiveObject.PointCount || (args.Action & InteractionAreaAction.Move) == 0)
                return;
            InteractiveObject.SetPoint(index, args.Location);
        }
    }
}
