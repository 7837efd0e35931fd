using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace AnnotationAppearances
{
    internal partial class PolylineAppearance
    {
        /// <summary>Gets or sets the vertices, in PDF points.</summary>
        internal PointF[] Points
        {
            get { return _polylineAnnotation.Points; }
            set { _polylineAnnotation.Points = value; }
        }

        /// <summary>Gets the vertices, in PDF points.</summary>
        protected PointF[] LinePoints
        {
            get { return Points; }
        }

        /// <summary>Gets or sets a value indicating whether the vertices are joined by a curve.</summary>
        internal bool UseDefaultFlattenAppearence
        {
            get { return _annotationSplined; }
            set { _annotationSplined = value; }
        }

        /// <summary>Gets a value indicating whether the vertices are joined by a curve.</summary>
        protected bool Spline
        {
            get { return _annotationSplined; }
        }

        /// <summary>Gets or sets the cap at the first vertex (null: none).</summary>
        internal PdfLineCap StartCap
        {
            get { return _lineStartCapStyle; }
            set { _lineStartCapStyle = value; }
        }

        /// <summary>Gets or sets the cap at the last vertex (null: none).</summary>
        internal PdfLineCap EndCap
        {
            get { return _lineEndCapStyle; }
            set { _lineEndCapStyle = value; }
        }
    }
}
