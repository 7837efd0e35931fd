using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Compression filter of a PDF stream.
    /// </summary>
    public enum PdfCompression
    {
        Undefined,
        Ascii85,
        AsciiHex,
        CcittFax,
        Crypt,
        Jbig2,
        Jpeg,
        Jpeg2000,
        Lzw,
        RunLength,
        Zip,
    }
}
