/*
 * EndPoint() builds a PointF from the first two numbers of the array returned by pwj(), calling
 * pwj() once for each coordinate, and inherits the Domain() lookup.
 */
namespace App.Text
{
    using System.Drawing;
    
    using Vintasoft.Imaging;
    
    using Vintasoft.Imaging.Pdf;
    using Vintasoft.Imaging.Pdf.BasicTypes;
    using Vintasoft.Imaging.Pdf.Tree;
    using Vintasoft.Imaging.Pdf.Tree.ShadingPatterns;
    
    internal class EndPointShadingPattern : DomainShadingPattern
    {
        internal EndPointShadingPattern(PdfDocument document, PdfBasicObject obj)
            : base(document, obj)
        {
        }

        internal PointF EndPoint()
        {
            return new PointF(pwj()[0], pwj()[1]);
        }
    }
}
