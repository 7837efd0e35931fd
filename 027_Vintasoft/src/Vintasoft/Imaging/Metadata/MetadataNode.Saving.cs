namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// The part of <see cref="MetadataNode"/> that takes part in saving the metadata of an image.
    /// </summary>
    public abstract partial class MetadataNode
    {

        /// <summary>
        /// Called when the metadata tree is saved; passes the call to the children.
        /// </summary>
        protected internal virtual void OnSaving(VintasoftImageMetadataSavingEventArgs e)
        {
            foreach (MetadataNode child in new System.Collections.Generic.List<MetadataNode>(_children))
                child.OnSaving(e);
        }

    }
}
