using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    public partial class CidFont
    {
        /// <summary>
        /// Returns the BaseFont name of this font.
        /// </summary>
        internal string GetBaseFontName()
        {
            return GetDictionary().GetName("BaseFont");
        }

        /// <summary>
        /// Returns the vertical metrics of the W2 array by CID: { w1y, vx, vy } (9.7.4.3).
        /// </summary>
        internal Dictionary<int, float[]> GetVerticalMetrics()
        {
            PdfArray w2 = GetDictionary().GetArray("W2");
            if (w2 == null)
                return null;
            Dictionary<int, float[]> result = new Dictionary<int, float[]>();
            // W2 has two forms. "c [w1y vx vy ...]" gives consecutive CIDs one triple each: 10 [a
            // b c d e f] sets CIDs 10 and 11. "cfirst clast w1y vx vy" gives one triple to a
            // range: 20 25 a b c sets CIDs 20 to 25.
            for (int i = 0; i + 1 < w2.Count; )
            {
                int first = (int)w2.GetFloat(i);
                PdfArray list = PdfBasicObject.Extract(w2[i + 1]) as PdfArray;
                if (list != null)
                {
                    // Trailing values that do not fill a triple are ignored.
                    for (int j = 0; j + 2 < list.Count; j += 3)
                        result[first + j / 3] = new float[] { list.GetFloat(j), list.GetFloat(j + 1), list.GetFloat(j + 2) };
                    i += 2;
                }
                else
                {
                    // An incomplete range entry ends parsing, and the metrics read so far are
                    // kept.
                    if (i + 4 >= w2.Count)
                        break;
                    int last = (int)w2.GetFloat(i + 1);
                    // When last is below first, nothing is added. A later entry overwrites an
                    // earlier one for the same CID.
                    for (int cid = first; cid <= last; cid++)
                        result[cid] = new float[] { w2.GetFloat(i + 2), w2.GetFloat(i + 3), w2.GetFloat(i + 4) };
                    i += 5;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the default vertical metrics (DW2: the position vy and the displacement w1y; [880 -1000]).
        /// </summary>
        internal float[] GetDefaultVerticalMetrics()
        {
            PdfArray dw2 = GetDictionary().GetArray("DW2");
            // A DW2 that is not exactly two numbers falls back to the default.
            return dw2 != null && dw2.Count == 2 ? new float[] { dw2.GetFloat(0), dw2.GetFloat(1) } : new float[] { 880, -1000 };
        }

        internal override void ResetCachedData()
        {
            base.ResetCachedData();
            _widths = null;
        }
    }
}
