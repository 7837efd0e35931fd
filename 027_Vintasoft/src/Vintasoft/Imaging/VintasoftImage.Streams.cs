using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from the first image of a stream.
        /// </summary>
        public VintasoftImage(Stream stream)
            : this(stream, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from the first image of a stream.
        /// </summary>
        public VintasoftImage(Stream stream, bool closeStreamAfterUse)
            : this(new DecoderFactory(stream, closeStreamAfterUse), 0, RenderingSettings.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from the first image of a file.
        /// </summary>
        public VintasoftImage(string filename)
            : this(new DecoderFactory(filename, true), 0, RenderingSettings.Empty)
        {
        }

        #endregion

    }
}
