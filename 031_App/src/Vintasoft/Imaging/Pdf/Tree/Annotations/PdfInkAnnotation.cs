using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// An ink annotation: freehand strokes (subtype Ink, PDF 32000-1, 12.5.6.13).
    /// </summary>
    public class PdfInkAnnotation : PdfMarkupAnnotation
    {

        internal PdfInkAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets or sets the strokes (the InkList entry): each stroke is its points, in default user space
        /// (null when there are none).
        /// </summary>
        public PointF[][] InkPoints
        {
            get
            {
                PdfArray inkList = GetDictionary().GetArray("InkList");
                if (inkList == null)
                    return null;
                PointF[][] strokes = new PointF[inkList.Count][];
                for (int i = 0; i < strokes.Length; i++)
                {
                    PdfArray stroke = PdfBasicObject.Extract(inkList.Get(i)) as PdfArray;
                    strokes[i] = stroke == null ? new PointF[0] : stroke.GetPoints();
                }
                return strokes;
            }
            set
            {
                PdfArray inkList = new PdfArray(Document);
                foreach (PointF[] stroke in value)
                    inkList.Add(PdfArray.Create(stroke));
                GetDictionary()["InkList"] = inkList;
            }
        }

        /// <summary>
        /// Creates the graphics figure that represents this annotation in viewer.
        /// </summary>
        public override PdfAnnotationGraphicsFigure CreateGraphicsFigure()
        {
            return new PdfInkAnnotationGraphicsFigure(this);
        }

    }
}
