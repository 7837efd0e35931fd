using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The interactive form of the document.
    /// </summary>
    public partial class PdfDocument
    {
        /// <summary>
        /// Gets the interactive form of the document (the catalog's AcroForm), or null.
        /// </summary>
        public PdfDocumentInteractiveForm InteractiveForm
        {
            get
            {
                PdfDictionary catalog = Catalog.iqd();
                if (!(catalog.Get("AcroForm") is PdfDictionary))
                    return null;
                return new PdfDocumentInteractiveForm(this, catalog["AcroForm"]);
            }
        }
    }
}
