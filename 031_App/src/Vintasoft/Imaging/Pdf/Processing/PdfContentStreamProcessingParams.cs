using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The parameters of content stream processing: a node with a content stream (page, form XObject,
    /// annotation appearance) and the resources the stream uses.
    /// </summary>
    public partial class PdfContentStreamProcessingParams
    {
        PdfTreeNodeBase _contentStreamOwner;

        PdfResources _resources;

        byte[] _contentData;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentStreamProcessingParams"/> class.
        /// </summary>
        /// <param name="contentStreamOwner">The node, which holds the content stream.</param>
        /// <param name="resources">The resources of the content stream.</param>
        /// <param name="contentData">The decoded content stream.</param>
        public PdfContentStreamProcessingParams(PdfTreeNodeBase contentStreamOwner, PdfResources resources, byte[] contentData)
        {
            _contentStreamOwner = contentStreamOwner;
            _resources = resources;
            _contentData = contentData;
        }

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

        /// <summary>
        /// Gets the resources of the content stream (can be <b>null</b>).
        /// </summary>
        public PdfResources Resources
        {
            get
            {
                return _resources;
            }
        }

        /// <summary>
        /// Gets the decoded content stream.
        /// </summary>
        public byte[] ContentData
        {
            get
            {
                return _contentData;
            }
        }
    }
}
