using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfDocumentCatalog
    {
        PdfFileReferenceSpecificationList _associatedFiles;

        /// <summary>
        /// Gets or sets the files associated with the document (AF, ISO 32000-2, 14.13), or null.
        /// </summary>
        public PdfFileReferenceSpecificationList AssociatedFiles
        {
            get
            {
                // Null when there is no AF entry or it is not an array.
                PdfArray array = GetDictionary().Get("AF") as PdfArray;
                if (array == null)
                    return null;
                // The wrapper is rebuilt when the AF entry holds a different array, so it never
                // stays bound to a replaced array.
                if (_associatedFiles == null || _associatedFiles.Array != array)
                    _associatedFiles = new PdfFileReferenceSpecificationList(Document, GetDictionary()["AF"], this);
                return _associatedFiles;
            }
            set
            {
                _associatedFiles = value;
                GetDictionary()["AF"] = value == null ? null : value.Array;
            }
        }
    }
}
