namespace App.Fonts
{
    /// <summary>
    /// Contains the texts of the font classes. The texts are not part of the sources: each member
    /// returns an empty string.
    /// </summary>
    internal static class Resources
    {
        internal static string DataProviderInvalidOperands => string.Empty;
        internal static string DataProviderStackIndexOutOfRange => string.Empty;
        internal static string DataProviderStackIsEmpty => string.Empty;
        internal static string DataProviderStackOverflow => string.Empty;
        internal static string EncodedIndexsHaveInvalidOffsetSize => string.Empty;
        internal static string TableDirectoryIsCorrupted => string.Empty;

        internal static string η() => string.Empty;
        internal static string κ() => string.Empty;
        internal static string λ() => string.Empty;
        internal static string Љ() => string.Empty;
        internal static string В() => string.Empty;
        internal static string Г() => string.Empty;
        internal static string Д() => string.Empty;
    }
}
