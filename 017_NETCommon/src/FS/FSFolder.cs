/*
 * Feeds files from one folder into a shared FSFileQueue as FSFile items carrying the Tag. In
 * FolderEvents mode a FileSystemWatcher reports created or changed files, which are checked before
 * they are queued. In TimerBased mode a background loop rescans the folder whenever the queue is
 * empty. ReadAllFiles runs the same scan once on a SimpleAsyncTask, and during that scan watcher
 * events are dropped unless the queue's CheckFileInQueue is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace NETCommon.FS
{
    #region FSFolder
    public class FSFolder
    {
        private FileSystemWatcher watcher;
        private string folderPath = "";
        private bool subfolders = false;
        private string filter = "";
        /// <summary>
        /// May stay null: every path that queues a file checks it first and otherwise discards the
        /// file, while the timer loop idles in 100 ms steps until it is set.
        /// </summary>
        private FSFileQueue sharedQueue = null;
        /// <summary>
        /// Non-null only while a ReadAllFiles scan is running; its finished handler resets it, and
        /// IsReadingFiles reports it.
        /// </summary>
        private SimpleAsyncTask readTask = null;

        private List<string> extensions = new List<string>();
        private int maxFilesToRead = 0;
        private object data = null;
        private TrackingType trackingType = TrackingType.FolderEvents;

        /// <summary>
        /// Background loop used in TimerBased mode; it is set from StartTracking until completed
        /// runs, and StartTracking will not start a second loop while it is set.
        /// </summary>
        AsyncFunction reader;
        /// <summary>
        /// Runs when the loop ends; disposal errors are ignored and the field is cleared so
        /// tracking can start again.
        /// </summary>
        private void completed(object data)
        {
            try
            {
                reader.Dispose();
            }
            catch
            {
            }
            reader = null;
        }

        private void readfiles(object data)
        {
            // Each pass waits 100 ms if no queue is attached, or waits 2 s if the queue still
            // holds items so the consumer can drain it; otherwise it rescans the folder and then
            // waits 2 s. Exceptions are swallowed, so only Cancel ends the loop.
            while (reader.CancellationPending == false)
            {
                try
                {
                    if (this.Queue == null)
                    {
                        System.Threading.Thread.Sleep(100);
                        continue;
                    }

                    if (this.Queue.Count > 0)
                    {
                        System.Threading.Thread.Sleep(2000);
                        continue;
                    }

                    this.ReadAllFilesTask(null);
                    System.Threading.Thread.Sleep(2000);
                }
                catch
                {
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets a tracking type.
        /// </summary>
        public TrackingType TrackingType
        {
            get { return trackingType; }
            // StartTracking and StopTracking both branch on the current value, so change it only
            // while tracking is stopped, or StopTracking will act on the other mechanism.
            set { trackingType = value; }
        }        

        /// <summary>
        /// Gets or sets a folder path.
        /// </summary>
        public string FolderPath
        {
            get
            {
                return folderPath;
            }
            set 
            {
                folderPath = value;
            }
        }

        /// <summary>
        /// Gets or sets subfolders recursive search.
        /// </summary>
        public bool Subfolders
        {
            get 
            { 
                return subfolders; 
            }
            set 
            {
                subfolders = value; 
            }
        }

        /// <summary>
        /// Gets or sets a shared queue to place file info.
        /// </summary>
        public FSFileQueue Queue
        {
            get 
            { 
                return sharedQueue; 
            }
            set 
            { 
                sharedQueue = value; 
            }
        }

        /// <summary>
        /// Gets or sets file extensions filter. E.g. DOC, PDF, TXT.
        /// </summary>
        public string Filter
        {
            get { return filter; }
            set 
            { 
                // Also rebuilds the extension list used for watcher events; the raw string is
                // passed to FileSearch on each scan.
                filter = value;
                this.RebuildFilter();
            }
        }

        /// <summary>
        /// Gets or sets tag object to attach to FSFolder.
        /// </summary>
        public object Tag
        {
            get { return data; }
            set { data = value; }
        }

        private bool IsExtMatch(string filePath)
        {
            // For "C:\in\Report.pdf" the extension is "PDF"; a file with no extension gives an
            // empty string, which matches only when no filter is set.
            string ext = Path.GetExtension(filePath).TrimStart('.').ToUpper();
            return extensions.Count == 0 || extensions.Contains(ext);
        }

        private void RebuildFilter()
        {
            // Entries may be separated by commas or semicolons, and blanks and leading dots are
            // dropped: " .doc; pdf,,TXT" yields DOC, PDF and TXT.
            string[] exts = filter.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            extensions.Clear();
            foreach (string ext in exts)
            {
                extensions.Add(ext.Trim().TrimStart('.').ToUpper());
            }
        }

        /// <summary>
        /// Scans folderPath, recursing if Subfolders is set, and queues every non-error, non-hidden
        /// hit with the root folder and Tag. Unlike the watcher path it applies no IsExtMatch or
        /// "~$" check and leaves extension filtering to FileSearch.
        /// </summary>
        private void ReadAllFilesTask(object data)
        {
            FileSearch fsearch = new FileSearch(filter);
            fsearch.RootDirectory = folderPath;
            fsearch.FileSearchEvent += delegate(object sender, FileSearchEventArgs e)
            {
                if (!e.IsError)
                {
                    FSFile file = new FSFile();
                    file.RootFolderPath = folderPath;
                    file.FilePath = e.FilePath;
                    file.FolderPath = System.IO.Path.GetDirectoryName(e.FilePath);
                    file.Tag = Tag;
                    FileInfo fi = new FileInfo(e.FilePath);
                    bool hidden = (fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
                    if (!hidden)
                    {
                        if (Queue != null)
                        {
                            Queue.Enqueue(file);
                        }
                    }
                }
            };
            fsearch.MaxFilesToRead = maxFilesToRead;
            fsearch.GetFiles(folderPath, subfolders);
        }

        private void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            WatcherProcessChanged(e);
        }

        private void watcher_Created(object sender, FileSystemEventArgs e)
        {
            WatcherProcessChanged(e);
        }

        private void IfDebug(string message)
        {
            // Debug.WriteLine is conditional on DEBUG, so this writes nothing in builds without
            // that symbol.
            System.Diagnostics.Debug.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + message);
        }

        private void WatcherProcessChanged(FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed || e.ChangeType == WatcherChangeTypes.Created)
            {
                try
                {
                    // The watcher also reports directories and files removed before the event is
                    // handled; File.Exists rejects both. Any exception while checking drops the
                    // event so the watcher keeps running.
                    bool exists = File.Exists(e.FullPath);
                    bool extok = IsExtMatch(e.FullPath);
                    bool hidden = false;
                    if (exists)
                    {
                        FileInfo fi = new FileInfo(e.FullPath);
                        hidden = (fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
                    }

                    if (exists && extok && !hidden)
                    {
                        ProcessChanged(e.FullPath);
                    }
                }
                catch (Exception)
                {
                }
            }
        }        

        private void ProcessChanged(string fullPath)
        {
            if (IsReadingFiles)
            {
                if (Queue != null && Queue.CheckFileInQueue == false)
                    return;
            }

            // CanAdd rechecks the hidden flag, rejects names starting with "~$", and treats any
            // error reading attributes as not addable.
            if (!CanAdd(fullPath))
                return;

            FSFile file = new FSFile();
            file.RootFolderPath = folderPath;
            file.FolderPath = System.IO.Path.GetDirectoryName(fullPath);
            file.FilePath = fullPath;
            file.Tag = data;
            if (Queue != null)
            {
                Queue.Enqueue(file);
            }
        }

        private bool CanAdd(string filePath)
        {
            try
            {
                FileInfo fi = new FileInfo(filePath);
                if ((fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    return false;
                }

                if (fi.Name.StartsWith("~$"))
                    return false;
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Starts tracking for changed files in the specified folder.
        /// </summary>
        public void StartTracking()
        {
            if (this.TrackingType == TrackingType.FolderEvents)
            {
                if (this.watcher != null)
                    return;
                // No name filter is set on the watcher, so every file raises events and extension
                // filtering happens in IsExtMatch; a second call returns early while a watcher
                // exists.
                watcher = new FileSystemWatcher(folderPath);
                watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime;
                watcher.IncludeSubdirectories = subfolders;
                watcher.Created += new FileSystemEventHandler(watcher_Created);
                watcher.Changed += new FileSystemEventHandler(watcher_Changed);
                watcher.EnableRaisingEvents = true;
            }
            else if (this.TrackingType == TrackingType.TimerBased)
            {
                if (reader != null)
                    return;
                reader = new AsyncFunction(completed);
                reader.Run(readfiles);
            }
        }

        /// <summary>
        /// Stops tracking for changed files in the specified folder.
        /// </summary>
        public void StopTracking()
        {
            if (this.TrackingType == TrackingType.FolderEvents)
            {
                if (this.watcher == null)
                    return;
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
                watcher = null;
            }
            else if (this.TrackingType == TrackingType.TimerBased)
            {
                if (reader == null)
                    return;
                try
                {
                    // Cancel only requests the stop, and the loop notices it after its current
                    // sleep or scan. Reader stays set until completed runs, so StartTracking
                    // returns early in that window.
                    reader.Cancel();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads all current files matching filter.
        /// </summary>
        public void ReadAllFiles()
        {
            // Only one scan runs at a time: a call during a scan does nothing, and the finished
            // handler clears readTask so a later call can start another.
            if (readTask != null)
                return;
            readTask = new SimpleAsyncTask(new SimpleAsyncTaskDelegate(ReadAllFilesTask));
            readTask.AsyncOperationFinished += new EventHandler<AsyncOperationFinishedEventArgs>(delegate(object sender, AsyncOperationFinishedEventArgs e)
            {
                this.readTask = null;
            });
            readTask.Start(null); 
        }

        /// <summary>
        /// Gets if file reading process is running.
        /// </summary>
        public bool IsReadingFiles
        {
            get { return readTask != null; }
        }

        /// <summary>
        /// Limit handed to FileSearch on every scan, whether ReadAllFiles or the timer loop started
        /// it.
        /// </summary>
        public int MaxFilesToRead
        {
            get { return maxFilesToRead; }
            set { maxFilesToRead = value; }
        }
    }
    #endregion
}
