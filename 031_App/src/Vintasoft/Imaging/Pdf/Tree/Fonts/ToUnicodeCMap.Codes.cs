using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Content.TextExtraction;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    internal sealed partial class ToUnicodeCMap
    {
        PdfStream _stream;

        PdfIndirectReference _reference;

        internal ToUnicodeCMap()
        {
        }

        /// <summary>
        /// Initializes a map of character codes to symbol codes (UTF-16 units, the first one highest).
        /// </summary>
        internal ToUnicodeCMap(PdfDocument document, Dictionary<uint, ulong> codeToSymbolCode)
        {
            foreach (KeyValuePair<uint, ulong> entry in codeToSymbolCode)
            {
                System.Text.StringBuilder text = new System.Text.StringBuilder();
                for (ulong symbolCode = entry.Value; symbolCode != 0; symbolCode >>= 16)
                    text.Insert(0, (char)(symbolCode & 0xFFFF));
                _map[entry.Key] = text.ToString();
            }
        }

        /// <summary>
        /// Remembers the stream the map was read from or written to.
        /// </summary>
        internal void SetSource(PdfStream stream, PdfIndirectReference reference)
        {
            _stream = stream;
            _reference = reference;
        }

        internal bool IsStream()
        {
            return _stream != null;
        }

        /// <summary>Gets the length of the data of the CMap stream.</summary>
        internal int Length
        {
            get { return _stream == null ? 0 : _stream.GetDecodedData().Length; }
        }

        /// <summary>Gets the object number of the CMap stream (-1: direct or none).</summary>
        internal int ObjectNumber
        {
            get { return _reference == null ? -1 : _reference.ObjectNumber; }
        }

        /// <summary>
        /// Returns the character codes by their symbol codes.
        /// </summary>
        internal Dictionary<ulong, uint> ToGIDDictionary()
        {
            Dictionary<ulong, uint> result = new Dictionary<ulong, uint>();
            foreach (KeyValuePair<uint, string> entry in _map)
            {
                ulong symbolCode = PdfTextSymbol.ToSymbolCode(entry.Value);
                if (!result.ContainsKey(symbolCode))
                    result[symbolCode] = entry.Key;
            }
            return result;
        }

        /// <summary>
        /// Keeps only the listed character codes and writes the map to its stream.
        /// </summary>
        internal void RemoveCodes(ulong[] usedCodes)
        {
            HashSet<uint> used = new HashSet<uint>();
            foreach (ulong code in usedCodes)
                used.Add((uint)code);
            foreach (uint code in new List<uint>(_map.Keys))
                if (!used.Contains(code))
                    _map.Remove(code);
            if (_stream != null)
                _stream.SetData(ToBytes(), true);
        }
    }
}
