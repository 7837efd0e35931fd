using Vintasoft.Imaging;

namespace ColorConversion
{
    /// <summary>
    /// The settings of the environment the library works in.
    /// </summary>
    internal static partial class ImagingEnvironment
    {

        /// <summary>
        /// Gets the horizontal resolution of the screen, in dots per inch.
        /// </summary>
        internal static float ScreenDpiX
        {
            get { return Resolution.ScreenResolution.Horizontal; }
        }

        /// <summary>
        /// Gets the vertical resolution of the screen, in dots per inch.
        /// </summary>
        internal static float ScreenDpiY
        {
            get { return Resolution.ScreenResolution.Vertical; }
        }

    }
}
