using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Convert image data to 64-bits ARGB format.
    /// </summary>
    class Bgra64Command : PixelFormatConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Bgra64Command"/> class.
        /// </summary>
        internal Bgra64Command()
            : base(PixelFormat.Bgra64)
        {
        }
    }
}
