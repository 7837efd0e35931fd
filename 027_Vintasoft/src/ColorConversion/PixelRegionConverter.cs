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
            : this(rect, sourceImage, sourcePixelFormat, rect, outputImage, outputPixelFormat, true)
        {
        }

        /// <summary>
        /// Locks the source region of the source image and the output region of the output image;
        /// reads the first source row when <paramref name="readFirstRow"/> is <b>true</b>.
        /// </summary>
        internal PixelRegionConverter(Rectangle sourceRect, VintasoftImage sourceImage, PixelFormat sourcePixelFormat,
            Rectangle outputRect, VintasoftImage outputImage, PixelFormat outputPixelFormat, bool readFirstRow)
        {
            this.sourceImage = sourceImage;
            this.outputImage = outputImage;
            rowCount = sourceRect.Height;
            SourcePixelFormat = sourcePixelFormat;
            OutputPixelFormat = outputPixelFormat;

            sourceManipulator = sourceImage.GetPixelManipulator();
            // In place, one manipulator reads each row and writes it back: reading does not move on.
            if (outputImage == sourceImage)
            {
                sourceManipulator.LockPixelsForSerialAccess(sourceRect, BitmapLockMode.ReadWrite, sourcePixelFormat);
                outputManipulator = sourceManipulator;
            }
            else
            {
                sourceManipulator.LockPixelsForSerialAccess(sourceRect, BitmapLockMode.Read, sourcePixelFormat);
                outputManipulator = outputImage.GetPixelManipulator();
                outputManipulator.LockPixelsForSerialAccess(outputRect, BitmapLockMode.Write, outputPixelFormat);
            }

            if (readFirstRow)
                ReadSourceRow();
        }

        void ReadSourceRow()
        {
            if (outputManipulator == sourceManipulator)
                sourceManipulator.ReadRow();
            else
                sourceManipulator.ReadRowAndMoveToNext();
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the pixel format of the source rows.
        /// </summary>
        internal PixelFormat SourcePixelFormat { get; private set; }

        /// <summary>
        /// Gets the pixel format of the output rows.
        /// </summary>
        internal PixelFormat OutputPixelFormat { get; private set; }

        /// <summary>
        /// Gets the palette of the source image.
        /// </summary>
        internal Palette SourcePalette
        {
            get { return sourceImage.Palette; }
        }

        /// <summary>
        /// Reads the next source row into the source row buffer and returns the buffer.
        /// </summary>
        protected byte[] ReadNextSourceRow()
        {
            ReadSourceRow();
            return sourceManipulator.SerialBuffer;
        }

        /// <summary>
        /// Writes the output row buffer as the next output row.
        /// </summary>
        protected void WriteNextOutputRow()
        {
            outputManipulator.WriteRowAndMoveToNext();
        }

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
            ReadSourceRow();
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
