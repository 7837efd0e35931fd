using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    #region Maximum

    /// <summary>
    /// Maximum ("Extremum" – filter of the highest order) (see Media > Filters).
    /// </summary>
    /// <remarks>
    /// It is a non-linear smoothing filter, 
    /// which significantly removes salt noise, but strongly distorts pepper noise.
    /// <br/><br/>
    /// Property: Name (inherited from <b>ProcessingCommandBase</b>) - "Extremum".
    /// <br/>
    /// See also: <a href="UISamples/ImageProcessing/Filters.aspx">Filters demo</a>. 
    /// <example>
    /// This example shows how to modify image by "MaximumCommand".
    /// <code region="ImageProcessingFilters" lang="CS" title="Modification of image by 'MaximumCommand" source="Common\Imaging\ImageProcessingFilters.cs"/>
    /// <code region="ImageProcessingFilters" lang="VB" title="Modification of image by 'MaximumCommand" source="Common\Imaging VB\ImageProcessingFilters.vb"/>
    /// </example>
    /// </remarks>
    public class MaximumCommand : ProcessingCommandWithRegion
    {
        /// <summary>
        /// The window size for the filter.
        /// </summary>
        private int windowSize = 3;
        /// <summary>
        /// Supported pixel formats.
        /// </summary>
        internal static ReadOnlyCollection<PixelFormat> supportedPixelFormats;
        /// <summary>
        /// Initializes the <see cref="MaximumCommand"/> class.
        /// </summary>
        static MaximumCommand()
        {
            List<PixelFormat> formats = new List<PixelFormat>();
            formats.Add(PixelFormat.Bgr24);
            formats.Add(PixelFormat.Bgra32);
            formats.Add(PixelFormat.Gray8);
            supportedPixelFormats = formats.AsReadOnly();
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MaximumCommand()
            : this(3)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="windowSize">Window size for the filter.</param>
        public MaximumCommand(int windowSize)
            : this(windowSize, ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="windowSize">Window size for the filter.</param>
        /// <param name="direction">Direction in which image should be processed.</param>
        public MaximumCommand(int windowSize, ImageProcessingDirection direction)
            : this(windowSize, direction, RgbColorChannel.RGB)
        {
        }

        /// <summary>
        /// The color channels to process.
        /// </summary>
        private RgbColorChannel colorChannel = RgbColorChannel.RGB;
        /// <summary>
        /// The direction in which the command should process the image.
        /// </summary>
        private ImageProcessingDirection direction = ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="windowSize">Window size for the filter.</param>
        /// <param name="direction">Direction in which image should be processed.</param>
        /// <param name="colorChannel">Color channel(s) to process.</param>
        public MaximumCommand(int windowSize, ImageProcessingDirection direction, RgbColorChannel colorChannel)
        {
            this.WindowSize = windowSize;
            this.Direction = direction;
            this.ColorChannel = colorChannel;
        }
        /// <summary>
        /// Gets the name of the <see cref="ProcessingCommandBase" />.
        /// </summary>
        /// <value></value>
        public override string Name
        {
            get { return StringTable.Extremum(); }
        }
        /// <summary>
        /// Gets the list of pixel formats that supported by processing command.
        /// </summary>
        /// <value></value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }
        /// <summary>
        /// Gets or sets the window size for the <see cref="MaximumCommand"/>.
        /// </summary>
        /// <value>Default value = 3.</value>
        [DefaultValue(3)]
        [Description("Window size for the filter.\r\nSupported value is any positive odd value.")]
        public int WindowSize
        {
            get
            {
                return windowSize;
            }
            set
            {
                // if window size less than 1
                if (value < 1)
                    throw new ArgumentException(StringTable.IntegerGreaterThan());
                if (value % 2 == 0)
                    throw new ArgumentException(StringTable.IntegerOddValue());

                windowSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the color channel(s) which should be processed.
        /// </summary>
        /// <value>Default value = <see cref="RgbColorChannel.RGB"/>.</value>
        [DefaultValue(RgbColorChannel.RGB)]
        [Description("Color channel(s) to process.")]
        public RgbColorChannel ColorChannel
        {
            get
            {
                return colorChannel;
            }
            set
            {
                colorChannel = value;
            }
        }

        /// <summary>
        /// Gets or sets a direction in which the command should process the image.
        /// </summary>
        /// <value>Default value = <c>ImageProcessingDirection.Horizontal | 
        /// ImageProcessingDirection.Vertical</c>.</value>
        [DefaultValue(ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)]
        [Description("Direction in which image should be processed.")]
        public ImageProcessingDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        /// <summary>
        /// Gets pixel format of a processed image whose original pixel format 
        /// is <paramref name="inputPixelFormat" />. 
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of an unprocessed image.</param>
        /// <returns>
        /// Pixel format of a processed image whose original pixel format 
        /// is <paramref name="inputPixelFormat" />. If <paramref name="inputPixelFormat" /> 
        /// is not supported by processing command, then 
        /// <see cref="PixelFormat.Undefined" /> value 
        /// is returned.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }
        /// <summary>
        /// Makes a deep copy of this <see cref="MaximumCommand"/>.
        /// </summary>
        public override object Clone()
        {
            MaximumCommand cmd = new MaximumCommand();
            this.CopyTo(cmd);
            return cmd;
        }
        /// <summary>
        /// Copies command to specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <exception cref="ArgumentNullException"><i>command</i> is not specified.</exception>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            MaximumCommand
                cmd = (MaximumCommand)command;
            cmd.ColorChannel = this.ColorChannel;
            cmd.Direction = this.Direction;
            cmd.WindowSize = this.WindowSize;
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
            // Above this size, window sizes under 5 or images no wider or taller than the window
            // fall back to the base decomposition. The cut-off is 0.1 megapixels, so a 300x300
            // image (0.09) is not split here.
            if (image.Width * image.Height / 1000000.0 < 0.1 || image.Width <= WindowSize || image.Height <= WindowSize ||
                WindowSize < 5)
                return base.GetRegionOptimalDecomposition(image, rect, regionCount, out requiredMargin);
            // The request is clipped to the image first, so strips never reach past the image
            // edges.
            Rectangle imageBounds = new Rectangle(0, 0, image.Width, image.Height);
            Rectangle boundedRect = Rectangle.Intersect(imageBounds, rect);
            Rectangle[] rects = new Rectangle[regionCount];
            // The area is cut into strips across its longer side. Each strip gets Height /
            // regionCount rows and the last one takes the remainder. Example: 1003 rows in 4
            // regions gives 250, 250, 250, 253.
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
            // Each strip needs half a window of neighbouring pixels on every side to compute its
            // edge pixels. A window of 7 gives a margin of 3.
            requiredMargin = WindowSize / 2;
            return rects;
        }
        /// <summary>
        /// Processes image.
        /// </summary>
        /// <param name="image">Image that this command is processed.</param>
        /// <exception cref="ArgumentNullException">The parameter 'image' is null.</exception>
        /// <exception cref="ArgumentException">The 'MaximumCommand' operation is not supported
        /// for current pixel format of image.</exception>
        /// <exception cref="ImageIsLockedException"><c>image.IsLocked == true</c></exception>.
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // if image size is 1x1 px or size of maximum filter's window is 1x1
            if ((image.Width == 1 && image.Height == 1) || windowSize == 1)
                // command is not applied
                return false;
            // imageRect keeps the unexpanded area. Only these pixels are written; the expanded
            // lock only supplies neighbours.
            Rectangle regionOfInterest = GetSafeRegionOfInterest(image);
            // clone region of interest
            Rectangle imageRect = new Rectangle(regionOfInterest.Location, regionOfInterest.Size);
            // With a region of interest, the locked area is widened by half a window in each
            // processed direction so edge pixels see their neighbours. It is clamped to the image.
            // Example: Y = 2, half = 3 gives Y = -1, so Height loses 1 and Y becomes 0, then
            // Height grows by 3 more for the rows below.
            if (!this.RegionOfInterest.IsEmpty)
            {
                int halfWindowSize = windowSize / 2;
                if ((direction & ImageProcessingDirection.Vertical) != 0)
                {
                    regionOfInterest.Y -= halfWindowSize;
                    regionOfInterest.Height += halfWindowSize;
                    if (regionOfInterest.Y < 0)
                    {
                        regionOfInterest.Height -= Math.Abs(regionOfInterest.Y);
                        regionOfInterest.Y = 0;
                    }
                    regionOfInterest.Height += halfWindowSize;
                    if (regionOfInterest.Bottom > image.Height)
                        regionOfInterest.Height = image.Height - regionOfInterest.Y;
                }
                if ((direction & ImageProcessingDirection.Horizontal) != 0)
                {
                    regionOfInterest.X -= halfWindowSize;
                    regionOfInterest.Width += halfWindowSize;
                    if (regionOfInterest.X < 0)
                    {
                        regionOfInterest.Width -= Math.Abs(regionOfInterest.X);
                        regionOfInterest.X = 0;
                    }
                    regionOfInterest.Width += halfWindowSize;
                    if (regionOfInterest.Right > image.Width)
                        regionOfInterest.Width = image.Width - regionOfInterest.X;
                }
            }
            // The lock must stay open for the whole filter call and is released only after the
            // format branch returns, including after a cancelled progress report.
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(regionOfInterest, BitmapLockMode.ReadWrite);
            // Formats outside the supported list fall through without changes but still return
            // true.
            switch (image.PixelFormat)
            {
                case PixelFormat.Gray8:
                    ApplyMaximumForGrayImageInPlace(pixelManipulator, regionOfInterest, imageRect);
                    break;
                case PixelFormat.Bgr24:
                    ApplyMaximumForBgrImageInPlace(pixelManipulator, regionOfInterest, imageRect, 3);
                    break;
                case PixelFormat.Bgra32:
                    ApplyMaximumForBgrImageInPlace(pixelManipulator, regionOfInterest, imageRect, 4);
                    break;
            }
            pixelManipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            return !IsCanceled;
        }

        /// <summary>
        /// Applies the maximum filter to the locked area of 8-bpp gray image.
        /// </summary>
        /// <param name="pixelManipulator">Pixel manipulator with locked pixels.</param>
        /// <param name="lockedRect">The locked image area.</param>
        /// <param name="processingRect">The image area which should be processed.</param>
        private void ApplyMaximumForGrayImageInPlace(PixelManipulator pixelManipulator, Rectangle lockedRect, Rectangle processingRect)
        {
            // The ring buffer holds windowSize rows, limited by the locked height.
            int bufferRowCount = windowSize;
            if (windowSize > lockedRect.Height)
                bufferRowCount = lockedRect.Height;
            // startX/startY translate the processing area into coordinates relative to the locked
            // area, which may begin up to half a window earlier.
            int startX = Math.Max(0, processingRect.X - lockedRect.X);
            int endX = processingRect.Width + startX;
            int startY = Math.Max(0, processingRect.Y - lockedRect.Y);
            int endY = processingRect.Height + startY;
            int halfWindowSize = windowSize / 2;
            // The radius is half + 1 because the loop below runs from -(radius - 1) up to radius
            // exclusive, covering half a window on each side. Window 5 gives radius 3 and offsets
            // -2..2. A direction that is not processed gets radius 1, meaning only offset 0.
            int horizontalRadius = (direction & ImageProcessingDirection.Horizontal) != 0 ? halfWindowSize + 1 : 1;
            int verticalRadius = (direction & ImageProcessingDirection.Vertical) != 0 ? halfWindowSize + 1 : 1;
            int left = 0;
            int right = 0;
            // In horizontal-only mode the buffer holds just the current row, so column maximums
            // equal the row itself.
            bool horizontalOnly = (direction & ImageProcessingDirection.Horizontal) != 0 && (direction & ImageProcessingDirection.Vertical) == 0;
            int height = lockedRect.Height;
            int width = lockedRect.Width;
            // The buffer initially holds the first 2*half+1 rows of the locked area, or fewer if
            // the area is shorter.
            int initialRowCount = Math.Min((verticalRadius - 1) * 2 + 1, height);
            byte[] windowRows = new byte[width * initialRowCount];
            byte[] row = new byte[width];
            int bufferRowIndex = 0;
            int rowCount;
            // The filter is separable. First the maximum down each column of the buffered rows is
            // taken, then the maximum of those along the row. This equals the maximum over the
            // full window.
            byte[] columnMaximums = new byte[width];
            for (int i = 0; i < initialRowCount; i++)
                pixelManipulator.ReadRowData(i, windowRows, width * i, width);

            // For the first row only rows 0..half exist below and including it, which is
            // verticalRadius rows. When the region of interest starts lower, the rows above it are
            // also in the buffer and count toward the window.
            int firstRowCount = verticalRadius;
            if (!this.RegionOfInterest.IsEmpty)
            {
                if (this.RegionOfInterest.Y < verticalRadius)
                    firstRowCount += this.RegionOfInterest.Y;
                else
                    firstRowCount = bufferRowCount;
            }
            if (horizontalOnly)
                ComputeColumnMaximums(windowRows, width, 1, columnMaximums);
            else
                ComputeColumnMaximums(windowRows, width, Math.Min(height, firstRowCount), columnMaximums);

            byte maximum;
            // Progress is raised only when the whole percent changes, so at most about 101 calls.
            // A false return cancels, leaving rows already written changed.
            float progressScale = 100f / (endY - startY);
            float progress = -1f;
            for (int y = startY; y < endY; y++)
            {
                if ((int)((y - startY) * progressScale) != progress)
                {
                    progress = (int)((y - startY) * progressScale);
                    if (!RaiseProgress(progress, true))
                        return;
                }
                // The current row is read first so that pixels outside startX..endX are written
                // back unchanged.
                pixelManipulator.ReadRowDataUnsafe(y, row, 0, width);
                for (int x = startX; x < endX; x++)
                {
                    // Window offsets run from -left to right exclusive. Near the left edge left
                    // shrinks to x, and near the right edge right shrinks to the pixels remaining.
                    // Example: width 10, radius 3, x = 8 gives right = 2, offsets -2..1.
                    left = horizontalRadius - 1;
                    right = horizontalRadius;
                    if (x < horizontalRadius)
                        left = x;
                    if (x + horizontalRadius > lockedRect.Width)
                        right = lockedRect.Width - x;
                    // 0 is the smallest byte, so any column value replaces it.
                    maximum = 0;
                    for (int i = -left; i < right; i++)
                    {
                        if (maximum < columnMaximums[x + i])
                            maximum = columnMaximums[x + i];
                    }
                    row[x] = maximum;
                }
                pixelManipulator.WriteRowDataUnsafe(y, row, 0, width);

                // In steady state all buffered rows form the window, so all are scanned.
                rowCount = Math.Min(bufferRowCount, height);
                if (horizontalOnly)
                {
                    // Horizontal-only mode reuses slot 0 for the next row and needs nothing above
                    // or below.
                    if (y + 1 != endY)
                        pixelManipulator.ReadRowData(y + 1, windowRows, 0, width);
                    rowCount = 1;
                }
                else
                {
                    // The buffer is a ring. Once y reaches half a window, the slot holding the
                    // oldest row is overwritten with row y + half + 1 and the slot index wraps to
                    // 0 after the last slot. Slot order does not matter because only the maximum
                    // is taken.
                    if (y >= halfWindowSize)
                    {
                        LoadNextWindowRow(pixelManipulator, y, height, halfWindowSize, windowRows, bufferRowIndex, width);
                        bufferRowIndex++;
                        if (bufferRowIndex > bufferRowCount - 1)
                            bufferRowIndex = 0;
                    }
                    // Near the top the buffer is still filling. The next row's window is rows
                    // 0..y+1+half, which is y + verticalRadius + 1 rows. Example: half 2, y = 0
                    // gives 4 rows, rows 0..3.
                    if (y + 1 < verticalRadius)
                        rowCount = Math.Min(height, verticalRadius + verticalRadius + (y + 1 - verticalRadius));
                }
                // Column maximums are recomputed for the next row after the buffer changes, so
                // they always match row y + 1.
                ComputeColumnMaximums(windowRows, width, rowCount, columnMaximums);
            }
        }

        /// <summary>
        /// Applies the maximum filter to the locked area of 24-bpp or 32-bpp color image.
        /// </summary>
        /// <param name="pixelManipulator">Pixel manipulator with locked pixels.</param>
        /// <param name="lockedRect">The locked image area.</param>
        /// <param name="processingRect">The image area which should be processed.</param>
        /// <param name="bytesPerPixel">The count of bytes per pixel.</param>
        private void ApplyMaximumForBgrImageInPlace(PixelManipulator pixelManipulator, Rectangle lockedRect, Rectangle processingRect, int bytesPerPixel)
        {
            int bufferRowCount = windowSize;
            if (windowSize > lockedRect.Height)
                bufferRowCount = lockedRect.Height;
            int startX = Math.Max(0, processingRect.X - lockedRect.X);
            int endX = processingRect.Width + startX;
            int startY = Math.Max(0, processingRect.Y - lockedRect.Y);
            int endY = processingRect.Height + startY;
            int halfWindowSize = windowSize / 2;
            int horizontalRadius = (direction & ImageProcessingDirection.Horizontal) != 0 ? halfWindowSize + 1 : 1;
            int verticalRadius = (direction & ImageProcessingDirection.Vertical) != 0 ? halfWindowSize + 1 : 1;
            int left = 0;
            int right = 0;
            bool horizontalOnly = (direction & ImageProcessingDirection.Horizontal) != 0 && (direction & ImageProcessingDirection.Vertical) == 0;
            byte blue = 0;
            byte green = 0;
            byte red = 0;
            byte alpha = 0;
            int height = lockedRect.Height;
            // All offsets below are in bytes. A pixel occupies bytesPerPixel bytes in B, G, R(, A)
            // order.
            int rowWidth = lockedRect.Width * bytesPerPixel;
            int initialRowCount = Math.Min(height, (verticalRadius - 1) * 2 + 1);
            byte[] windowRows = new byte[rowWidth * initialRowCount];
            int bufferRowIndex = 0;
            byte[] columnMaximums = new byte[rowWidth];
            int offset = 0;
            // offset walks the row in bytes, in step with x.
            int startOffset = startX * bytesPerPixel;
            byte[] row = new byte[rowWidth];
            int index, rowCount;
            for (int i = 0; i < initialRowCount; i++)
                pixelManipulator.ReadRowData(i, windowRows, rowWidth * i, rowWidth);

            int firstRowCount = verticalRadius;
            if (!this.RegionOfInterest.IsEmpty)
            {
                if (this.RegionOfInterest.Y < verticalRadius)
                    firstRowCount += this.RegionOfInterest.Y;
                else
                    firstRowCount = bufferRowCount;
            }
            if (horizontalOnly)
                ComputeColumnMaximums(windowRows, rowWidth, 1, columnMaximums, bytesPerPixel);
            else
                ComputeColumnMaximums(windowRows, rowWidth, Math.Min(height, firstRowCount), columnMaximums, bytesPerPixel);

            float progressScale = 100f / (endY - startY);
            float progress = -1f;
            for (int y = startY; y < endY; y++)
            {
                if ((int)((y - startY) * progressScale) != progress)
                {
                    progress = (int)((y - startY) * progressScale);
                    if (!RaiseProgress(progress, true))
                        return;
                }
                pixelManipulator.ReadRowDataUnsafe(y, row, 0, rowWidth);
                offset = startOffset;
                for (int x = startX; x < endX; x++)
                {
                    left = horizontalRadius - 1;
                    right = horizontalRadius;
                    if (x < horizontalRadius)
                        left = x;
                    if (x + horizontalRadius > lockedRect.Width)
                        right = lockedRect.Width - x;
                    blue = 0;
                    green = 0;
                    red = 0;
                    alpha = 0;
                    // right is converted to a byte offset so the loop steps whole pixels. left is
                    // scaled in the loop start.
                    right *= bytesPerPixel;
                    for (int i = -left * bytesPerPixel; i < right; i += bytesPerPixel)
                    {
                        index = offset + i;
                        if (blue < columnMaximums[index])
                            blue = columnMaximums[index];
                        if (green < columnMaximums[index + 1])
                            green = columnMaximums[index + 1];
                        if (red < columnMaximums[index + 2])
                            red = columnMaximums[index + 2];
                        if (bytesPerPixel == 4 && alpha < columnMaximums[index + 3])
                            alpha = columnMaximums[index + 3];
                    }
                    // Only the selected channels are written. The others keep the values read from
                    // the image, although their maximums were computed.
                    if ((colorChannel & RgbColorChannel.B) != 0)
                        row[offset] = blue;
                    if ((colorChannel & RgbColorChannel.G) != 0)
                        row[offset + 1] = green;
                    if ((colorChannel & RgbColorChannel.R) != 0)
                        row[offset + 2] = red;
                    // Alpha exists only in 32-bit pixels. In 24-bit images the A flag has no
                    // effect.
                    if (bytesPerPixel == 4 && (colorChannel & RgbColorChannel.A) != 0)
                        row[offset + 3] = alpha;
                    offset += bytesPerPixel;
                }
                pixelManipulator.WriteRowDataUnsafe(y, row, 0, rowWidth);

                // The same ring-buffer steps as the gray version apply, but rows are rowWidth
                // bytes long.
                rowCount = Math.Min(bufferRowCount, height);
                if (horizontalOnly)
                {
                    if (y + 1 != endY)
                        pixelManipulator.ReadRowData(y + 1, windowRows, 0, rowWidth);
                    rowCount = 1;
                }
                else
                {
                    if (y >= halfWindowSize)
                    {
                        LoadNextWindowRow(pixelManipulator, y, height, halfWindowSize, windowRows, bufferRowIndex, rowWidth);
                        bufferRowIndex++;
                        if (bufferRowIndex > bufferRowCount - 1)
                            bufferRowIndex = 0;
                    }
                    if (y + 1 < verticalRadius)
                        rowCount = Math.Min(height, verticalRadius + verticalRadius + (y + 1 - verticalRadius));
                }
                ComputeColumnMaximums(windowRows, rowWidth, rowCount, columnMaximums, bytesPerPixel);
            }
        }

        /// <summary>
        /// Calculates the maximum of each color component in each column of color rows.
        /// </summary>
        /// <param name="rows">The buffer with rows.</param>
        /// <param name="rowWidth">The row width in bytes.</param>
        /// <param name="rowCount">The count of rows to analyze.</param>
        /// <param name="maximums">The buffer for the calculated maximums.</param>
        /// <param name="bytesPerPixel">The count of bytes per pixel.</param>
        private void ComputeColumnMaximums(byte[] rows, int rowWidth, int rowCount, byte[] maximums, int bytesPerPixel)
        {
            int index = 0;
            byte red = 0;
            byte green = 0;
            byte blue = 0;
            byte alpha = 0;
            // Columns advance one pixel at a time. Each channel's maximum is taken independently
            // down the rowCount stacked rows, which sit rowWidth bytes apart.
            for (int column = 0; column < rowWidth; column += bytesPerPixel)
            {
                index = column;
                red = 0;
                green = 0;
                blue = 0;
                alpha = 0;
                for (int i = 0; i < rowCount; i++)
                {
                    if (blue < rows[index])
                        blue = rows[index];
                    if (green < rows[index + 1])
                        green = rows[index + 1];
                    if (red < rows[index + 2])
                        red = rows[index + 2];
                    if (bytesPerPixel == 4 && alpha < rows[index + 3])
                        alpha = rows[index + 3];
                    index += rowWidth;
                }
                maximums[column] = blue;
                maximums[column + 1] = green;
                maximums[column + 2] = red;
                // The fourth byte is touched only for 32-bit pixels. For 24-bit images the buffers
                // hold exactly 3 bytes per pixel.
                if (bytesPerPixel == 4)
                    maximums[column + 3] = alpha;
            }
        }

        /// <summary>
        /// Calculates the maximum value in each column of gray rows.
        /// </summary>
        /// <param name="rows">The buffer with rows.</param>
        /// <param name="rowWidth">The row width in bytes.</param>
        /// <param name="rowCount">The count of rows to analyze.</param>
        /// <param name="maximums">The buffer for the calculated maximums.</param>
        private void ComputeColumnMaximums(byte[] rows, int rowWidth, int rowCount, byte[] maximums)
        {
            int index = 0;
            byte maximum = 0;
            for (int column = 0; column < rowWidth; column++)
            {
                // Rows are stacked one after another in the buffer, so the same column in the next
                // row is rowWidth bytes further on.
                index = column;
                maximum = 0;
                for (int i = 0; i < rowCount; i++)
                {
                    if (maximum < rows[index])
                        maximum = rows[index];
                    index += rowWidth;
                }
                maximums[column] = maximum;
            }
        }

        /// <summary>
        /// Loads the next image row into the window buffer, or repeats the previous buffer row
        /// if the image has no more rows.
        /// </summary>
        /// <param name="pixelManipulator">Pixel manipulator with locked pixels.</param>
        /// <param name="y">The current row.</param>
        /// <param name="height">The height of locked area.</param>
        /// <param name="halfWindowSize">The half of window size.</param>
        /// <param name="windowRows">The window buffer.</param>
        /// <param name="bufferRowIndex">The index of buffer row to replace.</param>
        /// <param name="rowWidth">The row width in bytes.</param>
        private void LoadNextWindowRow(PixelManipulator pixelManipulator, int y, int height, int halfWindowSize, byte[] windowRows, int bufferRowIndex, int rowWidth)
        {
            // The row entering the window is y + half + 1, the bottom of the next row's window, if
            // it exists in the locked area.
            if (y + halfWindowSize + 1 < height)
            {
                pixelManipulator.ReadRowData(y + halfWindowSize + 1, windowRows, bufferRowIndex * rowWidth, rowWidth);
                return;
            }
            // Past the bottom there is no new row, so the previous slot is copied instead. A
            // repeated row cannot change a maximum, so the window simply stays clipped at the
            // edge. For slot 0 the previous slot is the last one in the buffer.
            Array.Copy(windowRows, bufferRowIndex == 0 ? windowRows.Length - rowWidth : (bufferRowIndex - 1) * rowWidth, windowRows, bufferRowIndex * rowWidth, rowWidth);
        }
    }
    #endregion

}
