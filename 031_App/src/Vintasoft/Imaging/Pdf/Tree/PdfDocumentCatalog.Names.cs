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
                if (_names == null && iqd().Get("Names") is PdfDictionary)
                    _names = new PdfDocumentNames(Document, iqd()["Names"]);
                return _names;
            }
        }
    }
}
