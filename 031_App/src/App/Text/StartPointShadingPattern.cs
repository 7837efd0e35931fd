/*
 * StartPoint() builds a PointF from elements 0 and 1 of the array that pve() returns, calling
 * pve() separately for each coordinate, and inherits the Domain() lookup.
 */
namespace App.Text
{
    using System.Drawing;
    
    using Vintasoft.Imaging;
    
    using Vintasoft.Imaging.Pdf;
    using Vintasoft.Imaging.Pdf.BasicTypes;
    using Vintasoft.Imaging.Pdf.Tree;
    using Vintasoft.Imaging.Pdf.Tree.ShadingPatterns;
    
    internal class StartPointShadingPattern : DomainShadingPattern
    {
        internal StartPointShadingPattern(PdfDocument document, PdfBasicObject obj)
            : base(document, obj)
        {
        }

        internal PointF StartPoint()
        {
            return new PointF(pve()[0], pve()[1]);
        }
    }
}
