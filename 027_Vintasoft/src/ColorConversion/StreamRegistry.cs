using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles.Gif;

namespace ColorConversion
{
    /// <summary>
    /// Holds the GIF files opened on streams, so that a decoder and an encoder working on the same
    /// stream share one <see cref="GifFile"/>; a file is disposed when its last user releases it.
    /// </summary>
    internal static class StreamRegistry
    {
        static object _lock = new object();

        static Dictionary<Stream, GifFile> _files = new Dictionary<Stream, GifFile>();

        static Dictionary<GifFile, int> _useCounts = new Dictionary<GifFile, int>();

        static Dictionary<GifFile, Stream> _streams = new Dictionary<GifFile, Stream>();

        /// <summary>
        /// Returns the GIF file of the stream, opening it when no one uses it yet.
        /// </summary>
        internal static GifFile OpenGifFile(Stream stream)
        {
            lock (_lock)
            {
                GifFile file;
                if (_files.TryGetValue(stream, out file))
                {
                    _useCounts[file]++;
                    return file;
                }
                file = new GifFile(stream);
                _files.Add(stream, file);
                _streams.Add(file, stream);
                _useCounts.Add(file, 1);
                return file;
            }
        }

        /// <summary>
        /// Releases one use of the GIF file; the last release disposes it.
        /// </summary>
        internal static void ReleaseGifFile(GifFile file)
        {
            lock (_lock)
            {
                int count;
                if (!_useCounts.TryGetValue(file, out count))
                    return;
                if (count > 1)
                {
                    _useCounts[file] = count - 1;
                    return;
                }
                _useCounts.Remove(file);
                _files.Remove(_streams[file]);
                _streams.Remove(file);
            }
            file.Dispose();
        }

        /// <summary>
        /// Returns a value indicating whether a GIF file is open on the stream.
        /// </summary>
        internal static bool ContainsStream(Stream stream)
        {
            lock (_lock)
            {
                return _files.ContainsKey(stream);
            }
        }
    }
}
