using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Convert image data to 32-bits RGB format.
    /// </summary>
    class Bgr32Command : PixelFormatConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Bgr32Command"/> class.
        /// </summary>
        internal Bgr32Command()
            : base(PixelFormat.Bgr32)
        {
        }
    }
}
