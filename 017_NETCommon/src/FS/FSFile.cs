namespace NETCommon.FS
{
    /// <summary>
    /// A file found in a watched folder, as put on an FSFileQueue.
    /// </summary>
    public class FSFile
    {
        /// <summary>
        /// The watched folder the file was found under.
        /// </summary>
        public string RootFolderPath { get; set; }

        /// <summary>
        /// The folder that holds the file.
        /// </summary>
        public string FolderPath { get; set; }

        public string FilePath { get; set; }

        /// <summary>
        /// The Tag of the FSFolder that found the file.
        /// </summary>
        public object Tag { get; set; }
    }
}
