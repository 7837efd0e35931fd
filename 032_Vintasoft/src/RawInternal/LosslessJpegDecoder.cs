using System;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;

namespace RawInternal
{
    /// <summary>
    /// Decoder of the Nikon Huffman-compressed raw data. Not written yet: it needs the
    /// maker note's linearization curve and the per-model Huffman tables, which no caller in
    /// this folder describes.
    /// </summary>
    internal class LosslessJpegDecoder
    {
        internal ushort[] Decode(byte[] rawData, TiffFileFormat format, int bitsPerSample, MakerNoteReader makerNote, int rawWidth, int rows, IProgressController progressController, object sender)
        {
            throw new NotSupportedException("Huffman-compressed NEF raw data is not supported.");
        }
    }
}
