/*
 * Adds a strip height and a one-row byte buffer to the base writer, which creates the target
 * bitmap and locks it for writing.
 */
namespace ColorConversion
{
    /// <summary>
    /// Writes pixel data to a bitmap row by row.
    /// </summary>
    internal class RawBitmapWriter : BitmapWriterBase
    {
        #region Fields

        internal readonly int stripHeight;
        internal byte[] buffer;

        #endregion

        #region Constructors

        internal RawBitmapWriter(int imageWidth, int imageHeight, float horizontalResoultion, float verticalResolution,
            Vintasoft.Imaging.PixelFormat pixelFormat, int stripHeight)
            : base(imageWidth, imageHeight, horizontalResoultion, verticalResolution, pixelFormat)
        {
            this.stripHeight = stripHeight;

            // Math.Abs keeps the size positive if the lock reports a negative stride; the buffer
            // then holds one full stored row, padding included.
            this.buffer = new byte[System.Math.Abs(this.lockData.GetStride())];
        }

        #endregion
    }
}
