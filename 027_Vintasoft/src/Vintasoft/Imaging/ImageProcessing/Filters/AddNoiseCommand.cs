using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using ColorConversion;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.ImageProcessing.Filters
{
    /// <summary>
    /// Adds a noise to the image.
    /// </summary>
    /// <remarks>
    /// This command supports all RGB pixel formats and all grayscale pixel formats.
    /// </remarks>
    public class AddNoiseCommand : ProcessingCommandWithRegion
    {

        #region Static constructor
        static AddNoiseCommand()
        {
            // Only these formats are accepted. Each is routed to a matching helper in
            // ProcessImageInPlace, and any other format falls through the switch without changes.
            List<PixelFormat> supportedPixelFormats = new List<PixelFormat>();
            supportedPixelFormats.Add(PixelFormat.BlackWhite);
            supportedPixelFormats.Add(PixelFormat.Indexed1);
            supportedPixelFormats.Add(PixelFormat.Indexed4);
            supportedPixelFormats.Add(PixelFormat.Indexed8);
            supportedPixelFormats.Add(PixelFormat.Bgr24);
            supportedPixelFormats.Add(PixelFormat.Bgr32);
            supportedPixelFormats.Add(PixelFormat.Bgr48);
            supportedPixelFormats.Add(PixelFormat.Bgra32);
            supportedPixelFormats.Add(PixelFormat.Bgra64);
            supportedPixelFormats.Add(PixelFormat.Gray8);
            supportedPixelFormats.Add(PixelFormat.Gray16);

            _supportedPixelFormats = supportedPixelFormats.AsReadOnly();
        }
        #endregion


        #region Fields

        NoiseType _noiseType = NoiseType.Uniform;

        float _noisePercentage = 100;
        int _seedPercentage = 100;
        bool _autoSeedPercentageGeneration = true;

        RgbColorChannel _colorChannel = RgbColorChannel.RGB;

        static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        #region For Perlin's noise

        /// <summary>
        /// The number of octaves of Perlin's noise.
        /// </summary>
        int _n;

        /// <summary>
        /// The amplitude persistence of Perlin's noise.
        /// </summary>
        double _alpha;

        /// <summary>
        /// The scale of negative exponential noise.
        /// </summary>
        double _alpha2;

        /// <summary>
        /// The scale of Rayleigh noise.
        /// </summary>
        double _alpha3;

        /// <summary>
        /// The deviation of Gaussian noise.
        /// </summary>
        double _alpha4;

        /// <summary>
        /// The center of Gaussian noise.
        /// </summary>
        double _alpha5;

        /// <summary>
        /// The seed of uniform noise.
        /// </summary>
        int _alpha6;

        bool _autoNoiseGeneration;

        #endregion

        #region Simple noises

        double _mean = 0;
        double _variance = 100;

        bool _monochromaticNoise;

        #endregion

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        public AddNoiseCommand()
            : this(NoiseType.Uniform, 100, 0, RgbColorChannel.RGB)
        {
        }


        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        /// <param name="noiseType">Type of noise to add to the image.</param>
        /// <param name="autoNoiseGeneration">Indicates whether the variance and mean are calculated automatically or not.</param>
        /// <param name="noisePercentage">The noise rate on image.</param>
        /// <param name="monochromaticNoise">Indicates whether the noise is monochromatic or not.</param>
        public AddNoiseCommand(NoiseType noiseType, bool autoNoiseGeneration, float noisePercentage, bool monochromaticNoise)
            : this(noiseType, 0, 0, noisePercentage, autoNoiseGeneration, RgbColorChannel.RGB, monochromaticNoise)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        /// <param name="noiseType">Type of noise to add to the image.</param>
        /// <param name="autoNoiseGeneration">Indicates whether the variance and mean are calculated automatically or not.</param>
        /// <param name="noisePercentage">The noise rate on image.</param>
        /// <param name="colorChannel">The color channel(s) to process.</param>
        public AddNoiseCommand(NoiseType noiseType, bool autoNoiseGeneration, float noisePercentage, RgbColorChannel colorChannel)
            : this(noiseType, 0, 0, noisePercentage, autoNoiseGeneration, colorChannel, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        /// <param name="noiseType">Type of noise to add to the image.</param>
        /// <param name="variance">The variance of the noise.</param>
        /// <param name="mean">The mean of the noise.</param>
        /// <param name="colorChannel">The color channel(s) to process.</param>
        public AddNoiseCommand(NoiseType noiseType, double variance, double mean, RgbColorChannel colorChannel)
            : this(noiseType, variance, mean, 100, false, colorChannel, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        /// <param name="noiseType">Type of noise to add to the image.</param>
        /// <param name="variance">The variance of the noise.</param>
        /// <param name="mean">The mean of the noise.</param>
        /// <param name="monochromaticNoise">Indicates whether the noise is monochromatic or not.</param>
        public AddNoiseCommand(NoiseType noiseType, double variance, double mean, bool monochromaticNoise)
            : this(noiseType, variance, mean, 100, false, RgbColorChannel.RGB, monochromaticNoise)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        /// <param name="noiseType">Type of noise to add to the image.</param>
        /// <param name="variance">The variance of the noise.</param>
        /// <param name="mean">The mean of the noise.</param>
        /// <param name="colorChannel">The color channel(s) to process.</param>
        /// <param name="monochromaticNoise">Indicates whether the noise is monochromatic or not.</param>
        public AddNoiseCommand(NoiseType noiseType, double variance, double mean, RgbColorChannel colorChannel, bool monochromaticNoise)
            : this(noiseType, variance, mean, 100, false, colorChannel, monochromaticNoise)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        /// <param name="noiseType">Type of noise to add to the image.</param>
        /// <param name="variance">The variance of the noise.</param>
        /// <param name="mean">The mean of the noise.</param>
        /// <param name="noisePercentage">The noise rate on image.</param>
        /// <param name="autoNoiseGeneration">Indicates whether the variance and mean are calculated automatically or not.</param>
        /// <param name="colorChannel">The color channel(s) to process.</param>
        /// <param name="monochromaticNoise">Indicates whether the noise is monochromatic or not.</param>
        public AddNoiseCommand(NoiseType noiseType, double variance, double mean, float noisePercentage, bool autoNoiseGeneration, RgbColorChannel colorChannel, bool monochromaticNoise)
            : this(noiseType, variance, mean, noisePercentage, 100, true, autoNoiseGeneration, colorChannel, monochromaticNoise)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNoiseCommand" /> class.
        /// </summary>
        /// <param name="noiseType">Type of noise to add to the image.</param>
        /// <param name="variance">The variance of the noise.</param>
        /// <param name="mean">The mean of the noise.</param>
        /// <param name="noisePercentage">The noise rate on image.</param>
        /// <param name="autoNoiseGeneration">Indicates whether the variance and mean are calculated automatically or not.</param>
        /// <param name="seedPercentage">Reference value to noise percentage.</param>
        /// <param name="autoSeedPercentageGeneration">Indicates whether the seed percentage is calculated automatically or not.</param>
        /// <param name="colorChannel">The color channel(s) to process.</param>
        /// <param name="monochromaticNoise">Indicates whether the noise is monochromatic or not.</param>
        public AddNoiseCommand(NoiseType noiseType, double variance, double mean, float noisePercentage, int seedPercentage, bool autoSeedPercentageGeneration, bool autoNoiseGeneration, RgbColorChannel colorChannel, bool monochromaticNoise)
        {
            // The values are assigned through the properties so that the clamping and the derived
            // noise fields are computed. Variance and Mean each set their own derived fields, so
            // their relative order does not matter.
            NoiseType = noiseType;
            Variance = variance;
            Mean = mean;
            NoisePercentage = noisePercentage;
            SeedPercentage = seedPercentage;
            AutoSeedPercentageGeneration = autoSeedPercentageGeneration;
            AutoNoiseGeneration = autoNoiseGeneration;
            ColorChannel = colorChannel;
            MonochromaticNoise = monochromaticNoise;
        }
        #endregion

        #endregion



        #region Properties

        /// <summary>
        /// Gets a collection of pixel formats for the image,
        /// which are supported by the command.
        /// </summary>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return StringTable.AddNoiseCommandName();
            }
        }

        /// <summary>
        /// Gets or sets the noise type.
        /// </summary>
        [Description("Type of noise to add to the image.")]
        [DefaultValue(NoiseType.Uniform)]
        public NoiseType NoiseType
        {
            get
            {
                return _noiseType;
            }
            set
            {
                _noiseType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variance 
        /// and mean are calculated automatically or not.
        /// </summary>
        /// <value>
        ///   <b>true</b> if values calculated automatically;
        ///   otherwise, <b>false</b>. Default value is <b>false</b>.
        /// </value>
        [DefaultValue(false)]
        [Description("Indicates whether the variance and mean are calculated automatically.")]
        public bool AutoNoiseGeneration
        {
            get
            {
                return _autoNoiseGeneration;
            }
            set
            {
                _autoNoiseGeneration = value;
            }
        }

        /// <summary>
        /// Gets or sets the percentage of the noise.        
        /// </summary>
        /// <value>The percentage of noise. Default value is 100.</value>
        [Description("Noise rate on image.")]
        [DefaultValue(100f)]
        public float NoisePercentage
        {
            get
            {
                return _noisePercentage;
            }
            set
            {
                // Values outside 0..100 are clamped rather than rejected. For example, 150 becomes
                // 100 and -5 becomes 0.
                _noisePercentage = Math.Max(0, Math.Min(value, 100));
            }
        }

        /// <summary>
        /// Gets or sets the value of the percentage of the noise.
        /// </summary>
        /// <value>
        /// The reference value of the percentage of  noise. Default value is 100.
        /// </value>
        [DefaultValue(100)]
        [Description("Reference value to noise percentage.")]
        public int SeedPercentage
        {
            get
            {
                return _seedPercentage;
            }
            set
            {
                _seedPercentage = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the seed percentage is calculated automatically.
        /// </summary>
        /// <value>
        ///   <b>true</b> if the seed percentage is calculated automatically;
        ///   otherwise, <b>false</b>. Default value is <b>true</b>.
        /// </value>
        [Description("Indicates whether the seed percentage is calculated automatically.")]
        [DefaultValue(true)]
        public bool AutoSeedPercentageGeneration
        {
            get
            {
                return _autoSeedPercentageGeneration;
            }
            set
            {
                _autoSeedPercentageGeneration = value;
            }
        }

        /// <summary>
        /// Gets or sets a color channel to process.
        /// </summary>
        /// <value>A color channel to process. Default value is RGB.</value>
        [DefaultValue(RgbColorChannel.RGB)]
        [Description("Color channel(s) to process.")]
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

        /// <summary>
        /// Gets or sets a value indicating whether the noise is monochromatic or not.
        /// </summary>
        /// <value>
        ///   <b>true</b> if noise is monochromatic;
        ///   otherwise, <b>false</b>. Default value is <b>false</b>.
        /// </value>
        [Description("Indicates whether the noise is monochromatic.")]
        [DefaultValue(false)]
        public bool MonochromaticNoise
        {
            get
            {
                return _monochromaticNoise;
            }
            set
            {
                _monochromaticNoise = value;
            }
        }

        /// <summary>
        /// Gets or sets the variance of the noise.
        /// </summary>
        [DefaultValue(100d)]
        [Description("The variance of the noise.")]
        public double Variance
        {
            get
            {
                return _variance;
            }
            set
            {
                // Every field derived from the variance is recomputed here. Writes must go through
                // this setter, not through _variance, or those fields go stale.
                _variance = Math.Max(-1000000, Math.Min(value, 1000000));
                // _alpha is in [-0.5, 0.5] because the variance is clamped to ±1,000,000 on the
                // line above. The default variance of 100 gives 0.00005.
                _alpha = _variance / 2000000;
                // Dividing by 2824.858757... equals multiplying by 354 / 1,000,000, so _alpha2 is
                // in [-354, 354]. A variance of 100 gives about 0.0354.
                _alpha2 = _variance / 2824.858757062147;
                // Dividing by 43478.26... equals multiplying by 23 / 1,000,000, so _alpha3 is in
                // [-23, 23]. A variance of 100 gives 0.0023.
                _alpha3 = _variance / 43478.260869565216;
                _alpha5 = _variance / 1000000;
                // Shifting by 1,000,000 keeps the uniform seed in [0, 2,000,000], so it is never
                // negative. A variance of 100 gives 1000100.
                _alpha6 = (int)Math.Round(_variance + 1000000);
            }
        }

        /// <summary>
        /// Gets or sets the mean of the noise.
        /// </summary>
        [Description("The mean of the noise.")]
        [DefaultValue(0d)]
        public double Mean
        {
            get
            {
                return _mean;
            }
            set
            {
                // The mean is clamped to [0, 100]. _n and _alpha4 are derived from it here, so
                // this setter, not the field, must be used.
                _mean = Math.Max(0, Math.Min(value, 100));
                // The octave count is the rounded mean, with a minimum of 3. A mean of 40 gives 40
                // octaves, and a mean of 1 gives 3.
                _n = (int)Math.Max(3, Math.Round(_mean));
                // _alpha4 lies in [1, 3]. A mean of 40 gives 1.8.
                _alpha4 = 1 + _mean / 50;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a output pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Noise never changes the pixel format. An unsupported input gives Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Copies the settings from command to cloned command.
        /// </summary>
        /// <param name="command">The cloned command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            // Throws InvalidCastException if the target is not an AddNoiseCommand.
            AddNoiseCommand cmd = (AddNoiseCommand)command;

            cmd.AutoNoiseGeneration = AutoNoiseGeneration;
            cmd.AutoSeedPercentageGeneration = AutoSeedPercentageGeneration;
            cmd.ColorChannel = ColorChannel;
            // Mean and Variance are copied through their setters so that the clone recomputes its
            // own derived noise fields.
            cmd.Mean = Mean;
            cmd.MonochromaticNoise = MonochromaticNoise;
            cmd.NoisePercentage = NoisePercentage;
            cmd.NoiseType = NoiseType;
            cmd.SeedPercentage = SeedPercentage;
            cmd.Variance = Variance;
        }

        /// <include file='CommonCommentsAndExamples.xml' path='comments/clone[@name="ImageAndCommand"]/*' />
        public override object Clone()
        {
            // create the command
            AddNoiseCommand clone = new AddNoiseCommand();
            // copy current command
            CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// Performs specific processing of image.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // At zero percent no pixel is touched, and false is returned before any pixels are
            // locked.
            if (_noisePercentage == 0)
                return false;

            // Auto generation overwrites the Variance and Mean properties. The randomly chosen
            // values remain visible to the caller after processing.
            if (_autoNoiseGeneration)
            {
                Random rnd = new Random();
                // The variance gets a random sign, so it covers the full clamped range of
                // ±1,000,000.
                Variance = rnd.NextDouble() * 1000000.0 * ((rnd.NextDouble() < 0.5) ? 1 : -1);
                Mean = rnd.NextDouble() * 100;
            }

            // The tick-count seed is stored in the field, so SeedPercentage afterwards reports the
            // seed that was actually used.
            if (_autoSeedPercentageGeneration)
                _seedPercentage = Environment.TickCount;


            // The pixels are locked on this rectangle, so every row and column index in the
            // helpers below is relative to the region, starting at 0.
            Rectangle roi = GetSafeRegionOfInterest(image);

            // create the pixel manipulator
            PixelManipulator pManipulator = image.GetPixelManipulator();
            pManipulator.LockPixels(roi, BitmapLockMode.ReadWrite);

            // Indexed8 and Gray8 share one path. For Indexed8 the noise value is written as a
            // palette index, not as a gray level.
            switch (image.PixelFormat)
            {
                #region grayscale

                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    BinaryAddNoise(pManipulator, roi.Size);
                    break;

                case PixelFormat.Indexed4:
                    Indexed4AddNoise(pManipulator, roi.Size);
                    break;

                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    Indexed8AddNoise(pManipulator, roi.Size);
                    break;

                case PixelFormat.Gray16:
                    Gr16AddNoise(pManipulator, roi.Size);
                    break;

                #endregion


                #region RGB

                case PixelFormat.Bgr24:
                    RgbAddNoise(pManipulator, roi.Size, 3, false);
                    break;

                case PixelFormat.Bgr32:
                    RgbAddNoise(pManipulator, roi.Size, 4, false);
                    break;

                case PixelFormat.Bgra32:
                    RgbAddNoise(pManipulator, roi.Size, 4, true);
                    break;

                // The three-argument overload handles 16 bits per channel. Here the count is
                // channels per pixel, not bytes.
                case PixelFormat.Bgr48:
                    RgbAddNoise(pManipulator, roi.Size, 3);
                    break;

                case PixelFormat.Bgra64:
                    RgbAddNoise(pManipulator, roi.Size, 4);
                    break;

                #endregion            
            }

            // unlock the pixels
            pManipulator.UnlockPixels();
            // Runs after unlocking. It is also reached when a helper returned early on cancelled
            // progress, so rows already written are kept.
            image.ClosePixelManipulator(true);

            return !IsCanceled;
        }

        #region Simple noises

        /// <summary>
        /// Adds noise to 1-bit image.
        /// </summary>
        void BinaryAddNoise(PixelManipulator pManipulator, Size size)
        {
            // number of bytes in the row     
            int lineBytesCount = (int)Math.Ceiling(size.Width / 8.0);

            byte[] row = new byte[lineBytesCount];
            // A pixel is changed when a draw from rnd exceeds 1 minus the percentage. At 30
            // percent the threshold is 0.7, so about 30 percent of pixels are hit.
            double currentPercentage = 1 - (_noisePercentage / 100);

            // rnd only selects pixels and rnd2 only produces uniform values. Keeping them separate
            // keeps the selection pattern independent of the noise type for a given seed.
            Random rnd = new Random(_seedPercentage);
            // Each helper creates new generators on every call, so equal seeds and settings
            // reproduce the same output.
            Random rnd2 = new Random(_alpha6);

            // The shared coefficients for the Gaussian and negative exponential formulas are
            // computed once per call, not per pixel.
            double sigma = 1 / (_alpha4 * 2.5066);
            double sigma2 = _alpha4 * _alpha4 * 2;
            double lambda = -1 / _alpha2;
            double f;

            int value = 0;
            byte shift = 0x80;		// 1000 0000 (bit shift)
            int currentByte;        // the index of current byte
            int prevPercentage = 0;
            float progressFactor = 100f / size.Height;

            for (int y = 0; y < size.Height; y++)
            {
                // if need raise progress
                if ((int)(y * progressFactor) != prevPercentage)
                {
                    prevPercentage = (int)(y * progressFactor);
                    // A false result stops processing. Rows already written keep their noise, and
                    // the rest stay unchanged.
                    if (!RaiseProgress(prevPercentage, true))
                        return;
                }

                // read the row
                pManipulator.ReadRowData(y, row, 0, lineBytesCount);

                currentByte = 0;
                // The bit mask restarts at the most significant bit for each row, because the
                // leftmost pixel of a row is the high bit of its first byte.
                shift = 0x80;

                for (int x = 0; x < size.Width; x++)
                {
                    if (rnd.NextDouble() > currentPercentage)
                    {
                        // according to selected noise type calculate the color
                        switch (_noiseType)
                        {
                            case NoiseType.NegativeExponential:
                                value = (byte)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y)) * 255);
                                break;
                            case NoiseType.Perlin:
                                value = (byte)Math.Round(InterpolatedAllNoize1(x, y) * 255);
                                break;
                            case NoiseType.Rayleigh:
                                f = GenerateUniformRandomNumber(x, y);
                                value = (byte)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 255);
                                break;
                            case NoiseType.Uniform:
                                value = (byte)Math.Round(rnd2.NextDouble() * 255);
                                break;
                            case NoiseType.Gaussian:
                                value = (byte)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y) - _alpha5), 2) / sigma2)) * 255);
                                break;

                        }

                        // The noise sample is thresholded at the middle of the 0..255 range.
                        // Samples up to 127 clear the bit, and higher ones set it.
                        if (value <= 127)
                            row[currentByte] &= (byte)(~shift);
                        else
                            row[currentByte] |= shift;
                    }

                    // right shift
                    shift >>= 1;
                    // After eight pixels the mask has shifted out, so the next byte is started.
                    if (shift == 0)
                    {
                        shift = 0x80;
                        currentByte++;
                    }
                }
                // Unselected pixels keep their original bits, because the row was read before
                // being modified.
                pManipulator.WriteRowData(y, row, 0, lineBytesCount);
            }
        }

        /// <summary>
        /// Adds noise to 4-bit grayscale image.
        /// </summary>
        void Indexed4AddNoise(PixelManipulator pManipulator, Size size)
        {
            // number of bytes in the row      
            int lineBytesCount = (int)Math.Ceiling(size.Width / 2.0);

            byte[] row = new byte[lineBytesCount];
            double currentPercentage = 1 - (_noisePercentage / 100);

            Random rnd = new Random(_seedPercentage);
            Random rnd2 = new Random(_alpha6);

            double sigma = 1 / (_alpha4 * 2.5066);
            double sigma2 = _alpha4 * _alpha4 * 2;
            double lambda = -1 / _alpha2;
            double f;

            int value = 0;
            byte shift = 0xF0;
            int currentByte;
            int prevPercentage = 0;
            float progressFactor = 100f / size.Height;

            for (int y = 0; y < size.Height; y++)
            {
                // if need raise progress
                if ((int)(y * progressFactor) != prevPercentage)
                {
                    prevPercentage = (int)(y * progressFactor);
                    if (!RaiseProgress(prevPercentage, true))
                        return;
                }

                // read the row
                pManipulator.ReadRowData(y, row, 0, lineBytesCount);

                currentByte = 0;
                shift = 0xF0;

                for (int x = 0; x < size.Width; x++)
                {
                    if (rnd.NextDouble() > currentPercentage)
                    {
                        // according to selected noise type calculate the color
                        switch (_noiseType)
                        {
                            case NoiseType.NegativeExponential:
                                value = (byte)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y)) * 255);
                                break;
                            case NoiseType.Perlin:
                                value = (byte)Math.Round(InterpolatedAllNoize1(x, y) * 255);
                                break;
                            case NoiseType.Rayleigh:
                                f = GenerateUniformRandomNumber(x, y);
                                value = (byte)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 255);
                                break;
                            case NoiseType.Uniform:
                                value = (byte)Math.Round(rnd2.NextDouble() * 255);
                                break;
                            case NoiseType.Gaussian:
                                value = (byte)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y) - _alpha5), 2) / sigma2)) * 255);
                                break;

                        }
                        // to make value in the range [0, 15]
                        value /= (255 / 15);

                        // left shift
                        if (shift == 0xF0)
                            value <<= 4;

                        // set new value
                        row[currentByte] = (byte)(row[currentByte] & (~shift) | value);
                    }

                    // right shift
                    shift >>= 4;
                    if (shift == 0)
                    {
                        shift = 0xF0;
                        currentByte++;
                    }
                }
                pManipulator.WriteRowData(y, row, 0, lineBytesCount);
            }
        }

        /// <summary>
        /// Adds noise to 8-bit grayscale image.
        /// </summary>
        void Indexed8AddNoise(PixelManipulator pManipulator, Size size)

        {
            // number of bytes in the row
            int lineBytesCount = size.Width;

            byte[] row = new byte[lineBytesCount];
            double currentPercentage = 1 - (_noisePercentage / 100);

            Random rnd = new Random(_seedPercentage);
            Random rnd2 = new Random(_alpha6);

            double sigma = 1 / (_alpha4 * 2.5066);
            double sigma2 = _alpha4 * _alpha4 * 2;
            double lambda = -1 / _alpha2;
            double f;

            int prevPercentage = 0;
            float progressFactor = 100f / size.Height;

            for (int y = 0; y < size.Height; y++)
            {
                // if need raise progress
                if ((int)(y * progressFactor) != prevPercentage)
                {
                    prevPercentage = (int)(y * progressFactor);
                    if (!RaiseProgress(prevPercentage, true))
                        return;
                }

                // read the row
                pManipulator.ReadRowData(y, row, 0, lineBytesCount);

                for (int x = 0; x < size.Width; x++)
                {
                    // Using >= means a percentage of 100 gives a threshold of 0 and selects every
                    // pixel, because NextDouble is never negative.
                    if (rnd.NextDouble() >= currentPercentage)
                    {
                        // according to selected noise type calculate the color
                        switch (_noiseType)
                        {
                            case NoiseType.NegativeExponential:
                                row[x] = (byte)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y)) * 255);
                                break;
                            case NoiseType.Perlin:
                                row[x] = (byte)Math.Round(InterpolatedAllNoize1(x, y) * 255);
                                break;
                            case NoiseType.Rayleigh:
                                f = GenerateUniformRandomNumber(x, y);
                                row[x] = (byte)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 255);
                                break;
                            case NoiseType.Uniform:
                                row[x] = (byte)Math.Round(rnd2.NextDouble() * 255);
                                break;
                            case NoiseType.Gaussian:
                                row[x] = (byte)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y) - _alpha5), 2) / sigma2)) * 255);
                                break;
                        }
                    }
                }
                pManipulator.WriteRowData(y, row, 0, lineBytesCount);
            }
        }

        /// <summary>
        /// Adds noise to 16-bit grayscale image.
        /// </summary>
        void Gr16AddNoise(PixelManipulator pManipulator, Size size)
        {
            // number of bytes in the row
            int lineBytesCount = size.Width * 2;

            byte[] row = new byte[lineBytesCount];
            int value = 0;
            double currentPercentage = 1 - (_noisePercentage / 100);

            Random rnd = new Random(_seedPercentage);
            Random rnd2 = new Random(_alpha6);

            ushort val = 0;
            double sigma = 1.0 / (_alpha4 * 2.5066);
            double sigma2 = _alpha4 * _alpha4 * 2;
            double lambda = -1.0 / _alpha2;
            double f;
            int prevPercentage = 0;
            float progressFactor = 100f / size.Height;

            for (int y = 0; y < size.Height; y++)
            {
                // if need raise progress
                if ((int)(y * progressFactor) != prevPercentage)
                {
                    prevPercentage = (int)(y * progressFactor);
                    if (!RaiseProgress(prevPercentage, true))
                        return;
                }

                // read the row
                pManipulator.ReadRowData(y, row, 0, lineBytesCount);
                // The byte offset of the current pixel restarts at 0 for each row. It advances by
                // two whether or not the pixel was selected.
                value = 0;

                for (int x = 0; x < size.Width; x++)
                {
                    if (rnd.NextDouble() >= currentPercentage)
                    {
                        // according to selected noise type calculate the color
                        switch (_noiseType)
                        {
                            case NoiseType.NegativeExponential:
                                val = (ushort)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y)) * 65535);
                                break;
                            case NoiseType.Perlin:
                                val = (ushort)Math.Round(InterpolatedAllNoize1(x, y) * 65535);
                                break;
                            case NoiseType.Rayleigh:
                                f = GenerateUniformRandomNumber(x, y);
                                val = (ushort)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 65535);
                                break;
                            case NoiseType.Uniform:
                                val = (ushort)Math.Round(rnd2.NextDouble() * 65535);
                                break;
                            case NoiseType.Gaussian:
                                val = (ushort)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y) - _alpha5), 2) / sigma2)) * 65535);
                                break;
                        }

                        // Samples are stored little-endian, low byte first.
                        row[value] = (byte)val;
                        row[value + 1] = (byte)(val >> 8);
                    }
                    value += 2;
                }
                pManipulator.WriteRowData(y, row, 0, lineBytesCount);
            }
        }

        #endregion


        #region Colored noises


        /// <summary>
        /// Adds noise to the RGB image.
        /// </summary>
        void RgbAddNoise(PixelManipulator pManipulator, Size size, int bytesPerPixel, bool alpha)
        {
            // Alpha is written only for four-byte pixels with the A channel selected and an
            // alpha-carrying format. Bgr32 passes false, so its fourth byte is left as it is.
            alpha &= (bytesPerPixel == 4) && ((_colorChannel & RgbColorChannel.A) != 0);

            // determine number of bytes per pixel
            int pixelBytesCount = bytesPerPixel;
            // calculate number of bytes in the row
            int lineBytesCount = size.Width * pixelBytesCount;

            // Channels that are not selected keep their original bytes, because the whole row is
            // read first and only the selected offsets are overwritten.
            byte[] row = new byte[lineBytesCount];
            int x0 = 0;
            double currentPercentage = 1 - (_noisePercentage / 100);

            Random rnd = new Random(_seedPercentage);
            Random rnd2 = new Random(_alpha6);

            int width = size.Width;
            int height = size.Height;

            byte bVal = 0, gVal = 0, rVal = 0, aVal = 0;

            double sigma = 1 / (_alpha4 * 2.5066);
            double sigma2 = _alpha4 * _alpha4 * 2;
            double lambda = -1 / _alpha2;
            double f;

            int prevPercentage = 0;
            float progressFactor = 100f / size.Height;

            for (int y0 = 0; y0 < size.Height; y0++)
            {
                // if need raise progress
                if ((int)(y0 * progressFactor) != prevPercentage)
                {
                    prevPercentage = (int)(y0 * progressFactor);
                    if (!RaiseProgress(prevPercentage, true))
                        return;
                }

                // read the row
                pManipulator.ReadRowData(y0, row, 0, lineBytesCount);
                x0 = 0;

                for (int x = 0; x < size.Width; x++)
                {
                    if (rnd.NextDouble() >= currentPercentage)
                    {
                        // according to selected noise type calculate the color
                        switch (_noiseType)
                        {
                            case NoiseType.NegativeExponential:

                                // Channels are decorrelated by sampling the position hash at
                                // offsets of a full width or height: B at (x, y), G at (x + width,
                                // y), R at (x, y + height) and A at both offsets.
                                bVal = (byte)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y0)) * 255);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    // In monochromatic mode alpha is set fully opaque. It is
                                    // written only if the alpha flag is set.
                                    aVal = 255;
                                }
                                else
                                {
                                    gVal = (byte)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x + width, y0)) * 255);
                                    rVal = (byte)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y0 + height)) * 255);

                                    if (alpha)
                                        aVal = (byte)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x + width, y0 + height)) * 255);
                                }
                                break;

                            case NoiseType.Perlin:
                                bVal = (byte)Math.Round(InterpolatedAllNoize1(x, y0) * 255);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 255;
                                }
                                else
                                {
                                    gVal = (byte)Math.Round(InterpolatedAllNoize1((double)x + width, y0) * 255);
                                    rVal = (byte)Math.Round(InterpolatedAllNoize1(x, (double)y0 + height) * 255);

                                    if (alpha)
                                        aVal = (byte)Math.Round(InterpolatedAllNoize1((double)x + width, (double)y0 + height) * 255);
                                }
                                break;

                            case NoiseType.Rayleigh:
                                f = GenerateUniformRandomNumber(x, y0);
                                bVal = (byte)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 255);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 255;
                                }
                                else
                                {
                                    f = GenerateUniformRandomNumber(x + width, y0);
                                    gVal = (byte)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 255);

                                    f = GenerateUniformRandomNumber(x, y0 + height);
                                    rVal = (byte)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 255);

                                    if (alpha)
                                    {
                                        f = GenerateUniformRandomNumber(x + width, y0 + height);
                                        aVal = (byte)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 255);
                                    }
                                }
                                break;

                            case NoiseType.Uniform:
                                bVal = (byte)Math.Round(rnd2.NextDouble() * 255);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 255;
                                }
                                else
                                {
                                    // rnd2 is drawn in B, G, R, A order. Reordering these calls
                                    // changes the output for a given seed.
                                    gVal = (byte)Math.Round(rnd2.NextDouble() * 255);
                                    rVal = (byte)Math.Round(rnd2.NextDouble() * 255);

                                    if (alpha)
                                        aVal = (byte)Math.Round(rnd2.NextDouble() * 255);
                                }
                                break;

                            case NoiseType.Gaussian:
                                bVal = (byte)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y0) - _alpha5), 2) / sigma2)) * 255);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 255;
                                }
                                else
                                {
                                    gVal = (byte)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x + width, y0) - _alpha5), 2) / sigma2)) * 255);
                                    rVal = (byte)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y0 + height) - _alpha5), 2) / sigma2)) * 255);

                                    if (alpha)
                                        aVal = (byte)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x + width, y0 + height) - _alpha5), 2) / sigma2)) * 255);
                                }
                                break;
                        }

                        // Byte order within a pixel is B, G, R, then alpha at offset 3.
                        if ((_colorChannel & RgbColorChannel.B) != 0) row[x0] = bVal;
                        if ((_colorChannel & RgbColorChannel.G) != 0) row[x0 + 1] = gVal;
                        if ((_colorChannel & RgbColorChannel.R) != 0) row[x0 + 2] = rVal;
                        if (alpha) row[x0 + 3] = aVal;
                    }
                    x0 += pixelBytesCount;
                }
                pManipulator.WriteRowData(y0, row, 0, lineBytesCount);
            }
        }
        #endregion


        /// <summary>
        /// Adds noise to the 48-bit or 64-bit RGB image.
        /// </summary>
        void RgbAddNoise(PixelManipulator pManipulator, Size size, int bytesPerPixel)
        {
            // Same alpha rule as the 8-bit overload. Bgr48 passes 3, so it never writes alpha.
            bool alpha = (bytesPerPixel == 4) && ((_colorChannel & RgbColorChannel.A) != 0);

            // determine number of bytes per pixel
            int pixelBytesCount = bytesPerPixel * 2;
            // calculate number of bytes in the row
            int lineBytesCount = size.Width * pixelBytesCount;

            byte[] row = new byte[lineBytesCount];
            int x0 = 0;
            double currentPercentage = 1 - (_noisePercentage / 100);

            Random rnd = new Random(_seedPercentage);
            Random rnd2 = new Random(_alpha6);

            int width = size.Width;
            int height = size.Height;

            ushort bVal = 0, gVal = 0, rVal = 0, aVal = 0;

            double sigma = 1 / (_alpha4 * 2.5066);
            double sigma2 = _alpha4 * _alpha4 * 2;
            double lambda = -1 / _alpha2;
            double f;

            int prevPercentage = 0;
            float progressFactor = 100f / size.Height;

            for (int y0 = 0; y0 < size.Height; y0++)
            {
                // if need raise progress
                if ((int)(y0 * progressFactor) != prevPercentage)
                {
                    prevPercentage = (int)(y0 * progressFactor);
                    if (!RaiseProgress(prevPercentage, true))
                        return;
                }

                // read the row
                pManipulator.ReadRowData(y0, row, 0, lineBytesCount);
                x0 = 0;

                for (int x = 0; x < size.Width; x++)
                {
                    if (rnd.NextDouble() >= currentPercentage)
                    {
                        // according to selected noise type calculate the color
                        switch (_noiseType)
                        {
                            case NoiseType.NegativeExponential:

                                bVal = (ushort)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y0)) * 65535);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    // Opaque alpha at 16 bits is 65535. It is written only when
                                    // the alpha flag is set.
                                    aVal = 65535;
                                }
                                else
                                {
                                    gVal = (ushort)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x + width, y0)) * 65535);
                                    rVal = (ushort)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x, y0 + height)) * 65535);

                                    if (alpha)
                                        aVal = (ushort)Math.Round(lambda * Math.Log(1 - GenerateUniformRandomNumber(x + width, y0 + height)) * 65535);
                                }
                                break;

                            case NoiseType.Perlin:
                                bVal = (ushort)Math.Round(InterpolatedAllNoize1(x, y0) * 65535);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 65535;
                                }
                                else
                                {
                                    gVal = (ushort)Math.Round(InterpolatedAllNoize1((double)x + width, y0) * 65535);
                                    rVal = (ushort)Math.Round(InterpolatedAllNoize1(x, (double)y0 + height) * 65535);

                                    if (alpha)
                                        aVal = (ushort)Math.Round(InterpolatedAllNoize1((double)x + width, (double)y0 + height) * 65535);
                                }

                                break;

                            case NoiseType.Rayleigh:
                                f = GenerateUniformRandomNumber(x, y0);
                                bVal = (ushort)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 65535);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 65535;
                                }
                                else
                                {
                                    f = GenerateUniformRandomNumber(x + width, y0);
                                    gVal = (ushort)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 65535);

                                    f = GenerateUniformRandomNumber(x, y0 + height);
                                    rVal = (ushort)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 65535);

                                    if (alpha)
                                    {
                                        f = GenerateUniformRandomNumber(x + width, y0 + height);
                                        aVal = (ushort)Math.Round((f / _alpha3) * Math.Exp(-((f * f) / _alpha3) * 2) * 65535);
                                    }
                                }
                                break;

                            case NoiseType.Uniform:
                                bVal = (ushort)Math.Round(rnd2.NextDouble() * 65535);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 65535;
                                }
                                else
                                {
                                    gVal = (ushort)Math.Round(rnd2.NextDouble() * 65535);
                                    rVal = (ushort)Math.Round(rnd2.NextDouble() * 65535);

                                    if (alpha)
                                        aVal = (ushort)Math.Round(rnd2.NextDouble() * 65535);
                                }
                                break;

                            case NoiseType.Gaussian:
                                bVal = (ushort)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y0) - _alpha5), 2) / sigma2)) * 65535);

                                if (_monochromaticNoise)
                                {
                                    gVal = bVal;
                                    rVal = bVal;
                                    aVal = 65535;
                                }
                                else
                                {
                                    gVal = (ushort)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x + width, y0) - _alpha5), 2) / sigma2)) * 65535);
                                    rVal = (ushort)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x, y0 + height) - _alpha5), 2) / sigma2)) * 65535);

                                    if (alpha)
                                        aVal = (ushort)Math.Round(sigma * Math.Exp((-Math.Pow((GenerateUniformRandomNumber(x + width, y0 + height) - _alpha5), 2) / sigma2)) * 65535);
                                }
                                break;
                        }

                        // Each channel is stored little-endian at offsets 0, 2, 4 and 6, in B, G,
                        // R, A order.
                        if ((_colorChannel & RgbColorChannel.B) != 0)
                        {
                            row[x0] = (byte)bVal;
                            row[x0 + 1] = (byte)(bVal >> 8);
                        }

                        if ((_colorChannel & RgbColorChannel.G) != 0)
                        {
                            row[x0 + 2] = (byte)gVal;
                            row[x0 + 3] = (byte)(gVal >> 8);
                        }

                        if ((_colorChannel & RgbColorChannel.R) != 0)
                        {
                            row[x0 + 4] = (byte)rVal;
                            row[x0 + 5] = (byte)(rVal >> 8);
                        }

                        if (alpha)
                        {
                            row[x0 + 6] = (byte)aVal;
                            row[x0 + 7] = (byte)(aVal >> 8);
                        }
                    }
                    // The offset advances for every pixel, selected or not, so the channel offsets
                    // stay aligned with the row.
                    x0 += pixelBytesCount;
                }
                pManipulator.WriteRowData(y0, row, 0, lineBytesCount);
            }
        }



        #region For Perlin's noise

        /// <summary>
        /// Returns a <see cref="T:System.Double" /> that represents the noise according to x and y coordinate.
        /// </summary>
        /// <param name="x">The x-coordinate of the point.</param>
        /// <param name="y">The y-coordinate of the point.</param>
        /// <returns>The <see cref="T:System.Double" /> noise.</returns>
        double SmoothedNoize1(int x, int y)
        {
            // The weights add up to one: 4/16 for the corners, 4/8 for the edges and 1/4 for the
            // centre, so the result is a weighted average of the 3x3 neighbourhood.
            return (GenerateUniformRandomNumber(x - 1, y - 1) +
                GenerateUniformRandomNumber(x + 1, y - 1) +
                GenerateUniformRandomNumber(x - 1, y + 1) +
                GenerateUniformRandomNumber(x + 1, y + 1)) / 16 +
                (GenerateUniformRandomNumber(x - 1, y) +
                GenerateUniformRandomNumber(x + 1, y) +
                GenerateUniformRandomNumber(x, y - 1) +
                GenerateUniformRandomNumber(x, y + 1)) / 8 +
                GenerateUniformRandomNumber(x, y) / 4;
        }
        /// <summary>
        /// Calculates cosine interpolation between a and b.
        /// </summary>
        /// <param name="a">The value to interpolate from.</param>
        /// <param name="b">The value to interpolate to.</param>
        /// <param name="x">The value for interpolation.</param>
        /// <returns>Cosine interpolation between a and b.</returns>
        double LinearInterpolate(double a, double b, double x)
        {
            // This is cosine, not linear, interpolation. x = 0 gives a, x = 1 gives b and x = 0.5
            // gives the midpoint, with a flat slope at both ends.
            double ft = (1 - Math.Cos(x * Math.PI)) * 0.5;
            return a * (1 - ft) + b * ft;
        }
        /// <summary>
        /// Returns a <see cref="T:System.Double" /> that represents the noise according to x and y coordinate.
        /// </summary>
        /// <param name="x">The x-coordinate of the point.</param>
        /// <param name="y">The y-coordinate of the point.</param>
        /// <returns>The <see cref="T:System.Double" /> noise.</returns>
        double InterpolatedNoize1(double x, double y)
        {
            // Math.Round, not floor, picks the cell, so the fraction lies in [-0.5, 0.5].
            // Midpoints round to even, so 2.5 gives 2 with a fraction of 0.5.
            int intX = (int)Math.Round(x);
            double fracX = x - intX;

            int intY = (int)Math.Round(y);
            double fracY = y - intY;

            double v1 = SmoothedNoize1(intX, intY);
            double v2 = SmoothedNoize1(intX + 1, intY);
            double v3 = SmoothedNoize1(intX, intY + 1);
            double v4 = SmoothedNoize1(intX + 1, intY + 1);

            double i1 = LinearInterpolate(v1, v2, fracX);
            double i2 = LinearInterpolate(v3, v4, fracX);

            return LinearInterpolate(i1, i2, fracY);
        }
        /// <summary>
        /// Returns a <see cref="T:System.Double" /> that represents the noise according to x and y coordinate.
        /// </summary>
        /// <param name="x">The x-coordinate of the point.</param>
        /// <param name="y">The y-coordinate of the point.</param>
        /// <returns>The <see cref="T:System.Double" /> noise.</returns>
        double InterpolatedAllNoize1(double x, double y)
        {
            double total = 0;
            double frequency = 1;
            double amplitude = 1;
            int intX;

            // Runs _n - 1 octaves. The Mean setter keeps _n at 3 or more, so there are always at
            // least two. Octave i samples at frequency 2^i and weights it by _alpha^i. With _alpha
            // = 0.25 the weights are 1, 0.25 and 0.0625.
            for (intX = 0; intX < _n - 1; intX++)
            {
                frequency = Math.Pow(2, intX);
                amplitude = Math.Pow(_alpha, intX);

                total += InterpolatedNoize1(x * frequency, y * frequency) * amplitude;
            }
            // The octave sum can be negative, because the hash returns negative values. The
            // absolute value keeps the result non-negative before it is scaled to a sample.
            return Math.Abs(total);
        }
        /// <summary>
        /// Returns a <see cref="T:System.Double" /> generated according to x and y coordinate.
        /// </summary>
        /// <param name="x">The x-coordinate of the point.</param>
        /// <param name="y">The y-coordinate of the point.</param>
        /// <returns>The <see cref="System.Double" /> uniform random number.</returns>
        double GenerateUniformRandomNumber(int x, int y)
        {
            // Position hash: the same (x, y) always gives the same value, whatever the seeds. The
            // result lies in (-1, 1]: the masked value is in [0, 2^31 - 1] and dividing by 2^30
            // gives [0, 2), which is subtracted from 1. Rows are 256 apart in n, so (x + 256, y)
            // hashes the same as (x, y + 1).
            int n = x + y * 256;
            // The shifts and multiplications below depend on int arithmetic wrapping on overflow
            // in the default unchecked context. Worked number: for (0, 0), n stays 0 and the
            // result is 1 - 1376312589 / 1073741824, about -0.2818.
            n = (n << 13) ^ n;
            return (1.0 - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0);
        }

        #endregion

        #endregion


    }

}
