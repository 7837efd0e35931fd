/*
 * Domain() reads a float array from the shading dictionary entry named by
 * PdfNameConstants.CachedPdfString042 and returns {0, 1} when that entry is absent. The
 * start-point and end-point patterns inherit it.
 */
namespace App.Text
{
    using Vintasoft.Imaging;
    
    using Vintasoft.Imaging.Pdf;
    using Vintasoft.Imaging.Pdf.BasicTypes;
    using Vintasoft.Imaging.Pdf.Tree;
    using Vintasoft.Imaging.Pdf.Tree.ShadingPatterns;
    
    internal class DomainShadingPattern : PdfShadingPattern
    {
        internal DomainShadingPattern(PdfDocument document, PdfBasicObject obj) 
            : base(document, obj)
        {
        }

        internal float[] Domain()
        {
            if (IsDictionaryContainsKey(PdfNameConstants.CachedPdfString042))
                return GetDictionaryArray(PdfNameConstants.CachedPdfString042).GetArray();
            
            return new float[] { 0, 1 };
        }
    }
}
