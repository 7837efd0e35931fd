using System;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// What was read from the fonts of a document; a font whose dictionary or program changed is read again.
    /// </summary>
    internal class PdfFontCache
    {
        internal void ResetFont(PdfFont font)
        {
            font.ResetCachedData();
        }
    }
}
