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
        bool isEnabled = true;

        public InteractionPoint(string interactionName)
            : base(interactionName)
        {
        }

        public InteractionPoint(string interactionName, Cursor cursor)
            : base(interactionName)
        {
            this.Cursor = cursor;
        }

        public InteractionPoint(string interactionName, Cursor cursor, Color fillColor)
            : this(interactionName, cursor)
        {
            FillColor = fillColor;
        }

        /// <summary>
        /// Gets or sets whether the point takes interaction (a point that is not enabled is never hit).
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the colour the point is filled with (the colour of <see cref="InteractionArea.FillBrush"/>).
        /// </summary>
        public Color FillColor
        {
            get
            {
                SolidBrush brush = FillBrush as SolidBrush;
                return brush == null ? Color.Empty : brush.Color;
            }
            set { FillBrush = new SolidBrush(value); }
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
            if (!isEnabled)
                return false;
            float dx = x - location.X;
            float dy = y - location.Y;
            return dx * dx + dy * dy <= interactionRadius * interactionRadius;
        }

        public override void Draw(ImageViewer viewer, Graphics g)
        {
            if (!IsVisible)
                return;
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
            point.isEnabled = isEnabled;
        }
    }
}
