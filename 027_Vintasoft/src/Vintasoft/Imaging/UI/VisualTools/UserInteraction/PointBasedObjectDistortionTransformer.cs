using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Distorts a point-based object by four corner handles. The corners are the object's own four points when it
    /// has four, else (and always when <c>byRectOrder</c> is set) the corners of its bounding rectangle in
    /// rectangle order (top-left, top-right, bottom-right, bottom-left); moving a corner of the rectangle maps the
    /// points bilinearly onto the new quadrilateral.
    /// </summary>
    public class PointBasedObjectDistortionTransformer : PointBasedObjectInteractionControllerBase
    {
        /// <summary>
        /// When set, the handles always follow the bounding rectangle, even for an object with
        /// exactly four points.
        /// </summary>
        bool byRectOrder;
        /// <summary>
        /// Snapshot taken when a drag begins. Every move is computed from this snapshot rather than
        /// from the previous move, so the offsets never add up across moves.
        /// </summary>
        PointF[] initialPoints;
        RectangleF initialRect;
        PointF[] initialCorners;

        public PointBasedObjectDistortionTransformer(IPointBasedInteractiveObject interactiveObject)
            : this(interactiveObject, false)
        {
        }

        public PointBasedObjectDistortionTransformer(IPointBasedInteractiveObject interactiveObject, bool byRectOrder)
            : base(interactiveObject)
        {
            this.byRectOrder = byRectOrder;
            // The handle's index in this list is its corner: 0 top-left, 1 top-right, 2
            // bottom-right, 3 bottom-left. PerformInteraction finds the corner to move by this
            // index.
            for (int i = 0; i < 4; i++)
                InteractionAreaList.Add(new InteractionRectangularPoint("Distortion"));
        }

        bool UsesOwnPoints
        {
            get { return !byRectOrder && InteractiveObject.PointCount == 4; }
        }

        PointF[] GetCorners()
        {
            if (UsesOwnPoints)
                return GetTransformationPoints();
            RectangleF r = InteractiveObject.GetBoundingBox();
            return new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
        }

        public override void UpdateInteractionAreas(ImageViewer viewer)
        {
            PointF[] corners = GetCorners();
            InteractiveObject.GetPointTransform(viewer).TransformPoints(corners);
            for (int i = 0; i < 4; i++)
                ((InteractionPoint)InteractionAreaList[i]).Location = corners[i];
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if ((args.Action & InteractionAreaAction.Begin) != 0)
            {
                initialPoints = GetTransformationPoints();
                initialRect = InteractiveObject.GetBoundingBox();
                initialCorners = GetCorners();
            }
            // A Move that comes without an earlier Begin, or any Move after Reset, finds
            // initialPoints null and is ignored.
            int corner = InteractionAreaList.IndexOf(args.Area);
            if ((args.Action & InteractionAreaAction.Move) == 0 || initialPoints == null || corner < 0 || corner > 3)
                return;
            // Clone the corners so that initialCorners stays the snapshot for the moves that
            // follow.
            PointF[] corners = (PointF[])initialCorners.Clone();
            // The offset is the whole drag from its start. For example, a start at (10,10) and a
            // location of (15,8) move the corner by (+5,-2) from where it was at Begin.
            corners[corner] = new PointF(
                corners[corner].X + args.Location.X - args.StartLocation.X,
                corners[corner].Y + args.Location.Y - args.StartLocation.Y);
            if (UsesOwnPoints)
            {
                SetTransformationPoints(corners);
                return;
            }
            PointF[] points = (PointF[])initialPoints.Clone();
            for (int i = 0; i < points.Length; i++)
            {
                // u and v are the point's place in the initial rectangle, from 0 to 1; the centre
                // of a 100x50 box gives 0.5 and 0.5. A zero width or height gives 0 instead of
                // dividing by zero, so such points land on the left edge or the top edge.
                float u = initialRect.Width == 0 ? 0 : (points[i].X - initialRect.Left) / initialRect.Width;
                float v = initialRect.Height == 0 ? 0 : (points[i].Y - initialRect.Top) / initialRect.Height;
                // bilinear: top edge from corner 0 to 1, bottom edge from corner 3 to 2
                float topX = corners[0].X + u * (corners[1].X - corners[0].X);
                float topY = corners[0].Y + u * (corners[1].Y - corners[0].Y);
                float bottomX = corners[3].X + u * (corners[2].X - corners[3].X);
                float bottomY = corners[3].Y + u * (corners[2].Y - corners[3].Y);
                points[i] = new PointF(topX + v * (bottomX - topX), topY + v * (bottomY - topY));
            }
            SetTransformationPoints(points);
        }

        public override void Reset()
        {
            base.Reset();
            // Without a snapshot, moves are ignored until the next Begin.
            initialPoints = null;
        }
    }
}
