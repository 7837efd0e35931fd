using System;
using System.Drawing;

using Vintasoft.Imaging;

namespace App.Resources
{
    /// <summary>
    /// A bi-level bitmap of the JBIG2 coder: rows of packed bits, the first pixel in the high bit,
    /// a set bit is a black pixel. Pixels outside the bitmap read as 0.
    /// </summary>
    internal sealed class BinaryBitmap
    {
        #region Fields

        private readonly int width;
        private readonly int height;
        private readonly int stride;
        private readonly byte[] data;
        private Resolution resolution;

        #endregion



        #region Constructors

        internal BinaryBitmap(int width, int height)
            : this(width, height, false)
        {
        }

        internal BinaryBitmap(bool defaultPixel, int width, int height)
            : this(width, height, defaultPixel)
        {
        }

        internal BinaryBitmap(int width, int height, bool defaultPixel)
        {
            this.width = width;
            this.height = height;
            this.stride = (width + 7) / 8;
            this.data = new byte[stride * height];
            if (defaultPixel)
            {
                for (int i = 0; i < data.Length; i++)
                    data[i] = 0xFF;
            }
        }

        /// <summary>
        /// Creates a bitmap from packed rows; with <i>copyData</i> the rows are copied (the gray-scale
        /// decoding reuses one buffer for all bit planes), else the array is taken as it is.
        /// </summary>
        internal BinaryBitmap(int width, int height, byte[] data, bool copyData)
        {
            this.width = width;
            this.height = height;
            this.stride = (width + 7) / 8;
            if (!copyData)
            {
                this.data = data;
            }
            else
            {
                this.data = new byte[stride * height];
                Array.Copy(data, this.data, Math.Min(data.Length, this.data.Length));
            }
        }

        /// <summary>
        /// Creates a bitmap from a 1-bit image; <i>isBlackIsOne</i> tells that the image palette
        /// is black (index 0) and white (index 1), so its bits are inverted to make black a set bit.
        /// </summary>
        internal BinaryBitmap(VintasoftImage image, bool isBlackIsOne)
            : this(image.Width, image.Height)
        {
            resolution = image.Resolution;
            PixelManipulator pixels = image.OpenPixelManipulator();
            try
            {
                pixels.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
                for (int y = 0; y < height; y++)
                {
                    byte[] row = pixels.ReadRowData(y);
                    int offset = y * stride;
                    for (int i = 0; i < stride; i++)
                        data[offset + i] = isBlackIsOne ? (byte)~row[i] : row[i];
                    ClearPadding(offset);
                }
            }
            finally
            {
                pixels.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        #endregion



        #region Methods

        internal int GetWidth()
        {
            return width;
        }

        internal int GetHeight()
        {
            return height;
        }

        internal int GetStride()
        {
            return stride;
        }

        internal byte[] GetData()
        {
            return data;
        }

        internal Resolution GetResolution()
        {
            return resolution;
        }

        internal void SetResolution(Resolution value)
        {
            resolution = value;
        }

        internal int GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
                return 0;
            return (data[y * stride + (x >> 3)] >> (7 - (x & 7))) & 1;
        }

        internal int GetPixelAtOffset(int x, int rowOffset)
        {
            return (data[rowOffset + (x >> 3)] >> (7 - (x & 7))) & 1;
        }

        internal void SetPixel(int x, int rowOffset, int value)
        {
            int mask = 0x80 >> (x & 7);
            if (value != 0)
                data[rowOffset + (x >> 3)] |= (byte)mask;
            else
                data[rowOffset + (x >> 3)] &= (byte)~mask;
        }

        /// <summary>
        /// Tells whether the pixel at (x, y) is typical: its 3 x 3 neighbourhood has one value,
        /// which is then the pixel value (ITU-T T.88, 6.3.5.6).
        /// </summary>
        internal bool TryGetTypicalPixel(int x, int y, out int pixel)
        {
            pixel = GetPixel(x - 1, y - 1);
            for (int dy = -1; dy <= 1; dy++)
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    if (GetPixel(x + dx, y + dy) != pixel)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Draws the specified bitmap into this one at (x, y) with a combination operator.
        /// </summary>
        internal void Combine(BinaryBitmap source, int x, int y, ModeByte combinationOperator)
        {
            int x0 = Math.Max(0, x);
            int y0 = Math.Max(0, y);
            int x1 = Math.Min(width, x + source.width);
            int y1 = Math.Min(height, y + source.height);
            for (int ty = y0; ty < y1; ty++)
            {
                int rowOffset = ty * stride;
                int sourceRowOffset = (ty - y) * source.stride;
                for (int tx = x0; tx < x1; tx++)
                {
                    int s = source.GetPixelAtOffset(tx - x, sourceRowOffset);
                    int d = GetPixelAtOffset(tx, rowOffset);
                    int r;
                    switch (combinationOperator)
                    {
                        case ModeByte.Or: r = d | s; break;
                        case ModeByte.And: r = d & s; break;
                        case ModeByte.Xor: r = d ^ s; break;
                        case ModeByte.Xnor: r = (d ^ s) ^ 1; break;
                        default: r = s; break;
                    }
                    SetPixel(tx, rowOffset, r);
                }
            }
        }

        /// <summary>
        /// Returns a copy of the specified rectangle of this bitmap.
        /// </summary>
        internal BinaryBitmap GetRegion(int x, int y, int regionWidth, int regionHeight)
        {
            BinaryBitmap region = new BinaryBitmap(regionWidth, regionHeight);
            region.Combine(this, -x, -y, ModeByte.Replace);
            return region;
        }

        private void ClearPadding(int rowOffset)
        {
            if ((width & 7) != 0)
                data[rowOffset + stride - 1] &= (byte)(0xFF << (8 - (width & 7)));
        }

        #endregion
    }
}
