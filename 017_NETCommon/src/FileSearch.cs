/*
 * Walks a directory tree with System.IO and reports each directory, each matching file and each
 * failure through FileSearchEvent as it happens, while also collecting the paths into an array
 * that is returned at the end. GetFiles with subdirectories first calls GetDirectories, which
 * recurses through GetDirs and raises one event per directory found. It then lists the files in
 * each of those directories, and finally the files in the starting directory itself. IsExtMatch
 * applies the extension filter to every file, and MaxFilesToRead ends the search once that many
 * matches are collected. OnFileSearchEvent swallows handler exceptions, so a failing subscriber
 * does not stop the walk.
 */
using System;
using System.IO;
using System.Collections.Generic;


namespace NETCommon
{
    /// <summary>
    /// The FileSearch class allows you to search for files and get results sent back
    /// to your application as they are found (in a callback event) instead of 
    /// waiting for all search results to be present.
    /// </summary>
    public class FileSearch
    {
        //--------------------------------------------------------------------
        #region Class Data

        private List<String> extensions = new List<string>();
        /// <summary>
        /// Zero or less means no limit. The check runs right after each match is added, so a
        /// positive value caps the returned array at exactly that many paths.
        /// </summary>
        private int maxFileToRead = 0;
        /// <summary>
        /// Copied into every event as RootDirectoryPath. The search methods never set it, so events
        /// carry whatever the caller assigned, which is empty by default.
        /// </summary>
        private string rootDirectory = "";
        #endregion
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        #region Constructors

        public FileSearch() { }

        public FileSearch(string filter)
        {
            // Goes through the ExtensionFilter setter, so a null filter throws
            // ArgumentNullException here too.
            ExtensionFilter = filter;
        }
        #endregion
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        #region Properties

        public int MaxFilesToRead
        {
            get { return maxFileToRead; }
            set { maxFileToRead = value; }
        }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set { rootDirectory = value; }
        }

        public string ExtensionFilter
        {
            get
            {
                string exts = "";
                foreach (string s in extensions)
                    exts += s + ";";
                // Rebuilds the filter in canonical form. For example, the entries txt and log give
                // "txt;log;", and the trim drops the trailing separator to leave "txt;log".
                exts = exts.Trim(new char[] { ';', ',' });
                return exts;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                extensions.Clear();
                // Entries are lower cased, leading dots removed and empty pieces dropped, so
                // "TXT;;.log" becomes "txt" and "log", the same dot-free form IsExtMatch compares.
                foreach (string e in value.ToLower().Split(new char[] { ';', ',' },StringSplitOptions.RemoveEmptyEntries))
                {
                    string t = e.TrimStart(new char[] { '.' });
                    if (t.Length > 0)
                        extensions.Add(t);
                }
            }
        }
        #endregion
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        #region Methods

        private Boolean IsExtMatch(string path)
        {
            //No extensions, then always return true
            if (extensions.Count == 0)
                return true;

            // Path.GetExtension returns ".TXT" for "a.TXT", which gives "txt". A file with no
            // extension yields an empty string, and that never matches because the setter drops
            // empty entries.
            string ext = Path.GetExtension(path).ToLower().TrimStart(new char[] { '.' });

            return extensions.Contains(ext);
        }

        private void GetDirs(string dir, Boolean sub, List<string> dirs)
        {
            try
            {
                //Get the directories...
                string[] dirss = Directory.GetDirectories(dir);

                //Add each folder found in this directory...
                foreach (string d in dirss)
                {
                    dirs.Add(d);
                    // A directory event has an empty file path and no error.
                    OnFileSearchEvent(new FileSearchEventArgs(rootDirectory, d, "", null));
                }

                //Should we go into subdirs...
                if (sub)
                {
                    // and process each one...
                    foreach (string d in dirss)
                        GetDirs(d, sub, dirs);
                }
            }
            catch (Exception ex)
            {
                // A failure to list this directory skips its whole subtree. Each recursive call
                // has its own catch, so sibling directories are still visited.
                OnFileSearchEvent(new FileSearchEventArgs(rootDirectory, dir, "", ex));
            }
        }

        private void GetFiles(string dir, Boolean sub, List<string> files)
        {
            //We do subs first so we are more likely to get
            //the important file data quickly...
            if(sub)
            {
                // Collects every nested directory up front, so all directory events are raised
                // before any file event.
                string[] subs = GetDirectories(dir, true);
                foreach(string sd in subs)
                {
                    try
                    {
                        foreach (string f in Directory.GetFiles(sd))
                        {
                            if (IsExtMatch(f))
                            {
                                files.Add(f);
                                OnFileSearchEvent(new FileSearchEventArgs(rootDirectory, sd, f, null));
                                // This return leaves the whole method. Once the limit is hit in a
                                // subdirectory, the starting directory's own files are never
                                // scanned.
                                if (maxFileToRead > 0 && files.Count >= maxFileToRead)
                                    return;
                            }
                            // Yields the rest of the time slice so other threads get CPU time
                            // during a long scan.
                            System.Threading.Thread.Sleep(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error event names the starting directory, not the subdirectory that
                        // failed, and the loop then moves on to the next subdirectory.
                        OnFileSearchEvent(new FileSearchEventArgs(rootDirectory, dir, "", ex));
                    }
                    
                    System.Threading.Thread.Sleep(0);
                }
            }

            try
            {
                // Files directly in the starting directory are reported last.
                foreach (string s in Directory.GetFiles(dir))
                {
                    if (IsExtMatch(s))
                    {
                        files.Add(s);
                        OnFileSearchEvent(new FileSearchEventArgs(rootDirectory, dir, s, null));
                        System.Threading.Thread.Sleep(0);
                        if (maxFileToRead > 0 && files.Count >= maxFileToRead)
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                OnFileSearchEvent(new FileSearchEventArgs(rootDirectory, dir, "", ex));
            }
        }

        public string[] GetDirectories(string directory, Boolean subdirectories)
        {
             List<string> ret = new List<string>();
             GetDirs(directory, subdirectories, ret);
             return ret.ToArray();
        }

        public string[] GetFiles(string directory, Boolean subdirectories)
        {
             List<string> ret = new List<string>();
             GetFiles(directory, subdirectories, ret);
             return ret.ToArray();
         }
        #endregion
        //--------------------------------------------------------------------

        //--------------------------------------------------------------------
        #region Events
        public event EventHandler<FileSearchEventArgs> FileSearchEvent;

        protected virtual void OnFileSearchEvent(FileSearchEventArgs e)
        {
            try{
                // Copying the delegate first means a handler removed by another thread between the
                // null check and the call cannot cause a null reference.
                EventHandler<FileSearchEventArgs> ev = FileSearchEvent;
                if (ev != null)
                    ev(this, e);
            }
            catch{}
        }
        #endregion
        //--------------------------------------------------------------------
    }
}
