namespace Vintasoft.Imaging.Annotation
{
    internal partial class Tools
    {

        /// <summary>
        /// Returns the library's own text of <paramref name="key"/>; the texts are not in the first
        /// commit, so every key gives an empty string.
        /// </summary>
        internal static string GetString(string key)
        {
            return string.Empty;
        }

    }
}
