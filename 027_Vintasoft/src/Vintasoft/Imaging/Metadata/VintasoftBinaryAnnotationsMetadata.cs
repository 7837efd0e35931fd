namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the binary annotations stored with an image page.
    /// </summary>
    public class VintasoftBinaryAnnotationsMetadata : AnnotationsMetadata
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftBinaryAnnotationsMetadata"/> class.
        /// </summary>
        public VintasoftBinaryAnnotationsMetadata()
            : base(ColorConversion.StringTable.GetVintasoftBinaryAnnotationsMetadataName())
        {
        }

        /// <summary>
        /// Gets a value indicating whether the node holds annotations data.
        /// </summary>
        public override bool HasValue
        {
            get
            {
                byte[] value = ValueAsByteArray;
                return value != null && value.Length > 0;
            }
        }

    }
}
