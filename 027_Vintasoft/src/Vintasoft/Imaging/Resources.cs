namespace Vintasoft.Imaging
{
    /// <summary>
    /// The table of the localized texts of the library, read by key. The texts are hidden; this
    /// table carries none (it returns an empty string).
    /// </summary>
    internal static class Resources
    {

        internal static string GetString(string key)
        {
            return string.Empty;
        }

    }
}
