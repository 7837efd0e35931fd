namespace ColorConversion {
    using System.Threading;

    internal partial class ViewerTaskRegistry {
        /// <summary>
        /// Registers the task queue of a viewer.
        /// </summary>
        internal static void Register(ViewerTaskQueue queue) {
            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = listLock, ref lockWasTaken2);
                // Duplicates are ignored, so a queue registered twice is listed once and a single
                // Unregister removes it.
                if (!queues.Contains(queue)) {
                    queues.Add(queue);
                }
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }
    }
}
