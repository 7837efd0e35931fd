using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Returns the alpha channel of a Bgra32 image as a Gray8 image: the brightness of a pixel is its
    /// alpha value (the mask form that <see cref="SetAlphaChannelMaskCommand"/> and
    /// <see cref="OverlayMaskedCommand"/> take).
    /// </summary>
    public class GetAlphaChannelMaskCommand : ProcessingCommandBase
    {

        #region Properties

        public override string Name
        {
            get { return "Get alpha channel mask"; }
        }

        public override bool CanModifyImage
        {
            get { return false; }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return new ReadOnlyCollection<PixelFormat>(new List<PixelFormat> { PixelFormat.Bgra32 }); }
        }

        #endregion



        #region Methods

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            return inputPixelFormat == PixelFormat.Bgra32 ? PixelFormat.Gray8 : PixelFormat.Undefined;
        }

        public override object Clone()
        {
            GetAlphaChannelMaskCommand command = new GetAlphaChannelMaskCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Builds a new Gray8 image of the same size and only reads the source, so CanModifyImage
        /// is false and the in-place path is not used.
        /// </summary>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            int width = sourceImage.Width;
            int height = sourceImage.Height;
            processedImage = new VintasoftImage(width, height, PixelFormat.Gray8);
            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator source = sourceImage.OpenPixelManipulator();
            PixelManipulator mask = processedImage.OpenPixelManipulator();
            source.LockPixels(rect, BitmapLockMode.Read);
            mask.LockPixels(rect, BitmapLockMode.Write);
            try
            {
                // Bgra32 stores 4 bytes per pixel in B, G, R, A order, so the alpha of pixel x is
                // at byte x * 4 + 3 (pixel 2 is at byte 11).
                byte[] sourceRow = new byte[width * 4];
                byte[] maskRow = new byte[width];
                for (int y = 0; y < height; y++)
                {
                    source.ReadRowData(y, sourceRow, 0, sourceRow.Length);
                    for (int x = 0; x < width; x++)
                        maskRow[x] = sourceRow[x * 4 + 3];
                    mask.WriteRowData(y, maskRow, 0, maskRow.Length);
                    // Progress is the share of rows done: row index 49 of 200 rows gives 25. A
                    // cancel stops the loop after the current row has been written.
                    if (!RaiseProgress((y + 1) * 100f / height, true))
                        break;
                }
            }
            finally
            {
                source.UnlockPixels();
                mask.UnlockPixels();
                // The source was only read, so it is closed with false; the mask was written, so
                // it is closed with true.
                sourceImage.ClosePixelManipulator(false);
                processedImage.ClosePixelManipulator(true);
            }
            return true;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // The output format differs from the input, so this command can only produce a new
            // image.
            throw new NotSupportedException();
        }

        #endregion

    }
}
