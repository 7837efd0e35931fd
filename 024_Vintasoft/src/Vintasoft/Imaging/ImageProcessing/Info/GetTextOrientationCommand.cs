using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.Utils;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Info
{

    /// <summary>
    /// Gets the orthogonal orientation of the text in the document image.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class GetTextOrientationCommand : ProcessingCommandBase
    {
        #region Constants

        /// <summary>
        /// Minimum length, in pixels, of a black run that is analyzed.
        /// </summary>
        const int MinRunLength = 8;

        /// <summary>
        /// Fraction of the maximum run height that is used as the height threshold.
        /// </summary>
        const double TextThreshold = 0.5;

        /// <summary>
        /// Minimum ratio of the height threshold to the run length.
        /// </summary>
        const double ArtifactThreshold = 0.65;

        /// <summary>
        /// Maximum ratio of the run tails to the run body,
        /// also the relative height of a gap inside the run body.
        /// </summary>
        const double SeparatedLettersThreshold = 0.3;

        /// <summary>
        /// Min threshold for primary and secondary orientations.
        /// </summary>
        const double MinConfidenceForSecondaryOrientation = 0.2;

        /// <summary>
        /// Strip width at 96 DPI when the strip width is calculated automatically.
        /// </summary>
        const double MaxParsingBlockWidth = 250;

        static ReadOnlyCollection<PixelFormat> supportedPixelFormats;

        #endregion



        #region Fields

        int stripWidth;
        double minConfidence = 0.3;

        ProcessingCommandBase binarization;

        #endregion



        #region Constructors

        /// <overloads>
        /// Initializes a new instance of the <see cref="GetTextOrientationCommand"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a static instance of <see cref="GetTextOrientationCommand"/> class.
        /// </summary>
        static GetTextOrientationCommand()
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
            supportedPixelFormats = formats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetTextOrientationCommand"/> class.
        /// </summary>
        public GetTextOrientationCommand()
            : base()
        {
            binarization = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Global);
            
            LicenseManager.Validate(GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return RuntimeText.GetTextOrientationCommandName;
            }
        }

        /// <summary>
        /// Gets the pixel formats that can be processed by this command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets the min confidence for determined orientation.
        /// <para>
        /// Valid values are from 0.0 (0%) to 1.0 (100%).
        /// </para>
        /// </summary>
        [Description("Minimum confidence for determined orientation.\r\nValid values are from 0.0 (0%) to 1.0 (100%).")]
        [DefaultValue(0.3)]
        public double MinConfidence
        {
            get
            {
                return minConfidence;
            }
            set
            {
                // Out-of-range values are clamped into [0, 1] instead of being rejected.
                minConfidence = Math.Max(0, Math.Min(1, value));
            }
        }

        /// <summary>
        /// Gets or sets a width of strip in pixels for the background scanning.
        /// <para><b>0</b> - width of stip is calculated automatically for each image
        /// depending on its resolution. 
        /// <para>A value greater than or equal to 20 - strip with in pixels.</para></para>
        /// </summary>
        [Description("Width of strips, in pixels, for image scanning.\r\n0 - width of strips is calculated automatically for each image depending on its resolution; 20 and more - strip with in pixels.")]
        [DefaultValue(0)]
        public int StripWidth
        {
            get
            {
                return stripWidth;
            }
            set
            {
                if (value == 0)
                {
                    stripWidth = 0;
                    return;
                }

                // Any nonzero value below 20, negatives included, is raised to 20; only 0 selects
                // the automatic width.
                stripWidth = Math.Max(20, value);
            }
        }

        /// <summary>
        /// Gets or sets the binarization command 
        /// that is applied to a not-black-white images.
        /// </summary>
        [Browsable(true)]
        [TypeConverter(typeof(SimpleTypeConverter))]
        [Description("Binarization command applied to a not-black-white images.")]
        public ProcessingCommandBase Binarization
        {
            get
            {
                return binarization;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                // Accepts the command only if, for every supported input format, it produces
                // BlackWhite or rejects the format (Undefined).
                foreach (PixelFormat pf in SupportedPixelFormats)
                {
                    PixelFormat outputPF = value.GetOutputPixelFormat(pf);

                    if (outputPF != PixelFormat.BlackWhite &&
                       outputPF != PixelFormat.Undefined)
                        throw new ArgumentException(
                            string.Format(RuntimeText.WrongBinarizationCommand, value));
                }

                binarization = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of completed progress steps.
        /// </summary>
        internal int ProgressStepsCompleted
        {
            get
            {
                return progressStepsCompleted;
            }
            set
            {
                progressStepsCompleted = value;
            }
        }

        #endregion



        #region Methods

        int progressStepsCompleted;

        /// <summary>
        /// Creates a copy of the <see cref="ProcessingCommandBase"/> object.
        /// </summary>
        /// <returns>
        /// Copy of the <see cref="ProcessingCommandBase"/> object.
        /// </returns>
        public override object Clone()
        {
            GetTextOrientationCommand progrCmd = new GetTextOrientationCommand();
            CopyTo(progrCmd);
            return progrCmd;
        }

        /// <summary>
        /// Copies all command properties to another image processing command.
        /// </summary>
        /// <param name="command">The image processing command in which properties should be copied.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            GetTextOrientationCommand progrCmd = (GetTextOrientationCommand)command;
            // Binarization is copied as a clone of this command's binarization command.
            progrCmd.binarization = (ProcessingCommandBase)binarization.Clone();
            progrCmd.MinConfidence = MinConfidence;
            progrCmd.StripWidth = StripWidth;
        }

        /// <summary>
        /// Gets the output pixel format for the specified input pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Input pixel format.</param>
        /// <returns>
        /// Output pixel format for the specified input pixel format.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="image">An image which should be processed.</param>
        /// <returns><b>False</b> because the image is not changed.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // get width and height of source image
            int width = image.Width;
            int height = image.Height;
            // create pixel map
            bool[] map = new bool[width * height];

            IActionProgressHandler progressHandler = ActionProgressHandlers.CreateActionProgressHandler(ForwardProgress);
            ActionProgressController progressController = new ActionProgressController(progressHandler);

            // if image is not black-white
            if (image.PixelFormat != PixelFormat.BlackWhite)
            {
                // Two progress steps: binarization, then analysis.
                progressController.Start(2, image);
                if (!progressController.Next(1.0, true))
                    return false;

                // configure binarization command
                binarization.IsNested = true;
                // A handler is added for this run and removed after the conversion.
                var binarizationProgress = ActionProgressHandlers.CreateProgressEventHandler<ImageProcessingProgressEventArgs>(progressController);
                binarization.Progress += binarizationProgress;

                try
                {
                    // convert image using the binarization algorithm
                    using (VintasoftImage binarizedImage = binarization.Execute(image))
                    {
                        // create images pixel map
                        ImageConverter.CreatePixelMap(binarizedImage, width, height, map);
                    }
                }
                finally
                {
                    binarization.Progress -= binarizationProgress;
                }
            }
            else
            {
                progressController.Start(1, image);

                // create images pixel map
                ImageConverter.CreatePixelMap(image, width, height, map);
            }

            // get width of strip
            int actualStripWidth = stripWidth;
            if (actualStripWidth == 0)
            {
                // automatically calculate strip width using image resolution
                actualStripWidth = (int)Math.Round(MaxParsingBlockWidth * (image.Resolution.Horizontal / 96.0));
            }

            {
                ImageOrthogonalOrientation orientation;
                double confidence;
                // get orientation of text projection
                GetTextProjectionOrientation(map, width, height, actualStripWidth, out orientation, out confidence, progressController);

                if (progressController.IsCanceled)
                    return false;

                if (Results != null)
                {
                    // Results are replaced, not appended, and locked after one entry.
                    Results.Clear();
                    Results.Add(new GetTextOrientationCommandResult(orientation, confidence));
                    Results.Lock();
                }

                // raise "progress finished" event
                progressController.Finish();
                // Always returns false because the image pixels are not changed.
                return false;
            }
        }

        /// <summary>
        /// Recognizes the text and returns an orientation of text projection (0/90/180/270 degrees).
        /// </summary>
        /// <param name="pixelMap">Pixel map of black and white image.</param>
        /// <param name="width">The width of the pixel map.</param>
        /// <param name="height">The height of the pixel map.</param>
        /// <param name="blockWidth">The block width.</param>
        /// <param name="orientation">The orientation of text projection.</param>
        /// <param name="confidence">The confidence of the orientation.</param>
        /// <param name="progressController">Progress controller.</param>
        void GetTextProjectionOrientation(
            bool[] pixelMap,
            int width,
            int height,
            int blockWidth,
            out ImageOrthogonalOrientation orientation,
            out double confidence,
            ActionProgressController progressController)
        {
            // set default return values
            orientation = ImageOrthogonalOrientation.Undefined;
            confidence = 0;

            // create vertical strips with the specified width
            List<ImageRegion> regions = new List<ImageRegion>();
            // Zero block height means each region is one strip covering the full height; regions
            // here are blockWidth wide.
            GetPageBlocks(height, width, 0, blockWidth, regions);

            // create horizontal strips with the specified height
            List<ImageRegion> vRegions = new List<ImageRegion>();
            // Zero block width means each region is one strip covering the full width; regions
            // here are blockWidth high, so actualStripWidth serves as both width and height.
            GetPageBlocks(height, width, blockWidth, 0, vRegions);

            // values of the horizontal text projection
            double hConfidence = 0, hWeight = 0;
            double hGood = 0, hBad = 0;
            // values of the vertical text projection
            double vConfidence = 0, vWeight = 0;
            double vGood = 0, vBad = 0;

            if (progressController != null)
                progressController.Start(regions.Count * vRegions.Count, pixelMap);

            int i;
            ImageRegion r;
            int[] heights;

            // process vertical strips
            for (i = 0; i < regions.Count; ++i)
            {
                if (progressController != null && !progressController.Next(true))
                    return;

                r = regions[i];

                heights = GetBlockProjectionHeights(pixelMap, width, r);

                // get an orientation of the text projection in the block 
                double blockConfidence, goodPolarity, badPolarity;
                GetPolarities(heights,
                    out blockConfidence, out goodPolarity, out badPolarity, true, r);

                // Weights this strip by the share of the page it covers, so narrow trailing strips
                // count less; for example a 100x3000 strip on a 2500x3000 page gets 0.04.
                double normFactor = (1.0 * r.Width / width) * ((1.0 * r.Height / height));
                hConfidence += normFactor * blockConfidence;
                hWeight += normFactor * blockConfidence * Math.Max(goodPolarity, badPolarity);

                hGood += normFactor * goodPolarity;
                hBad += normFactor * badPolarity;
            }

            // process horizontal strips
            for (i = 0; i < vRegions.Count; ++i)
            {
                if (progressController != null && !progressController.Next(true))
                    return;

                r = vRegions[i];

                if (r.X < 0 || r.Y < 0 || r.Right > width || r.Bottom > height)
                    throw new Exception();

                heights = GetBlockProjectionWidths(pixelMap, width, r);

                // get an orientation of the text projection in the block 
                double blockConfidence, goodPolarity, badPolarity;
                GetPolarities(heights,
                    out blockConfidence, out goodPolarity, out badPolarity, false, r);

                double normFactor = (1.0 * r.Width / width) * ((1.0 * r.Height / height));
                vConfidence += normFactor * blockConfidence;
                vWeight += normFactor * blockConfidence * Math.Max(goodPolarity, badPolarity);

                vGood += normFactor * goodPolarity;
                vBad += normFactor * badPolarity;
            }

            // get an orientation of the text projection of the image
            ImageOrthogonalOrientation outOrientation = ImageOrthogonalOrientation.Undefined;
            double secondaryMin = Math.Min(hWeight, vWeight);
            double secondaryMax = Math.Max(hWeight, vWeight);
            // Measures how strongly one projection direction dominates: 0 when horizontal and
            // vertical weights are equal, close to 1 when one of them is near zero. Both weights
            // being zero gives 0, so the orientation stays Undefined.
            double secondaryOrientationRate = secondaryMax == 0 ? 0 : 1 - secondaryMin / secondaryMax;
            // When neither direction dominates by more than this margin, the result stays
            // Undefined with zero confidence.
            if (secondaryOrientationRate > MinConfidenceForSecondaryOrientation)
            {
                bool isPrimary;
                double confPrimary, confSecondary;
                // Picks the direction whose confidence, scaled by its stronger polarity, is
                // larger. A tie goes to the horizontal branch.
                if (hConfidence * Math.Max(hGood, hBad) >= vConfidence * Math.Max(vGood, vBad))
                {
                    isPrimary = true;
                    confPrimary = hGood;
                    confSecondary = hBad;
                }
                else
                {
                    isPrimary = false;
                    confPrimary = vGood;
                    confSecondary = vBad;
                }
                double primaryMin = Math.Min(confPrimary, confSecondary);
                double primaryMax = Math.Max(confPrimary, confSecondary);
                // Confidence is the relative gap between the two polarities. For example, good 0.6
                // and bad 0.2 give 1 - 0.2/0.6 = 0.67.
                confidence = primaryMax == 0 ? 0 : 1 - primaryMin / primaryMax;
                if (confidence > minConfidence)
                {
                    // If the two polarities are exactly equal, no branch assigns a value, so the
                    // orientation stays Undefined even when the confidence passed.
                    if (confPrimary > confSecondary)
                        outOrientation = isPrimary ? ImageOrthogonalOrientation.Rotated0 : ImageOrthogonalOrientation.Rotated270;
                    else
                        if (confPrimary < confSecondary)
                            outOrientation = isPrimary ? ImageOrthogonalOrientation.Rotated180 : ImageOrthogonalOrientation.Rotated90;
                }
            }

            orientation = outOrientation;
        }

        void GetPolarities(
            int[] columnHeights,
            out double confidence,
            out double conf0,
            out double conf1,
            bool isHorizontal,
            ImageRegion r)
        {
            int projSize = columnHeights.Length;
            List<int> runBegin = new List<int>();
            List<int> runLength = new List<int>();

            // =============================================================
            //                          Part 1.
            // =============================================================
            // separate black columns

            // get histogram of column heights
            int[] histogram = GetHeightHistogram(columnHeights);

            // remove noise from column heights
            int noiseLevel = GetNoiseLevel(histogram);
            int numArtifactCols = 0;
            if (noiseLevel > 0)
                RemoveNoise(columnHeights, noiseLevel);

            // scan columns, looking for black strips
            int len = 0;
            for (int i = 0; i < projSize; ++i)
            {
                if (columnHeights[i] > 0)
                {
                    if (len == 0)
                        runBegin.Add(i);
                    len++;
                }
                else
                {
                    if (len > 0)
                    {
                        runLength.Add(len);
                        len = 0;
                    }
                }
            }
            if (len > 0)
            {
                runLength.Add(len);
                len = 0;
            }

            // check whether there exists at least one candidate
            if (runBegin.Count == 0)
            {
                runBegin.Clear();
                runLength.Clear();

                confidence = 0;
                conf0 = 0;
                conf1 = 0;

                return;
            }

            // =============================================================
            //                          Part 2.
            // =============================================================
            // compute polarities of black strips
            List<double> goodPolarities = new List<double>();
            List<double> badPolarities = new List<double>();
            List<int> goodWeights = new List<int>();
            List<int> badWeights = new List<int>();

            // compute left vs right weights when combining polarities
            long leftSum = 0L, rightSum = 0L;
            for (int r0 = 0; r0 < runBegin.Count; ++r0)
            {
                int idx0 = runBegin[r0];
                int len0 = runLength[r0];
                int idx1 = idx0 + len0;
                // Runs shorter than MinRunLength are skipped but still count in runBegin.Count, so
                // they lower the block confidence.
                if (len0 >= MinRunLength)
                {
                    int maxRun = 0;
                    for (int i = idx0; i < idx1; ++i)
                    {
                        if (maxRun < columnHeights[i])
                            maxRun = columnHeights[i];
                    }

                    double thresholdRun = maxRun * TextThreshold;
                    // Keeps only runs whose half-peak height is at least 0.65 of their length. For
                    // example, a run 20 long needs a peak of at least 26.
                    if (thresholdRun / len0 >= ArtifactThreshold)
                    {
                        int run0 = 0;
                        int it = idx0;
                        // The leading tail is the part of the run before the first column that
                        // reaches the threshold. Its summed heights form run0.
                        for (int j = idx0; j < idx1; ++j)
                        {
                            int col = columnHeights[j];
                            if (col >= thresholdRun)
                            {
                                it = j;
                                break;
                            }
                            run0 += col;
                        }

                        int run1 = 0;
                        int jt = idx1;
                        // The trailing tail is scanned from the run end; jt is exclusive, so
                        // it..jt-1 is the body.
                        for (int j = idx1 - 1; j >= idx0; --j)
                        {
                            int col = columnHeights[j];
                            if (col >= thresholdRun)
                            {
                                jt = j + 1;
                                break;
                            }
                            run1 += col;
                        }

                        // A run with no tails on either side gives no polarity and is dropped.
                        if (run0 + run1 > 0)
                        {
                            int sum = 0;
                            for (int j = it; j < jt; ++j)
                                sum += columnHeights[j];
                            // Tails must total less than 30% of the body mass. The body always
                            // contains a column at or above thresholdRun, which is greater than 0,
                            // so sum is positive here.
                            if ((double)(run0 + run1) / sum < SeparatedLettersThreshold)
                            {
                                bool hasAnyEvil = false;
                                for (int i = it; i < jt; ++i)
                                {
                                    // A body column below 30% of the threshold means a gap, as
                                    // with letters that are separate from each other, so the run
                                    // is rejected.
                                    if (columnHeights[i] < thresholdRun * SeparatedLettersThreshold)
                                    {
                                        hasAnyEvil = true;
                                        break;
                                    }
                                }

                                if (!hasAnyEvil)
                                {
                                    leftSum += run0;
                                    rightSum += run1;
                                    // Polarity ranges from -1 to 1: positive means the leading
                                    // tail is heavier, negative means the trailing tail is
                                    // heavier. Equal tails give 0 and fall into the bad branch.
                                    double polarity = 1.0 * (run0 - run1) / (run0 + run1);
                                    if (polarity > 0)
                                    {
                                        // A dominant tail below 5% of the run's total mass is
                                        // counted as an artifact rather than as a polarity sample.
                                        if (1.0 * run0 / (sum + run0 + run1) > 0.05)
                                        {
                                            goodPolarities.Add(polarity);
                                            goodWeights.Add(run0 + run1);
                                        }
                                        else
                                            numArtifactCols++;
                                    }
                                    else
                                        if (1.0 * run1 / (sum + run1 + run0) > 0.05)
                                        {
                                            badPolarities.Add(-polarity);
                                            badWeights.Add(run0 + run1);
                                        }
                                        else
                                            numArtifactCols++;
                                }
                            }
                        }
                    }
                }
            }

            // =============================================================
            //                          Part 3.
            // =============================================================
            // combine polarities

            if (goodPolarities.Count + badPolarities.Count == 0)
            {
                // clear column lengths and initial indexes
                runBegin.Clear();
                runLength.Clear();

                confidence = 0.0;
                conf0 = 0;
                conf1 = 0;

                return;
            }

            // Artifact runs are counted toward confidence even though they add no polarity sample.
            confidence = 1.0 * (goodPolarities.Count + badPolarities.Count + numArtifactCols) / runBegin.Count;
            // leftSum + rightSum is positive at this point, because every accepted run had run0 +
            // run1 > 0.
            double weightGood = 1.0 * leftSum / (leftSum + rightSum);
            double weightBad = 1.0 * rightSum / (leftSum + rightSum);

            // check whether there is enough data to make the right decision for "Good" direction
            if (goodPolarities.Count > 0)
            {
                conf0 = GetWeightedMean(goodPolarities, goodWeights) * weightGood;
            }
            else
            {
                conf0 = 0;
            }
            // check whether there is enough data to make the right decision for "Bad" direction
            if (badPolarities.Count > 0)
            {
                conf1 = GetWeightedMean(badPolarities, badWeights) * weightBad;
            }
            else
            {
                conf1 = 0.0;
            }

            goodPolarities.Clear();
            badPolarities.Clear();
            goodWeights.Clear();
            badWeights.Clear();
        }

        int[] GetHeightHistogram(int[] projection)
        {
            int projSize = projection.Length;

            // Requires a non-empty projection, otherwise projection[0] throws. Heights are
            // non-negative, so they can be used as histogram indexes.
            int maxColHeight = projection[0];
            for (int i = 1; i < projSize; i++)
            {
                if (maxColHeight < projection[i])
                    maxColHeight = projection[i];
            }

            int[] histogram = new int[maxColHeight + 1];

            for (int j = 0; j < projSize; j++)
            {
                histogram[projection[j]]++;
            }

            return histogram;
        }

        int GetNoiseLevel(int[] histogram)
        {
            int numBlackCols = histogram.Length;
            // The histogram length is the maximum height + 1, so a value below 2 means every
            // column is empty.
            if (numBlackCols < 2)
                return 0;

            int test10pct = (int)Math.Round(numBlackCols * 0.1);
            int firstMinIndex = 0;
            for (int histIndex = 1; histIndex < test10pct; histIndex++)
            {
                if (histogram[histIndex] > histogram[histIndex - 1] &&
                    histogram[histIndex] > histogram[histIndex - 1])
                {
                    // Places the noise level just past the first rise in the histogram, plus a 2%
                    // margin of the height range.
                    firstMinIndex = histIndex + (int)Math.Round(numBlackCols * 0.02);
                    break;
                }
            }

            int firstMinSum = 0;
            int totalSum = 0;
            for (int histIndex = 1; histIndex < numBlackCols; histIndex++)
            {
                totalSum += histogram[histIndex];
                if (histIndex <= firstMinIndex)
                {
                    firstMinSum += histogram[histIndex];
                }
            }

            // totalSum excludes index 0. When every column has height 0 or 1 and the first rise is
            // not found, totalSum can still be nonzero, but if it is 0 this division gives NaN and
            // the method returns 0.
            if ((1.0 * firstMinSum) / totalSum > 0.15)
                return firstMinIndex;

            return 0;
        }

        void RemoveNoise(int[] columnHeights, int noiseLevel)
        {
            int arrayCount = columnHeights.Length;
            for (int i = 0; i < arrayCount; i++)
            {
                // Clamps at zero so that noisy short columns become gaps between runs.
                columnHeights[i] = Math.Max(columnHeights[i] - noiseLevel, 0);
            }
        }

        static void GetPageBlocks(int height, int width, int blockHeight, int blockWidth, List<ImageRegion> regions)
        {
            if (blockHeight == 0)
                blockHeight = height;
            if (blockWidth == 0)
                blockWidth = width;

            for (int y = 0; y < height; )
            {
                int itemHeight = Math.Min(blockHeight, height - y);

                for (int x = 0; x < width; )
                {
                    int itemWidth = Math.Min(blockWidth, width - x);
                    regions.Add(new ImageRegion(x, y, itemWidth, itemHeight));

                    x += itemWidth;
                }

                y += itemHeight;
            }
        }

        static int[] GetBlockProjectionHeights(
            bool[] pixelMap,
            int w, ImageRegion r)
        {
            int h = r.Height;
            int d = r.Width;
            // Despite the name, this returns one count per row: the black pixels across the
            // region's width.
            int[] columnHeights = new int[h];
            int offset = r.Y * w + r.X;
            for (int i = 0; i < h; i++)
            {
                int sum = 0;
                for (int j = 0; j < d; j++)
                {
                    if (pixelMap[offset + j])
                        sum++;
                }
                columnHeights[i] = sum;
                offset += w;
            }

            return columnHeights;
        }
        static int[] GetBlockProjectionWidths(
            bool[] pixelMap,
            int w, ImageRegion r)
        {
            int h = r.Height;
            int d = r.Width;
            // Returns one count per column: the black pixels down the region's height.
            int[] columnWidths = new int[d];
            int offset = r.Y * w + r.X;
            for (int i = 0; i < h; i++)
            {
                for (int j = 0; j < d; j++)
                {
                    if (pixelMap[offset + j])
                        columnWidths[j]++;
                }
                offset += w;
            }

            return columnWidths;
        }

        static double GetWeightedMean(IList<double> dataset, IList<int> datasetWeights)
        {
            int size = dataset.Count;

            if (size == 0)
                throw new ArgumentException();

            double result = 0;
            int weightSum = 0;
            for (int i = 0; i < size; i++)
            {
                result += dataset[i] * datasetWeights[i];
                weightSum += datasetWeights[i];
            }
            // weightSum must be nonzero; every weight added by the callers is run0 + run1, which
            // is greater than 0.
            return result / weightSum;
        }

        void ForwardProgress(object sender, ProgressEventArgs e)
        {
            // raise progress event
            if (!RaiseProgress(e.Progress, e.CanCancel))
                e.Cancel = true;
        }

        #endregion

    }

    #region Enums

    /// <summary>
    /// Specifies the orientation of the image.
    /// </summary>
    public enum ImageOrthogonalOrientation
    {
        /// <summary>
        /// Rotation angle of the image is 0 degree.
        /// </summary>
        Rotated0,
        /// <summary>
        /// Rotation angle of the image is 90 degree.
        /// </summary>
        Rotated90,
        /// <summary>
        /// Rotation angle of the image is 180 degree.
        /// </summary>
        Rotated180,
        /// <summary>
        /// Rotation angle of the image is 270 degree.
        /// </summary>
        Rotated270,
        /// <summary>
        /// Rotation angle of the image is undefined.
        /// </summary>
        Undefined
    }

    #endregion

}
