using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace AnnotationAppearances
{
    internal partial class LineAppearance
    {
        /// <summary>Sets the start point of the line, in PDF points.</summary>
        internal PointF Point1
        {
            set { _lineAnnotation.StartPoint = value; }
        }

        /// <summary>Sets the end point of the line, in PDF points.</summary>
        internal PointF Point2
        {
            set { _lineAnnotation.EndPoint = value; }
        }

        /// <summary>Gets the start point of the line, in PDF points.</summary>
        protected PointF StartPoint
        {
            get { return _lineAnnotation.StartPoint; }
        }

        /// <summary>Gets the end point of the line, in PDF points.</summary>
        protected PointF EndPoint
        {
            get { return _lineAnnotation.EndPoint; }
        }

        /// <summary>Gets or sets the cap at the start of the line (null: none).</summary>
        internal PdfLineCap StartCap
        {
            get { return _lineStartCapStyle; }
            set { _lineStartCapStyle = value; }
        }

        /// <summary>Gets or sets the cap at the end of the line (null: none).</summary>
        internal PdfLineCap EndCap
        {
            get { return _lineEndCapStyle; }
            set { _lineEndCapStyle = value; }
        }
    }
}
