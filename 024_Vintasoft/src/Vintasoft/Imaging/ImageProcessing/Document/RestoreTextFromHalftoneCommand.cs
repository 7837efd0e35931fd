using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using App;
using Vintasoft.Imaging.ImageProcessing.Document;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.Utils;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// Restores the text that covered by black halftone from an image.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class RestoreTextFromHalftoneCommand : ProcessingCommandWithRegion
    {

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="RestoreTextFromHalftoneCommand"/> class.
        /// </summary>
        static RestoreTextFromHalftoneCommand()
        {
            List<PixelFormat> formats = new List<PixelFormat>();
            formats.Add(PixelFormat.BlackWhite);
            supportedPixelFormats = formats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreTextFromHalftoneCommand"/> class.
        /// </summary>
        public RestoreTextFromHalftoneCommand()
        {
            LicenseManager.Validate(GetType());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreTextFromHalftoneCommand"/> class.
        /// </summary>
        /// <param name="autoThreshold">If <b>true</b>, then <see cref="BlackPixelRemovalThreshold"/> and <see cref="WhitePixelRemovalThreshold"/> will calculated automatically; otherwise, the <see cref="BlackPixelRemovalThreshold"/> and <see cref="WhitePixelRemovalThreshold"/> is used to process image.</param>
        public RestoreTextFromHalftoneCommand(bool autoThreshold) : this()
        {
            AutoThreshold = autoThreshold;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreTextFromHalftoneCommand"/> class.
        /// </summary>
        /// <param name="blackPixelRemovalThreshold">Threshold, in percents, for black pixels removal.</param>
        /// <param name="whitePixelRemovalThreshold">Threshold, in percents, for white pixels removal.</param>
        /// <param name="halftoneRegions">The halftone regions.</param>
        public RestoreTextFromHalftoneCommand(
            int blackPixelRemovalThreshold, int whitePixelRemovalThreshold,
            List<System.Drawing.Point[]> halftoneRegions)
            : this()
        {
            AutoThreshold = false;
            BlackPixelRemovalThreshold = blackPixelRemovalThreshold;
            WhitePixelRemovalThreshold = whitePixelRemovalThreshold;
            HalftoneRegions = halftoneRegions;
        }

        #endregion



        #region Fields

        /// <summary>
        /// The score index is a weight sum expected in 0..12, giving thirteen counters.
        /// </summary>
        const int CORNERS_NUMBER_COUNT = 13;

        /// <summary>
        /// Twelve levels cover 100 percent, so one level is about 8.33 percent.
        /// </summary>
        const double THRESHOLD_PERCENT_PER_LEVEL = 100.0 / 12;

        static System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> supportedPixelFormats;

        List<Point[]> _halftoneRegions;

        int _progress;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText2458Len52();
            }
        }

        /// <summary>
        /// Gets a list of supported pixel formats for this processing command.
        /// </summary>
        public override System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }

        int BlackPixelRemovalThresholdValue = 33;
        /// <summary>
        /// Gets or sets threshold, in percents, for black pixels removal.
        /// <para>
        /// Valid values are from 0 to 100.
        /// </para>
        /// </summary>
        /// <value>
        /// Threshold, in percents, for black pixels removal. Default is 33.
        /// </value>
        [Description("Threshold, in percents, for black pixels removal.\r\nValid values are from 0 to 100.")]
        [DefaultValue(33)]
        public int BlackPixelRemovalThreshold
        {
            get
            {
                return BlackPixelRemovalThresholdValue;
            }
            set
            {
                // Values outside 0..100 are clamped rather than rejected.
                BlackPixelRemovalThresholdValue = Math.Max(0, Math.Min(100, value));
            }
        }

        int WhitePixelRemovalThresholdValue = 33;
        /// <summary>
        /// Gets or sets threshold, in percents, for white pixels removal.
        /// <para>
        /// Valid values are from 0 to 100.
        /// </para>
        /// </summary>
        /// <value>
        /// Threshold, in percents, for white pixels removal. Default is 33.
        /// </value>
        [DefaultValue(33)]
        [Description("Threshold, in percents, for white pixels removal.\r\nValid values are from 0 to 100.")]
        public int WhitePixelRemovalThreshold
        {
            get
            {
                return WhitePixelRemovalThresholdValue;
            }
            set
            {
                // Values outside 0..100 are clamped rather than rejected.
                WhitePixelRemovalThresholdValue = Math.Max(0, Math.Min(100, value));
            }
        }

        bool AutoThresholdValue = true;
        /// <summary>
        /// Gets or sets a value indicating whether the black and white pixels removal thresholds are calculated automatically.
        /// </summary>
        /// <value>
        /// <b>True</b> if the black and white pixels removal thresholds are calculated automatically; otherwise, <b>false</b>.
        /// Default is <b>true</b>.
        /// </value>
        [DefaultValue(true)]
        [Description("Indicates whether the black and white pixels removal thresholds are calculated automatically.")]
        public bool AutoThreshold
        {
            get
            {
                return AutoThresholdValue;
            }
            set
            {
                AutoThresholdValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the regions that contain halftone.
        /// </summary>
        /// <value>
        /// The regions that contain halftone.
        /// </value>
        /// <remarks>
        /// If property is not set then <see cref="HalftoneRecognitionCommand"/> must be
        /// executed to recognize halftone regions.
        /// </remarks>
        [Browsable(false)]
        public List<Point[]> HalftoneRegions
        {
            get
            {
                return _halftoneRegions;
            }
            set
            {
                _halftoneRegions = value;
            }
        }

        #endregion



        #region Methods

        internal int GetStage()
        {
            return _progress;
        }

        internal void SetStage(int stage)
        {
            _progress = stage;
        }

        /// <summary>
        /// Returns <see cref="T:Vintasoft.Imaging.PixelFormat" /> of image that must be created after processing an image with specified <see cref="T:Vintasoft.Imaging.PixelFormat" />.
        /// </summary>
        /// <param name="inputPixelFormat">The <see cref="T:Vintasoft.Imaging.PixelFormat" /> of input image.</param>
        /// <returns>
        /// The <see cref="T:Vintasoft.Imaging.PixelFormat" /> of output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of current <see cref="T:Vintasoft.Imaging.ImageProcessing.Document.ProcessingCommand" />.
        /// </summary>
        /// <returns>
        /// A copy of current <see cref="T:Vintasoft.Imaging.ImageProcessing.Document.ProcessingCommand" />.
        /// </returns>
        public override object Clone()
        {
            // Regions, region of interest and Results are passed by reference, so the clone and
            // this command share the same lists.
            RestoreTextFromHalftoneCommand clone = new RestoreTextFromHalftoneCommand(
                this.BlackPixelRemovalThreshold,
                this.WhitePixelRemovalThreshold,
                HalftoneRegions);

            clone.AutoThreshold = AutoThreshold;
            clone.RegionOfInterest = RegionOfInterest;
            // AutoThreshold is set after construction because the threshold constructor always
            // turns it off.
            clone.IsNested = IsNested;
            clone.Results = Results;

            return clone;
        }

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="image">The image to process.</param>
        /// <returns>
        /// <b>True</b> if processing was successfully completed; otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Neighbour tests read one pixel on every side, so an image under 3x3 has no inner
            // pixel to work on. The progress is raised as 50 and the call returns false without
            // changing the image.
            if (image.Width < 3 || image.Height < 3)
            {
                RaiseProgress(50, false);
                return false;
            }

            // get halftone regions
            List<Point[]> currentHalftoneRegions = HalftoneRegions;
            // Explicit HalftoneRegions take priority. Otherwise the first
            // HalftoneRecognitionCommandResult in Results is used, copied into a new list. When
            // neither exists, the mask stays null and the whole region of interest is processed.
            if (currentHalftoneRegions == null && Results != null)
            {
                // use halftone regions from the result
                foreach (ProcessingCommandResult result in Results)
                {
                    if (result is HalftoneRecognitionCommandResult)
                    {
                        currentHalftoneRegions = new List<Point[]>(((HalftoneRecognitionCommandResult)result).HalftoneRegions);
                        break;
                    }
                }
            }


            IProgressController proc = new SimpleProgressController(Progress);

            // The same 3x3 minimum is applied to the region of interest, because every later array
            // is sized from these bounds and not from the image.
            Rectangle bounds = GetSafeRegionOfInterest(image);
            if (bounds.Width < 3 || bounds.Height < 3)
            {
                RaiseProgress(50, false);
                return false;
            }

            // mask, that define that somne pixels must be processed
            bool [] mask = null;
            if (currentHalftoneRegions != null)
            {
                // An empty region list means there is nothing to process. It is handled
                // differently from a null list, which means process everything.
                if (currentHalftoneRegions.Count == 0)
                {
                    RaiseProgress(50, false);
                    return false;
                }

                List<Point> listOfHalftoneRegions = new List<Point>();
                for (int i = 0; i < currentHalftoneRegions.Count; i++)
                {
                    listOfHalftoneRegions.AddRange(currentHalftoneRegions[i]);
                }
                // All polygon points are merged only to get one bounding rectangle. Processing is
                // then clipped to where the region of interest and that rectangle overlap.
                Rectangle halftoneRegionsBounds = GeometryMath.GetBoundingRectangleInt(listOfHalftoneRegions.ToArray());
                listOfHalftoneRegions.Clear();

                // if ROI not intesect bounds of halftone regions then stop processing
                if (!bounds.IntersectsWith(halftoneRegionsBounds))
                {
                    RaiseProgress(50, false);
                    return false;
                }
                // intersect ROI and bounds of halftone regions
                bounds.Intersect(halftoneRegionsBounds);

                int width = bounds.Width;
                int height = bounds.Height;

                // if ROI is too small, then stop processing
                if (width < 3 || height < 3)
                {
                    RaiseProgress(50, false);
                    return false;
                }

                // Six stages with regions and five without. The extra stage covers rasterizing the
                // mask, and each count matches the number of NextStage calls on that path.
                proc.Start(6);

                if (!proc.NextStage(this, true))
                    return false;

                // create the graphics path
                using (GraphicsPath graphicsPath = new GraphicsPath(FillMode.Winding))
                {
                    // Winding fill mode makes overlapping polygons merge into one filled area
                    // instead of cancelling each other out.
                    for (int i = 0; i < currentHalftoneRegions.Count; i++)
                    {
                        graphicsPath.AddPolygon(currentHalftoneRegions [i]);
                    }

                    // move graphics path to the origin of ROI
                    graphicsPath.Transform(new Matrix(1, 0, 0, 1, -bounds.X, -bounds.Y));

                    // The out value overwrites halftoneRegionsBounds; it is not read afterwards.
                    mask = MaskExtractor.RasterizePathToMask(graphicsPath, width, height, out halftoneRegionsBounds);
                }
            }
            else
            {
                proc.Start(5);
            }

            if (!proc.NextStage(this, true))
                return false;

            ImageMask alg = new ImageMask();

            bool blackPixelIsForeground;
            // The loaded mask covers only the bounds rectangle, so index i below is local to the
            // bounds, the same as in data and mask.
            alg.LoadBitonalMask(image, bounds, true, 0, 0, null, out blackPixelIsForeground);

            // create data with black and white pixels
            byte[] data = new byte[bounds.Width * bounds.Height];
            // Foreground becomes 0 and background becomes 255. All later passes compare against
            // exactly these two values, so no other byte may appear in data.
            for (int i = 0; i < data.Length; i++)
            {
                if (alg.IsForegroundIndex(i))
                    data[i] = 0;
                else
                    data[i] = 255;
            }

            if (!proc.NextStage(this, true))
                return false;

            int blackThreshold;
            int whiteThreshold;
            if (AutoThreshold)
            {
                // count pixels characteristics
                int[] pixelsCharacteristics = CountCharacteristic1616(data, bounds.Width, bounds.Height,
                    mask);

                // calculate thresholds
                // (thresholds are used to remove noise; thresholds are values from 0 (100%) to 12 (0%))
                blackThreshold = CalculateBlackPixelsRemovalThreshold(pixelsCharacteristics);
                // The white level follows the black level. It is three levels higher when black is
                // below 5 and otherwise fixed at 8. A higher level removes fewer white pixels.
                if (blackThreshold < 5)
                    whiteThreshold = blackThreshold + 3;
                else
                    whiteThreshold = 8;
            }
            else
            {
                // A percent maps to a level from 12 down to 0. For example, 33 / 8.33 = 3.96
                // rounds to 4, so the level is 8; 100 gives level 0 and 0 gives level 12. A pixel
                // flips only when its score exceeds the level, so a higher percent removes more.
                blackThreshold = 12 - (int)Math.Round(BlackPixelRemovalThreshold / THRESHOLD_PERCENT_PER_LEVEL);
                whiteThreshold = 12 - (int)Math.Round(WhitePixelRemovalThreshold / THRESHOLD_PERCENT_PER_LEVEL);
            }
            if (!proc.NextStage(this, true))
                return false;

            // remove black pixels (delete all single notified black pixels)
            RemoveBlackPixels(data, bounds.Width, bounds.Height, mask, blackThreshold);
            if (!proc.NextStage(this, true))
                return false;

            // remove white pixels (convert all single white pixels into black pixels)
            RemoveWhitePixels(data, bounds.Width, bounds.Height, mask, whiteThreshold);
            if (!proc.NextStage(this, true))
                return false;

            // Only pixels whose value changed are written back. A pixel now white but still
            // foreground is marked, and one now black but not foreground is unmarked.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 255)
                {
                    if (alg.IsForegroundIndex(i))
                    {
                        alg.MarkIndex(i);
                    }
                }
                else
                {
                    if (!alg.IsForegroundIndex(i))
                    {
                        alg.UnmarkIndex(i);
                    }
                }
            }

            // The last argument tells the painter whether the palette is plain black-white, so it
            // can paint the right index values.
            alg.PaintBitonalPixels(image, bounds, image.Palette.IsBlackWhite);

            // In automatic mode the chosen levels are stored back as percents. For example, level
            // 8 gives (12 - 8) * 8.33 = 33.3, which rounds to 33. Later reads of the properties
            // therefore show what was used, and a following manual run can reuse them.
            if (AutoThreshold)
            {
                // restore used thresholds
                BlackPixelRemovalThreshold = (int)Math.Round((12 - blackThreshold) * THRESHOLD_PERCENT_PER_LEVEL);
                WhitePixelRemovalThreshold = (int)Math.Round((12 - whiteThreshold) * THRESHOLD_PERCENT_PER_LEVEL);
            }

            return true;
        }

        /// <summary>
        /// Computes corners number for all points of image.
        /// </summary>
        /// <param name="data">The image data.</param>
        /// <param name="width">Width of image.</param>
        /// <param name="height">Height of image.</param>
        /// <param name="mask">The mask, that define that some pixel must be processed.</param>
        /// <returns>
        /// The corner number.
        /// </returns>
        /// <remarks>
        /// Corner is a L-shaped group of black and white pixels. The number of white corner pixels has two weights:
        /// <list>
        /// <item>
        /// Corner pixel: w=1
        /// </item>
        /// <item>
        /// Horizontal or vertical pixel: w=2
        /// </item>
        /// </list>
        /// Corners with the same number of white pixels may have various configurations;
        /// these variations are taken into account.
        /// </remarks>
        int[] CountCharacteristic1616(byte[] data, int width, int height, bool[] mask)
        {
            // Builds a histogram of neighbour scores for black pixels only, restricted to the mask
            // when one is given. The result feeds the automatic threshold search.
            int[] result = new int[CORNERS_NUMBER_COUNT];
            int whiteWeight;
            int blackWeight;
            bool corner;
            bool wall;

            int lastRawIndex = (height - 1);
            int lastPixelIndex = (width - 1);
            // Border rows and columns are skipped because their neighbourhood would reach outside
            // the array.
            for (int y = 1; y < lastRawIndex; y++)
            {
                for (int x = 1; x < lastPixelIndex; x++)
                {
                    int index = y * width + x;

                    // if pixel must be processed
                    if (mask != null && !mask[index])
                        continue;

                    // if point is black
                    if (data[index] == 0)
                    {
                        // The eight neighbours are visited clockwise from top-left. Each white
                        // diagonal adds 1 and each white side adds 2 to blackWeight, so a black
                        // pixel fully surrounded by white scores 4 + 8 = 12. whiteWeight adds 1
                        // for each point where a white run ends in black along the ring.
                        whiteWeight = 0;
                        blackWeight = 0;

                        // if top-left corner pixel is white
                        if (data[index - width - 1] == 255)
                        {
                            blackWeight++;
                            corner = true;
                        }
                        else
                        {
                            corner = false;
                        }

                        // if top pixel is white
                        if (data[index - width] == 255)
                        {
                            blackWeight += 2;
                            wall = true;
                        }
                        else
                        {
                            if (corner)
                                whiteWeight++;
                            wall = false;
                        }

                        // if top-right corner pixel is white
                        if (data[index - width + 1] == 255)
                        {
                            blackWeight++;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                whiteWeight++;
                            wall = false;
                        }

                        // if right pixel is white
                        if (data[index + 1] == 255)
                        {
                            blackWeight += 2;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                whiteWeight++;
                            wall = false;
                        }

                        // if bottom-right corner pixel is white
                        if (data[index + width + 1] == 255)
                        {
                            blackWeight++;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                whiteWeight++;
                            wall = false;
                        }

                        // if bottom pixel is white
                        if (data[index + width] == 255)
                        {
                            blackWeight += 2;
                            wall = true;

                        }
                        else
                        {
                            if (wall)
                                whiteWeight++;
                            wall = false;
                        }

                        // if bottom-left corner pixel is white
                        if (data[index + width - 1] == 255)
                        {
                            blackWeight++;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                whiteWeight++;
                            wall = false;
                        }

                        // if left pixel is white
                        if (data[index - 1] == 255)
                        {
                            // The left side closes the ring back to top-left. If top-left was
                            // black, the run starting at this white left pixel is counted here
                            // instead.
                            blackWeight += 2;
                            if (!corner)
                                whiteWeight++;
                        }
                        else
                        {
                            if (wall)
                                whiteWeight++;
                        }

                        // increase corners number in the array
                        result[blackWeight + whiteWeight]++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculate the threshold of black pixels removal.
        /// </summary>
        /// <param name="pixelsCharacteristics">The array of number of corners (corner characteristics).</param>
        /// <returns>
        /// Threshold of black pixels removal.
        /// </returns>
        int CalculateBlackPixelsRemovalThreshold(int[] pixelsCharacteristics)
        {
            // Half of the largest count over scores 2..11 serves as the bar for a sparse score.
            // Scores 0, 1 and 12 are left out of the maximum.
            int halfMaxCharacteristic = 0;

            for (int i = 2; i < 12; i++)
            {
                if (halfMaxCharacteristic < pixelsCharacteristics[i])
                    halfMaxCharacteristic = pixelsCharacteristics[i];
            }
            halfMaxCharacteristic = halfMaxCharacteristic / 2;

            // Starting at level 8, the search goes down to 2 for the least populated non-empty
            // score below half the maximum. A candidate must also be rarer than score 8 itself.
            int threshold = 8;
            int thresholdCharacteristic = pixelsCharacteristics[8];
            for (int i = 7; i > 1; i--)
            {
                if (pixelsCharacteristics[i] > 0 && pixelsCharacteristics[i] < halfMaxCharacteristic &&
                    thresholdCharacteristic > pixelsCharacteristics[i])
                {
                    thresholdCharacteristic = pixelsCharacteristics[i];
                    threshold = i;
                }
            }

            // The same search goes upward over scores 9..11.
            int thresholdWhite = 8;
            int thresholdCharacteristicWhite = pixelsCharacteristics[8];
            for (int i = 9; i < 12; i++)
            {
                if (pixelsCharacteristics[i] > 0 && pixelsCharacteristics[i] < halfMaxCharacteristic &&
                    thresholdCharacteristicWhite > pixelsCharacteristics[i])
                {
                    thresholdCharacteristicWhite = pixelsCharacteristics[i];
                    thresholdWhite = i;
                }
            }

            // When no upper candidate was found and score 8 is empty or common, the lower
            // candidate wins, or 8 itself if neither side moved.
            if (thresholdWhite == 8 &&
                (pixelsCharacteristics[8] == 0 || pixelsCharacteristics[8] >= halfMaxCharacteristic))
                return threshold;
            if (threshold == 8 &&
                (pixelsCharacteristics[8] == 0 || pixelsCharacteristics[8] >= halfMaxCharacteristic))
                return thresholdWhite;

            // When both sides offer a candidate, the one closer to 8 is chosen. On equal distance
            // the lower level wins, since the test is strictly greater.
            if ((8 - threshold) > (thresholdWhite - 8))
                return thresholdWhite;
            else
                return threshold;
        }

        /// <summary>
        /// Removes the black pixels.
        /// </summary>
        /// <param name="data">The image data.</param>
        /// <param name="width">Width of image.</param>
        /// <param name="height">Height of image.</param>
        /// <param name="mask">The mask, that define that some pixel must be processed.</param>
        /// <param name="removalThreshold">Threshold of black pixels removal.</param>
        void RemoveBlackPixels(byte[] data, int width, int height, bool[] mask, int removalThreshold)
        {
            // Results go to a separate buffer so every decision reads the unchanged input. Writing
            // into data directly would let earlier removals change the scores of later neighbours.
            byte[] tempData = new byte[width * height];

            int lastRawIndex = (height - 1);
            int lastPixelIndex = (width - 1);

            // process inner pixels
            for (int y = 1; y < lastRawIndex; y++)
            {
                for (int x = 1; x < lastPixelIndex; x++)
                {
                    int index = y * width + x;
                    if (mask != null && !mask[index])
                    {
                        // Pixels outside the mask are copied unchanged.
                        tempData[index] = data[index];
                        continue;
                    }

                    if (data[index] == 0)
                    {
                        int weight = 0;
                        int summary = 0;

                        bool corner;
                        // if top-left corner pixel is white
                        if (data[index - width - 1] == 255)
                        {
                            summary += 1;
                            corner = true;
                        }
                        else
                        {
                            corner = false;
                        }

                        bool wall;
                        // if top pixel is white
                        if (data[index - width] == 255)
                        {
                            summary += 2;
                            wall = true;
                        }
                        else
                        {
                            if (corner)
                                weight++;
                            wall = false;
                        }

                        // if top-right corner pixel is white
                        if (data[index - width + 1] == 255)
                        {
                            summary += 1;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if right pixel is white
                        if (data[index + 1] == 255)
                        {
                            summary += 2;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if bottom-right corner pixel is white
                        if (data[index + width + 1] == 255)
                        {
                            summary += 1;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if bottom pixel is white
                        if (data[index + width] == 255)
                        {
                            summary += 2;
                            wall = true;

                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if bottom-left corner pixel is white
                        if (data[index + width - 1] == 255)
                        {
                            summary += 1;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if left pixel is white
                        if (data[index - 1] == 255)
                        {
                            summary += 2;
                            if (!corner)
                                weight++;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                        }

                        // A black pixel becomes white when its score exceeds the level. For
                        // example, at level 8 a pixel with three white sides and no white diagonal
                        // scores 6 plus its transitions and may stay black, while an isolated dot
                        // scoring 12 is always removed unless the level is 12.
                        if ((weight + summary) > removalThreshold)
                        {
                            tempData[index] = 255;
                            continue;
                        }
                        else
                        {
                            tempData[index] = 0;
                            continue;
                        }
                    }
                    else
                    {
                        // White pixels are never turned black in this pass.
                        tempData[index] = 255;
                        continue;
                    }
                }
            }

            // copy first and last raws and the white pixels of first and last columns
            Array.Copy(data, 0, tempData, 0, width);
            Array.Copy(data, width * lastRawIndex, tempData, width * lastRawIndex, width);
            if (data[0] == 255)
                tempData[0] = 255;
            int edgeIndex = width - 1;
            // edgeIndex steps along the right edge of each row, and edgeIndex + 1 is the first
            // pixel of the next row, so both side columns are covered in one loop.
            for (int i = 0; i < lastRawIndex; i++)
            {
                if (data[edgeIndex] == 255)
                    tempData[edgeIndex] = 255;
                if (data[edgeIndex + 1] == 255)
                    tempData[edgeIndex + 1] = 255;

                edgeIndex += width;
            }

            // The result is copied back into the caller's array because data is the shared working
            // buffer for the next pass.
            Array.Copy(tempData, data, tempData.Length);
        }

        /// <summary>
        /// Removes the white pixels.
        /// </summary>
        /// <param name="data">The image data.</param>
        /// <param name="width">Width of image.</param>
        /// <param name="height">Height of image.</param>
        /// <param name="mask">The mask, that define that some pixel must be processed.</param>
        /// <param name="removalThreshold">Threshold of white pixels removal.</param>
        void RemoveWhitePixels(byte[] data, int width, int height, bool[] mask, int removalThreshold)
        {
            // Mirror of RemoveBlackPixels with the colours swapped: here black neighbours are
            // scored, and a white pixel scoring above the level is filled black.
            byte[] tempData = new byte[width * height];

            int lastRawIndex = (height - 1);
            int lastPixelIndex = (width - 1);

            // process inner pixels
            for (int y = 1; y < lastRawIndex; y++)
            {
                for (int x = 1; x < lastPixelIndex; x++)
                {
                    int index = y * width + x;
                    if (mask != null && !mask[index])
                    {
                        tempData[index] = data[index];
                        continue;
                    }

                    // Only white pixels are candidates. Black pixels are kept black below.
                    if (data[index] == 255)
                    {
                        int weight = 0;
                        int summary = 0;

                        bool corner;
                        // if top-left corner pixel is black
                        if (data[index - width - 1] == 0)
                        {
                            summary++;
                            corner = true;
                        }
                        else
                        {
                            corner = false;
                        }

                        bool wall;
                        // if top pixel is black
                        if (data[index - width] == 0)
                        {
                            summary += 2;
                            wall = true;
                        }
                        else
                        {
                            if (corner)
                                weight++;
                            wall = false;
                        }

                        // if top-right corner pixel is black
                        if (data[index - width + 1] == 0)
                        {
                            summary++;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if right pixel is black
                        if (data[index + 1] == 0)
                        {
                            summary += 2;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if bottom-right corner pixel is black
                        if (data[index + width + 1] == 0)
                        {
                            summary++;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if bottom pixel is black
                        if (data[index + width] == 0)
                        {
                            summary += 2;
                            wall = true;

                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if bottom-left corner pixel is black
                        if (data[index + width - 1] == 0)
                        {
                            summary++;
                            wall = true;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                            wall = false;
                        }

                        // if left pixel is black
                        if (data[index - 1] == 0)
                        {
                            summary += 2;
                            if (!corner)
                                weight++;
                        }
                        else
                        {
                            if (wall)
                                weight++;
                        }

                        // Exceeding the level turns the white speck black, which fills small holes
                        // left in dark halftone.
                        if ((weight + summary) > removalThreshold)
                        {
                            tempData[index] = 0;
                            continue;
                        }
                        else
                        {
                            tempData[index] = 255;
                            continue;
                        }
                    }
                    else
                    {
                        tempData[index] = 0;
                        continue;
                    }
                }
            }

            // copy first and last raws and the white pixels of first and last columns
            Array.Copy(data, 0, tempData, 0, width);
            Array.Copy(data, width * lastRawIndex, tempData, width * lastRawIndex, width);
            if (data[0] == 255)
                tempData[0] = 255;
            int edgeIndex = width - 1;
            for (int i = 0; i < lastRawIndex; i++)
            {
                if (data[edgeIndex] == 255)
                    tempData[edgeIndex] = 255;
                if (data[edgeIndex + 1] == 255)
                    tempData[edgeIndex + 1] = 255;

                edgeIndex += width;
            }

            Array.Copy(tempData, data, tempData.Length);
        }

        void Progress(object sender, ProgressEventArgs e)
        {
            // Progress of 100 is not forwarded, so sub-stages cannot report completion before the
            // whole command ends. Cancellation is passed back only when the stage allows it.
            if (e.Progress != 100 && !RaiseProgress(e.Progress, e.CanCancel))
            {
                if (e.CanCancel)
                    e.Cancel = true;
            }
        }

        #endregion

    }
}
