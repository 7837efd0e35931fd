using ColorConversion;

namespace Vintasoft.Imaging
{
    public static partial class ImagingEnvironment
    {
        /// <summary>
        /// Gets the largest number of worker threads the library uses for one job.
        /// </summary>
        public static int MaxThreads
        {
            get { return WorkerThreadPool.MaxWorkers(); }
        }
    }
}
