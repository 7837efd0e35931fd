using System;
using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
    /// <summary>
    /// Holds a decoder and its input stream.
    /// </summary>
    class DecoderStreamHandle
    {

    #region Fields
        
        /// <summary>
        /// The decoder.
        /// </summary>
        DecoderBase _decoder;

        /// <summary>
        /// The input stream.
        /// </summary>
        Stream _inputStream;

        /// <summary>
        /// A value indicating whether decoder should close stream on disposing.
        /// </summary>
        bool _closeInputStreamOnDispose;

        /// <summary>
        /// A value indicating whether decoder should primary exclusive open file.
        /// </summary>
        bool _primaryExclusiveOpenFile;

        /// <summary>
        /// The used pages.
        /// </summary>
        int _usedPages;

    #endregion



    #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderStreamHandle"/> class.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="closeInputStreamOnDispose">A value indicating whether the input stream should be closed when decoder is disposed.</param>
        /// <param name="primaryExclusiveOpenFile">A value indicating whether decoder should primary exclusive open file.</param>
        internal DecoderStreamHandle(DecoderBase decoder, Stream inputStream, bool closeInputStreamOnDispose, bool primaryExclusiveOpenFile)
        {
            _decoder = decoder;
            _inputStream = inputStream;
            _closeInputStreamOnDispose = closeInputStreamOnDispose;
            _primaryExclusiveOpenFile = primaryExclusiveOpenFile;
        }

    #endregion



    #region Methods

        /// <summary>
        /// Returns the count of used pages.
        /// </summary>
        /// <returns>
        /// The count of used pages.
        /// </returns>
        internal int GetReferenceCount()
        {
            // This is the number of pages that still use the decoder; zero means it has already
            // been closed or has never been used.
            return _usedPages;
        }
        
        /// <summary>
        /// Releases the resource, reserved by page of decoder.
        /// </summary>
        /// <remarks>When the last page is released, the decoder is closed and,
        /// if required, the input stream is released or closed.</remarks>
        internal void Release()
        {
            // Releasing more times than there are used pages is a usage error and throws instead
            // of driving the count negative.
            if(_usedPages <= 0)
                throw new InvalidOperationException();
            
            _usedPages--;
            if (_usedPages == 0)
            {
                // The decoder is closed before it is disposed, and the field is set to null so
                // that later access fails rather than using a dead decoder.
                _decoder.Close();
                _decoder.Dispose();
                _decoder = null;
                if (_closeInputStreamOnDispose && _inputStream != null)
                {
                    // Streams opened through SharedFileStreams are returned there instead of being
                    // closed here, because other decoders may still share them. The early return
                    // leaves _inputStream set.
                    if (_primaryExclusiveOpenFile)
                    {
                        SharedFileStreams.ReleaseStream(_inputStream);
                        return;
                    }
                    // A stream that is not shared is closed and dropped only when this handle owns
                    // it.
                    _inputStream.Close();
                    _inputStream.Dispose();
                    _inputStream = null;
                }
            }
        }

        /// <summary>
        /// Discards a stream without closing it.
        /// </summary>
        internal void Detach()
        {
            // After Detach, Release no longer touches the stream, and the caller becomes
            // responsible for it.
            _inputStream = null;
            _closeInputStreamOnDispose = false;
        }
        
    #endregion

    }
}
