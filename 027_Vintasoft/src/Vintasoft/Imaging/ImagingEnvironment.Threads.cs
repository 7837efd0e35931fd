using System.Threading;

using ColorConversion;

namespace Vintasoft.Imaging
{
    public static partial class ImagingEnvironment
    {
        /// <summary>
        /// Registers a worker thread the library starts.
        /// </summary>
        internal static void RegisterThread(Thread thread)
        {
            ThreadHelpers.RegisterThread(thread, null);
        }

        /// <summary>
        /// Unregisters a worker thread when its work is done.
        /// </summary>
        internal static void UnregisterThread(Thread thread)
        {
            ThreadHelpers.UnregisterThread(thread);
        }
    }
}
