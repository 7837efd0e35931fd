namespace App
{
    using Vintasoft.Imaging;

    /// <summary>
    /// The environment values the codec reads: the screen resolution and the number of threads
    /// it may use.
    /// </summary>
    internal static class ImagingEnvironment
    {
        internal static float ScreenDpiX
        {
            get { return Resolution.ScreenResolution.Horizontal; }
        }

        internal static float ScreenDpiY
        {
            get { return Resolution.ScreenResolution.Vertical; }
        }

        internal static int MaxThreads
        {
            get { return System.Environment.ProcessorCount; }
        }
    }
}
