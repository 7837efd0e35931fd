using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// A CIDFont (CIDFontType0 or CIDFontType2; ISO 32000-1, 9.7.4), the descendant of a Type0 font:
    /// glyphs selected by CID, widths in the W array with the default width DW.
    /// </summary>
    public partial class CidFont : PdfFont
    {
        Dictionary<int, float> _widths;

        /// <summary>
        /// Initializes a CIDFont of a font dictionary.
        /// </summary>
        internal CidFont(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
        }

        /// <summary>
        /// Initializes a new CIDFont of the specified type.
        /// </summary>
        internal CidFont(PdfDocument document, PdfFontType fontType)
            : base(document, fontType)
        {
        }

        /// <summary>
        /// Returns the default width of the glyphs (DW, 1000 when missing).
        /// </summary>
        internal float GetDefaultWidth()
        {
            return GetDictionary().GetFloat("DW", 1000);
        }

        /// <summary>
        /// Returns the widths of the W array by CID.
        /// </summary>
        internal Dictionary<int, float> GetWidths()
        {
            if (_widths == null)
            {
                Dictionary<int, float> widths = new Dictionary<int, float>();
                PdfArray w = GetDictionary().GetArray("W");
                for (int i = 0; w != null && i + 1 < w.Count; )
                {
                    int first = (int)w.GetFloat(i);
                    PdfArray list = PdfBasicObject.Extract(w[i + 1]) as PdfArray;
                    if (list != null)
                    {
                        for (int j = 0; j < list.Count; j++)
                            widths[first + j] = list.GetFloat(j);
                        i += 2;
                    }
                    else
                    {
                        if (i + 2 >= w.Count)
                            break;
                        int last = (int)w.GetFloat(i + 1);
                        float width = w.GetFloat(i + 2);
                        for (int cid = first; cid <= last; cid++)
                            widths[cid] = width;
                        i += 3;
                    }
                }
                _widths = widths;
            }
            return _widths;
        }

        /// <summary>
        /// Sets the W array from widths by CID.
        /// </summary>
        internal void SetWidths(Dictionary<int, float> widths)
        {
            List<int> cids = new List<int>(widths.Keys);
            cids.Sort();
            PdfArray w = new PdfArray(Document);
            foreach (int cid in cids)
            {
                w.Add(new PdfIntegerNumber(cid));
                w.Add(new PdfArray(Document, PdfArray.CreateNumber(widths[cid])));
            }
            GetDictionary()["W"] = w;
            _widths = null;
        }

        /// <summary>
        /// Returns the glyph index of a CID (CIDToGIDMap: Identity, or a stream of two-byte glyph indices).
        /// </summary>
        internal override int GetGlyphIndex(uint code)
        {
            PdfStream map = GetDictionary().Get("CIDToGIDMap") as PdfStream;
            if (map == null)
                return (int)code;
            byte[] data = map.GetDecodedData();
            long offset = 2L * code;
            return offset + 1 < data.Length ? (data[offset] << 8) | data[offset + 1] : 0;
        }

        /// <summary>
        /// Returns the width of a CID.
        /// </summary>
        internal override float GetWidth(uint code)
        {
            float width;
            return GetWidths().TryGetValue((int)code, out width) ? width : GetDefaultWidth();
        }
    }
}
