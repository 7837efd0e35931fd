namespace ColorConversion
{
    /// <summary>
    /// Specifies the number of bits per pixel in a bitmap info header (the values the header stores).
    /// </summary>
    internal enum BlockSize
    {
        /// <summary>1 bit per pixel.</summary>
        Bpp1 = 1,
        /// <summary>2 bits per pixel.</summary>
        Bpp2 = 2,
        /// <summary>4 bits per pixel.</summary>
        Bpp4 = 4,
        /// <summary>8 bits per pixel.</summary>
        Bpp8 = 8,
        /// <summary>16 bits per pixel.</summary>
        Bpp16 = 16,
        /// <summary>24 bits per pixel.</summary>
        Bpp24 = 24,
        /// <summary>32 bits per pixel.</summary>
        Bpp32 = 32
    }
}
