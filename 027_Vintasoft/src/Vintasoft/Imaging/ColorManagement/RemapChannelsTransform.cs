using System;
using ColorConversion;

namespace Vintasoft.Imaging.ColorManagement
{
    /// <summary>
    /// Converts image pixels by converting the values of each color channel from one range to another.
    /// </summary>
    public class RemapChannelsTransform : ColorTransform
    {

        #region Fields

        int _colorChannelCount;

        /// <summary>
        /// Per-channel lookup data: _pIn holds 256-entry 8-bit tables, _pdIn holds 16-bit output
        /// minimums, and _Diff holds per-channel slopes for the 16-bit path.
        /// </summary>
        byte[][] _pIn;
        ushort[] _pdIn;
        double[] _Diff;

        /// <summary>
        /// _diff is indexed by pair position: only even indices hold max minus min, and odd entries
        /// stay zero.
        /// </summary>
        double[] _diff;

        double[] _sourceChannelRange;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RemapChannelsTransform"/> class.
        /// </summary>
        /// <param name="channelMapping">
        /// An array that defines
        /// a pair of outputMinValue and outputMaxValue for each color channel:
        /// [outputMinValue1, outputMaxValue1, ..., outputMinValueN, outputMaxValueN],
        /// where outputMinValue, outputMaxValue belong to [0.0 ... 1.0].
        /// 0.0 - corresponds to black,
        /// 1.0 - corresponds to the white.
        /// </param>
        /// <exception cref="System.ArgumentException">Invalid color channel mapping.</exception>
        public RemapChannelsTransform(params double[] channelMapping)
            : this(
                new ColorSpaceFormat(
                    new ColorChannelsOrder(
                        GetColorChannelCount(channelMapping))),
                        channelMapping)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemapChannelsTransform"/> class.
        /// </summary>
        /// <param name="format">The format of image color space.</param>
        /// <param name="channelMapping">
        /// An array that defines
        /// a pair of outputMinValue and outputMaxValue for each color channel:
        /// [outputMinValue1, outputMaxValue1, ..., outputMinValueN, outputMaxValueN],
        /// where outputMinValue, outputMaxValue belong to [0.0 ... 1.0].
        /// 0.0 - corresponds to black,
        /// 1.0 - corresponds to the white.
        /// </param>
        /// <exception cref="System.ArgumentException">Invalid color channel mapping.</exception>
        public RemapChannelsTransform(ColorSpaceFormat format, params double[] channelMapping)
            : base(StringTable.ColorTransforms_CommonTransformDescription(), format, format)
        {
            // GetColorChannelCount also validates the mapping, so it must run before any field is
            // built from the mapping.
            _colorChannelCount = GetColorChannelCount(channelMapping);

            if (format.ColorChannelCount != _colorChannelCount)
                throw new ArgumentException(
                    string.Format(
                        StringTable.ColorTransforms_ChannelMappingForImageShouldHaveCorrespondingColorChannelPair(),
                        format.ColorChannelCount * 2));

            // The caller's array is kept by reference rather than copied, so later edits to that
            // array change the float results.
            _sourceChannelRange = channelMapping;
            _diff = new double[_sourceChannelRange.Length];
            for (int srcIndex = 0; srcIndex < _sourceChannelRange.Length; srcIndex += 2)
            {
                _diff[srcIndex] = _sourceChannelRange[srcIndex + 1] - _sourceChannelRange[srcIndex];
            }

            // creating the fast table for color transformation
            _pIn = new byte[_colorChannelCount][];
            _pdIn = new ushort[_colorChannelCount];
            _Diff = new double[_colorChannelCount];

            // transformation for each channel
            for (int t = 0; t < _colorChannelCount; t++)
                BuildChannelTransform(
                    channelMapping[t * 2],
                    channelMapping[t * 2 + 1],
                    out _pIn[t],
                    out _pdIn[t],
                    out _Diff[t]);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the color transform supports multithreading.
        /// </summary>
        /// <value>
        /// <b>true</b> if color transform supports multithreading; otherwise, <b>false</b>.
        /// </value>
        public override bool IsThreadSafe
        {
            // Reported as not thread-safe even though the conversion methods only read state set
            // in the constructor.
            get
            {
                return false;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Transforms the specified color, 
        /// that is described in the specified color space,
        /// to the color, 
        /// that is described in the another specified color space.
        /// </summary>
        /// <param name="sourceColorChannels">The source color channel values.</param>
        /// <param name="sourceIndex">The source color start index.</param>
        /// <param name="sourceColorCount">The source color count.</param>
        /// <param name="destColorChannels">The destination color channel values.</param>
        /// <param name="destIndex">The destination color start index.</param>
        /// <remarks>
        /// The real values of color channels are from 0.0 (no intensity) to 1.0 (full intensity).
        /// </remarks>
        public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
        {
            // Channels are interleaved, so the end index is colorCount * channelCount values past
            // the start.
            int sourceIndexEnd = sourceIndex + sourceColorCount * _colorChannelCount;

            int srcIndex = 0;
            // srcIndex steps through min/max pairs and wraps to 0 after the last channel. For 3
            // channels, endSrcIndex is 6, so srcIndex cycles 0, 2, 4.
            int endSrcIndex = _colorChannelCount * 2;

            while (sourceIndex < sourceIndexEnd)
            {
                // remap of current color channel
                destColorChannels[destIndex] =
                    _sourceChannelRange[srcIndex] +
                    (_diff[srcIndex] * sourceColorChannels[sourceIndex]);

                // go to next pair of src pixel values
                srcIndex += 2;

                // go to next source pixel
                sourceIndex++;

                // go to next result pixel
                destIndex++;

                // if loop on to next pixel
                if (srcIndex >= endSrcIndex)
                    srcIndex = 0;
            }
        }

        /// <summary>
        /// Transforms an array of pixels that is represented in 8-bit color depth color space,
        /// to a pixels of destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">An array of image pixels that is represented with 8-bit color depth.</param>
        /// <param name="sourceIndex">The source array start index.</param>
        /// <param name="sourceColorCount">The number of source colors.</param>
        /// <param name="destColorChannels">An array of image pixels that has destination color space and 8-bit color depth.</param>
        /// <param name="destIndex">An array start index.</param>
        public override void Transform8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceIndexEnd = sourceIndex + sourceColorCount * _colorChannelCount;

            // The channel counter wraps so each interleaved byte uses its own channel table; this
            // assumes sourceIndex starts at the first channel of a pixel.
            int channelN = 0;

            while (sourceIndex < sourceIndexEnd)
            {
                destColorChannels[destIndex] = _pIn[channelN][sourceColorChannels[sourceIndex]];

                // go to next source pixel
                sourceIndex++;

                // go to next result pixel
                destIndex++;

                // increment current color channel
                channelN++;

                // if loop on to next color
                if (channelN >= _colorChannelCount)
                    channelN = 0;
            }
        }

        /// <summary>
        /// Transforms an array of pixels that is represented in 16-bit color depth color space,
        /// to a pixels of destination color space.
        /// </summary>
        /// <param name="sourceColorChannels">An array of image pixels that is represented with 16-bit color depth and interleaved byte order.</param>
        /// <param name="sourceIndex">The source array start index.</param>
        /// <param name="sourceColorCount">The number of source colors.</param>
        /// <param name="destColorChannels">An array of image pixels that has destination color space and 16-bit color depth.</param>
        /// <param name="destIndex">An array start index.</param>
        public override void Transform16bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
        {
            int sourceIndexEnd = sourceIndex + sourceColorCount * _colorChannelCount * 2;

            int tmp;

            int channelN = 0;

            while (sourceIndex < sourceIndexEnd)
            {
                // Samples are little-endian: the low byte comes first and the high byte is shifted
                // by 8.
                tmp = sourceColorChannels[sourceIndex] | (sourceColorChannels[sourceIndex + 1] << 8);
                // Maps the 0..65535 input to min*65535 plus the input times the slope, then clamps
                // and rounds to 16 bits. With a min of 0.5 and a max of 1.0, input 65535 gives
                // 32768 + 32767.5, which becomes 65535.
                tmp = To16Bit(_pdIn[channelN] + (tmp * _Diff[channelN]));

                // The result is written back in the same low-byte-first order as it was read.
                destColorChannels[destIndex] = (byte)tmp;
                destColorChannels[destIndex + 1] = (byte)(tmp >> 8);

                // increment current color channel
                channelN++;

                // go to next source pixel
                sourceIndex += 2;

                // go to next result pixel
                destIndex += 2;

                // if loop on to next color
                if (channelN >= _colorChannelCount)
                    channelN = 0;
            }

        }

        /// <summary>
        /// Creates the transform for specified channel.
        /// </summary>
        /// <param name="source">The source channel range.</param>
        /// <param name="destination">The destination channel range.</param>
        /// <param name="transform">The two dimensional array of color transform.</param>
        /// <param name="dIn">The d in.</param>
        /// <param name="diff">The diff.</param>
        static void BuildChannelTransform(double source, double destination, out byte[] transform, out ushort dIn, out double diff)
        {
            transform = CreateOneDimensionalTransform(source, destination, 8);

            dIn = To16Bit(source * 65535);
            // The scaling by 65535 cancels out, so diff is simply destination minus source, the
            // slope on the 0..1 scale.
            diff = (destination * 65535 - source * 65535) / 65535;
        }

        /// <summary>
        /// Creates a one dimensional transform.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <param name="bitDepth">The bit depth.</param>
        /// <returns>An one dimensional array of color transform.</returns>
        static byte[] CreateOneDimensionalTransform(double min, double max, int bitDepth)
        {
            double diff;

            // For a bit depth of 8 this gives 255, so the table holds 256 entries.
            int maximumBitDepthValue = ((int)Math.Pow(2, bitDepth)) - 1;

            int oneDimensionalTransformLength = maximumBitDepthValue + 1;

            double newMin = min * maximumBitDepthValue;
            double newMax = max * maximumBitDepthValue;

            byte[] table = new byte[oneDimensionalTransformLength];

            diff = (newMax - newMin) / maximumBitDepthValue;

            // A zero-width range fills the table with one constant value rather than dividing into
            // steps.
            if (newMin == newMax)
            {
                byte channelIntensity = (byte)Math.Round(newMin);
                for (int i = 0; i < oneDimensionalTransformLength; i++)
                {
                    table[i] = channelIntensity;
                }
            }
            else
            {
                for (int i = 0; i < oneDimensionalTransformLength; i++)
                    table[i] = (byte)Math.Round(newMin + (diff * i));
            }

            return table;
        }

        /// <summary>
        /// Get a count of channels in a color space that will be used for image conversion.
        /// </summary>
        /// <param name="channelMapping">The channel mapping.</param>
        /// <returns>A count of channels.</returns>
        static int GetColorChannelCount(double[] channelMapping)
        {
            // An empty or odd-length mapping cannot form min/max pairs.
            if (channelMapping.Length % 2 != 0 || channelMapping.Length == 0)
                throw new ArgumentException(StringTable.Common_WrongChannelArray());

            for (int i = 0; i < channelMapping.Length; i++)
            {
                // Every bound must lie in 0..1. The check is made on each value on its own, so min
                // greater than max is accepted and produces an inverted ramp.
                if (channelMapping[i] < 0.0)
                    throw new ArgumentOutOfRangeException(StringTable.ColorTransforms_ChannelMapping00Less10());

                if (channelMapping[i] > 1)
                    throw new ArgumentOutOfRangeException(StringTable.ColorTransforms_ChannelMappingMustBeIn01());
            }

            return channelMapping.Length / 2;
        }

        /// <summary>
        /// Creates the 16-bit value from the specified double value.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <returns>The 16-bit value from the specified double value.</returns>
        static ushort To16Bit(double inputValue)
        {
            // Values are clamped to 0..65535 before rounding so the ushort cast cannot wrap.
            // Values above 65534.5 map straight to 65535.
            if (inputValue < 0)
                return 0;
            else if (inputValue > 65534.5)
                return 65535;
            else
                return (ushort)Math.Round(inputValue);
        }

        #endregion



    }
}
