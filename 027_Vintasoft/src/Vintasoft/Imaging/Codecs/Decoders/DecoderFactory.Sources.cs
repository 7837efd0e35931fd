using System.IO;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// The constructors of <see cref="DecoderFactory"/>: they open the source and create its
    /// decoder through <see cref="AvailableDecoders"/>.
    /// </summary>
    internal partial class DecoderFactory
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderFactory"/> class for a file.
        /// </summary>
        internal DecoderFactory(string filename, bool readOnlyMode)
            : this(new FileStream(filename, FileMode.Open, readOnlyMode ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read), true)
        {
            _sourceType = ImageSourceType.File;
            _filename = filename;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderFactory"/> class for a stream.
        /// </summary>
        internal DecoderFactory(Stream stream, bool closeStreamAfterUse)
        {
            _sourceType = ImageSourceType.Stream;
            _stream = stream;
            _closeStream = closeStreamAfterUse;
            try
            {
                _decoder = AvailableDecoders.CreateDecoder(stream);
            }
            catch
            {
                if (_closeStream)
                    stream.Dispose();
                throw;
            }
        }

        #endregion

    }
}
