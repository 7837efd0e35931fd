using System.IO;

namespace ColorConversion
{
    /// <summary>
    /// Compresses and decompresses whole buffers in the zlib format.
    /// </summary>
    internal static class ZlibHelper
    {
        /// <summary>
        /// Finish is called right after SetInput so the encoder treats the whole buffer as the
        /// input and ends the stream. The loop drains 8192 bytes at a time until IsFinished.
        /// </summary>
        internal static byte[] Compress(byte[] data, int level)
        {
            DeflateEncoder encoder = new DeflateEncoder(level);
            encoder.SetInput(data);
            encoder.Finish();
            byte[] buffer = new byte[8192];
            using (MemoryStream output = new MemoryStream())
            {
                while (!encoder.IsFinished)
                {
                    int count = encoder.Deflate(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, count);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// Throws InvalidDataException when the stream stops before its end, asks for a preset
        /// dictionary, or fails its checksum.
        /// </summary>
        internal static byte[] Decompress(byte[] data)
        {
            ZlibDeflater inflater = new ZlibDeflater();
            inflater.SetInput(data, 0, data.Length);
            byte[] buffer = new byte[8192];
            using (MemoryStream output = new MemoryStream())
            {
                while (!inflater.IsFinished)
                {
                    int count = inflater.Inflate(buffer, 0, buffer.Length);
                    // No output while input or a dictionary is still wanted means the loop could
                    // never progress, so it stops here instead of spinning.
                    if (count == 0 && (inflater.NeedsInput || inflater.NeedsDictionary))
                        throw new InvalidDataException();
                    output.Write(buffer, 0, count);
                }
                if (inflater.HasChecksumError)
                    throw new InvalidDataException();
                return output.ToArray();
            }
        }
    }
}
