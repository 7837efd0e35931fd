using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NETCommon.FS;

namespace ProcessingFramework
{
    /// <summary>
    /// Handles one file found in a monitored folder.
    /// </summary>
    public delegate void ProcessingFunctionDelegate(FolderMonitor monitoredFolder, string filePath);

    /// <summary>
    /// Watches the monitored folders and hands each new file to ProcessingFunction, on up to
    /// MaxThreads threads at a time. The folders are rescanned every two seconds (FSFolder, timer
    /// based); a file is handed over once it has been seen twice with the same size and time, so a
    /// file still being written waits, and it is handed again only when it changes.
    /// </summary>
    public class ParallelProcessing
    {
        private class FileState
        {
            public long Length;
            public DateTime LastWrite;
            public bool Handled;
        }

        private readonly object sync = new object();
        private readonly List<FSFolder> folders = new List<FSFolder>();
        private readonly Dictionary<string, FileState> files = new Dictionary<string, FileState>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Thread> workers = new List<Thread>();
        private FSFileQueue queue;
        private Thread dispatcher;
        private volatile bool stopping;

        public FolderMonitor[] MonitoredFolders { get; set; }

        public int MaxThreads { get; set; }

        public ProcessingFunctionDelegate ProcessingFunction { get; set; }

        /// <summary>
        /// Starts watching the monitored folders.
        /// </summary>
        public void Start()
        {
            stopping = false;
            queue = new FSFileQueue { CheckFileInQueue = true };
            foreach (FolderMonitor monitor in MonitoredFolders)
            {
                FSFolder folder = new FSFolder
                {
                    TrackingType = TrackingType.TimerBased,
                    FolderPath = monitor.RootFolder,
                    Subfolders = monitor.Subfolders,
                    Filter = string.Join(",", monitor.Extensions),
                    Tag = monitor,
                    Queue = queue
                };
                folder.StartTracking();
                folders.Add(folder);
            }

            dispatcher = new Thread(Dispatch) { IsBackground = true, Name = "ParallelProcessing" };
            dispatcher.Start();
        }

        /// <summary>
        /// Stops watching, waits up to <paramref name="seconds"/> for the files being handled and
        /// aborts the threads still running then.
        /// </summary>
        public void Stop(int seconds)
        {
            stopping = true;
            foreach (FSFolder folder in folders)
                folder.StopTracking();
            folders.Clear();
            if (dispatcher != null)
                dispatcher.Join();

            DateTime end = DateTime.Now.AddSeconds(seconds);
            foreach (Thread worker in GetWorkers())
            {
                TimeSpan left = end - DateTime.Now;
                if (!worker.Join(left > TimeSpan.Zero ? left : TimeSpan.Zero))
                    worker.Abort();
            }
        }

        private Thread[] GetWorkers()
        {
            lock (sync)
            {
                return workers.ToArray();
            }
        }

        private void Dispatch()
        {
            while (!stopping)
            {
                if (GetWorkers().Length >= MaxThreads)
                {
                    Thread.Sleep(100);
                    continue;
                }

                FSFile file = queue.Dequeue();
                if (file == null)
                {
                    Thread.Sleep(200);
                    continue;
                }

                if (IsReady(file.FilePath))
                {
                    FolderMonitor monitor = (FolderMonitor)file.Tag;
                    string filePath = file.FilePath;
                    Thread worker = new Thread(() => Process(monitor, filePath)) { IsBackground = true };
                    lock (sync)
                    {
                        workers.Add(worker);
                    }
                    worker.Start();
                }
            }
        }

        /// <summary>
        /// Gets if a found file is to be handed over now: seen before with the same size and time,
        /// and not handed over yet in that state.
        /// </summary>
        private bool IsReady(string filePath)
        {
            FileInfo info = new FileInfo(filePath);
            if (!info.Exists)
                return false;

            lock (sync)
            {
                FileState state;
                if (!files.TryGetValue(filePath, out state) || state.Length != info.Length || state.LastWrite != info.LastWriteTimeUtc)
                {
                    files[filePath] = new FileState { Length = info.Length, LastWrite = info.LastWriteTimeUtc };
                    return false;
                }

                if (state.Handled)
                    return false;
                state.Handled = true;
                return true;
            }
        }

        private void Process(FolderMonitor monitor, string filePath)
        {
            try
            {
                ProcessingFunction(monitor, filePath);
            }
            finally
            {
                lock (sync)
                {
                    // A file moved or deleted by the handler is forgotten, so one dropped again
                    // under the same name is new.
                    if (!File.Exists(filePath))
                        files.Remove(filePath);
                    workers.Remove(Thread.CurrentThread);
                }
            }
        }
    }
}
