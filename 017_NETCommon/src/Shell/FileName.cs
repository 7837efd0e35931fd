using System;
using System.IO;

namespace NETCommon.Shell
{
    /// <summary>
    /// File and folder helpers that report failure instead of throwing.
    /// </summary>
    public static class FileName
    {
        /// <summary>
        /// Replaces every character not allowed in a file name (isFileName true) or in a path
        /// (isFileName false) with the replacement.
        /// </summary>
        public static string ReplaceNotAllowed(string value, string replacement, bool isFileName)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            char[] notAllowed = isFileName ? Path.GetInvalidFileNameChars() : Path.GetInvalidPathChars();
            foreach (char c in notAllowed)
                value = value.Replace(c.ToString(), replacement);
            return value;
        }

        public static bool SafeCreateFolder(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool SafeFolderExists(string path)
        {
            try
            {
                return Directory.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        public static bool SafeFileExists(string path)
        {
            try
            {
                return File.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        public static bool SafeDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A folder that still holds files or folders is only deleted when recursive is true.
        /// </summary>
        public static bool SafeDeleteFolder(string path, bool recursive)
        {
            try
            {
                Directory.Delete(path, recursive);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool SafeMoveFile(string source, string destination)
        {
            try
            {
                File.Move(source, destination);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetUniquePath(string path)
        {
            return GetUniquePath(path, int.MaxValue);
        }

        /// <summary>
        /// Returns the path itself when nothing exists there, else the first free "name (n).ext"
        /// beside it, trying n = 1 to maxTries. When none is free the path is returned unchanged.
        /// </summary>
        public static string GetUniquePath(string path, int maxTries)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
                return path;
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            for (int i = 1; i <= maxTries; i++)
            {
                string candidate = Path.Combine(folder, name + " (" + i + ")" + ext);
                if (!File.Exists(candidate) && !Directory.Exists(candidate))
                    return candidate;
            }
            return path;
        }
    }
}
