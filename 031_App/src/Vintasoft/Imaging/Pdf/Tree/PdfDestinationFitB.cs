using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Entire rectangle bounding all of the valid content (content graphics objects and <b>Annots</b>) of
    /// the target page fits into the window.
    /// </summary>
    public sealed class PdfDestinationFitB : PdfDestinationBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitB"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="page">PDF page.</param>
        public PdfDestinationFitB(PdfDocument document, PdfPage page)
            : base(document, page, PdfDestinationType.FitBBox)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationFitB"/> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="basicObject">Basic PDF object.</param>
        internal PdfDestinationFitB(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion
    }
}
