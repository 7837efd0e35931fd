namespace ColorConversion
{
    internal partial class ToIndexed8Command
    {
        /// <summary>
        /// Index of the nearest web palette colour (6 levels per channel, red major).
        /// </summary>
        private byte GetGray(byte red, byte green, byte blue)
        {
            return (byte)(GetLevel(red) * 36 + GetLevel(green) * 6 + GetLevel(blue));
        }

        /// <summary>
        /// Index of the nearest web palette colour of an ARGB colour.
        /// </summary>
        private byte GetGray(int argb)
        {
            return GetGray((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        /// <summary>
        /// The nearest of the levels in redPalette (0, 0x33, ... 0xFF).
        /// </summary>
        private static int GetLevel(byte value)
        {
            return (value + 25) / 51;
        }

        /// <summary>
        /// Fills the palette with the 216 web colours; the other entries are black.
        /// </summary>
        private void CreateRedPalette(Vintasoft.Imaging.Palette palette)
        {
            int[] colors = new int[256];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = unchecked((int)0xFF000000);
                if (i < 216)
                    colors[i] |= (redPalette[i / 36] << 16) | (redPalette[i / 6 % 6] << 8) | redPalette[i % 6];
            }
            palette.SetColors(colors);
        }
    }
}
