using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Convert image data to 48-bits RGB format.
    /// </summary>
    class Bgr48Command : ConvertToBgr24Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Bgr48Command"/> class.
        /// </summary>
        internal Bgr48Command()
            : base(PixelFormat.Bgr48)
        {
        }
    }
}
