using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfDocumentCatalog
    {
        PdfDocumentNames _names;

        /// <summary>
        /// Gets the name dictionary of the document, or null.
        /// </summary>
        internal PdfDocumentNames Names
        {
            get
            {
                if (_names == null && GetDictionary().Get("Names") is PdfDictionary)
                    _names = new PdfDocumentNames(Document, GetDictionary()["Names"]);
                return _names;
            }
        }
    }
}
