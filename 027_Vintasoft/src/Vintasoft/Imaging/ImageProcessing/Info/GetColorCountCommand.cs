/*
 * Counts the distinct colors inside the command's region of interest, either exactly or by
 * grouping colors whose RGB distance is within MaxInaccuracy, and can stop early once
 * MaxColorCount is exceeded. ProcessImageInPlace chooses a counter by pixel format. Palette and
 * 8-bit gray formats go to the two indexed counters, Gray16 goes to the 16-bit grayscale counters,
 * and 24- to 64-bit color formats are locked once in a 3- or 4-byte layout and passed to the RGB
 * counters. Exact counting marks each value it sees in a lookup table that covers the whole value
 * range. Approximate counting keeps a list of representative colors and adds a new one only when
 * no existing representative is near enough. The counter's return value, which may also be -1 for
 * a cancelled progress report or 0 for an exceeded limit, is stored in ColorCount and added to
 * Results when a results list exists.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using ColorBase = Vintasoft.Imaging.ImageColors.ColorBase;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Gets a number of colors in the image.
    /// </summary>
    public class GetColorCountCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Maximum RGB distance at which two colors count as one. The MaxInaccuracy setter keeps it
        /// in 0..442, and any value below 1 selects the exact counting paths.
        /// </summary>
        float _inaccuracy;
        /// <summary>
        /// Cap on the number of counted colors, kept at 0 or more by its setter. A value of 0 means
        /// no cap, and the indexed counters replace 0 with the palette size.
        /// </summary>
        int _maxColorCount;
        /// <summary>
        /// Result of the last ProcessImageInPlace call. Besides a real count it can hold -1 after a
        /// cancelled progress report, or 0 when the cap was exceeded. CopyTo does not copy it.
        /// </summary>
        int _colorCount;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetColorCountCommand"/> class.
        /// </summary>
        public GetColorCountCommand()
        {
            // Zero inaccuracy and zero cap make a new command count every distinct color exactly
            // with no limit, which matches the DefaultValue attributes on the two properties.
            _inaccuracy = 0;
            _maxColorCount = 0;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        /// <value>
        /// The name of processing command.
        /// </value>
        public override string Name
        {
            get
            {
                // The display name comes from the localized string table rather than a literal.
                return CultureHelper.StringTable.GetColorCountCommandName();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ProcessImage"/> method can modify an input image.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if the <see cref="ProcessImage"/> method can modify an input image; otherwise, <see langword="false" />.
        /// </value>
        public override bool CanModifyImage
        {
            get
            {
                // Every counting path locks pixels in Read mode and never writes them back.
                return false;
            }
        }

        /// <summary>
        /// Gets a collection of supported pixel formats of input image.
        /// </summary>
        /// <value>
        /// The collection of pixel formats of input image.
        /// </value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                // Any format in this collection that ProcessImageInPlace has no case for still
                // throws NotImplementedException in its switch.
                return ProcessingCommandBase.GetFormatsWithoutBgr16();
            }
        }

        /// <summary>
        /// Gets or sets the maximum permissible inaccuracy, as distance in RGB color space, when comparing two colors.
        /// </summary>
        [DefaultValue(0.0f)]
        [Description("The maximum permissible inaccuracy, as distance in RGB color space, when comparing two colors.\r\nValid values are from 0 to 442.")]
        public float MaxInaccuracy
        {
            get
            {
                return _inaccuracy;
            }
            set
            {
                // Out-of-range values are clamped, not rejected: -5 becomes 0 and 500 becomes 442.
                // The upper bound is just above the largest possible RGB distance, sqrt(3 * 255 *
                // 255) ≈ 441.7, so at 442 even black and white fall within the distance.
                _inaccuracy = Math.Max(0.0f, Math.Min(442.0f, value));
            }
        }

        /// <summary>
        /// Gets or sets the maximum allowable number of colors in an image.
        /// </summary>
        [Description("The maximum allowable number of colors in an image.")]
        [DefaultValue(0)]
        public int MaxColorCount
        {
            get
            {
                return _maxColorCount;
            }
            set
            {
                // Negative values become 0, which the counters read as no cap.
                _maxColorCount = Math.Max(0, value);
            }
        }

        /// <summary>
        /// Gets a number of colors in the image.
        /// </summary>
        [Browsable(false)]
        public int ColorCount
        {
            get
            {
                // Meaningful only after an image has been processed. See _colorCount for what 0
                // and -1 mean.
                return _colorCount;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the pixel format of resulting image.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of input image.</param>
        /// <returns>
        /// The pixel format of resulting image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Counting leaves the image unchanged, so a supported input format is also the output
            // format. Unsupported formats report Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current <see cref="T:System.Object" /> instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of the current <see cref="T:System.Object" /> instance.
        /// </returns>
        public override object Clone()
        {
            // Clone goes through CopyTo, so base-class settings and both options are copied in one
            // place.
            GetColorCountCommand clone = new GetColorCountCommand();
            CopyTo(clone);

            return clone;
        }

        public override void CopyTo(ProcessingCommandBase command)
        {
            // Base settings are copied first. The cast then throws InvalidCastException if command
            // is not a GetColorCountCommand.
            base.CopyTo(command);
            GetColorCountCommand cmd = (GetColorCountCommand)command;
            // The setters clamp again, which has no effect because the values are already in
            // range. ColorCount is not copied, so a clone reports 0 until it processes an image.
            cmd.MaxInaccuracy = MaxInaccuracy;
            cmd.MaxColorCount = MaxColorCount;
        }

        #endregion



        #region Protected methods

        /// <summary>
        /// Processes specified image.
        /// </summary>
        /// <param name="image">An image to process.</param>
        /// <returns>
        /// <see langword="true"/> if <b>ProcessImage</b> method can process the final image,
        /// i.e. this filter is the last;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // The distance is used in two forms: as is for the Gray16 path, and squared for the
            // palette and RGB comparisons.
            float maxColorDistance = MaxInaccuracy;
            // A squared threshold lets colors be compared by squared distance without square
            // roots. The cast truncates, e.g. 10.5 gives 110.25 and then 110.
            int npow2MaxDifferenceTable = (int)(maxColorDistance * maxColorDistance);

            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    {
                        // Channels are integers, so two distinct colors are at least 1 apart. Any
                        // distance below 1 therefore merges nothing, and the cheaper exact counter
                        // gives the same answer.
                        if (maxColorDistance < 1.0f)
                            _colorCount = GetColorCountIndexedPaletteExact(image);
                        else
                            _colorCount = GetColorCountIndexedPalette(image, npow2MaxDifferenceTable);
                    }
                    break;

                // The Gray16 counters take MaxColorCount themselves. The exact path picks an
                // overload by whether the cap is 0, and the approximate path receives the cap and
                // treats 0 as no cap.
                case PixelFormat.Gray16:
                    {
                        if (maxColorDistance < 1.0f)
                        {
                            // The overload without a cap skips the per-color cap check inside its
                            // loop.
                            if (MaxColorCount == 0)
                                _colorCount = GetColorCountGray16Exact(image);
                            else
                                _colorCount = GetColorCountGray16Exact(image, MaxColorCount);
                        }
                        else
                            _colorCount = GetColorCountGray16(image, MaxColorCount, maxColorDistance);
                    }
                    break;

                // All 8-bit and 16-bit-per-channel color formats are read through the same
                // byte-based RGB counters.
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    {
                        // Only this rectangle is locked, and widthbytes and height below come from
                        // it, so pixels outside the region are never counted.
                        Rectangle roi = GetSafeRegionOfInterest(image);

                        // The 3-byte layout is the default. The 32-bit and alpha formats switch to
                        // 4 bytes, and the counters then skip the fourth byte through their loop
                        // stride. Bgr48 therefore maps to Bgr24 and Bgra64 to Bgra32.
                        PixelFormat pixelFormat = PixelFormat.Bgr24;
                        int bytesPerPixel = 3;

                        switch (image.PixelFormat)
                        {
                            case PixelFormat.Bgr32:
                            case PixelFormat.Bgra32:
                            case PixelFormat.Bgra64:
                                pixelFormat = PixelFormat.Bgra32;
                                bytesPerPixel = 4;
                                break;
                        }

                        // Number of bytes of region pixels in one locked row. For example, 100
                        // pixels of Bgra32 give 400. The RGB counters walk exactly this many bytes
                        // per row.
                        int widthbytes = roi.Width * bytesPerPixel;
                        int height = roi.Height;

                        PixelManipulator pixelManipulator = image.GetPixelManipulator();
                        // Locking with an explicit pixel format requests rows in the chosen 3- or
                        // 4-byte layout. The RGB counters depend on that layout.
                        pixelManipulator.LockBitmapPixels(roi, BitmapLockMode.Read, pixelFormat);
                        try
                        {
                            // Same exact-versus-grouped choice as the other branches. Here the
                            // exact counter is split by cap, and the grouped counter gets the cap
                            // plus the squared threshold.
                            if (maxColorDistance < 1.0f)
                            {
                                if (MaxColorCount == 0)
                                    _colorCount = GetColorCountRgbExact(pixelManipulator, widthbytes, height, bytesPerPixel);
                                else
                                    _colorCount = GetColorCountRgbExact(pixelManipulator, widthbytes, height, bytesPerPixel, MaxColorCount);
                            }
                            else
                                _colorCount = GetColorCountRgb(pixelManipulator, widthbytes, height, bytesPerPixel, MaxColorCount, npow2MaxDifferenceTable);
                        }
                        finally
                        {
                            // Unlocking and closing run in finally, so the image is released even
                            // if a counter throws.
                            pixelManipulator.UnlockPixels();
                            image.ClosePixelManipulator(false);
                        }
                    }
                    break;

                default:
                    // Reached for any format without a case above.
                    throw new NotImplementedException();
            }

            // Results may be null. When it exists, the stored value is appended as a result
            // object, including 0 or -1.
            if (Results != null)
                Results.Add(new GetColorCountCommandResult(_colorCount));

            return false;
        }

        #endregion



        #region Private methods

        /// <summary>
        /// Returns a number of colors in the indexed image (exact count of colors in the image).
        /// </summary>
        /// <param name="image">Input image.</param>
        /// <returns>
        /// Number of colors in the image.
        /// </returns>
        private int GetColorCountIndexedPaletteExact(VintasoftImage image)
        {
            // Only the region of interest is locked and scanned.
            Rectangle roi = GetSafeRegionOfInterest(image);
            int rectWidth = roi.Width;
            int rectHeight = roi.Height;

            // count of colors in the image
            int colorCount = 0;

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(roi, BitmapLockMode.Read);
            try
            {
                // bytes per row
                int scanline = 0;

                // count of possible color indices
                int paletteSize = 0;

                // This switch sets the size of the index lookup table and of the row buffer for
                // each format.
                switch (image.PixelFormat)
                {
                    case PixelFormat.Indexed1:
                    case PixelFormat.BlackWhite:
                        // if pixel format is Indexed1
                        paletteSize = 2;
                        // For 1-bit formats the buffer is sized to the stride in bits. For
                        // example, a stride of 13 bytes gives 104, enough for one byte per pixel
                        // of a row.
                        scanline = Math.Abs(pixelManipulator.Stride) * 8;
                        break;

                    case PixelFormat.Indexed4:
                        // if pixel format is Indexed4
                        paletteSize = 16;
                        // Indexed4 uses one buffer byte per region pixel, so the row reader must
                        // expand each nibble into its own byte.
                        scanline = rectWidth;
                        break;

                    case PixelFormat.Indexed8:
                    case PixelFormat.Gray8:
                        // if pixel format is Indexed8 or Gray8
                        paletteSize = 256;
                        // 8-bit formats already store one byte per pixel.
                        scanline = rectWidth;
                        break;

                    default:
                        throw new NotImplementedException();
                }

                // Effective cap: 0, or any value above the palette size, becomes the palette size.
                // For example, MaxColorCount 300 on Gray8 gives 256, and then the greater-than
                // check below can never fire.
                int maxColorCount = MaxColorCount;
                if (maxColorCount == 0 || maxColorCount > paletteSize)
                    maxColorCount = paletteSize;

                // allocate memory for pixels
                byte[] pixels = new byte[scanline];

                // array is used to check if color index is already encountered
                byte[] colorArray = new byte[paletteSize];

                // current state of progress bar
                float progress = 0.0f;

                // step of progress bar
                float step = 100.0f / rectHeight;

                // The three loops differ only in how a row is read. All of them leave one palette
                // index per byte in pixels.
                switch (image.PixelFormat)
                {
                    case PixelFormat.Indexed1:
                    case PixelFormat.BlackWhite:
                        {
                            // for every line
                            for (int iy = 0; iy < rectHeight; iy++)
                            {
                                // read pixels of line
                                pixelManipulator.WriteBlackWhiteRow(rectWidth, iy, pixels, 0, 1);
                                // for every pixel
                                for (int ix = 0; ix < rectWidth; ix++)
                                {
                                    // get color index
                                    int colorIndex = pixels[ix];
                                    // if color is not already encountered
                                    if (colorArray[colorIndex] == 0)
                                    {
                                        // Marking the index means later pixels with the same index
                                        // skip counting, so each index adds at most 1.
                                        colorArray[colorIndex] = 1;
                                        colorCount++;
                                    }
                                }

                                // The cap is checked once per row, so a single row can push the
                                // count past the cap before 0 is returned. Here 0 means the cap
                                // was exceeded, not that the region is empty.
                                if (colorCount > maxColorCount)
                                    return 0;
                                // Once every palette index has been seen, no later row can add a
                                // color, so the scan stops. For example, both entries of a 1-bit
                                // palette may be found in the first row.
                                if (colorCount == colorArray.Length)
                                    return colorArray.Length;

                                progress += step;
                                // Progress grows by 100 / height per row, e.g. 0.5 per row for 200
                                // rows. A false return from RaiseProgress cancels the scan, and -1
                                // ends up in ColorCount.
                                if (!RaiseProgress(progress, true))
                                    return -1;
                            }
                        }
                        break;

                    case PixelFormat.Indexed4:
                        {
                            // for every line
                            for (int y = 0; y < rectHeight; y++)
                            {
                                // read pixels of line
                                pixelManipulator.ReadIndexed4Row(rectWidth, y, pixels);
                                // for every pixel
                                for (int x = 0; x < rectWidth; x++)
                                {
                                    // get color index
                                    int colorIndex = pixels[x];
                                    // if color is not already encountered
                                    if (colorArray[colorIndex] == 0)
                                    {
                                        // Same marking rule as the 1-bit loop, applied to indices
                                        // 0..15.
                                        colorArray[colorIndex] = 1;
                                        colorCount++;
                                    }
                                }

                                // Same per-row cap check and all-indices early exit as the 1-bit
                                // loop.
                                if (colorCount > maxColorCount)
                                    return 0;
                                if (colorCount == colorArray.Length)
                                    return colorArray.Length;

                                //progress increment
                                progress += step;
                                // Cancellation returns -1, as in the 1-bit loop.
                                if (!RaiseProgress(progress, true))
                                    return -1;
                            }
                        }
                        break;

                    case PixelFormat.Indexed8:
                    case PixelFormat.Gray8:
                        {
                            // for every line
                            for (int y = 0; y < rectHeight; y++)
                            {
                                // read pixels of current line
                                pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, scanline);
                                // for every pixel
                                for (int x = 0; x < rectWidth; x++)
                                {
                                    // get color index
                                    int colorIndex = pixels[x];
                                    // if color is not already encountered
                                    if (colorArray[colorIndex] == 0)
                                    {
                                        // Marks each of the 256 possible byte values at most once.
                                        colorArray[colorIndex] = 1;
                                        colorCount++;
                                    }
                                }

                                // Same per-row cap check and early exit as the other loops.
                                if (colorCount > maxColorCount)
                                    return 0;
                                if (colorCount == colorArray.Length)
                                    return colorArray.Length;

                                progress += step;
                                // Cancellation returns -1.
                                if (!RaiseProgress(progress, true))
                                    return -1;
                            }
                        }
                        break;
                }
            }
            finally
            {
                // The finally also runs on the early returns inside the loops, so every exit
                // unlocks and closes the manipulator.
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            // Reached only when no early exit fired. The value is the number of distinct indices
            // in the region.
            return colorCount;
        }

        /// <summary>
        /// Returns a number of colors in the indexed image (similar colors are counted as one color).
        /// </summary>
        /// <param name="image">Input image.</param>
        /// <param name="maxColorDifference">Element of 0-256*256*3 range.</param>
        /// <returns>
        /// Number of colors in the image.
        /// </returns>
        private int GetColorCountIndexedPalette(VintasoftImage image, int maxColorDifference)
        {
            switch (image.PixelFormat)
            {
                case PixelFormat.BlackWhite:
                    // BlackWhite goes straight to exact counting without comparing its two palette
                    // entries, so the inaccuracy has no effect for this format.
                    return GetColorCountIndexedPaletteExact(image);

                case PixelFormat.Indexed1:
                    {
                        // get final and background colors
                        int finalColor = image.Palette.GetColor(0);
                        // A 1-bit palette has only entries 0 and 1. If they lie within the
                        // distance, the answer is 1, returned without reading any pixel.
                        int backgroundColor = image.Palette.GetColor(1);
                        if (AreTwoColorsSimilar(finalColor, backgroundColor, maxColorDifference))
                            return 1;
                        // Otherwise the two entries are separate colors, and exact counting of
                        // indices gives the grouped result.
                        return GetColorCountIndexedPaletteExact(image);
                    }

                default:
                    {
                        Rectangle roi = GetSafeRegionOfInterest(image);
                        int rectWidth = roi.Width;
                        int rectHeight = roi.Height;

                        // count of colors in the image
                        int colorCount = 0;

                        // Holds the representatives: the palette color that opened each group, in
                        // order of first appearance. A new color joins the first representative
                        // within the distance, so the result depends on scan order. For example,
                        // with threshold 100 (MaxInaccuracy 10), 0x000000 and 0x000806 form one
                        // group, since 64 + 36 = 100.
                        List<int> colorList = new List<int>();
                        // Number of groups, always equal to colorList.Count.
                        int notSimillarColorCount = 0;
                        int scanline = 0;
                        int paletteSize = 0;

                        // This outer try only guarantees that the list is cleared on every exit.
                        try
                        {
                            PixelManipulator pixelManipulator = image.GetPixelManipulator();
                            pixelManipulator.LockPixels(roi, BitmapLockMode.Read);
                            try
                            {
                                switch (image.PixelFormat)
                                {
                                    case PixelFormat.Indexed4:
                                        paletteSize = 16;
                                        scanline = rectWidth;
                                        break;

                                    case PixelFormat.Indexed8:
                                    case PixelFormat.Gray8:
                                        paletteSize = 256;
                                        scanline = rectWidth;
                                        break;

                                    default:
                                        throw new NotImplementedException();
                                }

                                // Same effective-cap rule as the exact counter, but here the cap
                                // limits groups, not distinct indices.
                                int maxColorCount = MaxColorCount;
                                if (maxColorCount == 0 || maxColorCount > paletteSize)
                                    maxColorCount = paletteSize;

                                // get image palette
                                int[] paletteColors = image.Palette.GetAsArray();

                                // allocate memory for pixels
                                byte[] pixels = new byte[scanline];

                                // array is used to check if color index is already encountered
                                byte[] colorArray = new byte[paletteSize];

                                // current state of progress bar
                                float progress = 0.0f;

                                // step of progress bar
                                float step = 100.0f / rectHeight;

                                // Each palette index is compared against the representatives at
                                // most once, the first time it appears in the region.
                                switch (image.PixelFormat)
                                {
                                    case PixelFormat.Indexed4:
                                        {
                                            for (int y = 0; y < rectHeight; y++)
                                            {
                                                pixelManipulator.ReadIndexed4Row(rectWidth, y, pixels);
                                                for (int x = 0; x < rectWidth; x++)
                                                {
                                                    // get color index
                                                    int colorIndex = pixels[x];
                                                    // if color is not already encountered
                                                    if (colorArray[colorIndex] == 0)
                                                    {
                                                        colorArray[colorIndex] = 1;
                                                        // colorCount here counts distinct indices. It is
                                                        // used only to stop once every palette entry has
                                                        // been seen.
                                                        colorCount++;

                                                        // get color from palette
                                                        int color = paletteColors[colorIndex];

                                                        // flag indicates that similar color was encountered
                                                        bool isNotEncounteredColor = false;

                                                        // for every color in the buffer
                                                        for (int bufferIndex = 0; bufferIndex < notSimillarColorCount; bufferIndex++)
                                                        {
                                                            // get color from the buffer
                                                            int colorFromBuffer = colorList[bufferIndex];
                                                            // if colors are similar
                                                            if (AreTwoColorsSimilar(colorFromBuffer, color, maxColorDifference))
                                                            {
                                                                // color is encountered
                                                                isNotEncounteredColor = true;
                                                                // isNotEncounteredColor is set true when a close
                                                                // representative exists, so this color joins that
                                                                // group and no group is added.
                                                                break;
                                                            }
                                                        }

                                                        // if color is not already encountered
                                                        if (!isNotEncounteredColor)
                                                        {
                                                            // if count of found colors is equal to max color count
                                                            if (notSimillarColorCount == maxColorCount)
                                                            {
                                                                // Opening a group beyond the cap returns 0
                                                                // immediately, unlike the per-row check in the exact
                                                                // counter. For example, with a cap of 2, a third
                                                                // dissimilar color gives 0.
                                                                return 0;
                                                            }
                                                            else
                                                            {
                                                                // store the color in buffer
                                                                colorList.Add(color);
                                                                // The new color becomes the representative of its
                                                                // own group.
                                                                notSimillarColorCount++;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Every palette index has been seen, so the group
                                                // count is final and the scan stops.
                                                if (colorCount == paletteSize)
                                                    return notSimillarColorCount;

                                                progress += step;
                                                // Cancellation returns -1.
                                                if (!RaiseProgress(progress, true))
                                                    return -1;
                                            }
                                        }
                                        break;

                                    case PixelFormat.Indexed8:
                                    case PixelFormat.Gray8:
                                        {
                                            for (int y = 0; y < rectHeight; y++)
                                            {
                                                // 8-bit rows are read directly, one index per byte.
                                                pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, scanline);
                                                for (int x = 0; x < rectWidth; x++)
                                                {
                                                    int colorIndex = pixels[x];
                                                    if (colorArray[colorIndex] == 0)
                                                    {
                                                        colorArray[colorIndex] = 1;
                                                        colorCount++;
                                                        // This palette color is compared the same way as in
                                                        // the Indexed4 loop.
                                                        int color = paletteColors[colorIndex];

                                                        bool isNotEncounteredColor = false;

                                                        for (int bufferIndex = 0; bufferIndex < notSimillarColorCount; bufferIndex++)
                                                        {
                                                            int colorFromBuffer = colorList[bufferIndex];
                                                            if (AreTwoColorsSimilar(colorFromBuffer, color, maxColorDifference))
                                                            {
                                                                // A close representative was found, so this color
                                                                // joins its group.
                                                                isNotEncounteredColor = true;
                                                                break;
                                                            }
                                                        }

                                                        if (!isNotEncounteredColor)
                                                        {
                                                            if (notSimillarColorCount == maxColorCount)
                                                            {
                                                                // Opening a group beyond the cap returns 0.
                                                                return 0;
                                                            }
                                                            else
                                                            {
                                                                colorList.Add(color);
                                                                notSimillarColorCount++;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Every palette index has been seen, so the scan
                                                // stops with the final group count.
                                                if (colorCount == paletteSize)
                                                    return notSimillarColorCount;

                                                progress += step;
                                                if (!RaiseProgress(progress, true))
                                                    return -1;
                                            }
                                        }
                                        break;
                                }
                            }
                            finally
                            {
                                // Runs on the early returns too, so the image is always unlocked
                                // and closed.
                                pixelManipulator.UnlockPixels();
                                image.ClosePixelManipulator(false);
                            }
                        }
                        finally
                        {
                            // Runs on every exit from the default branch, including early returns.
                            colorList.Clear();
                        }

                        // Reached after a full scan of the region. The value is the number of
                        // groups.
                        return notSimillarColorCount;
                    }
            }
        }

        /// <summary>
        /// Gets the number of colors in the 16-bit grayscale image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// The number of colors in the 16-bit grayscale image.
        /// </returns>
        private int GetColorCountGray16Exact(VintasoftImage image)
        {
            Rectangle roi = GetSafeRegionOfInterest(image);
            // Each Gray16 pixel takes two bytes.
            int scanLine = roi.Width * 2;
            int rectHeight = roi.Height;
            int colorCount = 0;

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            // Requests the rows in the Gray16 layout that the two-byte reads below expect.
            pixelManipulator.LockBitmapPixels(roi, BitmapLockMode.Read, PixelFormat.Gray16);

            try
            {
                // The buffer is sized to the full stride, but only scanLine bytes of each row are
                // filled and read.
                byte[] pixels = new byte[Math.Abs(pixelManipulator.Stride)];
                float progress = 0.0f;
                float step = 100.0f / rectHeight;
                // One flag per possible 16-bit gray value, 65,536 entries in all.
                byte[] buffer = new byte[ushort.MaxValue + 1];

                for (int y = 0; y < rectHeight; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, scanLine);
                    for (int x = 0; x < scanLine; x += 2)
                    {
                        // Low byte first: bytes 0x34, 0x12 give 0x1234 = 4660.
                        int grayColor = (pixels[x + 1] << 8) + pixels[x];
                        if (buffer[grayColor] == 0)
                        {
                            buffer[grayColor] = 1;
                            colorCount++;
                        }
                    }

                    progress += step;
                    // Cancellation returns -1.
                    if (!RaiseProgress(progress, true))
                    {
                        pixelManipulator.UnlockPixels();
                        image.ClosePixelManipulator(false);
                        return -1;
                    }
                }
            }
            finally
            {
                // Unlocks and closes on every exit, including the early return.
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            // Number of distinct 16-bit gray values in the region.
            return colorCount;
        }

        /// <summary>
        /// Same scan as the overload without a cap. The difference is that meeting a new value when
        /// the count already equals maxColorCount returns 0. For example, with a cap of 3, a fourth
        /// distinct gray value gives 0. ProcessImageInPlace calls this overload only with a nonzero
        /// cap.
        /// </summary>
        private int GetColorCountGray16Exact(VintasoftImage image, int maxColorCount)
        {
            Rectangle roi = GetSafeRegionOfInterest(image);
            int scanLine = roi.Width * 2;
            int rectHeight = roi.Height;
            int colorCount = 0;

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockBitmapPixels(roi, BitmapLockMode.Read, PixelFormat.Gray16);

            try
            {
                byte[] pixels = new byte[Math.Abs(pixelManipulator.Stride)];
                float progress = 0.0f;
                float step = 100.0f / rectHeight;
                byte[] buffer = new byte[ushort.MaxValue + 1];

                for (int y = 0; y < rectHeight; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, scanLine);
                    for (int x = 0; x < scanLine; x += 2)
                    {
                        int grayColor = (pixels[x + 1] << 8) + pixels[x];
                        if (buffer[grayColor] == 0)
                        {
                            // The cap is checked before storing, so exactly maxColorCount distinct
                            // values are still allowed.
                            if (colorCount == maxColorCount)
                                return 0;

                            buffer[grayColor] = 1;
                            colorCount++;
                        }
                    }

                    progress += step;
                    if (!RaiseProgress(progress, true))
                    {
                        pixelManipulator.UnlockPixels();
                        image.ClosePixelManipulator(false);
                        return -1;
                    }
                }
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            return colorCount;
        }

        /// <summary>
        /// Gets the number of colors in the 16-bit grayscale image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="maxColorCount">Allowable count of colors in image.</param>
        /// <param name="inaccuracy">Inaccuracy of color comparing.</param>
        /// <returns>
        /// The number of colors in the 16-bit grayscale image.
        /// </returns>
        private int GetColorCountGray16(VintasoftImage image, int maxColorCount, float inaccuracy)
        {
            // Converts the RGB distance into a 16-bit gray difference. The factor 257 maps the
            // 8-bit scale onto the 16-bit one (255 × 257 = 65535). A gray step d appears in all
            // three channels, which is an RGB distance of d√3, hence the division. Example: 10
            // gives 10 × 257 / 1.732 ≈ 1483.8, truncated to 1483.
            int inaccuracyNormalized = (int)((inaccuracy * 257d) / Math.Sqrt(3d));

            Rectangle roi = GetSafeRegionOfInterest(image);
            int scanLine = roi.Width * 2;
            int rectHeight = roi.Height;
            int colorCount = 0;
            // Holds group representatives in order of first appearance. colorCount tracks how many
            // there are.
            List<int> colorList = new List<int>();

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockBitmapPixels(roi, BitmapLockMode.Read, PixelFormat.Gray16);

            try
            {
                byte[] pixels = new byte[Math.Abs(pixelManipulator.Stride)];
                float progress = 0.0f;
                float step = 100.0f / rectHeight;
                byte[] buffer = new byte[ushort.MaxValue + 1];

                for (int y = 0; y < rectHeight; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, scanLine);
                    for (int x = 0; x < scanLine; x += 2)
                    {
                        // Low byte first, as in the exact counters.
                        int grayColor = (pixels[x + 1] << 8) + pixels[x];
                        if (buffer[grayColor] == 0)
                        {
                            // The value is marked before the group search, so repeats of it skip
                            // the list scan. A marked value is never checked again, whether it
                            // opened a group or joined one.
                            buffer[grayColor] = 1;

                            bool notSimilarColor = false;
                            for (int checkedColor = 0; checkedColor < colorCount; checkedColor++)
                            {
                                int processedColor = colorList[checkedColor];
                                // Plain absolute difference on the 16-bit scale, inclusive at the
                                // limit. With 1483, the values 1000 and 2483 are similar.
                                if (Math.Abs(processedColor - grayColor) <= inaccuracyNormalized)
                                {
                                    // notSimilarColor true means a close representative exists, so
                                    // no group is added.
                                    notSimilarColor = true;
                                    break;
                                }
                            }
                            if (!notSimilarColor)
                            {
                                // Returns 0 when adding a new group would exceed maxColorCount.
                                // Here maxColorCount comes straight from MaxColorCount, so 0 means
                                // no limit on the number of groups.
                                if (maxColorCount != 0 && colorCount == maxColorCount)
                                    return 0;

                                // This value becomes a new representative.
                                colorList.Add(grayColor);
                                colorCount++;
                            }
                        }
                    }

                    progress += step;
                    // Cancellation returns -1.
                    if (!RaiseProgress(progress, true))
                    {
                        pixelManipulator.UnlockPixels();
                        image.ClosePixelManipulator(false);
                        return -1;
                    }
                }
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }


            // Number of gray groups in the region.
            return colorCount;
        }

        /// <summary>
        /// Gets the number of colors in the RGB image.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator object.</param>
        /// <param name="widthbytes">The width bytes.</param>
        /// <param name="height">The height.</param>
        /// <param name="bytesPerPixel">The count of bytes per pixel.</param>
        /// <returns>The number of colors in the RGB image.</returns>
        private int GetColorCountRgbExact(PixelManipulator pixelManipulator, int widthbytes, int height, int bytesPerPixel)
        {
            // The buffer is sized to the full stride, and widthbytes of each row are read into it.
            byte[] pixels = new byte[Math.Abs(pixelManipulator.Stride)];
            float progress = 0.0f;
            float step = 100.0f / height;
            int colorCount = 0;
            // One flag per possible 24-bit value, 16,777,216 bytes allocated on every call.
            byte[] arrColors = new byte[256 * 256 * 256];

            for (int y = 0; y < height; y++)
            {
                // Row y of the locked region, in the 3- or 4-byte layout chosen by
                // ProcessImageInPlace.
                pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthbytes);
                for (int x = 0; x < widthbytes; x += bytesPerPixel)
                {
                    // Packs the three bytes with the first byte highest. The order only has to be
                    // consistent for counting. For 4-byte pixels the fourth byte is skipped by the
                    // loop stride.
                    int pixelColor = (pixels[x] << 16) + (pixels[x + 1] << 8) + pixels[x + 2];
                    if (arrColors[pixelColor] == 0)
                    {
                        arrColors[pixelColor] = 1;
                        colorCount++;
                    }
                }

                progress += step;
                // Cancellation returns -1.
                if (!RaiseProgress(progress, true))
                    return -1;
            }

            // Number of distinct 24-bit colors in the region.
            return colorCount;
        }

        /// <summary>
        /// Gets the number of colors in the RGB image.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator object.</param>
        /// <param name="widthbytes">The width in bytes.</param>
        /// <param name="height">The height.</param>
        /// <param name="bytesPerPixel">The count of bytes per pixel.</param>
        /// <param name="maxColorCount">Allowable count of colors in image.</param>
        /// <returns>The number of colors in the RGB image.</returns>
        private int GetColorCountRgbExact(PixelManipulator pixelManipulator, int widthbytes, int height, int bytesPerPixel, int maxColorCount)
        {
            byte[] pixels = new byte[Math.Abs(pixelManipulator.Stride)];
            float progress = 0.0f;
            float step = 100.0f / height;
            int colorCount = 0;
            // Same 24-bit lookup table as the overload without a cap.
            byte[] arrColors = new byte[256 * 256 * 256];

            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthbytes);
                for (int x = 0; x < widthbytes; x += bytesPerPixel)
                {
                    int pixelColor = (pixels[x] << 16) + (pixels[x + 1] << 8) + pixels[x + 2];
                    if (arrColors[pixelColor] == 0)
                    {
                        // The cap is checked before storing a new color. For example, with a cap
                        // of 2, the third distinct color returns 0.
                        if (colorCount == maxColorCount)
                            return 0;

                        arrColors[pixelColor] = 1;
                        colorCount++;
                    }
                }

                progress += step;
                if (!RaiseProgress(progress, true))
                    return -1;
            }

            // Number of distinct colors, reached only when the cap was never exceeded.
            return colorCount;
        }

        /// <summary>
        /// Gets the number of colors in the RGB image.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator object.</param>
        /// <param name="widthbytes">The width in bytes.</param>       
        /// <param name="height">The height.</param>
        /// <param name="bytesPerPixel">The count of bytes per pixel.</param>
        /// <param name="maxColorCount">Allowable count of colors in image.</param>
        /// <param name="maxColorDifference">Element of 0-256*256*3 range.</param>
        /// <returns>The number of colors in the RGB image.</returns>
        private int GetColorCountRgb(PixelManipulator pixelManipulator, int widthbytes, int height, int bytesPerPixel, int maxColorCount, int maxColorDifference)
        {
            // The buffer holds only the region bytes of one row.
            byte[] pixels = new byte[widthbytes];
            // Holds the representatives. A nonzero limit is checked below before each store;
            // 0 means no limit.
            List<int> processedColors = new List<int>();
            // Number of representatives, always equal to processedColors.Count.
            int colorCount = 0;

            for (int y = 0; y < height; y++)
            {
                // This loop raises no progress events, so a scan here cannot be cancelled.
                pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthbytes);
                for (int x = 0; x < widthbytes; x += bytesPerPixel)
                {
                    // r takes the first byte of each pixel and b the third. The fourth byte of
                    // 4-byte pixels is not read.
                    int r = pixels[x];
                    int g = pixels[x + 1];
                    int b = pixels[x + 2];

                    bool notSimilarColor = false;
                    // Linear search over the representatives, so the cost grows with both the
                    // pixel count and the group count.
                    for (int checkedColor = 0; checkedColor < colorCount; checkedColor++)
                    {
                        int processedColor = processedColors[checkedColor];

                        // Partial sums let a representative be rejected after one or two channels.
                        // For example, with threshold 100 and a first-channel difference of 11,
                        // the sum is 121 and the other channels are never computed.
                        int rValue = r - (processedColor & 255);
                        int tmpVal = rValue * rValue;
                        if (tmpVal > maxColorDifference)
                            continue;

                        int gValue = g - ((processedColor >> 8) & 255);
                        tmpVal += gValue * gValue;
                        if (tmpVal > maxColorDifference)
                            continue;

                        // rValue is reused for the third channel, and the full squared distance is
                        // compared inclusively.
                        rValue = b - ((processedColor >> 16) & 255);
                        if (tmpVal + (rValue * rValue) > maxColorDifference)
                            continue;

                        // The pixel is within the distance of this representative, so it joins
                        // that group.
                        notSimilarColor = true;
                        break;
                    }
                    if (!notSimilarColor)
                    {
                        // For example, with a cap of 2, a pixel far from both existing
                        // representatives returns 0 immediately.
                        if (maxColorCount != 0 && colorCount == maxColorCount)
                            return 0;

                        // Stored with the first byte lowest, matching the masks above: the first
                        // byte sits at bits 0–7 and the third at bits 16–23.
                        processedColors.Add((b << 16) + (g << 8) + r);
                        colorCount++;
                    }
                }
            }

            return colorCount;
        }

        /// <summary>
        /// Determines whether colors are similar.
        /// </summary>
        /// <param name="color1">A first color.</param>
        /// <param name="color2">A second color.</param>
        /// <param name="maxColorDifference">Element of 0-256*256*3 range.</param>
        /// <returns>
        /// <b>True</b> - colors are similar;
        /// otherwise, <b>false</b>.
        /// </returns>
        private static bool AreTwoColorsSimilar(int color1, int color2, int maxColorDifference)
        {
            // Only the low 24 bits take part, as three 8-bit fields at shifts 16, 8 and 0, and
            // higher bits are ignored. The squared distance is compared inclusively. For example,
            // 0x0A141E and 0x0D181E differ by 3 and 4, giving 9 + 16 = 25, which counts as similar
            // for a threshold of 25.
            int r = ((color1 >> 16) & 255) - ((color2 >> 16) & 255);
            int g = ((color1 >> 8) & 255) - ((color2 >> 8) & 255);
            int b = (color1 & 255) - (color2 & 255);
            return ((((r * r) + (g * g)) + (b * b)) <= maxColorDifference);
        }

        #endregion

    }
}
