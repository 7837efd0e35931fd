namespace ColorConversion
{
    /// <summary>
    /// Contains static information about TIFF file version.
    /// </summary>
    internal class TiffIfdEntrySizes
    {
        #region Static methods

        /// <summary>
        /// Returns the size of TIFF IFD depending on the version of TIFF file.
        /// </summary>
        /// <param name="fileSource">Image file source.</param>
        /// <param name="ifdEntriesCount">Count of IFD entries.</param>
        /// <returns>Size in bytes of TIFF IFD.</returns>
        internal static int GetIfdByteLength(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource fileSource, int ifdEntriesCount)
        {
            if (fileSource != null)
            {
                // A non-null source that is not a TiffFileSource makes this cast throw
                // InvalidCastException.
                Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion
                    fileVersion = ((TiffFileSource)fileSource).GetFileVersion();
                if (fileVersion ==
                    Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion.BigTIFF)
                {
                    // A BigTIFF directory uses an 8-byte entry count and 20-byte entries; 10
                    // entries take 8 + 200 + 8 = 216 bytes with the trailing next-directory offset.
                    return 8 + ifdEntriesCount * 20 + 8;
                }
            }
            // A classic TIFF directory uses a 2-byte entry count and 12-byte entries; 10 entries
            // take 126 bytes with the next-directory offset. A null source is treated as classic TIFF.
            return 2 + ifdEntriesCount * 12 + 4;
        }

        /// <summary>
        /// Returns the size of TIFF IFD entry depending on the version of TIFF file.
        /// </summary>
        /// <param name="fileSource">Image file source.</param>
        /// <returns>Size in bytes of TIFF IFD entry.</returns>
        internal static int GetEntryByteLength(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource fileSource)
        {
            if (fileSource != null)
            {
                Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion
                    fileVersion = ((TiffFileSource)fileSource).GetFileVersion();
                if (fileVersion ==
                    Vintasoft.Imaging.Codecs.ImageFiles.Tiff.TiffFileVersion.BigTIFF)
                {
                    return 20;
                }
            }
            // A classic TIFF entry is 12 bytes; a BigTIFF entry is 20.
            return 12;
        }
        #endregion
    }
}
