using System;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Specifies available compressions (filters) of PDF streams.
    /// </summary>
    /// <remarks>
    /// Single bits, so a stream with a chain of filters (for example Zip | Jpeg) is one value.
    /// </remarks>
    [Flags]
    public enum PdfCompression
    {
        /// <summary>Compression is not defined.</summary>
        Undefined = 0,
        /// <summary>No compression.</summary>
        None = 1,
        /// <summary>ASCII base-85 (ASCII85Decode).</summary>
        Ascii85 = 2,
        /// <summary>ASCII hexadecimal (ASCIIHexDecode).</summary>
        AsciiHex = 4,
        /// <summary>CCITT fax (CCITTFaxDecode).</summary>
        CcittFax = 8,
        /// <summary>Crypt filter (Crypt).</summary>
        Crypt = 16,
        /// <summary>JBIG2 (JBIG2Decode).</summary>
        Jbig2 = 32,
        /// <summary>JPEG (DCTDecode).</summary>
        Jpeg = 64,
        /// <summary>JPEG 2000 (JPXDecode).</summary>
        Jpeg2000 = 128,
        /// <summary>LZW (LZWDecode).</summary>
        Lzw = 256,
        /// <summary>Run length (RunLengthDecode).</summary>
        RunLength = 512,
        /// <summary>ZIP (FlateDecode).</summary>
        Zip = 1024,
        /// <summary>The compression is chosen automatically.</summary>
        Auto = 2048,
    }
}
