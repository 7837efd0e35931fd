using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction.GraphicObjects;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.UI.VisualTools.GraphicObjects
{
    /// <summary>
    /// A graphic object drawn in a rectangle of its own space: filled with <see cref="Brush"/>, outlined with
    /// <see cref="Pen"/>. <see cref="PointTransform"/> takes the object space to the viewer; without it the object
    /// space is the space of the image, so the object moves with the image.
    /// </summary>
    public class RectangularGraphicObject : GraphicObject, ICloneable
    {
        RectangleF rectangle;
        Pen pen;
        Brush brush;
        PointFTransform pointTransform;
        bool isVisible = true;

        public RectangularGraphicObject()
        {
        }

        public RectangularGraphicObject(RectangleF rect)
        {
            rectangle = rect;
        }

        public RectangularGraphicObject(RectangleF rect, Pen pen)
            : this(rect)
        {
            this.pen = pen;
        }

        public RectangularGraphicObject(RectangleF rect, Pen pen, Brush brush)
            : this(rect, pen)
        {
            this.brush = brush;
        }

        /// <summary>
        /// Gets or sets the rectangle of the object, in the object space.
        /// </summary>
        public RectangleF Rectangle
        {
            get { return rectangle; }
            set
            {
                rectangle = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        public Pen Pen
        {
            get { return pen; }
            set
            {
                pen = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        public Brush Brush
        {
            get { return brush; }
            set
            {
                brush = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the transform from the object space to the viewer; null: the object space is the image space.
        /// </summary>
        public PointFTransform PointTransform
        {
            get { return pointTransform; }
            set
            {
                pointTransform = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        public override bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible == value)
                    return;
                isVisible = value;
                OnStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The object has no interaction controller, so it gives no interaction transform.
        /// </summary>
        public override InteractiveObjectPointTransform GetPointTransform(ImageViewer viewer)
        {
            return null;
        }

        /// <summary>
        /// Returns whether the point of the object space is on the outline (with a pen) or inside (with a brush).
        /// </summary>
        public override bool IsPointOnObject(float x, float y)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddRectangle(rectangle);
                if (pen != null && path.IsOutlineVisible(x, y, pen))
                    return true;
                return brush != null && path.IsVisible(x, y);
            }
        }

        public override RectangleF GetBoundingBox()
        {
            return rectangle;
        }

        /// <summary>
        /// Returns the box the object takes in the viewer.
        /// </summary>
        public override RectangleF GetDrawingBox(ImageViewer viewer)
        {
            PointF[] corners =
            {
                new PointF(rectangle.Left, rectangle.Top), new PointF(rectangle.Right, rectangle.Top),
                new PointF(rectangle.Right, rectangle.Bottom), new PointF(rectangle.Left, rectangle.Bottom)
            };
            GetViewerTransform(viewer).TransformPoints(corners);
            float left = Math.Min(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[2].X, corners[3].X));
            float top = Math.Min(Math.Min(corners[0].Y, corners[1].Y), Math.Min(corners[2].Y, corners[3].Y));
            float right = Math.Max(Math.Max(corners[0].X, corners[1].X), Math.Max(corners[2].X, corners[3].X));
            float bottom = Math.Max(Math.Max(corners[0].Y, corners[1].Y), Math.Max(corners[2].Y, corners[3].Y));
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// Draws the object on the graphics of the viewer: the object space is taken to the viewer, then the object
        /// is drawn in it.
        /// </summary>
        public override void Draw(ImageViewer viewer, Graphics g)
        {
            if (!isVisible)
                return;
            PointFTransform transform = GetViewerTransform(viewer);
            PointF[] basis = { transform.TransformPoint(new PointF(0, 0)), transform.TransformPoint(new PointF(1, 0)), transform.TransformPoint(new PointF(0, 1)) };
            GraphicsState state = g.Save();
            using (Matrix matrix = new Matrix(new RectangleF(0, 0, 1, 1), basis))
                g.MultiplyTransform(matrix);
            DrawInObjectSpace(viewer, g);
            g.Restore(state);
        }

        /// <summary>
        /// Draws the object in its own space.
        /// </summary>
        public virtual void DrawInObjectSpace(ImageViewer viewer, Graphics g)
        {
            if (rectangle.IsEmpty)
                return;
            if (brush != null)
                g.FillRectangle(brush, rectangle);
            if (pen != null)
                g.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public virtual object Clone()
        {
            RectangularGraphicObject copy = new RectangularGraphicObject();
            CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Copies the rectangle, pen, brush, transform and visibility to the object.
        /// </summary>
        protected virtual void CopyTo(RectangularGraphicObject target)
        {
            target.rectangle = rectangle;
            target.pen = pen;
            target.brush = brush;
            target.pointTransform = pointTransform;
            target.isVisible = isVisible;
        }

        PointFTransform GetViewerTransform(ImageViewer viewer)
        {
            if (pointTransform != null)
                return pointTransform;
            return PointFAffineTransform.FromMatrix(viewer.ViewerState.GetTransformToViewer());
        }
    }
}
