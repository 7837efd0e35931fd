using System.Collections.Generic;
using System.Threading;

namespace ColorConversion
{
    /// <summary>
    /// Keeps the list of the worker threads the library has started (saving, rendering, animation),
    /// so that they are known while they run.
    /// </summary>
    internal static class ThreadHelpers
    {
        private static readonly List<Thread> _threads = new List<Thread>();

        /// <summary>
        /// Registers a library thread; a name is given to a thread that has none yet.
        /// </summary>
        internal static void RegisterThread(Thread thread, string name)
        {
            if (thread == null)
                return;
            lock (_threads)
            {
                if (name != null && thread.Name == null)
                    thread.Name = name;
                if (!_threads.Contains(thread))
                    _threads.Add(thread);
            }
        }

        /// <summary>
        /// Removes a library thread from the list.
        /// </summary>
        internal static void UnregisterThread(Thread thread)
        {
            if (thread == null)
                return;
            lock (_threads)
            {
                _threads.Remove(thread);
            }
        }
    }
}
