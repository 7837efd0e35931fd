using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides properties and methods for working with installed image decoders.
    /// </summary>
    public static class AvailableDecoders
    {
        /// <summary>
        /// Gets the names of installed image decoders.
        /// </summary>
        public static string[] DecoderNames
        {
            get
            {
                return AvailableCodecs.DecoderNames;
            }
        }

        /// <summary>
        /// Returns a value indicating that the image decoder with a specified name is installed.
        /// </summary>
        /// <param name="name">The name of an image decoder.</param>
        /// <returns>
        /// TRUE - the image decoder is installed;
        /// FALSE - the image decoder is not installed.
        /// </returns>
        public static bool IsDecoderAvailable(string name)
        {
            return AvailableCodecs.HasDecoder(name);
        }

        /// <summary>
        /// Creates an instance of the decoder for a specified image stream.
        /// </summary>
        /// <param name="stream">An image stream.</param>
        public static DecoderBase CreateDecoder(Stream stream)
        {
            return AvailableCodecs.CreateDecoderForStream(stream);
        }
    }
}
