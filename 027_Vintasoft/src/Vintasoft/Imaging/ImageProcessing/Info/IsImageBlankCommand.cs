using System;
using System.ComponentModel;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Checks whether image is blank, that is whether the noise level of the image does not exceed
    /// the permitted noise level.
    /// </summary>
    public class IsImageBlankCommand : ProcessingCommandBase
    {

        #region Constants

        /// <summary>
        /// A pixel is noise when its luminosity differs from the background luminosity by more
        /// than this (a quarter of the luminosity range).
        /// </summary>
        const int NOISE_LUMINOSITY_DIFFERENCE = 64;

        #endregion



        #region Fields

        float _maxNoiseLevel = 0.01f;
        IsImageBlankCommandResult _result = new IsImageBlankCommandResult();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IsImageBlankCommand"/> class.
        /// </summary>
        public IsImageBlankCommand()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return Resources.GetString("IsImageBlankCommandName");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ProcessingCommandBase"/> can change an image.
        /// </summary>
        public override bool CanModifyImage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the permitted noise level.
        /// </summary>
        /// <value>
        /// Permitted noise level. Possible values from 0 (0%) to 1 (100%). The default value is 0.01.
        /// </value>
        [DefaultValue(0.01f)]
        [Description("Permitted noise level.\r\nPossible values from 0 (0%) to 1 (100%).")]
        public float MaxNoiseLevel
        {
            get
            {
                return _maxNoiseLevel;
            }
            set
            {
                _maxNoiseLevel = Math.Max(0, Math.Min(1f, value));
            }
        }

        /// <summary>
        /// Gets the processing result of the image.
        /// </summary>
        [Browsable(false)]
        public IsImageBlankCommandResult Result
        {
            get
            {
                return _result;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of the processed image.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of the input image.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of this processing command.
        /// </summary>
        public override object Clone()
        {
            IsImageBlankCommand command = new IsImageBlankCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Copies the parameters to the specified processing command.
        /// </summary>
        /// <param name="command">A processing command to which to copy the parameters of this command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            ((IsImageBlankCommand)command).MaxNoiseLevel = MaxNoiseLevel;
        }

        /// <summary>
        /// Measures the noise level of the image: the part of its pixels whose luminosity differs
        /// from the most frequent luminosity (the background) by more than a quarter of the range.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>Always <b>false</b>, because the image is never modified.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            GetHistogramCommand getHistogramCommand = new GetHistogramCommand();
            getHistogramCommand.IsNested = true;
            getHistogramCommand.Results = Results;
            getHistogramCommand.HistogramType = HistogramType.Luminosity;
            getHistogramCommand.ExecuteInPlace(image);
            int[] histogram = getHistogramCommand.LuminosityHistogram;

            int background = 0;
            for (int i = 1; i < histogram.Length; i++)
                if (histogram[i] > histogram[background])
                    background = i;

            long noisePixelCount = 0;
            for (int i = 0; i < histogram.Length; i++)
                if (Math.Abs(i - background) > NOISE_LUMINOSITY_DIFFERENCE)
                    noisePixelCount += histogram[i];

            long pixelCount = (long)image.Width * image.Height;
            float noiseLevel = pixelCount == 0 ? 0 : (float)noisePixelCount / pixelCount;
            _result = new IsImageBlankCommandResult(noiseLevel <= _maxNoiseLevel, noiseLevel, _maxNoiseLevel);

            if (Results != null)
                Results.Add(_result);

            return false;
        }

        #endregion

    }
}
