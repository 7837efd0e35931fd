using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Processing
{
    public partial class PdfContentStreamProcessingParams
    {
        /// <summary>
        /// Gets the page, form or annotation appearance whose content stream this is.
        /// </summary>
        public PdfTreeNodeBase TreeNode
        {
            get
            {
                return _contentStreamOwner;
            }
        }
    }
}
