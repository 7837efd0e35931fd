using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;

using App;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// Object that removes lines from images and works with regions of interest.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public class LineRemovalCommand : ProcessingCommandWithRegion
    {
        #region Fields

        /// <summary>
        /// Every public property passes straight through to one of these two inner commands, so
        /// their values live in the inner commands and not in this class.
        /// </summary>
        LineRecognitionCommand _lineRecognitionFilter;
        LineFillingCommand _lineFillingCommand;

        static ReadOnlyCollection<PixelFormat> _supportedInputPixelFormats;

        #endregion



        #region Constructors

        /// <summary>
        /// The supported formats are built once for all instances. They are read-only, so callers
        /// cannot change what IsPixelFormatSupported accepts.
        /// </summary>
        static LineRemovalCommand()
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
        /// Initializes a new instance of the <see cref="LineRemovalCommand"/> class.
        /// </summary>
        public LineRemovalCommand()
            : this(true, LinesType.Custom)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LineRemovalCommand"/> class.
        /// </summary>
        /// <param name="fillColor">The filling color of lines.</param>
        public LineRemovalCommand(Color fillColor)
            : this(fillColor, LinesType.Custom)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LineRemovalCommand"/> class.
        /// </summary>
        /// <param name="linesType">Type of lines.</param>
        public LineRemovalCommand(LinesType linesType)
            : this(true, linesType)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LineRemovalCommand"/> class.
        /// </summary>
        /// <param name="fillColor">The filling color of lines.</param>
        /// <param name="linesType">Type of lines.</param>
        public LineRemovalCommand(Color fillColor, LinesType linesType)
            : this(false, linesType)
        {
            // FillColorAutoDetection is already false here, so this color is the one that gets
            // painted.
            _lineFillingCommand.FillColor = fillColor;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LineRemovalCommand" /> class.
        /// </summary>
        /// <param name="fillColorAutoDetection">Indicates whether the color for lines filling is automatically detected.</param>
        /// <param name="typeOfLines">Type of lines.</param>
        private LineRemovalCommand(bool fillColorAutoDetection, LinesType typeOfLines)
        {
            _lineRecognitionFilter = new LineRecognitionCommand();
            _lineFillingCommand = new LineFillingCommand();



            // validate license
            LicenseManager.Validate(this.GetType());



            // This runs after the inner commands are created, because the public constructors
            // write through to them. The Color constructor sets FillColor only after this chained
            // call returns.
            _lineFillingCommand.FillColorAutoDetection = fillColorAutoDetection;
            _lineRecognitionFilter.LinesType = typeOfLines;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.ReadText1482Len24();
            }
        }

        /// <summary>
        /// Gets the supported pixel formats for processing by this command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return _supportedInputPixelFormats; }
        }

        #endregion



        #region Properties.Line Recognition

        /// <summary>
        /// Gets or sets the type of lines to remove.
        /// </summary>
        [Description("Type of lines to remove.")]
        [DefaultValue(LinesType.Custom)]
        public LinesType LinesType
        {
            get
            {
                return _lineRecognitionFilter.LinesType;
            }
            set
            {
                _lineRecognitionFilter.LinesType = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum width of line.
        /// </summary>
        /// <value>
        /// 0 -- minimal width of line is calculated automatically;
        /// 1 and more -- minimum width of line.
        /// </value>
        [DefaultValue(1)]
        [Description("Minimum width of line.\r\n" +
                     "0 - minimal width of line is calculated automatically; " +
                     "1 and more - minimum width of line.")]
        public int MinWidth
        {
            get
            {
                return _lineRecognitionFilter.MinWidth;
            }
            set
            {
                _lineRecognitionFilter.MinWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of line.
        /// </summary>
        /// <value>
        /// 0 -- maximum width of line is calculated automatically;
        /// 1 and more -- maximum width of line.
        /// </value>
        [Description("Maximum width of line.\r\n" +
                     "0 - maximum width of line is calculated automatically; " +
                     "1 and more - maximum width of line.")]
        [DefaultValue(15)]
        public int MaxWidth
        {
            get
            {
                return _lineRecognitionFilter.MaxWidth;
            }
            set
            {
                _lineRecognitionFilter.MaxWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum length of line.
        /// </summary>
        /// <value>
        /// 0 -- minimal length of line is calculated automatically;
        /// 1 and more -- minimum length of line.
        /// </value>
        [DefaultValue(100)]
        [Description("Minimum length of line.\r\n" +
                     "0 - minimal length of line is calculated automatically; " +
                     "1 and more - minimum length of line.")]
        public int MinLength
        {
            get
            {
                return _lineRecognitionFilter.MinLength;
            }
            set
            {
                _lineRecognitionFilter.MinLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length of line.
        /// </summary>
        /// <value>
        /// 0 -- maximum length of line is calculated automatically;
        /// 1 and more -- maximum length of line.
        /// </value>
        [Description("Maximum length of line.\r\n" +
                     "0 - maximum length of line is calculated automatically; " +
                     "1 and more - maximum length of line.")]
        [DefaultValue(3000)]
        public int MaxLength
        {
            get
            {
                return _lineRecognitionFilter.MaxLength;
            }
            set
            {
                _lineRecognitionFilter.MaxLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum length-to-width ratio of line.
        /// </summary>
        /// <value>
        /// Valid values are from 1.0.
        /// </value>
        [Description("Minimum length-to-width ratio of line.\r\n" +
                     "Valid values are 1.0 and more.")]
        [DefaultValue(1.0)]
        public double MinSizeRatio
        {
            get
            {
                return _lineRecognitionFilter.MinSizeRatio;
            }
            set
            {
                _lineRecognitionFilter.MinSizeRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum confidine of line.
        /// </summary>
        /// <value>
        /// Valid values are from 0.0 (0%) to 1.0 (100%).
        /// </value>
        [DefaultValue(0.75)]
        [Description("Minimum confidence of line.\r\n" +
                     "Valid values are from 0.0 (0%) to 1.0 (100%).")]
        public double MinConfidence
        {
            get
            {
                return _lineRecognitionFilter.MinConfidence;
            }
            set
            {
                _lineRecognitionFilter.MinConfidence = value;
            }
        }

        /// <summary>
        /// Gets or sets the lines direction.
        /// </summary>
        [DefaultValue(ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)]
        [Description("Direction of lines.")]
        public ImageProcessingDirection Direction
        {
            get
            {
                return _lineRecognitionFilter.Direction;
            }
            set
            {
                _lineRecognitionFilter.Direction = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum curvature of lines.
        /// </summary>
        /// <value>
        /// Valid values are from 0.0 to 1.0.
        /// </value>
        [DefaultValue(0.1)]
        [Description("Maximum curvature of lines.\r\n" +
                     "Valid values are from 0.0 to 1.0.")]
        public double MaxCurvature
        {
            get
            {
                return _lineRecognitionFilter.MaxCurvature;
            }
            set
            {
                _lineRecognitionFilter.MaxCurvature = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the line removal process reconnects broken objects.
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether the line removal process reconnects broken objects.")]
        public bool ReconnectBrokenObjects
        {
            get
            {
                return _lineRecognitionFilter.ReconnectBrokenObjects;
            }
            set
            {
                _lineRecognitionFilter.ReconnectBrokenObjects = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum angle, in degrees, of line deviation from direction.
        /// </summary>
        [DefaultValue(5)]
        [Description("Maximum angle, in degrees, of line deviation from the direction.\r\n" +
                     "Valid values are from 0 to 45.")]
        public int MaxDeviationAngle
        {
            get
            {
                return _lineRecognitionFilter.MaxDeviationAngle;
            }
            set
            {
                _lineRecognitionFilter.MaxDeviationAngle = value;
            }
        }

        /// <summary>
        /// Gets or sets the lines ends type.
        /// </summary>
        [Description("Type of lines ends.")]
        [DefaultValue(LineEndsType.Any)]
        public LineEndsType LineEndsType
        {
            get
            {
                return _lineRecognitionFilter.LineEndsType;
            }
            set
            {
                _lineRecognitionFilter.LineEndsType = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length of line gap.
        /// </summary>
        [DefaultValue(0)]
        [Description("Maximum length of line gap.")]
        public int MaxGapLength
        {
            get
            {
                return _lineRecognitionFilter.MaxGapLength;
            }
            set
            {
                _lineRecognitionFilter.MaxGapLength = value;
            }
        }

        #endregion



        #region Properties.Lines Filling

        /// <summary>
        /// Gets or Sets filling color of lines.
        /// </summary>
        [Description("Color for filling of lines.")]
        [DefaultValue(typeof(Color), "0, 0, 0, 0")]
        public Color FillColor
        {
            get
            {
                return _lineFillingCommand.FillColor;
            }
            set
            {
                _lineFillingCommand.FillColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether color for lines filling is automatically detected.
        /// </summary>
        /// <value>
        ///   <b>true</b> -- color for lines filling is automatically detected;
        ///   <b>false</b> -- color for lines filling is specified by <see cref="FillColor"/>.
        /// </value>
        [Description("Indicates whether color for filling of lines is detected automatically.")]
        [DefaultValue(true)]
        public bool FillColorAutoDetection
        {
            get
            {
                return _lineFillingCommand.FillColorAutoDetection;
            }
            set
            {
                _lineFillingCommand.FillColorAutoDetection = value;
            }
        }

        #endregion



        #region Properties.Protected

        /// <summary>
        /// Gets or sets the binarization command applied to a not-black-white images.
        /// </summary>
        [Description("Binarization command applied to a not-black-white images.")]
        [Browsable(true)]
        [TypeConverter(typeof(SimpleTypeConverter))]
		public ProcessingCommandBase Binarization
        {
            get
            {
                return _lineRecognitionFilter.Binarization;
            }
            set
            {
                _lineRecognitionFilter.Binarization = value;
            }
        }

        #endregion

        int _extCallProgressValue;
        /// <summary>
        /// The stored value is only read and written through these two accessors.
        /// </summary>
        internal int GetStoredIndex()
        {
            return _extCallProgressValue;
        }

        internal void SetStoredIndex(int value)
        {
            _extCallProgressValue = value;
        }

        #region Methods

        /// <summary>
        /// Gets the output pixel format for the input pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">The input pixel format.</param>
        /// <returns>The output pixel format for specified input pixel format.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Processing is in place, so the format stays the same; unsupported formats map to
            // Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>Cloned object.</returns>
        public override object Clone()
        {
            // The parameterless constructor validates the license again and sets defaults. Both
            // inner commands are then replaced by clones, so the copy shares no recognition or
            // filling state with this instance.
            LineRemovalCommand newObj = new LineRemovalCommand();

            newObj.RegionOfInterest = this.RegionOfInterest;
            newObj.IsNested = this.IsNested;
            // Results is shared by reference, not copied, so the clone adds its results to the
            // same collection.
            newObj.Results = this.Results;

            newObj._lineRecognitionFilter = (LineRecognitionCommand)_lineRecognitionFilter.Clone();
            newObj._lineFillingCommand = (LineFillingCommand)_lineFillingCommand.Clone();
            
            return newObj;
        }

        /// <summary>
        /// Processes the specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>Method must return <b>true</b> if command was executed successfully,
        /// otherwise, return <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // This is reset on every run so a cancellation from an earlier run does not make this
            // run return false.
            _isCanceled = false;
            // Recognition and filling both get this same clipped rectangle, so lines are searched
            // for and painted within one area.
            Rectangle roi = GetSafeRegionOfInterest(image);

            // linear size of image region of interest
            if (roi.Width <= 1 || roi.Height <= 1)
                return false;            



            // Nested mode lets this command report the recognition step's progress through its own
            // handlers, as one combined operation.
            _lineRecognitionFilter.IsNested = true;
            _lineRecognitionFilter.RegionOfInterest = new RegionOfInterest(roi);
            // Recognition always gets a results collection, even when the caller gave none. A
            // fresh collection here is discarded after the run, and the LineRemovalCommandResult
            // is added only when Results is set.
            ProcessingCommandResults processingCommandResults = Results;
            if (processingCommandResults == null)
                processingCommandResults = new ProcessingCommandResults();
            _lineRecognitionFilter.Results = processingCommandResults;

            EventHandler<ImageProcessingProgressEventArgs> lineRecognitionFilter_ProgressHandler;
            // The choice of progress handler depends on the input format, because the two formats
            // use different progress ranges.
            if (image.PixelFormat == PixelFormat.BlackWhite)
                lineRecognitionFilter_ProgressHandler = new EventHandler<ImageProcessingProgressEventArgs>(LineRecognitionFilter_blackWhite_Progress);
            else
                lineRecognitionFilter_ProgressHandler = new EventHandler<ImageProcessingProgressEventArgs>(LineRecognitionFilter_Progress);

            _lineRecognitionFilter.Progress += lineRecognitionFilter_ProgressHandler;
            _lineRecognitionFilter.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(lineRecognitionFilter_Canceled);
            // Handlers are detached in finally, so they are never left attached to the reused
            // inner command when recognition throws. A second run would otherwise raise progress
            // twice.
            try
            {
                _lineRecognitionFilter.ExecuteInPlace(image);
            }
            finally
            {
                _lineRecognitionFilter.Progress -= lineRecognitionFilter_ProgressHandler;
                // Removing a freshly created delegate still works, because delegates are equal
                // when they have the same target and method.
                _lineRecognitionFilter.Canceled -= new EventHandler<ImageProcessingCanceledEventArgs>(lineRecognitionFilter_Canceled);
            }
            if (_isCanceled)
                return false;



            // select lines from resuls of line recognition
            ReadOnlyCollection<LineInfo> lines = _lineRecognitionFilter.Lines;

            bool subImageHaveChanges;
            // With no lines found the image is not touched, and filling and its progress range are
            // skipped entirely.
            if (lines.Count == 0)
            {
                subImageHaveChanges = false;
            }
            else
            {
                _lineFillingCommand.IsNested = true;



                // Filling paints exactly the lines recognition just returned, so recognition must
                // run before filling.
                _lineFillingCommand.Lines = lines;
                _lineFillingCommand.RegionOfInterest = new RegionOfInterest(roi);

                _lineFillingCommand.Progress += new EventHandler<ImageProcessingProgressEventArgs>(lineFillingCommand_Progress);
                _lineFillingCommand.Canceled += new EventHandler<ImageProcessingCanceledEventArgs>(lineFillingCommand_Canceled);
                try
                {
                    // execute command
                    subImageHaveChanges = _lineFillingCommand.ExecuteInPlace(image);
                }
                finally
                {
                    _lineFillingCommand.Progress -= new EventHandler<ImageProcessingProgressEventArgs>(lineFillingCommand_Progress);
                    _lineFillingCommand.Canceled -= new EventHandler<ImageProcessingCanceledEventArgs>(lineFillingCommand_Canceled);
                }
                // A cancellation during filling returns false even if part of the image was
                // already painted.
                if (_isCanceled)
                    return false;
            }

            // The LineRemovalCommandResult is added after recognition's own result, so the
            // collection holds both. GetResults picks the newest recognition entry.
            if (Results != null)
            {
                LineRecognitionCommandResult lrraResults = GetResults<LineRecognitionCommandResult>(Results);
                // The width and length limits come from the recognition result, so limits given as
                // 0 (automatic) are reported as the values actually used.
                Results.Add(new LineRemovalCommandResult(lrraResults.MinWidth, lrraResults.MaxWidth, lrraResults.MinLength, lrraResults.MaxLength, lines));
            }
            
            // The return value is whether filling changed the image. It is false when there are no
            // lines, even though the command finished.
            return subImageHaveChanges;
        }

        bool _isCanceled;
        private void LineRecognitionFilter_blackWhite_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Black-white images skip binarization, so recognition maps its 0-100 progress onto
            // 0-20 of this command's overall progress; for example, 50 from recognition is
            // reported as 10.
            e.Cancel = !RaiseProgress(0.2f * e.Progress, e.CanCancel);
        }

        private void LineRecognitionFilter_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Other formats map recognition's 0-100 progress onto 10-20, leaving 0-10 to whatever
            // runs before it. For example, 50 becomes 15. Both mappings end at 20, where filling
            // starts.
            e.Cancel = !RaiseProgress(10 + 0.1f * e.Progress, e.CanCancel);
        }

        void lineRecognitionFilter_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            // This flag is the only way ProcessImageInPlace learns that recognition stopped early,
            // because ExecuteInPlace is not checked for cancellation.
            _isCanceled = true;
        }

        private void lineFillingCommand_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // Filling takes 20-100 of the overall progress; for example, 50 from filling is
            // reported as 60. A false return from RaiseProgress sets Cancel, so a caller
            // cancelling here stops the nested filling command.
            e.Cancel = !RaiseProgress(20  + 0.8f * e.Progress, e.CanCancel);
        }

        void lineFillingCommand_Canceled(object sender, ImageProcessingCanceledEventArgs e)
        {
            // This is set by the filling command's cancellation, and ProcessImageInPlace then
            // returns false after filling.
            _isCanceled = true;
        }


        /// <summary>
        /// This returns the last entry of exactly type T, searching from the end so the result of
        /// the current run wins over older ones. Subclasses of T do not match, and null is returned
        /// when none is found.
        /// </summary>
        private T GetResults<T>(ProcessingCommandResults results) where T : ProcessingCommandResult
        {
            for (int i = results.Count - 1; i >= 0; i--)
            {
                ProcessingCommandResult r = results[i];
                if (r != null && r.GetType() == typeof(T))
                    return (T)r;
            }
            return null;
        }

        #endregion

    }
}
