namespace Vintasoft.Imaging.Pdf.Tree.FileAttachments
{
    /// <summary>
    /// Specifies available view modes of attachment collection.
    /// </summary>
    public enum AttachmentCollectionViewMode : int
    {
        /// <summary>
        /// DetailsMode is zero and so the default view mode.
        /// </summary>
        DetailsMode = 0,
        TileMode = 1,
        Hidden = 2,
        Custom = 3,
    }
}
