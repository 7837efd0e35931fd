using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Width of the page fits the window.
    /// </summary>
    public sealed class PdfDestinationFitHorizontal : PdfDestinationBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitHorizontal"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        public PdfDestinationFitHorizontal(PdfDocument document, PdfPage page)
            : base(document, page, PdfDestinationType.FitHorizontal)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitHorizontal"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="basicObject">Basic PDF object.</param>
        internal PdfDestinationFitHorizontal(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Top coordinate of the target page which must be placed at the top edge of the window.
        /// </summary>
        public float Top
        {
            // This destination has a single coordinate, so Top uses slot 0, not slot 1 as in
            // PdfDestinationXYZ.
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
