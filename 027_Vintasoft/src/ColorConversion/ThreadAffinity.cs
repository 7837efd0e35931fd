namespace ColorConversion {
    using System.Threading;

    /// <summary>
    /// The thread that holds the viewer queues suspended (ViewerTaskRegistry.ResumeAll releases it).
    /// </summary>
    internal static class ThreadAffinity {
        static Thread ownerThread;

        internal static Thread GetOwnerThread() {
            return ownerThread;
        }

        internal static void ClearOwnerThread() {
            ownerThread = null;
        }
    }
}
