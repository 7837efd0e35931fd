using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Convert image data to 16-bits RGB 565 format.
    /// </summary>
	class Bgr565Command : Bgr16Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Bgr565Command"/> class.
        /// </summary>
        internal Bgr565Command()
            : base(PixelFormat.Bgr565)
        {
        }
    }
}
