using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Codecs.Jbig2;

namespace App.Resources
{
    /// <summary>
    /// Shares one JBIG2 file object among the decoders that read the same stream: the file is
    /// parsed once and disposed when its last reader releases it.
    /// </summary>
    internal static class Jbig2FileExtension
    {
        private static readonly Dictionary<Stream, Jbig2File> files = new Dictionary<Stream, Jbig2File>();
        private static readonly Dictionary<Jbig2File, int> readers = new Dictionary<Jbig2File, int>();

        /// <summary>
        /// Returns the file of the specified stream, parsing it when no reader holds it yet.
        /// </summary>
        internal static Jbig2File ReadFile(Stream stream)
        {
            lock (files)
            {
                Jbig2File file;
                if (!files.TryGetValue(stream, out file))
                {
                    file = new Jbig2File(stream);
                    files.Add(stream, file);
                    readers.Add(file, 0);
                }
                readers[file]++;
                return file;
            }
        }

        /// <summary>
        /// Tells whether the file is shared through this class, so it is released rather than disposed.
        /// </summary>
        internal static bool IsClone(Jbig2File file)
        {
            lock (files)
                return readers.ContainsKey(file);
        }

        /// <summary>
        /// Releases one reader of the file; the last one disposes it.
        /// </summary>
        internal static void ReadFile(Jbig2File file)
        {
            lock (files)
            {
                if (--readers[file] > 0)
                    return;
                readers.Remove(file);
                foreach (KeyValuePair<Stream, Jbig2File> pair in files)
                {
                    if (pair.Value == file)
                    {
                        files.Remove(pair.Key);
                        break;
                    }
                }
            }
            file.Dispose();
        }
    }
}
