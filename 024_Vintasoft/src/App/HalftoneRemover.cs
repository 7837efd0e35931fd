using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;

namespace App
{
	/// <summary>
    /// The processing operation, which fills the image segments with the specified color.
	/// </summary>
	internal class HalftoneRemover : ProcessingCommandWithRegion
	{
        #region Fields

        /// <summary>
        /// Shared by all instances and built once in the static constructor; callers get a
        /// read-only view, so the list cannot change after type initialization.
        /// </summary>
        static ReadOnlyCollection<PixelFormat> _processedFormats;
        ColorBase _targetColor;
        /// <summary>
        /// Stored and returned as is; no method shown here reads it while filling.
        /// </summary>
        int _level;
        /// <summary>
        /// Owned by this instance: SetSegments copies the items in, and GetSegments hands out only
        /// a read-only wrapper.
        /// </summary>
        List<DetectedBlock> _segments = new List<DetectedBlock>();

        #endregion


        #region Constructors

        /// <summary>
        /// Lists every format that ProcessImageInPlace has a switch branch for, so that
        /// IsPixelFormatSupported matches what can actually be filled.
        /// </summary>
        static HalftoneRemover()
        {
            List<PixelFormat> formats = new List<PixelFormat>();
            formats.Add(PixelFormat.BlackWhite);
            formats.Add(PixelFormat.Indexed1);
            formats.Add(PixelFormat.Indexed4);
            formats.Add(PixelFormat.Indexed8);
            formats.Add(PixelFormat.Gray8);
            formats.Add(PixelFormat.Gray16);
            formats.Add(PixelFormat.Bgr24);
            formats.Add(PixelFormat.Bgr48);
            formats.Add(PixelFormat.Bgr32);
            formats.Add(PixelFormat.Bgra32);
            formats.Add(PixelFormat.Bgra64);
            _processedFormats = formats.AsReadOnly();
        }

        /// <summary>
        /// The color is required up front, because SetTargetColor rejects null and the fill code
        /// dereferences it without a check.
        /// </summary>
        internal HalftoneRemover(ColorBase targetColor)
        {
            SetTargetColor(targetColor);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the name of the operation.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText1150Len28();
            }
        }

        /// <summary>
        /// Gets a collection that contains image pixel formats, which are supported 
        /// by this image processing command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _processedFormats;
            }
        }

        #endregion


        #region Methods

        #region Get/Set

        /// <summary>
        /// Returns a collection of image segments.
        /// </summary>
        internal ReadOnlyCollection<DetectedBlock> GetSegments()
        {
            return _segments.AsReadOnly();
        }

        /// <summary>
        /// Sets a collection of image segments.
        /// </summary>
        internal void SetSegments(ReadOnlyCollection<DetectedBlock> segments)
        {
            // A null collection throws. An empty one is accepted and makes ProcessImageInPlace
            // return false without touching the image.
            if (segments == null)
                throw new ArgumentNullException();

            // Replaces the items rather than appending, so repeated calls never accumulate
            // segments. Later changes to the caller's collection do not reach this list.
            _segments.Clear();
            _segments.AddRange(segments);
        }

        /// <summary>
        /// Gets a color, which fills the segments.
        /// </summary>
        internal ColorBase GetTargetColor()
        {
            return _targetColor;
        }

        /// <summary>
        /// Sets a color, which fills the segments.
        /// </summary>
        internal void SetTargetColor(ColorBase targetColor)
        {
            // Only null is rejected; conversion to the image's format happens at processing time,
            // per pixel format.
            if (targetColor == null)
                throw new ArgumentNullException();

            _targetColor = targetColor;
        }

        /// <summary>
        /// Returns the level.
        /// </summary>
        internal int GetLevel()
        {
            return _level;
        }

        /// <summary>
        /// Sets the level.
        /// </summary>
        internal void SetLevel(int level)
        {
            _level = level;
        }
        #endregion


        /// <summary>
		/// Returns target image pixel format.
		/// </summary>
        /// <param name="inputPixelFormat">
        /// The pixel format of input image.
        /// </param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // The output format always equals the input format, because filling writes in place
            // and never converts. Unsupported inputs map to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

		/// <summary>
		/// Creates a deep copy of the operation.
		/// </summary>
		public override object Clone()
		{
            // The copy gets the target color, segments and level plus the region, nesting and result settings.
            HalftoneRemover copy = new HalftoneRemover(GetTargetColor());
            copy.SetSegments(GetSegments());
            copy.SetLevel(_level);

            copy.RegionOfInterest = RegionOfInterest;
            copy.IsNested = IsNested;
            copy.Results = Results;

			return copy;
		}

        /// <summary>
        /// Fills the segments of the image 
        /// with the target color.
        /// </summary>
        /// <param name="image">The source 
        /// image.</param>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // The mask is built in region-of-interest coordinates, so the fill methods subtract
            // the region's left and top from each image x and y before asking it.
            int imageWidth = image.Width;
            int imageHeight = image.Height;
            Rectangle safeAreaOfIntereset =
                GetSafeRegionOfInterest(image);

            // Returning before the pixel manipulator is opened means an empty segment list leaves
            // the image untouched and unlocked.
            if (_segments.Count == 0)
                return false;

            bool produced = false, canceled = false;

            // create image mask
            ShapeMask imageMask = new ShapeMask(safeAreaOfIntereset, _segments);

            // open pixel manipulator for image modification
            PixelManipulator manipulator = image.OpenPixelManipulator();
            // The whole image is locked even though only the region is changed, because rows are
            // read and written at full stride and indexed by absolute x.
            manipulator.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.ReadWrite);

            IndexedColor indexedColor;
            switch (image.PixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    // Palette formats need an index, so a non-indexed color is matched against the
                    // image palette.
                    indexedColor = _targetColor as IndexedColor;
                    if (indexedColor == null)
                        indexedColor = new IndexedColor(image.Palette, _targetColor);

                    // The 1-bit path receives the IndexedColor itself, because it branches on
                    // whether the index is 1 rather than writing the index bits directly.
                    produced = RemoveStainsIn1bppImageImpl(manipulator, imageMask, imageWidth, imageHeight, safeAreaOfIntereset, indexedColor, 1, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
                case PixelFormat.Indexed4:
                    indexedColor = _targetColor as IndexedColor;
                    if (indexedColor == null)
                        indexedColor = new IndexedColor(image.Palette, _targetColor);

                    produced = RemoveStainsIn4bppImageImpl(manipulator, imageMask, imageWidth, imageHeight, indexedColor.Index, safeAreaOfIntereset, 10, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    indexedColor = _targetColor as IndexedColor;
                    if (indexedColor == null)
                        indexedColor = new IndexedColor(image.Palette, _targetColor);

                    produced = RemoveStainsIn8bppImageImpl(manipulator, imageMask, imageWidth, imageHeight, indexedColor.Index, safeAreaOfIntereset, 10, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
                case PixelFormat.Bgr24:
                    // Bgr24 passes a step of 3 bytes per pixel. The 32-bit formats below reuse
                    // this method with a step of 4, writing only the three color bytes and leaving
                    // the fourth byte of each pixel unchanged.
                    produced = RemoveStainsIn24bppImageImpl(manipulator, imageMask, imageWidth, imageHeight, _targetColor.ToArgb32Color(), 3, safeAreaOfIntereset, 10, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
                case PixelFormat.Bgr48:
                    // 6 bytes per pixel: three 16-bit channels.
                    produced = RemoveStainsIn48bppImageImpl(manipulator, imageMask, imageWidth, imageHeight, _targetColor.ToArgb32Color(), 6, safeAreaOfIntereset, 10, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
                case PixelFormat.Bgra64:
                    produced = RemoveStainsIn48bppImageImpl(manipulator, imageMask, imageWidth, imageHeight, _targetColor.ToArgb32Color(), 8, safeAreaOfIntereset, 10, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    produced = RemoveStainsIn24bppImageImpl(manipulator, imageMask, imageWidth, imageHeight, _targetColor.ToArgb32Color(), 4, safeAreaOfIntereset, 10, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
                case PixelFormat.Gray16:
                    // Gray16 needs a 16-bit luminance, so any other color type is converted from
                    // its 32-bit ARGB form.
                    Gray16Color gray16 = _targetColor as Gray16Color;
                    if (gray16 == null)
                        gray16 = new Gray16Color(_targetColor.ToArgb32Color());

                    produced = RemoveStainsIn16bppGrayImageImpl(manipulator, imageMask, imageWidth, imageHeight, gray16, safeAreaOfIntereset, 10, 99, RemoveStains_BlackWhite_Video_Progress, out canceled);
                    break;
            }

            // unlock image
            manipulator.UnlockPixels();
            // The flag tells the manipulator whether any pixel was written. After a cancel it
            // still carries whatever rows were already committed.
            image.ClosePixelManipulator(produced);

            // A cancel reports "not changed" even if earlier rows were already written back.
            if (canceled)
                return false;
            return produced;
        }

        /// <summary>
        /// Removes the stains from selected part of 1bbp image. 
        /// </summary>
        /// <param name="manipulator">The pixel manipulator.</param>
        /// <param name="imageMask">The mask of removed text.</param>
        /// <param name="imageWidth">The width of image.</param>
        /// <param name="imageHeight">The height of image.</param>
        /// <param name="areaOfInterest">The region of interest that should be
        /// processed.</param>
        /// <param name="backgroundColor">The background color.</param>
        /// <returns><b>True</b> if image is produce; otherwise, <b>false</b>.</returns>
        private bool RemoveStainsIn1bppImageImpl(
            PixelManipulator manipulator,
            ShapeMask imageMask,
            int imageWidth,
            int imageHeight,
            Rectangle areaOfInterest,
            IndexedColor backgroundColor,
            double startProgress,
            double progressDelta,
            EventHandler<ProgressEventArgs> progressEventHandler,
            out bool canceled)
        {
            // Right and bottom are exclusive bounds, so the loops cover exactly Width columns and
            // Height rows.
            int aoiWidth = areaOfInterest.Width;
            int aoiLeft = areaOfInterest.Left;
            int aoiRight = aoiLeft + aoiWidth;
            int aoiTop = areaOfInterest.Top;
            int aoiBottom = aoiTop + areaOfInterest.Height;

            // {128, 64, 32, 16, 8, 4, 2, 1}
            byte[] textBitMask = new byte[8];

            // Pixel 0 is the most significant bit of each byte. For example, x = 13 is byte 13 >>
            // 3 = 1, bit 13 & 7 = 5, mask 1 << 2 = 4.
            int i = 7;
            int k = 0;
            while (i >= 0)
            {
                textBitMask[k] = (byte)(1 << i);
                i--;
                k++;
            }

            // {127, 191, 223, 239, 247, 251, 253, 254}
            byte[] backgroundBitMask = new byte[8];
            // Each entry clears exactly one pixel's bit and keeps the other seven, for example
            // 0xFF ^ 4 = 251.
            for (i = 0; i < 8; i++)
                backgroundBitMask[i] = (byte)(0xFF ^ textBitMask[i]);

            bool produced = false;

            // Stride can be negative for bottom-up bitmaps, so its absolute value is the real row
            // length in bytes.
            int rowDataLength = Math.Abs(manipulator.Stride);
            byte[] rowData = new byte[rowDataLength];

            int x;

            // Progress advances by an equal share per region row. For example, with 10, 99 and a
            // height of 445, the share is 89 / 445 = 0.2, so an event fires about every 5 rows,
            // once the integer part grows.
            double fade = progressDelta - startProgress;
            double progress = startProgress;
            double delta = fade / areaOfInterest.Height;
            int prevdelta = (int)progress;

            // Index 1 means set bits and any other index means clear bits. The loop is duplicated
            // so the test is made once rather than per pixel.
            if (backgroundColor.Index == 1)
            {
                for (int y = aoiTop; y < aoiBottom; y++)
                {
                    // read current image line
                    manipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

                    for (x = aoiLeft; x < aoiRight; x++)
                    {
                        // Unmasked pixels keep their bits, because the whole row was read first
                        // and is written back whole.
                        if (imageMask.IsMaskPixel(x - aoiLeft, y - aoiTop))
                        {
                            int index = x >> 3;
                            int bit = x & 7;

                            rowData[index] = (byte)(rowData[index] | textBitMask[bit]);
                            produced = true;
                        }
                    }

                    // write the row data 
                    manipulator.WriteRowDataUnsafe(y, rowData, 0, rowDataLength);

                    // update progress msg
                    if (progressEventHandler != null)
                    {
                        progress += delta;
                        // Events fire only when the integer percent changes, which limits handler
                        // calls to at most about one per percent.
                        if ((int)progress > prevdelta)
                        {
                            ProgressEventArgs pe = new ProgressEventArgs((int)progress, true);
                            progressEventHandler(this, pe);
                            prevdelta = (int)progress;
                            // if process is stopped by user
                            if (pe.Cancel)
                            {
                                // Rows already written stay written; cancelling stops further rows
                                // but does not undo them.
                                canceled = true;
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int y = aoiTop; y < aoiBottom; y++)
                {
                    // read current image line
                    manipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

                    for (x = aoiLeft; x < aoiRight; x++)
                    {
                        if (imageMask.IsMaskPixel(x - aoiLeft, y - aoiTop))
                        {
                            int index = x >> 3;
                            int bit = x & 7;

                            rowData[index] = (byte)(rowData[index] & backgroundBitMask[bit]);
                            produced = true;
                        }
                    }

                    // write the row data 
                    manipulator.WriteRowDataUnsafe(y, rowData, 0, rowDataLength);

                    // update progress msg
                    if (progressEventHandler != null)
                    {
                        progress += delta;
                        if ((int)progress > prevdelta)
                        {
                            ProgressEventArgs pe = new ProgressEventArgs((int)progress, true);
                            progressEventHandler(this, pe);
                            prevdelta = (int)progress;
                            // if process is stopped by user
                            if (pe.Cancel)
                            {
                                canceled = true;
                                return false;
                            }
                        }
                    }
                }
            }

            // Assigned on every normal exit because it is an out parameter.
            canceled = false;
            return produced;
        }

        /// <summary>
        /// Removes the stains from selected part of 24bpp or 32bpp image. 
        /// </summary>
        /// <param name="manipulator">The pixel manipulator.</param>
        /// <param name="imageMask">The mask of removed text.</param>
        /// <param name="imageWidth">The width of image.</param>
        /// <param name="imageHeight">The height of image.</param>
        /// <param name="background">The background color.</param>
        /// <param name="pixelStep">The pixel step.</param>
        /// <param name="areaOfInterest">The region of interest that should be
        /// processed.</param>
        /// <returns><b>True</b> if image is produce; otherwise, <b>false</b>.</returns>
        private bool RemoveStainsIn24bppImageImpl(
            PixelManipulator manipulator,
            ShapeMask imageMask,
            int imageWidth,
            int imageHeight,
            Argb32Color background,
            int pixelStep,
            Rectangle areaOfInterest,
            double startProgress,
            double progressDelta,
            EventHandler<ProgressEventArgs> progressEventHandler,
            out bool canceled)
        {
            int aoiWidth = areaOfInterest.Width;
            int aoiLeft = areaOfInterest.Left;
            int aoiRight = aoiLeft + aoiWidth;
            int aoiTop = areaOfInterest.Top;
            int aoiBottom = aoiTop + areaOfInterest.Height;

            byte red = background.Red;
            byte green = background.Green;
            byte blue = background.Blue;

            int rowDataLength = Math.Abs(manipulator.Stride);
            byte[] rowData = new byte[rowDataLength];

            bool produced = false;

            double fade = progressDelta - startProgress;
            double progress = startProgress;
            double delta = fade / areaOfInterest.Height;
            int prevdelta = (int)progress;

            for (int y = aoiTop; y < aoiBottom; y++)
            {
                // The byte offset starts at the region's left edge and advances by one pixel step
                // per column, so it stays in step with x.
                int index = aoiLeft * pixelStep;

                // read current image line
                manipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

                for (int x = aoiLeft; x < aoiRight; x++)
                {
                    if (imageMask.IsMaskPixel(x - aoiLeft, y - aoiTop))
                    {
                        // Bytes are in blue, green, red order; alpha or padding bytes are never
                        // written.
                        rowData[index] = blue;
                        rowData[index + 1] = green;
                        rowData[index + 2] = red;
                        produced = true;
                    }

                    index += pixelStep;
                }

                // write the row data 
                manipulator.WriteRowDataUnsafe(y, rowData, 0, rowDataLength);

                // update progress msg
                if (progressEventHandler != null)
                {
                    progress += delta;
                    if ((int)progress > prevdelta)
                    {
                        ProgressEventArgs pe = new ProgressEventArgs((int)progress, true);
                        progressEventHandler(this, pe);
                        prevdelta = (int)progress;
                        // if process is stopped by user
                        if (pe.Cancel)
                        {
                            canceled = true;
                            return false;
                        }
                    }
                }
            }

            canceled = false;
            return produced;
        }

        /// <summary>
        /// Removes the stains from selected part of 48bpp or 64bpp image. 
        /// </summary>
        /// <param name="manipulator">The pixel manipulator.</param>
        /// <param name="imageMask">The mask of removed text.</param>
        /// <param name="imageWidth">The width of image.</param>
        /// <param name="imageHeight">The height of image.</param>
        /// <param name="background">The background color.</param>
        /// <param name="pixelStep">The pixel step.</param>
        /// <param name="areaOfInterest">The region of interest that should be
        /// processed.</param>
        /// <returns><b>True</b> if image is produce; otherwise, <b>false</b>.</returns>
        private bool RemoveStainsIn48bppImageImpl(
            PixelManipulator manipulator,
            ShapeMask imageMask,
            int imageWidth,
            int imageHeight,
            Argb32Color background,
            int pixelStep,
            Rectangle areaOfInterest,
            double startProgress,
            double progressDelta,
            EventHandler<ProgressEventArgs> progressEventHandler,
            out bool canceled)
        {
            int aoiWidth = areaOfInterest.Width;
            int aoiLeft = areaOfInterest.Left;
            int aoiRight = aoiLeft + aoiWidth;
            int aoiTop = areaOfInterest.Top;
            int aoiBottom = aoiTop + areaOfInterest.Height;

            byte red = background.Red;
            byte green = background.Green;
            byte blue = background.Blue;

            // convert 1 byte of colors values to 2 bytes
            int value = ColorBase.LinearConvert8BitTo16Bit(red);
            byte red_l = (byte)(value % 256);
            byte red_h = (byte)(value >> 8);

            value = ColorBase.LinearConvert8BitTo16Bit(green);
            byte green_l = (byte)(value % 256);
            byte green_h = (byte)(value >> 8);

            value = ColorBase.LinearConvert8BitTo16Bit(blue);
            byte blue_l = (byte)(value % 256);
            byte blue_h = (byte)(value >> 8);

            int rowDataLength = Math.Abs(manipulator.Stride);
            byte[] rowData = new byte[rowDataLength];

            bool produced = false;

            double fade = progressDelta - startProgress;
            double progress = startProgress;
            double delta = fade / areaOfInterest.Height;
            int prevdelta = (int)progress;

            for (int y = aoiTop; y < aoiBottom; y++)
            {
                int index = aoiLeft * pixelStep;

                // read current image line
                manipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

                for (int x = aoiLeft; x < aoiRight; x++)
                {
                    if (imageMask.IsMaskPixel(x - aoiLeft, y - aoiTop))
                    {
                        // Writes six bytes: 16-bit blue, green and red. With a step of 8, the last
                        // two bytes of each pixel are not written.
                        rowData[index] = blue_l;
                        rowData[index + 1] = blue_h;
                        rowData[index + 2] = green_l;
                        rowData[index + 3] = green_h;
                        rowData[index + 4] = red_l;
                        rowData[index + 5] = red_h;

                        produced = true;
                    }

                    index += pixelStep;
                }

                // write the row data 
                manipulator.WriteRowDataUnsafe(y, rowData, 0, rowDataLength);

                // update progress msg
                if (progressEventHandler != null)
                {
                    progress += delta;
                    if ((int)progress > prevdelta)
                    {
                        ProgressEventArgs pe = new ProgressEventArgs((int)progress, true);
                        progressEventHandler(this, pe);
                        prevdelta = (int)progress;
                        // if process is stopped by user
                        if (pe.Cancel)
                        {
                            canceled = true;
                            return false;
                        }
                    }
                }
            }

            canceled = false;
            return produced;
        }

        /// <summary>
        /// Removes the stains from selected part of 4bpp image. 
        /// </summary>
        /// <param name="manipulator">The pixel manipulator.</param>
        /// <param name="imageMask">The mask of removed text.</param>
        /// <param name="imageWidth">The width of image.</param>
        /// <param name="imageHeight">The height of image.</param>
        /// <param name="background">The background color.</param>
        /// <param name="areaOfInterest">The region of interest that should be
        /// processed.</param>
        /// <returns><b>True</b> if image is produce; otherwise, <b>false</b>.</returns>
        private bool RemoveStainsIn4bppImageImpl(
            PixelManipulator manipulator,
            ShapeMask imageMask,
            int imageWidth,
            int imageHeight,
            int background,
            Rectangle areaOfInterest,
            double startProgress,
            double progressDelta,
            EventHandler<ProgressEventArgs> progressEventHandler,
            out bool canceled)
        {
            int aoiWidth = areaOfInterest.Width;
            int aoiLeft = areaOfInterest.Left;
            int aoiRight = aoiLeft + aoiWidth;
            int aoiTop = areaOfInterest.Top;
            int aoiBottom = aoiTop + areaOfInterest.Height;


            // A 4-bit pixel can hold only 0 to 15, so larger palette indices cannot be stored.
            if (background >= 16)
                throw new ArgumentOutOfRangeException();

            // high 4 bits for the left pixel, low 4 bits for the right pixel.
            byte leftPixelBackground = (byte)(background << 4);

            int rowDataLength = Math.Abs(manipulator.Stride);
            byte[] rowData = new byte[rowDataLength];

            bool produced = false;

            double fade = progressDelta - startProgress;
            double progress = startProgress;
            double delta = fade / areaOfInterest.Height;
            int prevdelta = (int)progress;

            for (int y = aoiTop; y < aoiBottom; y++)
            {
                // read current image line
                manipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

                for (int x = aoiLeft; x < aoiRight; x++)
                {
                    if (imageMask.IsMaskPixel(x - aoiLeft, y - aoiTop))
                    {
                        // Even x is the high nibble and odd x the low nibble of byte x / 2. For
                        // example, x = 5 replaces the low 4 bits of byte 2 and keeps the high 4
                        // bits.
                        if (x % 2 == 0)
                            rowData[x / 2] = (byte)((rowData[x / 2] & 0x0F) | leftPixelBackground);
                        else
                            rowData[x / 2] = (byte)((rowData[x / 2] & 0xF0) | background);

                        produced = true;
                    }
                }

                // write the row data 
                manipulator.WriteRowDataUnsafe(y, rowData, 0, rowDataLength);

                // update progress msg
                if (progressEventHandler != null)
                {
                    progress += delta;
                    if ((int)progress > prevdelta)
                    {
                        ProgressEventArgs pe = new ProgressEventArgs((int)progress, true);
                        progressEventHandler(this, pe);
                        prevdelta = (int)progress;
                        // if process is stopped by user
                        if (pe.Cancel)
                        {
                            canceled = true;
                            return false;
                        }
                    }
                }
            }

            canceled = false;
            return produced;
        }

        /// <summary>
        /// Removes the stains from selected part of 8bpp image. 
        /// </summary>
        /// <param name="manipulator">The pixel manipulator.</param>
        /// <param name="imageMask">The mask of removed text.</param>
        /// <param name="imageWidth">The width of image.</param>
        /// <param name="imageHeight">The height of image.</param>
        /// <param name="background">The background color.</param>
        /// <param name="areaOfInterest">The region of interest that should be
        /// processed.</param>
        /// <returns><b>True</b> if image is produce; otherwise, <b>false</b>.</returns>
        private bool RemoveStainsIn8bppImageImpl(
            PixelManipulator manipulator,
            ShapeMask imageMask,
            int imageWidth,
            int imageHeight,
            byte background,
            Rectangle areaOfInterest,
            double startProgress,
            double progressDelta,
            EventHandler<ProgressEventArgs> progressEventHandler,
            out bool canceled)
        {
            int aoiWidth = areaOfInterest.Width;
            int aoiLeft = areaOfInterest.Left;
            int aoiRight = aoiLeft + aoiWidth;
            int aoiTop = areaOfInterest.Top;
            int aoiBottom = aoiTop + areaOfInterest.Height;


            int rowDataLength = Math.Abs(manipulator.Stride);
            byte[] rowData = new byte[rowDataLength];

            bool produced = false;

            double fade = progressDelta - startProgress;
            double progress = startProgress;
            double delta = fade / areaOfInterest.Height;
            int prevdelta = (int)progress;

            for (int y = aoiTop; y < aoiBottom; y++)
            {
                // read current image line
                manipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

                for (int x = aoiLeft; x < aoiRight; x++)
                {
                    if (imageMask.IsMaskPixel(x - aoiLeft, y - aoiTop))
                    {
                        // One byte per pixel, so the byte offset equals x.
                        rowData[x] = background;
                        produced = true;
                    }
                }

                // write the row data 
                manipulator.WriteRowDataUnsafe(y, rowData, 0, rowDataLength);

                // update progress msg
                if (progressEventHandler != null)
                {
                    progress += delta;
                    if ((int)progress > prevdelta)
                    {
                        ProgressEventArgs pe = new ProgressEventArgs((int)progress, true);
                        progressEventHandler(this, pe);
                        prevdelta = (int)progress;
                        // if process is stopped by user
                        if (pe.Cancel)
                        {
                            canceled = true;
                            return false;
                        }
                    }
                }
            }

            canceled = false;
            return produced;
        }

        /// <summary>
        /// Removes the stains from selected part of Gray16 image. 
        /// </summary>
        /// <param name="manipulator">The manipulator.</param>
        /// <param name="imageMask">The mask of removed text.</param>
        /// <param name="imageWidth">Image width</param>
        /// <param name="imageHeight">Image height</param>
        /// <param name="areaOfInterest">The region of interest that should be
        /// processed.</param>
        /// <returns><b>True</b> if image is produce; otherwise, <b>false</b>.</returns>
        private bool RemoveStainsIn16bppGrayImageImpl(
            PixelManipulator manipulator,
            ShapeMask imageMask,
            int imageWidth,
            int imageHeight,
            Gray16Color background,
            Rectangle areaOfInterest,
            double startProgress,
            double progressDelta,
            EventHandler<ProgressEventArgs> progressEventHandler,
            out bool canceled)
        {
            int aoiWidth = areaOfInterest.Width;
            int aoiLeft = areaOfInterest.Left;
            int aoiRight = aoiLeft + aoiWidth;
            int aoiTop = areaOfInterest.Top;
            int aoiBottom = aoiTop + areaOfInterest.Height;

            int value = background.Luminance;
            // The luminance is written as two bytes, low then high, at offset 2·x.
            byte backgroundLow = (byte)(value % 256);
            byte backgroundHigh = (byte)(value >> 8);

            int rowDataLength = Math.Abs(manipulator.Stride);
            byte[] rowData = new byte[rowDataLength];

            bool produced = false;

            double fade = progressDelta - startProgress;
            double progress = startProgress;
            double delta = fade / areaOfInterest.Height;
            int prevdelta = (int)progress;

            for (int y = aoiTop; y < aoiBottom; y++)
            {
                // read current image line
                manipulator.ReadRowDataUnsafe(y, rowData, 0, rowDataLength);

                for (int x = aoiLeft; x < aoiRight; x++)
                {
                    if (imageMask.IsMaskPixel(x - aoiLeft, y - aoiTop))
                    {
                        rowData[x * 2] = backgroundLow;
                        rowData[x * 2 + 1] = backgroundHigh;
                        produced = true;
                    }
                }

                // write the row data 
                manipulator.WriteRowDataUnsafe(y, rowData, 0, rowDataLength);

                // update progress msg
                if (progressEventHandler != null)
                {
                    progress += delta;
                    if ((int)progress > prevdelta)
                    {
                        ProgressEventArgs pe = new ProgressEventArgs((int)progress, true);
                        progressEventHandler(this, pe);
                        prevdelta = (int)progress;
                        // if process is stopped by user
                        if (pe.Cancel)
                        {
                            canceled = true;
                            return false;
                        }
                    }
                }
            }

            canceled = false;
            return produced;
        }

        #endregion


        #region EventHandler

        /// <summary>
        /// Progress event handler for segment filling.
        /// </summary>
        private void RemoveStains_BlackWhite_Video_Progress(object sender, ProgressEventArgs e)
        {
            // Forwards the inner progress to the command's own event. If RaiseProgress returns
            // false, the fill loop is told to stop.
            if (!RaiseProgress(e.Progress, e.CanCancel))
                e.Cancel = true;
        }
        #endregion
    }
}
