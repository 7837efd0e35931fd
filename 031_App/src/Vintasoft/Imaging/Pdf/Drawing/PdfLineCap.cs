using System;
using System.Drawing;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// A line ending (arrow, square, circle ...) drawn at an end of an open line.
    /// </summary>
    /// <remarks>
    /// The shape is given in cap space: x runs from the end point (0) back along the line
    /// (1 = the width of the cap), y runs across the line (from -0.5 to 0.5 = the height of the cap).
    /// </remarks>
    public partial class PdfLineCap
    {

        #region Fields

        PointF[] _shape;

        bool _isClosed;

        SizeF _size;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfLineCap"/> class.
        /// </summary>
        /// <param name="shape">The points of the shape in cap space.</param>
        /// <param name="isClosed">Whether the shape is a closed (fillable) figure.</param>
        /// <param name="size">The size of the cap in user space units.</param>
        public PdfLineCap(PointF[] shape, bool isClosed, SizeF size)
        {
            _shape = shape;
            _isClosed = isClosed;
            _size = size;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the shape is a closed figure.
        /// </summary>
        public bool IsClosed
        {
            get { return _isClosed; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the shape placed at the end of a line.
        /// </summary>
        /// <param name="end">The end point of the line.</param>
        /// <param name="previous">The point before the end point.</param>
        internal PointF[] GetPoints(PointF end, PointF previous)
        {
            double dx = previous.X - end.X;
            double dy = previous.Y - end.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (length == 0)
            {
                dx = 1;
                dy = 0;
            }
            else
            {
                dx /= length;
                dy /= length;
            }
            PointF[] result = new PointF[_shape.Length];
            for (int i = 0; i < _shape.Length; i++)
            {
                double along = _shape[i].X * _size.Width;
                double across = _shape[i].Y * _size.Height;
                result[i] = new PointF(
                    (float)(end.X + dx * along - dy * across),
                    (float)(end.Y + dy * along + dx * across));
            }
            return result;
        }

        #endregion

    }
}
