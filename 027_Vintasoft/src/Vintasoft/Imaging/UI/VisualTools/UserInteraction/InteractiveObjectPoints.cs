using System;
using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interactive object seen as a point-based one, so that its controllers share the base of the point-based
    /// controllers; the subclass says what its points are.
    /// </summary>
    internal abstract class InteractiveObjectPoints : IPointBasedInteractiveObject
    {
        IInteractiveObject interactiveObject;

        protected InteractiveObjectPoints(IInteractiveObject interactiveObject)
        {
            this.interactiveObject = interactiveObject;
        }

        public abstract int PointCount { get; }

        public abstract PointF GetPoint(int index);

        public abstract void SetPoint(int index, PointF newValue);

        public void CopyPointsTo(PointF[] points)
        {
            for (int i = 0; i < PointCount; i++)
                points[i] = GetPoint(i);
        }

        public virtual void SetPoints(PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
                SetPoint(i, points[i]);
        }

        public IInteractionController InteractionController
        {
            get { return interactiveObject.InteractionController; }
            set { interactiveObject.InteractionController = value; }
        }

        public bool IsVisible
        {
            get { return interactiveObject.IsVisible; }
            set { interactiveObject.IsVisible = value; }
        }

        public Utils.PointFTransform GetPointTransform(ImageViewer viewer)
        {
            return interactiveObject.GetPointTransform(viewer);
        }

        public bool IsPointOnObject(float x, float y)
        {
            return interactiveObject.IsPointOnObject(x, y);
        }

        public RectangleF GetBoundingBox()
        {
            return interactiveObject.GetBoundingBox();
        }

        public RectangleF GetDrawingBox(ImageViewer viewer)
        {
            return interactiveObject.GetDrawingBox(viewer);
        }

        public void Draw(ImageViewer viewer, Graphics g)
        {
            interactiveObject.Draw(viewer, g);
        }

        public event EventHandler StateChanged
        {
            add { interactiveObject.StateChanged += value; }
            remove { interactiveObject.StateChanged -= value; }
        }
    }

    /// <summary>
    /// A rectangular interactive object seen as a point-based one: its two points are the corners (x0, y0) and
    /// (x1, y1) of its rectangle.
    /// </summary>
    internal class RectangularObjectPoints : InteractiveObjectPoints
    {
        IRectangularInteractiveObject rectangularObject;

        internal RectangularObjectPoints(IRectangularInteractiveObject rectangularObject)
            : base(rectangularObject)
        {
            this.rectangularObject = rectangularObject;
        }

        public override int PointCount
        {
            get { return 2; }
        }

        public override PointF GetPoint(int index)
        {
            double x0, y0, x1, y1;
            rectangularObject.GetRectangle(out x0, out y0, out x1, out y1);
            return index == 0 ? new PointF((float)x0, (float)y0) : new PointF((float)x1, (float)y1);
        }

        public override void SetPoint(int index, PointF newValue)
        {
            PointF[] points = new PointF[2];
            CopyPointsTo(points);
            points[index] = newValue;
            SetPoints(points);
        }

        public override void SetPoints(PointF[] points)
        {
            rectangularObject.SetRectangle(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }
    }

    /// <summary>
    /// A sliders-based interactive object seen as a point-based one: a point for each slider, at its value (0 to 1)
    /// on the way from the least to the greatest place of the slider; a point set is put at the nearest place on
    /// that way.
    /// </summary>
    internal class SliderPoints : InteractiveObjectPoints
    {
        ISlidersBasedInteractiveObject slidersObject;

        internal SliderPoints(ISlidersBasedInteractiveObject slidersObject)
            : base(slidersObject)
        {
            this.slidersObject = slidersObject;
        }

        public override int PointCount
        {
            get { return slidersObject.SliderCount; }
        }

        public override PointF GetPoint(int index)
        {
            PointF min, max;
            slidersObject.GetSliderRange(index, out min, out max);
            float value = slidersObject.GetSliderValue(index);
            return new PointF(min.X + (max.X - min.X) * value, min.Y + (max.Y - min.Y) * value);
        }

        public override void SetPoint(int index, PointF newValue)
        {
            PointF min, max;
            slidersObject.GetSliderRange(index, out min, out max);
            float dx = max.X - min.X, dy = max.Y - min.Y;
            float lengthSquared = dx * dx + dy * dy;
            float value = lengthSquared == 0 ? 0 : ((newValue.X - min.X) * dx + (newValue.Y - min.Y) * dy) / lengthSquared;
            slidersObject.SetSliderValue(index, Math.Max(0, Math.Min(1, value)));
        }
    }
}
