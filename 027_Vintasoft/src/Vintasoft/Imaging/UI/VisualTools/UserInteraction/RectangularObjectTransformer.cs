using System;
using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Changes a rectangular object (its rectangle, turned by its rotation angle about the centre): the move area moves
    /// it, eight handles resize it (the opposite side stays, or, for a symmetrical object, the centre stays); the
    /// bounding box frame is drawn only. Locations are in object coordinates.
    /// </summary>
    public class RectangularObjectTransformer : PointBasedObjectInteractionControllerBase
    {
        // the sides each handle moves, handles clockwise from the top-left corner
        static readonly int[] movesX = { -1, 0, 1, 1, 1, 0, -1, -1 };
        static readonly int[] movesY = { -1, -1, -1, 0, 1, 1, 1, 0 };

        IRectangularInteractiveObject rectangularObject;
        BoundingBoxInteractionPoints resizePoints;
        InteractiveObjectBoundingBoxArea moveArea;
        InteractiveObjectBoundingBoxArea boundingBoxArea;
        bool canMove = true;
        bool canResize = true;
        bool canRotate = true;
        bool isInteractiveObjectSymmetrical;
        double[] initialRect;

        public RectangularObjectTransformer(IRectangularInteractiveObject interactiveObject)
            : base(new RectangularObjectPoints(interactiveObject))
        {
            rectangularObject = interactiveObject;
            resizePoints = new BoundingBoxInteractionPoints(new InteractionRectangularPoint("Resize"));
            moveArea = new InteractiveObjectBoundingBoxArea("Move", interactiveObject, InteractionAreaType.Movable, Cursors.SizeAll);
            boundingBoxArea = new InteractiveObjectBoundingBoxArea(string.Empty, interactiveObject, InteractionAreaType.NonInteractionArea, null);
            UpdateAreaList();
        }

        /// <summary>
        /// Gets the frame of the bounding box, which is drawn only.
        /// </summary>
        public InteractiveObjectBoundingBoxArea BoundingBoxArea
        {
            get { return boundingBoxArea; }
        }

        /// <summary>
        /// Gets or sets the area that moves the object.
        /// </summary>
        public InteractiveObjectBoundingBoxArea MoveArea
        {
            get { return moveArea; }
            set
            {
                moveArea = value;
                UpdateAreaList();
            }
        }

        /// <summary>
        /// Gets the eight resize handles.
        /// </summary>
        public BoundingBoxInteractionPoints ResizePoints
        {
            get { return resizePoints; }
        }

        public bool CanMove
        {
            get { return canMove; }
            set { canMove = value; }
        }

        public bool CanResize
        {
            get { return canResize; }
            set { canResize = value; }
        }

        /// <summary>
        /// Gets or sets whether the object may be rotated; this transformer has no rotation handle (where it would sit
        /// is given nowhere), so it keeps the angle either way.
        /// </summary>
        public bool CanRotate
        {
            get { return canRotate; }
            set { canRotate = value; }
        }

        /// <summary>
        /// Gets or sets whether the object is resized about its centre (both opposite sides move).
        /// </summary>
        public bool IsInteractiveObjectSymmetrical
        {
            get { return isInteractiveObjectSymmetrical; }
            set { isInteractiveObjectSymmetrical = value; }
        }

        /// <summary>
        /// Places the handles and the boxes on the turned rectangle in the viewer.
        /// </summary>
        public override void UpdateInteractionAreas(ImageViewer viewer)
        {
            double x0, y0, x1, y1;
            rectangularObject.GetRectangle(out x0, out y0, out x1, out y1);
            float left = (float)Math.Min(x0, x1), right = (float)Math.Max(x0, x1);
            float top = (float)Math.Min(y0, y1), bottom = (float)Math.Max(y0, y1);
            float midX = (left + right) / 2, midY = (top + bottom) / 2;
            PointF[] handles =
            {
                new PointF(left, top), new PointF(midX, top), new PointF(right, top), new PointF(right, midY),
                new PointF(right, bottom), new PointF(midX, bottom), new PointF(left, bottom), new PointF(left, midY)
            };
            using (System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix())
            {
                rotation.RotateAt((float)rectangularObject.RotationAngle, new PointF(midX, midY));
                rotation.TransformPoints(handles);
            }
            rectangularObject.GetPointTransform(viewer).TransformPoints(handles);
            int i = 0;
            foreach (InteractionPoint point in resizePoints)
            {
                point.Location = handles[i++];
                point.IsVisible = canResize;
            }
            resizePoints.UpdateCursors(rectangularObject.RotationAngle);
            for (i = 0; i < 4; i++)
                moveArea.Points[i] = boundingBoxArea.Points[i] = handles[i * 2];
        }

        protected override void PerformInteraction(InteractionEventArgs args)
        {
            if ((args.Action & InteractionAreaAction.Begin) != 0)
            {
                double x0, y0, x1, y1;
                rectangularObject.GetRectangle(out x0, out y0, out x1, out y1);
                initialRect = new double[] { Math.Min(x0, x1), Math.Min(y0, y1), Math.Max(x0, x1), Math.Max(y0, y1) };
            }
            if ((args.Action & InteractionAreaAction.Move) == 0 || initialRect == null)
                return;
            double dx = args.Location.X - args.StartLocation.X;
            double dy = args.Location.Y - args.StartLocation.Y;
            double left = initialRect[0], top = initialRect[1], right = initialRect[2], bottom = initialRect[3];
            int handle = InteractionAreaList.IndexOf(args.Area);
            if (args.Area == moveArea)
            {
                if (!canMove)
                    return;
                rectangularObject.SetRectangle(left + dx, top + dy, right + dx, bottom + dy);
                return;
            }
            if (!canResize || handle < 0 || handle >= 8)
                return;
            // the way of the mouse in the frame of the unturned rectangle
            double angle = -rectangularObject.RotationAngle * Math.PI / 180;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double localDx = dx * cos - dy * sin;
            double localDy = dx * sin + dy * cos;
            double oldCenterX = (left + right) / 2, oldCenterY = (top + bottom) / 2;
            if (movesX[handle] < 0) { left += localDx; if (isInteractiveObjectSymmetrical) right -= localDx; }
            if (movesX[handle] > 0) { right += localDx; if (isInteractiveObjectSymmetrical) left -= localDx; }
            if (movesY[handle] < 0) { top += localDy; if (isInteractiveObjectSymmetrical) bottom -= localDy; }
            if (movesY[handle] > 0) { bottom += localDy; if (isInteractiveObjectSymmetrical) top -= localDy; }
            // a turned rectangle turns about its new centre: shift it so that the side that stays keeps its place
            double cx = oldCenterX - (left + right) / 2, cy = oldCenterY - (top + bottom) / 2;
            double turn = rectangularObject.RotationAngle * Math.PI / 180;
            double shiftX = cx - (cx * Math.Cos(turn) - cy * Math.Sin(turn));
            double shiftY = cy - (cx * Math.Sin(turn) + cy * Math.Cos(turn));
            rectangularObject.SetRectangle(left + shiftX, top + shiftY, right + shiftX, bottom + shiftY);
        }

        public override void Reset()
        {
            base.Reset();
            initialRect = null;
        }

        void UpdateAreaList()
        {
            InteractionAreaList.Clear();
            InteractionAreaList.AddRange(resizePoints);
            InteractionAreaList.Add(moveArea);
            InteractionAreaList.Add(boundingBoxArea);
        }
    }
}
