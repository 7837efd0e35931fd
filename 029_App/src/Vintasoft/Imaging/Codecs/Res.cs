namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// The texts the JBIG2 encoder reads from the library's text table: hidden, so they are empty here.
    /// </summary>
    internal static class Res
    {
        internal static string Name { get { return string.Empty; } }
        internal static string SettingsCantBeNull { get { return string.Empty; } }
        internal static string CantLock { get { return string.Empty; } }
        internal static string UnknownCommandType { get { return string.Empty; } }
    }
}
