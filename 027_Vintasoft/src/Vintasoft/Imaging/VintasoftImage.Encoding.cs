using System;
using System.IO;

using Vintasoft.Imaging.Codecs.Encoders;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// The methods of <see cref="VintasoftImage"/> that save the image with an encoder.
    /// </summary>
    public partial class VintasoftImage
    {

        /// <summary>
        /// Saves the image to a stream with specified encoder.
        /// </summary>
        public void Save(Stream stream, EncoderBase encoder)
        {
            if (stream == null)
                throw new ArgumentNullException();
            if (encoder == null)
                throw new ArgumentNullException();
            encoder.SaveImage(this, stream);
        }

        /// <summary>
        /// Saves the image to a file with specified encoder.
        /// </summary>
        public void Save(string filename, EncoderBase encoder)
        {
            using (Stream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite))
                Save(stream, encoder);
        }

    }
}
