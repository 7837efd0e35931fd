/*
 * Base for processors that transform one acquired image. Each subclass names its action and
 * implements Process over the image info, a palette or auxiliary array, and the pixel buffer.
 * Subclasses report progress through ReportProgress, which turns a float percent into at most one
 * ProgressChanged event per whole percent and lets a handler cancel. They raise the processed
 * event through OnProcessed. Static helpers compute row sizes for bit depths, TryConvertPixels
 * picks a border-detection helper by bit depth, and FindClosestPaletteIndex matches a gray level
 * against a palette. Handler lists change through compare-and-swap loops, so concurrent add and
 * remove calls do not lose updates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Threading;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    internal abstract class AcquiredImageProcessorBase
    {
        /// <summary>
        /// Suspended flag, read and written only through GetSuspended and SetSuspended; no method
        /// in this class checks it while processing.
        /// </summary>
        bool inactivated;

        internal int SourceWidth;
        internal int SourceHeight;
        internal int SourceStride;

        EventHandler<AcquiredImageProcessingProgressEventArgs> progressChanged;
        EventHandler<AcquiredImageProcessedEventArgs> processed;

        /// <summary>
        /// Same signature as ReportProgress, so a processor can hand its own ReportProgress to a
        /// helper such as BitDepthProcessor and share its progress reporting and cancellation.
        /// </summary>
        internal delegate bool ProgressCallback(float progress, bool canCancel);

        internal AcquiredImageProcessorBase()
        {
        }

        internal abstract AcquiredImageProcessingAction GetAction();

        internal abstract bool Process(ImageInfo imageInfo, byte[] currData, ref byte[] newData);

        internal bool GetSuspended()
        {
            return inactivated;
        }

        internal void SetSuspended(bool value)
        {
            inactivated = value;
        }

        /// <summary>
        /// Last whole percent reported. It starts at -1 so the first call, even with 0, raises an
        /// event, and it persists across Process calls on the same instance.
        /// </summary>
        int oldProgress = -1;
        /// <summary>
        /// Truncates progress to a whole percent and raises ProgressChanged only when that percent
        /// differs from the last one, so 12.2 then 12.9 yield a single event. Returns false only
        /// when an event was raised with canCancel true and a handler set Cancel; when the percent
        /// is unchanged it returns true without asking handlers.
        /// </summary>
        internal bool ReportProgress(float progress, bool canCancel)
        {
            int newProgress = (int)progress;
            if (newProgress != oldProgress)
            {
                oldProgress = newProgress;
                AcquiredImageProcessingProgressEventArgs e = new AcquiredImageProcessingProgressEventArgs(GetAction(), newProgress, canCancel);
                OnProgressChanged(e);
                if (e.CanCancel && e.Cancel)
                    return false;
            }
            return true;
        }

        internal void OnProgressChanged(AcquiredImageProcessingProgressEventArgs e)
        {
            if (progressChanged != null)
                progressChanged(this, e);
        }

        // raises the processed event
        internal void OnProcessed()
        {
            // The event carries only the action kind. The brightness, contrast, crop and canvas
            // processors raise it when Process fails or is cancelled, not after a successful run.
            if (processed != null)
                processed(this, new AcquiredImageProcessedEventArgs(GetAction()));
        }

        /// <summary>
        /// Copies the source size and stride into the fields; until this is called, SourceWidth,
        /// SourceHeight and SourceStride stay 0.
        /// </summary>
        internal void SetSourceInfo(ImageInfo imageInfo)
        {
            SourceWidth = imageInfo.Width;
            SourceHeight = imageInfo.Height;
            SourceStride = imageInfo.GetStride();
        }

        /// <summary>
        /// Bytes of pixel data in one row, without padding. Depths of 8 and more use whole bytes
        /// per pixel, so width 10 at 24 bits gives 30. Depths 1 and 4 round a partial byte up:
        /// width 10 at 1 bit gives 1 + 1 = 2, and width 5 at 4 bits gives 2 + 1 = 3. Any other
        /// depth below 8 returns 0.
        /// </summary>
        internal static int GetByteWidth(int width, int bitCount)
        {
            if (bitCount >= 8)
                return width * (bitCount >> 3);

            if (bitCount == 1)
                return width / 8 + ((width % 8 == 0) ? 0 : 1);

            if (bitCount == 4)
                return width / 2 + ((width % 2 == 0) ? 0 : 1);

            return 0;
        }

        /// <summary>
        /// Row size padded to a 4-byte boundary. Because + binds tighter than &amp;, the bit count
        /// is rounded up to a multiple of 32 before dividing by 8. Width 10 at 24 bits gives 240 +
        /// 31 = 271, masked to 256, so 32 bytes; width 10 at 1 bit gives 32 bits, so 4 bytes.
        /// </summary>
        internal static int GetStride(int width, int bitCount)
        {
            return (width * bitCount + 31 & ~31) / 8;
        }

        /// <summary>
        /// Chooses a border-detection helper by bit depth and returns its mask and palette index
        /// through the out parameters. Both are zeroed first so they are defined on every path. The
        /// 1-bit case always reports success; unsupported depths return false with both outputs 0.
        /// </summary>
        internal bool TryConvertPixels(ImageInfo imageInfo, byte[] currData, byte[] newData, out ulong mask, out byte bitMask)
        {
            mask = 0;
            bitMask = 0;
            switch (imageInfo.BitCount)
            {
                case 1:
                    BorderInkDetector.DetectBorderInk(imageInfo, currData, newData, out mask, out bitMask);
                    return true;

                case 4:
                    return new PaletteBorderDetector().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                case 8:
                    return new RgbBorderCheck().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                case 16:
                    return new WordBorderCheck().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                case 24:
                case 32:
                    // At 24 and 32 bits the helper receives null instead of currData.
                    return new RandomDitherSource().TryDetectBorderColor(imageInfo, null, newData, out mask, out bitMask);

                case 48:
                    return new DefaultBorderCheck().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Same dispatch as TryConvertPixels, except that 24 and 32 bits use WhiteBorderDetector.
        /// </summary>
        internal bool TryConvertPixelsAlt(ImageInfo imageInfo, byte[] currData, byte[] newData, out ulong mask, out byte bitMask)
        {
            mask = 0;
            bitMask = 0;
            switch (imageInfo.BitCount)
            {
                case 1:
                    BorderInkDetector.DetectBorderInk(imageInfo, currData, newData, out mask, out bitMask);
                    return true;

                case 4:
                    return new PaletteBorderDetector().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                case 8:
                    return new RgbBorderCheck().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                case 16:
                    return new WordBorderCheck().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                case 24:
                case 32:
                    return new WhiteBorderDetector().TryDetectBorderColor(imageInfo, null, newData, out mask, out bitMask);

                case 48:
                    return new DefaultBorderCheck().TryDetectBorderColor(imageInfo, currData, newData, out mask, out bitMask);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the index of the palette entry whose luminance is nearest to a gray of the given
        /// level. Entries are four bytes, with offsets 2, 1 and 0 weighted 30, 59 and 11 (the usual
        /// red, green and blue luma weights scaled by 100), so the target is 100 * value. For value
        /// 255 the target is 25500; a pure white entry also scores 25500, distance 0, and the
        /// search stops there. Ties keep the lowest index, and an empty palette returns 0.
        /// </summary>
        internal byte FindClosestPaletteIndex(byte[] palette, byte value)
        {
            int target = 30 * value + 59 * value + 11 * value;
            byte index = 0;
            // Four bytes per entry; bytes past the last full multiple of four are ignored.
            int colorsCount = palette.Length >> 2;
            int minDistance = int.MaxValue;

            for (int i = 0; i < colorsCount; i++)
            {
                int luminance = 30 * palette[4 * i + 2] + 59 * palette[4 * i + 1] + 11 * palette[4 * i];
                int distance = Math.Abs(luminance - target);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    index = (byte)i;
                    if (minDistance == 0)
                        break;
                }
            }

            return index;
        }

        /// <summary>
        /// Lock-free add: reads the current delegate, builds the combined list, and stores it only
        /// if the field still holds what was read. Otherwise it retries with the value another
        /// thread stored.
        /// </summary>
        internal void AddProgressChangedHandler(EventHandler<AcquiredImageProcessingProgressEventArgs> handler)
        {
            EventHandler<AcquiredImageProcessingProgressEventArgs> current = progressChanged;
            EventHandler<AcquiredImageProcessingProgressEventArgs> expected;
            do
            {
                expected = current;
                EventHandler<AcquiredImageProcessingProgressEventArgs> updated = (EventHandler<AcquiredImageProcessingProgressEventArgs>)Delegate.Combine(expected, handler);
                current = Interlocked.CompareExchange(ref progressChanged, updated, expected);
            }
            while (current != expected);
        }

        /// <summary>
        /// Same compare-and-swap retry as the add method, but using Delegate.Remove; removing a
        /// handler that is not in the list leaves it unchanged.
        /// </summary>
        internal void RemoveProgressChangedHandler(EventHandler<AcquiredImageProcessingProgressEventArgs> handler)
        {
            EventHandler<AcquiredImageProcessingProgressEventArgs> current = progressChanged;
            EventHandler<AcquiredImageProcessingProgressEventArgs> expected;
            do
            {
                expected = current;
                EventHandler<AcquiredImageProcessingProgressEventArgs> updated = (EventHandler<AcquiredImageProcessingProgressEventArgs>)Delegate.Remove(expected, handler);
                current = Interlocked.CompareExchange(ref progressChanged, updated, expected);
            }
            while (current != expected);
        }

        /// <summary>
        /// Compare-and-swap add for the processed event, in the same pattern as
        /// AddProgressChangedHandler.
        /// </summary>
        internal void AddProcessedHandler(EventHandler<AcquiredImageProcessedEventArgs> handler)
        {
            EventHandler<AcquiredImageProcessedEventArgs> current = processed;
            EventHandler<AcquiredImageProcessedEventArgs> expected;
            do
            {
                expected = current;
                EventHandler<AcquiredImageProcessedEventArgs> updated = (EventHandler<AcquiredImageProcessedEventArgs>)Delegate.Combine(expected, handler);
                current = Interlocked.CompareExchange(ref processed, updated, expected);
            }
            while (current != expected);
        }

        /// <summary>
        /// Compare-and-swap removal for the processed event.
        /// </summary>
        internal void RemoveProcessedHandler(EventHandler<AcquiredImageProcessedEventArgs> handler)
        {
            EventHandler<AcquiredImageProcessedEventArgs> current = processed;
            EventHandler<AcquiredImageProcessedEventArgs> expected;
            do
            {
                expected = current;
                EventHandler<AcquiredImageProcessedEventArgs> updated = (EventHandler<AcquiredImageProcessedEventArgs>)Delegate.Remove(expected, handler);
                current = Interlocked.CompareExchange(ref processed, updated, expected);
            }
            while (current != expected);
        }
    }
}
