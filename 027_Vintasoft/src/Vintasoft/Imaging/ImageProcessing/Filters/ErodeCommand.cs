using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Erodes image.
    /// </summary>
    public class ErodeCommand : ProcessingCommandWithRegion
    {

        #region Class Erodecommand

        #region Fields

        // supported pixel formats
        static ReadOnlyCollection<PixelFormat> _pixelFormats;

        #endregion



        #region Constructor

        /// <summary>
        /// The list is built once per type and exposed read-only, so every instance shares it and
        /// callers cannot add formats.
        /// </summary>
        static ErodeCommand()
        {
            List<PixelFormat> formats = new List<PixelFormat>();
            formats.Add(PixelFormat.Bgr24);
            formats.Add(PixelFormat.Bgra32);
            formats.Add(PixelFormat.Gray8);
            formats.Add(PixelFormat.BlackWhite);

            _pixelFormats = formats.AsReadOnly();
        }

        #endregion

        #region Default constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ErodeCommand"/> class.
        /// </summary>
        public ErodeCommand()
            : this(3)
        {
        }

        #endregion


        #region ErodeCommand class

        #region Fields

        /// <summary>
        /// Both fields are overwritten by the constructors through the property setters, so these
        /// initialisers only matter if a setter is bypassed.
        /// </summary>
        private int _windowSize = 3;
        private ImageProcessingDirection _direction = ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical;

        #endregion




        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ErodeCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Filter window size.</param>
        public ErodeCommand(int windowSize)
            : this(windowSize, ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErodeCommand"/> class.
        /// </summary>
        /// <param name="windowSize">Filter window size.</param>
        /// <param name="direction">Direction in which image must be processed.</param>
        public ErodeCommand(int windowSize, ImageProcessingDirection direction)
        {
            // Assigning through the property runs the positive and odd checks, so an invalid size
            // throws here rather than during processing.
            WindowSize = windowSize;
            Direction = direction;
        }

        #endregion


        #endregion



        #region Command members

        #region Properties

        /// <summary>
        /// Gets the name of image processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.GetErodeCommandName();
            }
        }

        /// <summary>
        /// Gets a list of pixel formats, which can be used as source format by image processing command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _pixelFormats;
            }
        }	
	
        #endregion



        #region Properties

        /// <summary>
        /// Window size for the filter.
        /// Possible value is any positive odd value.
        /// </summary>
        [DefaultValue(3), Description("Window size for the filter.\r\nPossible value is any positive odd value.")]
        public int WindowSize
        {
            get
            {
                return _windowSize;
            }
            // Only positive odd sizes are accepted, which gives the window a centre pixel: 1, 3
            // and 5 pass, while 0 and 4 throw ArgumentException.
            set 
            {
                if (value < 1)
                    throw new ArgumentException(StringTable.GetParameterMustBePositiveMessage());
                if (value % 2 == 0)
                    throw new ArgumentException(StringTable.GetParameterMustBeOddMessage());

                _windowSize = value;
            }
        }

        /// <summary>
        /// Gets or sets direction in which image must be processed.
        /// </summary>
        [DefaultValue(ImageProcessingDirection.Horizontal | ImageProcessingDirection.Vertical), Description("Direction in which image should be processed.")]
        public ImageProcessingDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
            }
        }

        #endregion




        #region Methods

        /// <summary>
        /// Returns pixel format, which will be used for output image
        /// if user defined an input image specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Specifies a pixel format of an input image.</param>
        /// <returns>
        /// Pixel format, which will be used by the output image if
        /// user defined an input image specified pixel format.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Erosion keeps the input format; any format outside the supported list maps to
            // Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Returns a copy of image processing command.
        /// </summary>
        public override object Clone()
        {
            // The parameterless constructor sets a window of 3 and both directions, and CopyTo
            // then overwrites them with this instance's values.
            ErodeCommand command = new ErodeCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Copies properties of current <see cref="ImageProcessingCommand"/> to another <see cref="ImageProcessingCommand"/>.
        /// </summary>
        /// <param name="command"><see cref="ImageProcessingCommand"/>, where current <see cref="ImageProcessingCommand"/> must be copied.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            // The cast throws InvalidCastException if the target is not an ErodeCommand, after
            // base.CopyTo has already copied the shared settings.
            ErodeCommand maximumFilterCommand = (ErodeCommand)command;
            maximumFilterCommand.WindowSize = WindowSize;
            maximumFilterCommand.Direction = Direction;

        }

        /// <summary>
        /// Returns optimal regions for parallel processing of <see cref="VintasoftImage"/>.
        /// </summary>
        /// <param name="image">Image, which will be processed.</param>
        /// <param name="rect">Area of image, which will be processed.</param>
        /// <param name="regionCount">Expected count of regions.</param>
        /// <param name="requiredMargin">Size of area, which will be added to region.</param>
        public override Rectangle[] GetRegionOptimalDecomposition(VintasoftImage image, Rectangle rect, int regionCount, out int requiredMargin)
        {
            // The decomposition comes from a processor built with the same window size as
            // processing, so the margin it reports matches the neighbourhood erosion reads.
            ErosionProcessor filter = new ErosionProcessor(_windowSize, ByteOrderMode.Maximum);
            return filter.GetRegionOptimalDecomposition(image, rect, regionCount, out requiredMargin);
        }

        #endregion



        #region Protected method

        /// <summary>
        /// Processes the specified image.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            ErosionProcessor filter = new ErosionProcessor(_windowSize, ByteOrderMode.Maximum);
            filter.SetFilterDirection(_direction);
            filter.RegionOfInterest = RegionOfInterest;

            // The handler is attached only for this run and detached afterwards, so the per-call
            // processor does not keep a reference to this command.
            filter.Progress += FilterProgress;
            filter.IsNested = true;
            // If ExecuteInPlace throws, the detach below is skipped, but the processor is local
            // and is discarded anyway.
            bool result = filter.ExecuteInPlace(image);
            filter.Progress -= FilterProgress;
            return result;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Handles the Progress event of the filter.
        /// </summary>
        private void FilterProgress(object sender, ImageProcessingProgressEventArgs e)
        {
            // A false return from RaiseProgress sets Cancel on the inner processor's event args,
            // so cancellation at this command's level stops the nested processor.
            if (!RaiseProgress(e.Progress, e.CanCancel))
                e.Cancel = true;
        }
        #endregion

        #endregion

        #endregion
    }
}
