namespace Vintasoft.Twain
{
    /// <summary>
    /// The part's own hidden texts (default names and formats). Each member compiles with no text
    /// in it (string.Empty).
    /// </summary>
    internal static class AssemblyVersion
    {
        internal static string cse() { return string.Empty; }
        internal static string csZ() { return string.Empty; }
        internal static string czQ() { return string.Empty; }
        internal static string czR() { return string.Empty; }
        internal static string czS() { return string.Empty; }
        internal static string czT() { return string.Empty; }
    }
}
