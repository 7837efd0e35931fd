using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// The interactive form of a document (the AcroForm dictionary, PDF 32000-1, 12.7.2).
    /// </summary>
    public class PdfDocumentInteractiveForm : PdfTreeNodeBase
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentInteractiveForm"/> class.
        /// </summary>
        internal PdfDocumentInteractiveForm(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Makes the target field a copy of the source field: the entries of the source field
        /// (value, flags, appearance ...), except those that place it in the field tree and on a
        /// page, are copied to the target field.
        /// </summary>
        /// <param name="source">The source field.</param>
        /// <param name="target">The target field.</param>
        public static void CopyFieldClone(PdfInteractiveFormField source, PdfInteractiveFormField target)
        {
            PdfDictionary sourceDictionary = source.iqd();
            PdfDictionary targetDictionary = target.iqd();
            if (sourceDictionary == targetDictionary)
                return;
            sourceDictionary.CopyTo(targetDictionary, true, new string[] { "Parent", "Kids", "P", "Rect" });
        }

        #endregion

    }
}
