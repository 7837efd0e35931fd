namespace ColorConversion {
    using System.Threading;

    /// <summary>
    /// The thread that holds the viewer queues suspended (ViewerTaskRegistry.ResumeAll releases it).
    /// </summary>
    internal static class ThreadAffinity {
        static Thread ownerThread;

        internal static Thread kcv() {
            return ownerThread;
        }

        internal static void kcx() {
            ownerThread = null;
        }
    }
}
