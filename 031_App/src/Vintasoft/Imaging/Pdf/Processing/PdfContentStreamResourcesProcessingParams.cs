using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The parameters of content stream resource processing: one named resource a content stream uses.
    /// </summary>
    public partial class PdfContentStreamResourcesProcessingParams
    {
        PdfTreeNodeBase _resource;

        string _resourceName;

        string _resourceCategory;

        PdfContentStreamProcessingParams _contentStreamParams;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentStreamResourcesProcessingParams"/> class.
        /// </summary>
        public PdfContentStreamResourcesProcessingParams(PdfContentStreamProcessingParams contentStreamParams,
            string resourceCategory, string resourceName, PdfTreeNodeBase resource)
        {
            _contentStreamParams = contentStreamParams;
            _resourceCategory = resourceCategory;
            _resourceName = resourceName;
            _resource = resource;
        }

        /// <summary>
        /// Gets the resource (<b>null</b> if the name is missing in the resources).
        /// </summary>
        public PdfTreeNodeBase Resource
        {
            get
            {
                return _resource;
            }
        }

        /// <summary>
        /// Gets the name of the resource in the resources of the content stream.
        /// </summary>
        public string ResourceName
        {
            get
            {
                return _resourceName;
            }
        }

        /// <summary>
        /// Gets the category of the resource: the key of its dictionary in the resources
        /// ("Font", "XObject", "ExtGState", "ColorSpace", "Pattern", "Shading", "Properties").
        /// </summary>
        public string ResourceCategory
        {
            get
            {
                return _resourceCategory;
            }
        }

        /// <summary>
        /// Gets the parameters of the content stream, which uses the resource.
        /// </summary>
        public PdfContentStreamProcessingParams ContentStreamParams
        {
            get
            {
                return _contentStreamParams;
            }
        }
    }
}
