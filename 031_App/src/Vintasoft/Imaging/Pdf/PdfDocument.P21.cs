using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        /// <summary>
        /// Returns the indirect objects reachable from the trailer (for the document compressor).
        /// </summary>
        internal List<PdfIndirectObject> GetReachableObjects()
        {
            return CollectReachableObjects();
        }
    }
}
