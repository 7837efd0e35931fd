using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    public partial class PdfAnnotation
    {
        /// <summary>
        /// Gets the paper metadata of the widget of a barcode field (PMD, PDF 32000-1, 12.7.4.3), or null.
        /// </summary>
        public PdfDictionary PaperMetaData
        {
            get { return GetDictionary().GetDictionary("PMD"); }
        }
    }
}
