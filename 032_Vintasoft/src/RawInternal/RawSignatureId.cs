namespace RawInternal
{
    /// <summary>
    /// Backed by ulong because Magic does not fit in 32 bits.
    /// </summary>
    internal enum RawSignatureId : ulong
    {
        Header = 8464ul,
        Footer = 4129ul,
        Directory = 4609ul,
        Trailer = 274ul,
        Marker = 21268ul,
        Magic = 1456141879603314997ul
    }
}
