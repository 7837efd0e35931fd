namespace App.Resources
{
    /// <summary>
    /// The texts Jbig2File and Jbig2PageCollection read from the table: hidden, so they are empty here.
    /// </summary>
    partial class StringTable
    {
        internal static string ValueParamName() { return string.Empty; }
        internal static string StreamParamName() { return string.Empty; }
        internal static string SourceIsReadOnlyMessage() { return string.Empty; }
        internal static string AddImageStreamParamName() { return string.Empty; }
        internal static string ImagesParamName() { return string.Empty; }
        internal static string WriteStreamParamName() { return string.Empty; }
        internal static string DecodeEncoderSettingsIsNull() { return string.Empty; }
    }
}
