namespace Vintasoft.Imaging
{
    /// <summary>
    /// The table of the library's resource texts, read by name. The texts are hidden
    /// (gaps/README.md rule 1): every text is an empty string.
    /// </summary>
    internal static class SR
    {
        internal static string GetString(string name)
        {
            return string.Empty;
        }
    }
}
