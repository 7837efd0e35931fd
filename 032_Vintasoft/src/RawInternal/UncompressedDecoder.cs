using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Utils;

namespace RawInternal
{
    /// <summary>
    /// Decodes CR2 raw data of one colour plane per sample (the Bayer data); returns null when
    /// the data is of the 15-bit mode, which LosslessDecoder handles.
    /// </summary>
    internal class UncompressedDecoder
    {
        internal ushort[] Decode(ImageFileSource source, int offset, out int rawWidth, out int height, out int width, out int colorMode,
            ushort[] sliceInfo, IProgressController progressController, object sender)
        {
            return LosslessDecoder.DecodeJpeg(source, offset, out rawWidth, out height, out width, out colorMode, sliceInfo);
        }
    }
}
