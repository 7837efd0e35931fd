using System.Collections;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The items of an array, enumerated as the PDF trigger conditions over arrays read them.
    /// </summary>
    public sealed partial class PdfArray : IEnumerable<PdfBasicObject>
    {
        public IEnumerator<PdfBasicObject> GetEnumerator() { return _items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
