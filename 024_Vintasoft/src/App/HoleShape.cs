using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App
{
    /// <summary>
    /// Represents a circle relative hole punch area.
    /// </summary>
    internal class HoleShape : DetectedBlock
    {
        #region Fields

        /// <summary>
        /// Relative size of the found circle size.
        /// </summary>
        double relativeSize;

        /// <summary>
        /// A rectangle in which the circle sizes were fetted.
        /// </summary>
        Rectangle circleRect = Rectangle.Empty;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HoleShape" /> class.
        /// </summary>
        /// <param name="rect">A rectangle in which the circle sizes were fetted.</param>
        /// <param name="relativeSize">Relative size of the found circle size.</param>
        internal HoleShape(Rectangle rect, double relativeSize)
        {
            // remember inital values
            this.circleRect = rect;
            // Unlike the Score setter, the constructor stores relativeSize without clamping it to
            // 0..1.
            this.relativeSize = relativeSize;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the relative size of object.
        /// </summary>
        internal override double Score
        {
            get
            {
                return relativeSize;
            }
            set
            {
                // set relative size
                relativeSize = Math.Max(0, Math.Min(1, value));
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the local area of object.
        /// </summary>
        /// <returns><see cref="Rectangle"/> that represent the area.</returns>
        internal Rectangle GetLocalArea()
        {
            return circleRect;
        }
        /// <summary>
        /// Offsets the object area by specified dimensions.
        /// </summary>
        /// <param name="x">Number of pixels by which to offset
        /// the rectangle horizontally.</param>
        /// <param name="y">Number of pixels by which to offset the
        /// rectangle vertically.</param>
        internal override void Offset(int x, int y)
        {
            // An empty rectangle means no area was set, so offsetting is refused.
            if (circleRect == Rectangle.Empty)
                throw new InvalidOperationException();
            circleRect.Offset(x, y);
        }
        /// <summary>
        /// Fills an interior of hole punch.
        /// </summary>
        /// <param name="graphics">Drawing context.</param>
        /// <param name="brush">Brush, which used to fill an interior of hole punch.</param>
        internal override void Draw(Graphics graphics, Brush brush)
        {
            // create fillet rectangle
            Rectangle fillRect = new Rectangle(circleRect.X - 1, circleRect.Y - 1,
                circleRect.Width + 1, circleRect.Height + 1);

            // fill the hole punch
            graphics.FillEllipse(brush, fillRect);
        }
        /// <summary>
        /// Gets the <see cref="GraphicsPath"/>, which represents the area of
        /// the object.
        /// </summary>
        /// <returns>The <see cref="GraphicsPath"/>, which represents the area of
        /// the object.</returns>
        internal override GraphicsPath ToGraphicsPath()
        {
            // create needed graphics path
            GraphicsPath gPath = new GraphicsPath();

            // Uses the same enlarged rectangle as FillEllipse, so the path matches the painted
            // area.
            Rectangle fillRect = new Rectangle(circleRect.X - 1, circleRect.Y - 1,
                circleRect.Width + 1, circleRect.Height + 1);

            // add ellipse path
            gPath.AddEllipse(fillRect);

            return gPath;
        }

        #endregion
    }
}
