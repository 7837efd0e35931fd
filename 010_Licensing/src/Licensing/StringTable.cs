namespace Licensing
{
    /// <summary>
    /// The table through which the code reads its own texts. The texts are hidden and not part of
    /// the code base, so every id gives an empty string.
    /// </summary>
    internal static class StringTable
    {
        internal static string Get(int id) { return string.Empty; }
        internal static string GetString(int id) { return string.Empty; }
        internal static string cb09b8fb8e623f2155eb202bd48a18a94(int id) { return string.Empty; }
    }
}
