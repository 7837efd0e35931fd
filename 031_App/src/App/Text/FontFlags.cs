namespace App.Text
{
    /// <summary>
    /// The font flags of a font descriptor (ISO 32000-1, 9.8.2).
    /// </summary>
    [System.Flags]
    internal enum FontFlags
    {
        FixedPitch = 1,
        Serif = 2,
        Symbolic = 4,
        Script = 8,
        Nonsymbolic = 32,
        Italic = 64,
        AllCap = 0x10000,
        SmallCap = 0x20000,
        ForceBold = 0x40000
    }
}
