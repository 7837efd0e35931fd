namespace App.Text
{
    /// <summary>
    /// The kind of an embedded font program.
    /// </summary>
    internal enum FontFlagKind
    {
        Unknown,
        TrueType,
        Type1,
        CFF
    }
}
