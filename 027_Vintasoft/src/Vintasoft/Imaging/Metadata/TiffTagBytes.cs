using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Reads and writes the byte data of one TIFF tag of a page, for the annotation metadata nodes
    /// that keep their data in a tag.
    /// </summary>
    internal static class TiffTagBytes
    {
        internal static byte[] Get(TiffTagCollection tiffTags, ushort tagId)
        {
            TiffTag tag = tiffTags.Find(tagId);
            if (tag == null)
                return null;
            return tag.Data as byte[];
        }

        /// <summary>
        /// A null value removes the tag, a non-null value updates the tag or adds one.
        /// </summary>
        internal static void Set(TiffTagCollection tiffTags, ushort tagId, byte[] value)
        {
            TiffTag tag = tiffTags.Find(tagId);
            if (tag != null)
            {
                if (value != null)
                    tag.Data = value;
                else
                    tiffTags.Remove(tag);
            }
            else if (value != null)
            {
                tiffTags.Add(new TiffTag(tagId, value));
            }
        }
    }
}
