using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.FileAttachments
{
    public partial class PdfAttachmentCollectionSchemaField
    {
        /// <summary>
        /// Returns the name of the data type of the field: the entry <see cref="SetDataType"/> writes.
        /// </summary>
        private string GetPdfDataType()
        {
            return Get().GetName(PdfNameConstants.CachedPdfString317);
        }
    }
}
