/*
 * Cuts a rectangle out of the image. Process allocates a buffer sized for the rectangle, and
 * BitDepthProcessor copies the region starting at the rectangle's left and top into it, using this
 * processor's progress callback. On success the buffer is swapped into newData and ImageInfo
 * shrinks to the rectangle's size.
 */
using System.Drawing;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    internal class CropProcessor : AcquiredImageProcessorBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CropProcessor"/> class.
        /// </summary>
        internal CropProcessor(Rectangle cropRectangle)
        {
            this.cropRectangle = cropRectangle;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets type of void acquired image processing.
        /// </summary>
        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.Crop;
        }

        #endregion



        #region Methods

        internal override bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData)
        {
            if (!ReportProgress(0, true))
            {
                OnProcessed();
                return false;
            }

            // For a 101 by 50 crop at 24 bits, the stride is (2424 + 31) & ~31 = 2432 bits, or 304
            // bytes, so the buffer holds 15200 bytes.
            int strideWidth = GetStride(cropRectangle.Width, imageInfo.BitCount);

            byte[] resultData = new byte[strideWidth * cropRectangle.Height];
            BitDepthProcessor copier = new BitDepthProcessor(GetAction(), cropRectangle.Left, cropRectangle.Top, cropRectangle.Width, cropRectangle.Height, resultData, cropRectangle.Width, cropRectangle.Height, 0, 0, new ProgressCallback(this.ReportProgress));
            // On failure or cancel the processed event is raised and imageInfo keeps its old size.
            if (!copier.Process(imageInfo, currData, ref newData))
            {
                OnProcessed();
                return false;
            }

            imageInfo.SetWidth(cropRectangle.Width);
            imageInfo.SetHeight(cropRectangle.Height);
            newData = resultData;
            ReportProgress(100, false);
            return true;
        }

        #endregion

        
        #region Fields

        /// <summary>
        /// Region in source pixel coordinates; its size becomes the new image size.
        /// </summary>
        Rectangle cropRectangle;

        #endregion

    }
}
