using System;
using System.Drawing;

using Vintasoft.Imaging.Codecs.ImageFiles.Raw;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace RawInternal
{
    /// <summary>
    /// Works out the white balance multipliers (R, G, B) of raw data,
    /// by the white balance method of the decoding settings.
    /// </summary>
    internal class ColorDecoder : ConverterSettingsTarget
    {
        protected TiffTagCollection tags;
        protected TiffFileFormat fileFormat;
        protected DemosaicContext context;

        internal WhiteBalanceMethod WhiteBalance = WhiteBalanceMethod.Camera;
        internal double[] UserWhitePoint = new double[] { 1, 1, 1 };
        internal bool[] Options = new bool[0];

        internal ColorDecoder(TiffTagCollection tags, TiffFileFormat fileFormat, DemosaicContext context)
        {
            this.tags = tags;
            this.fileFormat = fileFormat;
            this.context = context;
        }

        public void SetOption(bool value)
        {
            bool[] options = new bool[Options.Length + 1];
            Options.CopyTo(options, 0);
            options[Options.Length] = value;
            Options = options;
        }

        /// <summary>
        /// Returns the white balance multipliers of the raw data.
        /// </summary>
        internal double[] Decode(ushort[] data, int rawWidth, Size size)
        {
            switch (WhiteBalance)
            {
                case WhiteBalanceMethod.Auto:
                    return GrayWorld(context, data, rawWidth, size);
                case WhiteBalanceMethod.User:
                    return new double[] { Inverse(UserWhitePoint[0]), Inverse(UserWhitePoint[1]), Inverse(UserWhitePoint[2]) };
                case WhiteBalanceMethod.Camera:
                    return CameraMultipliers();
                default:
                    return new double[] { 1, 1, 1 };
            }
        }

        /// <summary>
        /// Multipliers stored by the camera (maker note tag 0x000C: red and blue levels), 1 when missing.
        /// </summary>
        double[] CameraMultipliers()
        {
            double[] result = new double[] { 1, 1, 1 };
            TiffTag tag = tags == null ? null : tags.Find(0x000C);
            if (tag == null)
                return result;
            Array values = tag.Data as Array;
            if (values == null || values.Length < 2)
                return result;
            double red = ToDouble(values.GetValue(0));
            double blue = ToDouble(values.GetValue(1));
            if (red > 0 && blue > 0)
            {
                result[0] = red;
                result[2] = blue;
            }
            return result;
        }

        static double ToDouble(object value)
        {
            if (value is TiffRational)
            {
                TiffRational r = (TiffRational)value;
                return r.Denominator == 0 ? 0 : (double)r.Numerator / r.Denominator;
            }
            return Convert.ToDouble(value);
        }

        static double Inverse(double whitePoint)
        {
            return whitePoint > 0 ? 1 / whitePoint : 1;
        }

        /// <summary>
        /// Gray world: scales red and blue so that their mean equals the mean of green.
        /// </summary>
        internal static double[] GrayWorld(DemosaicContext context, ushort[] data, int rawWidth, Size size)
        {
            double[] sum = new double[3];
            long[] count = new long[3];
            int stride = rawWidth > 0 ? rawWidth : size.Width;
            for (int y = 0; y < size.Height; y++)
            {
                for (int x = 0; x < size.Width; x++)
                {
                    int index = y * stride + x;
                    if (index >= data.Length)
                        break;
                    int c = context.GetColor(y, x);
                    sum[c] += Math.Max(0, data[index] - context.GetBlack(y, x));
                    count[c]++;
                }
            }
            double[] mean = new double[3];
            for (int c = 0; c < 3; c++)
                mean[c] = count[c] == 0 ? 0 : sum[c] / count[c];
            double[] result = new double[] { 1, 1, 1 };
            for (int c = 0; c < 3; c += 2)
                if (mean[c] > 0 && mean[1] > 0)
                    result[c] = mean[1] / mean[c];
            return result;
        }
    }
}
