using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Blends an overlay image into a Gray8 image, sample by sample, with the specified
    /// <see cref="ImageProcessing.BlendingMode"/>; the overlay is read as Gray8 brightness
    /// (a 1-bpp mask: set pixels are white, 255).
    /// </summary>
    public class OverlayWithBlendingCommand : ProcessingCommandBase
    {

        #region Fields

        VintasoftImage _overlayImage;

        BlendingMode _blendingMode = BlendingMode.Normal;

        #endregion



        #region Constructors

        /// <summary>
        /// The overlay is kept by reference and must not be disposed before the command runs. A
        /// null overlay throws when the command executes.
        /// </summary>
        public OverlayWithBlendingCommand(VintasoftImage overlayImage)
        {
            _overlayImage = overlayImage;
        }

        #endregion



        #region Properties

        public override string Name
        {
            get { return "Overlay with blending"; }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return new ReadOnlyCollection<PixelFormat>(new List<PixelFormat> { PixelFormat.Gray8 }); }
        }

        /// <summary>
        /// Gets or sets how a sample of the overlay is combined with a sample of the image.
        /// </summary>
        public BlendingMode BlendingMode
        {
            get { return _blendingMode; }
            set { _blendingMode = value; }
        }

        #endregion



        #region Methods

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            return inputPixelFormat == PixelFormat.Gray8 ? PixelFormat.Gray8 : PixelFormat.Undefined;
        }

        public override object Clone()
        {
            // The clone shares the same overlay image.
            OverlayWithBlendingCommand command = new OverlayWithBlendingCommand(_overlayImage);
            command.BlendingMode = _blendingMode;
            CopyTo(command);
            return command;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Only the overlapping area is blended. An 800x600 image with a 500x700 overlay gives
            // 500x600, and the rest of the image stays as it was.
            int width = Math.Min(image.Width, _overlayImage.Width);
            int height = Math.Min(image.Height, _overlayImage.Height);
            VintasoftImage overlay = _overlayImage;
            // Any other format is converted into a temporary Gray8 copy, which is disposed in the
            // finally block. The caller's overlay is never disposed here.
            if (overlay.PixelFormat != PixelFormat.Gray8)
                overlay = new ChangePixelFormatToGrayscaleCommand(PixelFormat.Gray8).Execute(_overlayImage);
            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator target = image.OpenPixelManipulator();
            PixelManipulator source = overlay.OpenPixelManipulator();
            target.LockPixels(rect, BitmapLockMode.ReadWrite);
            source.LockPixels(rect, BitmapLockMode.Read);
            try
            {
                // Gray8 uses one byte per pixel, so a row of the overlapping area is width bytes
                // long.
                byte[] row = new byte[width];
                byte[] overlayRow = new byte[width];
                for (int y = 0; y < height; y++)
                {
                    target.ReadRowData(y, row, 0, width);
                    source.ReadRowData(y, overlayRow, 0, width);
                    // The blended samples are written into row, which then replaces the image row.
                    BlendingMath.BlendSamples(_blendingMode, row, overlayRow, width);
                    target.WriteRowData(y, row, 0, width);
                }
            }
            finally
            {
                target.UnlockPixels();
                source.UnlockPixels();
                // The image is closed as changed even when blending leaves every sample as it was.
                image.ClosePixelManipulator(true);
                overlay.ClosePixelManipulator(false);
                if (overlay != _overlayImage)
                    overlay.Dispose();
            }
            return true;
        }

        #endregion

    }
}
