using System;
using System.Collections.Generic;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;


namespace App
{
    /// <summary>
    /// Controls pixels and
    /// makes pixel-by-pixel conversion of raster image.
    /// </summary>
    internal partial class ImageMask
    {
        #region Constants

        /// <summary>
        /// Color of the background pixel.
        /// </summary>
        const byte BACKGROUND_PIXEL = 0;
        /// <summary>
        /// Color of the text pixel.
        /// </summary>
        const byte FOREGROUND_PIXEL = 255;
        /// <summary>
        /// Color of the white pixel in original image.
        /// </summary>
        const byte WHITE_PIXEL = 255;
        /// <summary>
        /// Color of the black pixel in original image.
        /// </summary>
        const byte BLACK_PIXEL = 0;
        /// <summary>
        /// Color of the pixel in the image, which is used for image cleaning.
        /// </summary>
        const byte INVERTED_PIXEL = 1;
        /// <summary>
        /// Color of the pixel in the image, which is used for image cleaning.
        /// </summary>
        const byte INVERTED_PIXEL_X = 254;
        /// <summary>
        /// Color of the pixel of a counted component.
        /// </summary>
        const byte FONT_PIXEL = 2;
        /// <summary>
        /// Color of the pixel in the image, which is used for image cleaning.
        /// </summary>
        const byte TEMP_PIXEL = 3;
        /// <summary>
        /// Color of the border pixel in the image, which is used for border noise removing.
        /// </summary>
        const byte BORDER_PIXEL = 4;
        /// <summary>
        /// Color of the processed border pixel in the image, which is used for border noise removing.
        /// </summary>
        const byte BORDER_PIXEL_PROCESSED = 5;
        /// <summary>
        /// Size of bit block during statistics analysis.
        /// </summary>
        const int BIT_BLOCK_SIZE = 7;
        /// <summary>
        /// Height of histogram strip.
        /// </summary>
        const double HISTOGRAM_HEIGHT = 0.5;
        /// <summary>
        /// Percent of progress interval for histogram building.
        /// </summary>
        const double COEFF_HISTOGRAM_BUILD = 0.9;
        /// <summary>
        /// Percent of progress interval for histogram depicting.
        /// </summary>
        const double COEFF_HISTOGRAM_DEPICT = 0.1;

        #endregion



        #region Fields

        // pixels of the current image
        private byte[] pixels;
        // width of the current image
        private int width;
        // height of the current image
        private int height;
        // stack for stacking the pixels
        private Stack<int> stack;
        // histogram of component sizes
        private double[] stats;
        // top boundary of text region
        private int textTop;
        // bottom boundary of text region
        private int textBottom;
        // region of image, which has background color equal to image color,
        // and contains text
        private int middleBackgroundHeight;
        // flag showing that image pixels are inverted
        private bool inverted;
        // connected components of the image
        private List<IntegerTriple> components;
        // tolerance value
        private int tolerance;
        // color of all pixel of image text
        private Color textColor = Color.Empty;
        // bounds of the image content inside the page border
        private Rectangle imageBounds = Rectangle.Empty;
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageMask"/> class.
        /// </summary>
        internal ImageMask()
        {
            // A single stack is reused by every fill to avoid new allocations. The fills are not
            // reentrant, and each one clears it first.
            stack = new Stack<int>();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets list with connected components of the image.
        /// </summary>
        internal List<IntegerTriple> Components
        {
            get
            {
                return components;
            }
        }

        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        internal int Tolerance
        {
            get
            {
                return tolerance;
            }
            set
            {
                tolerance = value;
            }
        }

        #endregion



        #region Methods

        #region Pixel manipulation

        /// <summary>
        /// Loads the region of bitonal image and inverts its pixels if necessary.
        /// </summary>
        /// <param name="image">Input image.</param>
        /// <param name="region">Bounds of region, which must be cleaned.</param>
        /// <param name="invertedImage">The value indicating whether the image
        /// must be inverted.</param>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        internal void LoadBitonalMask(VintasoftImage image, Rectangle region, bool invertedImage,
            double minProgress, double maxProgress, EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            if (image.PixelFormat != PixelFormat.Indexed1 && image.PixelFormat != PixelFormat.BlackWhite)
                throw new ArgumentException();

            int blackPixelCount;
            ScanRegionIntoMask(image, region, minProgress, maxProgress, progressEvent, out cancel, out blackPixelCount);

            // Pixels are flipped when the palette's black-white flag equals the requested
            // inversion. After this, foreground holds 255 in the mask, whatever polarity the
            // palette has.
            if (image.Palette.IsBlackWhite == invertedImage)
            {
                for (int i = 0, len = pixels.Length; i < len; i++)
                {
                    if (pixels[i] == WHITE_PIXEL)
                        pixels[i] = BLACK_PIXEL;
                    else
                        pixels[i] = WHITE_PIXEL;
                }
                // PaintBitonalPixels reads this flag to choose which bit value a cleared pixel
                // receives.
                inverted = true;
            }
            else
                inverted = false;
        }

        /// <summary>
        /// Initializes image pixels and inverts image if necessary.
        /// </summary>
        /// <param name="image">Input image.</param>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        /// <remarks>
        /// Image must be black-white or with 1-bit palette.
        /// </remarks>
        internal void BuildMaskAuto(VintasoftImage image, double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            int blackPixelCount;
            InitPixels(image, minProgress, maxProgress, progressEvent, out cancel, out blackPixelCount);
            if (cancel)
                return;

            int pixelCount = image.Height * image.Width;
            int whitePixelCount = pixelCount - blackPixelCount;
            // For BlackWhite images the majority colour decides. When the counts are equal, the
            // image is not inverted.
            if (image.PixelFormat == PixelFormat.BlackWhite)
            {
                if (whitePixelCount < blackPixelCount)
                    inverted = true;
                else
                    inverted = false;
            }
            else if (image.Palette.IsBlackWhite)
            {
                // For an Indexed1 palette marked black-white, the image is inverted unless at
                // least 80% of its pixels are white.
                if (whitePixelCount >= pixelCount * 0.8)
                    inverted = false;
                else
                    inverted = true;
            }
            else
            {
                // For any other 1-bit palette, the image is inverted only if at least 80% of its
                // pixels are black.
                if (blackPixelCount >= pixelCount * 0.8)
                    inverted = true;
                else
                    inverted = false;
            }


            if (inverted)
            {
                for (int i = 0; i < pixelCount; i++)
                {
                    if (pixels[i] == WHITE_PIXEL)
                        pixels[i] = BLACK_PIXEL;
                    else
                        pixels[i] = WHITE_PIXEL;
                }
            }
        }

        /// <summary>
        /// Initializes image pixels.
        /// </summary>
        /// <param name="image">Input image.</param>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        /// <param name="blackPixelCount">
        /// Count of the black pixels.
        /// </param>
        /// <remarks>
        /// Image must be with format <see cref="PixelFormat.BlackWhite"/> or 
        /// with format <see cref="PixelFormat.Indexed1"/>.
        /// </remarks>
        private void InitPixels(VintasoftImage image, double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel, out int blackPixelCount)
        {
            if (image.PixelFormat != PixelFormat.Indexed1 && image.PixelFormat != PixelFormat.BlackWhite)
                throw new ArgumentException();


            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // A fresh zeroed array means every pixel starts as BACKGROUND_PIXEL. Only set bits are
            // written afterwards.
            pixels = new byte[imageWidth * imageHeight];
            width = imageWidth;
            height = imageHeight;

            stack.Clear();


            byte[] converterPixels = pixels;


            double imageRange = maxProgress - minProgress;
            double oneLineToRunProgress = minProgress;
            // The progress range is split evenly over rows. For example, a range of 0 to 100 over
            // 2000 rows adds 0.05 per row, so an event is raised about every 20 rows.
            double oneLineFromRunProgress = imageRange / imageHeight;
            int oldProgress = (int)minProgress;


            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixelsForSerialAccess(
                new Rectangle(0, 0, imageWidth, imageHeight),
                BitmapLockMode.Read, image.PixelFormat);

            byte[] imagePixels = pm.SerialBuffer;
            int imageWholeBytes = imageWidth / 8;
            int imageRemainder = imageWidth % 8;

            blackPixelCount = 0;

            try
            {
                byte imageChar, moverBitByte;

                int i = 0;
                int targetIndex = 0;

                for (; i < imageHeight; i++)
                {
                    // SerialBuffer is refilled row by row, so imagePixels always holds the current
                    // row starting at byte 0.
                    pm.ReadRowAndMoveToNext();

                    int j = 0;
                    while (j < imageWholeBytes)
                    {
                        imageChar = imagePixels[j];

                        // A full byte sets 8 mask pixels at once, and a zero byte sets none. Only
                        // mixed bytes are tested bit by bit, with the most significant bit as the
                        // leftmost pixel.
                        if (imageChar == 0xFF)
                        {
                            converterPixels[targetIndex] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 1] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 2] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 3] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 4] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 5] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 6] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 7] = FOREGROUND_PIXEL;

                            blackPixelCount += 8;
                        }
                        else if (imageChar != 0)
                        {
                            if ((imageChar & 128) > 0)
                            {
                                converterPixels[targetIndex] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 64) > 0)
                            {
                                converterPixels[targetIndex + 1] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 32) > 0)
                            {
                                converterPixels[targetIndex + 2] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 16) > 0)
                            {
                                converterPixels[targetIndex + 3] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 8) > 0)
                            {
                                converterPixels[targetIndex + 4] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 4) > 0)
                            {
                                converterPixels[targetIndex + 5] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 2) > 0)
                            {
                                converterPixels[targetIndex + 6] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 1) > 0)
                            {
                                converterPixels[targetIndex + 7] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                        }

                        j++;
                        targetIndex += 8;
                    }


                    // The last partial byte still uses its high bits first. For example, width 13
                    // reads 5 bits: 128, 64, 32, 16 and 8.
                    if (imageRemainder > 0)
                    {
                        imageChar = imagePixels[imageWholeBytes];

                        moverBitByte = 128;

                        for (int k = 0; k < imageRemainder; k++)
                        {
                            if ((imageChar & moverBitByte) > 0)
                            {
                                converterPixels[targetIndex + k] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            moverBitByte >>= 1;
                        }

                        targetIndex += imageRemainder;
                    }

                    if (progressEvent != null)
                    {
                        oneLineToRunProgress += oneLineFromRunProgress;

                        if ((int)oneLineToRunProgress > oldProgress)
                        {
                            // create the event args
                            ProgressEventArgs eventArgs = new ProgressEventArgs((int)oneLineToRunProgress, true);
                            // call the event handler
                            progressEvent(this, eventArgs);

                            oldProgress = (int)oneLineToRunProgress;

                            // if progress was canceled
                            if (eventArgs.Cancel)
                            {
                                // cancel loop of pixels analysis
                                cancel = true;
                                // On cancel, the finally block still unlocks and closes the
                                // manipulator.
                                return;
                            }
                        }
                    }
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            cancel = false;
        }

        /// <summary>
        /// Initializes pixels of the image region.
        /// </summary>
        /// <param name="image">Input image.</param>
        /// <param name="region">The region of pixels on the image, which must be cleaned.</param>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        /// <param name="blackPixelCount">
        /// Count of the black pixels.
        /// </param>
        /// <remarks>
        /// Image must be with format <see cref="PixelFormat.Indexed1"/>.
        /// </remarks>
        internal void ScanRegionIntoMask(VintasoftImage image, Rectangle region,
            double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel, out int blackPixelCount)
        {
            if (image.PixelFormat != PixelFormat.Indexed1 && image.PixelFormat != PixelFormat.BlackWhite)
                throw new NotImplementedException();


            int regionX = region.X;
            int regionY = region.Y;
            int regionWidth = region.Width;
            int regionHeight = region.Height;
            int regionFinishX = regionX + regionWidth;
            int regionFinishY = regionY + regionHeight;

            // The region must lie fully inside the image. The mask then takes the size of the
            // region, not of the image.
            if (regionX < 0 || regionFinishX > image.Width || regionY < 0 || regionFinishY > image.Height)
                throw new ArgumentException(StringTable.ReadText966Len86());

            pixels = new byte[regionWidth * regionHeight];
            width = regionWidth;
            height = regionHeight;
            byte[] converterPixels = pixels;


            double imageRange = maxProgress - minProgress;
            double oneLineToRunProgress = minProgress;
            double oneLineFromRunProgress = imageRange / regionHeight;
            int oldProgress = (int)minProgress;

            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(region, BitmapLockMode.Read);

            // The row buffer is sized for the region width in 1-bit packing. For example, 13
            // pixels need at least 2 bytes.
            int imageRowWidth = VintasoftBitmap.GetRowWidthInBytes(image.PixelFormat, regionWidth);
            byte[] imagePixels = new byte[imageRowWidth];

            int imageWholeBytes = regionWidth / 8;
            int imageRemainder = regionWidth % 8;

            blackPixelCount = 0;


            try
            {
                byte imageChar, moverBitByte;

                int i = 0;
                int targetIndex = 0;

                for (; i < regionHeight; i++)
                {
                    // Rows are read relative to the locked region, so row 0 is the top of the
                    // region.
                    pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                    int j = 0;
                    while (j < imageWholeBytes)
                    {
                        imageChar = imagePixels[j];

                        if (imageChar == 0xFF)
                        {
                            converterPixels[targetIndex] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 1] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 2] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 3] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 4] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 5] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 6] = FOREGROUND_PIXEL;
                            converterPixels[targetIndex + 7] = FOREGROUND_PIXEL;

                            blackPixelCount += 8;
                        }
                        else if (imageChar != 0)
                        {
                            if ((imageChar & 128) > 0)
                            {
                                converterPixels[targetIndex] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 64) > 0)
                            {
                                converterPixels[targetIndex + 1] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 32) > 0)
                            {
                                converterPixels[targetIndex + 2] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 16) > 0)
                            {
                                converterPixels[targetIndex + 3] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 8) > 0)
                            {
                                converterPixels[targetIndex + 4] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 4) > 0)
                            {
                                converterPixels[targetIndex + 5] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 2) > 0)
                            {
                                converterPixels[targetIndex + 6] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                            if ((imageChar & 1) > 0)
                            {
                                converterPixels[targetIndex + 7] = FOREGROUND_PIXEL;
                                blackPixelCount++;
                            }
                        }

                        j++;
                        targetIndex += 8;
                    }


                    // Pixels in this partial last byte are marked, but they are not added to
                    // blackPixelCount.
                    if (imageRemainder > 0)
                    {
                        imageChar = imagePixels[imageWholeBytes];

                        moverBitByte = 128;

                        for (int k = 0; k < imageRemainder; k++)
                        {
                            if ((imageChar & moverBitByte) > 0)
                                converterPixels[targetIndex + k] = FOREGROUND_PIXEL;
                            moverBitByte >>= 1;
                        }

                        targetIndex += imageRemainder;
                    }

                    if (progressEvent != null)
                    {
                        oneLineToRunProgress += oneLineFromRunProgress;

                        if ((int)oneLineToRunProgress > oldProgress)
                        {
                            // create the event args
                            ProgressEventArgs eventArgs = new ProgressEventArgs((int)oneLineToRunProgress, true);
                            // call the event handler
                            progressEvent(this, eventArgs);

                            oldProgress = (int)oneLineToRunProgress;

                            // if progress was canceled
                            if (eventArgs.Cancel)
                            {
                                // cancel loop of pixels analysis
                                cancel = true;
                                return;
                            }
                        }
                    }
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            cancel = false;
        }

        /// <summary>
        /// Finds the components, determines the component size limits
        /// and removes the components, which are not connected with processed border components.
        /// </summary>
        /// <param name="minSize">Minimum size of component.</param>
        /// <param name="maxSize">Maximum size of component.</param>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        internal void LocateStartingSeed(out int minSize, out int maxSize, double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            double progressRange = maxProgress - minProgress;
            // Component search takes the first 40% of the progress range and removal takes the
            // rest.
            double border = minProgress + 0.4 * progressRange;

            FindComponents(minProgress, border, progressEvent, out cancel);
            if (cancel)
            {
                minSize = 0;
                maxSize = 0;
                return;
            }

            // The order matters. The histogram must be built from the components found above, and
            // the size limits are read only after those steps.
            BuildSizeHistogram();
            InvertBorderPixels();
            RemoveIsolatedPixels();

            GetBorderParameters(out minSize, out maxSize);

            // searchSize 0 is passed because the search size is recomputed for each component from
            // its area.
            RemoveBorderComponents(minSize, maxSize, 0, true, border, maxProgress, progressEvent, out cancel);
        }

        /// <summary>
        /// Finds the components and removes the components, which size is in the specified range
        /// and which are not connected with processed border components.
        /// </summary>
        /// <param name="minSize">Minimum size of component.</param>
        /// <param name="maxSize">Maximum size of component.</param>
        /// <param name="searchSize">Size of the rectangle for searching.</param>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        internal void ScanComponentsInRange(int minSize, int maxSize, int searchSize, double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            double progressRange = maxProgress - minProgress;
            // This variant splits progress 50/50 and uses the caller's fixed search size.
            double middle = minProgress + 0.5 * progressRange;

            FindComponents(minProgress, middle, progressEvent, out cancel);
            if (cancel)
                return;

            RemoveBorderComponents(minSize, maxSize, searchSize, false, middle, maxProgress, progressEvent, out cancel);
        }

        /// <summary>
        /// Removes the components, which size is in the specified range.
        /// </summary>
        /// <param name="minSize">
        /// Minimum size of component, smaller components are cleared.
        /// </param>
        /// <param name="maxSize">
        /// Maximum size of component, larger components are marked as processed.
        /// </param>
        /// <param name="searchSize">
        /// Size of the rectangle for searching.
        /// </param>
        /// <param name="calculateSearchSize">
        /// Indicates whether the search size must be calculated from the component size.
        /// </param>
        /// <param name="minProgress">
        /// Minimum progress value.
        /// </param>
        /// <param name="maxProgress">
        /// Maximum progress value.
        /// </param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the cancelation was requered.
        /// </param>
        private void RemoveBorderComponents(int minSize, int maxSize, int searchSize, bool calculateSearchSize,
            double minProgress, double maxProgress, EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            // creation of pixels header
            List<int> pixelsHeader = new List<int>();

            int count2 = components.Count;
            // With no components there is nothing to test. This path reports cancel as true, so
            // callers stop as if the user had cancelled.
            if (count2 == 0)
            {
                cancel = true;
                return;
            }

            double progress = maxProgress - minProgress;
            // Progress is split 30/70 between the fast recolouring pass and the slower proximity
            // pass.
            double coeffLectsSearch = 0.3 * progress;

            double currentProgress = minProgress;
            double progressStep = coeffLectsSearch / count2;
            int specifiedProgress = (int)minProgress;

            for (int i = 0; i < count2; i++)
            {
                IntegerTriple component = components[i];
                int size = component.GetSize();

                // This first pass runs before the proximity test. Components below the minimum are
                // cleared, and those at or above maxSize are recoloured BORDER_PIXEL_PROCESSED.
                // The second pass needs that recolouring to exist, because it looks for these
                // anchors.
                if (size < minBorderSize(minSize, size))
                    FillArea(component.GetColumn(), component.GetRow(), width, height, FONT_PIXEL, INVERTED_PIXEL);
                else if (size >= maxSize)
                    FillArea(component.GetColumn(), component.GetRow(), width, height, FONT_PIXEL, BORDER_PIXEL_PROCESSED);

                if (progressEvent != null)
                {
                    currentProgress += progressStep;
                    if ((int)currentProgress > specifiedProgress)
                    {
                        // create the event args
                        ProgressEventArgs eventArgs = new ProgressEventArgs((int)currentProgress, true);
                        // call the event handler
                        progressEvent(this, eventArgs);

                        specifiedProgress = (int)currentProgress;

                        // if progress was canceled
                        if (eventArgs.Cancel)
                        {
                            // cancel line analysis
                            cancel = true;
                            return;
                        }
                    }
                }
            }

            coeffLectsSearch = 0.7 * progress;
            progressStep = coeffLectsSearch / count2;

            for (int i = 0; i < count2; i++)
            {
                IntegerTriple component = components[i];
                int size = component.GetSize();

                // Mid-sized components are kept only when one of their pixels has a processed
                // border pixel within searchSize. Otherwise all of their pixels are cleared.
                if (size >= minSize && size < maxSize)
                {
                    int componentPosition = component.GetRow() * width + component.GetColumn();
                    // The collect pass recolours the component to TEMP_PIXEL, so a later
                    // component's fill cannot pick these pixels up again. Components that are kept
                    // therefore stay TEMP_PIXEL, not FONT_PIXEL.
                    CollectPixels(componentPosition, width, height, FONT_PIXEL, pixelsHeader);

                    if (calculateSearchSize)
                        searchSize = (int)Math.Round(6d * Math.Sqrt(size));

                    bool nearProcessed = false;
                    // This uses the size recorded by FindComponents and assumes that pixelsHeader
                    // holds at least that many entries.
                    for (int j = 0; j < size; j++)
                    {
                        int x = pixelsHeader[j] % width;
                        int y = pixelsHeader[j] / width;
                        if (HasProcessedPixelNear(x, y, width, height, searchSize))
                        {
                            nearProcessed = true;
                            break;
                        }
                    }

                    if (!nearProcessed)
                    {
                        for (int p = 0; p < size; p++)
                            pixels[pixelsHeader[p]] = INVERTED_PIXEL;
                    }
                }

                if (progressEvent != null)
                {
                    currentProgress += progressStep;
                    if ((int)currentProgress > specifiedProgress)
                    {
                        // create the event args
                        ProgressEventArgs eventArgs = new ProgressEventArgs((int)currentProgress, true);
                        // call the event handler
                        progressEvent(this, eventArgs);

                        specifiedProgress = (int)currentProgress;

                        // if progress was canceled
                        if (eventArgs.Cancel)
                        {
                            // cancel line analysis
                            cancel = true;
                            return;
                        }
                    }
                }
            }

            cancel = false;
        }

        /// <summary>
        /// Returns the minimum component size.
        /// </summary>
        /// <param name="minSize">Minimum size of component.</param>
        /// <param name="size">Size of component.</param>
        /// <returns>Minimum size of component.</returns>
        private static int minBorderSize(int minSize, int size)
        {
            return minSize;
        }

        /// <summary>
        /// Determines whether the processed border pixel is near the specified pixel.
        /// </summary>
        /// <param name="x">X coordinate of the pixel.</param>
        /// <param name="y">Y coordinate of the pixel.</param>
        /// <param name="imageWidth">Width of pixels array.</param>
        /// <param name="imageHeight">Height of pixels array.</param>
        /// <param name="searchDistance">Search distance.</param>
        /// <returns>
        /// True - the processed border pixel is near the pixel; otherwise, false.
        /// </returns>
        private bool HasProcessedPixelNear(int x, int y, int imageWidth, int imageHeight, int searchDistance)
        {
            int xMin = x - searchDistance;
            if (xMin < 0)
                xMin = 0;
            int xMax = x + searchDistance;
            if (xMax > imageWidth - 1)
                xMax = imageWidth - 1;
            int yMin = y - searchDistance;
            if (yMin < 0)
                yMin = 0;
            int yMax = y + searchDistance;
            if (yMax > imageHeight - 1)
                yMax = imageHeight - 1;

            int pos = yMin * imageWidth;
            for (int i = yMin; i <= yMax; i++)
            {
                for (int j = xMin; j <= xMax; j++)
                {
                    if (pixels[pos + j] == BORDER_PIXEL_PROCESSED)
                        return true;
                }
                pos += imageWidth;
            }
            return false;
        }

        /// <summary>
        /// Builds the list of components and removes the border noise.
        /// </summary>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        internal void BuildComponentList(double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            List<int> pixelsHeader = new List<int>();

            bool touchesBorder;
            double progress = maxProgress - minProgress;
            double currentProgress = minProgress + 0.3 * progress;
            // The content bounds are needed before components are collected, because
            // RemoveBorderNoise calls ClearOutsideContent, which reads imageBounds.
            imageBounds = GetContentBounds(minProgress, currentProgress, progressEvent, out cancel);
            if (cancel)
                return;

            components = new List<IntegerTriple>();
            double startProgress = currentProgress;
            double finishProgress;
            // The second pass can only run when bounds were found. Otherwise this pass takes the
            // whole remaining progress range.
            if (imageBounds != Rectangle.Empty)
                finishProgress = minProgress + 0.8 * progress;
            else
                finishProgress = maxProgress;
            double endProgress = finishProgress;
            double progressInterval = endProgress - startProgress;
            double progressStep = progressInterval / height;
            int oldProgress = (int)currentProgress;

            int targetIndex = 0;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    if (pixels[targetIndex] == FOREGROUND_PIXEL)
                    {
                        CollectComponent(targetIndex, width, height, FOREGROUND_PIXEL, pixelsHeader, out touchesBorder);
                        bool removed = false;
                        // Only components touching an image edge are considered as border noise.
                        // Removed ones are not listed.
                        if (touchesBorder)
                            RemoveBorderNoise(pixelsHeader, out removed);
                        if (!removed)
                            components.Add(new IntegerTriple(j, i, pixelsHeader.Count));
                    }
                    targetIndex++;
                }

                if (progressEvent != null)
                {
                    currentProgress += progressStep;
                    if ((int)currentProgress > oldProgress)
                    {
                        oldProgress = (int)currentProgress;
                        // create the event args
                        ProgressEventArgs eventArgs = new ProgressEventArgs(oldProgress, true);
                        // call the event handler
                        progressEvent(this, eventArgs);
                        // if progress was canceled
                        if (eventArgs.Cancel)
                        {
                            cancel = true;
                            return;
                        }
                    }
                }
            }

            int count = components.Count;
            if (imageBounds != Rectangle.Empty && count > 0)
            {
                startProgress = endProgress;
                endProgress = maxProgress;
                progressInterval = endProgress - startProgress;
                progressStep = progressInterval / count;
                currentProgress = startProgress;
                oldProgress = (int)currentProgress;

                List<int> removedIndexes = new List<int>();
                for (int i = 0; i < count; i++)
                {
                    IntegerTriple component = components[i];
                    int x = component.GetColumn();
                    int y = component.GetRow();
                    // Only components whose first pixel lies outside the content bounds are
                    // tested. A component starting inside is kept even if it spreads outward.
                    if (x < imageBounds.Left || x > imageBounds.Right || y < imageBounds.Top || y > imageBounds.Bottom)
                    {
                        // Pixels of accepted components are TEMP_PIXEL after CollectComponent, so
                        // the component is followed using its current value.
                        byte color = pixels[y * width + x];
                        if (LiesOutsideBounds(x, y, width, height, color, pixelsHeader, imageBounds))
                        {
                            for (int k = 0; k < pixelsHeader.Count; k++)
                                pixels[pixelsHeader[k]] = INVERTED_PIXEL;
                            removedIndexes.Add(i);
                        }
                    }

                    if (progressEvent != null)
                    {
                        currentProgress += progressStep;
                        if ((int)currentProgress > oldProgress)
                        {
                            oldProgress = (int)currentProgress;
                            // create the event args
                            ProgressEventArgs eventArgs = new ProgressEventArgs(oldProgress, true);
                            // call the event handler
                            progressEvent(this, eventArgs);
                            // if progress was canceled
                            if (eventArgs.Cancel)
                            {
                                cancel = true;
                                return;
                            }
                        }
                    }
                }

                if (removedIndexes.Count > 0)
                {
                    // Indexes are removed from last to first so earlier removals do not shift the
                    // indexes still waiting.
                    for (int k = removedIndexes.Count - 1; k >= 0; k--)
                        components.RemoveAt(removedIndexes[k]);
                    removedIndexes.Clear();
                }
            }
        }

        /// <summary>
        /// Paints the pixels of the mask to the image.
        /// </summary>
        /// <param name="targetImage">Destination image.</param>
        /// <param name="region">Bounds of region.</param>
        internal void ApplyMaskToImage(VintasoftImage targetImage, Rectangle region)
        {
            // if image of pixels is not setted
            if (pixels == null)
                throw new InvalidOperationException();
            // if size of image pixel and size of real image is different
            if (targetImage.Width != width || targetImage.Height != height)
                throw new ArgumentException();

            // destination pixel of target image
            PixelFormat targetPixelFormat = targetImage.PixelFormat;
            // Gray, 4-bit and 16-bit formats throw here, even though painters for them exist.
            // Callers reach those painters directly.
            switch (targetPixelFormat)
            {
                // if target image has bitonal pixel format
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    PaintBitonalPixels(targetImage, region, inverted);
                    return;

                // if target image has color pixel format
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    // textColor is Color.Empty unless set elsewhere, so cleared pixels are painted
                    // with its channel values.
                    PaintColorPixels(targetImage, textColor, region);
                    return;
            }

            // show the error through throwing exception,
            // because target image has unknown pixels type
            throw new NotImplementedException();
        }

        /// <summary>
        /// Paints the pixels of the mask to the whole image.
        /// </summary>
        /// <param name="targetImage">Destination image.</param>
        internal void ApplyMask(VintasoftImage targetImage)
        {
            ApplyMaskToImage(targetImage, new Rectangle(0, 0, targetImage.Width, targetImage.Height));
        }

        /// <summary>
        /// Paints the pixels of the mask to the bitonal image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="region">The region of pixels on the image.</param>
        /// <param name="invertedImage">Indicates whether the image is inverted.</param>
        internal void PaintBitonalPixels(VintasoftImage image, Rectangle region, bool invertedImage)
        {
            if (image.PixelFormat != PixelFormat.Indexed1 && image.PixelFormat != PixelFormat.BlackWhite)
                throw new ArgumentException();

            // if massive with pixels colors is not initialize
            if (pixels == null)
                throw new InvalidOperationException();

            // destination pixels of targetImage
            byte[] targetPixels = pixels;
            // width of the image
            int imageWidth = image.Width;
            // height of the image
            int imageHeight = image.Height;
            // X of the region bounds
            int regionX = region.X;
            // Y of the region bounds
            int regionY = region.Y;
            // width of the region bounds
            int regionWidth = region.Width;
            // height of the region bounds
            int regionHeight = region.Height;
            // region finish X position
            int regionFinishX = regionX + regionWidth;
            // region finish Y position
            int regionFinishY = regionY + regionHeight;
            int targetIndex, indexStridition;
            // If the mask covers the whole image, the region selects a window of it and
            // indexStridition skips the mask pixels outside the window on each row. If the mask
            // covers only the region, the two are walked one to one. Any other size mismatch
            // throws.
            if (imageWidth == width && imageHeight == height)
            {
                targetIndex = regionY * imageWidth + regionX;
                indexStridition = imageWidth - regionWidth;
            }
            else if (regionWidth == width && regionHeight == height)
            {
                targetIndex = 0;
                indexStridition = 0;
            }
            else
                throw new InvalidOperationException();

            // array of bits with value 1
            byte[] filler = new byte[8];
            int tempIndex = 7;
            int k = 0;
            while (tempIndex >= 0)
            {
                // filler[k] is the bit for pixel k within a byte, with pixel 0 at the most
                // significant bit. filler2 is its complement, used to clear that bit.
                filler[k] = (byte)(0x01 << tempIndex);
                tempIndex--;
                k++;
            }
            // reverse bit-inverted array of bits
            byte[] filler2 = new byte[8];
            for (int i = 0; i < 8; i++)
                filler2[i] = (byte)(0xFF ^ filler[i]);

            bool written = false;

            // modification of image
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.ReadWrite);
            // image width in bytes
            int imageRowWidth = Math.Abs(pm.Stride);
            // row of image pixels
            byte[] imagePixels = new byte[imageRowWidth];

            // byte position
            int do1;
            // bit-shifting
            int co1;

            // if the image is inverted
            if (invertedImage)
            {
                // For an inverted image, cleared pixels get a set bit and pixels marked as ink get
                // a cleared bit. The branch below does the opposite.
                for (int i = regionY; i < regionFinishY; i++)
                {
                    pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                    for (int j = regionX; j < regionFinishX; j++)
                    {
                        byte pixel = targetPixels[targetIndex];
                        if (pixel == INVERTED_PIXEL)
                        {
                            // The byte index is j / 8 and the bit index is j mod 8. For example, j
                            // 19 is byte 2, bit 3.
                            do1 = j >> 3;
                            co1 = j & 7;
                            imagePixels[do1] |= filler[co1];
                            written = true;
                        }
                        else if (pixel == INVERTED_PIXEL_X)
                        {
                            do1 = j >> 3;
                            co1 = j & 7;
                            imagePixels[do1] &= filler2[co1];
                            written = true;
                        }
                        targetIndex++;
                    }

                    // writing of destination
                    pm.WriteRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                    targetIndex += indexStridition;
                }
            }
            else
            {
                for (int i = regionY; i < regionFinishY; i++)
                {
                    pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                    for (int j = regionX; j < regionFinishX; j++)
                    {
                        byte pixel = targetPixels[targetIndex];
                        if (pixel == INVERTED_PIXEL)
                        {
                            do1 = j >> 3;
                            co1 = j & 7;
                            imagePixels[do1] &= filler2[co1];
                            written = true;
                        }
                        else if (pixel == INVERTED_PIXEL_X)
                        {
                            do1 = j >> 3;
                            co1 = j & 7;
                            imagePixels[do1] |= filler[co1];
                            written = true;
                        }

                        targetIndex++;
                    }

                    // writing of destination
                    pm.WriteRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                    targetIndex += indexStridition;
                }
            }


            pm.UnlockPixels();
            // Changes are committed only if at least one pixel was written.
            image.ClosePixelManipulator(written);
        }

        /// <summary>
        /// Paints the pixels of the mask to the color image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="textColor">Color of text.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintColorPixels(VintasoftImage image, Color textColor, Rectangle region)
        {
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr24:
                    PaintColorWithDepth(image, textColor, 3, region);
                    return;

                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    PaintColorWithDepth(image, textColor, 4, region);
                    return;

                case PixelFormat.Bgr48:
                    PaintHighDepth(image, textColor, 6, region);
                    return;

                case PixelFormat.Bgra64:
                    PaintHighDepth(image, textColor, 8, region);
                    return;
            }
        }

        /// <summary>
        /// Paints the pixels of the mask to the 8-bit per channel color image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="textColor">Color of text.</param>
        /// <param name="bytesPerPixel">Count of bytes per pixel.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintColorWithDepth(VintasoftImage image, Color textColor, int bytesPerPixel, Rectangle region)
        {
            PaintRgbPixels(image, textColor, false, Color.Empty, bytesPerPixel, region);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 8-bit per channel color image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="textColor">Color of text.</param>
        /// <param name="inversion">Sets value indicating whether image need to be inverted.</param>
        /// <param name="inversionColor">Inverted color.</param>
        /// <param name="bytesPerPixel">Count of bytes per pixel.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintRgbPixels(VintasoftImage image,
            Color textColor, bool inversion, Color inversionColor, int bytesPerPixel, Rectangle region)
        {
            if (image.PixelFormat != PixelFormat.Bgr24 && image.PixelFormat != PixelFormat.Bgr32 && image.PixelFormat != PixelFormat.Bgra32)
                throw new ArgumentException();

            // if massive with pixels colors is not initialize
            if (pixels == null)
                throw new InvalidOperationException();

            // destination pixels of targetImage
            byte[] targetPixels = pixels;
            // width of the image
            int imageWidth = image.Width;
            // height of the image
            int imageHeight = image.Height;
            // X of the region bounds
            int regionX = region.X;
            // Y of the region bounds
            int regionY = region.Y;
            // width of the region bounds
            int regionWidth = region.Width;
            // height of the region bounds
            int regionHeight = region.Height;
            // region finish X position
            int regionFinishX = regionX + regionWidth;
            // region finish Y position
            int regionFinishY = regionY + regionHeight;
            int targetIndex, indexStridition;
            if (imageWidth == width && imageHeight == height)
            {
                targetIndex = regionY * imageWidth + regionX;
                indexStridition = imageWidth - regionWidth;
            }
            else if (regionWidth == width && regionHeight == height)
            {
                targetIndex = 0;
                indexStridition = 0;
            }
            else
                throw new InvalidOperationException();

            // get red color of text
            byte textColor_Red = textColor.R;
            // get green color of text
            byte textColor_Green = textColor.G;
            // get blue color of text
            byte textColor_Blue = textColor.B;

            // get red color of inversion
            byte inversionColor_Red = inversionColor.R;
            // get green color of inversion
            byte inversionColor_Green = inversionColor.G;
            // get blue color of inversion
            byte inversionColor_Blue = inversionColor.B;

            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.ReadWrite);

            // image width in bytes
            int imageRowWidth = Math.Abs(pm.Stride);
            byte[] imagePixels = new byte[imageRowWidth];

            bool written = false;

            // generation of destination image
            for (int i = regionY; i < regionFinishY; i++)
            {
                // Each row starts at the byte offset of regionX. Only the first three bytes of a
                // pixel are written, so alpha in 32-bit formats is left as it is.
                int imageIndex2 = regionX * bytesPerPixel;
                // read row of image
                pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);
                for (int j = regionX; j < regionFinishX; j++)
                {
                    // if pixel of mask is cleared pixel
                    if (targetPixels[targetIndex] == INVERTED_PIXEL)
                    {
                        // Channels are stored in BGR order.
                        imagePixels[imageIndex2] = textColor_Blue;
                        imagePixels[imageIndex2 + 1] = textColor_Green;
                        imagePixels[imageIndex2 + 2] = textColor_Red;
                        written = true;
                    }
                    else if (inversion && targetPixels[targetIndex] == INVERTED_PIXEL_X)
                    {
                        imagePixels[imageIndex2] = inversionColor_Blue;
                        imagePixels[imageIndex2 + 1] = inversionColor_Green;
                        imagePixels[imageIndex2 + 2] = inversionColor_Red;
                        written = true;
                    }

                    targetIndex++;
                    imageIndex2 += bytesPerPixel;
                }

                // writing of destination
                pm.WriteRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                targetIndex += indexStridition;
            }

            pm.UnlockPixels();
            image.ClosePixelManipulator(written);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 16-bit per channel color image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="textColor">Color of text.</param>
        /// <param name="bytesPerPixel">Count of bytes per pixel.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintHighDepth(VintasoftImage image, Color textColor, int bytesPerPixel, Rectangle region)
        {
            PaintHighDepthPixels(image, textColor, false, Color.Empty, bytesPerPixel, region);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 16-bit per channel color image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="textColor">Color of text.</param>
        /// <param name="inversion">Sets value indicating whether image need to be inverted.</param>
        /// <param name="inversionColor">Inverted color.</param>
        /// <param name="bytesPerPixel">Count of bytes per pixel.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintHighDepthPixels(
            VintasoftImage image,
            Color textColor, bool inversion, Color inversionColor, int bytesPerPixel, Rectangle region)
        {
            if (image.PixelFormat != PixelFormat.Bgr48 && image.PixelFormat != PixelFormat.Bgra64)
                throw new ArgumentException();

            // if massive with pixels colors is not initialize
            if (pixels == null)
                throw new InvalidOperationException();

            // destination pixels of targetImage
            byte[] targetPixels = pixels;
            // width of the image
            int imageWidth = image.Width;
            // height of the image
            int imageHeight = image.Height;
            // X of the region bounds
            int regionX = region.X;
            // Y of the region bounds
            int regionY = region.Y;
            // width of the region bounds
            int regionWidth = region.Width;
            // height of the region bounds
            int regionHeight = region.Height;
            // region finish X position
            int regionFinishX = regionX + regionWidth;
            // region finish Y position
            int regionFinishY = regionY + regionHeight;
            int targetIndex, indexStridition;
            if (imageWidth == width && imageHeight == height)
            {
                targetIndex = regionY * imageWidth + regionX;
                indexStridition = imageWidth - regionWidth;
            }
            else if (regionWidth == width && regionHeight == height)
            {
                targetIndex = 0;
                indexStridition = 0;
            }
            else
                throw new InvalidOperationException();

            // get R color of text
            int textColorR = textColor.R;
            // get G color of text
            int textColorG = textColor.G;
            // get B color of text
            int textColorB = textColor.B;

            // Each 8-bit channel is widened to 16 bits and stored low byte first.
            int textColor16 = ColorBase.LinearConvert8BitTo16Bit((byte)textColorR);

            byte textColorR_Byte1 = (byte)(textColor16 & 0xFF);
            byte textColorR_Byte2 = (byte)(textColor16 >> 0x08);

            textColor16 = ColorBase.LinearConvert8BitTo16Bit((byte)textColorG);

            byte textColorG_Byte1 = (byte)(textColor16 & 0xFF);
            byte textColorG_Byte2 = (byte)(textColor16 >> 0x08);

            textColor16 = ColorBase.LinearConvert8BitTo16Bit((byte)textColorB);

            byte textColorB_Byte1 = (byte)(textColor16 & 0xFF);
            byte textColorB_Byte2 = (byte)(textColor16 >> 0x08);

            // get R color of inversion
            int inversionColorR = inversionColor.R;
            // get G color of inversion
            int inversionColorG = inversionColor.G;
            // get B color of inversion
            int inversionColorB = inversionColor.B;

            textColor16 = ColorBase.LinearConvert8BitTo16Bit((byte)inversionColorR);

            byte inversionColorR_Byte1 = (byte)(textColor16 & 0xFF);
            byte inversionColorR_Byte2 = (byte)(textColor16 >> 0x08);

            textColor16 = ColorBase.LinearConvert8BitTo16Bit((byte)inversionColorG);

            byte inversionColorG_Byte1 = (byte)(textColor16 & 0xFF);
            byte inversionColorG_Byte2 = (byte)(textColor16 >> 0x08);

            textColor16 = ColorBase.LinearConvert8BitTo16Bit((byte)inversionColorB);

            byte inversionColorB_Byte1 = (byte)(textColor16 & 0xFF);
            byte inversionColorB_Byte2 = (byte)(textColor16 >> 0x08);

            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.ReadWrite);

            // image width in bytes
            int imageRowWidth = Math.Abs(pm.Stride);
            byte[] imagePixels = new byte[imageRowWidth];

            bool written = false;

            // generation of destination image
            for (int i = regionY; i < regionFinishY; i++)
            {
                int imageIndex2 = regionX * bytesPerPixel;
                // read row
                pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);
                for (int j = regionX; j < regionFinishX; j++)
                {
                    // if pixel of mask is cleared pixel
                    if (targetPixels[targetIndex] == INVERTED_PIXEL)
                    {
                        // Only the first six bytes are written, so alpha in Bgra64 is left as it
                        // is.
                        imagePixels[imageIndex2] = textColorB_Byte1;
                        imagePixels[imageIndex2 + 1] = textColorB_Byte2;
                        imagePixels[imageIndex2 + 2] = textColorG_Byte1;
                        imagePixels[imageIndex2 + 3] = textColorG_Byte2;
                        imagePixels[imageIndex2 + 4] = textColorR_Byte1;
                        imagePixels[imageIndex2 + 5] = textColorR_Byte2;
                        written = true;
                    }
                    else if (inversion && targetPixels[targetIndex] == INVERTED_PIXEL_X)
                    {
                        imagePixels[imageIndex2] = inversionColorB_Byte1;
                        imagePixels[imageIndex2 + 1] = inversionColorB_Byte2;
                        imagePixels[imageIndex2 + 2] = inversionColorG_Byte1;
                        imagePixels[imageIndex2 + 3] = inversionColorG_Byte2;
                        imagePixels[imageIndex2 + 4] = inversionColorR_Byte1;
                        imagePixels[imageIndex2 + 5] = inversionColorR_Byte2;
                        written = true;
                    }

                    targetIndex++;
                    imageIndex2 += bytesPerPixel;
                }

                // writing of destination
                pm.WriteRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                targetIndex += indexStridition;
            }

            pm.UnlockPixels();
            image.ClosePixelManipulator(written);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 8-bit grayscale image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="grayLevel">The gray level in range from 0 to 255.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintGrayscale(VintasoftImage image, byte grayLevel, Rectangle region)
        {
            PaintGrayscalePixels(image, grayLevel, false, 0, region);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 8-bit grayscale image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="grayLevel">The gray level in range from 0 to 255.</param>
        /// <param name="inversion">Sets value indicating whether image need to be inverted.</param>
        /// <param name="inversionGrayLevel">The gray level of inverted pixels in range from 0 to 255.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintGrayscalePixels(VintasoftImage image,
            byte grayLevel, bool inversion, byte inversionGrayLevel, Rectangle region)
        {
            if (image.PixelFormat != PixelFormat.Indexed8 && image.PixelFormat != PixelFormat.Gray8)
                throw new ArgumentException();

            // if massive with pixels colors is not initialize
            if (pixels == null)
                throw new InvalidOperationException();

            // destination pixels of targetImage
            byte[] targetPixels = pixels;
            // width of the image
            int imageWidth = image.Width;
            // height of the image
            int imageHeight = image.Height;
            // X of the region bounds
            int regionX = region.X;
            // Y of the region bounds
            int regionY = region.Y;
            // width of the region bounds
            int regionWidth = region.Width;
            // height of the region bounds
            int regionHeight = region.Height;
            // region finish X position
            int regionFinishX = regionX + regionWidth;
            // region finish Y position
            int regionFinishY = regionY + regionHeight;
            int targetIndex, indexStridition;
            if (imageWidth == width && imageHeight == height)
            {
                targetIndex = regionY * imageWidth + regionX;
                indexStridition = imageWidth - regionWidth;
            }
            else if (regionWidth == width && regionHeight == height)
            {
                targetIndex = 0;
                indexStridition = 0;
            }
            else
                throw new InvalidOperationException();

            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.ReadWrite);

            // image width in bytes
            int imageRowWidth = Math.Abs(pm.Stride);
            // row of image pixels
            byte[] imagePixels = new byte[imageRowWidth];

            bool written = false;
            // generation of destination image
            for (int i = regionY; i < regionFinishY; i++)
            {
                // read row
                pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);
                for (int j = regionX; j < regionFinishX; j++)
                {
                    // if pixel of mask is cleared pixel
                    if (targetPixels[targetIndex] == INVERTED_PIXEL)
                    {
                        // One byte per pixel, so the row byte index is the column. For Indexed8,
                        // grayLevel is written as a palette index.
                        imagePixels[j] = grayLevel;
                        written = true;
                    }
                    else if (inversion && targetPixels[targetIndex] == INVERTED_PIXEL_X)
                    {
                        imagePixels[j] = inversionGrayLevel;
                        written = true;
                    }

                    targetIndex++;
                }

                // writing of destination
                pm.WriteRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                targetIndex += indexStridition;
            }

            pm.UnlockPixels();
            image.ClosePixelManipulator(written);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 4-bit image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="grayLevel">The gray level in range from 0 to 15.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintFourBitPixels(VintasoftImage image, int grayLevel, Rectangle region)
        {
            if (image.PixelFormat != PixelFormat.Indexed4)
                throw new ArgumentException();

            // The gray level must fit in one nibble, 0 to 15.
            if (grayLevel >= 0x10)
                throw new ArgumentOutOfRangeException();

            // if massive with pixels colors is not initialize
            if (pixels == null)
                throw new InvalidOperationException();

            // destination pixels of targetImage
            byte[] targetPixels = pixels;
            // width of the image
            int imageWidth = image.Width;
            // height of the image
            int imageHeight = image.Height;
            // X of the region bounds
            int regionX = region.X;
            // Y of the region bounds
            int regionY = region.Y;
            // width of the region bounds
            int regionWidth = region.Width;
            // height of the region bounds
            int regionHeight = region.Height;
            // region finish X position
            int regionFinishX = regionX + regionWidth;
            // region finish Y position
            int regionFinishY = regionY + regionHeight;
            int targetIndex, indexStridition;
            if (imageWidth == width && imageHeight == height)
            {
                targetIndex = regionY * imageWidth + regionX;
                indexStridition = imageWidth - regionWidth;
            }
            else if (regionWidth == width && regionHeight == height)
            {
                targetIndex = 0;
                indexStridition = 0;
            }
            else
                throw new InvalidOperationException();

            // gray color 
            byte grayValue = (byte)(grayLevel << 0x04);

            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.ReadWrite);

            // image width in bytes
            int imageRowWidth = Math.Abs(pm.Stride);
            // row of image pixels
            byte[] imagePixels = new byte[imageRowWidth];

            bool written = false;
            // generation of destination image
            for (int i = regionY; i < regionFinishY; i++)
            {
                // read row
                pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);
                for (int j = regionX; j < regionFinishX; j++)
                {
                    // if pixel of mask is cleared pixel
                    if (targetPixels[targetIndex] == INVERTED_PIXEL)
                    {
                        // if j position is even
                        if (j % 2 == 0)
                            imagePixels[j / 2] = (byte)((imagePixels[j / 2] & 0x0F) | grayValue);
                        else
                            imagePixels[j / 2] = (byte)((imagePixels[j / 2] & 0xF0) | grayLevel);
                        written = true;
                    }

                    targetIndex++;
                }

                // writing of destination
                pm.WriteRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                targetIndex += indexStridition;
            }

            pm.UnlockPixels();
            image.ClosePixelManipulator(written);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 16-bit grayscale image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="color">Color of the cleared pixels.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintSixteenBitGray(VintasoftImage image, Color color, Rectangle region)
        {
            PaintSixteenBitGrayPixels(image, color, false, Color.Empty, region);
        }

        /// <summary>
        /// Paints the pixels of the mask to the 16-bit grayscale image.
        /// </summary>
        /// <param name="image">Destination image.</param>
        /// <param name="color">Color of the cleared pixels.</param>
        /// <param name="inversion">Sets value indicating whether image need to be inverted.</param>
        /// <param name="inversionColor">Color of inverted pixels.</param>
        /// <param name="region">Bounds of region.</param>
        internal void PaintSixteenBitGrayPixels(VintasoftImage image, Color color, bool inversion, Color inversionColor, Rectangle region)
        {
            if (image.PixelFormat != PixelFormat.Gray16)
                throw new ArgumentException();

            // if massive with pixels colors is not initialize
            if (pixels == null)
                throw new InvalidOperationException();

            // destination pixels of targetImage
            byte[] targetPixels = pixels;
            // width of the image
            int imageWidth = image.Width;
            // height of the image
            int imageHeight = image.Height;
            // X of the region bounds
            int regionX = region.X;
            // Y of the region bounds
            int regionY = region.Y;
            // width of the region bounds
            int regionWidth = region.Width;
            // height of the region bounds
            int regionHeight = region.Height;
            // region finish X position
            int regionFinishX = regionX + regionWidth;
            // region finish Y position
            int regionFinishY = regionY + regionHeight;
            int targetIndex, indexStridition;
            if (imageWidth == width && imageHeight == height)
            {
                targetIndex = regionY * imageWidth + regionX;
                indexStridition = imageWidth - regionWidth;
            }
            else if (regionWidth == width && regionHeight == height)
            {
                targetIndex = 0;
                indexStridition = 0;
            }
            else
                throw new InvalidOperationException();

            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.ReadWrite);

            // image width in bytes
            int imageRowWidth = Math.Abs(pm.Stride);
            // row of image pixels
            byte[] imagePixels = new byte[imageRowWidth];

            // The 16-bit gray is the channel average scaled from 0-255 to 0-65535. The division by
            // 3 is an integer division, so for example R, G, B of 255, 255, 0 give 170, which maps
            // to 43690.
            int grayLevel = (int)((color.R + color.G + color.B) / 3 / 255d * 65535d);
            byte grayLevel_Byte1 = (byte)(grayLevel & 0xFF);
            byte grayLevel_Byte2 = (byte)(grayLevel >> 0x08);
            int inversionGrayLevel = (int)((inversionColor.R + inversionColor.G + inversionColor.B) / 3 / 255d * 65535d);
            byte inversionGrayLevel_Byte1 = (byte)(inversionGrayLevel & 0xFF);
            byte inversionGrayLevel_Byte2 = (byte)(inversionGrayLevel >> 0x08);

            bool written = false;

            // generation of destination image
            for (int i = regionY; i < regionFinishY; i++)
            {
                // read row
                pm.ReadRowDataUnsafe(i, imagePixels, 0, imageRowWidth);
                for (int j = regionX; j < regionFinishX; j++)
                {
                    // if pixel of mask is cleared pixel
                    if (targetPixels[targetIndex] == INVERTED_PIXEL)
                    {
                        // Two bytes per pixel, low byte first.
                        imagePixels[j * 2] = grayLevel_Byte1;
                        imagePixels[j * 2 + 1] = grayLevel_Byte2;
                        written = true;
                    }
                    else if (inversion && targetPixels[targetIndex] == INVERTED_PIXEL_X)
                    {
                        imagePixels[j * 2] = inversionGrayLevel_Byte1;
                        imagePixels[j * 2 + 1] = inversionGrayLevel_Byte2;
                        written = true;
                    }

                    targetIndex++;
                }

                // writing of destination
                pm.WriteRowDataUnsafe(i, imagePixels, 0, imageRowWidth);

                targetIndex += indexStridition;
            }

            pm.UnlockPixels();
            image.ClosePixelManipulator(written);
        }

        #endregion


        #region Region posititions

        /// <summary>
        /// Returns the bounds of the image content inside the dark page border.
        /// </summary>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        private Rectangle GetContentBounds(double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            // Progress is reported at three fixed points: minProgress after the left edge, the
            // midpoint after the right edge, and maxProgress after the top edge. The bottom edge
            // reports nothing.
            double middleProgress = (minProgress + maxProgress) / 2d;
            int left, right, top, bottom, index, count;
            double density;

            // density of pixels in each column
            double[] columnDensity = new double[width];
            for (int x = 0; x < width; x++)
            {
                count = 0;
                for (int y = 0; y < height; y++)
                {
                    index = y * width + x;
                    // Any non-background value counts toward density, including values left by
                    // earlier marking passes and not just FOREGROUND_PIXEL.
                    if (pixels[index] != BACKGROUND_PIXEL)
                        count++;
                }
                // Density is a fraction of the column height, in the range 0 to 1.
                density = count / (double)height;
                columnDensity[x] = density;
            }

            // A dark band can start at most 10% of the width in from the edge. For example, a
            // 2000-pixel-wide page allows the first dense column to be at index 200 at most.
            // Beyond that, the dense column is taken as content and the left edge stays at 0.
            int maxBorderWidth = (int)Math.Round(0.1 * width);
            int column = 0;
            for (; column < width; column++)
            {
                // A column counts as part of the border when at least 90% of its pixels are not
                // background. For example, 1800 of 2000 pixels in a column reach the threshold.
                if (columnDensity[column] >= 0.9)
                    break;
            }
            if (column > maxBorderWidth)
                left = 0;
            else
            {
                int borderStart = column;
                int gapSize = borderStart;
                for (; column < width; column++)
                {
                    if (columnDensity[column] < 0.9)
                        break;
                }
                // If every column from the band start to the right edge is dense, no content is
                // left to bound. The left edge then stays at 0 rather than at the far edge.
                if (column == width)
                    left = 0;
                else
                {
                    int borderSize = column - borderStart;
                    // The dense band must be wider than the light gap between it and the page
                    // edge. For example, a band 30 columns wide that starts at column 5 moves the
                    // left edge to the first light column after it. A band 4 columns wide that
                    // starts at column 5 is ignored, because a narrow dense line that far in is
                    // more likely content than a border.
                    if (borderSize > gapSize)
                        left = column;
                    else
                        left = 0;
                }
            }

            if (progressEvent != null)
            {
                ProgressEventArgs eventArgs = new ProgressEventArgs((int)minProgress, true);
                progressEvent(this, eventArgs);
                if (eventArgs.Cancel)
                {
                    cancel = true;
                    return Rectangle.Empty;
                }
            }

            column = width - 1;
            for (; column >= 0; column--)
            {
                if (columnDensity[column] >= 0.9)
                    break;
            }
            // This mirrors the left-side test from the right edge. The last dense column must lie
            // within maxBorderWidth of width - 1, or the right edge stays at width - 1.
            if (column < width - maxBorderWidth)
                right = width - 1;
            else
            {
                int borderStart = column;
                // The gap counts the light columns between the band and the right image edge. For
                // example, a band starting at column 1990 of a 2000-wide page has a gap of 9.
                int gapSize = width - 1 - borderStart;
                for (; column >= 0; column--)
                {
                    if (columnDensity[column] < 0.9)
                        break;
                }
                // Reaching column 0 or below means the dense run covers the whole left side. The
                // right edge then falls back to the last column.
                if (column <= 0)
                    right = width - 1;
                else
                {
                    int borderSize = borderStart - column;
                    if (borderSize > gapSize)
                        right = column;
                    else
                        right = width - 1;
                }
            }

            if (progressEvent != null)
            {
                ProgressEventArgs eventArgs = new ProgressEventArgs((int)middleProgress, true);
                progressEvent(this, eventArgs);
                if (eventArgs.Cancel)
                {
                    cancel = true;
                    return Rectangle.Empty;
                }
            }

            // density of pixels in each row
            double[] rowDensity = new double[height];
            for (int y = 0; y < height; y++)
            {
                count = 0;
                for (int x = 0; x < width; x++)
                {
                    index = y * width + x;
                    if (pixels[index] != BACKGROUND_PIXEL)
                        count++;
                }
                density = count / (double)width;
                rowDensity[y] = density;
            }

            // Rows use the same 10% and 90% rules as columns, measured against the height. For
            // example, a 3000-row page allows a top band to start no lower than row 300.
            int maxBorderHeight = (int)Math.Round(0.1 * height);
            int row = 0;
            for (; row < height; row++)
            {
                if (rowDensity[row] >= 0.9)
                    break;
            }
            if (row > maxBorderHeight)
                top = 0;
            else
            {
                int borderStart = row;
                int gapSize = borderStart;
                for (; row < height; row++)
                {
                    if (rowDensity[row] < 0.9)
                        break;
                }
                if (row == height)
                    top = 0;
                else
                {
                    int borderSize = row - borderStart;
                    if (borderSize > gapSize)
                        top = row;
                    else
                        top = 0;
                }
            }

            if (progressEvent != null)
            {
                ProgressEventArgs eventArgs = new ProgressEventArgs((int)maxProgress, true);
                progressEvent(this, eventArgs);
                if (eventArgs.Cancel)
                {
                    cancel = true;
                    return Rectangle.Empty;
                }
            }

            row = height - 1;
            for (; row >= 0; row--)
            {
                if (rowDensity[row] >= 0.9)
                    break;
            }
            // This mirrors the top-side test from the bottom edge. If the last dense row is not
            // within maxBorderHeight of the bottom, the bottom stays at height - 1.
            if (row < height - maxBorderHeight)
                bottom = height - 1;
            else
            {
                int borderStart = row;
                int gapSize = height - 1 - borderStart;
                for (; row >= 0; row--)
                {
                    if (rowDensity[row] < 0.9)
                        break;
                }
                if (row <= 0)
                    bottom = height - 1;
                else
                {
                    int borderSize = borderStart - row;
                    if (borderSize > gapSize)
                        bottom = row;
                    else
                        bottom = height - 1;
                }
            }

            cancel = false;
            // The rectangle is built from inclusive edges, so its width is right - left and its
            // Right property equals the right edge. For example, left 40 and right 1960 give X 40,
            // Width 1920 and Right 1960. Callers compare with ">" against Right and Bottom, so the
            // edge column and row count as inside.
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Returns the component size limits.
        /// </summary>
        /// <param name="minSize">Minimum size of component.</param>
        /// <param name="maxSize">Maximum size of component.</param>
        private void GetBorderParameters(out int minSize, out int maxSize)
        {
            // Size limits come from textTop. minSize is a tenth of it, rounded up, so textTop 95
            // gives 10. maxSize is textTop itself. Both are 0 while textTop is unset, since
            // nothing shown assigns it.
            minSize = (int)Math.Ceiling(textTop / 10d);
            maxSize = textTop;
        }

        #endregion


        #region Component analysis

        /// <summary>
        /// Finds all components of the image.
        /// </summary>
        /// <param name="minProgress">Minimum value of progress.</param>
        /// <param name="maxProgress">Maximum value of progress.</param>
        /// <param name="progressEvent">
        /// Event handler that is used for showing progress of analysis.
        /// </param>
        /// <param name="cancel">
        /// Indicates whether the action has been canceled.
        /// </param>
        private void FindComponents(double minProgress, double maxProgress,
            EventHandler<ProgressEventArgs> progressEvent, out bool cancel)
        {
            components = new List<IntegerTriple>();

            double currentProgress = minProgress;
            double progressStep = (maxProgress - minProgress) / height;

            int targetIndex = 0;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Every 8-connected FOREGROUND_PIXEL blob is recorded once, at its first pixel
                    // in row-major order. For a component, GetSize is its size, GetColumn its column and GetRow
                    // its row. MarkComponent leaves the whole blob as FONT_PIXEL, so the scan
                    // skips its later pixels.
                    if (pixels[targetIndex] == FOREGROUND_PIXEL)
                    {
                        int size = MarkComponent(targetIndex, width, height);
                        components.Add(new IntegerTriple(j, i, size));
                    }
                    targetIndex++;
                }

                if (progressEvent != null)
                {
                    // Unlike the other loops, this raises an event for every row, even when the
                    // integer progress has not changed.
                    currentProgress += progressStep;
                    // create the event args
                    ProgressEventArgs eventArgs = new ProgressEventArgs((int)currentProgress, true);
                    // call the event handler
                    progressEvent(this, eventArgs);
                    // if progress was canceled
                    if (eventArgs.Cancel)
                    {
                        cancel = true;
                        return;
                    }
                }
            }

            cancel = false;
        }

        /// <summary>
        /// Builds the histogram of component sizes.
        /// </summary>
        private void BuildSizeHistogram()
        {
            int count = components.Count;
            int maxSize = 0;
            for (int i = 0; i < count; i++)
            {
                if (components[i].GetSize() > maxSize)
                    maxSize = components[i].GetSize();
            }

            // Counts are indexed directly by size, so the array length is the largest size plus
            // one. A single huge component makes this array as large as that component.
            int length = maxSize + 1;
            int[] sizeCounts = new int[length];
            for (int i = 0; i < count; i++)
                sizeCounts[components[i].GetSize()]++;

            // stats keeps whole counts as doubles, so the histogram code can scale them without
            // casts.
            stats = new double[length];
            for (int i = 0; i < length; i++)
                stats[i] = sizeCounts[i];
        }

        /// <summary>
        /// Marks the component, which contains the specified pixel, and returns its size.
        /// </summary>
        /// <param name="index">Index of the pixel.</param>
        /// <param name="imageWidth">Width of pixels array.</param>
        /// <param name="imageHeight">Height of pixels array.</param>
        /// <returns>Count of pixels in the component.</returns>
        private int MarkComponent(int index, int imageWidth, int imageHeight)
        {
            int size = 0;
            Stack<int> stack = this.stack;
            stack.Clear();
            stack.Push(index);
            // A pixel is marked FONT_PIXEL when it is pushed, not when it is popped, so each pixel
            // enters the stack at most once. The size is therefore exact.
            pixels[index] = FONT_PIXEL;

            while (stack.Count > 0)
            {
                index = stack.Pop();
                int columnNumber = index % imageWidth;
                size++;

                // The row above is only checked when index is greater than imageWidth.
                if (index > imageWidth)
                {
                    if (pixels[index - imageWidth] == FOREGROUND_PIXEL)
                    {
                        stack.Push(index - imageWidth);
                        pixels[index - imageWidth] = FONT_PIXEL;
                    }
                    if (columnNumber > 0 && pixels[index - imageWidth - 1] == FOREGROUND_PIXEL)
                    {
                        stack.Push(index - imageWidth - 1);
                        pixels[index - imageWidth - 1] = FONT_PIXEL;
                    }
                    if (columnNumber < imageWidth - 1 && pixels[index - imageWidth + 1] == FOREGROUND_PIXEL)
                    {
                        stack.Push(index - imageWidth + 1);
                        pixels[index - imageWidth + 1] = FONT_PIXEL;
                    }
                }

                if (columnNumber > 0 && pixels[index - 1] == FOREGROUND_PIXEL)
                {
                    stack.Push(index - 1);
                    pixels[index - 1] = FONT_PIXEL;
                }

                if (columnNumber < imageWidth - 1 && pixels[index + 1] == FOREGROUND_PIXEL)
                {
                    stack.Push(index + 1);
                    pixels[index + 1] = FONT_PIXEL;
                }

                // The row below exists only when index is before the start of the last row, which
                // is imageWidth * (imageHeight - 1).
                if (index < imageWidth * (imageHeight - 1))
                {
                    if (pixels[index + imageWidth] == FOREGROUND_PIXEL)
                    {
                        stack.Push(index + imageWidth);
                        pixels[index + imageWidth] = FONT_PIXEL;
                    }
                    if (columnNumber > 0 && pixels[index + imageWidth - 1] == FOREGROUND_PIXEL)
                    {
                        stack.Push(index + imageWidth - 1);
                        pixels[index + imageWidth - 1] = FONT_PIXEL;
                    }
                    if (columnNumber < imageWidth - 1 && pixels[index + imageWidth + 1] == FOREGROUND_PIXEL)
                    {
                        stack.Push(index + imageWidth + 1);
                        pixels[index + imageWidth + 1] = FONT_PIXEL;
                    }
                }
            }

            return size;
        }

        /// <summary>
        /// Sets the top boundary of the text sizes: the peak of the histogram of component sizes.
        /// </summary>
        private void InvertBorderPixels()
        {
            textTop = FindHistogramPeak(stats.Length - 1);
        }

        /// <summary>
        /// Sets the bottom boundary of the text sizes: the size that halves the counts from the top boundary on.
        /// </summary>
        private void RemoveIsolatedPixels()
        {
            textBottom = FindBalanceIndex(stats, textTop, stats.Length);
        }

        /// <summary>
        /// Finds the peak of the histogram of component sizes.
        /// </summary>
        /// <param name="index">Index, where the search starts.</param>
        /// <returns>Index of the peak.</returns>
        private int FindHistogramPeak(int index)
        {
            int peak = index;

            int start = 1;
            // Starting from size 1, the scan climbs while counts do not decrease. If the climb
            // passes size 7, the result is fixed at 8. This requires stats to be at least 9 long.
            while (stats[start + 1] >= stats[start])
            {
                start++;
                if (start > 7)
                    return 8;
            }
            if (start > 7)
                return 8;

            int position = index;
            while (position > start)
            {
                // The inner loops walk left from index down the histogram, stepping over a descent
                // and then an ascent. Each local maximum found above start becomes the new peak,
                // so the peak nearest to start wins.
                while (stats[position - 1] <= stats[position])
                    position--;

                if (position <= start)
                    break;

                peak = position;
                while (stats[position - 1] >= stats[position])
                    position--;
            }

            // The result is never below 8.
            return Math.Max(8, peak);
        }

        /// <summary>
        /// Finds the index, which divides the values into two parts with equal sums.
        /// </summary>
        /// <param name="values">Values.</param>
        /// <param name="start">Start index.</param>
        /// <param name="end">End index (exclusive).</param>
        /// <returns>Index of the balance point.</returns>
        private int FindBalanceIndex(double[] values, int start, int end)
        {
            double leftSum = 0d;
            double rightSum = 0d;
            int left = start;
            int right = end - 1;
            // Sums grow from both ends, always adding to the smaller side, until the two cursors
            // cross. The returned index is the first element of the right part. For example,
            // values {1,1,1,1} over 0..4 give 2.
            while (left != right + 1)
            {
                if (rightSum > leftSum)
                {
                    leftSum += values[left];
                    left++;
                }
                else
                {
                    rightSum += values[right];
                    right--;
                }
            }
            return left;
        }

        /// <summary>
        /// Analyzes the component, which touches the image border, and removes it if it is border noise.
        /// </summary>
        /// <param name="pixelsHeader">Indexes of the component pixels.</param>
        /// <param name="isBorderNoise">
        /// Indicates whether the component is border noise.
        /// </param>
        private void RemoveBorderNoise(List<int> pixelsHeader, out bool isBorderNoise)
        {
            int count = pixelsHeader.Count;
            bool coversCenter = false;
            // The center window is the middle half of the image: it starts a quarter of the way in
            // and extends half the size. For example, width 2000 gives a window from x 500 up to,
            // but not including, 1500.
            int centerX = (int)Math.Round(width * 0.5 * 0.5);
            int centerY = (int)Math.Round(height * 0.5 * 0.5);
            int centerWidth = (int)Math.Round(width * 0.5);
            int centerHeight = (int)Math.Round(height * 0.5);
            int centerRight = centerX + centerWidth;
            int centerBottom = centerY + centerHeight;

            int borderPixelCount = 0;
            int minX = pixelsHeader[0] % width;
            int maxX = minX;
            int minY = pixelsHeader[0] / width;
            int maxY = minY;
            for (int i = 0; i < count; i++)
            {
                int x = pixelsHeader[i] % width;
                int y = pixelsHeader[i] / width;

                if (x == 0)
                    borderPixelCount++;
                else if (x == width - 1)
                    borderPixelCount++;

                if (y == 0)
                    borderPixelCount++;
                else if (y == height - 1)
                    borderPixelCount++;

                if (!coversCenter && x >= centerX && x < centerRight && y >= centerY && y < centerBottom)
                    coversCenter = true;

                // The else-if is correct because minX and maxX both start at the first pixel. A
                // value below the minimum can never also exceed the maximum.
                if (x < minX)
                    minX = x;
                else if (x > maxX)
                    maxX = x;

                if (y < minY)
                    minY = y;
                else if (y > maxY)
                    maxY = y;
            }

            int componentWidth = maxX - minX + 1;
            int componentHeight = maxY - minY + 1;
            int perimeter = (componentHeight + componentWidth) * 2;

            // A component is border noise if at least a quarter of its bounding-box perimeter lies
            // on image edges, or if it covers at least 20% of the image. For example, a 100x20 box
            // has a perimeter of 240, so 60 edge hits qualify. A pixel in a corner is counted
            // twice, once for x and once for y.
            isBorderNoise = borderPixelCount / (double)perimeter >= 0.25 || count >= 0.2 * height * width;

            if (isBorderNoise)
            {
                // A noise component that reaches the central half of the page, or that spans at
                // least 90% of both dimensions, may enclose real content. Only its pixels outside
                // the content bounds, or those not enclosed, are cleared. Any other noise
                // component is cleared completely.
                if (coversCenter || componentWidth >= 0.9 * width && componentHeight >= 0.9 * height)
                {
                    ClearOutsideContent(count, pixelsHeader);
                    return;
                }

                for (int i = 0; i < count; i++)
                    pixels[pixelsHeader[i]] = INVERTED_PIXEL;
            }
        }

        /// <summary>
        /// Clears the pixels of the component, which are outside the content bounds
        /// or which are not enclosed by other pixels.
        /// </summary>
        /// <param name="count">Count of the component pixels.</param>
        /// <param name="pixelsHeader">Indexes of the component pixels.</param>
        private void ClearOutsideContent(int count, List<int> pixelsHeader)
        {
            int left = imageBounds.Left;
            int right = imageBounds.Right;
            int top = imageBounds.Top;
            int bottom = imageBounds.Bottom;

            for (int i = 0; i < count; i++)
            {
                int position = pixelsHeader[i];
                int x = position % width;
                int y = position / width;

                // imageBounds.Right and Bottom are inclusive edges, so only pixels strictly beyond
                // them are cleared outright.
                if (x < left || x > right || y < top || y > bottom)
                {
                    pixels[position] = INVERTED_PIXEL;
                }
                else
                {
                    // A pixel inside the bounds is kept only if a scan in each of the four
                    // directions, toward the content bounds, meets a pixel of another value before
                    // reaching the bound. Already cleared pixels (INVERTED_PIXEL) do not stop the
                    // scan. The scan stops as soon as one direction fails.
                    byte pixelColor = pixels[position];
                    int index;
                    bool enclosed = false;

                    index = position;
                    // The scan starts next to left + 1, so the bound column itself is never
                    // examined. For example, with left 40 and x 45 it checks columns 44 down to
                    // 41.
                    for (int j = left + 1; j < x; j++)
                    {
                        index--;
                        if (pixels[index] != pixelColor && pixels[index] != INVERTED_PIXEL)
                        {
                            enclosed = true;
                            break;
                        }
                    }

                    if (enclosed)
                    {
                        index = position;
                        enclosed = false;
                        for (int j = x + 1; j < right; j++)
                        {
                            index++;
                            if (pixels[index] != pixelColor && pixels[index] != INVERTED_PIXEL)
                            {
                                enclosed = true;
                                break;
                            }
                        }
                    }

                    if (enclosed)
                    {
                        index = position;
                        enclosed = false;
                        for (int j = top + 1; j < y; j++)
                        {
                            index -= width;
                            if (pixels[index] != pixelColor && pixels[index] != INVERTED_PIXEL)
                            {
                                enclosed = true;
                                break;
                            }
                        }
                    }

                    if (enclosed)
                    {
                        index = position;
                        enclosed = false;
                        for (int j = y + 1; j < bottom; j++)
                        {
                            index += width;
                            if (pixels[index] != pixelColor && pixels[index] != INVERTED_PIXEL)
                            {
                                enclosed = true;
                                break;
                            }
                        }
                    }

                    // A pixel that is open to the bounds in any direction belongs to the frame,
                    // not to enclosed content, and is cleared.
                    if (!enclosed)
                        pixels[position] = INVERTED_PIXEL;
                }
            }
        }

        #endregion


        #region Pixel operation

        /// <summary>
        /// Toggles the state of the pixel.
        /// </summary>
        /// <param name="x">X coordinate of the pixel.</param>
        /// <param name="y">Y coordinate of the pixel.</param>
        internal void ToggleMaskPixel(int x, int y)
        {
            // A background pixel becomes INVERTED_PIXEL_X, which the painters draw as ink. Any
            // other value becomes INVERTED_PIXEL, which they draw as cleared. Calling this twice
            // on a background pixel does not restore it, because the first call leaves a
            // non-background value.
            if (pixels[y * width + x] == BACKGROUND_PIXEL)
                pixels[y * width + x] = INVERTED_PIXEL_X;
            else
                pixels[y * width + x] = INVERTED_PIXEL;
        }

        /// <summary>
        /// Gets whether the pixel with the specified coordinates is foreground pixel.
        /// </summary>
        /// <param name="x">X coordinate of the pixel.</param>
        /// <param name="y">Y coordinate of the pixel.</param>
        /// <returns>
        /// True - the pixel with the specified coordinates is foreground pixel;
        /// otherwise, false.
        /// </returns>
        internal bool IsMarkedAt(int x, int y)
        {
            // Only the pre-marking foreground value counts. Pixels already recoloured by component
            // passes return false.
            return pixels[y * width + x] == FOREGROUND_PIXEL;
        }

        /// <summary>
        /// Gets whether the specified pixel is foreground pixel.
        /// </summary>
        /// <param name="index">Index of the pixel.</param>
        /// <returns>
        /// True - the pixel with the specified index is foreground pixel;
        /// otherwise, false.
        /// </returns>
        internal bool IsForegroundIndex(int index)
        {
            return pixels[index] == FOREGROUND_PIXEL;
        }

        /// <summary>
        /// Sets state of the specified pixel to INVERTED_PIXEL.
        /// </summary>
        /// <param name="index">Index of the pixel.</param>
        internal void MarkIndex(int index)
        {
            pixels[index] = INVERTED_PIXEL;
        }

        /// <summary>
        /// Sets state of the specified pixel to INVERTED_PIXEL_X.
        /// </summary>
        /// <param name="index">Index of the pixel.</param>
        internal void UnmarkIndex(int index)
        {
            pixels[index] = INVERTED_PIXEL_X;
        }

        /// <summary>
        /// Marks the foreground pixels, which are connected with the current pixel
        /// inside the square with specified search distance.
        /// </summary>
        /// <param name="x">X coordinate of the current pixel.</param>
        /// <param name="y">Y coordinate of the current pixel.</param>
        /// <param name="searchDistance">Search distance.</param>
        /// <param name="pixelsHeader">List with index of pixels, which was marked by this method.</param>
        internal void FloodFillRegion(int x, int y, int searchDistance, List<int> pixelsHeader)
        {
            int imageWidth = width;
            int index = y * imageWidth + x;

            // The fill is limited to a square of searchDistance around the start pixel, clipped to
            // the image. For example, x 5 with distance 10 gives columns 0 to 15.
            int xMin = Math.Max(x - searchDistance, 0);
            int xMax = Math.Min(x + searchDistance, width - 1);
            int yMin = Math.Max(y - searchDistance, 0);
            int yMax = Math.Min(y + searchDistance, height - 1);
            // Only FOREGROUND_PIXEL pixels are taken in. The start pixel is taken in whatever its
            // value.
            byte color = FOREGROUND_PIXEL;
            pixelsHeader.Clear();
            Stack<int> stack = this.stack;
            stack.Clear();
            stack.Push(index);
            pixelsHeader.Add(index);
            pixels[index] = TEMP_PIXEL;

            while (stack.Count > 0)
            {
                index = stack.Pop();
                int rowNumber = index / imageWidth;
                int columnNumber = index % imageWidth;

                if (columnNumber > xMin && pixels[index - 1] == color)
                {
                    pixels[index - 1] = TEMP_PIXEL;
                    stack.Push(index - 1);
                    pixelsHeader.Add(index - 1);
                }

                if (columnNumber < xMax && pixels[index + 1] == color)
                {
                    pixels[index + 1] = TEMP_PIXEL;
                    stack.Push(index + 1);
                    pixelsHeader.Add(index + 1);
                }

                if (rowNumber > yMin)
                {
                    if (pixels[index - imageWidth] == color)
                    {
                        pixels[index - imageWidth] = TEMP_PIXEL;
                        stack.Push(index - imageWidth);
                        pixelsHeader.Add(index - imageWidth);
                    }
                    if (columnNumber > xMin && pixels[index - imageWidth - 1] == color)
                    {
                        pixels[index - imageWidth - 1] = TEMP_PIXEL;
                        stack.Push(index - imageWidth - 1);
                        pixelsHeader.Add(index - imageWidth - 1);
                    }
                    if (columnNumber < xMax && pixels[index - imageWidth + 1] == color)
                    {
                        pixels[index - imageWidth + 1] = TEMP_PIXEL;
                        stack.Push(index - imageWidth + 1);
                        pixelsHeader.Add(index - imageWidth + 1);
                    }
                }

                if (rowNumber < yMax)
                {
                    if (pixels[index + imageWidth] == color)
                    {
                        pixels[index + imageWidth] = TEMP_PIXEL;
                        stack.Push(index + imageWidth);
                        pixelsHeader.Add(index + imageWidth);
                    }
                    if (columnNumber > xMin && pixels[index + imageWidth - 1] == color)
                    {
                        pixels[index + imageWidth - 1] = TEMP_PIXEL;
                        stack.Push(index + imageWidth - 1);
                        pixelsHeader.Add(index + imageWidth - 1);
                    }
                    if (columnNumber < xMax && pixels[index + imageWidth + 1] == color)
                    {
                        pixels[index + imageWidth + 1] = TEMP_PIXEL;
                        stack.Push(index + imageWidth + 1);
                        pixelsHeader.Add(index + imageWidth + 1);
                    }
                }
            }

            // Pixels are held as TEMP_PIXEL during the fill so none is visited twice. Only
            // afterwards are they all cleared.
            for (int i = 0; i < pixelsHeader.Count; i++)
            {
                pixels[pixelsHeader[i]] = INVERTED_PIXEL;
            }
        }

        /// <summary>
        /// Collects the pixels of the component, which contains the specified pixel.
        /// </summary>
        /// <param name="index">Index of the pixel.</param>
        /// <param name="imageWidth">Width of pixels array.</param>
        /// <param name="imageHeight">Height of pixels array.</param>
        /// <param name="color">Color of pixel, that must be analyzed.</param>
        /// <param name="pixelsHeader">List with index of pixels of the component.</param>
        private void CollectPixels(int index, int imageWidth, int imageHeight, byte color, List<int> pixelsHeader)
        {
            pixelsHeader.Clear();
            Stack<int> stack = this.stack;
            stack.Clear();
            stack.Push(index);
            pixelsHeader.Add(index);
            pixels[index] = TEMP_PIXEL;

            while (stack.Count > 0)
            {
                index = stack.Pop();
                int rowNumber = index / imageWidth;
                int columnNumber = index % imageWidth;

                if (columnNumber > 0 && pixels[index - 1] == color)
                {
                    pixels[index - 1] = TEMP_PIXEL;
                    stack.Push(index - 1);
                    pixelsHeader.Add(index - 1);
                }
                if (columnNumber < imageWidth - 1 && pixels[index + 1] == color)
                {
                    pixels[index + 1] = TEMP_PIXEL;
                    stack.Push(index + 1);
                    pixelsHeader.Add(index + 1);
                }
                if (rowNumber > 0)
                {
                    if (pixels[index - imageWidth] == color)
                    {
                        pixels[index - imageWidth] = TEMP_PIXEL;
                        stack.Push(index - imageWidth);
                        pixelsHeader.Add(index - imageWidth);
                    }
                    if (columnNumber > 0 && pixels[index - imageWidth - 1] == color)
                    {
                        pixels[index - imageWidth - 1] = TEMP_PIXEL;
                        stack.Push(index - imageWidth - 1);
                        pixelsHeader.Add(index - imageWidth - 1);
                    }
                    if (columnNumber < imageWidth - 1 && pixels[index - imageWidth + 1] == color)
                    {
                        pixels[index - imageWidth + 1] = TEMP_PIXEL;
                        stack.Push(index - imageWidth + 1);
                        pixelsHeader.Add(index - imageWidth + 1);
                    }
                }
                if (rowNumber < imageHeight - 1)
                {
                    if (pixels[index + imageWidth] == color)
                    {
                        pixels[index + imageWidth] = TEMP_PIXEL;
                        stack.Push(index + imageWidth);
                        pixelsHeader.Add(index + imageWidth);
                    }
                    if (columnNumber > 0 && pixels[index + imageWidth - 1] == color)
                    {
                        pixels[index + imageWidth - 1] = TEMP_PIXEL;
                        stack.Push(index + imageWidth - 1);
                        pixelsHeader.Add(index + imageWidth - 1);
                    }
                    if (columnNumber < imageWidth - 1 && pixels[index + imageWidth + 1] == color)
                    {
                        pixels[index + imageWidth + 1] = TEMP_PIXEL;
                        stack.Push(index + imageWidth + 1);
                        pixelsHeader.Add(index + imageWidth + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the pixels of the component, which contains the specified pixel,
        /// and determines whether the component touches the image border.
        /// </summary>
        /// <param name="index">Index of the pixel.</param>
        /// <param name="imageWidth">Width of pixels array.</param>
        /// <param name="imageHeight">Height of pixels array.</param>
        /// <param name="color">Color of pixel, that must be analyzed.</param>
        /// <param name="pixelsHeader">List with index of pixels of the component.</param>
        /// <param name="touchesBorder">Indicates whether the component touches the image border.</param>
        private void CollectComponent(int index, int imageWidth, int imageHeight, byte color,
            List<int> pixelsHeader, out bool touchesBorder)
        {
            touchesBorder = false;
            pixelsHeader.Clear();
            Stack<int> stack = this.stack;
            stack.Clear();
            stack.Push(index);
            pixelsHeader.Add(index);
            pixels[index] = TEMP_PIXEL;

            while (stack.Count > 0)
            {
                index = stack.Pop();
                int rowNumber = index / imageWidth;
                int columnNumber = index % imageWidth;

                // Each image edge that is met marks the component as touching the border, even if
                // the neighbour in that direction is not part of it.
                if (columnNumber > 0)
                {
                    if (pixels[index - 1] == color)
                    {
                        pixels[index - 1] = TEMP_PIXEL;
                        stack.Push(index - 1);
                        pixelsHeader.Add(index - 1);
                    }
                }
                else
                    touchesBorder = true;

                if (columnNumber < imageWidth - 1)
                {
                    if (pixels[index + 1] == color)
                    {
                        pixels[index + 1] = TEMP_PIXEL;
                        stack.Push(index + 1);
                        pixelsHeader.Add(index + 1);
                    }
                }
                else
                    touchesBorder = true;

                if (rowNumber > 0)
                {
                    if (pixels[index - imageWidth] == color)
                    {
                        pixels[index - imageWidth] = TEMP_PIXEL;
                        stack.Push(index - imageWidth);
                        pixelsHeader.Add(index - imageWidth);
                    }
                    if (columnNumber > 0 && pixels[index - imageWidth - 1] == color)
                    {
                        pixels[index - imageWidth - 1] = TEMP_PIXEL;
                        stack.Push(index - imageWidth - 1);
                        pixelsHeader.Add(index - imageWidth - 1);
                    }
                    if (columnNumber < imageWidth - 1 && pixels[index - imageWidth + 1] == color)
                    {
                        pixels[index - imageWidth + 1] = TEMP_PIXEL;
                        stack.Push(index - imageWidth + 1);
                        pixelsHeader.Add(index - imageWidth + 1);
                    }
                }
                else
                    touchesBorder = true;

                if (rowNumber < imageHeight - 1)
                {
                    if (pixels[index + imageWidth] == color)
                    {
                        pixels[index + imageWidth] = TEMP_PIXEL;
                        stack.Push(index + imageWidth);
                        pixelsHeader.Add(index + imageWidth);
                    }
                    if (columnNumber > 0 && pixels[index + imageWidth - 1] == color)
                    {
                        pixels[index + imageWidth - 1] = TEMP_PIXEL;
                        stack.Push(index + imageWidth - 1);
                        pixelsHeader.Add(index + imageWidth - 1);
                    }
                    if (columnNumber < imageWidth - 1 && pixels[index + imageWidth + 1] == color)
                    {
                        pixels[index + imageWidth + 1] = TEMP_PIXEL;
                        stack.Push(index + imageWidth + 1);
                        pixelsHeader.Add(index + imageWidth + 1);
                    }
                }
                else
                    touchesBorder = true;
            }
        }

        /// <summary>
        /// Fills the area, which contains the specified pixel, with new color.
        /// </summary>
        /// <param name="x">X coordinate of the pixel.</param>
        /// <param name="y">Y coordinate of the pixel.</param>
        /// <param name="imageWidth">Width of pixels array.</param>
        /// <param name="imageHeight">Height of pixels array.</param>
        /// <param name="oldColor">Color of the area pixels.</param>
        /// <param name="newColor">New color of the area pixels.</param>
        private void FillArea(int x, int y, int imageWidth, int imageHeight, byte oldColor, byte newColor)
        {
            Stack<int> stack = this.stack;
            stack.Clear();
            int index = y * imageWidth + x;
            stack.Push(index);
            pixels[index] = newColor;

            while (stack.Count > 0)
            {
                index = stack.Pop();
                y = index / imageWidth;
                x = index % imageWidth;

                if (x > 0 && pixels[index - 1] == oldColor)
                {
                    pixels[index - 1] = newColor;
                    stack.Push(index - 1);
                }
                if (x < imageWidth - 1 && pixels[index + 1] == oldColor)
                {
                    pixels[index + 1] = newColor;
                    stack.Push(index + 1);
                }
                if (y > 0)
                {
                    if (pixels[index - imageWidth] == oldColor)
                    {
                        pixels[index - imageWidth] = newColor;
                        stack.Push(index - imageWidth);
                    }
                    if (x > 0 && pixels[index - imageWidth - 1] == oldColor)
                    {
                        pixels[index - imageWidth - 1] = newColor;
                        stack.Push(index - imageWidth - 1);
                    }
                    if (x < imageWidth - 1 && pixels[index - imageWidth + 1] == oldColor)
                    {
                        pixels[index - imageWidth + 1] = newColor;
                        stack.Push(index - imageWidth + 1);
                    }
                }
                if (y < imageHeight - 1)
                {
                    if (pixels[index + imageWidth] == oldColor)
                    {
                        pixels[index + imageWidth] = newColor;
                        stack.Push(index + imageWidth);
                    }
                    if (x > 0 && pixels[index + imageWidth - 1] == oldColor)
                    {
                        pixels[index + imageWidth - 1] = newColor;
                        stack.Push(index + imageWidth - 1);
                    }
                    if (x < imageWidth - 1 && pixels[index + imageWidth + 1] == oldColor)
                    {
                        pixels[index + imageWidth + 1] = newColor;
                        stack.Push(index + imageWidth + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the component, which contains the specified pixel,
        /// lies outside the specified bounds.
        /// </summary>
        /// <param name="x">X coordinate of the pixel.</param>
        /// <param name="y">Y coordinate of the pixel.</param>
        /// <param name="imageWidth">Width of pixels array.</param>
        /// <param name="imageHeight">Height of pixels array.</param>
        /// <param name="color">Color of the component pixels.</param>
        /// <param name="pixelsHeader">List with index of pixels, which were visited.</param>
        /// <param name="bounds">Bounds.</param>
        /// <returns>
        /// True - the component lies outside the bounds; otherwise, false.
        /// </returns>
        private bool LiesOutsideBounds(int x, int y, int imageWidth, int imageHeight, byte color,
            List<int> pixelsHeader, Rectangle bounds)
        {
            bool outside = true;
            int left = bounds.Left;
            int right = bounds.Right;
            int top = bounds.Top;
            int bottom = bounds.Bottom;
            pixelsHeader.Clear();
            Stack<int> stack = this.stack;
            stack.Clear();
            int index = y * imageWidth + x;
            stack.Push(index);
            // Visited pixels are temporarily set to BORDER_PIXEL so they are not pushed twice. The
            // loop at the end restores them to the component colour.
            pixels[index] = BORDER_PIXEL;
            pixelsHeader.Add(index);

            while (stack.Count > 0)
            {
                index = stack.Pop();
                y = index / imageWidth;
                x = index % imageWidth;

                // The search stops at the first pixel inside the bounds, which are inclusive.
                // pixelsHeader then holds only part of the component, but the restore loop still
                // covers every pixel that was changed.
                if (x >= left && x <= right && y >= top && y <= bottom)
                {
                    outside = false;
                    break;
                }

                if (x > 0 && pixels[index - 1] == color)
                {
                    pixels[index - 1] = BORDER_PIXEL;
                    stack.Push(index - 1);
                    pixelsHeader.Add(index - 1);
                }
                if (x < imageWidth - 1 && pixels[index + 1] == color)
                {
                    pixels[index + 1] = BORDER_PIXEL;
                    stack.Push(index + 1);
                    pixelsHeader.Add(index + 1);
                }
                if (y > 0 && pixels[index - imageWidth] == color)
                {
                    pixels[index - imageWidth] = BORDER_PIXEL;
                    stack.Push(index - imageWidth);
                    pixelsHeader.Add(index - imageWidth);
                }
                if (y < imageHeight - 1 && pixels[index + imageWidth] == color)
                {
                    pixels[index + imageWidth] = BORDER_PIXEL;
                    stack.Push(index + imageWidth);
                    pixelsHeader.Add(index + imageWidth);
                }
                if (x > 0 && y > 0 && pixels[index - imageWidth - 1] == color)
                {
                    pixels[index - imageWidth - 1] = BORDER_PIXEL;
                    stack.Push(index - imageWidth - 1);
                    pixelsHeader.Add(index - imageWidth - 1);
                }
                if (x < imageWidth - 1 && y > 0 && pixels[index - imageWidth + 1] == color)
                {
                    pixels[index - imageWidth + 1] = BORDER_PIXEL;
                    stack.Push(index - imageWidth + 1);
                    pixelsHeader.Add(index - imageWidth + 1);
                }
                if (x > 0 && y < imageHeight - 1 && pixels[index + imageWidth - 1] == color)
                {
                    pixels[index + imageWidth - 1] = BORDER_PIXEL;
                    stack.Push(index + imageWidth - 1);
                    pixelsHeader.Add(index + imageWidth - 1);
                }
                if (x < imageWidth - 1 && y < imageHeight - 1 && pixels[index + imageWidth + 1] == color)
                {
                    pixels[index + imageWidth + 1] = BORDER_PIXEL;
                    stack.Push(index + imageWidth + 1);
                    pixelsHeader.Add(index + imageWidth + 1);
                }
            }

            // Restoring the colour matters because BuildComponentList clears all of pixelsHeader
            // when the component lies outside. A partial list is only left behind when the result
            // is false, and in that case nothing is cleared.
            for (int i = 0; i < pixelsHeader.Count; i++)
                pixels[pixelsHeader[i]] = color;

            return outside;
        }

        #endregion


        #region Raster operations

        /// <summary>
        /// Generates the picture of histogram of component sizes.
        /// </summary>
        /// <param name="width">Width of the picture; replaced by the histogram length.</param>
        /// <param name="height">Height of the picture; replaced by the histogram height.</param>
        /// <param name="lineColor">Color of the histogram lines.</param>
        /// <param name="backgroundColor">Color of the background.</param>
        /// <param name="margin">Margin of the histogram.</param>
        internal VintasoftImage RenderHistogramImage(int width, int height, Color lineColor, Color backgroundColor, int margin)
        {
            double[] histogram = stats;

            // At most the first 1000 sizes are drawn, and each bar is five times its count. The
            // picture height is capped at 1000. For example, a peak count of 40 gives a height of
            // 200.
            int length = Math.Min(histogram.Length, 1000);
            double max = 0;
            int i;
            for (i = 0; i < length; i++)
            {
                if (max < histogram[i] * 5)
                    max = histogram[i] * 5;
            }
            if (max > 1000)
                max = 1000;
            // If no size has been counted at all, max stays 0 and a 1x1 image is returned.
            if (max < HISTOGRAM_HEIGHT)
                return new VintasoftImage(1, 1);

            // The width and height parameters are overwritten here, so the values passed in are
            // ignored.
            height = (int)Math.Ceiling(max);
            width = length;
            VintasoftImage result = new VintasoftImage(width, height, PixelFormat.Bgr24);

            int textWidht = width - 2 * margin;
            int textHeight = height - 2 * margin;
            float lineWidth = textWidht / (float)length;

            Pen pen = new Pen(lineColor, lineWidth);
            Pen pen2 = new Pen(Color.Red, lineWidth);
            Brush brush = new SolidBrush(backgroundColor);


            Graphics graphics = result.OpenGraphics();
            graphics.FillRectangle(brush, 0, 0, width, height);

            for (i = 0; i < length; i++)
            {
                int scaledCount = (int)Math.Round(histogram[i] * 5);
                float x1 = margin + lineWidth * i + lineWidth / 2;
                float y1 = height - margin;
                float x2 = x1;
                // Bars are scaled into the height minus two margins. For example, max 200, margin
                // 10 and count 20 give a bar of 100 * 180 / 200 = 90 pixels.
                float y2 = y1 - scaledCount * (textHeight / (float)max);
                if (y2 != y1)
                {
                    Pen p;
                    // Sizes in the range from textTop up to textBottom are drawn with the red pen.
                    if (i >= textTop && i < textBottom)
                        p = pen2;
                    else
                        p = pen;
                    graphics.DrawLine(p, x1, y1, x2, y2);
                }
            }

            result.CloseGraphics();

            return result;
        }

        #endregion

        #endregion
    }
}
