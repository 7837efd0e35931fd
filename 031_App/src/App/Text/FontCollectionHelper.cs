using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Reads the fonts of a TrueType collection ('ttcf').
    /// </summary>
    internal static class FontCollectionHelper
    {
        internal static bool IsFontCollection(byte[] data)
        {
            // A collection starts with a 12-byte header: the tag, a version at 4 and the font
            // count at 8. A per-font offset table follows from byte 12.
            return data != null && data.Length >= 12 && data[0] == 't' && data[1] == 't' && data[2] == 'c' && data[3] == 'f';
        }

        internal static FontProgramData GetFontFromCollection(byte[] data, string fontName, string[] alternativeFontNames)
        {
            return new FontProgramData(GetFontBytesFromCollection(data, fontName, alternativeFontNames));
        }

        /// <summary>
        /// Returns the font of the collection whose PostScript name is the font name or one of the alternatives
        /// (else the first font) as a font file of its own.
        /// </summary>
        internal static byte[] GetFontBytesFromCollection(byte[] data, string fontName, string[] alternativeFontNames)
        {
            // With a count of zero the loop never runs, and the result is null.
            int count = (int)ReadUInt32(data, 8);
            byte[] first = null;
            for (int i = 0; i < count; i++)
            {
                // Each entry at 12 + 4*i is a big-endian offset from the start of the collection
                // to one font's table directory.
                byte[] font = ExtractFont(data, (int)ReadUInt32(data, 12 + 4 * i));
                // The first font is kept as the fallback when no name matches.
                if (first == null)
                    first = font;
                // Every candidate is fully extracted before its name is checked, so the search
                // cost grows with the collection.
                string name = new FontProgramData(font).GetPostScriptName();
                if (name == fontName || (alternativeFontNames != null && Array.IndexOf(alternativeFontNames, name) >= 0))
                    return font;
            }
            return first;
        }

        /// <summary>
        /// Copies the table directory at an offset and its tables into a font file.
        /// </summary>
        static byte[] ExtractFont(byte[] data, int offset)
        {
            // The table count is the big-endian 16-bit value 4 bytes into the table directory.
            int tableCount = (data[offset + 4] << 8) | data[offset + 5];
            // The directory has a 12-byte header plus 16 bytes per table record, e.g. 10 tables
            // give 172 bytes.
            int headerLength = 12 + 16 * tableCount;
            MemoryStream result = new MemoryStream();
            result.Write(data, offset, headerLength);
            byte[] header = result.ToArray();
            List<byte[]> tables = new List<byte[]>();
            int position = headerLength;
            for (int i = 0; i < tableCount; i++)
            {
                int entry = 12 + 16 * i;
                // Record offsets point into the whole collection, so the table bytes are copied
                // from data at that position.
                int tableOffset = (int)ReadUInt32(header, entry + 8);
                int tableLength = (int)ReadUInt32(header, entry + 12);
                // Rounds each table up to a 4-byte boundary with zero padding, e.g. length 5 gives
                // 8 and length 8 stays 8.
                byte[] table = new byte[(tableLength + 3) & ~3];
                Array.Copy(data, tableOffset, table, 0, tableLength);
                tables.Add(table);
                // Rewrites the record's offset as the table's position in the new file. Tables
                // follow the directory in record order.
                header[entry + 8] = (byte)(position >> 24);
                header[entry + 9] = (byte)(position >> 16);
                header[entry + 10] = (byte)(position >> 8);
                header[entry + 11] = (byte)position;
                position += table.Length;
            }
            MemoryStream font = new MemoryStream();
            font.Write(header, 0, header.Length);
            foreach (byte[] table in tables)
                font.Write(table, 0, table.Length);
            return font.ToArray();
        }

        static uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]);
        }
    }
}
