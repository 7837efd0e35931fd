using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The area of the bounding box of an interactive object: <see cref="Points"/> are its four corners in the
    /// viewer (clockwise from the top-left one), which the interaction controller places; a point in the box is on
    /// the area; the box is drawn, while the area is visible, in the style of <see cref="DrawStyle"/>.
    /// </summary>
    public partial class InteractiveObjectBoundingBoxArea : InteractiveObjectArea
    {
        InteractionAreaDrawingStyle drawStyle;
        PointF[] points = new PointF[4];

        public InteractiveObjectBoundingBoxArea(string interactionName, IInteractiveObject interactiveObject, InteractionAreaType areaType, Cursor cursor)
            : base(interactionName, interactiveObject, areaType, cursor)
        {
        }

        protected InteractiveObjectBoundingBoxArea(string interactionName)
            : base(interactionName)
        {
        }

        /// <summary>
        /// Gets or sets the style the box is drawn in.
        /// </summary>
        public InteractionAreaDrawingStyle DrawStyle
        {
            get { return drawStyle; }
            set { drawStyle = value; }
        }

        /// <summary>
        /// Gets the corners of the box in the viewer.
        /// </summary>
        public PointF[] Points
        {
            get { return points; }
        }

        /// <summary>
        /// Determines whether the point (viewer coordinates) is in the box.
        /// </summary>
        public override bool IsPointOnArea(ImageViewer viewer, int x, int y)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddPolygon(points);
                return path.IsVisible(x, y);
            }
        }

        /// <summary>
        /// Draws the bounding box in the viewer: with a raised border when embossed, else filled with
        /// <see cref="InteractionArea.FillBrush"/> and outlined with <see cref="InteractionArea.BorderPen"/>.
        /// </summary>
        public override void Draw(ImageViewer viewer, Graphics g)
        {
            if (!IsVisible)
                return;
            PointF[] corners = points;
            if (drawStyle == InteractionAreaDrawingStyle.Embossed)
            {
                float left = corners[0].X, top = corners[0].Y, right = corners[0].X, bottom = corners[0].Y;
                foreach (PointF corner in corners)
                {
                    left = System.Math.Min(left, corner.X);
                    top = System.Math.Min(top, corner.Y);
                    right = System.Math.Max(right, corner.X);
                    bottom = System.Math.Max(bottom, corner.Y);
                }
                ControlPaint.DrawBorder3D(g, Rectangle.Round(RectangleF.FromLTRB(left, top, right, bottom)), Border3DStyle.Raised);
                return;
            }
            if (FillBrush != null)
                g.FillPolygon(FillBrush, corners);
            if (BorderPen != null)
                g.DrawPolygon(BorderPen, corners);
        }

        public override InteractionArea Clone()
        {
            InteractiveObjectBoundingBoxArea area = new InteractiveObjectBoundingBoxArea(InteractionName);
            CopyTo(area);
            return area;
        }

        protected override void CopyTo(InteractionArea area)
        {
            base.CopyTo(area);
            InteractiveObjectBoundingBoxArea boxArea = (InteractiveObjectBoundingBoxArea)area;
            boxArea.drawStyle = drawStyle;
            boxArea.points = (PointF[])points.Clone();
        }
    }
}
