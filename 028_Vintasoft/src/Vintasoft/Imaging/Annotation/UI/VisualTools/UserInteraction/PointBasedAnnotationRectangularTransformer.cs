using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using AnnotationSupport;

using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Represents a user interaction controller for point-based annotation that performs rectangular transformation.
    /// </summary>
    public class PointBasedAnnotationRectangularTransformer : PointBasedAnnotationInteractionControllerBase, ISupportInteractiveObjectRotation
    {

        #region Fields

        /// <summary>
        /// Location of annotation at the beginning of interaction.
        /// </summary>
        PointF startLocation;

        /// <summary>
        /// Size of annotation at the beginning of interaction.
        /// </summary>
        SizeF startSize;

        /// <summary>
        /// Offset of RotationCenterPoint at the beginning of interaction.
        /// </summary>
        PointF startRotationCenterPoint = PointF.Empty;

        /// <summary>
        /// Current offset of RotationCenterPoint from the annotation center.
        /// </summary>
        PointF rotationCenterPointOffset = PointF.Empty;

        /// <summary>
        /// Location of RotationCenterPoint during last update of interaction areas.
        /// </summary>
        PointF lastRotationCenterPointLocation = PointF.Empty;

        /// <summary>
        /// Location of annotation, which is set when annotation is rotated around the RotationCenterPoint.
        /// </summary>
        PointF lastLocation = PointF.Empty;

        /// <summary>
        /// Object points at the beginning of interaction.
        /// </summary>
        PointF[] rectanglePointsBeforeScaling;
        /// <summary>
        /// Selection points of object at the beginning of interaction.
        /// </summary>
        PointF[] rectanglePointsBeforeScalingSelectionPoints;

        /// <summary>
        /// Origin of object points at the beginning of interaction.
        /// </summary>
        PointF rectanglePointsBeforeScalingOrigin;

        /// <summary>
        /// Annotation angle at the beginning of interaction.
        /// </summary>
        float startAngle;

        /// <summary>
        /// The temp resized rectangle.
        /// </summary>
        PointF[] tempResizedRectangle;

        /// <summary>
        /// The interactive object bounding box area.
        /// </summary>
        InteractiveObjectBoundingBoxArea interactiveObjectBoundingBoxArea;


        /// <summary>
        /// Determines that the annotation must be mirrored horizontally in current interaction step.
        /// </summary>
        bool needMirrorByX;
        /// <summary>
        /// Determines that the annotation must be mirrored vertically in current interaction step.
        /// </summary>
        bool needMirrorByY;
        /// <summary>
        /// Determines that the annotation is mirrored horizontally.
        /// </summary>
        bool mirroredByX;
        /// <summary>
        /// Determines that the annotation is mirrored vertically.
        /// </summary>
        bool mirroredByY;
        /// <summary>
        /// Current angle of annotation that is used to calculate shifting of RotationCenterPoint.
        /// </summary>
        float oldAngle;
        /// <summary>
        /// Indicates that interaction controller performs update
        /// of data when location of interactive object is changed.
        /// </summary>
        bool performDataUpdate;
        /// <summary>
        /// Represents point transform from current viewer coordinate system to document coordinate system, if viewer is defined.
        /// </summary>
        PointFTransform pointTransform;
        /// <summary>
        /// The interactive object sample rectangle area.
        /// </summary>
        InteractiveObjectBoundingBoxArea interactiveObjectBoundingBoxSelection;
        /// <summary>
        /// The points for resize of the region.
        /// </summary>
        BoundingBoxInteractionPoints resizePoints;

        /// <summary>
        /// Determines that the object can be moved.
        /// </summary>
        bool enableMove = true;
        /// <summary>
        /// Determines that the object can be rotated.
        /// </summary>
        bool enableRotate = true;
        /// <summary>
        /// Determines that the object can be resized.
        /// </summary>
        bool enableResize = true;
        /// <summary>
        /// Determines that the object can be mirrored.
        /// </summary>
        bool enableMirror = true;

        /// <summary>
        /// Rotation assistant area: shows grid over the annotation.
        /// </summary>
        RotationAssistantArea rotationAssistant;

        /// <summary>
        /// Point for change the angle of annotation.
        /// </summary>
        RotationPoint rotationPoint = new RotationPoint();

        /// <summary>
        /// Point, which represents the center of rotation.
        /// </summary>
        InteractionPoint rotationCenterPoint = new InteractionPoint(StringTable.ReadStringAt7128Len34(), Cursors.Cross, Color.FromArgb(128, 144, 238, 144));

        /// <summary>
        /// Distance between annotation center and annotation top center.
        /// </summary>
        float rotationPointDistance = 20;

        /// <summary>
        /// Determines whether interaction controller can change position of RotationCenterPoint.
        /// </summary>
        bool canMoveRotationCenterPoint;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PointBasedAnnotationRectangularTransformer"/> class. 
        /// </summary>
        /// <param name="interactiveObject">Point-based annotation such as pentagon, arrow, hexagonal annotation.</param>
        public PointBasedAnnotationRectangularTransformer(IPointBasedAnnotation interactiveObject) : base(interactiveObject)
		{
            interactiveObjectBoundingBoxArea = new InteractiveObjectBoundingBoxArea(StringTable.ReadStringAt1664Len8(), interactiveObject, InteractionAreaType.Nonproportional, Cursors.SizeAll, false);
            interactiveObjectBoundingBoxSelection = new InteractiveObjectBoundingBoxSelection(interactiveObject, false);

            rotationAssistant = new RotationAssistantArea();

			resizePoints = new BoundingBoxInteractionPoints(new InteractionPoint(StringTable.ReadStringAt9488Len12()));

			InteractionAreaList.AddRange(resizePoints);

            // add interaction areas, that perform the rotation of annotation
			InteractionAreaList.Add(rotationPoint);

            // add interaction area, that represents a rotation center
			InteractionAreaList.Add(rotationCenterPoint);
            
            // add interaction area, that dislocates the object
			InteractionAreaList.Add(interactiveObjectBoundingBoxArea);
            
            // add interaction area, that represents an interactive object sample rectangle area
			InteractionAreaList.Add(interactiveObjectBoundingBoxSelection);

            // add interaction area, that represents a rotation assistant area
			InteractionAreaList.Add(rotationAssistant);

			rotationCenterPoint.IsEnabled = false;
			rotationCenterPoint.IsVisible = false;
			rotationCenterPoint.FillColor = RotationPoint.FillColor;

            oldAngle = interactiveObject.RotationAngle;
		}

		#endregion



        #region Properties

        /// <summary>
        /// Gets or sets the interactive object bounding box area.
        /// </summary>
        /// <value>The interactive object bounding box area.</value>
        public InteractiveObjectBoundingBoxArea BoundingBoxArea
        {
            get
            {
                return interactiveObjectBoundingBoxSelection;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                interactiveObjectBoundingBoxSelection = value;
                // Index 11 is the slot the constructor filled with the bounding box selection.
                InteractionAreaList[11] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this object can be moved.
        /// </summary>
        /// <value>Value indicating whether this object can be moved.</value>
        public bool CanMove
        {
            get
            {
                return enableMove;
            }
            set
            {
                enableMove = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this object can be rotated.
        /// </summary>
        /// <value>Value indicating whether this object can be rotated.</value>
        public bool CanRotate
        {
            get
            {
                return enableRotate;
            }
            set
            {
                enableRotate = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this object can be resized.
        /// </summary>
        /// <value>Value indicating whether this object can be resized.</value>
        public bool CanResize
        {
            get
            {
                return enableResize;
            }
            set
            {
                enableResize = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this object can be mirrored.
        /// </summary>
        /// <value>Value indicating whether this object can be mirrored.</value>
        public bool CanMirror
        {
            get
            {
                return enableMirror;
            }
            set
            {
                enableMirror = value;
            }
        }

        /// <summary>
        /// Gets an interaction points objects.
        /// </summary>
        public BoundingBoxInteractionPoints ResizePoints
        {
            get
            {
                return resizePoints;
            }
        }
        /// <summary>
        /// Gets or sets an rotation assistant area.
        /// </summary>
        /// <value>An rotation assistant area.</value>
        public RotationAssistantArea RotationAssistant
        {
            get
            {
                return rotationAssistant;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                rotationAssistant= value;
                // Index 12 is the slot the constructor filled with the rotation assistant: resize
                // points first (indices 0 to 7 are read that way in UpdateInteractionAreas), then
                // rotation point, rotation center point, bounding box area, bounding box
                // selection, assistant. Changing the number of resize points or the add order in
                // the constructor shifts this index.
                InteractionAreaList[12] = value;
            }
        }
        /// <summary>
        /// Gets or sets an rotation point.
        /// </summary>
        /// <value>An rotation point.</value>
        public RotationPoint RotationPoint
        {
            get
            {
                return rotationPoint;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                rotationPoint= value;
                // Index 8 matches tempTemponalPoints[8], which UpdateInteractionAreas writes into
                // InteractionAreaList[8] as the rotation handle location, so this slot must stay
                // the rotation point.
                InteractionAreaList[8] = value;
            }
        }

        /// <summary>
        /// Gets or sets an rotation center point.
        /// </summary>
        /// <value>An rotation center point.</value>
        public InteractionPoint RotationCenterPoint
        {
            get
            {
                return rotationCenterPoint;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                rotationCenterPoint= value;
                // Index 9 matches tempTemponalPoints[9], the rotation center, which
                // UpdateInteractionAreas writes into InteractionAreaList[9]; the rotation center
                // point must keep this slot.
                InteractionAreaList[9] = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance between annotation center and annotation rotation point.
        /// </summary>
        /// <value>The distance between annotation center and annotation rotation point.</value>
        public float RotationPointDistance
        {
            get
            {
                return rotationPointDistance;
            }
            set
            {
                rotationPointDistance = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this object can move rotation point.
        /// </summary>
        /// <value>Value indicating whether this object can move rotation point.</value>
        public bool CanMoveRotationPoint
        {
            get
            {
                return canMoveRotationCenterPoint;
            }
            set
            {
                canMoveRotationCenterPoint = value;
                rotationCenterPoint.IsEnabled = value;
                rotationCenterPoint.IsVisible = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Updates interaction areas.
        /// </summary>
        /// <param name="viewer">Image viewer that uses this interaction controller.</param>
        public override void UpdateInteractionAreas(ImageViewer viewer)
        {
            pointTransform = InteractiveObject.GetPointTransform(viewer);

            // Runs only when no drag is active, because during a rotation drag oldAngle is updated
            // together with RotationAngle in PerformInteraction.
            if (CanMoveRotationPoint && !IsInteracting && oldAngle != RotationAngle)
            {
                float deltaAngle = RotationAngle - oldAngle;
                oldAngle = RotationAngle;
                PointF location = InteractiveObject.Location;
                PointFTransform inverseTransform = pointTransform.GetInverseTransform();
                PointF rotationCenterDevicePoint = inverseTransform.TransformPoint(rotationCenterPoint.Location);

                if (InteractiveObject is AnnotationView)
                {
                    AnnotationData data = ((AnnotationView)InteractiveObject).Data;
                    // Subscribes on every angle change seen outside an interaction;
                    // data_PropertyChanged removes itself only after a change of the matched
                    // property, so subscriptions can stack if none arrives between angle changes.
                    data.PropertyChanged += data_PropertyChanged;
                }

                // Rotating the location around the rotation center by the angle change keeps the
                // rotation center fixed on screen when the angle was changed outside this
                // controller, e.g. a change of +90 moves the location a quarter turn around that
                // center.
                lastLocation = GeometryUtils.RotatePoint(location, rotationCenterDevicePoint, deltaAngle);
                // With performDataUpdate false, data_PropertyChanged returns at once, so the
                // location set below is not intercepted by its own handler.
                performDataUpdate = false;
                // performing location update without linkeage of properties of annotation
                InteractiveObject.Location = lastLocation;
                performDataUpdate = true;

                PointF updatedRotationCenterDevicePoint = inverseTransform.TransformPoint(rotationCenterPoint.Location);
                // After the move, the center is recomputed from the old offset; subtracting its
                // drift in document coordinates pulls the offset back so the center stays where it
                // was.
                rotationCenterPointOffset.X -= updatedRotationCenterDevicePoint.X - rotationCenterDevicePoint.X;
                rotationCenterPointOffset.Y -= updatedRotationCenterDevicePoint.Y - rotationCenterDevicePoint.Y;
            }

            // get object points
            PointF[] tempTemponalPoints = GetNormalizedObjectPoints(true);

            // update selections
            interactiveObjectBoundingBoxArea.Points[0] = tempTemponalPoints[0];
            interactiveObjectBoundingBoxArea.Points[1] = tempTemponalPoints[2];
            interactiveObjectBoundingBoxArea.Points[2] = tempTemponalPoints[4];
            interactiveObjectBoundingBoxArea.Points[3] = tempTemponalPoints[6];
            interactiveObjectBoundingBoxArea.Points.CopyTo(interactiveObjectBoundingBoxSelection.Points, 0);

            // convert points to device coordinates
            pointTransform.TransformPoints(tempTemponalPoints);

            // declare temponal variables
            double cosAngle;
            double sinAngle;

            // When the bottom-left and top-left corners coincide in device space the height is
            // zero and the edge gives no direction, so the top edge direction is used and turned
            // by 90 degrees instead.
            if (tempTemponalPoints[6] == tempTemponalPoints[0])
            {
                // If points are the same -> get the orientation from top and bottom points.
                // annotation is roteted for 90'
                GeometryUtils.GetDirectionCosines(tempTemponalPoints[2], tempTemponalPoints[0], out cosAngle, out sinAngle);

                // rotate sine and cosine for 90 degrees
                GeometryUtils.GetUnitVectorFromAngle(cosAngle, sinAngle, out cosAngle, out sinAngle, Math.PI / 2);
            }
            else
            {
                GeometryUtils.GetDirectionCosines(tempTemponalPoints[6], tempTemponalPoints[0], out cosAngle, out sinAngle);
            }

            // rotation point in device coordinates
            tempTemponalPoints[8] = GeometryUtils.OffsetPoint(tempTemponalPoints[8], cosAngle, sinAngle, RotationPointDistance);

            // The loop casts the first ten list entries to InteractionPoint, which holds only
            // while the list starts with the resize points followed by the rotation point and the
            // rotation center point, in the order the constructor adds them.
            for (int i = 0; i < tempTemponalPoints.Length; i++)
            {
                InteractionPoint interactionPoint = (InteractionPoint)InteractionAreaList[i];
                interactionPoint.Location = tempTemponalPoints[i];
            }
            lastRotationCenterPointLocation = rotationCenterPoint.Location;

            // if object have cursor for points
            resizePoints.UpdateCursors(RotationAngle);

            // update RotationAssistant
            rotationAssistant.Location = rotationCenterPoint.Location;

            // set property 
            interactiveObjectBoundingBoxArea.IsVisible = enableMove;
            rotationCenterPoint.IsVisible = enableRotate;
            rotationPoint.IsVisible = enableRotate;
            // The first eight list entries are the resize points, which is why only they follow
            // enableResize.
            for (int i = 0; i < 8; i++)
            {
                InteractionAreaList[i].IsVisible = enableResize;
            }

        }

        /// <summary>
        /// Resets the interaction controller.
        /// </summary>
        public override void Reset()
        {
            rectanglePointsBeforeScaling = null;
            rectanglePointsBeforeScalingSelectionPoints = null;
            rectanglePointsBeforeScalingOrigin = PointF.Empty;

            rotationAssistant.IsVisible = false;

            mirroredByX = false;
            mirroredByY = false;
            needMirrorByX = false;
            needMirrorByY = false;
        }
        /// <summary>
        /// Performs the interaction.
        /// </summary>
        /// <param name="args">Interaction with UI elements (mouse move, mouse click,
        /// drag and drop) event args.</param>
        protected override void PerformInteraction(InteractionEventArgs args)
        {
            switch (args.Action)
            {
                case InteractionAreaAction.Begin:
                    startLocation = InteractiveObject.Location;
                    startSize = InteractiveObject.Size;
                    startAngle = RotationAngle;

                    if (args.Area == rotationCenterPoint)
                    {
                        // Dragging the rotation center changes only its offset; the current object
                        // points are captured so Cancel writes back the present shape.
                        startRotationCenterPoint = rotationCenterPointOffset;
                        rectanglePointsBeforeScaling = GetObjectPoints();
                    }
                    else
                    {
                        // copy current object points to temporal array
                        rectanglePointsBeforeScaling = GetObjectPoints();

                        // calculate selection points for object, with view 0 degrees (normalize temporal points)
                        rectanglePointsBeforeScalingSelectionPoints = GetNormalizedObjectPoints(true);
                    }

                    //If area is point to show RotationAssistant show it
                    if (args.Area == rotationPoint)
                    {
                        rotationAssistant.IsVisible = true;
                        args.InteractionOccured(true);
                    }
                    break;
                case InteractionAreaAction.End:
                    rotationAssistant.IsVisible = false;
                    mirroredByX = false;
                    mirroredByY = false;

                    args.InteractionOccured(true);
                    break;
                //If interaction is cancelled -> restore values
                case InteractionAreaAction.Cancel:
                    // Mirroring during the drag negates the stored start points; negating them
                    // again here undoes it before they are written back to the object.
                    if (mirroredByX)
                    {
                        mirroredByX = !mirroredByX;
                        for (int i = 0; i < rectanglePointsBeforeScaling.Length; i++)
                        {
                            rectanglePointsBeforeScaling[i].X = -rectanglePointsBeforeScaling[i].X;
                        }
                    }
                    if (mirroredByY)
                    {
                        mirroredByY = !mirroredByY;

                        for (int i = 0; i < rectanglePointsBeforeScaling.Length; i++)
                        {
                            rectanglePointsBeforeScaling[i].Y = -rectanglePointsBeforeScaling[i].Y;
                        }
                    }

                    mirroredByX = false;
                    mirroredByY = false;
                    InteractiveObject.SetPoints(rectanglePointsBeforeScaling);
                    // Angle is restored before location because the location is the reference that
                    // rotation around the center moved.
                    RotationAngle = startAngle;
                    InteractiveObject.Location = startLocation;
                    rotationCenterPointOffset = startRotationCenterPoint;
                    rotationAssistant.IsVisible = false;
                    args.InteractionOccured(true);
                    args.InteractionFinished = true;
                    break;
                case InteractionAreaAction.Move:
                    PointF startPoint = args.StartLocation;
                    PointF endPoint = args.Location;

                    // calculate the difference between last and current drag point 
                    // newX-dragStartPoint.X
                    float dx = endPoint.X - startPoint.X;

                    // newY-dragStartPoint.Y
                    float dy = endPoint.Y - startPoint.Y;

                    // if interaction is move of rotationCenterPoint -> move rotationCenterPoint and return
                    if (args.Area == rotationCenterPoint)
                    {
                        // The offset is taken from the value at Begin plus the whole drag, not
                        // added step by step, so repeated Move events don't accumulate.
                        rotationCenterPointOffset = new PointF(startRotationCenterPoint.X + dx, startRotationCenterPoint.Y + dy);
                        args.InteractionOccured(true);
                        break;
                    }

                    // normalize size of temporary object points
                    if (tempResizedRectangle == null || tempResizedRectangle.Length != rectanglePointsBeforeScaling.Length)
                    {
                        tempResizedRectangle = new PointF[rectanglePointsBeforeScaling.Length];
                    }

                    // copy normalized points
                    PointF[] transformation = tempResizedRectangle;
                    // Each Move starts from the start points, so the transform is applied to the
                    // original shape and not stacked on the last step's result.
                    rectanglePointsBeforeScaling.CopyTo(transformation, 0);

                    // create array for temporal points for processing region transformation 
                    PointF[] temponalPoints = new PointF[3];

                    AffineMatrix matrix = new AffineMatrix();
                    AffineMatrix resultAffinePart = new AffineMatrix();

                    PointF newAnchor = PointF.Empty;

                    // Shift interaction
                    if (args.Area == interactiveObjectBoundingBoxArea)
                    {
                        matrix.TranslatePrepend(dx, dy);
                    }
                    // left-top resize interaction
                    else if (args.Area == resizePoints.TopLeftPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[2];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[4];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[6];

                        // The three points are the selection corners away from the dragged handle;
                        // point [1] is the fixed corner used as the scaling origin, and the signs
                        // say which way a drag grows the size: -1 grows it when moving left or up,
                        // 1 when moving right or down, 0 leaves that axis alone.
                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, -1, -1, false);
                    }
                    // top-middle resize interaction
                    else if (args.Area == resizePoints.TopPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[2];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[4];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[6];

                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, 0, -1, false);
                    }
                    // top-right resize interaction
                    else if (args.Area == resizePoints.TopRightPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[0];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[6];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[4];

                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, 1, -1, false);
                    }
                    // middle-right resize interaction
                    else if (args.Area == resizePoints.RightPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[0];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[6];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[4];

                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, 1, 0, false);
                    }
                    // bottom-right resize interaction
                    else if (args.Area == resizePoints.BottomRightPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[6];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[0];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[2];

                        // flipReflection true makes the non-mirroring branch of the helper shift
                        // by -2 times the points' center instead of +2 times.
                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, -1, -1, true);
                    }
                    // bottom-middle resize interaction
                    else if (args.Area == resizePoints.BottomPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[6];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[0];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[2];

                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, 0, -1, true);
                    }
                    // bottom-left resize interaction
                    else if (args.Area == resizePoints.BottomLeftPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[4];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[2];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[0];

                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, 1, -1, true);
                    }
                    // left-middle resize interaction
                    else if (args.Area == resizePoints.LeftPoint)
                    {
                        temponalPoints[0] = rectanglePointsBeforeScalingSelectionPoints[2];
                        temponalPoints[1] = rectanglePointsBeforeScalingSelectionPoints[4];
                        temponalPoints[2] = rectanglePointsBeforeScalingSelectionPoints[6];

                        PerformRotatedSelectionInteractionMouseMove(temponalPoints, matrix, resultAffinePart, dx, dy, -1, 0, false);
                    }
                    // rotate interaction
                    else if (args.Area == rotationPoint)
                    {
                        // Origin of rotation
                        PointF origin = rectanglePointsBeforeScalingSelectionPoints[9];
                        // rotate on angle created by start/end rotation interaction
                        float deltaAngle = GeometryUtils.RadiansToDegreesSingle(GeometryUtils.GetAngleBetween(origin, args.StartLocation, args.Location));

                        // If mouse move on final angle point: take in account move:Discrete angle
                        if (rotationAssistant.IsVisible)
                        {
                            PointF globalPoint = args.Location;
                            globalPoint = InteractiveObject.GetPointTransform(args.Viewer).TransformPoint(globalPoint);
                            if (rotationAssistant.IsPointOnArea(args.Viewer, (int)globalPoint.X, (int)globalPoint.Y))
                            {
                                // Inside the assistant area the total angle is snapped and the
                                // change is rebuilt from it, so the result lands on a snapped
                                // value rather than start plus a snapped change.
                                deltaAngle = rotationAssistant.Discrete(startAngle + deltaAngle) - startAngle;
                            }
                        }

                        RotationAngle = NormalizeAngle(startAngle + deltaAngle);

                        if (canMoveRotationCenterPoint)
                        {
                            PointF oldAnchor = GetRotationCenter();
                            // The new location is computed from the start location with the full
                            // change since Begin, so each Move is independent of the previous one.
                            PointF newLocation = GeometryUtils.RotatePoint(startLocation, GetRotationCenter(), deltaAngle);

                            // Move to initial position
                            if (GeometryUtils.GetDistance(newLocation, InteractiveObject.Location) > 0.001)
                            {
                                InteractiveObject.Location = newLocation;
                            }
                            newAnchor = GetRotationCenter();
                            // dx and dy are reused here for the drift of the rotation center
                            // caused by moving the location; subtracting it from the offset keeps
                            // the center fixed.
                            dx = newAnchor.X - oldAnchor.X;
                            dy = newAnchor.Y - oldAnchor.Y;
                            rotationCenterPointOffset.X -= dx;
                            rotationCenterPointOffset.Y -= dy;
                            // Keeps oldAngle in step so UpdateInteractionAreas does not rotate the
                            // location a second time for this change.
                            oldAngle = RotationAngle;
                        }

                        args.InteractionOccured(true);
                        break;
                    }

                    // Kept so the location can be put back when a resize leaves the size
                    // unchanged.
                    PointF initialLocation = InteractiveObject.Location;
                    // perform transformation

                    // If we have move transformation
                    if (!matrix.IsIdentity)
                    {
                        PointF newLocation = PointFAffineTransform.TransformPoint(matrix, startLocation);
                        // Translate location of annotation
                        if (GeometryUtils.GetDistance(newLocation, InteractiveObject.Location) > 0.001)
                        {
                            InteractiveObject.Location = newLocation;
                        }
                    }

                    // if scale transformation is performed
                    if (!resultAffinePart.IsIdentity)
                    {
                        PointF[] temponalSize = new PointF[] { new PointF(startSize.Width, startSize.Height) };
                        // The start size is scaled as a vector, so a negative factor gives a
                        // negative component; the absolute value is taken when setting Size.
                        PointFAffineTransform.TransformVectors(resultAffinePart, temponalSize);

                        // inverse scale transformation, because we work with this matrix like with matrix that 
                        // works with object in local coordinates
                        resultAffinePart.ScalePrepend(
                            Math.Abs(1 / resultAffinePart.M11),
                            Math.Abs(1 / resultAffinePart.M22));
                        PointFAffineTransform.TransformPoints(resultAffinePart, transformation);

                        SizeF oldSize = InteractiveObject.Size;

                        InteractiveObject.SetPoints(transformation);

                        // Perform property linkage and update properties of annotation
                        InteractiveObject.Size = new SizeF(Math.Abs(temponalSize[0].X), Math.Abs(temponalSize[0].Y));

                        if (needMirrorByX)
                        {
                            InteractiveObject.HorizontalMirrored = !InteractiveObject.HorizontalMirrored;
                        }
                        if (needMirrorByY)
                        {
                            InteractiveObject.VerticalMirrored = !InteractiveObject.VerticalMirrored;
                        }

                        //If size is not changed -> revert Location
                        if (oldSize == InteractiveObject.Size)
                        {
                            // When the scale matrix does not change the size, such as a mirror
                            // with factor magnitude 1, any location move from the matrix is
                            // undone.
                            InteractiveObject.Location = initialLocation;
                        }

                        // if object can move its rotation center -> update location of roationCenter
                        if (canMoveRotationCenterPoint)
                        {
                            SizeF newSize = InteractiveObject.Size;
                            // If the old width or height is zero this gives infinity or NaN and
                            // the offset becomes unusable.
                            float scaleX = newSize.Width / oldSize.Width;
                            float scaleY = InteractiveObject.Size.Height / oldSize.Height;

                            rotationCenterPointOffset.X *= scaleX;
                            rotationCenterPointOffset.Y *= scaleY;
                        }
                    }

                    args.InteractionOccured(true);
                    break;
                case InteractionAreaAction.Click:
                    break;
            }
        }

        /// <summary>
        /// Normalizes angle.
        /// </summary>
        /// <param name="angle">Angle.</param>
        /// <returns>Normalized angle (0 &lt;= angle &lt; 360).</returns>
        private static float NormalizeAngle(float angle)
        {
            // Loops rather than using modulo so any multiple of 360 out of range is folded; e.g.
            // -30 gives 330 and 720 gives 0.
            while (angle < 0)
            {
                angle += 360;
            }
            while (angle > 360)
            {
                angle -= 360;
            }
            // The loop leaves exactly 360 in place, so it is set to 0 to keep the range 0 <= angle
            // < 360.
            if (angle == 360)
            {
                angle = 0;
            }
            return angle;
        }

        /// <summary>
        /// Performs the transform interaction.
        /// </summary>
        /// <param name="initialMovementResizePoints">Initial movement-resize points.</param>
        /// <param name="destMovementMatrix">Destination movement matrix.</param>
        /// <param name="destResizePart">Destination resize part of matrix.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        /// <param name="xScaleIndex">Index of the X scale.</param>
        /// <param name="yScaleIndex">Index of the Y scale.</param>
        /// <param name="flipReflection">If set to <c>true</c> performs flip reflection.</param>
        private void PerformRotatedSelectionInteractionMouseMove(
                        PointF[] initialMovementResizePoints,
                        AffineMatrix destMovementMatrix,
                        AffineMatrix destResizePart,
                        float dx,
                        float dy,
                        int xScaleIndex,
                        int yScaleIndex,
                        bool flipReflection
                        )
        {
            // if movement is null -> return
            if (dx == 0 && dy == 0)
                return;

            // calculate the length of [1]->[2] vector and [1]->[0] (this vectors are rectangle height and width)
            float resizePartX = GeometryUtils.Distance(initialMovementResizePoints[1], initialMovementResizePoints[2]);
            float resizePartY = GeometryUtils.Distance(initialMovementResizePoints[1], initialMovementResizePoints[0]);

            // angle of selection rectangle
            float selectionRotationAngle = 0;
            if (resizePartY != 0)
            {
                // Angle of the edge from [1] to [0] against a vector straight up from [1]; it
                // turns the drag into the selection's own axes.
                selectionRotationAngle = (float)GeometryUtils.RadiansToDegrees(GeometryUtils.GetAngleBetweenVectors(initialMovementResizePoints[1].X,
                      initialMovementResizePoints[1].Y,
                      initialMovementResizePoints[1].X,
                      initialMovementResizePoints[1].Y - 1,
                      initialMovementResizePoints[0].X,
                      initialMovementResizePoints[0].Y));
            }

            // translate to zero origin
            destMovementMatrix.TranslatePrepend(-initialMovementResizePoints[1].X, -initialMovementResizePoints[1].Y);
            // rotate zero point with negative point angle
            destMovementMatrix.Rotate(-selectionRotationAngle);
            // rotate displacement vector with negative point angle
            PointF rotatedMove = PointFAffineTransform.TransformVector(destMovementMatrix, new PointF(dx, dy));
            dx = rotatedMove.X;
            dy = rotatedMove.Y;

            // calculate gradient or line, where bottom-right mouse scaling is 1
            float xResizeMoveStep = resizePartX == 0 ? 1 : (float)(1 + (xScaleIndex * dx / resizePartX));
            float yResizeMoveStep = resizePartY == 0 ? 1 : (float)(1 + (yScaleIndex * dy / resizePartY));

            // don't perform rectangle inverse
            if (Math.Abs(xResizeMoveStep) < 0.005f)
                xResizeMoveStep = xResizeMoveStep == 0 ? 0.005f : Math.Sign(xResizeMoveStep) * 0.005f;
            if (Math.Abs(yResizeMoveStep) < 0.005f)
                yResizeMoveStep = yResizeMoveStep == 0 ? 0.005f : Math.Sign(yResizeMoveStep) * 0.005f;

            // if interactive object could be mirrored -> calculate, if mirroring should be performed
            if (CanMirror)
            {
                // A negative factor means the drag has crossed the fixed corner; mirroring
                // switches on when that first happens and off when the factor becomes positive
                // again.
                needMirrorByX = mirroredByX ? xResizeMoveStep > 0 : xResizeMoveStep < 0;
                needMirrorByY = mirroredByY ? yResizeMoveStep > 0 : yResizeMoveStep < 0;

                // if annotation needs to be mirrored -> mirror temporal points
                if (needMirrorByX)
                {
                    // The start points are negated in place, so later Moves start from the
                    // mirrored shape until the mirror is switched back or undone by Cancel.
                    mirroredByX = !mirroredByX;
                    for (int i = 0; i < rectanglePointsBeforeScaling.Length; i++)
                    {
                        rectanglePointsBeforeScaling[i].X = -rectanglePointsBeforeScaling[i].X;
                    }
                }
                if (needMirrorByY)
                {
                    mirroredByY = !mirroredByY;

                    for (int i = 0; i < rectanglePointsBeforeScaling.Length; i++)
                    {
                        rectanglePointsBeforeScaling[i].Y = -rectanglePointsBeforeScaling[i].Y;
                    }
                }
            }
            // if interactive object couldn't be mirrored -> calculate if temporal points needs to be clipped by origin
            else if (xResizeMoveStep < 0 || yResizeMoveStep < 0)
            {
                // get the center of points
                PointF point = GeometryUtils.GetCenterOfPoints(rectanglePointsBeforeScaling);

                // get the sign
                int flipFirstSymmetric = flipReflection ? -1 : 1;

                if (xResizeMoveStep < 0)
                {
                    // Without mirroring, a crossing drag shifts the matrix by twice the points'
                    // center on that axis instead of flipping the shape.
                    destMovementMatrix.Translate(flipFirstSymmetric * 2 * point.X, 0);
                }
                if (yResizeMoveStep < 0)
                {
                    destMovementMatrix.Translate(0, flipFirstSymmetric * 2 * point.Y);
                }
            }

            // The matrix keeps the signed scale for the location, while the resize part gets only
            // magnitudes, because mirroring is handled through the points and the mirror flags.
            destMovementMatrix.Scale(xResizeMoveStep, yResizeMoveStep);
            xResizeMoveStep = Math.Abs(xResizeMoveStep);
            yResizeMoveStep = Math.Abs(yResizeMoveStep);

            destResizePart.Scale(xResizeMoveStep, yResizeMoveStep);

            // translate to initial location and reset rotation
            destMovementMatrix.Rotate(selectionRotationAngle);
            destMovementMatrix.Translate(initialMovementResizePoints[1].X, initialMovementResizePoints[1].Y);
        }

        /// <summary>
        /// Gets the normalized object points.
        /// </summary>
        /// <param name="isNormalize">if set to <c>true</c> normalizes points.</param>
        /// <returns>Normalized object points.</returns>
        private PointF[] GetNormalizedObjectPoints(bool isNormalize)
        {
            PointF[] objectPoints = GetObjectPoints();
            RectangleF boundingBox = GeometryUtils.GetBoundingRectangle(objectPoints);

            float halfBoundingBoxWidth = boundingBox.Width / 2;
            float halfBoundingBoxHeight = boundingBox.Height / 2;

            // Layout: 0 to 7 are the corners and edge midpoints clockwise from top-left, 8 is the
            // top middle for the rotation handle, and 9 is the center; other code indexes these
            // slots directly.
            PointF[] result = new PointF[10];
            result[0].X = boundingBox.X;
            result[0].Y = boundingBox.Y;
            result[1].X = boundingBox.X + halfBoundingBoxWidth;
            result[1].Y = boundingBox.Y;
            result[2].X = boundingBox.X + boundingBox.Width;
            result[2].Y = boundingBox.Y;
            result[3].X = boundingBox.X + boundingBox.Width;
            result[3].Y = boundingBox.Y + halfBoundingBoxHeight;
            result[4].X = boundingBox.X + boundingBox.Width;
            result[4].Y = boundingBox.Y + boundingBox.Height;
            result[5].X = boundingBox.X + halfBoundingBoxWidth;
            result[5].Y = boundingBox.Y + boundingBox.Height;
            result[6].X = boundingBox.X;
            result[6].Y = boundingBox.Y + boundingBox.Height;
            result[7].X = boundingBox.X;
            result[7].Y = boundingBox.Y + halfBoundingBoxHeight;
            result[8].X = boundingBox.X + halfBoundingBoxWidth;
            result[8].Y = boundingBox.Y;
            result[9].X = boundingBox.X + halfBoundingBoxWidth;
            result[9].Y = boundingBox.Y + halfBoundingBoxHeight;
            PointF rotationCenterPoint = result[9];

            if (canMoveRotationCenterPoint)
            {
                // take in account the change of position of rotation center point
                if (!lastRotationCenterPointLocation.IsEmpty)
                {
                    if (lastRotationCenterPointLocation.X != this.rotationCenterPoint.Location.X ||
                        lastRotationCenterPointLocation.Y != this.rotationCenterPoint.Location.Y)
                    {
                        // calculate the shifting of rotation center point
                        PointF oldLocation = lastRotationCenterPointLocation;
                        PointF newLocation = this.rotationCenterPoint.Location;

                        // The stored locations are in viewer coordinates, so they are converted
                        // back with the inverse transform before the offset, kept in document
                        // units, is changed.
                        if (pointTransform != null)
                        {
                            PointFTransform inverseTransform = pointTransform.GetInverseTransform();
                            oldLocation = inverseTransform.TransformPoint(oldLocation);
                            newLocation = inverseTransform.TransformPoint(newLocation);
                        }

                        float deltaX = newLocation.X - oldLocation.X;
                        float deltaY = newLocation.Y - oldLocation.Y;
                        rotationCenterPointOffset.X += deltaX;
                        rotationCenterPointOffset.Y += deltaY;

                        lastRotationCenterPointLocation = this.rotationCenterPoint.Location;
                    }
                }

                result[9].X += rotationCenterPointOffset.X;
                result[9].Y += rotationCenterPointOffset.Y;

                rotationCenterPoint = result[9];

                // get position of center of normalized object
                if (isNormalize)
                {
                    PointF center = new PointF(
                        boundingBox.X + halfBoundingBoxWidth,
                        boundingBox.Y + halfBoundingBoxHeight);

                    // When normalizing, the frame turns around the box center but point 9 keeps
                    // its unrotated offset position, so the selection stays put while the center
                    // can sit anywhere.
                    GeometryUtils.RotatePoints(result, center, RotationAngle);
                    result[9] = rotationCenterPoint;
                }
                else
                {
                    // Without normalizing, everything turns around the moved center, which gives
                    // the on-screen position of the rotation center that GetRotationCenter
                    // returns.
                    GeometryUtils.RotatePoints(result, rotationCenterPoint, RotationAngle);
                }

            }
            // this object doesn't allow rotation center movement
            else
            {
                GeometryUtils.RotatePoints(result, result[9], RotationAngle);
            }
            // Points are built relative to the object and moved to its location last, so rotation
            // happens around local coordinates.
            GeometryUtils.TranslatePointsBy(result, GetLocation());
            return result;
        }

        /// <summary>
        /// Gets the rotation center of interactive object.
        /// </summary>
        /// <returns>The rotation center of interactive object.</returns>
        private PointF GetRotationCenter()
        {
            return GetNormalizedObjectPoints(false)[9];
        }

        /// <summary>
        /// Handles the property change of annotation data.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void data_PropertyChanged(object sender, ObjectPropertyChangedEventArgs e)
        {
            if (!performDataUpdate)
                return;
            if (e.PropertyName == StringTable.ReadAnnotationDataPropertyName())
            {
                // NewValue is the location written by some other code after the controller's own
                // move; it is replaced by lastLocation so the rotation around the center is not
                // lost.
                PointF oldActualValue = (PointF)e.NewValue;
                PointF oldValue = (PointF)e.OldValue;
                // && binds tighter than ||, so this reads as (old equals lastLocation and new X
                // differs) or (new Y differs); a Y change alone enters the block even when the old
                // value is not lastLocation.
                if (oldValue.X == this.lastLocation.X &&
                    oldValue.Y == this.lastLocation.Y &&
                    oldActualValue.X != this.lastLocation.X ||
                    oldActualValue.Y != this.lastLocation.Y)
                {
                    // Disabled around the write so the handler does not react to its own change.
                    performDataUpdate = false;
                    ((AnnotationData)sender).Location = this.lastLocation;
                    performDataUpdate = true;
                }
                ((AnnotationData)sender).PropertyChanged -= data_PropertyChanged;
            }
        }
        #endregion

    }
}
