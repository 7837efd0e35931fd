namespace ColorConversion
{
    /// <summary>
    /// The kind of an ICC curve tag value: identity (no entries), one gamma value or a table.
    /// </summary>
    internal enum Quality
    {
        Identity,
        Gamma,
        Table,
    }

    /// <summary>
    /// The function types of an ICC parametric curve tag value.
    /// </summary>
    internal enum ChannelOrder : ushort
    {
        Gamma = 0,
        Cie122 = 1,
        Iec61966 = 2,
        Srgb = 3,
        Extended = 4,
    }
}
