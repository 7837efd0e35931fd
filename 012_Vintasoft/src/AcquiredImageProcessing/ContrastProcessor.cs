/*
 * Stretches or compresses colors around mid-gray by a percentage in -100..100. Process turns the
 * percentage into a factor from 0 to 2 stored in cont, and ChangeContrast applies that factor to
 * each 8-bit value. The field must be set before any per-value call, so Process sets it first.
 * Palette images have only their palette in currData changed; 16, 24, 32 and 48-bit pixel data in
 * newData is changed in place row by row, with progress and cancellation checked after every row.
 * Failure or cancellation raises the processed event, and success reports 100 percent.
 */
using System;
using System.Drawing.Imaging;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    internal class ContrastProcessor : AcquiredImageProcessorBase
    {
        #region Constructor

        /// <summary>
        /// Percentage kept in -100..100 by SetContrast; it is stored as a double although the
        /// constructor takes an int.
        /// </summary>
        double contrast;
        /// <summary>
        /// Initializes a new instance of the <see cref="ContrastProcessor"/> class.
        /// </summary>
        internal ContrastProcessor(int contrast)
        {
            SetContrast(contrast);
        }

        /// <summary>
        /// Clamps rather than rejects: 250 becomes 100 and -300 becomes -100.
        /// </summary>
        internal void SetContrast(double value)
        {
            if (value < -100)
                contrast = -100;
            else if (value > 100)
                contrast = 100;
            else
                contrast = value;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets type of void acquired image processing.
        /// </summary>
        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.ChangeContrast;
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

            // The factor is 0 for -100, 1 for 0, and 2 for 100; contrast 50 gives 1.5.
            cont = ((100.0 + contrast) / 100.0);

            bool successfull = false;
            // Unlisted depths leave successfull false and end as a failure.
            switch (imageInfo.BitCount)
            {
                case 1:
                case 4:
                case 8:
                    ChangeIndexedColorContrast(currData);
                    successfull = true;
                    break;

                case 16:
                    successfull= Change16GrayContrast(imageInfo, currData, newData);
                    break;

                case 24:
                case 32:
                    successfull = ChangeFullColorContrast(imageInfo, currData, newData);
                    break;

                case 48:
                    successfull = Change48FullColorContrast(imageInfo, currData, newData);
                    break;               
            }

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

        double cont;
        /// <summary>
        /// Maps the byte to 0..1, shifts it so mid-gray 0.5 is the origin, scales by cont, and maps
        /// back, clamping to 0..255 and truncating. With cont 1.5 and value 200: 0.784 - 0.5 =
        /// 0.284, times 1.5 is 0.426, plus 0.5 is 0.926, times 255 is 236. With cont 0 every value
        /// becomes 127 (from 127.5). A factor of exactly 1 returns the value unchanged.
        /// </summary>
        byte ChangeContrast(byte value)
        {
            if (cont == 1)
                return value;
            double cl = value / 255d;
            cl -= .5d;
            cl *= cont;
            cl += .5d;
            cl *= 255d;
            if (cl < 0)
                return 0;
            if (cl > 255)
                return 255;
            return (byte)cl;
        }

        /// <summary>
        /// Treats data as four-byte palette entries and adjusts the first three bytes of each. The
        /// fourth byte and any trailing partial entry are untouched, and a null palette is skipped.
        /// </summary>
        void ChangeIndexedColorContrast(byte[] data)
        {
            if (data == null)
                return;

            int pixelsCount = data.Length >> 2;
            int curr = 0;
            int index = 0;

            for (int i = 0; i < pixelsCount; i++)
            {
                index = curr;
                data[index] = ChangeContrast(data[index]);

                index += 1;
                data[index] = ChangeContrast((data[index]));

                index += 1;
                data[index] = ChangeContrast((data[index]));

                curr += 4;
            }
        }

        /// <summary>
        /// Adjusts the first three bytes of each pixel in newData, stepping 3 bytes at 24 bits or 4
        /// at 32. Each row restarts at y * stride, so row padding is never read.
        /// </summary>
        bool ChangeFullColorContrast(ImageInfo imageInfo, byte[] currData, byte[] newData)
        {
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            int stepSize = imageInfo.BitCount >> 3;
            float progress = 0;
            // Each row adds 100 / height percent; ReportProgress raises an event only when the
            // whole percent changes.
            float stepProgress = 100f / height;
            int curr_index = 0;

            for (int y = 0; y < height; y++)
            {
                curr_index = y * imageInfo.GetStride();

                for (int x = 0; x < width; x++)
                {
                    newData[curr_index] = ChangeContrast(newData[curr_index]);

                    newData[curr_index + 1] = ChangeContrast(newData[curr_index + 1]);

                    newData[curr_index + 2] = ChangeContrast(newData[curr_index + 2]);

                    curr_index += stepSize;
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
        /// Reduces little-endian 16-bit gray to a byte, applies contrast, and scales back by 257.
        /// With cont 1.5, sample 30000 becomes 116, maps to 110, and is stored as 28270; sample
        /// 65535 becomes 255, is clamped at 255, and returns as 65535.
        /// </summary>
        bool Change16GrayContrast(ImageInfo imageInfo, byte[] currData, byte[] newData)
        {
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            float progress = 0;
            float stepProgress = 100f / height;
            int color;
            byte temp;
            int result;
            int curr_index = 0;

            for (int y = 0; y < height; y++)
            {
                curr_index = y * imageInfo.GetStride();

                for (int x = 0; x < width; x++)
                {
                    color = newData[curr_index] | (newData[curr_index + 1] << 8);
                    temp = (byte)((float)color * 255 / 65535f);
                    result = ChangeContrast(temp);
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
        /// Applies the same 16-bit reduction and contrast to each of the three little-endian
        /// channels in a six-byte pixel.
        /// </summary>
        bool Change48FullColorContrast(ImageInfo imageInfo, byte[] currData, byte[] newData)
        {
            int width = imageInfo.Width;
            int height = imageInfo.Height;
            float progress = 0;
            float stepProgress = 100f / height;
            int color;
            byte temp;
            int result;
            int curr_index = 0;

            for (int y = 0; y < height; y++)
            {
                curr_index = y * imageInfo.GetStride();

                for (int x = 0; x < width; x++)
                {

                    color = newData[curr_index] | (newData[curr_index + 1] << 8);
                    temp = (byte)((float)color * 255 / 65535f);
                    result = ChangeContrast(temp);
                    color = (int)(result * 65535f / 255f);

                    newData[curr_index] = (byte)(color);
                    newData[curr_index + 1] = (byte)(color >> 8);

                    color = newData[curr_index + 2] | (newData[curr_index + 3] << 8);
                    temp = (byte)((float)color * 255 / 65535f);
                    result = ChangeContrast(temp);
                    color = (int)(result * 65535f / 255f);

                    newData[curr_index + 2] = (byte)(color);
                    newData[curr_index + 3] = (byte)(color >> 8);

                    color = newData[curr_index + 4] | (newData[curr_index + 5] << 8);
                    temp = (byte)((float)color * 255 / 65535f);
                    result = ChangeContrast(temp);
                    color = (int)(result * 65535f / 255f);

                    newData[curr_index + 4] = (byte)(color);
                    newData[curr_index + 5] = (byte)(color >> 8);

                    curr_index += 6;
                }

                // process the event "Progress"
                progress += stepProgress;
                // Cancelling leaves earlier rows changed and later rows as they were.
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
