namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the Wang annotations stored with an image page.
    /// </summary>
    public class WangAnnotationsMetadata : AnnotationsMetadata
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="WangAnnotationsMetadata"/> class.
        /// </summary>
        public WangAnnotationsMetadata()
            : base(ColorConversion.StringTable.GetWangAnnotationsMetadataName())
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
