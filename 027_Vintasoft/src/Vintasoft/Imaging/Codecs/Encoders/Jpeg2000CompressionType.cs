namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Compression types of the JPEG 2000 encoder.
    /// </summary>
    public enum Jpeg2000CompressionType
    {
        /// <summary>
        /// Reversible 5/3 wavelet and colour transform: decoded pixels equal the encoded ones.
        /// </summary>
        Lossless,
        /// <summary>
        /// Irreversible 9/7 wavelet, colour transform and quantization.
        /// </summary>
        Lossy
    }
}
