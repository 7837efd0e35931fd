/*
 * Marks barcode symbologies as flags in a 64-bit long, each single symbology owning one bit so
 * several combine with bitwise OR, and None as 0. The long base type is needed because Aztec
 * (2^31) and every member above it exceed the int range. No member uses 2048 or 134217728.
 */
using System;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Specifies available barcode symbologies.
    /// </summary>
    [Flags]
    public enum VintasoftBarcodeSymbologyType : long
    {
        None = 0L,
        Codabar = 1L,
        Code11 = 2L,
        Code128 = 4L,
        Standard2of5 = 8L,
        Interleaved2of5 = 16L,
        Code39 = 32L,
        Code93 = 64L,
        RSS14Stacked = 128L,
        RSSExpandedStacked = 256L,
        UPCE = 512L,
        Telepen = 1024L,
        Postnet = 4096L,
        Planet = 8192L,
        RoyalMail = 16384L,
        AustralianPost = 32768L,
        PatchCode = 65536L,
        PDF417 = 131072L,
        PDF417Compact = 262144L,
        EAN13 = 524288L,
        EAN8 = 1048576L,
        UPCA = 2097152L,
        Plus5 = 4194304L,
        Plus2 = 8388608L,
        /// <summary>
        /// Each Plus member is the OR of a base code and an add-on bit, e.g. EAN13Plus5 = 524288 |
        /// 4194304 = 4718592, so HasFlag(EAN13) and HasFlag(Plus5) are both true for it.
        /// </summary>
        EAN13Plus5 = 4718592L,
        EAN13Plus2 = 8912896L,
        EAN8Plus5 = 5242880L,
        EAN8Plus2 = 9437184L,
        UPCEPlus5 = 4194816L,
        UPCEPlus2 = 8389120L,
        UPCAPlus5 = 6291456L,
        UPCAPlus2 = 10485760L,
        DataMatrix = 16777216L,
        QR = 33554432L,
        IntelligentMail = 67108864L,
        RSS14 = 268435456L,
        RSSLimited = 536870912L,
        RSSExpanded = 1073741824L,
        Aztec = 2147483648L,
        Pharmacode = 4294967296L,
        MSI = 8589934592L,
        UnknownLinear = 17179869184L,
        MicroQR = 34359738368L,
        MaxiCode = 68719476736L,
        DutchKIX = 137438953472L,
        MicroPDF417 = 274877906944L,
        Code32 = 549755813888L,
        Mailmark4StateC = 1099511627776L,
        Mailmark4StateL = 2199023255552L,
        IATA2of5 = 4398046511104L,
        Matrix2of5 = 8796093022208L,
        Code16K = 17592186044416L,
        HanXinCode = 35184372088832L,
    }
}
