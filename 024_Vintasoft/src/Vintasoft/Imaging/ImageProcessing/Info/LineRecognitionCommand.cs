using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using App;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Finds lines (of forms, tables, strikeouts...) on an image; the image is not changed and
    /// the found lines are read from <see cref="Lines"/> after execution.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class LineRecognitionCommand : ProcessingCommandWithRegion
    {
        #region Fields

        static ReadOnlyCollection<PixelFormat> _supportedInputPixelFormats;

        ProcessingCommandBase _binarization = new ChangePixelFormatToBlackWhiteCommand();

        LinesType _linesType = LinesType.Custom;

        int _minWidth = 1;

        int _maxWidth = 15;

        int _minLength = 100;

        int _maxLength = 3000;

        double _minSizeRatio = 1.0;

        double _minConfidence = 0.75;

        ImageProcessingDirection _direction = ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical;

        double _maxCurvature = 0.1;

        bool _reconnectBrokenObjects = true;

        int _maxDeviationAngle = 5;

        LineEndsType _lineEndsType = LineEndsType.Any;

        int _maxGapLength = 0;

        ReadOnlyCollection<LineInfo> _lines = new List<LineInfo>().AsReadOnly();

        bool _isCanceled;

        #endregion



        #region Constructors

        static LineRecognitionCommand()
        {
            List<PixelFormat> pxFormatList = new List<PixelFormat>();
            pxFormatList.Add(PixelFormat.BlackWhite);
            pxFormatList.Add(PixelFormat.Indexed1);
            pxFormatList.Add(PixelFormat.Indexed4);
            pxFormatList.Add(PixelFormat.Indexed8);
            pxFormatList.Add(PixelFormat.Gray8);
            pxFormatList.Add(PixelFormat.Gray16);
            pxFormatList.Add(PixelFormat.Bgr24);
            pxFormatList.Add(PixelFormat.Bgr48);
            pxFormatList.Add(PixelFormat.Bgr32);
            pxFormatList.Add(PixelFormat.Bgra32);
            pxFormatList.Add(PixelFormat.Bgra64);
            _supportedInputPixelFormats = pxFormatList.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineRecognitionCommand"/> class.
        /// </summary>
        public LineRecognitionCommand()
        {
            // validate license
            LicenseManager.Validate(this.GetType());
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets name of command.
        /// </summary>
        public override string Name
        {
            get { return StringTable.ReadLineRecognitionName(); }
        }

        /// <summary>
        /// Gets a value indicating whether this command can modify the source image.
        /// </summary>
        public override bool CanModifyImage
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the supported pixel formats for processing by this command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return _supportedInputPixelFormats; }
        }

        /// <summary>
        /// Gets the lines found by the last execution.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<LineInfo> Lines
        {
            get { return _lines; }
        }

        /// <summary>
        /// Gets or sets the type of lines.
        /// </summary>
        [DefaultValue(LinesType.Custom)]
        public LinesType LinesType
        {
            get { return _linesType; }
            set { _linesType = value; }
        }

        /// <summary>
        /// Gets or sets the minimum width of line (0 - automatic).
        /// </summary>
        [DefaultValue(1)]
        public int MinWidth
        {
            get { return _minWidth; }
            set { _minWidth = value; }
        }

        /// <summary>
        /// Gets or sets the maximum width of line (0 - automatic).
        /// </summary>
        [DefaultValue(15)]
        public int MaxWidth
        {
            get { return _maxWidth; }
            set { _maxWidth = value; }
        }

        /// <summary>
        /// Gets or sets the minimum length of line (0 - automatic).
        /// </summary>
        [DefaultValue(100)]
        public int MinLength
        {
            get { return _minLength; }
            set { _minLength = value; }
        }

        /// <summary>
        /// Gets or sets the maximum length of line (0 - automatic).
        /// </summary>
        [DefaultValue(3000)]
        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        /// <summary>
        /// Gets or sets the minimum length-to-width ratio of line.
        /// </summary>
        [DefaultValue(1.0)]
        public double MinSizeRatio
        {
            get { return _minSizeRatio; }
            set { _minSizeRatio = value; }
        }

        /// <summary>
        /// Gets or sets the minimum confidence of line (the part of the line's rows that must hold the line).
        /// </summary>
        [DefaultValue(0.75)]
        public double MinConfidence
        {
            get { return _minConfidence; }
            set { _minConfidence = value; }
        }

        /// <summary>
        /// Gets or sets the lines direction.
        /// </summary>
        [DefaultValue(ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)]
        public ImageProcessingDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        /// <summary>
        /// Gets or sets the maximum curvature of lines.
        /// </summary>
        [DefaultValue(0.1)]
        public double MaxCurvature
        {
            get { return _maxCurvature; }
            set { _maxCurvature = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether broken objects are reconnected.
        /// </summary>
        [DefaultValue(true)]
        public bool ReconnectBrokenObjects
        {
            get { return _reconnectBrokenObjects; }
            set { _reconnectBrokenObjects = value; }
        }

        /// <summary>
        /// Gets or sets the maximum angle, in degrees, of line deviation from direction.
        /// </summary>
        [DefaultValue(5)]
        public int MaxDeviationAngle
        {
            get { return _maxDeviationAngle; }
            set { _maxDeviationAngle = value; }
        }

        /// <summary>
        /// Gets or sets the lines ends type.
        /// </summary>
        [DefaultValue(LineEndsType.Any)]
        public LineEndsType LineEndsType
        {
            get { return _lineEndsType; }
            set { _lineEndsType = value; }
        }

        /// <summary>
        /// Gets or sets the maximum length of line gap.
        /// </summary>
        [DefaultValue(0)]
        public int MaxGapLength
        {
            get { return _maxGapLength; }
            set { _maxGapLength = value; }
        }

        /// <summary>
        /// Gets or sets the binarization command applied to a not-black-white images.
        /// </summary>
        [Browsable(true)]
        [TypeConverter(typeof(SimpleTypeConverter))]
        public ProcessingCommandBase Binarization
        {
            get { return _binarization; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _binarization = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the output pixel format for the input pixel format.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a deep copy of command.
        /// </summary>
        public override object Clone()
        {
            LineRecognitionCommand command = new LineRecognitionCommand();
            command.RegionOfInterest = RegionOfInterest;
            command.IsNested = IsNested;
            command.Results = Results;
            command._binarization = (ProcessingCommandBase)_binarization.Clone();
            command._linesType = _linesType;
            command._minWidth = _minWidth;
            command._maxWidth = _maxWidth;
            command._minLength = _minLength;
            command._maxLength = _maxLength;
            command._minSizeRatio = _minSizeRatio;
            command._minConfidence = _minConfidence;
            command._direction = _direction;
            command._maxCurvature = _maxCurvature;
            command._reconnectBrokenObjects = _reconnectBrokenObjects;
            command._maxDeviationAngle = _maxDeviationAngle;
            command._lineEndsType = _lineEndsType;
            command._maxGapLength = _maxGapLength;
            return command;
        }

        /// <summary>
        /// Finds the lines on the image.
        /// </summary>
        /// <returns>Always false, the image is not changed.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            _isCanceled = false;
            _lines = new List<LineInfo>().AsReadOnly();
            Rectangle roi = GetSafeRegionOfInterest(image);

            // a limit given as 0 (automatic) takes the widest range the region allows
            int regionSize = Math.Max(roi.Width, roi.Height);
            int minWidth = _minWidth > 0 ? _minWidth : 1;
            int maxWidth = _maxWidth > 0 ? _maxWidth : regionSize;
            int minLength = _minLength > 0 ? _minLength : 1;
            int maxLength = _maxLength > 0 ? _maxLength : regionSize;

            VintasoftImage blackWhiteImage = image;
            if (image.PixelFormat != PixelFormat.BlackWhite)
            {
                _binarization.IsNested = true;
                blackWhiteImage = _binarization.Execute(image);
            }
            try
            {
                // The detector follows objects along the columns of its mask: scanning the rows
                // (cross-sections of vertical lines) finds vertical lines, scanning the columns
                // (the transposed mask) finds horizontal lines. LineEndsType BothEnds (1) asks
                // the detector for mode 2 (both ends free), OneOrBoth (2) for mode 1, Any (3) for no check.
                StrokeDetector detector = new StrokeDetector(minWidth, maxWidth, minLength, maxLength, false, false,
                    _maxDeviationAngle, _maxCurvature, _reconnectBrokenObjects, 3 - (int)_lineEndsType, _maxGapLength);
                detector.SearchHorizontal = (_direction & ImageProcessingDirection.Vertical) != 0;
                detector.SearchVertical = (_direction & ImageProcessingDirection.Horizontal) != 0;

                TextBlockDetectCommand detectCommand = new TextBlockDetectCommand();
                detectCommand.IsNested = true;
                detectCommand.RegionOfInterest = new RegionOfInterest(roi);
                List<ComponentFilter> filters = new List<ComponentFilter>();
                filters.Add(detector);
                detectCommand.Filters = filters;
                detectCommand.MatchThreshold = _minConfidence;
                detectCommand.Progress += DetectCommand_Progress;
                detectCommand.Canceled += DetectCommand_Canceled;
                detectCommand.ExecuteInPlace(blackWhiteImage);
                if (_isCanceled)
                    return false;

                List<LineInfo> lines = new List<LineInfo>();
                foreach (DetectedBlock block in detectCommand.Blocks)
                {
                    ContourShape contour = block as ContourShape;
                    if (contour == null)
                        continue;
                    // length-to-width ratio: the longer side of the outline against the average width
                    RectangleF bounds = contour.ToGraphicsPath().GetBounds();
                    double length = Math.Max(bounds.Width, bounds.Height);
                    if (contour.Thickness > 0 && length / contour.Thickness < _minSizeRatio)
                        continue;
                    lines.Add(new LineInfo(contour));
                }
                _lines = lines.AsReadOnly();

                if (Results != null)
                    Results.Add(new LineRecognitionCommandResult(minWidth, maxWidth, minLength, maxLength));
            }
            finally
            {
                if (blackWhiteImage != image)
                    blackWhiteImage.Dispose();
            }
            return false;
        }

        void DetectCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            e.Cancel = !RaiseProgress(e.Progress, e.CanCancel);
        }

        void DetectCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            _isCanceled = true;
        }

        #endregion
    }
}
