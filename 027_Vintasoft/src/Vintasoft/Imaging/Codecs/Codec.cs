using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// A codec: its name, the extensions of its files, and the decoder and encoder it creates.
    /// </summary>
    public abstract class Codec
    {
        string _name;

        string[] _fileExtensions;

        DecoderBase _decoderInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="Codec"/> class.
        /// </summary>
        /// <param name="name">The name of the codec.</param>
        /// <param name="fileExtensions">The file extensions of the codec, as "*.ext" or ".ext".</param>
        protected internal Codec(string name, string[] fileExtensions)
        {
            _name = name;
            _fileExtensions = fileExtensions;
        }

        /// <summary>
        /// Gets the name of the codec.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the file extensions of the codec.
        /// </summary>
        public string[] FileExtensions
        {
            get { return _fileExtensions; }
        }

        /// <summary>
        /// Gets a decoder without a stream, which tells whether a stream has the format of the codec;
        /// <b>null</b> if the codec can not create a decoder.
        /// </summary>
        public DecoderBase DecoderInfo
        {
            get
            {
                if (_decoderInfo == null && CanCreateDecoder)
                    _decoderInfo = CreateDecoder();
                return _decoderInfo;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the codec can create a decoder.
        /// </summary>
        public abstract bool CanCreateDecoder { get; }

        /// <summary>
        /// Gets a value indicating whether the codec can create an encoder.
        /// </summary>
        public abstract bool CanCreateEncoder { get; }

        /// <summary>
        /// Creates a decoder that reads the specified stream.
        /// </summary>
        public abstract DecoderBase CreateDecoder(Stream stream);

        /// <summary>
        /// Creates a decoder without a stream.
        /// </summary>
        public abstract DecoderBase CreateDecoder();

        /// <summary>
        /// Creates an encoder.
        /// </summary>
        public abstract EncoderBase CreateEncoder();

        public override string ToString()
        {
            return _name;
        }
    }
}
