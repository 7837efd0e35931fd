namespace Vintasoft.Imaging
{
    /// <summary>
    /// The settings of the environment the library works in.
    /// </summary>
    public static partial class ImagingEnvironment
    {

        /// <summary>
        /// Gets the horizontal resolution of the screen, in dots per inch.
        /// </summary>
        public static float ScreenDpiX
        {
            get { return Resolution.ScreenResolution.Horizontal; }
        }

        /// <summary>
        /// Gets the vertical resolution of the screen, in dots per inch.
        /// </summary>
        public static float ScreenDpiY
        {
            get { return Resolution.ScreenResolution.Vertical; }
        }

        static ImagingResourceManager _resourceManager = new ImagingResourceManager();

        /// <summary>
        /// Gets the texts the library's parts register under keys (for example the descriptions of
        /// progress actions).
        /// </summary>
        public static ImagingResourceManager ResourceManager
        {
            get { return _resourceManager; }
        }

    }
}
