namespace Imaging
{
    #region Using directives

    using System;

    #endregion


    /// <summary>
    /// A reading object of a 1 bit per pixel image with a two color palette.
    /// </summary>
    internal sealed class PaletteBitReader : BitPixelReader
    {
        #region Fields

        /// <summary>
        /// Source data buffer.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Length of single scan-line (in bytes) in image.
        /// </summary>
        private int scanLineLength;
        /// <summary>
        /// Index of current byte in the source buffer.
        /// </summary>
        private int counter;
        /// <summary>
        /// Position of current pixel in the current byte.
        /// </summary>
        private int pixelNum;

        /// <summary>
        /// Red values of the palette entries.
        /// </summary>
        private byte[] colorR;
        /// <summary>
        /// Green values of the palette entries.
        /// </summary>
        private byte[] colorG;
        /// <summary>
        /// Blue values of the palette entries.
        /// </summary>
        private byte[] colorB;

        #endregion

        #region Methods
        #region Constructors

        /// <summary>
        /// Creates a new reader object.
        /// </summary>
        /// <param name="palette">Image palette.</param>
        /// <param name="buffer">Source data buffer.</param>
        /// <param name="scanLineLength">Length of single scan-line (in bytes) in image.</param>
        internal PaletteBitReader(byte[] palette, byte[] buffer, int scanLineLength)
        {
            this.buffer = buffer;
            this.scanLineLength = scanLineLength;
            colorR = new byte[2];
            colorG = new byte[2];
            colorB = new byte[2];

            // A palette shorter than two 4-byte entries falls back to black for index 0 and white
            // for index 1.
            if (palette == null || palette.Length < 8)
            {
                // black and white colors
                int i = 0;
                int value = 0;
                while (i < 2)
                {
                    colorR[i] = (byte)value;
                    colorG[i] = (byte)value;
                    colorB[i] = (byte)value;
                    i++;
                    value += 255;
                }
                return;
            }

            int index = 0;
            int paletteIndex = 0;
            while (index < 2)
            {
                // Each entry is 4 bytes; only the first three are read, and the fourth byte is
                // skipped.
                colorR[index] = palette[paletteIndex];
                colorG[index] = palette[paletteIndex + 1];
                colorB[index] = palette[paletteIndex + 2];
                index++;
                paletteIndex += 4;
            }
        } // PaletteBitReader

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets the source position in the source memory buffer, from which the reader will get
        /// the pixels.
        /// </summary>
        /// <param name="x">The <i>x</i> - coordinate.</param>
        /// <param name="y">The <i>y</i> - coordinate.</param>
        internal override void SetPosition(int x, int y)
        {
            // At 1 bit per pixel, x / 8 selects the byte and x % 8 selects the bit. Bit 0 is the
            // most significant bit of the byte.
            counter = y * scanLineLength + x / 8;
            pixelNum = x % 8;
        } // SetPosition

        /// <summary>
        /// Gets a square of four pixels in an 1 bit per pixel image.
        /// </summary>
        internal override void ReadFourPixels(out byte red, out byte green, out byte blue,
            out byte rightRed, out byte rightGreen, out byte rightBlue,
            out byte lowerRed, out byte lowerGreen, out byte lowerBlue,
            out byte lowerRightRed, out byte lowerRightGreen, out byte lowerRightBlue)
        {
            int index = (buffer[counter] >> (7 - pixelNum)) & 1;
            red = colorR[index];
            green = colorG[index];
            blue = colorB[index];

            // The lower pixel is the same column one row down, so only the byte index moves.
            counter += scanLineLength;
            index = (buffer[counter] >> (7 - pixelNum)) & 1;
            lowerRed = colorR[index];
            lowerGreen = colorG[index];
            lowerBlue = colorB[index];

            // The right-hand pair is read from the same byte as the left pair, so the pixel at the
            // starting position is expected to lie at bit 0 to 6.
            pixelNum++;
            index = (buffer[counter] >> (7 - pixelNum)) & 1;
            lowerRightRed = colorR[index];
            lowerRightGreen = colorG[index];
            lowerRightBlue = colorB[index];

            // The index returns to the current row to read the right-hand pixel, which leaves the
            // reader back on its own row.
            counter -= scanLineLength;
            index = (buffer[counter] >> (7 - pixelNum)) & 1;
            rightRed = colorR[index];
            rightGreen = colorG[index];
            rightBlue = colorB[index];

            // Two columns are consumed per call. When the right pixel was bit 7, the reader moves
            // on to bit 0 of the next byte.
            if (pixelNum == 7)
            {
                pixelNum = 0;

                counter++;
            }
            else
                pixelNum++;
        } // ReadFourPixels

        /// <summary>
        /// Gets the next eight pixels in an 1 bit per pixel image.
        /// </summary>
        /// <param name="red">Red values of the pixels.</param>
        /// <param name="green">Green values of the pixels.</param>
        /// <param name="blue">Blue values of the pixels.</param>
        internal override void ReadEightPixels(byte[] red, byte[] green, byte[] blue)
        {
            // The whole current byte is read, so pixelNum is ignored; this expects the position to
            // be at the start of a byte.
            byte value = buffer[counter];
            for (int i = 0; i < 8; i++)
            {
                int index = (value >> (7 - i)) & 1;
                red[i] = colorR[index];
                green[i] = colorG[index];
                blue[i] = colorB[index];
            }
            counter++;
        } // ReadEightPixels

        /// <summary>
        /// Gets the next eight pixels in an 1 bit per pixel image as samples.
        /// </summary>
        /// <param name="index">Index of the first sample in the array.</param>
        /// <param name="samples">Array of samples.</param>
        internal override void ReadEightSamples(int index, double[] samples)
        {
            byte value = buffer[counter];
            int i = 0;
            while (i < 8)
            {
                // The palette is ignored here. A set bit becomes 127 and a clear bit becomes -128,
                // giving samples centred on zero.
                samples[index] = ((value >> (7 - i)) & 1) == 1 ? 127 : -128;
                i++;
                index++;
            }
            counter++;
        } // ReadEightSamples
        #endregion
        #endregion
    } // PaletteBitReader
}
