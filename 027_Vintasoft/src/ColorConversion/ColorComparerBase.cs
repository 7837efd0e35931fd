using System;
using Vintasoft.Imaging;

#region For internal usage
#pragma warning disable 1591

namespace ColorConversion
{
    /// <summary>
    /// Represents the base class for comparing colors of image.
    /// </summary>
    internal abstract class ColorComparerBase
    {
        internal PixelFormat pixelFormat;
        internal bool hasAlpha;
        private VintasoftImage _image;
        private bool _transientFlag;

        /// <summary>
        /// Determines that colors have the same components higher then 3 bits.
        /// </summary>
        /// <returns>
        /// <b>true</b> - colors have the same components higher then 3 bits;<br /> 
        /// <b>false</b> - colors have not the same components higher then 3 bits.
        /// </returns>
        internal abstract bool IsSameQuantizedRgb(byte red1, byte green1, byte blue1,
                                                  byte red2, byte green2, byte blue2);

        /// <summary>
        /// Returns color capacity (in arrays) for pixel histogram calculation.
        /// </summary>
        /// <param name="pixelCount">Image pixel count.</param>
        /// <returns>Size of arrays for histogram calculation (in arrays).</returns>
        internal abstract int GetPaletteSize(int pixelCount);

        /// <summary>
        /// Calculates quantized index of color.
        /// </summary>
        /// <returns>Index for color.</returns>
        internal abstract int GetQuantizedIndex(int red, int green, int blue);


        /// <summary>
        /// Creates a new instance of the <see cref="ColorComparerBase"/> class.
        /// </summary>
        /// <param name="image">The image for processing.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="image"/> can not be a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        internal ColorComparerBase(VintasoftImage image)
        {
            // A null image fails here, before the pixel format is read.
            if (image == null)
                throw new ArgumentNullException();
            this._image = image;
            this.pixelFormat = image.PixelFormat;
            // Only Bgra32 and Bgra64 set hasAlpha; all other formats keep the default false.
            switch (this.pixelFormat)
            {
                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    this.hasAlpha = true;
                    break;
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ColorComparerBase"/> class.
        /// </summary>
        /// <param name="image">The image for processing.</param>
        /// <param name="transientFlag">The initial value of the flag.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="image"/> can not be a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        internal ColorComparerBase(VintasoftImage image, bool transientFlag)
            : this(image)
        {
            this._transientFlag = transientFlag;
        }

        #region Internal methods

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <returns>The image.</returns>
        internal VintasoftImage GetImage()
        {
            return _image;
        }

        /// <summary>
        /// Gets the flag.
        /// </summary>
        internal bool GetTransientFlag()
        {
            return _transientFlag;
        }

        /// <summary>
        /// Sets the flag.
        /// </summary>
        internal void SetTransientFlag(bool value)
        {
            _transientFlag = value;
        }

        /// <summary>
        /// Determines that two colors are the same.
        /// </summary>
        internal virtual bool IsSameColor(System.Drawing.Color color1, System.Drawing.Color color2)
        {
            // Alpha is not passed on, so colours that differ only in alpha count as the same.
            return IsSameQuantizedRgb(color1.R, color1.G, color1.B, color2.R, color2.G, color2.B);
        }

        /// <summary>
        /// Determines that two colors, stored as integer values, are the same.
        /// </summary>
        internal virtual bool IsSameColorPacked(int color1, int color2)
        {
            // Only the lower 24 bits are compared, taken as red, green and blue from high to low;
            // the top byte (alpha) is ignored, so 0xFF102030 and 0x00102030 compare equal.
            return IsSameQuantizedRgb((byte)(color1 >> 16), (byte)(color1 >> 8), (byte)color1,
                                      (byte)(color2 >> 16), (byte)(color2 >> 8), (byte)color2);
        }
        #endregion
    }
}

#pragma warning restore 1591
#endregion
