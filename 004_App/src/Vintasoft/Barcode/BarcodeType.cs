using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Barcode symbologies, as flags: a reader searches for every type that is set.
    /// </summary>
    [Flags]
    public enum BarcodeType : long
    {
        /// <summary>
        /// Zero means no type. Any combination is valid, e.g. QR | DataMatrix; a new type needs an
        /// unused bit, or two types would merge.
        /// </summary>
        None = 0,
        Code11 = 1L << 0,
        Code39 = 1L << 1,
        Code93 = 1L << 2,
        Code128 = 1L << 3,
        Codabar = 1L << 4,
        Interleaved2of5 = 1L << 5,
        Standard2of5 = 1L << 6,
        EAN8 = 1L << 7,
        EAN13 = 1L << 8,
        UPCA = 1L << 9,
        UPCE = 1L << 10,
        Plus2 = 1L << 11,
        Plus5 = 1L << 12,
        Telepen = 1L << 13,
        Pharmacode = 1L << 14,
        PatchCode = 1L << 15,
        MSI = 1L << 16,
        RSS14 = 1L << 17,
        RSS14Stacked = 1L << 18,
        RSSLimited = 1L << 19,
        RSSExpanded = 1L << 20,
        RSSExpandedStacked = 1L << 21,
        Postnet = 1L << 22,
        Planet = 1L << 23,
        Postal = 1L << 24,
        RoyalMail = 1L << 25,
        DutchKIX = 1L << 26,
        AustralianPost = 1L << 27,
        IntelligentMail = 1L << 28,
        Code32 = 1L << 29,
        PDF417 = 1L << 30,
        PDF417Compact = 1L << 31,
        MicroPDF417 = 1L << 32,
        QR = 1L << 33,
        DataMatrix = 1L << 34,
        Aztec = 1L << 35,
        MaxiCode = 1L << 36,
        UnknownLinear = 1L << 37,
    }
}
