namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Place of one block of image data (a strip or a tile) in a TIFF file.
    /// </summary>
    internal sealed class BlockInfo
    {
        internal BlockInfo(long offset, long length)
        {
            Offset = offset;
            Length = length;
        }

        internal long Offset;

        internal long Length;
    }
}
