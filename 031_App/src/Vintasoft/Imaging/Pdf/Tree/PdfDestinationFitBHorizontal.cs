using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Width of the rectangle bounding all of the valid content (content graphics objects and <b>Annots</b>)
    /// of the target page fits into the window.
    /// </summary>
    public sealed class PdfDestinationFitBHorizontal : PdfDestinationBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitBHorizontal"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        public PdfDestinationFitBHorizontal(PdfDocument document, PdfPage page)
            : base(document, page, PdfDestinationType.FitBBoxHorizontal)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitBHorizontal"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="basicObject">Basic PDF object.</param>
        internal PdfDestinationFitBHorizontal(PdfDocument document, PdfBasicObject basicObject)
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
            // Only one coordinate is kept, so Top lives in slot 0, as in
            // PdfDestinationFitHorizontal, not in the XYZ layout.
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
