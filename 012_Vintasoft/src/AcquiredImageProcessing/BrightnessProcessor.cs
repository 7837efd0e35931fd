/*
 * Shifts image brightness by a fixed offset derived from a percentage in -100..100, which scales
 * to a byte offset of up to ±255. Process first reports 0 percent, which may cancel, and skips all
 * work when the percentage is zero. It then dispatches by bit depth: palette-based images change
 * only their palette in currData, while 16, 24, 32 and 48-bit images are changed in place in
 * newData, row by row, with progress and cancellation checked after each row. Every channel is
 * clamped to its range after the shift. Failure or cancellation raises the processed event, and
 * success reports 100 percent.
 */
using System;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    internal class BrightnessProcessor : AcquiredImageProcessorBase
    {
        #region Constructor

        /// <summary>
        /// Percentage in -100..100, kept in range by SetBrightness.
        /// </summary>
        int brightness;
        /// <summary>
        /// Initializes a new instance of the <see cref="BrightnessProcessor"/> class.
        /// </summary>
        internal BrightnessProcessor(int brightness)
        {
            SetBrightness(brightness);
        }

        /// <summary>
        /// Clamps out-of-range input instead of rejecting it: 150 becomes 100 and -120 becomes
        /// -100.
        /// </summary>
        internal void SetBrightness(int value)
        {
            if (value < -100)
                brightness = -100;
            else if (value > 100)
                brightness = 100;
            else
                brightness = value;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets type of void acquired image processing.
        /// </summary>
        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.ChangeBrightness;
        }

        #endregion



        #region Methods

        internal override bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData)
        {
            // Reports 0 percent first so a handler can cancel before any data is touched.
            if (!ReportProgress(0, true))
            {
                OnProcessed();
                return false;
            }

            // Zero brightness is a no-op that returns success without raising the processed event.
            if (brightness == 0)
            {
                ReportProgress(100, false);
                return true;
            }

            // Brightness.
            int nBrightness = (int)(brightness / 100d * 255d);

            bool successfull = false;
            // The offset is the percentage scaled to 255 and truncated toward zero: 50 gives 127
            // (from 127.5) and -30 gives -76. Depths 1, 4 and 8 change only the palette, so no
            // per-row progress is reported for them. Unlisted depths leave successfull false.
            switch (imageInfo.BitCount)
            {
                case 1:
                case 4:
                case 8:
                    ChangeIndexedColorBrightness(currData, nBrightness);
                    successfull = true;
                    break;

                case 16:
                    successfull = Change16GrayBrightness(imageInfo, currData, newData, nBrightness);
                    break;

                case 24:
                case 32:
                    successfull = ChangeFullColorBrightness(imageInfo, currData, newData, nBrightness);
                    break;

                case 48:
                    successfull = Change48FullColorBrightness(imageInfo, currData, newData, nBrightness);
                    break;
            }

            // Failure here means an unsupported depth or a cancel inside a row loop; both raise
            // the processed event, while success only reports 100 percent.
            if (!successfull)
            {
                OnProcessed();
            }
            else
            {
                ReportProgress(100, false);
            }

            return successfull;
        }


        /// <summary>
        /// Treats data as a palette of four-byte entries and shifts the first three bytes of each,
        /// leaving the fourth alone. Bytes past the last full entry are skipped, and a null palette
        /// is ignored. With offset 127, a byte of 200 becomes 327 and is clamped to 255, while 10
        /// becomes 137.
        /// </summary>
        void ChangeIndexedColorBrightness(byte[] data, int nBrightness)
        {
            if (data == null)
                return;

            int pixelsCount = data.Length >> 2;

            int curr;
            int result;

            for (int i = 0, y = 0; i < pixelsCount; i++, y += 4)
            {
                curr = data[y];
                result = curr + nBrightness;
                if (result < 0)
                    result = 0;
                else if (result > 255)
                    result = 255;

                data[y] = (byte)result;


                curr = data[y + 1];
                result = curr + nBrightness;
                if (result < 0)
                    result = 0;
                else if (result > 255)
                    result = 255;

                data[y + 1] = (byte)result;

                curr = data[y + 2];
                result = curr + nBrightness;
                if (result < 0)
                    result = 0;
                else if (result > 255)
                    result = 255;

                data[y + 2] = (byte)result;
            }
        }

        /// <summary>
        /// Shifts the first three bytes of every pixel in newData. stepSize is 3 at 24 bits and 4
        /// at 32, so the fourth byte of a 32-bit pixel is left unchanged. Each row restarts at y *
        /// stride, so padding bytes at row ends are never touched.
        /// </summary>
        bool ChangeFullColorBrightness(ImageInfo imageInfo, byte[] currData, byte[] newData, int nBrightness)
        {
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            int stepSize = imageInfo.BitCount >> 3;
            float progress = 0;
            // Progress grows by 100 / height per row. With 200 rows each row adds 0.5, so
            // ReportProgress raises an event every second row.
            float stepProgress = 100f / height;

            int curr;
            int result;
            int curr_index = 0;

            for (int y = 0; y < height; y++)
            {
                curr_index = y * imageInfo.GetStride();

                for (int x = 0; x < width; x++)
                {
                    curr = newData[curr_index];
                    result = curr + nBrightness;
                    if (result < 0)
                        result = 0;
                    else if (result > 255)
                        result = 255;

                    newData[curr_index] = (byte)result;


                    curr = newData[curr_index + 1];
                    result = curr + nBrightness;
                    if (result < 0)
                        result = 0;
                    else if (result > 255)
                        result = 255;

                    newData[curr_index + 1] = (byte)result;

                    curr = newData[curr_index + 2];
                    result = curr + nBrightness;
                    if (result < 0)
                        result = 0;
                    else if (result > 255)
                        result = 255;

                    newData[curr_index + 2] = (byte)result;

                    curr_index += stepSize;
                }

                // process the event "Progress"
                progress += stepProgress;
                // A cancel stops mid-image; rows already processed keep the new brightness.
                if (!ReportProgress(progress, true))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles 16-bit little-endian grayscale. Each sample is reduced to 0..255, shifted,
        /// clamped, and scaled back by 65535 / 255 = 257. For sample 40000 and offset 50: 40000 *
        /// 255 / 65535 = 155.6, truncated to 155, plus 50 is 205, and back to 205 * 257 = 52685.
        /// The round trip keeps only 256 levels, so the low bits of every sample are lost.
        /// </summary>
        bool Change16GrayBrightness(ImageInfo imageInfo, byte[] currData, byte[] newData, int nBrightness)
        {
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            float progress = 0;
            float stepProgress = 100f / height;
            int color;
            int result;
            int curr_index = 0;

            for (int y = 0; y < height; y++)
            {
                curr_index = y * imageInfo.GetStride();

                for (int x = 0; x < width; x++)
                {
                    color = newData[curr_index] | (newData[curr_index + 1] << 8);
                    result = (int)((float)color * 255 / 65535f);
                    result += nBrightness;
                    if (result < 0)
                        result = 0;
                    else if (result > 255)
                        result = 255;
                    // Scaling back maps 0 to 0 and 255 to 65535 exactly.
                    color = (int)(result * 65535f / 255f);

                    newData[curr_index] = (byte)(color);
                    newData[curr_index + 1] = (byte)(color >> 8);

                    curr_index += 2;
                }

                // process the event "Progress"
                progress += stepProgress;
                if (!ReportProgress(progress, true))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same 16-bit conversion as Change16GrayBrightness to each of the three
        /// little-endian 16-bit channels in a six-byte pixel.
        /// </summary>
        bool Change48FullColorBrightness(ImageInfo imageInfo, byte[] currData, byte[] newData, int nBrightness)
        {
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            float progress = 0;
            float stepProgress = 100f / height;
            int color;
            int result;
            int curr_index = 0;

            for (int y = 0; y < height; y++)
            {
                curr_index = y * imageInfo.GetStride();

                for (int x = 0; x < width; x++)
                {
                    color = newData[curr_index] | (newData[curr_index + 1] << 8);
                    result = (int)(color * 255f / 65535f);
                    result += nBrightness;
                    if (result < 0)
                        result = 0;
                    else if (result > 255)
                        result = 255;
                    color = (int)(result * 65535f / 255f);

                    newData[curr_index] = (byte)(color);
                    newData[curr_index + 1] = (byte)(color >> 8);

                    color = newData[curr_index + 2] | (newData[curr_index + 3] << 8);
                    result = (int)(color * 255f / 65535f);
                    result += nBrightness;
                    if (result < 0)
                        result = 0;
                    else if (result > 255)
                        result = 255;
                    color = (int)(result * 65535f / 255f);

                    newData[curr_index + 2] = (byte)(color);
                    newData[curr_index + 3] = (byte)(color >> 8);

                    color = newData[curr_index + 4] | (newData[curr_index + 5] << 8);
                    result = (int)(color * 255f / 65535f);
                    result += nBrightness;
                    if (result < 0)
                        result = 0;
                    else if (result > 255)
                        result = 255;
                    color = (int)(result * 65535f / 255f);

                    newData[curr_index + 4] = (byte)(color);
                    newData[curr_index + 5] = (byte)(color >> 8);

                    curr_index += 6;
                }

                // process the event "Progress"
                progress += stepProgress;
                // Cancelling leaves earlier rows shifted and later rows as they were.
                if (!ReportProgress(progress, true))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion



    }
}
