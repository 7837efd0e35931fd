using System;

namespace ColorConversion
{
    internal partial class AnnotationsChunk
    {
        /// <summary>
        /// Keeps the data compressed with the compression method of the chunk.
        /// </summary>
        private void SetUncompressedData(byte[] data)
        {
            this.compressedData = this.Compress(data);
            this.SetDataLength((uint)(HeaderSize + this.compressedData.Length));
        }

        private byte[] Decompress(byte[] data)
        {
            byte method = this.compressionMethod;
            if (method == 0)
                return data;
            if (method != 1)
                throw new NotSupportedException();
            return ZlibHelper.Decompress(data);
        }
    }
}
