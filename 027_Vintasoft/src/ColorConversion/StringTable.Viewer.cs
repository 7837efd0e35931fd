namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the viewer reads; the texts are not recovered, so each member
    /// returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        internal static string ValueCannotBeSetBecauseNotClonedViewer()
        {
            return string.Empty;
        }
    }
}
