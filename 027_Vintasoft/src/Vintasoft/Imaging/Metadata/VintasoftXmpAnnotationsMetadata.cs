namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the XMP annotations stored with an image page.
    /// </summary>
    public class VintasoftXmpAnnotationsMetadata : AnnotationsMetadata
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftXmpAnnotationsMetadata"/> class.
        /// </summary>
        public VintasoftXmpAnnotationsMetadata()
            : base(ColorConversion.StringTable.GetVintasoftXmpAnnotationsMetadataName())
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
