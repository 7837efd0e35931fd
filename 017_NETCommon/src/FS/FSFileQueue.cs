using System;

namespace NETCommon.FS
{
    /// <summary>
    /// Queue of found files shared by FSFolder instances and the code that handles the files.
    /// </summary>
    public class FSFileQueue : ThreadSafeQueue<FSFile>
    {
        /// <summary>
        /// True to skip a file whose path is already waiting in the queue.
        /// </summary>
        public bool CheckFileInQueue { get; set; }

        public void Enqueue(FSFile file)
        {
            if (CheckFileInQueue && Find(f => string.Equals(f.FilePath, file.FilePath, StringComparison.OrdinalIgnoreCase)) != null)
                return;
            Enqueue(file, false);
        }
    }
}
