using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// A selection on an image given by points in image coordinates; the subclasses make the outline (a polygon,
    /// an ellipse, a curve) from the points. The region is built by its building interaction controller and
    /// changed by its transform interaction controller, one of the available ones.
    /// </summary>
    public abstract class SelectionRegionBase : IPointBasedInteractiveObject
    {
        List<PointF> points = new List<PointF>();
        IInteractionController interactionController;
        IInteractionController buildingInteractionController;
        IInteractionController transformInteractionController;
        NamedInteractionControllers availableTransformInteractionControllers = new NamedInteractionControllers();
        bool isVisible = true;

        protected SelectionRegionBase()
        {
        }

        /// <summary>
        /// Gets the points of the region, in image coordinates.
        /// </summary>
        public List<PointF> Points
        {
            get { return points; }
        }

        /// <summary>
        /// Gets or sets the controller that builds the region; it is the active controller until the region is built.
        /// </summary>
        public IInteractionController BuildingInteractionController
        {
            get { return buildingInteractionController; }
            set
            {
                if (interactionController == null || interactionController == buildingInteractionController)
                    interactionController = value;
                buildingInteractionController = value;
            }
        }

        /// <summary>
        /// Gets or sets the controller that changes the built region.
        /// </summary>
        public IInteractionController TransformInteractionController
        {
            get { return transformInteractionController; }
            set { transformInteractionController = value; }
        }

        /// <summary>
        /// Gets the transform controllers the region can be changed by, each with its name.
        /// </summary>
        public NamedInteractionControllers AvailableTransformInteractionControllers
        {
            get { return availableTransformInteractionControllers; }
        }

        /// <summary>
        /// Gets or sets the active interaction controller.
        /// </summary>
        public IInteractionController InteractionController
        {
            get { return interactionController; }
            set { interactionController = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public int PointCount
        {
            get { return points.Count; }
        }

        public PointF GetPoint(int index)
        {
            return points[index];
        }

        public void SetPoint(int index, PointF newValue)
        {
            points[index] = newValue;
            OnStateChanged(EventArgs.Empty);
        }

        public void CopyPointsTo(PointF[] array)
        {
            points.CopyTo(array);
        }

        public void SetPoints(PointF[] newPoints)
        {
            points.Clear();
            points.AddRange(newPoints);
            OnStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns a new empty region of the same kind.
        /// </summary>
        public abstract SelectionRegionBase CreateInstance();

        /// <summary>
        /// Removes the points of the region.
        /// </summary>
        public virtual void Reset()
        {
            points.Clear();
        }

        /// <summary>
        /// Returns the transform from the region (image) coordinates to the coordinates of the viewer.
        /// </summary>
        public virtual PointFTransform GetPointTransform(ImageViewer viewer)
        {
            return new PointFInvertibleTransform(
                PointFAffineTransform.FromMatrix(viewer.ViewerState.GetTransformToViewer()),
                PointFAffineTransform.FromMatrix(viewer.ViewerState.GetTransformToImage()));
        }

        /// <summary>
        /// Puts the outline of the region, in region coordinates, into the path.
        /// </summary>
        protected abstract void DrawOnGraphicsPath(GraphicsPath path);

        /// <summary>
        /// Returns whether the point (region coordinates) is inside the outline.
        /// </summary>
        public bool IsPointOnObject(float x, float y)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                DrawOnGraphicsPath(path);
                return path.IsVisible(x, y);
            }
        }

        /// <summary>
        /// Returns the bounding box of the points.
        /// </summary>
        public RectangleF GetBoundingBox()
        {
            if (points.Count == 0)
                return RectangleF.Empty;
            return ColorConversion.GeometryHelper.GetBoundingRect(points.ToArray());
        }

        /// <summary>
        /// Returns the bounding box of the outline in viewer coordinates.
        /// </summary>
        public RectangleF GetDrawingBox(ImageViewer viewer)
        {
            if (points.Count == 0)
                return RectangleF.Empty;
            PointF[] viewerPoints = points.ToArray();
            GetPointTransform(viewer).TransformPoints(viewerPoints);
            return ColorConversion.GeometryHelper.GetBoundingRect(viewerPoints);
        }

        /// <summary>
        /// Draws the outline in the viewer.
        /// </summary>
        public void Draw(ImageViewer viewer, Graphics g)
        {
            if (!isVisible)
                return;
            using (GraphicsPath path = new GraphicsPath())
            {
                DrawOnGraphicsPath(path);
                PointFTransform transform = GetPointTransform(viewer);
                if (path.PointCount == 0)
                    return;
                PointF[] pathPoints = path.PathPoints;
                transform.TransformPoints(pathPoints);
                using (GraphicsPath viewerPath = new GraphicsPath(pathPoints, path.PathTypes))
                    g.DrawPath(SystemPens.ControlText, viewerPath);
            }
        }

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        protected virtual void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        /// <summary>
        /// Occurs when the points of the region are changed.
        /// </summary>
        public event EventHandler StateChanged;
    }

    /// <summary>
    /// Interaction controllers listed with their names, in the order they are added.
    /// </summary>
    public class NamedInteractionControllers : List<KeyValuePair<string, IInteractionController>>
    {
        public void Add(string name, IInteractionController controller)
        {
            Add(new KeyValuePair<string, IInteractionController>(name, controller));
        }
    }
}
