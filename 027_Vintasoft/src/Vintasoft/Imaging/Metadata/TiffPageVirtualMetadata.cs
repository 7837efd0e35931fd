using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Metadata of a TIFF page that is not in a file yet (the tree the TIFF encoder fills before
    /// the page is written): the page node with the IFD node of the new page, which holds the
    /// page's annotations.
    /// </summary>
    public class TiffPageVirtualMetadata : PageMetadata, ISupportsVintasoftBinaryAnnotationsMetadata, ISupportsVintasoftXmpAnnotationsMetadata, ISupportsWangAnnotationsMetadata
    {
        public TiffPageVirtualMetadata()
            : base(StringTable.GetTiffPageMetadataName())
        {
            AddChild(new TiffPageIfdMetadata(new TiffImageFileDirectory(new TiffTagCollection())));
        }

        protected TiffPageVirtualMetadata(string nodeName)
            : base(nodeName)
        {
        }

        /// <summary>
        /// Gets the Vintasoft binary annotations of the page.
        /// </summary>
        public VintasoftBinaryAnnotationsMetadata VintasoftBinaryAnnotations
        {
            get { return FindChildNode<VintasoftBinaryAnnotationsMetadata>(); }
        }

        /// <summary>
        /// Gets the Vintasoft XMP annotations of the page.
        /// </summary>
        public VintasoftXmpAnnotationsMetadata VintasoftXmpAnnotations
        {
            get { return FindChildNode<VintasoftXmpAnnotationsMetadata>(); }
        }

        /// <summary>
        /// Gets the Wang annotations of the page.
        /// </summary>
        public WangAnnotationsMetadata WangAnnotations
        {
            get { return FindChildNode<WangAnnotationsMetadata>(); }
        }

        /// <summary>
        /// Creates the Vintasoft binary annotations in the IFD of the page.
        /// </summary>
        public void CreateVintasoftBinaryAnnotations()
        {
            FindChildNode<TiffPageIfdMetadata>().CreateVintasoftBinaryAnnotations();
        }

        /// <summary>
        /// Creates the Vintasoft XMP annotations in the IFD of the page.
        /// </summary>
        public void CreateVintasoftXmpAnnotations()
        {
            FindChildNode<TiffPageIfdMetadata>().CreateVintasoftXmpAnnotations();
        }

        /// <summary>
        /// Creates the Wang annotations in the IFD of the page.
        /// </summary>
        public void CreateWangAnnotations()
        {
            FindChildNode<TiffPageIfdMetadata>().CreateWangAnnotations();
        }
    }
}
