/*
 * Reads three parameters from its dictionary once, at construction. The two float arrays default
 * to single-element arrays [0] and [1] when their entries are absent.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    class PdfRangeNode : PdfValueNode
    {
        #region Fields
        
        float[] startValues;
        
        float[] endValues;
        
        float exponent;
        
        #endregion
        
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRangeNode" /> class.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <param name="value">Basic PDF object.</param>
        internal PdfRangeNode(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
            // If only one array is present, the two arrays can differ in length; for example, a
            // three-value start paired with the default end gives lengths 3 and 1.
            if (GetDictionary().ContainsKey(PdfNameConstants.CachedPdfString025))
                this.startValues = GetDictionary().GetArray(PdfNameConstants.CachedPdfString025).GetFloats();
            else
                this.startValues = new float[] { 0 };
            if (GetDictionary().ContainsKey(PdfNameConstants.CachedPdfString026))
                this.endValues = GetDictionary().GetArray(PdfNameConstants.CachedPdfString026).GetFloats();
            else
                this.endValues = new float[] { 1 };
            // Unlike the two arrays, the exponent is read without a ContainsKey check.
            this.exponent = GetDictionary().GetFloat(PdfNameConstants.CachedPdfString027);
        }
        
        #endregion
    }
}
