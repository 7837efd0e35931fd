using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interaction area around a point (a handle): hit within <see cref="InteractionRadius"/> of
    /// <see cref="Location"/>, drawn as a circle.
    /// </summary>
    public class InteractionPoint : InteractionArea
    {
        PointF location;
        float interactionRadius = 4;

        public InteractionPoint(string interactionName)
            : base(interactionName)
        {
        }

        public InteractionPoint(string interactionName, Cursor cursor)
            : base(interactionName)
        {
            this.Cursor = cursor;
        }

        /// <summary>
        /// Gets or sets the point, in viewer coordinates.
        /// </summary>
        public PointF Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Gets or sets the distance from the point that still hits it.
        /// </summary>
        public float InteractionRadius
        {
            get { return interactionRadius; }
            set { interactionRadius = value; }
        }

        /// <summary>
        /// Returns the square around the point that the point is drawn in.
        /// </summary>
        protected RectangleF GetDrawingRect()
        {
            return new RectangleF(location.X - interactionRadius, location.Y - interactionRadius, interactionRadius * 2, interactionRadius * 2);
        }

        public override bool IsPointOnArea(ImageViewer viewer, int x, int y)
        {
            float dx = x - location.X;
            float dy = y - location.Y;
            return dx * dx + dy * dy <= interactionRadius * interactionRadius;
        }

        public override void Draw(ImageViewer viewer, Graphics g)
        {
            RectangleF rect = GetDrawingRect();
            if (FillBrush != null)
                g.FillEllipse(FillBrush, rect);
            if (BorderPen != null)
                g.DrawEllipse(BorderPen, rect);
        }

        public override InteractionArea Clone()
        {
            InteractionPoint point = new InteractionPoint(InteractionName);
            CopyTo(point);
            return point;
        }

        protected override void CopyTo(InteractionArea area)
        {
            base.CopyTo(area);
            InteractionPoint point = (InteractionPoint)area;
            point.location = location;
            point.interactionRadius = interactionRadius;
        }
    }
}
