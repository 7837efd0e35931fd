/*
 * Carries one FileSearch notification, which is one of three kinds: a directory found (empty file
 * path, no error), a file matched (file path set), or a failure (Error set, empty file path). The
 * search root is copied into each one. Values are fixed at construction, and the internal
 * constructor keeps creation inside this assembly.
 */
using System;

namespace NETCommon
{
    public class FileSearchEventArgs : EventArgs
    {
        //--------------------------------------------------------------------
        #region Class Data

        private string root = "";
        private string folder = "";
        private string file = "";
        private Exception error = null;
        #endregion
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        #region Constructors

        internal FileSearchEventArgs(string root, string folder, string file, Exception ex)
        {
            this.file = file;
            this.folder = folder;
            this.error = ex;
            this.root = root;
        }
        #endregion
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        #region Properties
        public string RootDirectoryPath
        {
            get { return root; }
        }

        public string DirectoryPath
        {
            get { return folder; }
        }

        public string FilePath
        {
            get { return file; }
        }

        public Exception Error
        {
            get { return error; }
        }

        /// <summary>
        /// True only for failure events; it is derived from Error rather than stored separately.
        /// </summary>
        public Boolean IsError
        {
            get { return error != null; }
        }
        #endregion
        //--------------------------------------------------------------------
    }
}
