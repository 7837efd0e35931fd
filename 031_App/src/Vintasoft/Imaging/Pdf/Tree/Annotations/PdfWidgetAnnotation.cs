using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A widget annotation (PDF 32000-1, 12.5.6.19): the view of an interactive form field.
    /// </summary>
    public partial class PdfWidgetAnnotation : PdfAnnotation
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfWidgetAnnotation"/> class.
        /// </summary>
        public PdfWidgetAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the field of the widget: the widget dictionary itself when it holds the field
        /// entries (T or FT), else its parent field.
        /// </summary>
        public PdfInteractiveFormField Field
        {
            get
            {
                PdfDictionary dictionary = GetDictionary();
                if (dictionary.ContainsKey("T") || dictionary.ContainsKey("FT") || !dictionary.ContainsKey("Parent"))
                    return new PdfInteractiveFormField(Document, BasicObject);
                return new PdfInteractiveFormField(Document, dictionary["Parent"]);
            }
        }

        #endregion

    }
}
