namespace ColorConversion {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Vintasoft.Imaging;

    internal partial class ViewerTaskRegistry {
        static object listLock;

        static List<ViewerTaskQueue> queues;

        static int currentIndex;

        static int suspendCount;

        /// <summary>
        /// processLock lets only one caller run TryProcessNext at a time. listLock guards the list
        /// and is held only briefly.
        /// </summary>
        static object processLock;

        static ViewerTaskRegistry() {
            currentIndex = 0;
            suspendCount = 0;
            listLock = new object();
            queues = new List<ViewerTaskQueue>();
            processLock = new object();
        }

        internal static void Unregister(ViewerTaskQueue displayProcessor) {
            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = listLock, ref lockWasTaken2);
                if (queues.Contains(displayProcessor)) {
                    queues.Remove(displayProcessor);
                }
            } finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }
        internal static void RunIdleStep() {
            if (!TryProcessNext()) {
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Round-robin: starting at currentIndex, this runs at most one task from the first queue
        /// that has one. currentIndex stays on that queue for the next call.
        /// </summary>
        internal static bool TryProcessNext() {
            int countDown;

            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = processLock, ref lockWasTaken2);

                ViewerTaskQueue displayProcessor = null;
                for (countDown = 0; countDown < queues.Count; countDown++) {
                    bool lockWasTaken = false;
                    object syncRoot2 = default;
                    try {
                        Monitor.Enter(syncRoot2 = listLock, ref lockWasTaken);

                        while (countDown < queues.Count) {
                            if (currentIndex >= queues.Count) {
                                currentIndex = 0;
                            }
                            displayProcessor = queues[currentIndex];

                            if (displayProcessor.IsDisposed()) {
                                // After RemoveAt, the same index holds the next queue, so the
                                // index is not advanced.
                                queues.RemoveAt(currentIndex);
                                displayProcessor = null;
                                continue;
                            }

                            break;
                        }
                    }
                    finally {
                        if (lockWasTaken) Monitor.Exit(syncRoot2);
                    }

                    if (displayProcessor == null) {
                        break;
                    }

                    // listLock is released before the task runs, so Register and Unregister are
                    // not blocked meanwhile.
                    if (displayProcessor.RunNextTask()) {
                        return true;
                    }

                    // The index advances only past a queue that had nothing to run.
                    currentIndex++;
                }

                return false;
            }
            finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }

        internal static void ResumeAll() {
            int countDown;

            bool lockWasTaken2 = false;
            object syncRoot = default;
            try {
                Monitor.Enter(syncRoot = listLock, ref lockWasTaken2);

                suspendCount--;

                // Queues resume only when suspendCount drops back to 0.
                if (suspendCount == 0) {
                    for (countDown = 0; countDown < queues.Count; countDown++) {
                        queues[countDown].Resume();
                    }
                }

                if (Thread.CurrentThread == ThreadAffinity.GetOwnerThread()) {
                    ThreadAffinity.ClearOwnerThread();
                }
            }
            finally {
                if (lockWasTaken2) Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// The index advances only when nothing was removed, so adjacent disposed queues are all
        /// removed. The method takes no lock itself.
        /// </summary>
        static void RemoveDisposedQueues() {
            int countDown = 0;

            while (countDown < queues.Count) {
                if (queues[countDown].IsDisposed()) {
                    queues.RemoveAt(countDown);
                } else {
                    countDown++;
                }
            }
        }
    }
}
