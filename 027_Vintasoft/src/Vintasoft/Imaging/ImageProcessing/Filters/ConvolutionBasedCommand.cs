namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    #region USING

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel;
    using System.Drawing;

    #endregion



    /// <summary>
    /// Described base class for command that performs image processing operation via calling of <b>ConvolutionCommand</b> command.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// You can use <see cref="VintasoftImage.ExecuteCommand(ProcessingCommandBase)"/> method of 
    /// <see cref="VintasoftImage"/> class to process image by command.
    /// </para>
    /// 
    /// <para>
    /// This command supports the following pixel formats:
    /// <see cref="PixelFormat.Gray8"/>, <see cref="PixelFormat.Gray16"/>, <see cref="PixelFormat.Bgr24"/>, 
    /// <see cref="PixelFormat.Bgr32"/>, <see cref="PixelFormat.Bgr48"/>, <see cref="PixelFormat.Bgra32"/>,
    /// <see cref="PixelFormat.Bgra64"/>.
    /// </para>
    /// </remarks>
    [Serializable()]
    public abstract class ConvolutionBasedCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Pixel formats shared by all convolution-based filters, including the gray formats.
        /// </summary>
        private static readonly ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        /// <summary>
        /// Color channel(s) to process.
        /// </summary>
        private RgbColorChannel _colorChannel = RgbColorChannel.RGB;

        /// <summary>
        /// Name of command.
        /// </summary>
        private string _name;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="ConvolutionBasedCommand"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "These are static fields initialization code, and they cannot be inline")]
        static ConvolutionBasedCommand()
        {
            List<PixelFormat> pixelFormats = new List<PixelFormat>();
            pixelFormats.Add(PixelFormat.Gray8);
            pixelFormats.Add(PixelFormat.Gray16);

            pixelFormats.Add(PixelFormat.Bgr24);
            pixelFormats.Add(PixelFormat.Bgr32);
            pixelFormats.Add(PixelFormat.Bgr48);

            pixelFormats.Add(PixelFormat.Bgra32);
            pixelFormats.Add(PixelFormat.Bgra64);

            _supportedPixelFormats = pixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionBasedCommand"/> class with specified name.
        /// </summary>
        /// <param name="name">Command name.</param>
        protected ConvolutionBasedCommand(string name)
            : base()
        {
            _name = name;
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
                return _name;
            }
        }

        /// <summary>
        /// Gets the supported pixel formats.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets or sets color channel(s) to process.
        /// </summary>
        [Description("Color channel(s) to process.")]
        [DefaultValue(RgbColorChannel.RGB)]
        public RgbColorChannel ColorChannel
        {
            get
            {
                return _colorChannel;
            }
            set
            {
                _colorChannel = value;
            }
        }

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Returns output pixel format for specified input pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">The input pixel format.</param>
        /// <returns>
        /// The output pixel format.
        /// If specified input pixel format is not supported then <see cref="PixelFormat.Undefined"/>.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (this.IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Splits the region into several rectangles in order to achieve better performance of command execution on multi-core systems.
        /// </summary>
        /// <param name="image">Image that should be processed.</param>
        /// <param name="rect">Region of image that should be processed.</param>
        /// <param name="regionCount">Recommended count of regions.</param>
        /// <param name="requiredMargin">Size of image margin that is required for specified processing operation.</param>
        /// <returns>List of rectangles.</returns>
        public override Rectangle[] GetRegionOptimalDecomposition(
            VintasoftImage image, Rectangle rect, int regionCount, out int requiredMargin)
        {
            // The margin and the decomposition come from a fresh convolution command with the same
            // settings, so they match the kernel that ProcessImageInPlace will use.
            ConvolutionCommand command = CreateConvolutionCommand();
            return command.GetRegionOptimalDecomposition(image, rect, regionCount, out requiredMargin);
        }

        /// <summary>
        /// Copies the parameters of this instance into specified command.
        /// </summary>
        /// <param name="command">Command that is a copy of current instance.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            ConvolutionBasedCommand convolutionBasedCommand = (ConvolutionBasedCommand)command;
            convolutionBasedCommand.ColorChannel = this.ColorChannel;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Performs this command on specified bitmap data.
        /// </summary>
        /// <param name="image">Imaga data.</param>
        /// <returns>
        /// <b>True</b> - command executed successfully;<br />
        /// <b>False</b> - command execution is failed.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // A new convolution command is built on each run, so settings changed since the last
            // run are applied.
            ConvolutionCommand command = CreateConvolutionCommand();
            // The handler is removed in finally so that the temporary command keeps no reference
            // to this instance, even when it throws.
            command.Progress += command_Progress;

            try
            {
                return command.ExecuteInPlace(image);
            }
            finally
            {
                command.Progress -= command_Progress;
            }
        }

        /// <summary>
        /// Sets the parameters of the convolution command.
        /// </summary>
        /// <param name="convolution">The convolution command.</param>
        protected abstract void SetConvolutionParams(ConvolutionCommand convolution);

        #endregion

        #region Private

        /// <summary>
        /// Creates the convolution command.
        /// </summary>
        /// <returns>Convolution command.</returns>
        private ConvolutionCommand CreateConvolutionCommand()
        {
            ConvolutionCommand command = new ConvolutionCommand();
            // With automatic divisor, subclasses only need to give matrix weights in
            // SetConvolutionParams.
            command.AutoCalculateMatrixDivisor = true;
            command.ColorChannel = this.ColorChannel;

            // Subclass parameters are applied after the defaults, so they can override the divisor
            // and channel. The nested flag and the region are set afterwards and always win.
            SetConvolutionParams(command);

            command.IsNested = true;
            command.RegionOfInterest = this.RegionOfInterest;
            return command;
        }

        /// <summary>
        /// Handles the Progress event of the command object.
        /// </summary>
        private void command_Progress(object sender, ImageProcessingProgressEventArgs e)
        {
            // A refused progress report turns into a cancel request for the convolution.
            if(!RaiseProgress(e.Progress, e.CanCancel))
                e.Cancel = true;
        }

        #endregion

        #endregion

    }
}
