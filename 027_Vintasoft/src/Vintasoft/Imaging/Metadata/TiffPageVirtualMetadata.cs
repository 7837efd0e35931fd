using ColorConversion;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Metadata of a TIFF page that is not in a file yet (the tree the TIFF encoder fills before
    /// the page is written).
    /// </summary>
    public class TiffPageVirtualMetadata : PageMetadata
    {
        public TiffPageVirtualMetadata()
            : base(StringTable.GetTiffPageMetadataName())
        {
        }

        protected TiffPageVirtualMetadata(string nodeName)
            : base(nodeName)
        {
        }
    }
}
