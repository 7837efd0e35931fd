using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Data structure that specifies a particular view of the PDF document,
    /// consisting of the location of the upper-left corner of the target page on the screen
    /// and the zoom factor to apply to the page.
    /// </summary>
    public sealed class PdfDestinationXYZ : PdfDestinationBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationXYZ"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        public PdfDestinationXYZ(PdfDocument document, PdfPage page)
            : base(document, page, PdfDestinationType.XYZoom)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationXYZ"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        /// <param name="location">The location of the upper-left corner of the target page on the screen.</param>
        /// <param name="zoom">The zoom factor to apply to the page.</param>
        public PdfDestinationXYZ(PdfDocument document, PdfPage page, PointF location, float zoom)
            : this(document, page, location)
        {
            // Chains through the location constructor, so Left and Top are stored before Zoom goes
            // into slot 2.
            this.Zoom = zoom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationXYZ"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        /// <param name="location">The location of the upper-left corner of the target page on the screen.</param>
        public PdfDestinationXYZ(PdfDocument document, PdfPage page, PointF location)
            : this(document, page)
        {
            this.Location = location;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationXYZ"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="basicObject">Basic PDF object.</param>
        internal PdfDestinationXYZ(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Location of the upper-left corner of the target page on the screen.
        /// </summary>
        public PointF Location
        {
            get
            {
                // Read back from coordinate slots 0 and 1, so the point always matches what Left
                // and Top return.
                return new PointF(this.Left, this.Top);
            }
            set
            {
                // Writes slot 0 before slot 1; the order stays Left, Top, Zoom whichever property
                // is set.
                this.Left = value.X;
                this.Top = value.Y;
            }
        }

        /// <summary>
        /// Left coordinate of the target page on the screen.
        /// </summary>
        public float Left
        {
            get
            {
                // Slot 0 holds Left; Top is in slot 1 and Zoom in slot 2.
                return GetCoordinate(0);
            }
            set
            {
                SetCoordinate(0, value);
            }
        }

        /// <summary>
        /// Top coordinate of the target page on the screen.
        /// </summary>

        public float Top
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
        /// Zoom factor to apply to the page.
        /// </summary>
        public float Zoom
        {
            get
            {
                // Zoom shares the coordinate array with Left and Top in slot 2, so code reading
                // the raw slots must keep this order.
                return GetCoordinate(2);
            }
            set
            {
                SetCoordinate(2, value);
            }
        }

        #endregion
    }
}
