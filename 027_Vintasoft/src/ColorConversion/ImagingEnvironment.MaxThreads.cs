namespace ColorConversion
{
    internal static partial class ImagingEnvironment
    {
        /// <summary>
        /// Gets the largest number of worker threads the library uses for one job.
        /// </summary>
        internal static int MaxThreads
        {
            get { return WorkerThreadPool.MaxWorkers(); }
        }
    }
}
