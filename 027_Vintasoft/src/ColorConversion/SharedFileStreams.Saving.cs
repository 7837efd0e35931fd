using System.Collections.Generic;
using System.IO;

namespace ColorConversion
{
    internal static partial class SharedFileStreams
    {

        /// <summary>
        /// Opens the file stream an image collection is saved to.
        /// </summary>
        internal static Stream CreateFileStreamForSaving(string path, FileMode mode, FileAccess access, bool exclusive)
        {
            return OpenStream(path, mode, access, exclusive);
        }

        /// <summary>
        /// Releases one use of the stream opened for the path; the last use closes it.
        /// </summary>
        static void TryRemove(string filename)
        {
            int count = _streamsCount[filename] - 1;
            if (count > 0)
            {
                _streamsCount[filename] = count;
                return;
            }
            Stream stream = _streams[filename];
            _streams.Remove(filename);
            _streamsCount.Remove(filename);
            stream.Close();
        }

        /// <summary>
        /// Releases a stream known only by its file name record.
        /// </summary>
        static void TryRemove(Stream stream)
        {
            lock (_streamFilenames)
            {
                if (_streamFilenames.Remove(stream))
                    stream.Close();
            }
        }

        /// <summary>
        /// Returns the stream recorded for the (upper-cased) path, or null.
        /// </summary>
        static Stream TryGetOpenedStream(string upperPath)
        {
            foreach (KeyValuePair<Stream, string> entry in _streamFilenames)
            {
                if (entry.Value == upperPath)
                    return entry.Key;
            }
            return null;
        }

    }
}
