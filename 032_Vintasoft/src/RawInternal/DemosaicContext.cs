using Vintasoft.Imaging.Codecs.ImageFiles.Raw;

namespace RawInternal
{
    /// <summary>
    /// Holds the colour filter array pattern, the interpolation method, the sample depth,
    /// the black levels and the white balance multipliers of a raw image being decoded.
    /// </summary>
    internal class DemosaicContext
    {
        internal CameraProfile Profile;
        internal BayerGridInterpolationMethod Method;
        internal int BitsPerSample;
        internal ushort[] Values;
        /// <summary>
        /// White balance multipliers (R, G, B).
        /// </summary>
        internal double[] Data = new double[] { 1, 1, 1 };
        internal byte[] Pattern;

        internal DemosaicContext(CameraProfile profile, RawSignatureId pattern, BayerGridInterpolationMethod method, int bitsPerSample, ushort[] values)
            : this(profile, PatternFromId(pattern), method, bitsPerSample, values)
        {
        }

        internal DemosaicContext(CameraProfile profile, byte[] pattern, BayerGridInterpolationMethod method, int bitsPerSample, ushort[] values)
        {
            Profile = profile;
            Pattern = pattern;
            Method = method;
            BitsPerSample = bitsPerSample;
            Values = values;
        }

        /// <summary>
        /// Returns the black level of the CFA colour at (row, column).
        /// </summary>
        internal int GetBlack(int row, int column)
        {
            if (Values != null && Values.Length == 4)
                return Values[((row & 1) << 1) | (column & 1)];
            return Profile != null ? Profile.GetBlackLevel() : 0;
        }

        /// <summary>
        /// Returns the colour (0=R, 1=G, 2=B) of the CFA cell at (row, column).
        /// </summary>
        internal int GetColor(int row, int column)
        {
            int c = Pattern[((row & 1) << 1) | (column & 1)];
            return c > 2 ? 1 : c;
        }

        internal RawSignatureId GetPatternId()
        {
            return (RawSignatureId)(ulong)((Pattern[0] << 12) | (Pattern[1] << 8) | (Pattern[2] << 4) | Pattern[3]);
        }

        /// <summary>
        /// Returns a value indicating whether the CFA pattern holds cyan, magenta or yellow cells.
        /// </summary>
        internal static bool IsCmykPattern(byte[] pattern)
        {
            foreach (byte value in pattern)
                if (value >= 3)
                    return true;
            return false;
        }

        internal void SetPattern(byte[] pattern)
        {
            Pattern = pattern;
        }

        internal void SetRawData(double[] data)
        {
            Data = data;
        }

        internal void SetWhiteBalance(double[] multipliers)
        {
            Data = multipliers;
        }

        static byte[] PatternFromId(RawSignatureId id)
        {
            ulong code = (ulong)id;
            return new byte[] { (byte)((code >> 12) & 15), (byte)((code >> 8) & 15), (byte)((code >> 4) & 15), (byte)(code & 15) };
        }
    }
}
