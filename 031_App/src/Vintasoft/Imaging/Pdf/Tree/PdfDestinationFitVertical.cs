using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Height of the page fits the window.
    /// </summary>
    public sealed class PdfDestinationFitVertical : PdfDestinationBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitVertical"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        public PdfDestinationFitVertical(PdfDocument document, PdfPage page)
            : base(document, page, PdfDestinationType.FitVertical)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitVertical"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="basicObject">Basic PDF object.</param>
        internal PdfDestinationFitVertical(PdfDocument document, PdfBasicObject basicObject)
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
            // This destination has a single coordinate, so Left uses slot 0, the same slot as Top
            // in the horizontal fit.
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
