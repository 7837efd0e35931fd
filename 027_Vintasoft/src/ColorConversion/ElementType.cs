namespace ColorConversion
{
    /// <summary>
    /// Specifies the compression of the pixels in a bitmap info header (the values the header stores).
    /// </summary>
    internal enum ElementType
    {
        /// <summary>Not compressed.</summary>
        RGB = 0,
        /// <summary>8-bit run-length encoding.</summary>
        Rle8 = 1,
        /// <summary>4-bit run-length encoding.</summary>
        Rle4 = 2,
        /// <summary>Not compressed, with color masks.</summary>
        BitFields = 3,
        /// <summary>JPEG data.</summary>
        Jpeg = 4,
        /// <summary>PNG data.</summary>
        Png = 5,
        /// <summary>Not compressed, with color and alpha masks.</summary>
        AlphaBitFields = 6
    }
}
