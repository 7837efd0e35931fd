using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The end points of the line (the L entry) and the figure of the annotation.
    /// </summary>
    public partial class PdfLineAnnotation
    {

        /// <summary>
        /// Gets or sets the start point of the line, in default user space.
        /// </summary>
        public PointF StartPoint
        {
            get { return GetLinePoint(0); }
            set { SetLinePoints(value, EndPoint); }
        }

        /// <summary>
        /// Gets or sets the end point of the line, in default user space.
        /// </summary>
        public PointF EndPoint
        {
            get { return GetLinePoint(1); }
            set { SetLinePoints(StartPoint, value); }
        }

        /// <summary>
        /// Creates the graphics figure that represents this annotation in viewer.
        /// </summary>
        public override PdfAnnotationGraphicsFigure CreateGraphicsFigure()
        {
            return new PdfLineAnnotationGraphicsFigure(this);
        }

        PointF GetLinePoint(int index)
        {
            PdfArray line = GetDictionary().GetArray("L");
            if (line == null || line.Count < 4)
                return PointF.Empty;
            return new PointF(line.GetFloat(index * 2), line.GetFloat(index * 2 + 1));
        }

        void SetLinePoints(PointF start, PointF end)
        {
            GetDictionary()["L"] = PdfArray.Create(new PointF[] { start, end });
        }

    }
}
