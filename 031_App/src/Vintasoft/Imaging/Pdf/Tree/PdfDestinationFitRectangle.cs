using System;
using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Entire rectangle of the target page fits into the window.
    /// </summary>
    public sealed class PdfDestinationFitRectangle : PdfDestinationBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitRectangle"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        public PdfDestinationFitRectangle(PdfDocument document, PdfPage page)
            : base(document, page, PdfDestinationType.FitRectangle)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitRectangle"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        /// <param name="destRect">Rectangle on target page that must fit into the window.</param>
        public PdfDestinationFitRectangle(PdfDocument document, PdfPage page, RectangleF destRect)
            : this(document, page)
        {
            this.Rectangle = destRect;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitRectangle"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="basicObject">Basic PDF object.</param>
        internal PdfDestinationFitRectangle(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Rectangle on target page that must fit into the window.
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                // Taking min and max gives a positive size even when stored edges are swapped; for
                // example Left 200, Right 50, Bottom 700, Top 100 gives (50, 100, 150, 600).
                float x = Math.Min(this.Left, this.Right);
                float y = Math.Min(this.Top, this.Bottom);
                float width = Math.Max(this.Left, this.Right) - x;
                float height = Math.Max(this.Top, this.Bottom) - y;
                return new RectangleF(x, y, width, height);
            }
            set
            {
                // Slot order is Left, Bottom, Right, Top (0 to 3); a RectangleF's Top is its
                // smaller Y, which is the lower edge in page space, so it is stored as Bottom and
                // its Bottom as Top, and the getter's min/max then absorbs any Y-axis flip.
                this.Left = value.Left;
                this.Right = value.Right;
                this.Bottom = value.Top;
                this.Top = value.Bottom;
            }
        }

        /// <summary>
        /// Left X coordinate of the target page rectangle whose specified edge must coincide
        /// with the left edge of the window.
        /// </summary>
        public float Left
        {
            get
            {
                // Slot 0 is Left; Bottom, Right and Top follow in slots 1, 2 and 3.
                return GetCoordinate(0);
            }
            set
            {
                SetCoordinate(0, value);
            }
        }

        /// <summary>
        /// Bottom Y coordinate of the target page rectangle whose specified edge must coincide
        /// with the bottom edge of the window.
        /// </summary>
        public float Bottom
        {
            get
            {
                return GetCoordinate(1);
            }
            set
            {
                SetCoordinate(1, value);
            }
        }

        /// <summary>
        /// Right X coordinate of the target page rectangle whose specified edge must coincide
        /// with the right edge of the window.
        /// </summary>
        public float Right
        {
            get
            {
                // Right is slot 2, after Bottom; it does not sit next to Left.
                return GetCoordinate(2);
            }
            set
            {
                SetCoordinate(2, value);
            }
        }

        /// <summary>
        /// Top Y coordinate of the target page rectangle whose specified edge must coincide
        /// with the top edge of the window.
        /// </summary>
        public float Top
        {
            get
            {
                return GetCoordinate(3);
            }
            set
            {
                SetCoordinate(3, value);
            }
        }

        #endregion
    }
}
