using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A link annotation (PDF 32000-1, 12.5.6.5): a hypertext link to a destination or an action.
    /// </summary>
    public partial class PdfLinkAnnotation : PdfAnnotation
    {

        #region Constructors

        /// <summary>
        /// Initializes a new link annotation on a page.
        /// </summary>
        /// <param name="page">The page of the annotation.</param>
        public PdfLinkAnnotation(PdfPage page)
            : base(page, "Link")
        {
        }

        internal PdfLinkAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the action run when the link is activated (the A entry; null when none).
        /// </summary>
        public PdfAction Action
        {
            get
            {
                PdfBasicObject action = GetDictionary().Get("A");
                return action == null ? null : PdfObjectFactories.ActionFactory.CreateAction(Document, action, this);
            }
            set
            {
                GetDictionary()["A"] = value == null ? null : value.BasicObject;
            }
        }

        /// <summary>
        /// Gets or sets the quadrilaterals (4 points each) that make the active area of the link
        /// inside its rectangle (null: the whole rectangle).
        /// </summary>
        public PointF[] QuadPoints
        {
            get
            {
                PdfArray quadPoints = GetDictionary().GetArray("QuadPoints");
                return quadPoints == null ? null : quadPoints.GetPoints();
            }
            set
            {
                GetDictionary()["QuadPoints"] = value == null ? null : PdfArray.Create(value);
            }
        }

        #endregion

    }
}
