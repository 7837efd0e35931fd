namespace ColorConversion
{
    /// <summary>
    /// Specifies the layout of the channels of a 16-bit pixel in a bitmap.
    /// </summary>
    internal enum Orientation
    {
        /// <summary>Not known yet.</summary>
        Undefined,
        /// <summary>5 bits for red, green and blue.</summary>
        RGB555,
        /// <summary>5 bits for red and blue, 6 bits for green.</summary>
        RGB565,
        /// <summary>5 bits for blue and red, 6 bits for green, blue in the high bits.</summary>
        BGR565,
        /// <summary>Other masks.</summary>
        Custom
    }
}
