using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Height of the rectangle bounding all of the valid content (content graphics objects and <b>Annots</b>)
    /// of the target page fits into the window.
    /// </summary>
    public sealed class PdfDestinationFitBVertical : PdfDestinationBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitBVertical"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        public PdfDestinationFitBVertical(PdfDocument document, PdfPage page)
            : base(document, page, PdfDestinationType.FitBBoxVertical)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitBVertical"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="basicObject">Basic PDF object.</param>
        internal PdfDestinationFitBVertical(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Left coordinate of the target page which must be placed at the left edge of the window.
        /// </summary>
        public float Left
        {
            // Only one coordinate is kept, so Left lives in slot 0, as in
            // PdfDestinationFitVertical.
            get
            {
                return GetCoordinate(0);
            }
            set
            {
                SetCoordinate(0, value);
            }
        }

        #endregion
    }
}
