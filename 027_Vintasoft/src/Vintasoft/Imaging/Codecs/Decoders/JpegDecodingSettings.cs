using Vintasoft.Imaging.ColorManagement;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Defines the settings of JPEG image decoding: the source and destination color formats,
    /// the CMYK channel inversion and the channels mapping.
    /// </summary>
    public class JpegDecodingSettings : DecodingSettings
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegDecodingSettings"/> class.
        /// </summary>
        public JpegDecodingSettings()
        {
            InvertCmykColorChannels = true;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the color format of the decoded JPEG samples.
        /// </summary>
        public ColorSpaceFormat SourceColorFormat { get; set; }

        /// <summary>
        /// Gets or sets the color format of the decoded image.
        /// </summary>
        public ColorSpaceFormat DestColorFormat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the CMYK (YCCK) channels are inverted.
        /// </summary>
        public bool InvertCmykColorChannels { get; set; }

        /// <summary>
        /// Gets or sets the channels mapping: a pair of values per channel.
        /// </summary>
        public double[] ChannelsMapping { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Gets a value indicating whether the channels are copied unchanged: the destination
        /// color format is the source color format.
        /// </summary>
        internal bool IsCopyDecodingEnabled()
        {
            return SourceColorFormat.Equals(DestColorFormat);
        }

        #endregion

    }
}
