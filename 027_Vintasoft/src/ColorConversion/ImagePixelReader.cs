/*
 * Reads an image's pixels as raw bytes, one row at a time from the top. The constructor locks the
 * whole image for reading. Each ReadRow call copies the next row, Stride bytes, into the caller's
 * buffer and advances the row counter, so the buffer must hold at least Stride bytes. Dispose
 * releases the pixel manipulator, and repeated calls do nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using Vintasoft.Imaging;

namespace ColorConversion
{
    internal sealed class ImagePixelReader : IDisposable
    {
        #region Fields

        VintasoftImage _image;
        PixelManipulator _imageManipulator;
        int _width;

        internal readonly int Height;
        /// <summary>
        /// Taken as an absolute value, so a negative manipulator stride still gives a positive byte
        /// count per row.
        /// </summary>
        internal readonly int Stride;

        int currentLoc;
        bool isDisposed;

        #endregion


        #region Constructor
        internal ImagePixelReader(VintasoftImage image)
        {
            _image = image;
            _imageManipulator = this._image.GetPixelManipulator();
            _imageManipulator.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);

            _width = image.Width;
            Height = image.Height;
            Stride = Math.Abs(_imageManipulator.Stride);

            currentLoc = 0;

        }
        #endregion


        #region Mothods

        /// <summary>
        /// The finalizer path leaves the image alone, since the image may already have been
        /// finalized.
        /// </summary>
        /// <summary>
        /// Reads the next row of the image into the buffer (Stride bytes).
        /// </summary>
        internal void ReadRow(byte[] row)
        {
            _imageManipulator.ReadRowData(currentLoc, row, 0, Stride);
            // Rows are read strictly in sequence; there is no way to seek back.
            currentLoc++;
        }

        ~ImagePixelReader()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if (isDisposed)
                return;

            // The manipulator is closed only on an explicit Dispose, never from the finalizer.
            if (isDisposing)
            {
                _image.ClosePixelManipulator(false);
            }

            isDisposed = true;
        }
        #endregion
    }
}
