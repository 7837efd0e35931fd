/*
 * Static wrappers around the open, save and folder dialogs that return the chosen paths as
 * strings. A cancel gives an empty result, never null. The shorter overloads pass null down to the
 * fullest one. A null argument leaves that dialog setting at its default.
 */
using System;
using System.Windows.Forms;

namespace NETCommon.UI.Utils
{
    public static class FileFolderSelection
    {
        /// <summary>
        /// With multiselect false, the result holds at most one path.
        /// </summary>
        public static string[] GetOpenFileNames(String filter, String initialFolder, String initialFileName, Boolean multiselect)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = multiselect;
            if (initialFolder != null) ofd.InitialDirectory = initialFolder;
            if (initialFileName != null) ofd.FileName = initialFileName;
            if (filter != null) ofd.Filter = filter;

            // Any result other than OK, such as Cancel or closing the dialog, gives an empty
            // array.
            if (ofd.ShowDialog() != DialogResult.OK) return new String[0];

            return ofd.FileNames;

        }

        public static string GetOpenFileName(String filter, string initialFolder, string initialFileName)
        {
            string[] files = GetOpenFileNames(filter, initialFolder, initialFileName, false);
            // An empty array becomes "", so callers test for "" rather than null.
            return files.Length == 0 ? "" : files[0];
        }

        public static string GetOpenFileName(String filter, string initialFolder)
        {
            return GetOpenFileName(filter, initialFolder, null);
        }

        public static string GetOpenFileName(String filter)
        {
            return GetOpenFileName(filter, null);
        }

        public static String GetOpenFileName()
        {
            return GetOpenFileName(null);
        }

        public static string GetSaveFileName(String filter, string initialFolder, string initialFileName)
        {

            SaveFileDialog sfd = new SaveFileDialog();
            if (filter != null) sfd.Filter = filter;
            if (initialFolder != null) sfd.InitialDirectory = initialFolder;
            if (initialFileName != null) sfd.FileName = initialFileName;

            if (sfd.ShowDialog() != DialogResult.OK) return "";
            // After OK the save dialog holds exactly one path, so the first entry is the chosen
            // file.
            return sfd.FileNames[0];

        }

        public static string GetSaveFileName(String filter, string initialFolder)
        {
            return GetSaveFileName(filter, initialFolder, null);
        }

        public static string GetSaveFileName(String filter)
        {
            return GetSaveFileName(filter, null);
        }

        public static string GetSaveFileName()
        {
            return GetSaveFileName(null);
        }

        public static string SelectFolder(string inititalFolder)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();

            // Both null and "" leave the dialog's default start folder.
            if (inititalFolder != null && inititalFolder != "") fbd.SelectedPath = inititalFolder;
            if (fbd.ShowDialog() != DialogResult.OK) return "";
            else return fbd.SelectedPath;

        }

        public static string SelectFolder()
        {
            // Passing "" means no start folder is set.
            return SelectFolder("");
        }

    }

}
