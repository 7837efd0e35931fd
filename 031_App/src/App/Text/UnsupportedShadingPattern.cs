using System;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.ShadingPatterns;

namespace App.Text
{
    class UnsupportedShadingPattern : PdfShadingPattern
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedShadingPattern" /> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="value">The PDF dictionary.</param>
        internal UnsupportedShadingPattern(PdfDocument document, PdfBasicObject value)
            :
                base(document, value)
        {
            // Gives a NotSupportedException with the shading type to the document's reporter
            // rather than throwing, so loading can go on.
            Document.AddProcessingError(StringTable.qwq(), (Exception)new NotSupportedException(string.Format(StringTable.qwr(), ShadingPatternType)));
        }
        #endregion
    }
}
