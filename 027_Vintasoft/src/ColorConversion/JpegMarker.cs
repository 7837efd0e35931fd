namespace ColorConversion
{
    /// <summary>
    /// JPEG markers (ITU-T T.81, table B.1), as the 16-bit value that stands in the file.
    /// </summary>
    internal enum JpegMarker : ushort
    {
        SOF0 = 0xFFC0,
        SOF1 = 0xFFC1,
        SOF2 = 0xFFC2,
        DHT = 0xFFC4,
        DAC = 0xFFCC,
        SOI = 0xFFD8,
        EOI = 0xFFD9,
        SOS = 0xFFDA,
        DQT = 0xFFDB,
        DRI = 0xFFDD,
        Dhp = 0xFFDE,
        APP0 = 0xFFE0,
        APP1 = 0xFFE1,
        App1 = 0xFFE1,
        App2 = 0xFFE2,
        APP7 = 0xFFE7,
        App13 = 0xFFED,
        App14 = 0xFFEE,
        COM = 0xFFFE
    }
}
