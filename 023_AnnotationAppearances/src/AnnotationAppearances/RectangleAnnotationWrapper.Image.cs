using Vintasoft.Imaging.Pdf.Tree;

namespace AnnotationAppearances
{
    internal partial class RectangleAnnotationWrapper
    {
        /// <summary>Sets the image the rectangle is filled with.</summary>
        internal PdfImageResource FillImage
        {
            set { fillImage = value; }
        }
    }
}
