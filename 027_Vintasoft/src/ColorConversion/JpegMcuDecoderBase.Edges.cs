namespace ColorConversion
{
    internal abstract partial class JpegMcuDecoderBase
    {
        /// <summary>
        /// Converts a partial 16x16 BGR region at the right or bottom image edge to a luminance
        /// block and two 2x2 subsampled chrominance blocks; the missing columns and rows repeat the
        /// last real pixel of their row and the last real row, as ReadPartialBgrBlock does.
        /// </summary>
        private void ReadPartialSubsampledBgrBlock(byte[] pixels, int offset, int width, int height)
        {
            for (int row = 0; row < 16; row++)
            {
                int rowOffset = offset + (row < height ? row : height - 1) * stride;
                int lumaRow = row << 4;
                int chromaRow = row >> 1 << 3;
                for (int column = 0; column < 16; column++)
                {
                    int position = rowOffset + (column < width ? column : width - 1) * bytesPerPixel;
                    byte blue = pixels[position];
                    byte green = pixels[position + 1];
                    byte red = pixels[position + 2];
                    firstBlock[lumaRow + column] = 0.299 * red + 0.587 * green + 0.114 * blue - 128d;
                    secondBlock[chromaRow + (column >> 1)] += -0.042175 * red - 0.082825 * green + 0.125 * blue;
                    thirdBlock[chromaRow + (column >> 1)] += 0.125 * red - 0.104675 * green - 0.020325 * blue;
                }
            }
        }

        /// <summary>
        /// Reads a partial 8x8 block of a four-component image with inverted sample values; the
        /// missing columns and rows repeat the last real pixel of their row and the last real row.
        /// </summary>
        private void ReadPartialInvertedFourComponentBlock(byte[] pixels, int offset, int width, int height)
        {
            for (int row = 0; row < 8; row++)
            {
                int rowOffset = offset + (row < height ? row : height - 1) * stride;
                for (int column = 0; column < 8; column++)
                {
                    int position = rowOffset + (column < width ? column : width - 1) * bytesPerPixel;
                    firstBlock[row * 8 + column] = 127d - pixels[position];
                    secondBlock[row * 8 + column] = 127d - pixels[position + 1];
                    thirdBlock[row * 8 + column] = 127d - pixels[position + 2];
                    fourthBlock[row * 8 + column] = 127d - pixels[position + 3];
                }
            }
        }
    }
}
