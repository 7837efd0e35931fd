/*
 * Changes the canvas to a fixed size while keeping the old pixels. A zeroed buffer of newHeight
 * rows at the padded stride for newWidth is first passed, with the chosen border value and palette
 * index, to PendingStep. BitDepthProcessor then copies the whole source image into that buffer. On
 * success the buffer replaces newData and ImageInfo takes the new size.
 */
using System.Drawing.Imaging;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    internal class CanvasResizeProcessor : AcquiredImageProcessorBase
    {
        #region Constructor

        internal CanvasResizeProcessor(int newWidth, int newHeight,
            BorderColor border, int oldWidth, int oldHeight, bool transparent, bool selfColor, ulong selfMask, byte selfBitMask)
        {
            this.newWidth = newWidth;
            this.newHeight = newHeight;
            this.border = border;

            this.oldWidth = oldWidth;
            this.oldHeight = oldHeight;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets type of void acquired image processing.
        /// </summary>
        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.ResizeCanvas;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Border value and palette index for the new area. A detected border persists on the
        /// instance and is reused by later calls.
        /// </summary>
        ulong mask;
        byte bitMask;
        /// <summary>
        /// Set once detection has run, so TryConvertPixels is called at most once per instance;
        /// isMaskDefined records whether it succeeded.
        /// </summary>
        bool isTransparent;
        bool isMaskDefined;
        
        internal bool GetBorderResolved() { return isTransparent; }
        internal bool GetBorderConverted() { return isMaskDefined; }
        internal ulong GetBorderValue() { return mask; }
        internal byte GetPaletteIndex() { return bitMask; }

        internal override bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData)
        {
            if (!ReportProgress(0, true))
            {
                OnProcessed();
                return false;
            }

            // Each row is padded to 4 bytes. For example, newWidth 100 at 24 bits gives 2400 bits,
            // already a multiple of 32, so 300 bytes per row and 300 * newHeight bytes in total.
            int strideWidth = GetStride(newWidth, imageInfo.BitCount);

            byte[] resultData = new byte[strideWidth * newHeight];

            // Black uses an all-zero mask and White an all-ones mask. For palette images currData
            // is treated as the palette, and the entry closest to gray 0 or 255 becomes the index.
            if (border == BorderColor.Black)
            {
                mask = 0;
                if (currData != null)
                    bitMask = FindClosestPaletteIndex(currData, 0);
            }
            else if (border == BorderColor.White)
            {
                mask = ulong.MaxValue;
                if (currData != null)
                    bitMask = FindClosestPaletteIndex(currData, 255);
            }
            else if (!isTransparent)
            {
                isTransparent = true;
                isMaskDefined = TryConvertPixels(imageInfo, currData, newData, out mask, out bitMask);
            }


            // The border values are applied to the new buffer before the source pixels are copied
            // into it.
            PendingStep fillAttp = new PendingStep(newWidth, newHeight, mask, bitMask);
            fillAttp.Process(imageInfo, currData, ref resultData);



            BitDepthProcessor copier = new BitDepthProcessor(GetAction(), 0, 0, imageInfo.Width, imageInfo.Height, resultData, newWidth, newHeight, oldWidth, oldHeight, new ProgressCallback(this.ReportProgress));
            // A copy failure, including a cancel through the shared progress callback, raises the
            // processed event and leaves imageInfo at its old size.
            if (!copier.Process(imageInfo, currData, ref newData))
            {
                OnProcessed();
                return false;
            }

            imageInfo.SetWidth(newWidth);
            imageInfo.SetHeight(newHeight);
            newData = resultData;
            ReportProgress(100, false);
            return true;
        }
        #endregion



        #region Fields

        int oldWidth;
        int oldHeight;
        int newWidth;
        int newHeight;
        BorderColor border;

        #endregion

    }
}
