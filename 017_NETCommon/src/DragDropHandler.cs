/*
 * Makes a WinForms control accept files dragged from outside and reports each drop through the
 * Drop event. The constructor hooks the control's DragEnter and DragOver to one handler, which
 * shows the copy effect only when every dragged path has an allowed extension. It hooks DragDrop
 * to a handler that passes the dropped paths to Drop through OnDrop. Exceptions in these handlers
 * and in Drop subscribers are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace NETCommon
{
    public class DragDropHandlerEventArgs : EventArgs
    {
        private string[] files = null;

        public DragDropHandlerEventArgs(string[] files)
        {
            this.files = files;
        }
        public string[] Files
        {
            get { return files; }
        }
    }

    public class DragDropHandler
    {
        /// <summary>
        /// Entries are lower-cased and compared against an extension whose leading dot is removed,
        /// so they must be given without the dot, e.g. "txt" rather than ".txt". An empty list
        /// accepts any file.
        /// </summary>
        List<string> allowedExts = new List<string>();

        public event EventHandler<DragDropHandlerEventArgs> Drop = null;

        public DragDropHandler(Control c, string[] allowedExts)
        {
            c.DragEnter += new DragEventHandler(c_DragEnter);
            // DragOver reuses the DragEnter check, so the same extension test runs while the
            // pointer moves over the control.
            c.DragOver += new DragEventHandler(c_DragEnter);
            c.DragDrop += new DragEventHandler(c_DragDrop);

            c.AllowDrop = true;

            foreach (string s in allowedExts)
                this.allowedExts.Add(s.ToLower());
        }

        void c_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                try
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                    FireDrop(files);

                    e.Effect = DragDropEffects.Copy;
                }
                catch
                {
                }
            }
       }

        void c_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                try
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                    if (allowedExts.Count > 0)
                    {
                        foreach (string file in files)
                        {
                            string ext = Path.GetExtension(file).ToLower().TrimStart('.');
                            // One disallowed file rejects the whole drag, because returning here
                            // leaves Effect unset and the drop is refused. Example: with allowed
                            // {"txt"}, dragging a.txt and b.PNG fails on "png".
                            if (!allowedExts.Contains(ext))
                                return;
                        }
                    }
                    e.Effect = DragDropEffects.Copy;
                }
                catch { 
                }
            }
        }

        protected virtual void OnDrop(DragDropHandlerEventArgs e)
        {
            try
            {
                if (Drop != null)
                    Drop(this, e);
            }
            catch { 
            }
        }

        private void FireDrop(string[] files)
        {
            OnDrop(new DragDropHandlerEventArgs(files));
        }

    }
}
