using System;
using System.Drawing;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// A named area of a visual tool that the user interacts with (moves, clicks, hovers); the subclasses give
    /// its shape (hit test) and drawing.
    /// </summary>
    public abstract class InteractionArea
    {
        string interactionName;
        InteractionAreaType interactionAreaType;
        Cursor cursor;
        Brush fillBrush;
        Pen borderPen;
        bool isVisible = true;

        protected InteractionArea(string interactionName)
            : this(interactionName, InteractionAreaType.Movable)
        {
        }

        protected InteractionArea(string interactionName, InteractionAreaType interactionAreaType)
        {
            this.interactionName = interactionName;
            this.interactionAreaType = interactionAreaType;
        }

        /// <summary>
        /// Gets the name of the interaction the area starts.
        /// </summary>
        public string InteractionName
        {
            get { return interactionName; }
        }

        /// <summary>
        /// Gets or sets the kinds of interaction the area takes.
        /// </summary>
        public InteractionAreaType InteractionAreaType
        {
            get { return interactionAreaType; }
            set { interactionAreaType = value; }
        }

        /// <summary>
        /// Gets or sets the cursor shown over the area.
        /// </summary>
        public Cursor Cursor
        {
            get { return cursor; }
            set { cursor = value; }
        }

        /// <summary>
        /// Gets or sets the brush that fills the area, or null.
        /// </summary>
        public Brush FillBrush
        {
            get { return fillBrush; }
            set { fillBrush = value; }
        }

        /// <summary>
        /// Gets or sets the pen of the area border, or null.
        /// </summary>
        public Pen BorderPen
        {
            get { return borderPen; }
            set { borderPen = value; }
        }

        /// <summary>
        /// Gets or sets whether the area is shown (an area that is not shown is not drawn).
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// Determines whether the point (viewer coordinates) is on the area.
        /// </summary>
        public abstract bool IsPointOnArea(ImageViewer viewer, int x, int y);

        /// <summary>
        /// Draws the area; an area with no look of its own draws nothing.
        /// </summary>
        public virtual void Draw(ImageViewer viewer, Graphics g)
        {
        }

        /// <summary>
        /// Returns a copy of the area.
        /// </summary>
        public abstract InteractionArea Clone();

        /// <summary>
        /// Copies the values of this area to the specified area.
        /// </summary>
        protected virtual void CopyTo(InteractionArea area)
        {
            area.interactionName = interactionName;
            area.interactionAreaType = interactionAreaType;
            area.cursor = cursor;
            area.fillBrush = fillBrush;
            area.borderPen = borderPen;
            area.isVisible = isVisible;
        }
    }
}
