using System.Drawing;

using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    public partial class PdfInteractiveFormField
    {
        /// <summary>
        /// The tag of the marked-content sequence that holds the variable text of a field appearance
        /// (PDF 32000-1, 12.7.3.3).
        /// </summary>
        internal static readonly string VariableTextTag = "Tx";

        /// <summary>
        /// Returns the rotation of the field's widget annotation (its appearance characteristics, R), in degrees.
        /// </summary>
        internal int GetAnnotationRotate()
        {
            PdfWidgetAnnotation annotation = Annotation;
            if (annotation == null || annotation.AppearanceCharacteristics == null)
                return 0;
            return annotation.AppearanceCharacteristics.Rotate;
        }

        /// <summary>
        /// Returns the rectangle the text of the field is drawn in: the widget rectangle inside its border.
        /// </summary>
        internal RectangleF GetTextContentRect()
        {
            PdfWidgetAnnotation annotation = Annotation;
            if (annotation == null)
                return RectangleF.Empty;
            RectangleF rect = annotation.Rectangle;
            float borderWidth = annotation.BorderWidth;
            rect.Inflate(-borderWidth, -borderWidth);
            return rect;
        }
    }
}
