using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ColorConversion
{
    /// <summary>
    /// Tracks the file streams, which are shared between decoders.
    /// </summary>
    internal static partial class SharedFileStreams
    {

    #region Fields
        
        /// <summary>
        /// The streams.
        /// </summary>
        static Dictionary<string, Stream> _streams = new Dictionary<string, Stream>();

        /// <summary>
        /// The streams count.
        /// </summary>
        static Dictionary<string, int> _streamsCount = new Dictionary<string, int>();

        /// <summary>
        /// The stream filenames.
        /// </summary>
        static Dictionary<Stream, string> _streamFilenames = new Dictionary<Stream, string>();

    #endregion



    #region Methods
		
        /// <summary>
        /// Returns a value indicating whether the stream is used in the decoder.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>
        ///	<b>true</b> if stream is used in the decoder; otherwise, <b>false</b>.
        /// </returns>
        internal static bool ContainsStream(Stream stream)
        {
            // This is a linear scan by reference equality, run without taking the _streams lock
            // that the other methods use.
            foreach (Stream existingStream in _streams.Values)
            {
                if (existingStream == stream)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Releases the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        internal static void ReleaseStream(Stream stream)
        {
            // The whole lookup and removal happen under the same lock that OpenStream uses, so a
            // stream cannot be handed out while it is being released.
            lock (_streams)
            {
                string filename = null;
                foreach (string name in _streams.Keys)
                {
                    // Streams are keyed by the upper-cased path, so the key has to be found by a
                    // reverse scan of the values.
                    if (_streams[name] == stream)
                    {
                        filename = name;
                        break;
                    }
                }
                // A stream found under a path is released by that path. Otherwise the stream
                // object itself is passed, which covers streams that are not keyed by path here.
                if (filename != null)
                    TryRemove(filename);
                else
                    TryRemove(stream);
            }
        }

        /// <summary>
        /// Opens a stream.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="mode">A <see cref="System.IO.FileMode" /> constant that determines how to open or create the file.</param>
        /// <param name="access">A <see cref="System.IO.FileAccess" /> constant that determines how the file can be accessed by the
        ///	stream.</param>
        /// <param name="exclusive">A value indicating whether the stream must be exclusively.</param>
        /// <returns>
        /// A open stream.
        /// </returns>
        static Stream OpenStream(string path, FileMode mode, FileAccess access, bool exclusive)
        {
            // Paths are compared case-insensitively, so "a.tif" and "A.TIF" share one stream.
            string upperPath = path.ToUpperInvariant();
            Stream stream;
            
            lock (_streams)
            {
                if (_streams.TryGetValue(upperPath, out stream))
                {
                    // An exclusive open fails if this path is already shared, rather than reusing
                    // the open stream.
                    if (exclusive)
                        throw new IOException(string.Format(StringTable.mcc(), path));
                    // Each extra shared open adds one to the count, so the stream is closed only
                    // after every user has released it.
                    _streamsCount[upperPath] = _streamsCount[upperPath] + 1;
                }
                else
                {
                    bool hasLock = false;
                    try
                    {
                        // The lock on _streamFilenames is always taken inside the lock on
                        // _streams. Keeping this order everywhere avoids deadlocks between the
                        // two.
                        Monitor.Enter(_streamFilenames, ref hasLock);
                        Stream anotherStream = TryGetOpenedStream(upperPath);
                        if (anotherStream != null)
                        {
                            // A stream opened elsewhere for the same file blocks this open. A
                            // read-only stream and a writable one produce different error
                            // messages.
                            if (!anotherStream.CanWrite)
                                throw new IOException(string.Format(StringTable.mcd(), path));
                            throw new IOException(string.Format(StringTable.mcc(), path));
                        }
                        else
                        {
                            // The first open creates the stream with the caller's mode and access
                            // and records it with a use count of 1.
                            stream = new FileStream(path, mode, access);
                            _streams.Add(upperPath, stream);
                            _streamsCount.Add(upperPath, 1);
                        }
                    }
                    finally
                    {
                        // hasLock guarantees that Exit is called only when Enter actually took the
                        // lock, even if an exception was thrown.
                        if(hasLock)
                            Monitor.Exit(_streamFilenames);
                    }
                }
            }
            return stream;
        }
    
    #endregion

    }
}
