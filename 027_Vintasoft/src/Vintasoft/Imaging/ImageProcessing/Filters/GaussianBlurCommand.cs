using System;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Blurs the image by the convolution with a Gaussian kernel.
    /// </summary>
    public class GaussianBlurCommand : ConvolutionBasedCommand
    {
        #region Fields

        int _windowSize = 3;

        bool _autoCalculateSigma = true;

        double _sigma = 1.0;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GaussianBlurCommand"/> class.
        /// </summary>
        public GaussianBlurCommand()
            : base(StringTable.GetCommandName())
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the size (odd, at least 3) of the kernel.
        /// </summary>
        public int WindowSize
        {
            get { return _windowSize; }
            set
            {
                if (value < 3)
                    throw new ArgumentException(StringTable.IntegerGreaterThan());
                if (value % 2 == 0)
                    throw new ArgumentException(StringTable.IntegerOddValue());
                _windowSize = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the standard deviation is calculated from the
        /// window size (0.3 * ((WindowSize - 1) / 2 - 1) + 0.8).
        /// </summary>
        public bool AutoCalculateSigma
        {
            get { return _autoCalculateSigma; }
            set { _autoCalculateSigma = value; }
        }

        /// <summary>
        /// Gets or sets the standard deviation of the kernel, used when
        /// <see cref="AutoCalculateSigma"/> is <b>false</b>.
        /// </summary>
        public double Sigma
        {
            get { return _sigma; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();
                _sigma = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public override object Clone()
        {
            GaussianBlurCommand command = new GaussianBlurCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Copies all settings to specified command.
        /// </summary>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            GaussianBlurCommand gaussianBlur = (GaussianBlurCommand)command;
            gaussianBlur.WindowSize = WindowSize;
            gaussianBlur.AutoCalculateSigma = AutoCalculateSigma;
            gaussianBlur.Sigma = Sigma;
        }

        /// <summary>
        /// Gives the convolution the Gaussian kernel (weights scaled to integers, divisor
        /// calculated from their sum).
        /// </summary>
        protected override void SetConvolutionParams(ConvolutionCommand convolution)
        {
            int radius = _windowSize / 2;
            double sigma = _autoCalculateSigma ? 0.3 * (radius - 1) + 0.8 : _sigma;
            long[,] kernel = new long[_windowSize, _windowSize];
            for (int y = -radius; y <= radius; y++)
                for (int x = -radius; x <= radius; x++)
                    kernel[y + radius, x + radius] = (long)Math.Round(1000.0 * Math.Exp(-(x * x + y * y) / (2.0 * sigma * sigma)));
            convolution.AutoCalculateMatrixDivisor = true;
            convolution.KernelMatrix = kernel;
        }

        #endregion
    }
}
