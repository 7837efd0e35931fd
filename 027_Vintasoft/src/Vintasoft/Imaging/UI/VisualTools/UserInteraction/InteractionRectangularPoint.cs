using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Interaction point that draws as rectangle.
    /// </summary>
    public class InteractionRectangularPoint : InteractionPoint
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionRectangularPoint"/> class.
        /// </summary>
        /// <param name="interactionName">Name of the interaction.</param>
        /// <param name="cursor">The cursor.</param>
        public InteractionRectangularPoint(string interactionName, Cursor cursor)
            : base(interactionName, cursor)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionRectangularPoint"/> class.
        /// </summary>
        /// <param name="interactionName">Name of the interaction.</param>
        public InteractionRectangularPoint(string interactionName)
            : base(interactionName)
        {
            
        }

        #endregion




        #region Methods

        /// <summary>
        /// Performs interaction area drawing.
        /// </summary>
        public override void Draw(ImageViewer viewer, Graphics g)
        {
            if (!IsVisible)
                return;
            // Rounding snaps the handle to whole pixels so fill and border line up; the result is
            // widened back to RectangleF for the float overloads.
            RectangleF rect = Rectangle.Round(GetDrawingRect());
            if (FillBrush != null)
                g.FillRectangle(FillBrush, rect);
            // Fill and border are each optional, and when both are set the border is drawn over
            // the fill.
            if (BorderPen != null)
                g.DrawRectangle(BorderPen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Determines whether the point with the specified coordinates is on the area.
        /// </summary>
        /// <param name="viewer">The viewer.</param>
        /// <param name="x">The X location of the point.</param>
        /// <param name="y">An Y location of the point.</param>
        /// <returns>
        /// true - point with specified coordinates is on the area; otherwise, false.
        /// </returns>
        public override bool IsPointOnArea(ImageViewer viewer, int x, int y)
        {
            // The hit square is centered on Location with side twice the radius, e.g. Location
            // (10,10) and radius 4 give 6..14 on each axis.
            RectangleF rect =
                new RectangleF(Location.X - InteractionRadius, Location.Y - InteractionRadius, 
                InteractionRadius * 2, InteractionRadius * 2);
            // A zero or negative radius gives an empty or inverted rectangle, so a handle without
            // a radius can never be hit.
            return rect.Width > 0 && rect.Height > 0 &&  rect.Contains(x, y);
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override InteractionArea Clone()
        {
            // Only the name goes through the constructor; CopyTo carries over the remaining state.
            var interactionArea = new InteractionRectangularPoint(InteractionName);
            CopyTo(interactionArea);
            return interactionArea;
        }
        #endregion
    }
}
