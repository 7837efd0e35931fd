/*
 * Holds library text as static readonly strings, each fetched once from StringTable during type
 * initialization and shared by all callers afterwards.
 */
namespace App
{
    /// <summary>
    /// Contains resource strings of the library.
    /// </summary>
    internal static class ResourceStrings
    {
        /// <summary>
        /// If any StringTable call here throws, type initialization fails and every field of this
        /// class becomes unreadable.
        /// </summary>
        internal static readonly string PrimaryText = StringTable.Ι();
        internal static readonly string SecondaryText = StringTable.Κ();
        internal static readonly string ErrorText = StringTable.Λ();
        internal static readonly string WarningText = StringTable.Μ();
        internal static readonly string FormatText = StringTable.Ξ();
        internal static readonly string NameText = StringTable.Ο();
        internal static readonly string HelpText = StringTable.Π();
    }
}
