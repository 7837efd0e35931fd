namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the pan tool, the selection regions and the graphic objects read;
    /// the texts are not recovered (gaps/README.md rule 1), so each member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        internal static string µ()
        {
            return string.Empty;
        }

        internal static string PdfImageCollectionNull()
        {
            return string.Empty;
        }
    }
}
