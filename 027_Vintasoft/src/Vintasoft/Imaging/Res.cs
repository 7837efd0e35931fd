namespace Vintasoft.Imaging
{
    /// <summary>
    /// The table of the library's own texts, read by key; the texts are not in the first commit
    /// (gaps/README.md rule 1), so every key gives an empty string.
    /// </summary>
    internal static class Res
    {
        internal static string GetString(string name)
        {
            return string.Empty;
        }
    }
}
