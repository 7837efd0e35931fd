using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

using AnnotationSupport;

using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Represents an object that processes the operations over annotation points.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The object has the following behavior depending on event type:
    /// <list type="table">
    /// <listheader>
    /// <term>Event type</term>
    /// <description>Behavior</description>
    /// </listheader>
    /// <item>
    /// <term><see cref="IInteractionController.MouseHover" />,</term>
    /// <description>The current cursor and interactive area is changed.</description>
    /// </item>
    /// <item>
    /// <term><see cref="IInteractionController.MouseDown" />,
    /// <see cref="IInteractionController.MouseMove" /> and
    /// <see cref="IInteractionController.MouseUp" />,</term>
    /// <description>The object <see cref="InteractiveObject"/> performs an action with annotation point.</description>
    /// </item>
    /// <item>
    /// <term><see cref="IInteractionController.MouseEnter" />,
    /// <see cref="IInteractionController.MouseLeave" /> and
    /// <see cref="IInteractionController.MouseCaptureChanged" />,</term>
    /// <description>The object is refreshed. No other action occurs.</description>
    /// </item>
    /// <item>
    /// <term>Any other event is fired.</term>
    /// <description>No action is performed.</description>
    /// </item>
    /// </list>
    /// </para>
    /// </remarks>
    /// <seealso cref="T:Vintasoft.Imaging.UI.VisualTools.UserInteraction.InteractiveObjectControllerBase" />
    public class PointBasedAnnotationPointTransformer : PointBasedAnnotationInteractionControllerBase
    {

        #region Fields

        /// <summary>
        /// Area that drags the whole object. It is always added after the point areas, so point
        /// handles are listed first.
        /// </summary>
        InteractionArea moveArea;
        /// <summary>
        /// Visual-space distance under which a point shares its neighbour's handle. The public
        /// constructor passes 0, so only points at the very same position share a handle.
        /// </summary>
        double minDistance;
        /// <summary>
        /// Copy of the points taken at BeginAction. Drags are computed from it, and CancelAction
        /// restores it.
        /// </summary>
        PointF[] pointBuffer;
        PointF locationBuffer;
        PointF centerBuffer;

        InteractionPolygonPoint polygonPointTemplate = new InteractionPolygonPoint(StringTable.ReadStringAt10246Len18());
        bool showPoints = true;
        bool canMove = true;
        Color pointBackColor = Color.FromArgb(92, Color.White);
        Color selectedPointBackColor = Color.FromArgb(128, 0x90, 0xee, 0x90);

        List<InteractionPolygonPoint> interactionPoints = new List<InteractionPolygonPoint>();
        List<InteractionPolygonPoint> selectedInteractionPoints = new List<InteractionPolygonPoint>();


        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PointBasedAnnotationPointTransformer" /> class.
        /// </summary>
        /// <param name="interactiveObject">The interactive object.</param>
        public PointBasedAnnotationPointTransformer(IPointBasedAnnotation interactiveObject)
            : this(interactiveObject, 0)
        {
        }

        /// <summary>
        /// The move area is positioned relative to the interactive object and shows the SizeAll
        /// cursor.
        /// </summary>
        PointBasedAnnotationPointTransformer(IPointBasedAnnotation interactiveObject, double minDistance)
            : base(interactiveObject)
        {
            this.minDistance = minDistance;

            // move interactive area
            moveArea = new InteractiveObjectArea(StringTable.ReadStringAt1664Len8(),
                interactiveObject, InteractionAreaType.RelativeToInteractiveObject,
                Cursors.SizeAll);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the polygon point template.
        /// </summary>
        /// <value>
        /// The polygon point template.
        /// The default value is <see cref="InteractionPolygonPoint" /> object.
        /// </value>
        /// <exception cref="ArgumentNullException">
        /// <para><see cref="PolygonPointTemplate"/> must be specified,
        /// when <see cref="PointBasedAnnotationPointTransformer"/>
        /// class constructor is used.
        /// </para>
        /// </exception>
        public InteractionPolygonPoint PolygonPointTemplate
        {
            get
            {
                return polygonPointTemplate;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                polygonPointTemplate = value;
                // Existing handles were cloned from the old template. Clearing them makes the next
                // area update clone new handles from this template.
                this.interactionPoints.Clear();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether
        /// this tool can move an object.
        /// </summary>
        /// <value>
        /// <b>true</b> if the tool can move an object; otherwise, <b>false</b>.
        /// The default value is <b>true</b>.
        /// </value>
        public bool CanMove
        {
            get
            {
                return canMove;
            }
            set
            {
                canMove = value;
                moveArea.IsVisible = canMove;
            }
        }

        /// <summary>
        /// Gets or sets the indexes of selected points.
        /// </summary>
        /// <value>
        /// The indexes of selected points.
        /// The default value is an empty array.
        /// </value>
        public int[] SelectedPointIndexes
        {
            get
            {
                // Reports the PointIndex each handle held at the last area update.
                int[] indexes = new int[selectedInteractionPoints.Count];
                for (int i = 0; i < indexes.Length; i++)
                    indexes[i] = selectedInteractionPoints[i].PointIndex;
                return indexes;
            }
            set
            {
                // Null clears the selection. A non-null array replaces the current selection, and
                // each value indexes the handle list, not the point list.
                if (value == null)
                {
                    selectedInteractionPoints.Clear();
                }
                else
                {
                    selectedInteractionPoints.Clear();
                    for (int i = 0; i < value.Length; i++)
                        selectedInteractionPoints.Add(interactionPoints[value[i]]);
                }
                // Writes the unchanged points back so the object raises a state change and the new
                // selection colours get redrawn.
                InteractiveObject.SetPoints(GetObjectPoints());
            }
        }

        /// <summary>
        /// Gets or sets the fill color of interaction point.
        /// </summary>
        /// <value>
        /// The fill color of interaction point.
        /// The default value equals <b>Color.FromArgb(92, 255, 255, 255)</b>.
        /// </value>
        public Color InteractionPointBackColor
        {
            get
            {
                return pointBackColor;
            }
            set
            {
                pointBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the fill color of selected interaction point.
        /// </summary>
        /// <value>
        /// The fill color of selected interaction point.
        /// The default value equals <b>Color.FromArgb(128, 144, 238, 144)</b>.
        /// </value>
        public Color SelectedInteractionPointBackColor
        {
            get
            {
                return selectedPointBackColor;
            }
            set
            {
                selectedPointBackColor = value;
            }
        }

        #endregion



        #region Methods

        internal ReadOnlyCollection<InteractionPolygonPoint> GetReadOnlyPolygonPoints()
        {
            return interactionPoints.AsReadOnly();
        }

        internal List<InteractionPolygonPoint> GetSelectedPoints()
        {
            return selectedInteractionPoints;
        }

        /// <summary>
        /// Updates a list of interaction areas, using a viewer and state of
        /// interactive object. This method should be implemented in derived class.
        /// </summary>
        /// <param name="viewer">The viewer.</param>
        public override void UpdateInteractionAreas(ImageViewer viewer)
        {
            PointF[] pointsInVisualSpace = GetObjectPointsInVisualSpace();

            // Transformed into viewer coordinates so that minDistance is measured on screen and
            // not in image units.
            InteractiveObject.GetPointTransform(viewer).TransformPoints(pointsInVisualSpace);

            List<int> indexes = new List<int>();

            if (pointsInVisualSpace.Length > 0)
            {
                indexes.Add(0);

                int prevPointIndex = 0;
                // Points are compared with the last kept point, not the previous point. For
                // example, with minDistance 5, points at x = 0, 3, 6 keep handles for indexes 0
                // and 2.
                for (int i = 1; i < pointsInVisualSpace.Length; i++)
                {
                    if (GeometryUtils.GetDistance(
                        pointsInVisualSpace[prevPointIndex],
                        pointsInVisualSpace[i]) > minDistance)
                    {
                        indexes.Add(i);
                        prevPointIndex = i;
                    }
                }
            }
            while (interactionPoints.Count < indexes.Count)
            {
                interactionPoints.Add((InteractionPolygonPoint)PolygonPointTemplate.Clone());
            }
            while (interactionPoints.Count > indexes.Count)
            {
                // Extra handles are removed from the front, so selected handles near the start can
                // drop out of the list.
                interactionPoints.RemoveAt(0);
            }

            for (int i = 0; i < indexes.Count; i++)
            {
                InteractionPolygonPoint pointInteractionArea = interactionPoints[i];

                pointInteractionArea.Location = pointsInVisualSpace[indexes[i]];
                pointInteractionArea.PointIndex = indexes[i];
                if (selectedInteractionPoints.Contains(pointInteractionArea))
                {
                    pointInteractionArea.FillColor = selectedPointBackColor;
                }
                else
                {
                    pointInteractionArea.FillColor = pointBackColor;
                }
                // Handles are hidden while a drag is in progress and shown again when it finishes
                // or is cancelled.
                pointInteractionArea.IsVisible = showPoints;
            }

            InteractionAreaList.Clear();
            InteractionAreaList.AddRange(interactionPoints.ToArray());

            InteractionAreaList.Add(moveArea);
        }

        /// <summary>
        /// Performs an interactions over an object. Should be implemented in a derived class.
        /// </summary>
        /// <param name="args">Arguments that contain parameters of
        /// interactive area, associated with an interaction controller: area, action,
        /// start location, location.</param>
        protected override void PerformInteraction(InteractionEventArgs args)
        {
            // if the interaction is over
            if (args.Action == InteractionAreaAction.FinishAction)
            {
                // Redraws only if a drag hid the handles. A click without movement finishes
                // without a redraw.
                if (!showPoints)
                {
                    showPoints = true;
                    args.InteractionOccured(true);
                }
                return;
            }

            // get point index
            int pointIndex = -1;
            if (args.Area is InteractionPolygonPoint)
                pointIndex = ((InteractionPolygonPoint)args.Area).PointIndex;

            PointF[] points = GetObjectPoints();

            switch (args.Action)
            {
                case InteractionAreaAction.BeginAction:
                    locationBuffer = InteractiveObject.Location;
                    centerBuffer = GeometryUtils.GetCenterOfPoints(points);
                    pointBuffer = points;
                    // Pressing a handle replaces the selection with that handle alone. Pressing
                    // the move area keeps the current selection.
                    if (args.Area is InteractionPolygonPoint)
                    {
                        selectedInteractionPoints.Clear();
                        selectedInteractionPoints.Add((InteractionPolygonPoint)args.Area);
                        args.InteractionOccured(true);
                    }
                    return;

                // Points are restored before Location so the restored location has the final say.
                case InteractionAreaAction.CancelAction:
                    args.InteractionFinished = true;
                    showPoints = true;
                    InteractiveObject.SetPoints(pointBuffer);
                    InteractiveObject.Location = locationBuffer;
                    args.InteractionOccured(true);
                    return;

                case InteractionAreaAction.MoveAction:
                    break;

                default:
                    return;
            }

            // position of the cursor when the object is pressed
            PointF startLocation = args.StartLocation;
            // new position of the cursor
            PointF endLocation = args.Location;

            float deltaX = endLocation.X - startLocation.X;
            float deltaY = endLocation.Y - startLocation.Y;

            showPoints = false;

            // moving the interactive object
            if (args.Area == moveArea)
            {
                PointF newLocation = locationBuffer;
                newLocation.X += deltaX;
                newLocation.Y += deltaY;
                InteractiveObject.Location = newLocation;
            }
            else if (pointIndex >= 0)
            {
                PointF delta = new PointF(deltaX, deltaY);
                // The cursor delta is rotated by the negative object angle to give point
                // coordinates in the object's unrotated frame. For example, at 90 degrees a
                // horizontal drag moves the point along the object's own vertical axis.
                delta = GeometryUtils.RotatePoint(delta,
                    // move to the point of origin
                    PointF.Empty,
                    // rotate
                    -RotationAngle);
                deltaX = delta.X;
                deltaY = delta.Y;

                // Offsets are applied to the point saved at BeginAction, not the current one, so
                // each move event replaces the previous one and does not accumulate.
                PointF point = pointBuffer[pointIndex];
                point.X += deltaX;
                point.Y += deltaY;
                SetObjectPoint(pointIndex, point);
            }
            args.InteractionOccured(true);
        }

        /// <summary>
        /// Resets this interaction controller.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.pointBuffer = null;
        }

        /// <summary>
        /// Removes the points with specified indexes.
        /// </summary>
        /// <param name="indexes">The indexes of points that should be removed.</param>
        public void RemovePoints(int[] indexes)
        {
            List<PointF> points = new List<PointF>(GetObjectPoints());
            // Sorts the caller's array in place. Removing from the highest index down keeps the
            // lower indexes valid, and a duplicate index removes two points.
            Array.Sort(indexes);
            for (int i = indexes.Length - 1; i >= 0; i--)
                points.RemoveAt(indexes[i]);
            this.selectedInteractionPoints.Clear();
            InteractiveObject.SetPoints(points.ToArray());
            this.selectedInteractionPoints.Clear();
        }

        /// <summary>
        /// Removes the point with specified index.
        /// </summary>
        /// <param name="index">The index of point to be removed.</param>
        public void RemovePoint(int index)
        {
            List<PointF> points = new List<PointF>(GetObjectPoints());
            points.RemoveAt(index);
            InteractiveObject.SetPoints(points.ToArray());
            this.selectedInteractionPoints.Clear();
        }

        /// <summary>
        /// Inserts a point to the object.
        /// </summary>
        /// <param name="newPoint">New point to add.</param>
        public void InsertPoint(PointF newPoint)
        {
            List<PointF> points = new List<PointF>(GetObjectPoints());
            int index = 0;
            // With one point or none, the new point goes to the front.
            if (points.Count > 1)
            {
                // The starting reference is the closing segment from the last point to the first.
                // If no segment is strictly closer, index stays 0, so the point goes before the
                // first point.
                float dist = GeometryUtils.GetDistanceFromPointToLine(
                        points[points.Count - 1], points[0], newPoint);
                for (int i = 0; i < points.Count - 1; i++)
                {
                    float newDist = GeometryUtils.GetDistanceFromPointToLine(
                        points[i], points[i + 1], newPoint);
                    if (newDist < dist)
                    {
                        dist = newDist;
                        // Placed between the two ends of the nearest segment. On equal distances
                        // the earlier segment wins.
                        index = i + 1;
                    }
                }

            }
            points.Insert(index, newPoint);
            InteractiveObject.SetPoints(points.ToArray());
            this.selectedInteractionPoints.Clear();
        }

        /// <summary>
        /// Inserts a point to the object.
        /// </summary>
        /// <param name="newPoint">New point to add.</param>
        /// <param name="pointIndex">Index of new point.</param>
        public void InsertPoint(PointF newPoint, int pointIndex)
        {
            List<PointF> points = new List<PointF>(GetObjectPoints());
            points.Insert(pointIndex, newPoint);
            InteractiveObject.SetPoints(points.ToArray());
            this.selectedInteractionPoints.Clear();
        }

        /// <summary>
        /// Translates object points.
        /// </summary>
        /// <param name="indexes">Indexes of translated points.</param>
        /// <param name="dx">X offset for indexed points.</param>
        /// <param name="dy">Y offset for indexed points.</param>
        public void TranslatePoints(int[] indexes, float dx, float dy)
        {
            PointF[] points = GetObjectPoints();
            for (int i = 0; i < indexes.Length; i++)
            {
                // Assumes GetObjectPoints returns a fresh array, because the points are changed in
                // place before being written back. A repeated index is shifted once for each time
                // it appears.
                points[indexes[i]].X += dx;
                points[indexes[i]].Y += dy;
            }
            InteractiveObject.SetPoints(points);
        }

        /// <summary>
        /// Translates the interactive object.
        /// </summary>
        /// <param name="dx">The X offset for object.</param>
        /// <param name="dy">The Y offset for object.</param>
        public void TranslatePoints(float dx, float dy)
        {
            PointF location = InteractiveObject.Location;
            location.X += dx;
            location.Y += dy;
            InteractiveObject.Location = location;
        }

        #endregion

    }
}
