using System.Drawing.Imaging;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Annotation;

namespace AnnotationAppearances
{
    /// <summary>
    /// Represents the wrapper around Vintasoft.Imaging.Pdf.Tree.Annotations.PdfTextMarkupAnnotation.
    /// </summary>
    internal class TextMarkupAnnotationWrapper : SimpleAnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// The PDF annotation.
        /// </summary>
        PdfTextMarkupAnnotation annotation;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextMarkupAnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="annotation">The PDF annotation.</param>
        internal TextMarkupAnnotationWrapper(AnnotationData sourceAnnotation, PdfTextMarkupAnnotation annotation)
            : base(sourceAnnotation, annotation)
        {
            // Stores the typed markup annotation alongside the base reference.
            this.annotation = annotation;
        }

        #endregion
    }
}
