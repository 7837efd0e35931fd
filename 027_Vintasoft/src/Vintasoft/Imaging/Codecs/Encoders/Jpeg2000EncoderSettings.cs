namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Settings of a JPEG 2000 encoder (the encoder itself is in another assembly and is found
    /// through <see cref="AvailableEncoders"/>).
    /// </summary>
    public partial class Jpeg2000EncoderSettings : EncoderSettings
    {
        public override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
