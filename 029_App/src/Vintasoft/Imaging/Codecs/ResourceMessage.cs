namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// The texts of the codec's messages. They are kept in a resource table that is not part of this build,
    /// so each member returns an empty string.
    /// </summary>
    internal static class ResourceMessage
    {
        internal static string Jbig2DecoderExceptionFileIsCorrupted
        {
            get { return string.Empty; }
        }

        internal static string Jbig2DecoderExceptionPageIsCorrupted
        {
            get { return string.Empty; }
        }

        internal static string Jbig2DecoderExceptionFileHeaderIsCorrupted
        {
            get { return string.Empty; }
        }

        internal static string Jbig2DecoderExceptionFileIsEmpty
        {
            get { return string.Empty; }
        }
    }
}
