using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The general stream filters of ISO 32000-1, 7.4: FlateDecode, LZWDecode (with the PNG and TIFF
    /// predictors), ASCII85Decode, ASCIIHexDecode and RunLengthDecode.
    /// </summary>
    internal static class PdfStreamFilters
    {
        /// <summary>
        /// Returns true for the filters that encode image data (decoded by the image decoders).
        /// </summary>
        internal static bool IsImageFilter(string name)
        {
            // DCT and CCF are the inline image abbreviations; JBIG2Decode and JPXDecode have none.
            switch (name)
            {
                case "DCTDecode":
                case "DCT":
                case "CCITTFaxDecode":
                case "CCF":
                case "JBIG2Decode":
                case "JPXDecode":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the filter names of a stream dictionary, in decoding order.
        /// </summary>
        internal static string[] GetFilterNames(PdfDictionary dictionary)
        {
            // Filter may be one name or an array. No filter gives an empty list, which leaves the
            // data unchanged.
            PdfBasicObject filter = dictionary.Get("Filter");
            if (filter is PdfName)
                return new string[] { ((PdfName)filter).Value };
            PdfArray array = filter as PdfArray;
            if (array == null)
                return new string[0];
            string[] result = new string[array.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = array.GetName(i);
            return result;
        }

        /// <summary>
        /// Returns the decode parameters of the filter at an index, or null.
        /// </summary>
        internal static PdfDictionary GetDecodeParams(PdfDictionary dictionary, int index)
        {
            PdfBasicObject parms = dictionary.Get("DecodeParms");
            // DP is the inline image abbreviation of DecodeParms.
            if (parms == null)
                parms = dictionary.Get("DP");
            // A single dictionary belongs to the first filter only. An array holds one entry per
            // filter, and an index past its end has no parameters.
            if (parms is PdfDictionary)
                return index == 0 ? (PdfDictionary)parms : null;
            PdfArray array = parms as PdfArray;
            if (array != null && index < array.Count)
                return array.GetDictionary(index);
            return null;
        }

        /// <summary>
        /// Undoes the filters of a stream.
        /// </summary>
        internal static byte[] Decode(PdfDictionary dictionary, byte[] data, bool stopAtImageFilter)
        {
            string[] filters = GetFilterNames(dictionary);
            for (int i = 0; i < filters.Length; i++)
            {
                // An image filter ends the part of the chain decoded here. With stopAtImageFilter,
                // the data comes back still encoded by that filter and any later ones.
                if (IsImageFilter(filters[i]))
                {
                    if (stopAtImageFilter)
                        return data;
                    throw new PdfException(string.Format("The {0} filter is decoded by the image decoders.", filters[i]));
                }
                data = Decode(filters[i], data, GetDecodeParams(dictionary, i));
            }
            return data;
        }

        /// <summary>
        /// Undoes one filter.
        /// </summary>
        internal static byte[] Decode(string filter, byte[] data, PdfDictionary parms)
        {
            switch (filter)
            {
                case "FlateDecode":
                case "Fl":
                    return ApplyPredictor(FlateDecode(data), parms);
                case "LZWDecode":
                case "LZW":
                    // EarlyChange defaults to 1, both without parameters and when the entry is
                    // absent.
                    return ApplyPredictor(LzwDecode(data, parms == null ? 1 : (int)parms.GetFloat("EarlyChange", 1)), parms);
                case "ASCII85Decode":
                case "A85":
                    return Ascii85Decode(data);
                case "ASCIIHexDecode":
                case "AHx":
                    return AsciiHexDecode(data);
                case "RunLengthDecode":
                case "RL":
                    return RunLengthDecode(data);
                case "Crypt":
                    // the Identity crypt filter leaves the data as it is
                    return data;
            }
            throw new PdfException(string.Format("Unsupported filter {0}.", filter));
        }

        /// <summary>
        /// Decodes zlib data (RFC 1950/1951); a truncated end keeps the bytes decoded before it.
        /// </summary>
        internal static byte[] FlateDecode(byte[] data)
        {
            // DeflateStream reads raw deflate data, so a zlib header is skipped, and data without
            // one is read as raw deflate. Example: 0x78 0x9C gives 0x789C = 30876 = 31 × 996. The
            // Adler-32 trailer is not checked.
            int offset = 0;
            // a zlib header: compression method 8 and a check value dividing 31
            if (data.Length >= 2 && (data[0] & 0x0F) == 8 && ((data[0] << 8) | data[1]) % 31 == 0)
                offset = 2;
            MemoryStream result = new MemoryStream();
            using (DeflateStream deflate = new DeflateStream(new MemoryStream(data, offset, data.Length - offset), CompressionMode.Decompress))
            {
                byte[] buffer = new byte[8192];
                try
                {
                    int count;
                    while ((count = deflate.Read(buffer, 0, buffer.Length)) > 0)
                        result.Write(buffer, 0, count);
                }
                catch (InvalidDataException)
                {
                    // Bad or truncated data throws only if nothing was decoded; otherwise the
                    // bytes decoded so far are returned.
                    if (result.Length == 0)
                        throw;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Encodes data in the zlib format (RFC 1950).
        /// </summary>
        internal static byte[] FlateEncode(byte[] data)
        {
            MemoryStream result = new MemoryStream();
            // The header 0x78 0x9C means deflate with a 32K window at the default level, with a
            // valid check value.
            result.WriteByte(0x78);
            result.WriteByte(0x9C);
            // leaveOpen keeps result usable. Disposing the deflate stream flushes its last block,
            // which must come before the Adler-32 trailer.
            using (DeflateStream deflate = new DeflateStream(result, CompressionMode.Compress, true))
                deflate.Write(data, 0, data.Length);
            // This is the Adler-32 of the uncompressed data, modulo 65521, written big-endian.
            // Empty data gives 1, written as 00 00 00 01.
            uint a = 1, b = 0;
            foreach (byte value in data)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            uint adler = (b << 16) | a;
            result.WriteByte((byte)(adler >> 24));
            result.WriteByte((byte)(adler >> 16));
            result.WriteByte((byte)(adler >> 8));
            result.WriteByte((byte)adler);
            return result.ToArray();
        }

        /// <summary>
        /// Decodes LZW data (ISO 32000-1, 7.4.4.2).
        /// </summary>
        internal static byte[] LzwDecode(byte[] data, int earlyChange)
        {
            MemoryStream result = new MemoryStream();
            List<byte[]> table = new List<byte[]>();
            // Codes 0..255 are single bytes. 256 (clear) and 257 (end of data) hold no string, so
            // the first added entry is code 258.
            Action reset = delegate
            {
                table.Clear();
                for (int i = 0; i < 256; i++)
                    table.Add(new byte[] { (byte)i });
                table.Add(null);
                table.Add(null);
            };
            reset();
            int codeLength = 9;
            int bitBuffer = 0, bitCount = 0, position = 0;
            byte[] previous = null;
            while (true)
            {
                // Bits are read most significant first. Only the low bitCount bits of bitBuffer
                // are used, so bits shifted out of the int do no harm.
                while (bitCount < codeLength && position < data.Length)
                {
                    bitBuffer = (bitBuffer << 8) | data[position++];
                    bitCount += 8;
                }
                // Data that ends partway through a code ends decoding.
                if (bitCount < codeLength)
                    break;
                int code = (bitBuffer >> (bitCount - codeLength)) & ((1 << codeLength) - 1);
                bitCount -= codeLength;
                if (code == 256)
                {
                    reset();
                    codeLength = 9;
                    previous = null;
                    continue;
                }
                if (code == 257)
                    break;
                byte[] entry;
                if (code < table.Count)
                    entry = table[code];
                else if (previous != null)
                {
                    // A code past the table is decoded as the entry about to be added: the
                    // previous string plus its own first byte.
                    entry = new byte[previous.Length + 1];
                    Array.Copy(previous, entry, previous.Length);
                    entry[previous.Length] = previous[0];
                }
                else
                    break;
                result.Write(entry, 0, entry.Length);
                // After a clear code there is no previous string, so nothing is added.
                if (previous != null)
                {
                    byte[] added = new byte[previous.Length + 1];
                    Array.Copy(previous, added, previous.Length);
                    added[previous.Length] = entry[0];
                    table.Add(added);
                }
                previous = entry;
                // The code width grows as the table fills, and EarlyChange 1 widens it one code
                // early. Example: with 511 entries and EarlyChange 1, next is 512 and codes become
                // 10 bits. The width stays 12 until a clear code.
                int next = table.Count + earlyChange;
                if (next >= 4096)
                    codeLength = 12;
                else if (next >= 2048)
                    codeLength = 12;
                else if (next >= 1024)
                    codeLength = 11;
                else if (next >= 512)
                    codeLength = 10;
                else
                    codeLength = 9;
            }
            return result.ToArray();
        }

        /// <summary>
        /// Decodes ASCII base-85 data (ISO 32000-1, 7.4.3).
        /// </summary>
        internal static byte[] Ascii85Decode(byte[] data)
        {
            MemoryStream result = new MemoryStream();
            uint value = 0;
            int count = 0;
            for (int i = 0; i < data.Length; i++)
            {
                int c = data[i];
                // '~' starts the end marker ~>.
                if (c == '~')
                    break;
                // White space and control bytes are skipped.
                if (c <= ' ')
                    continue;
                // 'z' stands for four zero bytes only at the start of a group.
                if (c == 'z' && count == 0)
                {
                    result.Write(new byte[4], 0, 4);
                    continue;
                }
                if (c < '!' || c > 'u')
                    throw new PdfException("Invalid ASCII85 data.");
                value = value * 85 + (uint)(c - '!');
                count++;
                if (count == 5)
                {
                    result.WriteByte((byte)(value >> 24));
                    result.WriteByte((byte)(value >> 16));
                    result.WriteByte((byte)(value >> 8));
                    result.WriteByte((byte)value);
                    value = 0;
                    count = 0;
                }
            }
            // A final group of n characters (2 to 4) is padded with 'u' (84) and gives n - 1
            // bytes; for example, 3 characters give 2 bytes. A single leftover character gives
            // nothing.
            if (count > 1)
            {
                for (int i = count; i < 5; i++)
                    value = value * 85 + 84;
                for (int i = 0; i < count - 1; i++)
                    result.WriteByte((byte)(value >> (24 - 8 * i)));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Decodes ASCII hexadecimal data (ISO 32000-1, 7.4.2).
        /// </summary>
        internal static byte[] AsciiHexDecode(byte[] data)
        {
            MemoryStream result = new MemoryStream();
            int high = -1;
            foreach (byte c in data)
            {
                // '>' ends the data.
                if (c == '>')
                    break;
                int value = App.Text.ObjectReaderBase.HexValue(c);
                // Bytes that HexValue rejects, such as white space, are skipped.
                if (value < 0)
                    continue;
                if (high < 0)
                    high = value;
                else
                {
                    result.WriteByte((byte)(high * 16 + value));
                    high = -1;
                }
            }
            // An odd final digit is read as if followed by 0: "A>" gives 0xA0.
            if (high >= 0)
                result.WriteByte((byte)(high * 16));
            return result.ToArray();
        }

        /// <summary>
        /// Decodes run-length data (ISO 32000-1, 7.4.5).
        /// </summary>
        internal static byte[] RunLengthDecode(byte[] data)
        {
            MemoryStream result = new MemoryStream();
            int i = 0;
            while (i < data.Length)
            {
                int length = data[i++];
                // 128 marks the end of data.
                if (length == 128)
                    break;
                if (length < 128)
                {
                    // For 0..127, copy the next length + 1 bytes, clipped at the end of the data.
                    int count = Math.Min(length + 1, data.Length - i);
                    result.Write(data, i, count);
                    i += count;
                }
                else if (i < data.Length)
                {
                    // For 129..255, repeat one byte 257 - length times. Example: 255 gives 2
                    // copies and 129 gives 128.
                    byte value = data[i++];
                    for (int j = 0; j < 257 - length; j++)
                        result.WriteByte(value);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Undoes the TIFF (2) or PNG (10..15) predictor given by the decode parameters.
        /// </summary>
        internal static byte[] ApplyPredictor(byte[] data, PdfDictionary parms)
        {
            if (parms == null)
                return data;
            // A Predictor of 1, or none, means no prediction.
            int predictor = (int)parms.GetFloat("Predictor", 1);
            if (predictor <= 1)
                return data;
            int colors = (int)parms.GetFloat("Colors", 1);
            int bitsPerComponent = (int)parms.GetFloat("BitsPerComponent", 8);
            int columns = (int)parms.GetFloat("Columns", 1);
            // Components below 8 bits still step by one byte. Example: 3 colors of 8 bits over 5
            // columns give bytesPerPixel 3 and rowLength 15; 1 color of 1 bit over 10 columns
            // gives 1 and 2.
            int bytesPerPixel = Math.Max(1, (colors * bitsPerComponent + 7) / 8);
            int rowLength = (colors * bitsPerComponent * columns + 7) / 8;
            if (predictor == 2)
            {
                byte[] result = (byte[])data.Clone();
                if (bitsPerComponent == 8)
                {
                    // Each component adds the one a pixel to its left, wrapping modulo 256. A
                    // trailing partial row is left as it is.
                    for (int row = 0; row + rowLength <= result.Length; row += rowLength)
                        for (int i = bytesPerPixel; i < rowLength; i++)
                            result[row + i] = (byte)(result[row + i] + result[row + i - bytesPerPixel]);
                }
                else if (bitsPerComponent == 16)
                {
                    // 16-bit components are big-endian and add modulo 65536.
                    for (int row = 0; row + rowLength <= result.Length; row += rowLength)
                        for (int i = 2 * colors; i + 1 < rowLength; i += 2)
                        {
                            int value = ((result[row + i] << 8) | result[row + i + 1]) + ((result[row + i - 2 * colors] << 8) | result[row + i + 1 - 2 * colors]);
                            result[row + i] = (byte)(value >> 8);
                            result[row + i + 1] = (byte)value;
                        }
                }
                else
                {
                    int mask = (1 << bitsPerComponent) - 1;
                    for (int row = 0; row + rowLength <= result.Length; row += rowLength)
                    {
                        // Components are packed most significant bits first. Sums are masked to
                        // the component size and restart from 0 on each row.
                        int[] previous = new int[colors];
                        for (int x = 0; x < columns; x++)
                            for (int c = 0; c < colors; c++)
                            {
                                int bit = (x * colors + c) * bitsPerComponent;
                                int index = row + bit / 8, shift = 8 - bit % 8 - bitsPerComponent;
                                int value = ((result[index] >> shift) & mask) + previous[c];
                                value &= mask;
                                previous[c] = value;
                                result[index] = (byte)((result[index] & ~(mask << shift)) | (value << shift));
                            }
                    }
                }
                return result;
            }
            // PNG predictors: each row starts with its filter type byte
            MemoryStream output = new MemoryStream();
            // The first row predicts from a row of zeros.
            byte[] previousRow = new byte[rowLength];
            byte[] currentRow = new byte[rowLength];
            int position = 0;
            while (position < data.Length)
            {
                // Each row picks its own PNG type whatever value Predictor gives. Type 0 and
                // unknown types leave the row as it is.
                int type = data[position++];
                int count = Math.Min(rowLength, data.Length - position);
                // A short last row is zero-padded for the prediction, but only its real bytes are
                // written.
                Array.Clear(currentRow, 0, rowLength);
                Array.Copy(data, position, currentRow, 0, count);
                position += count;
                for (int i = 0; i < rowLength; i++)
                {
                    int left = i >= bytesPerPixel ? currentRow[i - bytesPerPixel] : 0;
                    int up = previousRow[i];
                    int upLeft = i >= bytesPerPixel ? previousRow[i - bytesPerPixel] : 0;
                    switch (type)
                    {
                        case 1:
                            currentRow[i] = (byte)(currentRow[i] + left);
                            break;
                        case 2:
                            currentRow[i] = (byte)(currentRow[i] + up);
                            break;
                        case 3:
                            // The average rounds down.
                            currentRow[i] = (byte)(currentRow[i] + (left + up) / 2);
                            break;
                        case 4:
                            int p = left + up - upLeft;
                            int pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                            // Paeth ties prefer left, then up, then upper left.
                            int predicted = pa <= pb && pa <= pc ? left : (pb <= pc ? up : upLeft);
                            currentRow[i] = (byte)(currentRow[i] + predicted);
                            break;
                    }
                }
                output.Write(currentRow, 0, count);
                // The swap reuses the two buffers, and the row just decoded becomes the one above.
                byte[] swap = previousRow;
                previousRow = currentRow;
                currentRow = swap;
            }
            return output.ToArray();
        }
    }
}
