using System.Drawing;
using System.Drawing.Drawing2D;

namespace Vintasoft.Imaging.UI.VisualTools.GraphicObjects
{
    /// <summary>
    /// Represents an ellipse graphic object.
    /// </summary>
    public class EllipticalGraphicObject : RectangularGraphicObject
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="EllipticalGraphicObject"/> class.
        /// </summary>
        public EllipticalGraphicObject()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="EllipticalGraphicObject"/> class.
        /// </summary>
        /// <param name="rect">Ellipse rectangle.</param>
        public EllipticalGraphicObject(RectangleF rect)
            : base(rect)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="EllipticalGraphicObject"/> class.
        /// </summary>
        /// <param name="rect">Ellipse rectangle.</param>
        /// <param name="pen">The pen object,
        /// which color is used for ellipse drawing.</param>
        public EllipticalGraphicObject(RectangleF rect, Pen pen)
            : base(rect, pen)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see 
        /// cref="EllipticalGraphicObject"/> class.
        /// </summary>
        /// <param name="rect">Ellipse rectangle.</param>
        /// <param name="pen">The pen object,
        /// which color is used for ellipse drawing.</param>
        /// <param name="brush">The brush object, that is used for ellipse filling.</param>
        public EllipticalGraphicObject(RectangleF rect, Pen pen, Brush brush)
            : base(rect, pen, brush)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns <b>true</b> if the specified point is located on the object and <b>false</b>
        /// if the specified point is not located on the object.
        /// </summary>
        /// <param name="x">X-coordinate of point.</param>
        /// <param name="y">Y-coordinate of point.</param>
        public override bool IsPointOnObject(float x, float y)
        {
            // The path is rebuilt from the current rectangle on each call and disposed afterwards,
            // so hit testing always follows the latest bounds.
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(Rectangle);
                // The outline is tested against the pen's width, so a thick pen widens the hit
                // zone beyond the geometric ellipse; without a pen only the filled interior can be
                // hit.
                if (Pen != null && path.IsOutlineVisible(x, y, Pen))
                    return true;
                // The interior counts as a hit only when a brush exists, so an unfilled ellipse is
                // hit only on its outline and never through its middle.
                if (Brush != null && path.IsVisible(x, y))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Draws the object.
        /// </summary>
        /// <param name="viewer">Image viewer where the object is rendered.</param>
        /// <param name="g">Graphics on which the object is rendered
        /// in DocumentSpace of ImageViewer.</param>
        public override void DrawInObjectSpace(ImageViewer viewer, Graphics g)
        {
            RectangleF rect = Rectangle;
            // An empty rectangle draws nothing, which avoids passing a zero-size ellipse to GDI+.
            if (!Rectangle.IsEmpty)
            {
                // The fill is drawn before the outline so the brush never covers the pen's stroke.
                if (Brush != null)
                    g.FillEllipse(Brush, Rectangle);
                if (Pen != null)
                    g.DrawEllipse(Pen, Rectangle);
            }
        }

        /// <summary>
        /// Returns a copy of the graphics object.
        /// </summary>
        /// <returns>The copy of the graphics object.</returns>
        public override object Clone()
        {
            // The copy starts from the parameterless constructor; CopyTo must carry over the
            // rectangle, pen and brush for the clone to match.
            EllipticalGraphicObject copyObj = new EllipticalGraphicObject();
            CopyTo(copyObj);
            return copyObj;
        }

        #endregion

    }
}
