using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A text field of an interactive form (PDF 32000-1, 12.7.4.3).
    /// </summary>
    public class PdfInteractiveFormTextField : PdfInteractiveFormField
    {

        #region Constructors

        /// <summary>
        /// Initializes a new text field with its widget annotation on a rectangle.
        /// </summary>
        public PdfInteractiveFormTextField(PdfDocument document, string name, RectangleF rect)
            : base(document, "Tx", name, rect)
        {
        }

        internal PdfInteractiveFormTextField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the text of the field (V: a text string or a stream); null removes the value.
        /// </summary>
        public string TextValue
        {
            get
            {
                PdfBasicObject value = FieldValue;
                if (value is PdfString)
                    return ((PdfString)value).ValueAsTextString;
                if (value is PdfStream)
                    return System.Text.Encoding.UTF8.GetString(((PdfStream)value).GetDecodedData());
                return null;
            }
            set
            {
                SetValue(value == null ? null : new PdfString(value));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the text is the path of a file to submit (Ff bit 21).
        /// </summary>
        public bool IsFileSelect
        {
            get { return (Flags & (1 << 20)) != 0; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the barcode symbology named by the paper metadata of the widget (PMD Symbology), or null.
        /// </summary>
        internal string GetBarcodeSymbology()
        {
            PdfDictionary paperMetaData = Annotation == null ? null : Annotation.PaperMetaData;
            return paperMetaData == null ? null : paperMetaData.GetName("Symbology");
        }

        #endregion

    }
}
