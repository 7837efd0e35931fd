namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The mark of annotations the PDF encoder makes from image annotations.
    /// </summary>
    public partial class PdfAnnotation
    {
        /// <summary>
        /// A value indicating whether the annotation was made from image annotations.
        /// </summary>
        bool _isIxbevelSoftAnnotationAppearance;

        /// <summary>
        /// Gets a value indicating whether the annotation was made from the annotations of an
        /// image when the image was saved (see AnnotationAppearanceHelper); such annotations are
        /// made again on the next saving. The file holds no mark for it: annotations read from a
        /// file have false.
        /// </summary>
        public bool IsIxbevelSoftAnnotationAppearance
        {
            get { return _isIxbevelSoftAnnotationAppearance; }
            internal set { _isIxbevelSoftAnnotationAppearance = value; }
        }
    }
}
