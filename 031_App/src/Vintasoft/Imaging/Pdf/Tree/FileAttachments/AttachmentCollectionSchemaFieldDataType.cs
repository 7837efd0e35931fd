namespace Vintasoft.Imaging.Pdf.Tree.FileAttachments
{
    /// <summary>
    /// Specifies available data types of attachment collection schema field.
    /// </summary>
    public enum AttachmentCollectionSchemaFieldDataType : int
    {
        /// <summary>
        /// Undefined is zero; String, Date and Number are general kinds, while the later values
        /// name specific file properties.
        /// </summary>
        Undefined = 0,
        String = 1,
        Date = 2,
        Number = 3,
        Filename = 4,
        FileDescription = 5,
        ModificationDate = 6,
        CreationDate = 7,
        UncompressedSize = 8,
        CompressedSize = 9,
    }
}
