using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Convert image data to 16-bits RGB 555 format.
    /// </summary>
    class Bgr555Command : Bgr16Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Bgr555Command"/> class.
        /// </summary>
        internal Bgr555Command()
            : base(PixelFormat.Bgr555)
        {
        }
    }
}
