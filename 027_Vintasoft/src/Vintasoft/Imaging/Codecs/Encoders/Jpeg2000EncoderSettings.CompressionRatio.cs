namespace Vintasoft.Imaging.Codecs.Encoders
{
    public partial class Jpeg2000EncoderSettings
    {
        /// <summary>
        /// Gets or sets the compression ratio asked of lossy compression (uncompressed size to
        /// compressed size).
        /// </summary>
        public double CompressionRatio { get; set; }
    }
}
