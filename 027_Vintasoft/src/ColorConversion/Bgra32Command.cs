using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Convert image data to 32-bits ARGB format.
    /// </summary>
    class Bgra32Command : PixelFormatConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Bgra32Command"/> class.
        /// </summary>
        internal Bgra32Command()
            : base(PixelFormat.Bgra32)
        {
        }
    }
}
