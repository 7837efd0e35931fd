namespace Imaging
{
    #region Using directives

    using System;

    #endregion


    /// <summary>
    /// Represents a reader of pixels from an image buffer.
    /// </summary>
    internal abstract class BitPixelReader
    {
        #region Methods
        #region Protected methods

        /// <summary>
        /// Sets the source position in the source memory buffer, from which the reader will get
        /// the pixels.
        /// </summary>
        /// <param name="x">The <i>x</i> - coordinate.</param>
        /// <param name="y">The <i>y</i> - coordinate.</param>
        internal abstract void SetPosition(int x, int y);

        /// <summary>
        /// Gets a square of four pixels: the current pixel, the pixel to the right of it,
        /// the pixel below it and the pixel below and to the right of it.
        /// </summary>
        internal abstract void ReadFourPixels(out byte red, out byte green, out byte blue,
            out byte rightRed, out byte rightGreen, out byte rightBlue,
            out byte lowerRed, out byte lowerGreen, out byte lowerBlue,
            out byte lowerRightRed, out byte lowerRightGreen, out byte lowerRightBlue);

        /// <summary>
        /// Gets the next eight pixels.
        /// </summary>
        /// <param name="red">Red values of the pixels.</param>
        /// <param name="green">Green values of the pixels.</param>
        /// <param name="blue">Blue values of the pixels.</param>
        internal virtual void ReadEightPixels(byte[] red, byte[] green, byte[] blue)
        {
        }

        /// <summary>
        /// Gets the next eight pixels as samples.
        /// </summary>
        /// <param name="index">Index of the first sample in the array.</param>
        /// <param name="samples">Array of samples.</param>
        internal virtual void ReadEightSamples(int index, double[] samples)
        {
        }
        #endregion
        #endregion
    }
}
