namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies the format of the color data for each pixel in the image.
    /// </summary>
    public enum PixelFormat
    {
        /// <summary>The pixel format is not defined.</summary>
        Undefined,
        /// <summary>1 bit per pixel, black-white.</summary>
        BlackWhite,
        /// <summary>1 bit per pixel, indexed (2 colors palette).</summary>
        Indexed1,
        /// <summary>4 bits per pixel, indexed (16 colors palette).</summary>
        Indexed4,
        /// <summary>8 bits per pixel, indexed (256 colors palette).</summary>
        Indexed8,
        /// <summary>8 bits per pixel, grayscale.</summary>
        Gray8,
        /// <summary>16 bits per pixel, grayscale.</summary>
        Gray16,
        /// <summary>16 bits per pixel, 5 bits for each of blue, green and red.</summary>
        Bgr555,
        /// <summary>16 bits per pixel, 5 bits blue, 6 bits green and 5 bits red.</summary>
        Bgr565,
        /// <summary>24 bits per pixel, 8 bits for each of blue, green and red.</summary>
        Bgr24,
        /// <summary>32 bits per pixel, 8 bits for each of blue, green and red, 8 bits unused.</summary>
        Bgr32,
        /// <summary>32 bits per pixel, 8 bits for each of blue, green, red and alpha.</summary>
        Bgra32,
        /// <summary>48 bits per pixel, 16 bits for each of blue, green and red.</summary>
        Bgr48,
        /// <summary>64 bits per pixel, 16 bits for each of blue, green, red and alpha.</summary>
        Bgra64,
        /// <summary>24 bits per pixel colour (the name the annotation appearance part uses); the same as <see cref="Bgr24"/>.</summary>
        Rgb24bpp = Bgr24
    }
}
