using System;
using System.IO;

namespace ProcessingFramework
{
    /// <summary>
    /// One watched (hot) folder of a ParallelProcessing: which files it takes and the caller's data
    /// handed back with each file.
    /// </summary>
    public class FolderMonitor
    {
        /// <summary>
        /// The watched folder.
        /// </summary>
        public string RootFolder { get; set; }

        /// <summary>
        /// The caller's object for this folder, passed back with each file.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// The extensions of the files taken, without the dot (e.g. "pdf"); empty takes every file.
        /// </summary>
        public string[] Extensions { get; set; }

        /// <summary>
        /// True to take the files of the subfolders too.
        /// </summary>
        public bool Subfolders { get; set; }

        /// <summary>
        /// Gets if the file lies straight in the root folder, not in one of its subfolders.
        /// </summary>
        public bool IsFileInRoot(string filePath)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            return string.Equals(Trim(folder), Trim(Path.GetFullPath(RootFolder)), StringComparison.OrdinalIgnoreCase);
        }

        private static string Trim(string path)
        {
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
