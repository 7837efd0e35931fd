using System;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    /// <summary>
    /// Inverts the colors of an image: the palette entries of an indexed image, the pixel
    /// channels (not the alpha byte) of any other.
    /// </summary>
    internal class DefaultImageProcessor : AcquiredImageProcessorBase
    {
        internal DefaultImageProcessor()
        {
        }

        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.Invert;
        }

        /// <summary>
        /// With 8 bits or fewer and a palette in currData, only the palette colors are inverted and
        /// the pixel indices stay as they are. Without a palette, the indices themselves are
        /// inverted.
        /// </summary>
        internal override bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData)
        {
            if (imageInfo.BitCount <= 8 && currData != null)
            {
                // Palette entries are 4 bytes each and only the first three are flipped. The i + 2
                // bound skips a short trailing entry.
                for (int i = 0; i + 2 < currData.Length; i += 4)
                {
                    currData[i] = (byte)(255 - currData[i]);
                    currData[i + 1] = (byte)(255 - currData[i + 1]);
                    currData[i + 2] = (byte)(255 - currData[i + 2]);
                }
            }
            else
            {
                for (int i = 0; i < newData.Length; i++)
                {
                    // For 32-bit images every fourth byte is alpha and is kept, so transparency is
                    // unchanged. Every other depth, 16 and 48 included, has all of its bytes
                    // flipped.
                    if (imageInfo.BitCount == 32 && i % 4 == 3)
                        continue;
                    newData[i] = (byte)(255 - newData[i]);
                }
            }
            ReportProgress(100, false);
            return true;
        }
    }

    /// <summary>
    /// Measures the noise level of an image: the share (0..1) of pixels whose brightness differs by
    /// more than a quarter of the range from the most frequent brightness. The image is blank when
    /// the noise level does not exceed the maximum.
    /// </summary>
    internal class BlankCheckFilter : AcquiredImageProcessorBase
    {
        float maxNoiseLevel;
        float noiseLevel;
        bool isBlank;

        internal BlankCheckFilter(float maxNoiseLevel)
        {
            this.maxNoiseLevel = maxNoiseLevel;
        }

        internal float GetNoiseLevel()
        {
            return noiseLevel;
        }

        internal bool GetIsBlank()
        {
            return isBlank;
        }

        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.ImageIsBlankImage;
        }

        /// <summary>
        /// Each pixel is reduced to one 0..255 brightness, and a histogram of those values finds
        /// the background.
        /// </summary>
        internal override bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData)
        {
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            int stride = imageInfo.GetStride();
            int bitCount = imageInfo.BitCount;
            int[] histogram = new int[256];
            byte[] levels = new byte[width * height];
            int n = 0;
            for (int y = 0; y < height; y++)
            {
                int row = y * stride;
                for (int x = 0; x < width; x++)
                {
                    int level;
                    if (bitCount <= 8)
                    {
                        int index;
                        if (bitCount == 1)
                            index = (newData[row + x / 8] >> (7 - x % 8)) & 1;
                        else if (bitCount == 4)
                            index = (newData[row + x / 2] >> (x % 2 == 0 ? 4 : 0)) & 15;
                        else
                            index = newData[row + x];
                        // Weights 30/59/11 sum to 100, so the result stays in 0..255: white (255,
                        // 255, 255) gives 25500 / 100 = 255. An entry needs index * 4 + 3 bytes
                        // for its three channels to be read.
                        if (currData != null && currData.Length >= index * 4 + 3)
                            level = (currData[index * 4] * 30 + currData[index * 4 + 1] * 59 + currData[index * 4 + 2] * 11) / 100;
                        else
                            level = bitCount == 1 ? index * 255 : bitCount == 4 ? index * 17 : index;
                    }
                    else if (bitCount == 16)
                    {
                        // The high byte of the little-endian 16-bit sample.
                        level = newData[row + x * 2 + 1];
                    }
                    else
                    {
                        int bytes = bitCount / 8;
                        // 48-bit channels are 2 bytes each. Starting one byte in (step - 1) and
                        // stepping by 2 reads the high byte of each. For x = 0 that is bytes 1, 3
                        // and 5 of the pixel.
                        int step = bitCount == 48 ? 2 : 1;
                        int offset = row + x * bytes + step - 1;
                        level = (newData[offset] * 30 + newData[offset + step] * 59 + newData[offset + 2 * step] * 11) / 100;
                    }
                    levels[n++] = (byte)level;
                    histogram[level]++;
                }
            }
            int background = 0;
            for (int i = 1; i < 256; i++)
            {
                // The strict comparison gives ties to the lowest brightness.
                if (histogram[i] > histogram[background])
                    background = i;
            }
            int noisy = 0;
            for (int i = 0; i < n; i++)
            {
                // 64 is a quarter of the 256 levels. With a background of 250, a pixel at 180
                // differs by 70 and counts as noise.
                if (Math.Abs(levels[i] - background) > 64)
                    noisy++;
            }
            // An empty image has noise 0 and counts as blank whenever maxNoiseLevel is 0 or more.
            noiseLevel = n == 0 ? 0f : (float)noisy / n;
            isBlank = noiseLevel <= maxNoiseLevel;
            ReportProgress(100, false);
            return true;
        }
    }
}
