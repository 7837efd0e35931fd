using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Processing
{
    public partial class PdfContentStreamResourcesProcessingParams
    {
        PdfResources _assignedResources;

        /// <summary>
        /// Gets the tree node (page, form, annotation appearance) whose content stream uses the resource.
        /// </summary>
        public PdfTreeNodeBase TreeNode
        {
            get
            {
                return _contentStreamParams.TreeNode;
            }
        }

        /// <summary>
        /// Gets the resources the content stream uses.
        /// </summary>
        public PdfResources Resources
        {
            get
            {
                return _assignedResources ?? _contentStreamParams.Resources;
            }
        }

        /// <summary>
        /// Sets the resources of the tree node.
        /// </summary>
        internal void SetResources(PdfResources resources)
        {
            TreeNode.SetParentResources(resources);
            _assignedResources = resources;
        }
    }
}
