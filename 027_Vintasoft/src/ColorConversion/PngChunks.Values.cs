namespace ColorConversion
{
    internal partial class PhysicalDimensionsChunk
    {
        /// <summary>
        /// Gets the resolution, in DPI; empty if the chunk does not give it in metres.
        /// </summary>
        internal Vintasoft.Imaging.Resolution Resolution()
        {
            return this.resolution;
        }
    }

    internal partial class PaletteChunk
    {
        /// <summary>
        /// Gets the palette colours (ARGB).
        /// </summary>
        internal int[] Palette()
        {
            return this.palette;
        }
    }
}
