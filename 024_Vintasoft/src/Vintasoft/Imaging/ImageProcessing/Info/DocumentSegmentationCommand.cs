using System;
using System.Collections.Generic;
using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Info
{

    /// <summary>
    /// Divides a document image into text, line, picture and other regions.
    /// </summary>
    [System.ComponentModel.LicenseProvider(
        typeof(VintasoftLicenseProvider))]
    public class DocumentSegmentationCommand : ProcessingCommandBase
    {

        #region Constants

        /// <summary>
        /// Minium pixel intensity.
        /// </summary>
        private const byte BLACK_INTENSITY = 0;

        /// <summary>
        /// Maximum pixel intensity.
        /// </summary>
        private const byte WHITE_INTENSITY = 255;

        /// <summary>
        /// Maximum ratio between the frequency ratios of two neighbour page regions.
        /// </summary>
        private const int MAX_SPACE = 64;

        /// <summary>
        /// The ratio of text line height to space between text lines (0-1).
        /// </summary>
        private const double TEXT_LINE_HEIGHT_TO_SPACE_RATIO = 0.5;

        /// <summary>
        /// Allowed ratio of the lowest baseline offset to the highest baseline offset (0-1).
        /// </summary>
        private const double BASE_LINE_ALLOWED_DELTA = 0.1;

        /// <summary>
        /// Ratio of the maximal line thickness to the region width (0-1).
        /// </summary>
        private const double TEXT_LINE_BLANK_THICKNESS_ALLOWED_DELTA = 0.01;

        /// <summary>
        /// Minimal allowed height, in pixels, of the text line.
        /// </summary>
        private const int MIN_TEXT_LINE_HEIGHT = 1;

        /// <summary>
        /// Minimal color switch count of an image line in a page region.
        /// </summary>
        private const int VERICAL_LINE_WIDTH = 3;

        /// <summary>
        /// The ratio of a sanding area to the width of an image.
        /// </summary>
        private const double SANDING_AREA_RATIO = 0.3;

        #endregion



        #region Fields

        /// <summary>
        /// Flag indicating that the background operation is cancelled (or cancelling now).
        /// </summary>
        bool cancelled = false;

        /// <summary>
        /// Supported pixel formats.
        /// </summary>
        static System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> supportedPixelFormats;

        /// <summary>
        /// Depth value.
        /// </summary>
        int depth;

        /// <summary>
        /// Border size, in pixels, of each region.
        /// </summary>
        int borderSize = 1;

        /// <summary>
        /// Minimal height, in pixels, of the text line.
        /// </summary>
        int minTextLineHeight = 6;

        /// <summary>
        /// List of page regions.
        /// </summary>
        System.Collections.Generic.List<ImageRegion> regions = new System.Collections.Generic.List<ImageRegion>();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes the <see cref="DocumentSegmentationCommand"/> class.
        /// </summary>
        static DocumentSegmentationCommand()
        {
            System.Collections.Generic.List<PixelFormat> supportedPixelFormatsList = new System.Collections.Generic.List<PixelFormat>();
            supportedPixelFormatsList.Add(PixelFormat.Indexed1);
            supportedPixelFormatsList.Add(PixelFormat.BlackWhite);
            supportedPixelFormatsList.Add(PixelFormat.Indexed4);
            supportedPixelFormatsList.Add(PixelFormat.Indexed8);
            supportedPixelFormatsList.Add(PixelFormat.Gray8);
            supportedPixelFormatsList.Add(PixelFormat.Gray16);
            supportedPixelFormatsList.Add(PixelFormat.Bgr24);
            supportedPixelFormatsList.Add(PixelFormat.Bgr48);
            supportedPixelFormatsList.Add(PixelFormat.Bgr32);
            supportedPixelFormatsList.Add(PixelFormat.Bgra32);
            supportedPixelFormatsList.Add(PixelFormat.Bgra64);
            supportedPixelFormats = supportedPixelFormatsList.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentSegmentationCommand"/> class.
        /// </summary>
        public DocumentSegmentationCommand()
        {
            System.ComponentModel.LicenseManager.Validate(GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText1052Len42();
            }
        }

        /// <summary>
        /// Gets pixel formats that is supported by this command.
        /// </summary>
        public override System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this image processing command can modify the pixel data of an
        /// image.
        /// </summary>
        public override bool CanModifyImage
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets border size, in pixels, of each region.
        /// </summary>
        [System.ComponentModel.DefaultValue(1)]
        [System.ComponentModel.Description("Border size of each image region.")]
        public int BorderSize
        {
            get
            {
                return borderSize;
            }
            set
            {
                // Negative sizes are clamped to 0, which disables borders.
                if (value < 0)
                    borderSize = 0;
                else
                    borderSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum height, in pixels, of the text line.
        /// </summary>
        [System.ComponentModel.Description("Minimal height, in pixels, of the text line.")]
        [System.ComponentModel.DefaultValue(6)]
        public int MinTextLineHeight
        {
            get
            {
                return minTextLineHeight;
            }
            set
            {
                // This is clamped to at least 1 pixel. The value also serves as the minimum line
                // spacing and the minimum band height.
                if (value < MIN_TEXT_LINE_HEIGHT)
                    minTextLineHeight = MIN_TEXT_LINE_HEIGHT;
                else
                    minTextLineHeight = value;
            }
        }

        /// <summary>
        /// Gets a list of page regions.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Collections.ObjectModel.ReadOnlyCollection<ImageRegion> Regions
        {
            get
            {
                // Each call wraps the current list. Processing replaces the list, so an earlier
                // wrapper keeps the older regions.
                return regions.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the depth.
        /// </summary>
        internal int Depth
        {
            get
            {
                return depth;
            }
            set
            {
                depth = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of output image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>
        /// The pixel format of output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            DocumentSegmentationCommand result = new DocumentSegmentationCommand();
            result.IsNested = IsNested;
            // The same Results collection is shared with the clone, not copied.
            result.Results = Results;
            result.BorderSize = BorderSize;
            result.MinTextLineHeight = MinTextLineHeight;
            return result;
        }

        /// <summary>
        /// Processes a specified image in place.
        /// </summary>
        /// <param name="image">Source image.</param>
        /// <returns>
        /// <b>False</b> - image processing is successfully completed;<br />
        /// <b>True</b> - image processing is canceled.
        /// </returns>
        protected override bool ProcessImageInPlace(
            VintasoftImage image)
        {
            int width = image.Width;
            int height = image.Height;
            bool[] bits = new bool[width * height];

            cancelled = false;
            bool regionsCancelled;
            System.Collections.Generic.List<ImageRegion> newRegions;
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                    // fill bool[] by image data
                    MaskExtractor.FillMaskFromImage(image, width, height, bits);

                    // create the list of page regions
                    newRegions = CreateRegions(bits, width, height, 0, 100, out regionsCancelled);
                    if (regionsCancelled)
                        return false;
                    regions = newRegions;
                    break;

                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                case PixelFormat.Gray16:
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    {
                        ChangePixelFormatToBlackWhiteCommand c = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Adaptive);
                        // This is a nested command, so its progress is forwarded through
                        // c_Progress instead of being reported on its own.
                        c.IsNested = true;
                        c.Progress += new EventHandler<ImageProcessingProgressEventArgs>(c_Progress);
                        c.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(c_Canceled);
                        using (VintasoftImage binarizedImage = c.Execute(image))
                        {
                            // On cancellation during binarization, this returns before regions or
                            // Results are updated.
                            if (cancelled)
                                return false;

                            // fill bool[] by binarizedImage data
                            MaskExtractor.FillMaskFromImage(binarizedImage, width, height, bits);
                        }

                        // create the list of page regions
                        newRegions = CreateRegions(bits, width, height, 50, 100, out regionsCancelled);
                        if (regionsCancelled)
                            return false;
                        regions = newRegions;
                        break;
                    }
            }

            // create results
            if (Results != null)
                Results.Add(new DocumentSegmentationCommandResult(regions));

            return false;
        }

        #region Segmentation algorithm

        /// <summary>
        /// Creates a list of page regions using image data (1 - black pixel, 0 - white pixel).
        /// </summary>
        /// <param name="pixels">Image data (1 - black pixel, 0 - white pixel).</param>
        /// <param name="width">Width of image on which the regions are generated.</param>
        /// <param name="height">Height of image on which the regions are generated.</param>
        /// <param name="startProgress">Start progress value.</param>
        /// <param name="endProgress">End progress value.</param>
        /// <param name="cancelled">Flag indicating that the operation is cancelled.</param>
        /// <returns>
        /// List of page regions.
        /// </returns>
        private System.Collections.Generic.List<ImageRegion> CreateRegions(
            bool[] pixels, int width, int height, int startProgress, int endProgress,  out bool cancelled)
        {
            // create a region of whole image
            LabeledRegion rootRegion = new LabeledRegion(0, 0, width, height);
            cancelled = false;

            // create a list of regions containing page objects
            System.Collections.Generic.List<LabeledRegion> imageRegions = CreateRegions(rootRegion,
                pixels, width, startProgress, endProgress, out cancelled);
            // A cancelled run yields an empty list.
            if (cancelled)
                return new System.Collections.Generic.List<ImageRegion>();

            int regionCount = imageRegions.Count;
            // Borders are added after segmentation so they do not affect the spacing and gap
            // measurements. Regions may then overlap.
            if (borderSize > 0)
            {
                // for each region
                for (int i = 0; i < regionCount; i++)
                {
                    LabeledRegion region = imageRegions[i];
                    // set borders to region
                    LabeledRegion imageRegionWithBorder = CreateImageRegionWithBorder(region,
                        borderSize, width, height);
                    imageRegions[i] = imageRegionWithBorder;
                }
            }

            System.Collections.Generic.List<ImageRegion> resultList = new System.Collections.Generic.List<ImageRegion>();
            for (int i = 0; i < regionCount; i++)
                resultList.Add(imageRegions[i]);

            imageRegions.Clear();

            // sort regions
            resultList.Sort(new RegionOrderComparer());

            return resultList;
        }

        /// <summary>
        /// Creates a list of page regions using image data (1 - black pixel, 0 - white pixel).
        /// </summary>
        /// <param name="region">Parent region for new regions.</param>
        /// <param name="pixels">Image data (1 - black pixel, 0 - white pixel).</param>
        /// <param name="width">Width of image on which the regions are generated.</param>
        /// <param name="startProgress">Start progress value.</param>
        /// <param name="endProgress">End progress value.</param>
        /// <param name="cancelled">Flag indicating that the operation is cancelled.</param>
        /// <returns>
        /// List of page regions.
        /// </returns>
        private System.Collections.Generic.List<LabeledRegion> CreateRegions(
            ImageRegion region, bool[] pixels, int width, int startProgress, int endProgress,
            out bool cancelled)
        {
            int totalProgress = endProgress - startProgress;
            // progress ratio of page area detection
            int pageAreaProgress = startProgress;
            // progress ratio of page object detection
            int pageObjectsProgress = (int)(startProgress + 0.4 * totalProgress);
            // detect page areas
            System.Collections.Generic.List<LabeledRegion> pageAreas = CreatePageAreas(
                region, pixels, width, pageAreaProgress, pageObjectsProgress, out cancelled);
            if (cancelled)
                return null;

            // for each page area, extract the page object and create list of page regions
            System.Collections.Generic.List<LabeledRegion> result = new System.Collections.Generic.List<LabeledRegion>();
            int pageAreaCount = pageAreas.Count;
            int pageObjectsProgress2 = pageObjectsProgress;
            int progress1 = (int)(pageObjectsProgress + 0.1 * totalProgress);
            int totalPageObjectsProgress = progress1 - pageObjectsProgress2;
            // With no page areas this divides by zero and gives a non-finite step, but the loop
            // below then runs zero times, so the step is never used.
            double pageObjectsProgressStep = (double)totalPageObjectsProgress / pageAreaCount;
            for (int j = 0; j < pageAreaCount; j++)
            {
                int progress2Page = (int)(pageObjectsProgress2 + j * pageObjectsProgressStep);
                int progress3Page = (int)(progress2Page + pageObjectsProgressStep);
                // create regions of page objects on the page area
                System.Collections.Generic.List<LabeledRegion> pageRegions = CreateColumnRegions(
                    pageAreas[j], pixels, width, progress2Page, progress3Page, out cancelled);
                if (cancelled)
                    return null;

                result.AddRange(pageRegions);
            }
            pageAreas.Clear();

            // if page objects not found
            int resultCount = result.Count;
            if (resultCount == 0)
                return result;

            // if page object equal to image region
            if (resultCount == 1 &&
                result[0].X == region.X && result[0].Y == region.Y &&
                result[0].Width == region.Width && result[0].Height == region.Height)
            {
                // match page object type
                MatchPageObjectType(result[0], pixels, width);
                return result;
            }

            int progress2 = progress1;
            int progress3 = endProgress;
            int totalProgress2 = progress3 - progress2;
            pageObjectsProgressStep = (double)totalProgress2 / resultCount;

            List<LabeledRegion> sortedResult = new List<LabeledRegion>();
            for (int i = 0; i < result.Count; i++)
            {
                int progress2Object = (int)(progress2 + i * pageObjectsProgressStep);
                int progress3Object = (int)(progress2Object + pageObjectsProgressStep);
                // create regions of page objects of page object
                System.Collections.Generic.List<LabeledRegion> objectRegions = CreateRegions(
                    result[i], pixels, width, progress2Object, progress3Object, out cancelled);
                if (cancelled)
                    return null;

                sortedResult.AddRange(objectRegions);
            }
            result.Clear();

            return sortedResult;
        }

        /// <summary>
        /// Creates a list of page areas using image data (1 - black pixel, 0 - white pixel).
        /// </summary>
        /// <param name="region">Parent region for new regions.</param>
        /// <param name="pixels">Image data (1 - black pixel, 0 - white pixel).</param>
        /// <param name="width">Width of image on which the regions are generated.</param>
        /// <param name="startProgress">Progress value which means that the process is started.</param>
        /// <param name="endProgress">Progress value which means that the process is finished.</param>
        /// <param name="cancelled">Flag which indicates that the loading operation is canceled.</param>
        /// <returns>
        /// List of page regions.
        /// </returns>
        private System.Collections.Generic.List<LabeledRegion> CreatePageAreas(
            ImageRegion region, bool[] pixels, int width, int startProgress, int endProgress, out bool cancelled)
        {
            cancelled = false;

            int height = region.Height;
            int top = region.Y;
            int bottom = region.Bottom;
            int left = region.X;
            int right = region.Right;

            // Color switch frequency of each horizontal image line (how often black color becomes white and back on each horizontal line)
            int[] colorSwitchFrequency = new int[height];
            // Count of black pixels of each horizontal image line
            int[] blacknessFrequency = new int[height];
            // Ratio of the black pixel count to the color switch frequency of each horizontal line
            int[] frequencyRatio = new int[height];


            int totalProgress = endProgress - startProgress;
            int progress = startProgress;
            int progress2 = (int)(startProgress + 0.2 * totalProgress);
            int v_progress = progress2 - progress;
            // The 20% of progress for row scanning is spread evenly across the rows of the region.
            float iterProgress = (float)v_progress / (bottom - top);
            float percen = progress;

            // loop
            for (int y = top; y < bottom; y++)
            {
                int yWidth = y * width;

                bool colorOfPreviousPixel = pixels[yWidth + left];
                int pixelStatus;
                if (colorOfPreviousPixel)
                    pixelStatus = 1;
                else
                    pixelStatus = 0;

                // Switch frequency of current horizontal image line
                int switchFrequency = 0;
                for (int x = left + 1; x < right; x++)
                {
                    bool colorOfCurrentPixel = pixels[yWidth + x];

                    // Change number of times on which white color changes to black and back.
                    if (colorOfCurrentPixel != colorOfPreviousPixel)
                        switchFrequency++;

                    // Count black pixels.
                    if (colorOfCurrentPixel)
                        pixelStatus++;

                    colorOfPreviousPixel = colorOfCurrentPixel;
                }

                colorSwitchFrequency[y - top] = switchFrequency;
                blacknessFrequency[y - top] = pixelStatus;
                // Integer ratio of black pixels to colour switches, doubled so short runs still
                // give a non-zero value. For example, 40 black pixels and 8 switches give 2*40/8 =
                // 10, while 3 black pixels and 8 switches give 0. A row with no switches gets 0,
                // which also keeps a solid black or solid white row from dividing by zero.
                frequencyRatio[y - top] = (switchFrequency == 0) ? 0 : (2 * pixelStatus / switchFrequency);

                percen = percen + iterProgress;
                if (!RaiseProgress(percen, true))
                {
                    cancelled = true;
                    return null;
                }
            }

            progress = (int)(startProgress + 0.2 * totalProgress);
            progress2 = endProgress;
            // Line areas are only trimmed to their black rows; they are never split into text
            // again.
            switch (region.Type)
            {
                case ImageRegionType.Line:
                    return CreateLineRegions(region, blacknessFrequency, progress, progress2, out cancelled);

                default:
                    return CreatePageAreas(region, colorSwitchFrequency,
                        blacknessFrequency, frequencyRatio, progress, progress2, out cancelled);
            }
        }

        /// <summary>
        /// Creates a list of page areas using region and "image matrix" data.
        /// </summary>
        /// <param name="region">Parent region for new regions.</param>
        /// <param name="colorSwitchFrequency">Color switch frequency of each horizontal image line (how often black color becomes white and back on each horizontal line).</param>
        /// <param name="blacknessFrequency">Count of black pixels of each horizontal image line.</param>
        /// <param name="frequencyRatio">Ratio of the black pixel count to the color switch frequency of each horizontal image line.</param>
        /// <param name="startProgress">Progress value which means that the process is started.</param>
        /// <param name="endProgress">Progress value which means that the process is finished.</param>
        /// <param name="cancelled">Flag which indicates that the loading operation is canceled.</param>
        /// <returns>
        /// List of page regions.
        /// </returns>
        private System.Collections.Generic.List<LabeledRegion> CreatePageAreas(
            ImageRegion region,
            int[] colorSwitchFrequency, int[] blacknessFrequency, int[] frequencyRatio,
            int startProgress, int endProgress, out bool cancelled)
        {
            cancelled = false;

            int totalProgress = endProgress - startProgress;
            float percen = startProgress;
            if (!RaiseProgress(percen, true))
            {
                cancelled = true;
                return null;
            }

            System.Collections.Generic.List<LabeledRegion> pageAreas = new System.Collections.Generic.List<LabeledRegion>();

            int regionHeight = region.Height;
            int regionWidth = region.Width;

            int top = region.Y;
            int left = region.X;
            // eliminates peak elements
            for (int i = 1; i < regionHeight - 1; i++)
            {
                // A row counts as a spike only if it has over 100 switches and more than 100 times
                // the switches of each neighbour. Such a row is zeroed so a lone noisy scan line
                // does not form a band. For example, neighbours with 1 switch and a row with 150
                // switches zero the row. If a neighbour has 0 switches, any row with over 100
                // switches qualifies. The first and last rows are never tested.
                if (colorSwitchFrequency[i] > 100 &&
                    colorSwitchFrequency[i] > (colorSwitchFrequency[i - 1] * 100) &&
                    colorSwitchFrequency[i] > (colorSwitchFrequency[i + 1] * 100))
                    colorSwitchFrequency[i] = 0;
            }
            percen = (float)(startProgress + 0.1 * totalProgress);

            if (!RaiseProgress(percen, true))
            {
                cancelled = true;
                return null;
            }

            // line pair detected.
            System.Collections.Generic.List<int> lineStart = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> lineEnd = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<bool> lineRegion = new System.Collections.Generic.List<bool>();
            // detect line pair.
            DetectLines(colorSwitchFrequency, blacknessFrequency, regionWidth, VERICAL_LINE_WIDTH, minTextLineHeight, lineStart, lineEnd, lineRegion);

            // if not detected any page areas
            if (lineStart.Count == 0)
            {
                cancelled = false;
                return new System.Collections.Generic.List<LabeledRegion>();
            }

            percen = (float)(startProgress + 0.2 * totalProgress);
            if (!RaiseProgress(percen, true))
            {
                cancelled = true;
                return null;
            }

            // pair of threashold
            System.Collections.Generic.List<int> thresholdStartList = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> thresholdEndList = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<bool> thresholdRegionList = new System.Collections.Generic.List<bool>();

            // detect threashold
            DetectThresshold(lineStart, lineEnd, lineRegion,
                colorSwitchFrequency, blacknessFrequency, frequencyRatio, regionWidth, 1.4,
                thresholdStartList, thresholdEndList, thresholdRegionList);

            percen = (float)(startProgress + 0.3 * totalProgress);
            if (!RaiseProgress(percen, true))
            {
                cancelled = true;
                return null;
            }

            /*
             * generate regions
             */
            int regionsCount = thresholdStartList.Count;
            int minLineSpacing = minTextLineHeight;

            percen = (float)(startProgress + 0.3 * totalProgress);
            float progressStep = (regionsCount == 0) ? 0 : (float)(0.7 * totalProgress / regionsCount);

            for (int i = 0; i < regionsCount; i++)
            {
                int lineStartValue = thresholdStartList[i];
                int lineEndValue = thresholdEndList[i];

                int length = lineEndValue - lineStartValue;
                if (thresholdRegionList[i])
                {
                    // line
                    LabeledRegion regionTemp = new LabeledRegion(left, top + lineStartValue, regionWidth, lineEndValue - lineStartValue);
                    regionTemp.Type = ImageRegionType.Line;
                    pageAreas.Add(regionTemp);
                }
                else if (length >= minTextLineHeight)
                {
                    // text block
                    // find the threshold of color switch frequency in the page area
                    int histogramLength;
                    int[] histogram = ThresholdFinder.BuildHistogram(colorSwitchFrequency, lineStartValue, lineEndValue, out histogramLength);
                    int switchThreshold = ThresholdFinder.OtsuThreshold(histogram, histogramLength);
                    int leftBound = 0;
                    int totalWhitness = 0;
                    int totalChangesFrequency = 0;
                    int rightBound = 0;
                    // This starts at 1 so that a band on the very first row is still recorded;
                    // that band then adds 1 to totalBlackness.
                    int gapLength = 1;
                    int totalBlackness = 0;
                    int verticalLinesContainingTextColor = 0;
                    // identify the horizontal lines that contain text
                    System.Collections.Generic.List<int> blablaness = new System.Collections.Generic.List<int>();
                    System.Collections.Generic.List<int> tThickness = new System.Collections.Generic.List<int>();

                    // This walks the rows of the area, measuring text bands, where leftBound holds
                    // the current band height, and the gaps between them, where gapLength holds
                    // the gap height. blablaness collects each band's start row and tThickness its
                    // height, kept in the same order.
                    for (int j = lineStartValue; j < lineEndValue; j++)
                    {
                        if (colorSwitchFrequency[j] > switchThreshold)
                        {
                            if (gapLength > 0)
                            {
                                blablaness.Add(j);

                                // totalBlackness sums the gap before each band. Divided by the
                                // band count, it gives the Score (mean gap) used for column
                                // splitting.
                                totalBlackness += gapLength;
                                verticalLinesContainingTextColor++;
                                gapLength = 0;
                            }

                            leftBound++;
                        }
                        else
                        {
                            if (leftBound > 0)
                            {
                                tThickness.Add(leftBound);

                                totalChangesFrequency++;
                                // Only bands at least minTextLineHeight tall feed the average
                                // height th. Shorter bands are still kept in tThickness.
                                if (leftBound >= minTextLineHeight)
                                {
                                    totalWhitness += leftBound;
                                    rightBound++;
                                }

                                leftBound = 0;
                            }

                            gapLength++;
                        }
                    }

                    // This closes a band that reaches lineEndValue.
                    if (leftBound > 0)
                    {
                        tThickness.Add(leftBound);
                        totalChangesFrequency++;

                        if (leftBound >= minTextLineHeight)
                        {
                            totalWhitness += leftBound;
                            rightBound++;
                        }
                    }


                    System.Collections.Generic.List<int> blablaness2 = new System.Collections.Generic.List<int>();
                    System.Collections.Generic.List<int> averageThicknessAccrodingToFrequency = new System.Collections.Generic.List<int>();
                    System.Collections.Generic.List<int> averageThicknessAccrodingToFrequencyCount = new System.Collections.Generic.List<int>();

                    /*
                     * Emptiness analysis
                     */
                    if (rightBound == 0)
                    {
                        // area without text lines
                        LabeledRegion regionTemp = new LabeledRegion(left, top + lineStartValue, regionWidth, lineEndValue - lineStartValue);
                        regionTemp.Type = ImageRegionType.Other;
                        pageAreas.Add(regionTemp);
                    } // end of emptiness analysis
                    else
                    {
                        // analyze the text lines of the page area
                        int th = (int)Math.Round((double)totalWhitness / rightBound);
                        double allowedDelta1 = TEXT_LINE_HEIGHT_TO_SPACE_RATIO;
                        int totalChangesFrequency2 = (int)Math.Round(allowedDelta1 * th);
                        double allowedDelta2 = 1.1;
                        int totalChangesFrequency3 = (int)Math.Round(allowedDelta2 * th);
                        // gap analysis
                        int index = 0;
                        while (index < totalChangesFrequency)
                        {
                            int startValue;
                            int currentThicknessDuration;
                            // A band more than the lower tolerance thinner than th may be a line
                            // split into pieces. Following bands that end before start + th +
                            // upper tolerance are absorbed into it. The merged span counts as one
                            // line only if it comes within the lower tolerance of th.
                            if (th - tThickness[index] > totalChangesFrequency2)
                            {
                                startValue = blablaness[index];
                                while (index < totalChangesFrequency - 1 &&
                                    blablaness[index + 1] + tThickness[index + 1] < (startValue + th + totalChangesFrequency3))
                                    index++;
                                // This is always true after the inner loop, so the index always
                                // advances and the outer loop ends.
                                if (index < totalChangesFrequency)
                                {
                                    currentThicknessDuration = blablaness[index] + tThickness[index] - startValue;
                                    if ((th - currentThicknessDuration) < totalChangesFrequency2)
                                    {
                                        // The stored value is the band's middle row. Spacing
                                        // between lines is measured between these middles.
                                        blablaness2.Add(startValue + (currentThicknessDuration >> 1));
                                        averageThicknessAccrodingToFrequency.Add(startValue);
                                        averageThicknessAccrodingToFrequencyCount.Add(currentThicknessDuration);
                                    }
                                    index++;
                                }
                            }
                            else if (tThickness[index] - th > totalChangesFrequency3)
                            {
                                index++;
                            }
                            else
                            {
                                int currentBlackness = blablaness[index];
                                blablaness2.Add(currentBlackness + (tThickness[index] >> 1));
                                averageThicknessAccrodingToFrequency.Add(currentBlackness);
                                averageThicknessAccrodingToFrequencyCount.Add(tThickness[index]);
                                index++;
                            }
                        }

                        int modeOfBlanknessAverage;
                        // identify the average page text line spacing
                        int count2 = averageThicknessAccrodingToFrequencyCount.Count;
                        // With one line, its height stands in for line spacing.
                        if (count2 == 1)
                        {
                            modeOfBlanknessAverage = averageThicknessAccrodingToFrequencyCount[0];
                        }
                        else
                        {
                            // With no accepted line, this area adds no region at all, not even
                            // Other, and the loop moves to the next area.
                            if (count2 <= 1)
                                continue;

                            /*
                            * line spacing analysis
                            */
                            System.Collections.Generic.List<int> blankness = new System.Collections.Generic.List<int>();
                            System.Collections.Generic.List<int> blanknessFrequency = new System.Collections.Generic.List<int>();
                            // blankness holds the distinct line spacings found and
                            // blanknessFrequency how often each occurs. index2 points at the
                            // spacing that matched last.
                            blankness.Add(blablaness2[1] - blablaness2[0]);
                            blanknessFrequency.Add(1);
                            int i2 = 2;
                            int index2 = 0;
                            while (i2 < blablaness2.Count)
                            {
                                int currentBlacknessChange = blablaness2[i2] - blablaness2[i2 - 1];
                                int ll = blankness[index2];
                                // A line closer than minLineSpacing to the previous one is dropped
                                // from all three parallel lists. i2 is not advanced, so the next
                                // line moves into this slot.
                                if (currentBlacknessChange < minLineSpacing)
                                {
                                    blablaness2.RemoveAt(i2);
                                    averageThicknessAccrodingToFrequency.RemoveAt(i2);
                                    averageThicknessAccrodingToFrequencyCount.RemoveAt(i2);
                                }
                                else
                                {
                                    // A spacing matches when it is within 10% of a known spacing.
                                    // For example, for 20, spacings of 18 to 22 match.
                                    if (Math.Abs(currentBlacknessChange - ll) > ll * BASE_LINE_ALLOWED_DELTA)
                                    {
                                        // length doesn't match the current spacing
                                        bool addFlag = false;
                                        for (int index3 = 0; index3 < blankness.Count; index3++)
                                        {
                                            if (Math.Abs(currentBlacknessChange - blankness[index3]) <= blankness[index3] * BASE_LINE_ALLOWED_DELTA)
                                            {
                                                addFlag = true;
                                                index2 = index3;
                                                blanknessFrequency[index3]++;
                                                break;
                                            }
                                        }
                                        if (!addFlag)
                                        {
                                            // look for a missed text line between two detected lines
                                            int blacknessChange3 = blablaness2[i2 - 1];
                                            for (int index3 = 0; index3 < blankness.Count; index3++)
                                            {
                                                int lengthOfCurrentBlackness = blankness[index3];
                                                // A spacing over twice a known spacing may hide an
                                                // undetected line. Its expected middle is probed one
                                                // known spacing below the previous line.
                                                if (lengthOfCurrentBlackness < currentBlacknessChange / 2)
                                                {
                                                    int measurement = blacknessChange3 + lengthOfCurrentBlackness;
                                                    int blacknessBasedOnCurrentLength = colorSwitchFrequency[measurement];
                                                    if (blacknessBasedOnCurrentLength > 0)
                                                    {
                                                        // examine whether there is a gap around the measured line
                                                        int blacknessBasedOnLeft = colorSwitchFrequency[blacknessChange3 + lengthOfCurrentBlackness / 2];
                                                        int blacknessBasedOnRight = colorSwitchFrequency[blacknessChange3 + 3 * lengthOfCurrentBlackness / 2];

                                                        // The probed row must have switches, and the rows
                                                        // half a spacing above and below must have fewer
                                                        // than half as many. This is taken as a line
                                                        // standing between gaps.
                                                        if (blacknessBasedOnLeft < blacknessBasedOnCurrentLength / 2 &&
                                                            blacknessBasedOnRight < blacknessBasedOnCurrentLength / 2)
                                                        {
                                                            // The edge threshold weights the centre twice. For
                                                            // example, sides 2 and 4 with centre 20 give (2 + 4
                                                            // + 40) / 4 = 11. The line grows up and down while
                                                            // rows stay above it.
                                                            int edge = (blacknessBasedOnLeft + blacknessBasedOnRight + 2 * blacknessBasedOnCurrentLength) / 4;
                                                            int idx = measurement;
                                                            int ff = 0;
                                                            while (colorSwitchFrequency[idx - 1] > edge)
                                                                idx--;

                                                            int start = idx;
                                                            ff += (measurement - idx);

                                                            idx = measurement;
                                                            while (colorSwitchFrequency[idx + 1] > edge)
                                                                idx++;

                                                            ff += (idx - measurement);

                                                            // The inserted line takes slot i2 in all three
                                                            // lists, so they stay parallel. i2 then advances
                                                            // past it, and the displaced line is compared
                                                            // against it next.
                                                            averageThicknessAccrodingToFrequency.Insert(i2, start);
                                                            averageThicknessAccrodingToFrequencyCount.Insert(i2, ff);

                                                            int doubleValue2 = start + ff / 2;
                                                            blablaness2.Insert(i2, doubleValue2);

                                                            int doubleValue3 = doubleValue2 - blacknessChange3;
                                                            // examine whether the newly measured spacing is in the range of errors
                                                            if (Math.Abs(doubleValue3 - lengthOfCurrentBlackness) <= lengthOfCurrentBlackness * BASE_LINE_ALLOWED_DELTA)
                                                            {
                                                                blanknessFrequency[index3]++;
                                                                index2 = index3;
                                                            }
                                                            else
                                                            {
                                                                blankness.Add(doubleValue3);
                                                                blanknessFrequency.Add(1);
                                                            }

                                                            addFlag = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!addFlag)
                                        {
                                            // If no known spacing fits, the gap between the
                                            // previous line's end and this line's start is probed
                                            // at its midpoint. Quarter points on each side act as
                                            // the required quiet rows.
                                            int previousLineEnd = averageThicknessAccrodingToFrequency[i2 - 1] + averageThicknessAccrodingToFrequencyCount[i2 - 1];
                                            int gap = averageThicknessAccrodingToFrequency[i2] - previousLineEnd;
                                            // add new text line in the gap
                                            if (gap >= minTextLineHeight)
                                            {
                                                int middle = previousLineEnd + gap / 2;
                                                int bb = previousLineEnd + gap / 4;
                                                int cc = previousLineEnd + 3 * gap / 4;
                                                int blacknessFreq = colorSwitchFrequency[middle];
                                                if (blacknessFreq > 0)
                                                {
                                                    int blacknessBasedOnLeft = colorSwitchFrequency[bb];
                                                    int blacknessBasedOnRight = colorSwitchFrequency[cc];

                                                    if (blacknessBasedOnLeft < blacknessFreq / 2 && blacknessBasedOnRight < blacknessFreq / 2)
                                                    {
                                                        int edge = (blacknessBasedOnLeft + blacknessBasedOnRight + 2 * blacknessFreq) / 4;
                                                        int index4 = middle;
                                                        int dd = 0;
                                                        while (colorSwitchFrequency[index4 - 1] > edge)
                                                            index4--;
                                                        int doubleValue = index4;
                                                        dd += (middle - index4);
                                                        index4 = middle;
                                                        while (colorSwitchFrequency[index4 + 1] > edge)
                                                            index4++;
                                                        dd += (index4 - middle);

                                                        averageThicknessAccrodingToFrequency.Insert(i2, doubleValue);
                                                        averageThicknessAccrodingToFrequencyCount.Insert(i2, dd);
                                                        blablaness2.Insert(i2, doubleValue + dd / 2);

                                                        currentBlacknessChange = doubleValue + dd / 2 - blablaness2[i2 - 1];

                                                        for (int index3 = 0; index3 < blankness.Count; index3++)
                                                        {
                                                            if (Math.Abs(currentBlacknessChange - blankness[index3]) <= blankness[index3] * BASE_LINE_ALLOWED_DELTA)
                                                            {
                                                                addFlag = true;
                                                                blanknessFrequency[index3]++;
                                                                index2 = index3;
                                                                break;
                                                            }
                                                        } // end for

                                                        if (!addFlag)
                                                        {
                                                            blankness.Add(currentBlacknessChange);
                                                            blanknessFrequency.Add(1);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // The gap probe found nothing; a too-close line is
                                                    // removed. i2 is stepped back so that the following
                                                    // i2++ leaves it on the same slot.
                                                    if (currentBlacknessChange < minLineSpacing)
                                                    {
                                                        blablaness2.RemoveAt(i2);
                                                        averageThicknessAccrodingToFrequency.RemoveAt(i2);
                                                        averageThicknessAccrodingToFrequencyCount.RemoveAt(i2);
                                                        i2--;
                                                    }
                                                    // The unmatched spacing is recorded as a new
                                                    // candidate with frequency 1.
                                                    blankness.Add(currentBlacknessChange);
                                                    blanknessFrequency.Add(1);
                                                }
                                            }
                                        }
                                        // end if length doesn't match the current spacing
                                    }
                                    else
                                    {
                                        // The spacing matches the one used last, so only its
                                        // frequency rises.
                                        blanknessFrequency[index2]++;
                                    }
                                    i2++;
                                }
                            }

                            // add a text line before the first detected line
                            for (int i3 = 0; i3 < blankness.Count; i3++)
                            {
                                int currentBlackness = blankness[i3];
                                int imageLeftEdge = blablaness2[0] - currentBlackness;

                                // For each known spacing, this looks one spacing above the first
                                // line for a missed line, using the same quiet-rows test. At most
                                // one line is added at the top.
                                if (imageLeftEdge > top + minTextLineHeight / 2)
                                {
                                    int lineSwitches = colorSwitchFrequency[imageLeftEdge];
                                    int halfSwitches = colorSwitchFrequency[imageLeftEdge + currentBlackness / 2];
                                    if (lineSwitches > 0 && halfSwitches < lineSwitches / 2)
                                    {
                                        if (imageLeftEdge - currentBlackness / 2 < top ||
                                            colorSwitchFrequency[imageLeftEdge - currentBlackness / 2] < lineSwitches / 2)
                                        {
                                            int edge = (lineSwitches + halfSwitches) / 2;
                                            int lineLength = 0;
                                            int edgeIndex = imageLeftEdge;
                                            // detect the top edge
                                            while (edgeIndex > top && colorSwitchFrequency[edgeIndex - 1] > edge)
                                                edgeIndex--;

                                            int imageLeftEdge2 = edgeIndex;
                                            lineLength += imageLeftEdge - edgeIndex;
                                            edgeIndex = imageLeftEdge;
                                            // detect the bottom edge
                                            while (colorSwitchFrequency[edgeIndex + 1] > edge)
                                                edgeIndex++;

                                            lineLength += (edgeIndex - imageLeftEdge);

                                            // add the line
                                            blablaness2.Insert(0, imageLeftEdge);
                                            averageThicknessAccrodingToFrequency.Insert(0, imageLeftEdge2);
                                            averageThicknessAccrodingToFrequencyCount.Insert(0, lineLength);
                                            break;
                                        }
                                    }
                                }
                            }

                            // add a text line after the last detected line
                            for (int i3 = 0; i3 < blankness.Count; i3++)
                            {
                                int currentBlackness = blankness[i3];
                                int imageWidthEdge = blablaness2[blablaness2.Count - 1] + currentBlackness;
                                // The same probe is made one spacing below the last line. At most
                                // one line is added at the bottom.
                                if (imageWidthEdge < regionHeight - minTextLineHeight / 2)
                                {
                                    int lineSwitches = colorSwitchFrequency[imageWidthEdge];
                                    if (lineSwitches > 0 && colorSwitchFrequency[imageWidthEdge - currentBlackness / 2] < lineSwitches / 2)
                                    {
                                        if (imageWidthEdge + currentBlackness / 2 >= regionHeight ||
                                            colorSwitchFrequency[imageWidthEdge + currentBlackness / 2] < lineSwitches / 2)
                                        {
                                            int lineLength = 0;
                                            int edge = (lineSwitches + colorSwitchFrequency[imageWidthEdge - currentBlackness / 2]) / 2;
                                            int edgeIndex = imageWidthEdge;
                                            // detect the top edge
                                            while (colorSwitchFrequency[edgeIndex - 1] > edge)
                                                edgeIndex--;

                                            int imageLeftEdge2 = edgeIndex;
                                            lineLength += imageWidthEdge - edgeIndex;
                                            edgeIndex = imageWidthEdge;
                                            // detect the bottom edge
                                            while (edgeIndex + 1 < regionHeight && colorSwitchFrequency[edgeIndex + 1] > edge)
                                                edgeIndex++;

                                            lineLength += (edgeIndex - imageWidthEdge);

                                            // add the line
                                            blablaness2.Add(imageWidthEdge);
                                            averageThicknessAccrodingToFrequency.Add(imageLeftEdge2);
                                            averageThicknessAccrodingToFrequencyCount.Add(lineLength);
                                            break;
                                        }
                                    }
                                }
                            }

                            // The typical spacing is the frequency-weighted mean. For example,
                            // spacing 20 seen 3 times and 30 seen once gives (60 + 30) / 4 = 22.5,
                            // rounded to 22.
                            modeOfBlanknessAverage = (int)Math.Round(AverageOfMeasurementsCount(blankness, blanknessFrequency));
                        }

                        count2 = averageThicknessAccrodingToFrequency.Count;
                        // create regions of page areas using text line measurements
                        int preBblank;
                        // A top margin more than twice the spacing becomes a separate Other region
                        // above the text. preBblank marks where the text region then begins.
                        if (averageThicknessAccrodingToFrequency[0] - lineStartValue > (modeOfBlanknessAverage << 1))
                        {
                            int blevl = averageThicknessAccrodingToFrequency[0];
                            // This scans up past rows with more than 1 switch. If a quiet row is
                            // found within one spacing, the Other region ends at the top of that
                            // quiet run.
                            while (blevl > lineStartValue && colorSwitchFrequency[blevl] > 1)
                                blevl--;

                            int blevl2;
                            if (blevl > lineStartValue && (averageThicknessAccrodingToFrequency[0] - blevl) < modeOfBlanknessAverage)
                            {
                                preBblank = blevl;
                                while (blevl > lineStartValue && colorSwitchFrequency[blevl] <= 1)
                                    blevl--;

                                if (blevl > lineStartValue)
                                    blevl2 = blevl + 1;
                                else
                                    blevl2 = averageThicknessAccrodingToFrequency[0];
                            }
                            else
                            {
                                // When there is no quiet row nearby, the text is taken to begin
                                // half a spacing above the first line.
                                blevl2 = averageThicknessAccrodingToFrequency[0] - (modeOfBlanknessAverage >> 1);
                                preBblank = blevl2;
                            }

                            LabeledRegion temp2 = new LabeledRegion(left, top + lineStartValue, regionWidth, blevl2 - lineStartValue);
                            temp2.Type = ImageRegionType.Other;
                            pageAreas.Add(temp2);
                        }
                        else
                        {
                            preBblank = lineStartValue;
                        }

                        int bePros = averageThicknessAccrodingToFrequency[count2 - 1]
                            + averageThicknessAccrodingToFrequencyCount[count2 - 1];
                        int bSevl;
                        // This mirrors the top margin: a bottom margin over twice the spacing
                        // becomes an Other region, and bSevl marks where the text ends.
                        if (lineEndValue - bePros > (modeOfBlanknessAverage << 1))
                        {
                            int blevl = bePros;
                            while (blevl < lineEndValue && colorSwitchFrequency[blevl] > 1)
                                blevl++;

                            int blevl2;
                            if (blevl < lineEndValue && (blevl - bePros) < modeOfBlanknessAverage)
                            {
                                bSevl = blevl;
                                while (blevl < lineEndValue && colorSwitchFrequency[blevl] <= 1)
                                    blevl++;

                                if (blevl < (lineEndValue - 1))
                                    blevl2 = blevl;
                                else
                                    blevl2 = bePros;
                            }
                            else
                            {
                                bSevl = bePros + modeOfBlanknessAverage / 2;
                                blevl2 = bSevl;
                            }

                            LabeledRegion tempRegion = new LabeledRegion(left, top + blevl2, regionWidth, lineEndValue - blevl2);
                            tempRegion.Type = ImageRegionType.Other;
                            pageAreas.Add(tempRegion);
                        }
                        else
                        {
                            bSevl = lineEndValue;
                        }
                        LabeledRegion tempRegion2 = new LabeledRegion(left, top + preBblank, regionWidth, bSevl - preBblank);
                        tempRegion2.Type = ImageRegionType.Text;
                        // The line count and mean line height are stored here for the column split
                        // in CreateColumnRegions.
                        tempRegion2.LabelIndex = count2;
                        tempRegion2.ComponentSize = th;
                        // The mean gap before each text band. verticalLinesContainingTextColor is
                        // at least 1 here, because a band tall enough for rightBound also
                        // incremented it.
                        tempRegion2.Score = (double)totalBlackness / verticalLinesContainingTextColor;

                        pageAreas.Add(tempRegion2);

                        // Progress advances only for areas that reach this point, so line and
                        // Other areas do not move it.
                        percen = percen + progressStep;
                        if (!RaiseProgress(percen, true))
                        {
                            cancelled = true;
                            return null;
                        } // end progress event
                    } // end check if page area is empty or not. Emptyness analysis ended
                } // end checking of page area height
            }

            return pageAreas;
        }

        /// <summary>
        /// Creates regions of page columns.
        /// </summary>
        /// <param name="region">Page area.</param>
        /// <param name="pixels">Image data (1 - black pixel, 0 - white pixel).</param>
        /// <param name="width">Width of a whole page.</param>
        /// <param name="startProgress">Progress value which means that the process is started.</param>
        /// <param name="endProgress">Progress value which means that the process is finished.</param>
        /// <param name="cancelled">Flag which indicates that the loading operation is canceled.</param>
        /// <returns>List of page rigions</returns>
        private System.Collections.Generic.List<LabeledRegion> CreateColumnRegions(
            LabeledRegion region, bool[] pixels, int width, int startProgress, int endProgress, out bool cancelled)
        {
            cancelled = false;

            int height = region.Height;
            int regionWidth = region.Width;
            int top = region.Y;
            int left = region.X;
            ImageRegionType regionType = region.Type;

            float percen = startProgress;
            if (!RaiseProgress(percen, true))
            {
                cancelled = true;
                return null;
            }

            // color switch frequency of each vertical image line
            int[] colorSwitchFrequency = new int[regionWidth];
            // count of black pixels of each vertical image line
            int[] blacknessFrequency = new int[regionWidth];

            int totalProgress = endProgress - startProgress;
            int progress = startProgress;
            int progress2 = (int)(startProgress + 0.4 * totalProgress);
            CalculateVerticalFrequencies(pixels, width, left, top, regionWidth, height,
                colorSwitchFrequency, blacknessFrequency, progress, progress2, out cancelled);
            if (cancelled)
                return null;

            System.Collections.Generic.List<int> starts = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> ends = new System.Collections.Generic.List<int>();
            // Text areas need columns at least 3 pixels wide with at least one switch. Other areas
            // keep any non-empty column. The switch counts are passed as the first array, whose
            // parameter is named blacknessFrequency.
            if (region.Type == ImageRegionType.Text)
                DetectLines(colorSwitchFrequency, blacknessFrequency, 1, 3, starts, ends);
            else
                DetectLines(colorSwitchFrequency, blacknessFrequency, 0, 0, starts, ends);

            if (starts.Count == 0)
                return new System.Collections.Generic.List<LabeledRegion>();

            percen = (float)(startProgress + 0.5 * totalProgress);
            if (!RaiseProgress(percen, true))
            {
                cancelled = true;
                return null;
            }

            System.Collections.Generic.List<int> columnStarts = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> columnEnds = new System.Collections.Generic.List<int>();
            int maxColumnGap;
            if (region.Type == ImageRegionType.Text)
            {
                double lineCount = region.LabelIndex;
                double lineSpacing = region.ComponentSize + region.Score;
                // LabelIndex holds the text line count and ComponentSize plus Score holds the line
                // height plus the average gap, both set when the text area was built. Fewer lines
                // allow a wider column gap. For example, 10 lines with height 20 and gap 4 give
                // (0.5 + 0.5) * 24 = 24 pixels; 100 lines give 0.55 * 24 ≈ 13.
                double gapRatio = 0.5 + 5.0 / lineCount;
                maxColumnGap = (int)Math.Round(gapRatio * lineSpacing);
            }
            else
            {
                // Non-text areas are split only at gaps wider than 30% of the area width. For
                // example, a width of 98 gives (98 + 2) * 0.3 = 30 columns.
                maxColumnGap = (int)((regionWidth + 2) * SANDING_AREA_RATIO);
            }
            DetectThresshold(starts, ends, maxColumnGap, columnStarts, columnEnds);

            int columnCount = columnStarts.Count;
            System.Collections.Generic.List<LabeledRegion> columns = new System.Collections.Generic.List<LabeledRegion>();

            percen = (float)(startProgress + 0.6 * totalProgress);
            if (!RaiseProgress(percen, true))
            {
                cancelled = true;
                return null;
            }

            percen = (float)(startProgress + 0.6 * totalProgress);
            progress2 = endProgress;
            // The division is integer before the conversion to float, so the step is truncated.
            // For example, 7 over 2 columns gives 3.
            float progressStep = (columnCount != 0) ? (progress2 - progress) / columnCount : 0;
            for (int i = 0; i < columnCount; i++)
            {
                int columnStart = columnStarts[i];
                int columnEnd = columnEnds[i];
                int columnWidth = columnEnd - columnStart;
                LabeledRegion column = new LabeledRegion(left + columnStart, top, columnWidth, height);
                column.Type = regionType;
                columns.Add(column);

                percen = percen + progressStep;
                if (!RaiseProgress(percen, true))
                {
                    cancelled = true;
                    return null;
                }
            }

            return columns;
        }

        /// <summary>
        /// Calculates color switch frequency and blackness of each vertical line of a page area.
        /// </summary>
        /// <param name="pixels">Image data (1 - black pixel, 0 - white pixel).</param>
        /// <param name="width">Width of a whole page.</param>
        /// <param name="left">Left coordinate of the page area.</param>
        /// <param name="top">Top coordinate of the page area.</param>
        /// <param name="regionWidth">Width of the page area.</param>
        /// <param name="regionHeight">Height of the page area.</param>
        /// <param name="colorSwitchFrequency">Color switch frequency of each vertical line.</param>
        /// <param name="blacknessFrequency">Count of black pixels of each vertical line.</param>
        /// <param name="startProgress">Progress value which means that the process is started.</param>
        /// <param name="endProgress">Progress value which means that the process is finished.</param>
        /// <param name="cancelled">Flag which indicates that the operation is canceled.</param>
        private void CalculateVerticalFrequencies(
            bool[] pixels, int width, int left, int top, int regionWidth, int regionHeight,
            int[] colorSwitchFrequency, int[] blacknessFrequency,
            int startProgress, int endProgress, out bool cancelled)
        {
            int totalProgress = endProgress - startProgress;
            float progressStep = (float)totalProgress / regionHeight;
            // regionHeight must be positive, or the step becomes infinite.
            bool[] previousRow = new bool[regionWidth];
            bool[] currentRow = new bool[regionWidth];

            int offset = top * width + left;
            // The first row seeds the blackness counts. Switches are counted from row 1 against
            // the row above.
            Array.Copy(pixels, offset, previousRow, 0, regionWidth);
            for (int x = 0; x < regionWidth; x++)
            {
                if (previousRow[x])
                    blacknessFrequency[x] = 1;
            }

            float percen = startProgress;
            for (int y = 1; y < regionHeight; y++)
            {
                offset = offset + width;
                Array.Copy(pixels, offset, currentRow, 0, regionWidth);
                for (int x = 0; x < regionWidth; x++)
                {
                    bool colorOfCurrentPixel = currentRow[x];
                    bool colorOfPreviousPixel = previousRow[x];
                    if (colorOfCurrentPixel != colorOfPreviousPixel)
                        colorSwitchFrequency[x]++;
                    if (colorOfCurrentPixel)
                        blacknessFrequency[x]++;
                }

                // Swapping the two row buffers avoids allocating a new row per line.
                bool[] temp = previousRow;
                previousRow = currentRow;
                currentRow = temp;

                percen = percen + progressStep;
                if (!RaiseProgress(percen, true))
                {
                    cancelled = true;
                    return;
                }
            }

            cancelled = false;
        }

        /// <summary>
        /// Detects page lines.
        /// </summary>
        /// <param name="blacknessFrequency">Color switch frequency of each image line.</param>
        /// <param name="colorSwitchFrequency">Count of black pixels of each image line.</param>
        /// <param name="maxSpace">Minimal color switch frequency of a line in a page region.</param>
        /// <param name="minLength">Minimum length, in pixels, of a page region.</param>
        /// <param name="starts">Start place of each detected page region.</param>
        /// <param name="ends">End place of each detected page region.</param>
        private void DetectLines(int[] blacknessFrequency, int[] colorSwitchFrequency, int maxSpace, int minLength, System.Collections.Generic.List<int> starts, System.Collections.Generic.List<int> ends)
        {
            starts.Clear();
            ends.Clear();

            int height = blacknessFrequency.Length;
            int count = 0;
            bool flag = false;
            for (int i = 0; i < height; i++)
            {
                // if blacknessFrequency is greater than 0
                // or colorSwitchFrequency is greater than 0
                if ((blacknessFrequency[i] > 0) || (colorSwitchFrequency[i] > 0))
                {
                    count++;
                    // compare blackness frequency and minimal color switch frequency
                    if (blacknessFrequency[i] >= maxSpace)
                        flag = true;
                }
                else
                {
                    if (count > 0)
                    {
                        if (flag && (count >= minLength))
                        {
                            // add start place of a detected page region
                            starts.Add(i - count);
                            // add end place of a detected page region
                            ends.Add(i);
                        }
                        count = 0;
                        flag = false;
                    }
                }
            }

            if (flag && count > 0)
            {
                if (count >= minLength)
                {
                    // add start place of a detected page region
                    starts.Add(height - count);
                    // add end place of a detected page region
                    ends.Add(height);
                }
            }
        }

        /// <summary>
        /// Detects page lines.
        /// </summary>
        /// <param name="colorSwitchFrequency">Color switch frequency of each horizontal image line (how often black color becomes white and back on each horizontal line).</param>
        /// <param name="blacknessFrequency">Count of black pixels of each horizontal image line.</param>
        /// <param name="maxWidth">Width of the region.</param>
        /// <param name="minSwitchCount">Minimal color switch frequency of a line in a page region.</param>
        /// <param name="minLength">Minimum height, in pixels, of a page region.</param>
        /// <param name="starts">Start place of each detected page region.</param>
        /// <param name="ends">End place of each detected page region.</param>
        /// <param name="isVerticalLine">A bool vector for determination of the line regions.</param>
        private void DetectLines(int[] colorSwitchFrequency, int[] blacknessFrequency, 
            int maxWidth, int minSwitchCount, int minLength,
            System.Collections.Generic.List<int> starts, System.Collections.Generic.List<int> ends, System.Collections.Generic.List<bool> isVerticalLine)
        {
            starts.Clear();
            ends.Clear();

            // With a region width of 1000, a ruled-line row needs more than 500 black pixels and
            // fewer than 100 switches. The whole band must also be shorter than 10 rows. A band
            // passing both tests is reported as a line, whatever its switch count.
            int verticalLineWidthThreshold = (int)(maxWidth * 0.5); // lines with the blackness greater than 50% of region width are regarded as lines
            int verticalLineThicknessThreshold = (int)(maxWidth * 0.1); // lines with the color switch frequency less than 10% of region width are regarded as lines
            int verticalLineLengthThreshold = (int)(maxWidth * TEXT_LINE_BLANK_THICKNESS_ALLOWED_DELTA); // the thickness of a line should be less than 1% of region width
            int totalHeight = colorSwitchFrequency.Length;
            int count = 0;
            int numVerticalLines = 0;
            bool flag = false;
            for (int i = 0; i < totalHeight; i++)
            {
                // if colorSwitchFrequency is greater than 0
                // or blacknessFrequency is greater than 0
                if ((colorSwitchFrequency[i] > 0) || (blacknessFrequency[i] > 0))
                {
                    count++;
                    // compare color switch frequency and minimal color switch frequency
                    if (colorSwitchFrequency[i] >= minSwitchCount)
                        flag = true;

                    if ((colorSwitchFrequency[i] < verticalLineThicknessThreshold) && (blacknessFrequency[i] > verticalLineWidthThreshold))
                        numVerticalLines++;
                }
                else
                {
                    if (count > 0)
                    {
                        // The line test comes before the text test, so a thin band holding a ruled
                        // row is never reported as text.
                        if ((numVerticalLines > 0) && (count < verticalLineLengthThreshold))
                        {
                            // add start place of a detected page region
                            starts.Add(i - count);
                            // add end place of a detected page region
                            ends.Add(i);
                            // add isVerticalLine
                            isVerticalLine.Add(true);
                        }
                        else if (flag && (count >= minLength))
                        {
                            // add start place of a detected page region
                            starts.Add(i - count);
                            // add end place of a detected page region
                            ends.Add(i);
                            // add isVerticalLine
                            isVerticalLine.Add(false);
                        }
                        count = 0;
                        flag = false;
                        numVerticalLines = 0;
                    }
                }
            }

            // This repeats the band-closing rules for a band that runs to the last row. Here count
            // is 0 when the last row was empty, so the line branch can still add a zero-length
            // band; it then lies at the end of the range.
            if ((numVerticalLines > 0) && (count < verticalLineLengthThreshold))
            {
                // add start place of a detected page region
                starts.Add(totalHeight - count);
                // add end place of a detected page region
                ends.Add(totalHeight);
                // add isVerticalLine
                isVerticalLine.Add(true);
            }
            else if (flag && count > 0)
            {
                if (count >= minLength)
                {
                    // add start place of a detected page region
                    starts.Add(totalHeight - count);
                    // add end place of a detected page region
                    ends.Add(totalHeight);
                    // add isVerticalLine
                    isVerticalLine.Add(false);
                }
            }
        }

        /// <summary>
        /// Detects thresholds
        /// </summary>
        /// <param name="startsPrev">Start threshold.</param>
        /// <param name="endsPrev">End threshold.</param>
        /// <param name="isVerticalLine">A bool vector for determination of the line regions.</param>
        /// <param name="colorSwitchFrequency">Color switch frequency of each horizontal image line.</param>
        /// <param name="blacknessFrequency">Count of black pixels of each horizontal image line.</param>
        /// <param name="frequencyRatio">Ratio of the black pixel count to the color switch frequency of each horizontal image line.</param>
        /// <param name="maxWidth">Maximum width of region.</param>
        /// <param name="threshold">Threshold.</param>
        /// <param name="starts">Start newly detected thresholdings.</param>
        /// <param name="ends">End newly detected thresholdings.</param>
        /// <param name="isVerticalLineOut">A bool vector for determination of the line regions.</param>
        private void DetectThresshold(
            System.Collections.Generic.List<int> startsPrev, System.Collections.Generic.List<int> endsPrev, System.Collections.Generic.List<bool> isVerticalLine,
            int[] colorSwitchFrequency, int[] blacknessFrequency, int[] frequencyRatio, int maxWidth, double threshold,
            System.Collections.Generic.List<int> starts, System.Collections.Generic.List<int> ends, System.Collections.Generic.List<bool> isVerticalLineOut)
        {
            starts.Clear();
            ends.Clear();
            isVerticalLineOut.Clear();

            int count = startsPrev.Count;
            // This requires at least one input band. CreatePageAreas returns early when lineStart
            // is empty, so the indexing here is safe from its call site.
            starts.Add(startsPrev[0]);
            for (int i = 0; i < count - 1; i++)
            {
                bool flag = false;

                if ((isVerticalLine[i]) || (isVerticalLine[i + 1]))
                    flag = true;

                if (!flag)
                {
                    // endsPrev is exclusive, so the last row of band i is endsPrev[i] - 1. It is
                    // compared with the first row of band i + 1.
                    int endFrequency = frequencyRatio[endsPrev[i] - 1];
                    int startFrequency = frequencyRatio[startsPrev[i + 1]];
                    if (endFrequency != 0 && startFrequency != 0)
                    {
                        // compare end/start ratio
                        if (startFrequency > (endFrequency * MAX_SPACE) ||
                            endFrequency > (startFrequency * MAX_SPACE))
                        {
                            flag = true;
                        }
                    }
                }

                if (!flag)
                {
                    int currentThicknessDuration = endsPrev[i + 1] - startsPrev[i + 1];
                    int lengthOfCurrentStart = endsPrev[i] - startsPrev[i];
                    // Bands also split when the gap exceeds 1.4 times their mean height. For
                    // example, heights 10 and 20 allow a gap of Math.Round(1.4 * 15) = 21, so a
                    // gap of 22 splits them. Bands not split are merged, since only the outer
                    // start and end are kept.
                    int lineLength = (int)Math.Round(threshold * (currentThicknessDuration + lengthOfCurrentStart) / 2.0);
                    if ((startsPrev[i + 1] - endsPrev[i]) > lineLength)
                        flag = true;
                }

                if (flag)
                {
                    // add new line because detected threshold is determined
                    ends.Add(endsPrev[i]);
                    starts.Add(startsPrev[i + 1]);

                    // The merged region takes the line flag of band i, the last band before the
                    // split.
                    isVerticalLineOut.Add(isVerticalLine[i]);
                }
            }

            ends.Add(endsPrev[count - 1]);
            isVerticalLineOut.Add(isVerticalLine[count - 1]);
        }

        /// <summary>
        /// Detects page objects.
        /// </summary>
        /// <param name="startsPrev">Start threshold.</param>
        /// <param name="endsPrev">End threshold.</param>
        /// <param name="middle">Maximal space between two elements of a page object.</param>
        /// <param name="starts">Start page regions.</param>
        /// <param name="ends">End page regions.</param>
        private void DetectThresshold(System.Collections.Generic.List<int> startsPrev, System.Collections.Generic.List<int> endsPrev, int middle, System.Collections.Generic.List<int> starts, System.Collections.Generic.List<int> ends)
        {
            starts.Clear();
            ends.Clear();
            int count = startsPrev.Count;
            starts.Add(startsPrev[0]);
            for (int i = 1; i < count; i++)
            {
                // Gaps equal to middle still merge; only a gap strictly larger starts a new
                // region.
                if ((startsPrev[i] - endsPrev[i - 1]) > middle)
                {
                    // add new line because detected threshold is determined
                    ends.Add(endsPrev[i - 1]);
                    starts.Add(startsPrev[i]);
                }
            }

            ends.Add(endsPrev[count - 1]);
        }

        /// <summary>
        /// Calculates the average measurement count.
        /// </summary>
        /// <param name="measurements">Measures of page objects.</param>
        /// <param name="count">Count of each page object measure.</param>
        /// <returns>Average measurement count.</returns>
        double AverageOfMeasurementsCount(System.Collections.Generic.List<int> measurements, System.Collections.Generic.List<int> count)
        {
            int items = measurements.Count;
            // Callers reach this only after blankness has received its first entry, so the throw
            // marks a broken precondition.
            if (items == 0)
                throw new ArgumentException();

            int totalMeasure = 0;
            int totalItems = 0;
            for (int i = 0; i < items; i++)
            {
                totalMeasure += measurements[i] * count[i];
                totalItems += count[i];
            }

            // Every recorded frequency starts at 1, so totalItems is positive.
            return (double)totalMeasure / totalItems;
        }

        /// <summary>
        /// Adds border to each region.
        /// </summary>
        /// <param name="region"> The region to be modified.</param>
        /// <param name="gap">Size of region border.</param>
        /// <param name="width">Width, in pixels, of whole document.</param>
        /// <param name="height">Height, in pixels, of whole document.</param>
        /// <returns>
        /// Modified region.
        /// </returns>
        private LabeledRegion CreateImageRegionWithBorder(LabeledRegion region, int gap, int width, int height)
        {
            // Borders are clamped to the image. For example, a region at X = 0 with gap 3 keeps
            // left 0 and grows only to the right.
            int left = Math.Max(region.X - gap, 0);
            int top = Math.Max(region.Y - gap, 0);
            int right = Math.Min(region.Right + gap, width);
            int bottom = Math.Min(region.Bottom + gap, height);

            return new LabeledRegion(region.Type, left, top, right - left, bottom - top);
        }
        #endregion

        #region Create regions for line

        /// <summary>
        /// Creates the region for lines.
        /// </summary>
        /// <param name="region">Page area.</param>
        /// <param name="blacknessFrequency">Count of black pixels of each horizontal image line.</param>
        /// <param name="startProgress">Progress value which means that the process is started.</param>
        /// <param name="endProgress">Progress value which means that the process is finished.</param>
        /// <param name="cancelled">Flag which indicates that the loading operation is canceled.</param>
        /// <returns>List of page rigions.</returns>
        private System.Collections.Generic.List<LabeledRegion> CreateLineRegions(
            ImageRegion region, int[] blacknessFrequency, int startProgress, int endProgress, out bool cancelled)
        {
            if (!RaiseProgress(startProgress, true))
            {
                cancelled = true;
                return null;
            }

            System.Collections.Generic.List<LabeledRegion> imageRegions = new System.Collections.Generic.List<LabeledRegion>();

            int length = blacknessFrequency.Length;
            // Find the first point
            int index = 0;
            // index stops on the row just above the first black row, or on row 0 when row 1 is
            // black. Leading blank rows are trimmed, keeping one.
            for (; index + 1 < length && blacknessFrequency[index + 1] == 0; index++) ;

            int length2 = length;
            // Trailing blank rows are trimmed. A band with no black rows at all gives a height of
            // 0 - index.
            for (; length2 > 0 && blacknessFrequency[length2 - 1] == 0; length2--) ;

            LabeledRegion imageRegion = new LabeledRegion(region.X, region.Y + index, region.Width, length2 - index);
            imageRegion.Type = ImageRegionType.Line;
            imageRegions.Add(imageRegion);

            if (!RaiseProgress(endProgress, true))
            {
                cancelled = true;
                return null;
            }

            cancelled = false;

            return imageRegions;
        }
        #endregion

        /// <summary>
        /// Matches a type of a page object.
        /// </summary>
        /// <param name="region">Region of a page object.</param>
        /// <param name="pixels">Image data (1 - black pixel, 0 - white pixel).</param>
        /// <param name="width">Image width.</param>
        private void MatchPageObjectType(ImageRegion region, bool[] pixels, int width)
        {
            if (region.Type == ImageRegionType.Line)
                return;

            int height = region.Height;
            int regionWidth = region.Width;

            // if width < 50 or height < 50
            if (regionWidth < 50 || height < 50)
            {
                region.Type = ImageRegionType.Text;
                return;
            }

            int top = region.Y;
            int bottom = region.Bottom;

            int left = region.X;
            int right = region.Right;

            // Color switch frequency of horizontal image line (how often black color becomes white and back on each horizontal line).
            int[] colorSwitchFrequency = new int[height];
            // Ratio of the black pixel count to the color switch frequency of horizontal image line.
            int[] frequencyRatio = new int[height];

            for (int y = top; y < bottom; y++)
            {
                int yWidth = y * width;

                bool colorOfPreviousPixel = pixels[yWidth + left];
                int pixelStatus;
                if (colorOfPreviousPixel)
                    pixelStatus = 1;
                else
                    pixelStatus = 0;

                // change frequency during horizontal line
                int changeFrequency = 0;
                for (int x = left + 1; x < right; x++)
                {
                    bool colorOfCurrentPixel = pixels[yWidth + x];

                    // measure change number before black becomes white and back
                    if (colorOfCurrentPixel != colorOfPreviousPixel)
                        changeFrequency++;

                    // count black pixels
                    if (colorOfCurrentPixel)
                        pixelStatus++;

                    colorOfPreviousPixel = colorOfCurrentPixel;
                }

                colorSwitchFrequency[y - top] = changeFrequency;
                frequencyRatio[y - top] = (changeFrequency == 0) ? 0 : (2 * pixelStatus / changeFrequency);
            }


            int blablaness = 0;
            int d = 0;
            // calculate ratio
            for (int i = 0; i < height; i++)
            {
                int currentRatio = frequencyRatio[i];
                int currentCount = colorSwitchFrequency[i];
                if ((currentRatio > 0) && (currentCount > 0))
                {
                    // Rows whose doubled black-to-switch ratio exceeds their switch count suggest
                    // long black runs. For example, 60 black pixels over 4 switches give 30 > 4.
                    // Such rows count toward a picture.
                    if (currentRatio > currentCount)
                        blablaness++;
                    else
                        d++;
                }
            }

            // if the ratio of black pixels to color switches is high on most lines,
            // then the lines contain large black parts (picture)

            if (d == 0 || ((double)blablaness / d > 1.0))
            {
                region.Type = ImageRegionType.Picture;
            }
            else
            {
                region.Type = ImageRegionType.Text;
            }
        }

        /// <summary>
        /// Handles the Progress event of external command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/> instance containing the event data.</param>
        void c_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Binarization reports its progress in 0..50. Segmentation then continues from 50 to
            // 100, matching the ranges passed to CreateRegions.
            e.Cancel = !RaiseProgress(0.5f * e.Progress, e.CanCancel);
        }

        /// <summary>
        /// Handles the Canceled event of external command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingCanceledEventArgs"/> instance containing the event data.</param>
        void c_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            cancelled = true;
        }
        #endregion



        #region Nested Types

        /// <summary>
        /// Compares regions by their top, then by their left coordinate.
        /// </summary>
        private class RegionOrderComparer : IComparer<ImageRegion>
        {

            #region Methods

            public int Compare(ImageRegion x, ImageRegion y)
            {
                // Coordinates are non-negative and within the image, so the subtraction cannot
                // overflow.
                if (x.Y != y.Y)
                    return x.Y - y.Y;
                return x.X - y.X;
            }

            #endregion

        }

        #endregion

    }

}
