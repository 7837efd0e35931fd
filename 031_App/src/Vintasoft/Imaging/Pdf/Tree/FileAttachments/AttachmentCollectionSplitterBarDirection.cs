namespace Vintasoft.Imaging.Pdf.Tree.FileAttachments
{
    /// <summary>
    /// Specifies available directions of attachment collection splitter bar.
    /// </summary>
    public enum AttachmentCollectionSplitterBarDirection : int
    {
        /// <summary>
        /// Undefinded (zero, spelled this way) differs from None, which explicitly means no
        /// splitter bar.
        /// </summary>
        Undefinded = 0,
        None = 1,
        Horizontally = 2,
        Vertically = 3,
    }
}
