using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Changes a point-based object through its bounding rectangle: the object itself moves it, eight handles (the
    /// corners and the middles of the sides) resize it; the points are scaled with the rectangle.
    /// </summary>
    public class PointBasedObjectRectangularTransformer : PointBasedObjectInteractionControllerBase
    {
        // the sides each handle moves, handles clockwise from the top-left corner
        static readonly bool[] movesLeft = { true, false, false, false, false, false, true, true };
        static readonly bool[] movesRight = { false, false, true, true, true, false, false, false };
        static readonly bool[] movesTop = { true, true, true, false, false, false, false, false };
        static readonly bool[] movesBottom = { false, false, false, false, true, true, true, false };

        InteractiveObjectArea moveArea;
        InteractiveObjectBoundingBoxArea boundingBoxArea;
        PointF[] initialPoints;
        RectangleF initialRect;
        bool canRotate = true;

        public PointBasedObjectRectangularTransformer(IPointBasedInteractiveObject interactiveObject)
            : base(interactiveObject)
        {
            for (int i = 0; i < 8; i++)
                InteractionAreaList.Add(new InteractionRectangularPoint("Resize"));
            moveArea = new InteractiveObjectArea("Move", interactiveObject, InteractionAreaType.Movable);
            InteractionAreaList.Add(moveArea);
            boundingBoxArea = new InteractiveObjectBoundingBoxArea(string.Empty, interactiveObject, InteractionAreaType.NonInteractionArea, null);
            InteractionAreaList.Add(boundingBoxArea);
        }

        /// <summary>
        /// Gets the frame of the bounding box of the object, which is drawn only (the object is moved by its own area).
        /// </summary>
        public InteractiveObjectBoundingBoxArea BoundingBoxArea
        {
            get { return boundingBoxArea; }
        }

        /// <summary>
        /// Gets or sets whether the transformer may rotate the object. This transformer moves and resizes only (where
        /// a rotation handle would sit is given nowhere), so the object is never rotated either way.
        /// </summary>
        public bool CanRotate
        {
            get { return canRotate; }
            set { canRotate = value; }
        }

        /// <summary>
        /// Puts the handles on the corners and the middles of the sides of the bounding rectangle.
        /// </summary>
        public override void UpdateInteractionAreas(ImageViewer viewer)
        {
            RectangleF r = InteractiveObject.GetBoundingBox();
            PointF[] handles =
            {
                new PointF(r.Left, r.Top), new PointF(r.Left + r.Width / 2, r.Top), new PointF(r.Right, r.Top),
                new PointF(r.Right, r.Top + r.Height / 2), new PointF(r.Right, r.Bottom), new PointF(r.Left + r.Width / 2, r.Bottom),
                new PointF(r.Left, r.Bottom), new PointF(r.Left, r.Top + r.Height / 2)
            };
            InteractiveObject.GetPointTransform(viewer).TransformPoints(handles);
            for (int i = 0; i < 8; i++)
                ((InteractionPoint)InteractionAreaList[i]).Location = handles[i];
            for (int i = 0; i < 4; i++)
                boundingBoxArea.Points[i] = handles[i * 2];
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if ((args.Action & InteractionAreaAction.Begin) != 0)
            {
                initialPoints = GetTransformationPoints();
                initialRect = InteractiveObject.GetBoundingBox();
            }
            if ((args.Action & InteractionAreaAction.Move) == 0 || initialPoints == null)
                return;
            float dx = args.Location.X - args.StartLocation.X;
            float dy = args.Location.Y - args.StartLocation.Y;
            PointF[] points = (PointF[])initialPoints.Clone();
            int handle = InteractionAreaList.IndexOf(args.Area);
            if (args.Area == moveArea)
            {
                for (int i = 0; i < points.Length; i++)
                    points[i] = new PointF(points[i].X + dx, points[i].Y + dy);
            }
            else if (handle >= 0 && handle < 8)
            {
                float left = initialRect.Left + (movesLeft[handle] ? dx : 0);
                float right = initialRect.Right + (movesRight[handle] ? dx : 0);
                float top = initialRect.Top + (movesTop[handle] ? dy : 0);
                float bottom = initialRect.Bottom + (movesBottom[handle] ? dy : 0);
                for (int i = 0; i < points.Length; i++)
                {
                    float u = initialRect.Width == 0 ? 0 : (points[i].X - initialRect.Left) / initialRect.Width;
                    float v = initialRect.Height == 0 ? 0 : (points[i].Y - initialRect.Top) / initialRect.Height;
                    points[i] = new PointF(left + u * (right - left), top + v * (bottom - top));
                }
            }
            else
                return;
            SetTransformationPoints(points);
        }

        public override void Reset()
        {
            base.Reset();
            initialPoints = null;
        }
    }
}
