using Vintasoft.Imaging.Pdf.BasicTypes;
using App.Text;
// using Vintasoft.Imaging.Pdf.Tree.Interactive; (no type of this build stands in this namespace)

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Polyline annotation (<see cref="PdfPolygonalAnnotation">PDF polygonal annotation</see>).
    /// </summary>
    public sealed class PdfPolylineAnnotation : PdfPolygonalAnnotation
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPolylineAnnotation" /> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public PdfPolylineAnnotation(PdfPage page)
            : base(page, StringTable.ReadSegment_214008_16())
        {

        }

        /// <summary>
        /// This constructor wraps an existing PDF object and is used when loading the document.
        /// </summary>
        internal PdfPolylineAnnotation(PdfDocument document, PdfBasicObject pdfObject)
            : base(document, pdfObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the start point line ending style.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Start point line ending style.")]
        [System.ComponentModel.DefaultValue(PdfAnnotationLineEndingStyle.None)]
        public PdfAnnotationLineEndingStyle StartPointLineEndingStyle
        {
            get
            {
                // Index 0 of the line-ending pair holds the start style.
                return GetLineEndingStyle(0);
            }
            set
            {
                SetLineEndingStyle(0, value);
            }
        }

        /// <summary>
        /// Gets or sets the end point line ending style.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("End point line ending style.")]
        [System.ComponentModel.DefaultValue(PdfAnnotationLineEndingStyle.None)]
        public PdfAnnotationLineEndingStyle EndPointLineEndingStyle
        {
            get
            {
                // Index 1 of the line-ending pair holds the end style.
                return GetLineEndingStyle(1);
            }
            set
            {
                SetLineEndingStyle(1, value);
            }
        }

        #endregion



        #region Methods

        #region PROTECTED

        /// <summary>
        /// When implemented in derived class, creates default PDF annotation appearance generator.
        /// </summary>
        /// <returns>
        /// An annotation appearance generator.
        /// </returns>
        protected override PdfAnnotationAppearanceGenerator CreateDefaultAppearanceGenerator()
        {
            // A new polyline appearance generator is created on each call, so annotations do not
            // share generator state.
            return new PdfPolylineAnnotationAppearanceGenerator();
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Creates the PDF object by the specified reference.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="obj">The PDF object.</param>
        /// <returns></returns>
        internal override PdfTreeNodeBase CreateTreeNode(PdfDocument document, PdfBasicObject obj)
        {
            return new PdfPolylineAnnotation(document, obj);
        }

        #endregion

        #endregion

    }
}
