namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// The texts of the virtual metadata nodes (node names and item names); the texts are not in
    /// the first commit (gaps/README.md rule 1), so each is an empty string.
    /// </summary>
    internal static class MetadataString
    {

        internal static readonly string ANNOTATION_LAYER_SETTINGS = string.Empty;

        internal static readonly string GifPageVirtualMetadataNodeName = string.Empty;

        internal static readonly string GifPageVirtualMetadata_Comment = string.Empty;

        internal static readonly string GifPageVirtualMetadata_Delay = string.Empty;

        internal static readonly string PngPageVirtualMetadataNodeName = string.Empty;

        internal static readonly string WmfMetadataNodeName = string.Empty;

    }
}
