using System.Text;
using System.IO;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Provides access to all registered encoders.
    /// </summary>
    public static class AvailableEncoders
    {

        /// <summary>
        /// Gets the names of available encoders.
        /// </summary>
        public static string[] EncoderNames
        {
            get
            {
                return AvailableCodecs.EncoderNames;
            }
        }


        /// <summary>
        /// Returns value that indicates whether encoder with specified name is available.
        /// </summary>
        /// <param name="name">Encoder name.</param>
        /// <returns>
        /// <b>true</b> if encoder is available; otherwise, <b>false</b>.
        /// </returns>
        public static bool IsEncoderAvailable(string name)
        {
            return AvailableCodecs.HasEncoder(name);
        }


        /// <summary>
        /// Creates an instance of encoder by specified file name.
        /// </summary>
        /// <param name="filename">File name of encoder.</param>
        /// <returns>
        /// An instance of encoder.
        /// </returns>
        public static EncoderBase CreateEncoder(string filename)
        {
            // Only the extension picks the encoder, so "a.tif" and "C:\out\a.tif" give the same
            // encoder type.
            return AvailableCodecs.CreateEncoderByExtension(Path.GetExtension(filename));
        }

        /// <summary>
        /// Creates an instance of encoder by specified name.
        /// </summary>
        /// <param name="name">Name of encoder.</param>
        /// <returns>Encoder which has specified name.</returns>
        public static EncoderBase CreateEncoderByName(string name)
        {
            return AvailableCodecs.CreateEncoderByName(name);
        }


        /// <summary>
        /// Creates a multipage encoder by specified file name.
        /// </summary>
        /// <param name="filename">File name of encoder.</param>
        /// <returns>Encoder, which supports multipage encoding.</returns>
        public static MultipageEncoderBase CreateMultipageEncoder(string filename)
        {
            Codec codec = AvailableCodecs.GetCodecByExtension(Path.GetExtension(filename));
            // Returns null instead of throwing when no codec matches the extension, when the codec
            // cannot encode, or when it is single-page. The cast is reached only when all three
            // checks pass.
            if (codec != null && codec.CanCreateEncoder && codec.IsMultipageCodec())
                return (MultipageEncoderBase)codec.CreateEncoder();
            return null;
        }

        /// <summary>
        /// Creates a multipage encoder by specified name.
        /// </summary>
        /// <param name="name">Name of encoder.</param>
        /// <returns>Encoder, which supports multipage encoding.</returns>
        public static MultipageEncoderBase CreateMultipageEncoderByName(string name)
        {
            Codec codec = AvailableCodecs.GetCodecByName(name);
            // Follows the same rules as CreateMultipageEncoder, except that the codec is looked up
            // by name.
            if (codec != null && codec.CanCreateEncoder && codec.IsMultipageCodec())
                return (MultipageEncoderBase)codec.CreateEncoder();
            return null;
        }

        /// <summary>
        /// Returns a value indicating whether the encoder of the codec saves several pages.
        /// </summary>
        static bool IsMultipageCodec(this Codec codec)
        {
            using (EncoderBase encoder = codec.CreateEncoder())
                return encoder is MultipageEncoderBase;
        }
    }
}
