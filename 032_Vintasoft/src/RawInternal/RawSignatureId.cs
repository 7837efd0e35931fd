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
        Magic = 1456141879603314997ul,

        // CFA pattern IDs read by the pages (2x2 cell, R=0 G=1 B=2, row by row)
        Layout0112 = 0x0112ul,
        Layout1201 = 0x1201ul,
        Layout2110 = 0x2110ul,
        RccbPattern = 0x1021ul,
        BccrPattern = 0x2ffful
    }
}
