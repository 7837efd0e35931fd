namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// An encoder of JBIG2 images, which the JBIG2 codec assembly provides.
    /// </summary>
    public interface IJbig2Encoder
    {
        /// <summary>
        /// Gets or sets the settings of the JBIG2 encoder.
        /// </summary>
        Jbig2EncoderSettings Settings { get; set; }
    }
}
