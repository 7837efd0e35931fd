namespace ColorConversion
{
    /// <summary>
    /// Converts the 16-bit color samples of GDI+ bitmaps (linear light, 0..8192) to the 16-bit
    /// samples of the library (gamma-encoded, 0..65535) and back.
    /// </summary>
    internal static class ColorScaling
    {

        /// <summary>
        /// The gamma of the library samples.
        /// </summary>
        const double Gamma = 2.2;

        /// <summary>
        /// Converts a GDI+ color sample to a library sample.
        /// </summary>
        internal static int FromGdiPlusSample(int value)
        {
            if (value <= 0)
                return 0;
            if (value >= 8192)
                return 65535;
            return (int)System.Math.Round(65535.0 * System.Math.Pow(value / 8192.0, 1.0 / Gamma));
        }

        /// <summary>
        /// Converts a library color sample to a GDI+ sample.
        /// </summary>
        internal static int ToGdiPlusSample(int value)
        {
            return (int)System.Math.Round(8192.0 * System.Math.Pow(value / 65535.0, Gamma));
        }

    }
}
