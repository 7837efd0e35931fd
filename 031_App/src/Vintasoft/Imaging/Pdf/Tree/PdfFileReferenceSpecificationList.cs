using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A list of file specifications kept in a PDF array (the associated files, AF).
    /// </summary>
    public class PdfFileReferenceSpecificationList : PdfTreeNodeList<PdfFileReferenceSpecification>
    {
        PdfArray _array;

        /// <summary>
        /// Initializes a new empty list, not yet stored in a dictionary.
        /// </summary>
        public PdfFileReferenceSpecificationList(PdfDocument document)
            : this(document, new PdfArray(document), null)
        {
        }

        internal PdfFileReferenceSpecificationList(PdfDocument document, PdfBasicObject array, PdfTreeNodeBase parent)
            : base(document, array, parent, new FileSpecificationFactory())
        {
            _array = PdfBasicObject.Extract(array) as PdfArray;
        }

        /// <summary>
        /// Gets the array of the list.
        /// </summary>
        internal PdfArray Array
        {
            get { return _array; }
        }
    }
}
