namespace Vintasoft.Ftp
{
    /// <summary>
    /// Gives the localized texts of the status and error codes. The texts are not held by the
    /// part (hidden strings), so each is empty.
    /// </summary>
    internal static class Localizator
    {
        internal static string GetString(string name)
        {
            return string.Empty;
        }
    }
}
