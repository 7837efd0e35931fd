using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    public partial class Type0Font
    {
        /// <summary>
        /// Gets a value indicating whether the font writes vertically (the Identity-V CMap or WMode 1).
        /// </summary>
        internal bool IsVertical
        {
            get
            {
                string encoding = GetDictionary().GetName("Encoding");
                if (encoding != null)
                    return encoding.EndsWith("-V");
                PdfStream cmap = GetDictionary().Get("Encoding") as PdfStream;
                return cmap != null && cmap.GetInt("WMode") == 1;
            }
        }

        /// <summary>
        /// Returns the CIDs of the codes; null for the Identity CMaps (the code is the CID).
        /// </summary>
        internal Dictionary<uint, ulong> GetCodeToCidMap()
        {
            return null;
        }

        internal override void ResetCachedData()
        {
            base.ResetCachedData();
            if (_descendant != null)
                _descendant.ResetCachedData();
        }
    }
}
