using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;

using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.ImageProcessing.Filters;
using Vintasoft.Imaging.ImageProcessing.Transforms;
// using Vintasoft.Imaging.Utils.SmartObjects; (no type of it is used; 027 has no such namespace)

using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    /// <summary>
    /// Determines the orientation of text in the image.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class AutoTextOrientationCommand : ProcessingCommandBase
    {

        #region Enum

        enum OrientationType
        {
            /// <summary>
            /// Normal orientation.
            /// </summary>
            Upright = 0,

            /// <summary>
            /// Rotated by 90 degrees.
            /// </summary>
            Rotated90 = 1,

            /// <summary>
            /// Rotated by 180 degrees.
            /// </summary>
            Rotated180 = 2,

            /// <summary>
            /// Rotated by 270 degrees.
            /// </summary>
            Rotated270 = 3,

            /// <summary>
            /// Undefined orientation.
            /// </summary>
            Undetermined = 4
        }

        #endregion



        #region Const

        /// <summary>
        /// Width of threshold strip, px.
        /// </summary>
        const int MIN_THRESHOLD_STRIP_WIDTH = 8;
        /// <summary>
        /// Factor of threshold strip processing:
        /// only black pixels with value greater or equal than <i>Max</i> * <i>STRIP_PROCESSING_FACTOR</i> are used.
        /// </summary>
        const double STRIP_PROCESSING_FACTOR = 0.4;
        /// <summary>
        /// Factor for bypassing a hor/vert strip:
        /// only black pixels with value greater or equal than <i>Max</i> * <i>STRIP_BYPASS_FACTOR</i> are used.
        /// </summary>
        const double STRIP_BYPASS_FACTOR = 0.65;
        /// <summary>
        /// Factor for excluding strips with horizontal lines.
        /// </summary>
        /// <remarks>
        /// If a threshold strip intersects with horizontal dark lines (lined paper),
        /// an amount of black pixels from such strip may exceed amounts of black pixels 
        /// from the other strips.
        /// To prevent such incorrect determinations, such strips should be excluded from analysis.
        /// </remarks>
        const double STRIP_LINED_PAPER_FACTOR = 0.3;
        /// <summary>
        /// Minimum difference between the confidences of the horizontal and vertical directions.
        /// </summary>
        const double MIN_DIRECTION_CONFIDENCE = 0.3;

        /// <summary>
        /// Minimum average confidence required for rough determination of text orientation.
        /// </summary>
        const double MIN_CONFIDENCE_FOR_STRAIGHT_TEXT_ORIENTATION = 250;

        #endregion


        #region Fields

        /// <summary>
        /// Progress controller of the nested command.
        /// </summary>
        IProgressController _binarizationProgressProvider;

        /// <summary>
        /// Last progress value of the nested command.
        /// </summary>
        int _progressValue;

        #endregion


        #region Static fields

        static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates constant fields.
        /// </summary>
        static AutoTextOrientationCommand()
        {
            List<PixelFormat> pixelFormats = new List<PixelFormat>();

            pixelFormats.Add(PixelFormat.BlackWhite);
            pixelFormats.Add(PixelFormat.Indexed1);
            pixelFormats.Add(PixelFormat.Indexed4);
            pixelFormats.Add(PixelFormat.Indexed8);
            pixelFormats.Add(PixelFormat.Gray8);
            pixelFormats.Add(PixelFormat.Gray16);
            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr48);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);
            _supportedPixelFormats = pixelFormats.AsReadOnly();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AutoTextOrientationCommand"/> class.
        /// </summary>
        public AutoTextOrientationCommand()
        {
            // Automatic binarization is the default; any replacement must pass the Binarization
            // setter's output-format check.
            _binarization = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Global);

            // initialize license
            LicenseManager.Validate(this.GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>The name of the command.</value>
        public override string Name
        {
            get
            {
                return StringTable.Β();
            }
        }


        /// <summary>
        /// Gets the collection of pixel formats, which can be processed by ImageProcessingCommand.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }


        int _stripWidth = 0;
        /// <summary>
        /// Gets or sets width of strip for image scanning.
        /// </summary>
        /// <value>Strip width, in pixels.</value>
        /// <remarks><para>
        /// Strips with this width are used to analyze image.
        /// </para><para>
        /// This property can have following values:
        /// <list type="bullet">
        /// <item><description>
        /// 0 - strip width is calculated automatically according to resolution of image.
        /// </description></item>
        /// <item><description>
        /// 20 or more - strip width have set to specified value.
        /// </description></item>
        /// </list>
        /// </para></remarks>
        [Description("Width of strips, in pixels, for image scanning.\r\n" +
                     "0 - width of strips is calculated automatically for each image depending on its resolution; " +
                     "20 and more - current value is used.")]
        [DefaultValue(0)]
        public int StripWidth
        {
            get
            {
                return _stripWidth;
            }
            set
            {
                // Zero keeps automatic sizing; any other value, including negatives, is raised to
                // at least 20 px.
                if (value == 0)
                    _stripWidth = 0;
                else
                    _stripWidth = Math.Max(20, value);
            }
        }


        double _minConfidence = 0.3;
        /// <summary>
        /// Gets or sets the minimum required confidence for determined orientation.
        /// </summary>
        /// <value>Value from 0.0 (0%) to 1.0 (100%).</value>
        [Description("Minimum confidence for determined orientation.\r\n" +
                     "Valid values are from 0.0 (0%) to 1.0 (100%).")]
        [DefaultValue(0.3)]
        public double MinConfidence
        {
            get
            {
                return _minConfidence;
            }
            set
            {
                // Clamped into 0..1, so out-of-range input is accepted silently rather than
                // rejected.
                _minConfidence = Math.Max(0, Math.Min(1, value));
            }
        }



        ProcessingCommandBase _binarization;
        /// <summary>
        /// Gets or sets the binarization command applied to a not-black-white images.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <i>value</i> is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Value of <i>value</i> is invalid.
        /// </exception>
        [TypeConverter(typeof(SimpleTypeConverter))]
        [Browsable(true)]
        [Description("Binarization command applied to a not-black-white images.")]
        public ProcessingCommandBase Binarization
        {
            get
            {
                return _binarization;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                // Every supported input must come out BlackWhite or be refused (Undefined),
                // because the analysis reads a one-bit mask.
                foreach (PixelFormat pixelFormat in SupportedPixelFormats)
                {
                    PixelFormat newPixelFormat = value.GetOutputPixelFormat(pixelFormat);
                    if (newPixelFormat != PixelFormat.BlackWhite && newPixelFormat != PixelFormat.Undefined)
                        throw new ArgumentException(
                            string.Format(StringTable.ReadText1844Len68(),
                            value));
                }

                _binarization = value;
            }
        }


        int _currentStage;
        /// <summary>
        /// Gets the current stage.
        /// </summary>
        /// <returns>The current stage.</returns>
        internal int GetCurrentStage()
        {
            return _currentStage;
        }

        /// <summary>
        /// Sets the current stage.
        /// </summary>
        /// <param name="value">The current stage.</param>
        internal void SetCurrentStage(int value)
        {
            _currentStage = value;
        }
        #endregion

        #region Methods

        #region Static methods

        /// <summary>
        /// Gets the output pixel format of processed image.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of input image.</param>
        /// <returns>The pixel format of processed image.</returns>
        /// <exception cref="PixelFormatNotSupportedException">
        /// Pixel format is not supported.
        /// </exception>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        #endregion



        #region ProcessingCommandBase

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            AutoTextOrientationCommand clone = new AutoTextOrientationCommand();
            clone.IsNested = IsNested;
            clone.Results = Results;
            clone.Binarization = Binarization;
            clone.MinConfidence = MinConfidence;
            clone.StripWidth = StripWidth;
            return clone;
        }

        /// <summary>
        /// Performs image processing.
        /// </summary>
        /// <param name="image">Information about processed image.</param>
        /// <returns>
        /// True - image processing is successful;<br/>
        /// False - image processing is not successful.
        /// </returns>
        /// <exception cref="Vintasoft.Imaging.Utils.PixelFormatNotSupportedException">
        /// Pixel format of the image is not supported.
        /// </exception>
        /// <exception cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingException">
        /// Processing of the image is interrupted by an error.
        /// </exception>
        /// <exception cref="System.Exception">
        /// Processing of the image is interrupted by an error.
        /// </exception>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            int width = image.Width;
            int height = image.Height;
            // One bool per pixel, row-major, so index = y * width + x throughout the analysis.
            bool[] bitmap = new bool[width * height];


            // get strip size
            int stripHeight = _stripWidth;
            if (stripHeight == 0)
                stripHeight = (int)Math.Round(250 * ((double)image.Resolution.Horizontal / 96));


            IProgressController progress = new SimpleProgressController(Progress_ProgressChanged);


            // BlackWhite images skip binarization, so two progress stages are needed instead of
            // three.
            if (image.PixelFormat == PixelFormat.BlackWhite)
            {
                // start progress provider
                progress.Start(2);
                // execute next progress stage (image copying)
                if (!progress.NextStage(this, true))
                    return false;
                // copy image data to the array
                MaskExtractor.FillMaskFromImage(
                    image,
                    width,
                    height,
                    bitmap);
            }
            else
            {
                // start progress provider
                progress.Start(3);
                // execute next progress stage (convert image to black-white, image copying)
                if (!progress.NextStage(this, true))
                    return false;


                // create progress controller
                _binarizationProgressProvider = ProgressControllerStepsConverter.CreateProgressController(progress, this);
                // setup progress provider
                _binarizationProgressProvider.Start(100);
                // reset progress value
                _progressValue = -1;
                // setup converter command
                _binarization.IsNested = true;
                // The handler is removed again inside the using block, so reusing the same
                // binarization command does not accumulate subscriptions.
                _binarization.Progress += new EventHandler<ImageProcessingProgressEventArgs>(Binarization_Progress);
                using (VintasoftImage img = _binarization.Execute(image))
                {
                    // unsubscribe from the threshold command event
                    _binarization.Progress -= Binarization_Progress;

                    // if operation was canceled
                    if (_binarizationProgressProvider.IsCanceled)
                        return false;

                    // Finish is called only after the cancel check, so a cancelled binarization
                    // never reports full completion.
                    _binarizationProgressProvider.Finish(this);

                    // copy image data to the array
                    MaskExtractor.FillMaskFromImage(
                    img,
                    width,
                    height,
                    bitmap);
                }

                // execute next progress stage (analysing)
                if (!progress.NextStage(this, true))
                    return false;
            }


            //==========================================================
            // start checking
            //==========================================================
            OrientationType orientation;
            double confidence;

            // get text orientation
            GetTextOrientation(bitmap, width, height, stripHeight,
                out orientation, out confidence,
                ProgressControllerStepsConverter.CreateProgressController(
                progress, this));

            // if operation was canceled
            if (progress.IsCanceled)
                return false;


            ImageRotateFlipType rotate = ImageRotateFlipType.RotateNoneFlipNone;
            // The applied rotation is the inverse of the detected one: text found rotated by 90
            // degrees is turned back by 270, and the reverse.
            switch (orientation)
            {
                case OrientationType.Upright:
                    break;
                case OrientationType.Rotated90:
                    rotate = ImageRotateFlipType.Rotate270FlipNone;
                    break;
                case OrientationType.Rotated180:
                    rotate = ImageRotateFlipType.Rotate180FlipNone;
                    break;
                case OrientationType.Rotated270:
                    rotate = ImageRotateFlipType.Rotate90FlipNone;
                    break;
            }


            // Upright text is still "detected" even though no rotation is applied.
            bool isAngleDetected = orientation != OrientationType.Undetermined;
            if (Results != null)
            {
                // Results is cleared and locked, so it holds only this run's single result.
                Results.Clear();
                Results.Add(new AutoTextOrientationCommandResult(isAngleDetected, rotate, confidence));
                Results.Lock();
            }


            // execute next progress stage (flipping)
            if (!progress.NextStage(this, true))
                return false;

            //==========================================================
            // end checking
            //==========================================================

            // if text orientation has not been determined
            if (rotate == ImageRotateFlipType.RotateNoneFlipNone)
            {
                progress.Finish(this);
                return false;
            }


            // create rotate command
            FlipCommand flipCommand = new FlipCommand(rotate);
            flipCommand.IsNested = true;

            // create progress controller
            _binarizationProgressProvider = ProgressControllerStepsConverter.CreateProgressController(progress, this);
            // setup progress provider
            _binarizationProgressProvider.Start(100);
            // reset progress value
            _progressValue = -1;
            // setup rotate command
            flipCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(rotateCommand_Progress);

            // The progress provider field is reused for the flip stage, with _progressValue reset
            // to -1 just before.
            bool is_flipped = flipCommand.ExecuteInPlace(image);

            // unsubscribe from the event
            flipCommand.Progress -= rotateCommand_Progress;

            // if operation was canceled            
            if (_binarizationProgressProvider.IsCanceled)
                return false;


            progress.Finish(this);


            return is_flipped;
        }

        #endregion


        #region Methods

        #region static methods

        /// <summary>
        /// Defines text orientation in the bitmap.
        /// </summary>
        /// <param name="bitmap">Bitmap.</param>
        /// <param name="width">Width of the bitmap.</param>
        /// <param name="height">Height of the bitmap.</param>
        /// <param name="stripSize">The size of strip.</param>
        /// <param name="orientation">The normal orientation of text in the bitmap.</param>
        /// <param name="confidence">Confidence of the orientation.</param>
        /// <param name="progress">Progress controller.</param>
        /// <remarks><para>
        /// <i>null</i> can be specified as <i>progress</i> if
        /// <see cref="Vintasoft.Imaging.Utils.IProgressController"/>
        /// is not required.
        /// </para></remarks>
        void GetTextOrientation(
            bool[] bitmap, int width, int height, int stripSize,
            out OrientationType orientation, out double confidence,
            IProgressController progress)
        {
            orientation = OrientationType.Undetermined;
            confidence = 0;
            int rows = stripSize;
            int cols = 0;


            //----------------------------------
            // get left-to-right and right-to-left confidence
            //----------------------------------
            List<ImageRegion> leftTorightStrips = new List<ImageRegion>();
            // cols is 0, which GetStrips turns into full width, so these are full-width horizontal
            // bands of stripSize rows.
            GetStrips(width, height, rows, cols, leftTorightStrips);

            List<ImageRegion> topTobottomStrips = new List<ImageRegion>();
            // With the arguments swapped, these are full-height vertical bands stripSize columns
            // wide.
            GetStrips(width, height, cols, rows, topTobottomStrips);


            double leftToRightConfidence = 0;
            double rightToleftConfidence = 0;
            double topTobottomConfidence = 0;
            double topTobottomTopConfidence = 0;
            double topTobottomBottomConfidence = 0;
            double topTobottomBottomConfidence2 = 0;


            if (progress != null)
                progress.Start(leftTorightStrips.Count * topTobottomStrips.Count);

            for (int i = 0; i < leftTorightStrips.Count; i++)
            {
                if (progress != null && !progress.NextStage(this, true))
                    return;

                ImageRegion region = leftTorightStrips[i];
                int[] histogram = GetRowsHistogram(bitmap, width, region);
                double avgColumnPixelCount;
                double leftPixelCount;
                double rightPixelCount;
                GetValuesFromHistogram(histogram,
                    out avgColumnPixelCount, out leftPixelCount, out rightPixelCount);

                // Each strip is weighted by its share of the image area, so a short last strip
                // counts less than a full one.
                double ratio = (double)region.Width / width * ((double)region.Height / height);
                leftToRightConfidence += ratio * avgColumnPixelCount;
                topTobottomConfidence += ratio * leftPixelCount;
                topTobottomTopConfidence += ratio * rightPixelCount;
            }


            for (int i = 0; i < topTobottomStrips.Count; i++)
            {
                if (progress != null && !progress.NextStage(this, true))
                    return;

                ImageRegion region = topTobottomStrips[i];
                // Defensive bounds check; a region outside the bitmap would otherwise read the
                // wrong pixels of the flat array.
                if (region.X < 0 || region.Y < 0 || region.Right > width || region.Bottom > height)
                    throw new Exception();
                int[] histogram = GetColumnsHistogram(bitmap, width, region);
                double avgRowPixelCount;
                double topPixelCount;
                double bottomPixelCount;
                GetValuesFromHistogram(histogram,
                    out avgRowPixelCount, out topPixelCount, out bottomPixelCount);

                double ratio = ((double)region.Width / width) * ((double)region.Height / height);
                rightToleftConfidence += ratio * avgRowPixelCount;
                topTobottomBottomConfidence += ratio * topPixelCount;
                topTobottomBottomConfidence2 += ratio * bottomPixelCount;
            }

            //----------------------------------
            // estimate normal orientation
            //----------------------------------
            OrientationType normalOrientation = OrientationType.Undetermined;
            double minConfidence = Math.Min(leftToRightConfidence, rightToleftConfidence);
            double maxConfidence = Math.Max(leftToRightConfidence, rightToleftConfidence);
            double averageConfidence = 0;

            if (maxConfidence != 0)
                averageConfidence = 1 - (minConfidence / maxConfidence);
            if (averageConfidence > MIN_DIRECTION_CONFIDENCE)
            {
                bool isLeftToRight;
                double curTopConfidence;
                double curBottomConfidence;
                // A tie goes to the horizontal-band direction.
                if (leftToRightConfidence >= rightToleftConfidence)
                {
                    isLeftToRight = true;
                    curTopConfidence = topTobottomConfidence;
                    curBottomConfidence = topTobottomTopConfidence;
                }
                else
                {
                    isLeftToRight = false;
                    curTopConfidence = topTobottomBottomConfidence;
                    curBottomConfidence = topTobottomBottomConfidence2;
                }
                double min_cur_confidence = Math.Min(curTopConfidence, curBottomConfidence);
                double max_cur_confidence = Math.Max(curTopConfidence, curBottomConfidence);
                // If both side scores are zero, confidence stays 0 and orientation stays
                // Undetermined.
                if (max_cur_confidence != 0)
                {
                    confidence = 1 - (min_cur_confidence / max_cur_confidence);
                    if (confidence > _minConfidence)
                    {
                        // if text is upright
                        if (curTopConfidence > curBottomConfidence)
                        {
                            normalOrientation = isLeftToRight ? OrientationType.Upright : OrientationType.Rotated270;
                        }
                        // if text is upsite-down
                        else if (curTopConfidence < curBottomConfidence)
                        {
                            normalOrientation = isLeftToRight ? OrientationType.Rotated180 : OrientationType.Rotated90;
                        }
                    }
                }
            }


            // set normal orientation
            orientation = normalOrientation;
        }

        /// <summary>
        /// Calculates confidence of black pixels distribution for strip.
        /// </summary>
        /// <param name="histogram">Histogram.</param>
        /// <param name="avgPixelCount">Average pixel count.</param>
        /// <param name="firstSideConfidence">The first side confidence.</param>
        /// <param name="secondSideConfidence">The second side confidence.</param>
        void GetValuesFromHistogram(int[] histogram, out double avgPixelCount, out double firstSideConfidence, out double secondSideConfidence)
        {
            int length = histogram.Length;
            List<int> indexList = new List<int>();
            List<int> maxValueList = new List<int>();

            //----------------------------------
            // get average pixel count
            //----------------------------------
            bool preSlashFlag = false;
            int maxValueCount = 0;
            // Splits the profile into runs of non-zero bins: indexList holds each run's start and
            // maxValueList its length, so the two lists stay the same size.
            for (int i = 0; i < length; i++)
            {
                int value = histogram[i];

                // if value great then 0
                if (value > 0)
                {
                    // if slash started
                    if (!preSlashFlag)
                        indexList.Add(i);

                    maxValueCount++;
                    preSlashFlag = true;
                }
                else
                {
                    // if slash ended
                    if (preSlashFlag)
                    {
                        maxValueList.Add(maxValueCount);
                        maxValueCount = 0;
                    }
                    preSlashFlag = false;
                }
            }

            // if slash started and not ended
            if (preSlashFlag)
            {
                maxValueList.Add(maxValueCount);
                maxValueCount = 0;
            }

            // no black pixels
            if (indexList.Count == 0)
            {
                indexList.Clear();
                maxValueList.Clear();
                avgPixelCount = 0;
                firstSideConfidence = 0;
                secondSideConfidence = 0;
                return;
            }

            //----------------------------------
            // get confidence
            //----------------------------------
            List<double> firstConfidenceOfMax = new List<double>();
            List<double> secondConfidenceOfMax = new List<double>();
            List<int> firstPixelCountOfMax = new List<int>();
            List<int> secondPixelCountOfMax = new List<int>();
            long firstTotalPixelCount = 0;
            long secondTotalPixelCount = 0;
            for (int i = 0; i < indexList.Count; i++)
            {
                int index = indexList[i];
                int size = maxValueList[i];
                int onePixelCount;
                int secondPixelCount;


                int endIndex = index + size;
                // Runs shorter than 8 bins are ignored entirely.
                if (size >= MIN_THRESHOLD_STRIP_WIDTH)
                {
                    //----------------------------------
                    // get max value
                    //----------------------------------
                    int max_value = 0;
                    for (int j = index; j < endIndex; j++)
                    {
                        if (max_value < histogram[j])
                            max_value = histogram[j];
                    }
                    // Bins at or above 40% of the run's peak count as the body; for a peak of 20
                    // the limit is 8.
                    double max_limited_value = max_value * STRIP_PROCESSING_FACTOR;


                    // if limited maximum value is too low relative to the strip size
                    if ((max_limited_value / size) < STRIP_BYPASS_FACTOR)
                        continue;

                    //----------------------------------
                    // get pixel count
                    //----------------------------------
                    onePixelCount = 0;
                    int indexOne = index;
                    // Sums the low bins from the start of the run up to the first body bin;
                    // indexOne marks where the body begins.
                    for (int j = index; j < endIndex; j++)
                    {
                        int value = histogram[j];
                        if (value >= max_limited_value)
                        {
                            indexOne = j;
                            break;
                        }

                        onePixelCount += value;
                    }

                    secondPixelCount = 0;
                    int indexSecond = endIndex;
                    // The same scan from the end of the run; indexSecond is one past the last body
                    // bin.
                    for (int j = endIndex - 1; j >= index; j--)
                    {
                        int value = histogram[j];
                        if (value >= max_limited_value)
                        {
                            indexSecond = j + 1;
                            break;
                        }

                        secondPixelCount += value;
                    }

                    // if strip is empty
                    if ((onePixelCount + secondPixelCount) == 0)
                        continue;

                    //----------------------------------
                    // get average pixel count
                    //----------------------------------
                    // summary width of strip
                    int sizeSumm = 0;
                    // calculate summary width of the strip
                    for (int j = indexOne; j < indexSecond; j++)
                    {
                        sizeSumm += histogram[j];
                    }

                    //----------------------------------
                    // exclude strip with too many black pixels
                    //----------------------------------
                    // if total count of black pixels is too big
                    if (((double)(onePixelCount + secondPixelCount) / sizeSumm) >= STRIP_LINED_PAPER_FACTOR)
                        continue;

                    //----------------------------------
                    // save data
                    //----------------------------------
                    firstTotalPixelCount += onePixelCount;
                    secondTotalPixelCount += secondPixelCount;

                    // Ranges from -1 to 1; positive means more ink before the body than after. A
                    // value of exactly zero counts toward the second side.
                    double confidence = (double)(onePixelCount - secondPixelCount) /
                        (onePixelCount + secondPixelCount);

                    if (confidence > 0)
                    {
                        firstConfidenceOfMax.Add(confidence);
                        firstPixelCountOfMax.Add(onePixelCount + secondPixelCount);
                    }
                    else
                    {
                        secondConfidenceOfMax.Add(-confidence);
                        secondPixelCountOfMax.Add(onePixelCount + secondPixelCount);
                    }
                }
            }


            // Only runs that survived every filter are counted here.
            double totalCount = firstPixelCountOfMax.Count + secondPixelCountOfMax.Count;
            // some strips have unuseable value
            if (totalCount == 0)
            {
                indexList.Clear();
                maxValueList.Clear();
                avgPixelCount = 0;
                firstSideConfidence = 0;
                secondSideConfidence = 0;
                return;
            }

            // Divided by all runs, including skipped ones, so this is the share of usable runs
            // rather than a pixel count.
            avgPixelCount = totalCount / indexList.Count;
            // The denominator is never zero here, because every kept run had a non-zero outer sum.
            double xConfidence = (double)firstTotalPixelCount / (firstTotalPixelCount + secondTotalPixelCount);
            double yConfidence = (double)secondTotalPixelCount / (firstTotalPixelCount + secondTotalPixelCount);

            if (firstConfidenceOfMax.Count > 0)
                firstSideConfidence = GetAverageValue(firstConfidenceOfMax, firstPixelCountOfMax) * xConfidence;
            else
                firstSideConfidence = 0;

            if (secondConfidenceOfMax.Count > 0)
                secondSideConfidence = GetAverageValue(secondConfidenceOfMax, secondPixelCountOfMax) * yConfidence;
            else
                secondSideConfidence = 0;

            firstConfidenceOfMax.Clear();
            secondConfidenceOfMax.Clear();
            firstPixelCountOfMax.Clear();
            secondPixelCountOfMax.Clear();
        }

        #endregion

        #region Utils

        /// <summary>
        /// Handles the Progress event of the Binarization control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/>
        /// instance containing the event data.
        /// </param>
        void Binarization_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Starting at -1 advances one extra stage on the first event; each event then steps
            // the provider up to e.Progress.
            for (int i = _progressValue; i < e.Progress; i++)
            {
                if (!_binarizationProgressProvider.NextStage(this, e.CanCancel))
                    e.Cancel = true;
            }
            _progressValue = e.Progress;
        }

        /// <summary>
        /// Handles the Progress event of the rotateCommand control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingProgressEventArgs"/>
        /// instance containing the event data.
        /// </param>
        void rotateCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Capped at 99 so the flip never completes the provider's 100 stages from progress
            // events alone.
            int max = Math.Min(e.Progress, 99);
            for (int i = _progressValue + 1; i <= max; i++)
            {
                if (!_binarizationProgressProvider.NextStage(this, e.CanCancel))
                    e.Cancel = true;
            }
            _progressValue = max;
        }

        /// <summary>
        /// Handles the Progress event of the Progress object.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="ProgressEventArgs"/> instance containing the event data.
        /// </param>
        void Progress_ProgressChanged(object sender, ProgressEventArgs e)
        {
            // A final 100% report is not forwarded, so cancellation can't be requested at
            // completion.
            if ((e.Progress != 100) && !RaiseProgress(e.Progress, e.CanCancel) && e.CanCancel)
                e.Cancel = true;
        }


        #region GetTextOrientation

        /// <summary>
        /// Gets the strips of image.
        /// </summary>
        /// <param name="width">The width of image.</param>
        /// <param name="height">The height of image.</param>
        /// <param name="stripWidth">Width of the strip.</param>
        /// <param name="stripHeight">Height of the strip.</param>
        /// <param name="stripRectList">List of strip regions.</param>
        static void GetStrips(int width, int height, int stripWidth, int stripHeight,
            List<ImageRegion> stripRectList)
        {
            if (stripWidth == 0)
                stripWidth = width;

            if (stripHeight == 0)
                stripHeight = height;

            // x walks rows and y walks columns (names swapped); edge strips are trimmed so the
            // strips tile the image exactly.
            int x = 0;
            while (x < height)
            {
                int actualHeight = Math.Min(stripHeight, height - x);

                int y = 0;
                while (y < width)
                {
                    int actualWidth = Math.Min(stripWidth, width - y);

                    stripRectList.Add(new ImageRegion(y, x, actualWidth, actualHeight));

                    y += actualWidth;
                }

                x += actualHeight;
            }
        }

        /// <summary>
        /// Gets the rows histogram.
        /// </summary>
        /// <param name="bitmap">Source bitmap.</param>
        /// <param name="bitmapWidth">Width of the source bitmap.</param>
        /// <param name="region">The region of histogram source.</param>
        /// <returns>Rows histogram.</returns>
        static int[] GetRowsHistogram(bool[] bitmap, int bitmapWidth, ImageRegion region)
        {
            int height = region.Height;
            int width = region.Width;
            // One bin per row of the region, holding its black-pixel count.
            int[] histogram = new int[height];

            int inputIndex = region.Y * bitmapWidth + region.X;
            // for each row
            for (int row = 0; row < height; row++)
            {
                int sum = 0;
                for (int col = 0; col < width; col++)
                {
                    // if pixel is black
                    if (bitmap[inputIndex + col])
                        sum++;
                }
                // set current value
                histogram[row] = sum;

                inputIndex += bitmapWidth;
            }

            return histogram;
        }

        /// <summary>
        /// Gets the columns histogram.
        /// </summary>
        /// <param name="bitmap">The source bitmap.</param>
        /// <param name="bitmapWidth">Width of the source bitmap.</param>
        /// <param name="region">The region of histogram source.</param>
        /// <returns>Columns histogram.</returns>
        static int[] GetColumnsHistogram(
            bool[] bitmap, int bitmapWidth, ImageRegion region)
        {
            int height = region.Height;
            int width = region.Width;
            // One bin per column of the region, accumulated over all its rows.
            int[] histogram = new int[width];

            int inputIndex = region.Y * bitmapWidth + region.X;
            // for each row
            for (int row = 0; row < height; row++)
            {
                // for each column
                for (int col = 0; col < width; col++)
                {
                    // if pixel is black
                    if (bitmap[inputIndex + col])
                        histogram[col]++;
                }
                // set current value
                inputIndex += bitmapWidth;
            }

            return histogram;
        }

        /// <summary>
        /// Gets the average value, which is calculated on basis of specified values and weights.
        /// </summary>
        /// <param name="values">The collection of values.</param>
        /// <param name="weights">The collection of weights.</param>
        /// <returns>The average value, which is calculated on basis of specified values and weights.</returns>
        static double GetAverageValue(IList<double> values, IList<int> weights)
        {
            int length = values.Count;
            // Callers only pass non-empty lists; an empty list throws.
            if (length == 0)
                throw new ArgumentException();

            // Z of W(i) * X(i)
            double summ = 0;
            // Z of W(i)
            int weightSumm = 0;
            for (int i = 0; i < length; i++)
            {
                summ += values[i] * weights[i];
                weightSumm += weights[i];
            }

            // return a/b
            return summ / weightSumm;
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
