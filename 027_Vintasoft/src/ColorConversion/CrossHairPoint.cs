using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace ColorConversion
{
	#region CrossHairPoint

	/// <summary>
	/// Represents the control crosshair cursor area.
	/// </summary>
	internal class CrossHairPoint : InteractionPoint
	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CrossHairPoint"/> class.
		/// </summary>
		/// <param name="interactionName">The name of the new interaction.</param>
		internal CrossHairPoint(string interactionName)
			: base(interactionName, Cursors.Cross)
		{
		}

		#endregion



		#region Methods

        /// <summary>
        /// Draws this control area using specified graphics.
        /// </summary>
        /// <param name="viewer">The image viewer.</param>
        /// <param name="g">The graphics to use for drawing.</param>
        public override void Draw(ImageViewer viewer, Graphics g)
        {
            RectangleF rect = GetDrawingRect();
            // The filled circle is optional: with no fill brush only the two crossing lines are
            // drawn.
            if (this.FillBrush != null)
                g.FillEllipse(FillBrush, rect);

            // The vertical line runs through the horizontal centre from top to bottom edge; a rect
            // at (10, 20) sized 8 by 8 gives a line from (14, 20) to (14, 28).
            PointF startPoint = new PointF(rect.X + rect.Width / 2, rect.Y);
            PointF endPoint = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height);

            g.DrawLine(BorderPen, startPoint, endPoint);

            // The horizontal line runs through the vertical centre from left to right edge, so
            // both lines cross at the centre of the drawing rectangle.
            startPoint = new PointF(rect.X, rect.Y + rect.Height / 2);
            endPoint = new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2);

            g.DrawLine(BorderPen, startPoint, endPoint);
        }

		/// <summary>
		/// Returns the copy of this <see cref="InteractionArea"/> object.
		/// </summary>
		public override InteractionArea Clone()
		{
			// The clone is built through the internal constructor, which always sets the cross
			// cursor; other values come from CopyTo.
			CrossHairPoint clonedObject = new CrossHairPoint(this.InteractionName);
			this.CopyTo(clonedObject);

			return clonedObject;
		}

		#endregion

	}

    #endregion

}
