/*
 * Smooths Bgr24, Bgra32 and Gray8 images in place, replacing each pixel of the processed area with
 * the midpoint, mean or median of a window of windowSize pixels. When the direction is only
 * horizontal, the window shrinks to a single row; when it is only vertical, to a single column.
 * ProcessImageInPlace widens a non-empty region of interest by the window radius, locks that area
 * for reading and writing, and hands both the locked and the unwidened rectangles to a per-format
 * worker. The color worker keeps a buffer of source rows around the current row, computes every
 * pixel from that buffer, writes the row back and then calls UpdateWindowRows to move the buffer
 * on. Settings are copied between instances through Clone and CopyTo, and
 * GetRegionOptimalDecomposition splits large images into strips for multithreaded runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Smooths an image by the mean, median or midpoint of the pixels in a window.
    /// </summary>
    internal partial class SmoothingCommand : ProcessingCommandWithRegion
    {
        /// <summary>
        /// Supported pixel formats.
        /// </summary>
        private static ReadOnlyCollection<PixelFormat> supportedPixelFormats;
        /// <summary>
        /// The window size for the filter.
        /// </summary>
        private int windowSize;
        /// <summary>
        /// The smoothing algorithm.
        /// </summary>
        private TableSelector selector;
        /// <summary>
        /// The direction in which the command should process the image.
        /// </summary>
        private ImageProcessingDirection direction;

        /// <summary>
        /// Initializes the <see cref="SmoothingCommand"/> class.
        /// </summary>
        static SmoothingCommand()
        {
            // The list is built once per type and exposed read-only, so every instance shares it
            // and callers cannot change which formats are accepted.
            List<PixelFormat> formats = new List<PixelFormat>();
            formats.Add(PixelFormat.Bgr24);
            formats.Add(PixelFormat.Bgra32);
            formats.Add(PixelFormat.Gray8);
            supportedPixelFormats = formats.AsReadOnly();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="selector">The smoothing algorithm.</param>
        internal SmoothingCommand(TableSelector selector)
            : this(selector, 1)
        {
        }

        /// <summary>
        /// The color channels to process.
        /// </summary>
        private RgbColorChannel colorChannel = RgbColorChannel.RGB;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="selector">The smoothing algorithm.</param>
        /// <param name="windowSize">Window size for the filter.</param>
        internal SmoothingCommand(TableSelector selector, int windowSize)
        {
            // The selector is fixed here and has no setter in this class, which is why Clone
            // passes it to the constructor. SetWindowSize runs first, so an even or non-positive
            // size throws before the object exists.
            this.selector = selector;
            SetWindowSize(windowSize);
            SetDirection(ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical);
            SetColorChannel(RgbColorChannel.RGB);
        }

        /// <summary>
        /// Gets the name of the <see cref="ProcessingCommandBase" />.
        /// </summary>
        public override string Name
        {
            // The display name comes from the localized string table rather than from the
            // selector, so all three algorithms report the same name.
            get { return StringTable.Smoothing(); }
        }

        /// <summary>
        /// Gets the list of pixel formats that supported by processing command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }

        /// <summary>
        /// Sets the window size for the filter.
        /// </summary>
        /// <param name="value">Any positive odd value.</param>
        internal void SetWindowSize(int value)
        {
            // The window must have a centre pixel with windowSize / 2 pixels on each side. For
            // example, 5 gives a radius of 2, 4 is rejected as even and 0 is rejected as too
            // small.
            if (value < 1)
                throw new ArgumentException(StringTable.IntegerGreaterThan());
            if (value % 2 == 0)
                throw new ArgumentException(StringTable.IntegerOddValue());

            windowSize = value;
        }

        /// <summary>
        /// Gets pixel format of a processed image whose original pixel format 
        /// is <paramref name="inputPixelFormat" />. 
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of an unprocessed image.</param>
        /// <returns>
        /// Pixel format of a processed image, or <see cref="PixelFormat.Undefined" />
        /// if <paramref name="inputPixelFormat" /> is not supported by processing command.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Smoothing never changes the pixel layout, so a supported format maps to itself and
            // every other format maps to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Makes a deep copy of this <see cref="SmoothingCommand"/>.
        /// </summary>
        public override object Clone()
        {
            // The new command starts with window size 1; CopyTo then overwrites the window size,
            // direction, channels and the base-class state.
            SmoothingCommand cmd = new SmoothingCommand(GetSelector());
            CopyTo(cmd);
            return cmd;
        }

        /// <summary>
        /// Copies command to specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // Base state is copied first. The cast throws InvalidCastException if the target is
            // not a SmoothingCommand.
            base.CopyTo(command);
            SmoothingCommand cmd = (SmoothingCommand)command;
            cmd.SetWindowSize(GetWindowSize());
            cmd.SetDirection(GetDirection());
            cmd.SetColorChannel(GetColorChannel());
        }

        /// <summary>
        /// Gets optimal region decomposition for multithreading processing.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="rect">The rectangle of image area which should be processed.</param>
        /// <param name="regionCount">The count of calculated image areas.</param>
        /// <param name="requiredMargin">The size of margin which is required for region processing.</param>
        /// <returns>Array which contains image areas for processing.</returns>
        public override Rectangle[] GetRegionOptimalDecomposition(VintasoftImage image, Rectangle rect, int regionCount, out int requiredMargin)
        {
            // Images under 0.1 megapixels (for example 300x300, which is 90,000 pixels), or no
            // larger than the window on either side, use the base decomposition instead of strips.
            if (image.Width * image.Height / 1000000.0 < 0.1 || image.Width <= GetWindowSize() || image.Height <= GetWindowSize())
                return base.GetRegionOptimalDecomposition(image, rect, regionCount, out requiredMargin);
            // Clipping to the image keeps strips from covering pixels that do not exist.
            Rectangle boundedRect = Rectangle.Intersect(new Rectangle(0, 0, image.Width, image.Height), rect);
            Rectangle[] rects = new Rectangle[regionCount];
            // Strips are cut across the longer side. For a height of 1000 split into 3 regions,
            // the heights are 333, 333 and 334, because the last strip takes the remainder.
            if (boundedRect.Height > boundedRect.Width)
            {
                int yAxis = boundedRect.Y;
                int height = boundedRect.Height / regionCount;
                for (int i = 0; i < regionCount; i++)
                {
                    if (i == regionCount - 1)
                        height = boundedRect.Height - (yAxis - boundedRect.Y);
                    rects[i] = new Rectangle(boundedRect.X, yAxis, boundedRect.Width, height);
                    yAxis += height;
                }
            }
            else
            {
                int xAxis = boundedRect.X;
                int width = boundedRect.Width / regionCount;
                for (int i = 0; i < regionCount; i++)
                {
                    if (i == regionCount - 1)
                        width = boundedRect.Width - (xAxis - boundedRect.X);
                    rects[i] = new Rectangle(xAxis, boundedRect.Y, width, boundedRect.Height);
                    xAxis += width;
                }
            }
            // Each strip needs windowSize / 2 extra pixels around it so that windows at its edges
            // see their neighbours; for example, a window of 7 needs a margin of 3.
            requiredMargin = GetWindowSize() / 2;
            return rects;
        }

        /// <summary>
        /// Processes image.
        /// </summary>
        /// <param name="image">Image that this command is processed.</param>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // if image size is 1x1 px or windowSize is 1, command is not applied
            if ((image.Width == 1 && image.Height == 1) || windowSize == 1)
                return false;
            // imageRect keeps the area whose pixels are written, while regionOfInterest may be
            // widened below so that windows near its edges can read outside it.
            Rectangle regionOfInterest = GetSafeRegionOfInterest(image);
            // clone region of interest
            Rectangle imageRect = new Rectangle(regionOfInterest.Location, regionOfInterest.Size);
            // Only an explicit region is widened, and only along the processed directions. For
            // example, with Y=10, Height=20 and window 5, Y becomes 8 and Height becomes 25, and
            // the result is then clamped to the image bounds.
            if (!RegionOfInterest.IsEmpty)
            {
                int halfWindowSize = windowSize / 2;
                if ((direction & ImageProcessingDirection.Vertical) != 0)
                {
                    regionOfInterest.Y -= halfWindowSize;
                    regionOfInterest.Height += windowSize;
                    if (regionOfInterest.Y < 0)
                        regionOfInterest.Y = 0;
                    if (regionOfInterest.Bottom > image.Height)
                        regionOfInterest.Height = image.Height - regionOfInterest.Y;
                }
                if ((direction & ImageProcessingDirection.Horizontal) != 0)
                {
                    regionOfInterest.X -= halfWindowSize;
                    regionOfInterest.Width += windowSize;
                    if (regionOfInterest.X < 0)
                        regionOfInterest.X = 0;
                    if (regionOfInterest.Right > image.Width)
                        regionOfInterest.Width = image.Width - regionOfInterest.X;
                }
            }
            // The locked area is the widened one, so the workers read window pixels from it but
            // write only inside imageRect.
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(regionOfInterest, BitmapLockMode.ReadWrite);
            // There is no default branch, so an unsupported format leaves the pixels untouched
            // while the lock is still taken and released.
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr24:
                    ApplySmoothingForBgrImageInPlace(pixelManipulator, regionOfInterest, imageRect, 3);
                    break;
                case PixelFormat.Bgra32:
                    ApplySmoothingForBgrImageInPlace(pixelManipulator, regionOfInterest, imageRect, 4);
                    break;
                case PixelFormat.Gray8:
                    ApplySmoothingForGrayImageInPlace(pixelManipulator, regionOfInterest, imageRect);
                    break;
            }
            // Pixels are unlocked before the manipulator is closed. The method returns true
            // whenever it got this far, even if progress reporting stopped the worker early.
            pixelManipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            return true;
        }

        /// <summary>
        /// Smooths the locked area of 24-bpp or 32-bpp color image.
        /// </summary>
        /// <param name="pixelManipulator">Pixel manipulator with locked pixels.</param>
        /// <param name="lockedRect">The locked image area.</param>
        /// <param name="processingRect">The image area which should be processed.</param>
        /// <param name="bytesPerPixel">The count of bytes per pixel.</param>
        private void ApplySmoothingForBgrImageInPlace(PixelManipulator pixelManipulator, Rectangle lockedRect, Rectangle processingRect, int bytesPerPixel)
        {
            // Coordinates inside this method are relative to the locked area. For example,
            // processing X=10 with locked X=8 gives startX=2 and endX=2+width.
            int windowLength = windowSize;
            int startX = Math.Max(0, processingRect.X - lockedRect.X);
            int endX = processingRect.Width + startX;
            int startY = Math.Max(0, processingRect.Y - lockedRect.Y);
            int endY = processingRect.Height + startY;
            int halfWindowSize = windowSize / 2;
            int horizontalRadius = halfWindowSize;
            int verticalRadius = halfWindowSize;
            int windowLeft = 0;
            int windowRight = 0;
            int windowRowCount = 0;
            // Horizontal-only filtering uses one buffer row, the current one, so the vertical
            // radius drops to 0.
            bool horizontalOnly = (direction & ImageProcessingDirection.Horizontal) != 0 && (direction & ImageProcessingDirection.Vertical) == 0;
            if (horizontalOnly)
            {
                verticalRadius = 0;
                windowRowCount = 1;
            }
            byte red = 0;
            byte green = 0;
            byte blue = 0;
            byte alpha = 0;
            byte maxRed, maxGreen, maxBlue, maxAlpha, minRed, minGreen, minBlue, minAlpha;
            int sumRed, sumGreen, sumBlue, sumAlpha, pixelCount;
            // A window never holds more than windowSize rows by windowSize columns, so these
            // arrays always fit the median samples, even at full size.
            byte[] redValues = new byte[windowLength * windowLength];
            byte[] greenValues = new byte[windowLength * windowLength];
            byte[] blueValues = new byte[windowLength * windowLength];
            byte[] alphaValues = new byte[windowLength * windowLength];
            int valueCount = 0;
            int rowWidth = pixelManipulator.RowWidthInBytes;
            // The buffer holds 2*verticalRadius+1 rows, which is windowSize rows, or a single row
            // in horizontal-only mode; the remaining bytes start as zero.
            byte[] windowRows = new byte[rowWidth * (verticalRadius * 2 + 1)];
            int offset = 0;
            byte[] row = new byte[rowWidth];
            int pixelOffset;

            // When processing starts within verticalRadius rows of the locked top, the buffer is
            // filled from locked row 0; otherwise it is filled starting halfWindowSize rows
            // further down. Either way, no more rows are read than the locked height.
            if (startY == 0 || verticalRadius >= startY)
            {
                for (int i = 0; i < verticalRadius * 2 + 1 && i < lockedRect.Height; i++)
                    pixelManipulator.ReadRowData(i, windowRows, rowWidth * i, rowWidth);
            }
            else
            {
                for (int i = 0; i < verticalRadius * 2 + 1 && i < lockedRect.Height; i++)
                    pixelManipulator.ReadRowData(i + halfWindowSize, windowRows, rowWidth * i, rowWidth);
            }

            // Progress is raised only when the whole percentage changes. For example, 400 rows
            // give a scale of 0.25, so progress moves once every 4 rows. A false result from
            // RaiseProgress stops the loop, and rows already written keep their new values.
            float progressScale = 100f / (endY - startY);
            int progress = 0;
            for (int y = startY; y < endY; y++)
            {
                if ((int)((y - startY) * progressScale) != progress)
                {
                    progress = (int)((y - startY) * progressScale);
                    if (!RaiseProgress(progress, true))
                        return;
                }
                // The output row starts as the current image row, so pixels outside startX..endX
                // and unselected channels keep their values, while window samples come from the
                // separate buffer.
                pixelManipulator.ReadRowData(y, row, 0, rowWidth);
                if ((direction & ImageProcessingDirection.Vertical) != 0)
                    windowRowCount = Math.Min(verticalRadius, lockedRect.Height - 1 - y) + Math.Min(y, verticalRadius) + 1;

                for (int x = startX; x < endX; x++)
                {
                    // The horizontal span is clipped to the locked width. For example, with radius
                    // 1, x=0 gives left 0 and right 2, so two columns are used; vertical-only mode
                    // uses just the pixel's own column.
                    if ((direction & ImageProcessingDirection.Horizontal) != 0)
                    {
                        windowLeft = -horizontalRadius;
                        windowRight = horizontalRadius + 1;
                        if (x - horizontalRadius < 0)
                            windowLeft = -x;
                        if (lockedRect.X + windowRight + x > lockedRect.Right)
                            windowRight = lockedRect.Right - (lockedRect.X + x);
                    }
                    else
                    {
                        windowLeft = 0;
                        windowRight = 1;
                    }

                    switch (selector)
                    {
                        case TableSelector.Midpoint:
                            maxRed = 0;
                            maxGreen = 0;
                            maxBlue = 0;
                            maxAlpha = 0;
                            minRed = 255;
                            minGreen = 255;
                            minBlue = 255;
                            minAlpha = 255;
                            for (int i = 0; i < windowRowCount; i++)
                            {
                                // rowWidth*i selects buffer row i, and
                                // (x+windowLeft)*bytesPerPixel selects the first pixel of the
                                // span. Bytes are stored in blue, green, red, alpha order.
                                offset = rowWidth * i + x * bytesPerPixel + windowLeft * bytesPerPixel;
                                for (int j = windowLeft; j < windowRight; j++, offset += bytesPerPixel)
                                {
                                    if (maxBlue < windowRows[offset])
                                        maxBlue = windowRows[offset];
                                    if (maxGreen < windowRows[offset + 1])
                                        maxGreen = windowRows[offset + 1];
                                    if (maxRed < windowRows[offset + 2])
                                        maxRed = windowRows[offset + 2];
                                    if (bytesPerPixel == 4 && maxAlpha < windowRows[offset + 3])
                                        maxAlpha = windowRows[offset + 3];
                                    if (minBlue > windowRows[offset])
                                        minBlue = windowRows[offset];
                                    if (minGreen > windowRows[offset + 1])
                                        minGreen = windowRows[offset + 1];
                                    if (minRed > windowRows[offset + 2])
                                        minRed = windowRows[offset + 2];
                                    if (bytesPerPixel == 4 && minAlpha > windowRows[offset + 3])
                                        minAlpha = windowRows[offset + 3];
                                }
                            }
                            // The midpoint is the truncated average of the extremes; for example,
                            // min 10 and max 51 give 30. For 3-byte pixels alpha stays at
                            // (255+0)/2, but it is never written.
                            blue = (byte)((minBlue + maxBlue) / 2);
                            green = (byte)((minGreen + maxGreen) / 2);
                            red = (byte)((minRed + maxRed) / 2);
                            alpha = (byte)((minAlpha + maxAlpha) / 2);
                            break;

                        case TableSelector.Mean:
                            sumRed = 0;
                            sumGreen = 0;
                            sumBlue = 0;
                            sumAlpha = 0;
                            for (int i = 0; i < windowRowCount; i++)
                            {
                                offset = rowWidth * i + x * bytesPerPixel + windowLeft * bytesPerPixel;
                                for (int j = windowLeft; j < windowRight; j++, offset += bytesPerPixel)
                                {
                                    sumBlue += windowRows[offset];
                                    sumGreen += windowRows[offset + 1];
                                    sumRed += windowRows[offset + 2];
                                    if (bytesPerPixel == 4)
                                        sumAlpha += windowRows[offset + 3];
                                }
                            }
                            // The pixel count is columns times rows. For example, a full 3x3
                            // window with a blue sum of 900 gives 900/9 = 100. Integer division
                            // truncates.
                            if (windowRight - windowLeft != 0)
                            {
                                pixelCount = (windowRight - windowLeft) * windowRowCount;
                                blue = (byte)(sumBlue / pixelCount);
                                green = (byte)(sumGreen / pixelCount);
                                red = (byte)(sumRed / pixelCount);
                                alpha = (byte)(sumAlpha / pixelCount);
                            }
                            break;

                        case TableSelector.Median:
                            // Samples are collected row by row into flat arrays, and valueCount
                            // ends as the number of pixels in the clipped window.
                            valueCount = 0;
                            for (int i = 0; i < windowRowCount; i++)
                            {
                                offset = rowWidth * i + x * bytesPerPixel + windowLeft * bytesPerPixel;
                                for (int j = windowLeft; j < windowRight; j++, offset += bytesPerPixel, valueCount++)
                                {
                                    blueValues[valueCount] = windowRows[offset];
                                    greenValues[valueCount] = windowRows[offset + 1];
                                    redValues[valueCount] = windowRows[offset + 2];
                                    if (bytesPerPixel == 4)
                                        alphaValues[valueCount] = windowRows[offset + 3];
                                }
                            }
                            // Only channels that will be written are sorted. The value at
                            // valueCount/2 is the middle one for an odd count (9 gives index 4);
                            // for an even count at an edge, such as 6, it is the upper of the two
                            // middle values.
                            if ((colorChannel & RgbColorChannel.B) != 0)
                                Array.Sort<byte>(blueValues, 0, valueCount);
                            if ((colorChannel & RgbColorChannel.G) != 0)
                                Array.Sort<byte>(greenValues, 0, valueCount);
                            if ((colorChannel & RgbColorChannel.R) != 0)
                                Array.Sort<byte>(redValues, 0, valueCount);
                            if ((colorChannel & RgbColorChannel.A) != 0)
                                Array.Sort<byte>(alphaValues, 0, valueCount);
                            blue = blueValues[valueCount / 2];
                            green = greenValues[valueCount / 2];
                            red = redValues[valueCount / 2];
                            alpha = alphaValues[valueCount / 2];
                            break;
                    }

                    // Only channels selected in colorChannel are stored, and alpha is stored only
                    // for 4-byte pixels.
                    pixelOffset = x * bytesPerPixel;
                    if ((colorChannel & RgbColorChannel.B) != 0)
                        row[pixelOffset] = blue;
                    if ((colorChannel & RgbColorChannel.G) != 0)
                        row[pixelOffset + 1] = green;
                    if ((colorChannel & RgbColorChannel.R) != 0)
                        row[pixelOffset + 2] = red;
                    if (bytesPerPixel == 4 && (colorChannel & RgbColorChannel.A) != 0)
                        row[pixelOffset + 3] = alpha;
                }
                // The row is written before the buffer moves on. While y is below verticalRadius,
                // windows still begin at buffer row 0, which the initial fill already holds, so
                // the buffer is advanced only from y = verticalRadius onward.
                pixelManipulator.WriteRowData(y, row, 0, rowWidth);
                if (y - verticalRadius >= 0)
                    UpdateWindowRows(windowRows, pixelManipulator, horizontalOnly, y, verticalRadius, lockedRect.Height, rowWidth);
            }
        }
    }
}
