namespace ColorConversion
{
    /// <summary>
    /// Tag signatures of an ICC profile tag table.
    /// </summary>
    internal enum TagCode : uint
    {
        /// <summary>
        /// Each value is the tag's four ASCII characters read as a big-endian integer, e.g. A2B0 =
        /// 0x41 0x32 0x42 0x30.
        /// </summary>
        A2B0 = 0x41324230,
        A2B1 = 0x41324231,
        A2B2 = 0x41324232,
        B2A0 = 0x42324130,
        B2A1 = 0x42324131,
        B2A2 = 0x42324132,
        B2D0 = 0x42324430,
        B2D1 = 0x42324431,
        B2D2 = 0x42324432,
        B2D3 = 0x42324433,
        D2B0 = 0x44324230,
        D2B1 = 0x44324231,
        D2B2 = 0x44324232,
        D2B3 = 0x44324233,
        BlueMatrixColumn = 0x6258595A,
        BlueTrc = 0x62545243,
        Copyright = 0x63707274,
        ProfileDescription = 0x64657363,
        /// <summary>
        /// This is an alias with the same value, so Enum.ToString may print either name.
        /// </summary>
        Description = ProfileDescription,
        GrayTrc = 0x6B545243,
        GreenMatrixColumn = 0x6758595A,
        GreenTrc = 0x67545243,
        MediaWhitePoint = 0x77747074,
        RedMatrixColumn = 0x7258595A,
        RedTrc = 0x72545243,
    }

    /// <summary>
    /// Type signatures of ICC profile tag values.
    /// </summary>
    internal enum FourCcCode : uint
    {
        Curve = 0x63757276,
        /// <summary>
        /// The same value as TagCode.ProfileDescription, because the tag and its type share the
        /// signature 'desc'.
        /// </summary>
        Description = 0x64657363,
        Lut16 = 0x6D667432,
        Lut8 = 0x6D667431,
        LutAToB = 0x6D414220,
        LutBToA = 0x6D424120,
        MultiLocalizedUnicode = 0x6D6C7563,
        Parametric = 0x70617261,
        Text = 0x74657874,
        /// <summary>
        /// The fourth character is a space (0x20).
        /// </summary>
        Xyz = 0x58595A20,
    }
}
