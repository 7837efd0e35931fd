using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The graphics figure of an annotation, through which a viewer shows and edits it.
    /// </summary>
    public partial class PdfAnnotation
    {

        /// <summary>
        /// Creates the graphics figure that represents this annotation in viewer
        /// (null: the annotation type has none).
        /// </summary>
        public virtual PdfAnnotationGraphicsFigure CreateGraphicsFigure()
        {
            return null;
        }

    }
}
