using Vintasoft.Imaging;
using Vintasoft.Imaging.Media;

/// <summary>
/// Contains lookup tables.
/// </summary>
internal class IndexTables
{
    /// <summary>
    /// Maps keys to indices.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, int> KeyIndex;

    /// <summary>
    /// Maps secondary keys to indices.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, int> SecondaryIndex;
}
