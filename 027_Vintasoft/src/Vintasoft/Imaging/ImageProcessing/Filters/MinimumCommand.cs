using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Applies a minimum filter to an image.
    /// </summary>
    public class MinimumCommand : ProcessingCommandWithRegion
    {
        #region Fields

        /// <summary>
        /// Shared by every instance and read-only, so callers of SupportedPixelFormats cannot
        /// change the list that IsPixelFormatSupported checks against.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> SharedPixelFormats;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the supported format list once per type: 24-bit and 32-bit color and 8-bit gray.
        /// </summary>
        static MinimumCommand()
        {
            List<PixelFormat> list = new List<PixelFormat>();
            list.Add(PixelFormat.Bgr24);
            list.Add(PixelFormat.Bgra32);
            list.Add(PixelFormat.Gray8);

            SharedPixelFormats = list.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumCommand"/> class.
        /// </summary>
        public MinimumCommand()
            : this(3)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Window size for the filter. Any positive odd value is supported.</param>
        public MinimumCommand(int windowSize)
            : this(windowSize, ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Window size for the filter. Any positive odd value is supported.</param>
        /// <param name="direction">Direction in which image should be processed.</param>
        public MinimumCommand(int windowSize, ImageProcessingDirection direction)
            : this(windowSize, direction, RgbColorChannel.RGB)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Window size for the filter. Any positive odd value is supported.</param>
        /// <param name="direction">Direction in which image should be processed.</param>
        public MinimumCommand(int windowSize, ImageProcessingDirection direction, RgbColorChannel colorChannel)
        {
            // Goes through the property setters, so an invalid window size throws at construction.
            this.WindowSize = windowSize;
            this.Direction = direction;
            this.ColorChannel = colorChannel;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Window size.
        /// </summary>
        int _windowSize = 3;
        /// <summary>
        /// Specifies selected color channel.
        /// </summary>
        RgbColorChannel _colorChannel = RgbColorChannel.RGB;
        /// <summary>
        /// Processing direction.
        /// </summary>
        ImageProcessingDirection _direction = ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical;

        #endregion

        #region Properties

        /// <summary>
        /// Gets readable name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.MinimumCommand_Name();
            }
        }

        /// <summary>
        /// Returns supported pixel formats of image.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return SharedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets window size for minimum filter.
        /// </summary>
        [Description("Window size for the filter.\r\nSupported value is any positive odd value.")]
        [DefaultValue(3)]
        public int WindowSize
        {
            get
            {
                return _windowSize;
            }
            set
            {
                // The window is centred on the pixel, so 1 is the smallest size accepted.
                if (value < 1)
                    throw new ArgumentException(StringTable.Errors_WindowSizeLessZero());

                // An even size has no centre pixel. For example, 2 is rejected while 3 is
                // accepted.
                if (value % 2 == 0)
                    throw new ArgumentException(StringTable.Errors_WindowSizeEven());

                _windowSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the color channel to process.
        /// </summary>
        [DefaultValue(RgbColorChannel.RGB)]
        [Description("Color channel(s) to process.")]
        public RgbColorChannel ColorChannel
        {
            get
            {
                return _colorChannel;
            }
            set
            {
                _colorChannel = value;
            }
        }

        /// <summary>
        /// Gets or sets direction in which image should be processed.
        /// </summary>
        [DefaultValue(ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)]
        [Description("Direction in which image should be processed.")]
        public ImageProcessingDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns pixel format, which will be obtained after execute this command for image with specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Image pixel format before image processing.</param>
        /// <returns>Image pixel format after image processing.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // minimum filter can only process image with RGB or grayscale pixel format
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            // Undefined tells the caller that this command cannot handle the given format.
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The copy of this instance.</returns>
        public override object Clone()
        {
            // Starts from the defaults of the parameterless constructor, then overwrites every
            // setting through CopyTo.
            MinimumCommand clone = new MinimumCommand();
            this.CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// Copies values of properties of this command to the specified command.
        /// </summary>
        /// <param name="command">Command, in which to copy the property values of this instance</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            // copy base parameters
            base.CopyTo(command);

            // The cast throws InvalidCastException if the target is not a MinimumCommand.
            MinimumCommand commandTyped = (MinimumCommand)command;
            commandTyped.ColorChannel = this.ColorChannel;
            commandTyped.Direction = this.Direction;
            commandTyped.WindowSize = this.WindowSize;
        }

        /// <summary>
        /// Returns a set non-overlapping regions, that together cover region "rect" of the source image,
        /// and can be executed in parallel.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <param name="rect">Rectangle that specifies source image region.</param>
        /// <param name="regionCount">Max count of processing regions.</param>
        /// <param name="requiredMargin">Vertical range (in pixels) that is required to process region specified by rectangle rect.</param>
        /// <returns>Source image regions for processing.</returns>
        public override Rectangle[] GetRegionOptimalDecomposition(
            VintasoftImage image,
            Rectangle rect,
            int regionCount,
            out int requiredMargin)
        {
            // do not split on regions if:
            // 1) image is small;
            // 2) image is smaller than window size;
            // 3) window is too small.
            if (image.Width * image.Height / 1000000.0 < 0.1 || image.Width <= WindowSize || image.Height <= WindowSize || WindowSize < 5)
                return base.GetRegionOptimalDecomposition(image, rect, regionCount, out requiredMargin);

            // get intersection between the 'rect' and image rectangle
            Rectangle intersection = Rectangle.Intersect(new Rectangle(0, 0, image.Width, image.Height), rect);

            // The area is split along its longer side into regionCount strips. For example, a
            // height of 1000 split into 3 strips gives strips of 333, 333 and 334 rows.
            Rectangle[] regions = new Rectangle[regionCount];
            if (intersection.Height > intersection.Width)
            {
                int y = intersection.Y;
                int regionHeight = intersection.Height / regionCount;
                for (int i = 0; i < regionCount; i++)
                {
                    // The last strip takes the remainder left by the integer division, so together
                    // the strips cover the whole intersection with no gap.
                    if (i == regionCount - 1)
                    {
                        regionHeight = intersection.Height - (y - intersection.Y);
                    }
                    regions[i] = new Rectangle(intersection.X, y, intersection.Width, regionHeight);
                    y += regionHeight;
                }
            }
            else
            {
                int x = intersection.X;
                int regionWidth = intersection.Width / regionCount;
                for (int i = 0; i < regionCount; i++)
                {
                    if (i == regionCount - 1)
                    {
                        regionWidth = intersection.Width - (x - intersection.X);
                    }
                    regions[i] = new Rectangle(x, intersection.Y, regionWidth, intersection.Height);
                    x += regionWidth;
                }
            }

            // Each strip needs half a window of neighbouring pixels on each side. For example, a
            // window of 7 needs a margin of 3.
            requiredMargin = WindowSize / 2;
            return regions;
        }

        /// <summary>
        /// In-place processes the specified image.
        /// </summary>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Image has incorrect pixel format.
        /// </exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // if image has one pixel
            if ((image.Width == 1 && image.Height == 1) ||
                // or window size is 1
                _windowSize == 1)
                // do not process image
                return false;

            // The first rectangle is widened by half a window below so that neighbours outside the
            // region of interest can be read. The second keeps the region that is actually
            // written.
            Rectangle safeAreaOfInterest = GetSafeRegionOfInterest(image);
            Rectangle safeAreaOfInterest2 = new Rectangle(safeAreaOfInterest.Location, safeAreaOfInterest.Size);

            // if region of interest is specified
            if (!this.RegionOfInterest.IsEmpty)
            {
                // Half window. For example, a window of 7 gives 3.
                int windowSize2 = _windowSize / 2;
                if ((_direction & ImageProcessingDirection.Vertical) != 0)
                {
                    // The area is grown upward first and clamped at the top, then grown downward
                    // and clamped at the bottom. For example, with Y=2, Height=10 and a half
                    // window of 3: Y=-1 and Height=13, then Y=0 and Height=12, then Height=15.
                    safeAreaOfInterest.Y -= windowSize2;
                    safeAreaOfInterest.Height += windowSize2;
                    if (safeAreaOfInterest.Y < 0)
                    {
                        safeAreaOfInterest.Height -= Math.Abs(safeAreaOfInterest.Y);
                        safeAreaOfInterest.Y = 0;
                    }
                    safeAreaOfInterest.Height += windowSize2;
                    if (safeAreaOfInterest.Bottom > image.Height)
                    {
                        safeAreaOfInterest.Height = image.Height - safeAreaOfInterest.Y;
                    }
                }
                if ((_direction & ImageProcessingDirection.Horizontal) != 0)
                {
                    // The same widening as above, applied to columns: grown left and clamped at 0,
                    // then grown right and clamped at the image width.
                    safeAreaOfInterest.X -= windowSize2;
                    safeAreaOfInterest.Width += windowSize2;
                    if (safeAreaOfInterest.X < 0)
                    {
                        safeAreaOfInterest.Width -= Math.Abs(safeAreaOfInterest.X);
                        safeAreaOfInterest.X = 0;
                    }
                    safeAreaOfInterest.Width += windowSize2;
                    if (safeAreaOfInterest.Right > image.Width)
                    {
                        safeAreaOfInterest.Width = image.Width - safeAreaOfInterest.X;
                    }
                }
            }

            // get pixel manipulator of the image
            PixelManipulator manipulator = image.GetPixelManipulator();
            // The widened area is locked, so row and column indexes in the helper methods are
            // relative to it rather than to the image.
            manipulator.LockPixels(safeAreaOfInterest, BitmapLockMode.ReadWrite);

            // Formats outside the switch are not filtered, but the method still unlocks the pixels
            // and returns true.
            switch (image.PixelFormat)
            {
                case PixelFormat.Gray8:
                    // process image using grayscale pixel format
                    ProcessImageInPlaceGray(manipulator, safeAreaOfInterest, safeAreaOfInterest2);
                    break;
                case PixelFormat.Bgr24:
                    ProcessImageInPlaceBgr(manipulator, safeAreaOfInterest, safeAreaOfInterest2, 3);
                    break;
                case PixelFormat.Bgra32:
                    ProcessImageInPlaceBgr(manipulator, safeAreaOfInterest, safeAreaOfInterest2, 4);
                    break;

            }

            // Pixels must be unlocked before the manipulator is closed and the image is refreshed.
            manipulator.UnlockPixels();

            // refresh image
            image.ClosePixelManipulator(true);
            return !IsCanceled;
        }

        /// <summary>
        /// In-place processes the specified image using grayscale pixel format.
        /// </summary>
        /// <param name="manipulator">Pixel manipulator for image.</param>
        /// <param name="safeAreaOfInterest">Region of interest.</param>
        /// <param name="rect">Required region of image.</param>
        private void ProcessImageInPlaceGray(PixelManipulator manipulator, Rectangle safeAreaOfInterest, Rectangle rect)
        {
            // current window size
            int windSize = _windowSize;
            // The window is clamped to the locked height, so a short area still gets a valid
            // window.
            if (_windowSize > safeAreaOfInterest.Height)
                windSize = safeAreaOfInterest.Height;

            // starting horizontal image point
            int startX = Math.Max(0, rect.X - safeAreaOfInterest.X);
            // total width of processing region
            int width2 = rect.Width + startX;
            // distance from the top border of the image
            int startY = Math.Max(0, rect.Y - safeAreaOfInterest.Y);
            // total height of processing region
            int height2 = rect.Height + startY;

            // window size arithmetics
            int temp = _windowSize / 2;
            // x and y are half the window plus one along each enabled direction, and 1 along a
            // disabled one. For example, a window of 5 gives x=3, and the loop then covers offsets
            // -2 to +2.
            int x = ((int)_direction & 0x01) > 0 ? temp + 1 : 1;
            int y = ((int)_direction & 0x02) > 0 ? temp + 1 : 1;


            // current ineratuon for window size arithmetics
            int wx = 0;
            // current ineratuon for window size arithmetics
            int wx2 = 0;

            // if processing is horizontal only
            bool isHorView = (_direction & ImageProcessingDirection.Horizontal) != 0 && (_direction & ImageProcessingDirection.Vertical) == 0;

            // maximum region height
            int max = safeAreaOfInterest.Height;
            // maximum region width
            int oldWidth = safeAreaOfInterest.Width;
            // number of scanlines to filter
            int scanCount = Math.Min((y - 1) * 2 + 1, max);
            
            // allocate scanlines
            byte[] scanlines = new byte[oldWidth * scanCount];
            byte[] bytesIn = new byte[oldWidth];
            
            // current scanline
            int scan = 0;
            
            // number of scanlines to process for the row
            int depth;
            
            // array for destination values of scanline
            byte[] bytesOut = new byte[oldWidth];

            // counter of scanings
            int i;
            // Preloads the first rows of the locked area into the row buffer, one after another.
            for (i = 0; i < scanCount; i++)
                manipulator.ReadRowData(i, scanlines, oldWidth * i, oldWidth);

            // number of scanlines for first time processing
            int scantable = y;
            // Near the top of the image fewer rows lie above the first row, so the depth of the
            // first vertical pass is reduced to match.
            if (!this.RegionOfInterest.IsEmpty)
            {
                // if window is upper the top image border
                if (this.RegionOfInterest.Y < y)
                    scantable += this.RegionOfInterest.Y;
                else
                    scantable = windSize;
            }

            // if processing direction is horizontal only
            if (isHorView)
                ProcessImageGray(scanlines, oldWidth, 1, bytesOut); // filter 1st scanline
            else
                ProcessImageGray(scanlines, oldWidth, Math.Min(max, scantable), bytesOut); // filter 1st scanlines

            byte currPixel;
            // currHeight is the percentage per row. Starting prevProgress at -1 forces a report on
            // the first row. Cancellation returns at once and leaves the rows already written in
            // place.
            for (float currHeight = 100f / (height2 - startY), prevProgress = -1, py = startY; py < height2; py++)
            {
                // report progress
                if ((int)((py - startY) * currHeight) != prevProgress)
                {
                    prevProgress = (int)((py - startY) * currHeight);
                    if (!RaiseProgress(prevProgress, true))
                        return;
                }

                // The current row is read first so that bytes outside the filtered columns are
                // written back unchanged.
                manipulator.ReadRowDataUnsafe((int)py, bytesIn, 0, oldWidth);

                // horizontal filter
                for (int px = startX; px < width2; px++)
                {
                    // window left border, in steps
                    wx = x - 1;
                    // Window right border, in steps
                    wx2 = x;
                    // if left border is outside image
                    if (px < x)
                        // fix window
                        wx = x - (x - px);
                    // if right border is outside image
                    if (px + x > safeAreaOfInterest.Width)
                        // fix window
                        wx2 = safeAreaOfInterest.Width - px;
                    // The minimum starts from the largest byte value, so any pixel in the window
                    // lowers it.
                    currPixel = 255;
                    // The row minimum is taken from bytesOut, which holds the column minimums of
                    // the vertical pass, so both directions combine into a 2-D minimum.
                    for (int j = -wx; j < wx2; j++)
                    {
                        var val = bytesOut[px + j];
                        if (currPixel > val)
                            currPixel = val;
                    }
                    bytesIn[px] = currPixel;
                }
                // write pixel data
                manipulator.WriteRowDataUnsafe((int)py, bytesIn, 0, oldWidth);

                // The vertical depth is the window height, capped at the area height.
                depth = Math.Min(windSize, max);

                if (isHorView)
                {
                    // if next row is not last
                    if (py + 1 != height2)
                        manipulator.ReadRowData((int)py + 1, scanlines, 0, oldWidth);
                    depth = 1;
                }
                else
                {
                    // vertical filter
                    if (py >= temp)
                    {
                        // recieve next scanline
                        ReadNextScanline(manipulator, (int)py, max, temp, scanlines, scan, oldWidth); // get scanline
                        scan++;
                        if (scan > windSize - 1)
                            scan = 0;
                    }
                    // Near the top the window is not yet full, so depth grows one row at a time
                    // until it reaches the full window.
                    if (py + 1 < y)
                        depth = Math.Min(max, y + y + ((int)py + 1 - y));
                }
                // filter single scanline
                ProcessImageGray(scanlines, oldWidth, depth, bytesOut);
            }
        }

        /// <summary>
        /// For every column, takes the minimum of depth rows stacked width bytes apart in bytesIn.
        /// </summary>
        private void ProcessImageGray(byte[] bytesIn, int width, int depth, byte[] bytesOut)
        {
            int currX = 0;
            byte min = 0;
            for (int px = 0; px < width; px++)
            {
                currX = px;
                min = 255;
                for (int py = 0; py < depth; py++)
                {
                    if (min > bytesIn[currX])
                        min = bytesIn[currX];
                    currX += width;
                }
                bytesOut[px] = min;
            }
        }

        /// <summary>
        /// The same two-pass minimum as the gray version, applied per byte of 3- or 4-byte pixels.
        /// </summary>
        private void ProcessImageInPlaceBgr(PixelManipulator manipulator, Rectangle safeRectOfInterest, Rectangle rectangleOfRequiredData, int bytesPerPixel)
        {
            // current window size
            int windSize = _windowSize;
            if (_windowSize > safeRectOfInterest.Height)
                windSize = safeRectOfInterest.Height;

            // starting horixontal image point
            int startX = Math.Max(0, rectangleOfRequiredData.X - safeRectOfInterest.X);
            // total width of processing region
            int width2 = rectangleOfRequiredData.Width + startX;
            // distance from the top border of the image
            int startY = Math.Max(0, rectangleOfRequiredData.Y - safeRectOfInterest.Y);
            // total height of processing region
            int height2 = rectangleOfRequiredData.Height + startY;

            // window size arithmetics
            int temp = _windowSize / 2;
            int x = ((int)_direction & 0x01) > 0 ? temp + 1 : 1;
            int y = ((int)_direction & 0x02) > 0 ? temp + 1 : 1;


            // current ineratuon for window size arithmetics
            int wx = 0;
            // current ineratuon for window size arithmetics
            int wx2 = 0;
            // if processing is horizontal only
            bool isHorView = (_direction & ImageProcessingDirection.Horizontal) != 0 && (_direction & ImageProcessingDirection.Vertical) == 0;

            byte minBlue = 0;
            byte minGreen = 0;
            byte minRed = 0;
            byte minAlpha = 0;

            // maximum region height
            int max = safeRectOfInterest.Height;
            // maximum region width
            int oldWidth = safeRectOfInterest.Width * bytesPerPixel;
            // number of scanlines to filter
            int scanCount = Math.Min(max, (y - 1) * 2 + 1);

            // allocate scanlines
            byte[] scanlines = new byte[oldWidth * scanCount];
            int scan = 0;
            int lineIndex;
            // number of scanlines to process for the row
            int depth;
            // allocate scanline
            byte[] bytesIn = new byte[oldWidth];
            // array for destination values of scanline
            byte[] bytesOut = new byte[oldWidth];
            int pixelIndex = 0;
            // Pixel offsets are converted to byte offsets by multiplying by bytesPerPixel.
            int startPixel = startX * bytesPerPixel;
            // counter of scanings
            int i;
            for (i = 0; i < scanCount; i++)
                manipulator.ReadRowData(i, scanlines, oldWidth * i, oldWidth);

            // number of scanlines for first time processing
            int scantable = y;
            if (!this.RegionOfInterest.IsEmpty)
            {
                // if window is upper the top image border
                if (this.RegionOfInterest.Y < y)
                    scantable += this.RegionOfInterest.Y;
                else
                    scantable = windSize;
            }

            // if processing direction is horizontal only
            if (isHorView)
                ProcessImageBgr(scanlines, oldWidth, 1, bytesOut, bytesPerPixel);
            else
                ProcessImageBgr(scanlines, oldWidth, Math.Min(max, scantable), bytesOut, bytesPerPixel);

            for (float currHeight = 100f / (height2 - startY), prevProgress = -1, py = startY; py < height2; py++)
            {
                // report progress
                if ((int)((py - startY) * currHeight) != prevProgress)
                {
                    prevProgress = (int)((py - startY) * currHeight);
                    if (!RaiseProgress(prevProgress, true))
                        return;
                }

                manipulator.ReadRowDataUnsafe((int)py, bytesIn, 0, oldWidth);

                pixelIndex = startPixel;
                // horizontal filter
                for (int px = startX; px < width2; px++)
                {
                    // window left border, in steps
                    wx = (x - 1);
                    // Window right border, in steps
                    wx2 = x;
                    // if left border is outside image
                    if (px < x)
                        // fix window
                        wx = x - (x - px);
                    // if right border is outside image
                    if (px + x > safeRectOfInterest.Width)
                        // fix window
                        wx2 = safeRectOfInterest.Width - px;

                    minBlue = 255;
                    minGreen = 255;
                    minRed = 255;
                    minAlpha = 255;
                    // The window bounds are converted from pixels to bytes so that the loop steps
                    // one whole pixel at a time.
                    wx *= bytesPerPixel;
                    wx2 *= bytesPerPixel;
                    for (int wi = -wx; wi < wx2; wi += bytesPerPixel)
                    {
                        lineIndex = pixelIndex + wi;

                        if (minBlue > bytesOut[lineIndex])
                            minBlue = bytesOut[lineIndex];

                        if (minGreen > bytesOut[lineIndex + 1])
                            minGreen = bytesOut[lineIndex + 1];

                        if (minRed > bytesOut[lineIndex + 2])
                            minRed = bytesOut[lineIndex + 2];

                        // Alpha is only read for 4-byte pixels. For 3-byte pixels it would fall
                        // into the next pixel's data.
                        if (bytesPerPixel == 4 && minAlpha > bytesOut[lineIndex + 3])
                            minAlpha = bytesOut[lineIndex + 3];
                    }

                    // Only the selected channels are overwritten. The other channels keep the
                    // values read from the current row.
                    if ((_colorChannel & RgbColorChannel.B) != 0)
                        bytesIn[pixelIndex] = minBlue;

                    if ((_colorChannel & RgbColorChannel.G) != 0)
                        bytesIn[pixelIndex + 1] = minGreen;

                    if ((_colorChannel & RgbColorChannel.R) != 0)
                        bytesIn[pixelIndex + 2] = minRed;

                    if (bytesPerPixel == 4 && (_colorChannel & RgbColorChannel.A) != 0)
                        bytesIn[pixelIndex + 3] = minAlpha;

                    pixelIndex += bytesPerPixel;
                }
                // write pixel data
                manipulator.WriteRowDataUnsafe((int)py, bytesIn, 0, oldWidth);
                // vertical filter

                depth = Math.Min(windSize, max);
                // In horizontal-only mode no vertical window is used: the next row is loaded into
                // slot 0 and depth is 1.
                if (isHorView)
                {
                    // if next row is not last
                    if (py + 1 != height2)
                        manipulator.ReadRowData((int)py + 1, scanlines, 0, oldWidth);
                    depth = 1;
                }
                else
                {
                    if (py >= temp)
                    {
                        ReadNextScanline(manipulator, (int)py, max, temp, scanlines, scan, oldWidth);
                        scan++;
                        if (scan > windSize - 1)
                            scan = 0;
                    }

                    if (py + 1 < y)
                        depth = Math.Min(max, y + y + ((int)py + 1 - y));
                }
                ProcessImageBgr(scanlines, oldWidth, depth, bytesOut, bytesPerPixel);
            }
        }

        /// <summary>
        /// Each byte offset keeps its own minimum and is stored back at the same offset, so the
        /// channel order in the output matches the input.
        /// </summary>
        private void ProcessImageBgr(byte[] bytesIn, int width, int depth, byte[] bytesOut, int bytesPerPixel)
        {
            byte blue = 0;
            byte green = 0;
            byte red = 0;
            byte alpha = 0;
            int previousHorizPixel = 0;
            // Works in byte steps of one pixel. width here is the row length in bytes.
            for (int px = 0; px < width; px += bytesPerPixel)
            {
                previousHorizPixel = px;

                blue = 255;
                green = 255;
                red = 255;
                alpha = 255;

                for (int py = 0; py < depth; py++)
                {
                    if (red > bytesIn[previousHorizPixel])
                        red = bytesIn[previousHorizPixel];

                    if (green > bytesIn[previousHorizPixel + 1])
                        green = bytesIn[previousHorizPixel + 1];

                    if (blue > bytesIn[previousHorizPixel + 2])
                        blue = bytesIn[previousHorizPixel + 2];

                    if (bytesPerPixel == 4 && alpha > bytesIn[previousHorizPixel + 3])
                        alpha = bytesIn[previousHorizPixel + 3];

                    previousHorizPixel += width;
                }

                bytesOut[px] = red;
                bytesOut[px + 1] = green;
                bytesOut[px + 2] = blue;
                if (bytesPerPixel == 4)
                    bytesOut[px + 3] = alpha;
            }
        }

        /// <summary>
        /// Loads the row that enters the window below the current one. Past the bottom of the area,
        /// the previous slot is copied instead, so the edge row is repeated. Slot 0 takes its copy
        /// from the last slot.
        /// </summary>
        private void ReadNextScanline(PixelManipulator manipulator, int currentRow, int maxRectHeight, int windowHeight, byte[] scanlines, int count, int oldWidth)
        {
            if (currentRow + windowHeight + 1 < maxRectHeight)
                manipulator.ReadRowData(currentRow + windowHeight + 1, scanlines, count * oldWidth, oldWidth);
            else
                Array.Copy(scanlines, count == 0 ? scanlines.Length - oldWidth : (count - 1) * oldWidth, scanlines, count * oldWidth, oldWidth);
        }
        #endregion
    }
}
