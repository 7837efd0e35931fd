using System;
using System.Drawing;
using System.Drawing.Imaging;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageRendering;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Crops the image.
    /// </summary>
    /// <seealso cref="Vintasoft.Imaging.ImageProcessing.ProcessingCommandWithRegion"/>
    public class CropCommand : ProcessingCommandWithRegion
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CropCommand"/> class.
        /// </summary>
        public CropCommand()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CropCommand"/> class.
        /// </summary>
        /// <param name="cropRect">The bounding rectangle of the rectangular
        /// crop area.</param>
        public CropCommand(Rectangle cropRect)
            : this()
        {
            // Only the bounding box of this region is used when cropping.
            RegionOfInterest = new RegionOfInterest(cropRect);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the command name.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.CropCommand_Name();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of the output image for specified
        /// pixel format of the input image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of the input image.</param>
        /// <returns>
        /// The pixel format of the output image that will be created
        /// after applying the command on the image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Returns copy of the ProcessingCommand object.
        /// </summary>
        public override object Clone()
        {
            CropCommand command = new CropCommand();
            this.CopyTo(command);
            return command;
        }

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="image">The image which must be processed.</param>
        /// <returns>The image processed successfully.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // An empty rectangle means the crop would cover the whole image, so nothing is changed
            // and false is returned.
            Rectangle cropRect = GetCropRect(image);
            if (cropRect.IsEmpty)
                return false;

            VintasoftImage croppedImage = CropImage(image, cropRect);
            if (croppedImage != null)
                image.SetImage(croppedImage);
            return croppedImage != null;
        }

        /// <summary>
        /// Processes the specified source image.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="processedImage">The processed image.</param>
        /// <returns>The source image processed successfully.</returns>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            Rectangle cropRect = GetCropRect(sourceImage);
            if (cropRect.IsEmpty)
            {
                // The result is a clone rather than the source itself, so the caller always owns a
                // separate image.
                processedImage = (VintasoftImage)sourceImage.Clone();
                return false;
            }

            processedImage = CropImage(sourceImage, cropRect);
            return processedImage != null;
        }

        /// <summary>
        /// Returns rectangle for cropping.
        /// </summary>
        /// <param name="image">Image that must be cropped.</param>
        Rectangle GetCropRect(VintasoftImage image)
        {
            // get bounding box of the crop rectangle
            Rectangle cropRect = RegionOfInterest.GetBoundingBox();

            // A negative origin is rejected, as the RegionOfInterest setter does; a rectangle that
            // starts inside the image but extends beyond it is clipped below instead of rejected.
            if (cropRect.X >= image.Width || cropRect.Y >= image.Height || cropRect.X < 0 || cropRect.Y < 0)
            {
                throw new ImageProcessingException(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    StringTable.ExceptionMessage_RegionIsLocatedOutOfImage(), Name, StringTable.RegionOfInterestPropertyName()));
            }

            // if the crop rectangle is out of right border of the image
            if (cropRect.X + cropRect.Width > image.Width)
                // decrease the crop rectangle width
                cropRect = new Rectangle(
                    cropRect.X,
                    cropRect.Y,
                    (image.Width - cropRect.X),
                    cropRect.Height);

            // if the crop rectangle is out of bottom border of the image
            if (cropRect.Y + cropRect.Height > image.Height)
                // decrease the crop rectangle height
                cropRect = new Rectangle(
                    cropRect.X,
                    cropRect.Y,
                    cropRect.Width,
                    (image.Height - cropRect.Y));

            // if the crop rectangle is whole image
            if (cropRect.Width == image.Width && cropRect.Height == image.Height)
                // set the crop rectangle to empty rectangle
                return Rectangle.Empty;

            // return the bounding box of the crop rectangle
            return cropRect;
        }

        /// <summary>
        /// Crops the specified image.
        /// </summary>
        /// <param name="image">Image that must be cropped.</param>
        /// <param name="cropRect">The bounding rectangle of the rectangular
        /// crop area.</param>
        /// <returns>The cropped image.</returns>
        VintasoftImage CropImage(VintasoftImage image, Rectangle cropRect)
        {
            VintasoftImage croppedImage = null;
            // The renderer path may return a different pixel format, so the result is converted
            // back to the source format to keep GetOutputPixelFormat true.
            if (ImageRenderer.CanPerformImageRegionLosslessRendering(image))
            {
                ImageRenderer imageRenderer = new ImageRenderer(image);
                ImageRenderingTask imageRenderingTask = ImageRenderingTask.CreateImageRegion(cropRect);
                croppedImage = imageRenderer.ExecuteRendering(imageRenderingTask);
                croppedImage.Resolution = image.Resolution;
                if (image.PixelFormat != croppedImage.PixelFormat)
                {
                    ChangePixelFormatCommand command = new ChangePixelFormatCommand(image.PixelFormat);
                    command.ExecuteInPlace(croppedImage);
                }
            }
            else
            {
                // allocate memory for image, that containt the crop area
                croppedImage = new VintasoftImage(cropRect.Width, cropRect.Height, image.PixelFormat);
                // copy the resolution
                croppedImage.Resolution = image.Resolution;
                // Indexed formats need the palette copied, or the copied index bytes would refer
                // to an empty palette.
                if (image.Palette.ColorCount > 0)
                {
                    croppedImage.Palette.SetColors(image.Palette.GetAsArray());
                }

                if (!CropImage(image, croppedImage, cropRect))
                    return null;
            }
            return croppedImage;
        }

        /// <summary>
        /// Crops the specified image.
        /// </summary>
        /// <param name="image">Image that must be cropped.</param>
        /// <param name="croppedImage">The destination image for cropping.</param>
        /// <param name="cropRect">The bounding rectangle of the crop area.</param>
        /// <returns>The image processed successfully.</returns>
        bool CropImage(VintasoftImage image, VintasoftImage croppedImage, Rectangle cropRect)
        {
            PixelManipulator pixelManipulator = image.GetPixelManipulator();

            // Source and destination share one row buffer: each read fills it and the following
            // write emits the same bytes, so rows are copied without repacking.
            pixelManipulator.LockPixelsForSerialAccess(cropRect, BitmapLockMode.Read, image.PixelFormat, null, false);

            PixelManipulator croppedPixelManipulator = croppedImage.GetPixelManipulator();
            // initialize the pixel manipulator for the cropped image
            croppedPixelManipulator.LockPixelsForSerialAccess(
                new Rectangle(0, 0, cropRect.Width, cropRect.Height),
                BitmapLockMode.Write, croppedImage.PixelFormat, null, false);

            int width = cropRect.Width;
            int height = cropRect.Height;
            // Buffer length follows the crop width in the source format, which matches the
            // destination since both formats are equal.
            int stride = VintasoftBitmap.GetRowWidthInBytes(image.PixelFormat, width);
            byte[] buffer = new byte[stride];

            pixelManipulator.SerialBuffer = buffer;
            croppedPixelManipulator.SerialBuffer = buffer;

            // if progress event is supported
            if (IsProgressChangedHandled())
            {
                float processedRows = 0;
                // Example: 200 rows gives 0.5 percent per row, reaching 100 after the last row.
                float rowDelta = 100f / height;
                while (pixelManipulator.TryReadRowAndMoveToNext())
                {
                    croppedPixelManipulator.WriteRowAndMoveToNext();

                    processedRows += rowDelta;
                    // if execution is canceled
                    if (!RaiseProgress(processedRows, true))
                    {
                        croppedPixelManipulator.UnlockPixels();
                        // On cancel the destination is closed with false, unlike the success path
                        // which passes true.
                        croppedImage.ClosePixelManipulator(false);

                        pixelManipulator.UnlockPixels();
                        image.ClosePixelManipulator(false);

                        return false;
                    }
                }
            }
            else
            {
                while (pixelManipulator.TryReadRowAndMoveToNext())
                {
                    croppedPixelManipulator.WriteRowAndMoveToNext();
                }
            }

            croppedPixelManipulator.UnlockPixels();
            croppedImage.ClosePixelManipulator(true);

            pixelManipulator.UnlockPixels();
            image.ClosePixelManipulator(false);

            return true;
        }
        #endregion

    }
}
