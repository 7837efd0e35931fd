namespace App.Text
{
    /// <summary>
    /// The font flags of a font descriptor (ISO 32000-1, 9.8.2).
    /// </summary>
    [System.Flags]
    internal enum FontFlags
    {
        Symbolic = 4,
        Nonsymbolic = 32
    }
}
