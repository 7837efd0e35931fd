using System;
using System.Drawing;

using Vintasoft.Imaging;

namespace ColorConversion
{
    /// <summary>
    /// Reads the rows of a region of a source image and writes the rows of the same region of
    /// an output image, one row after the other.
    /// </summary>
    internal class PixelRegionConverter : IDisposable
    {
        #region Fields

        VintasoftImage sourceImage;

        VintasoftImage outputImage;

        PixelManipulator sourceManipulator;

        PixelManipulator outputManipulator;

        int rowCount;

        int rowIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Locks the region of both images and reads the first source row.
        /// </summary>
        internal PixelRegionConverter(Rectangle rect, VintasoftImage sourceImage, PixelFormat sourcePixelFormat,
            VintasoftImage outputImage, PixelFormat outputPixelFormat)
        {
            this.sourceImage = sourceImage;
            this.outputImage = outputImage;
            rowCount = rect.Height;

            sourceManipulator = sourceImage.GetPixelManipulator();
            sourceManipulator.LockPixelsForSerialAccess(rect, BitmapLockMode.Read, sourcePixelFormat);

            outputManipulator = outputImage.GetPixelManipulator();
            outputManipulator.LockPixelsForSerialAccess(rect, BitmapLockMode.Write, outputPixelFormat);

            sourceManipulator.ReadRowAndMoveToNext();
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the buffer that holds the current source row.
        /// </summary>
        internal byte[] GetSourceRow()
        {
            return sourceManipulator.SerialBuffer;
        }

        /// <summary>
        /// Returns the buffer of the current output row.
        /// </summary>
        internal byte[] GetOutputRow()
        {
            return outputManipulator.SerialBuffer;
        }

        /// <summary>
        /// Writes the current output row and reads the next source row.
        /// </summary>
        /// <returns><b>false</b> if the last row is written.</returns>
        internal bool TryReadRow()
        {
            outputManipulator.WriteRowAndMoveToNext();
            rowIndex++;
            if (rowIndex >= rowCount)
                return false;
            sourceManipulator.ReadRowAndMoveToNext();
            return true;
        }

        /// <summary>
        /// Unlocks both images.
        /// </summary>
        public void Dispose()
        {
            if (sourceManipulator == null)
                return;
            outputManipulator.UnlockPixels();
            outputImage.ClosePixelManipulator(true);
            sourceManipulator.UnlockPixels();
            sourceImage.ClosePixelManipulator(false);
            sourceManipulator = null;
        }

        #endregion
    }
}
