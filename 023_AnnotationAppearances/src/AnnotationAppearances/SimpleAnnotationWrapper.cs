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
    /// Represents the wrapper around Vintasoft.Imaging.Pdf.Tree.Annotations.PdfSimpleAnnotation.
    /// </summary>
    internal partial class SimpleAnnotationWrapper : AnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// The PDF annotation.
        /// </summary>
        PdfMarkupAnnotation annotation;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleAnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="annotation">The PDF annotation.</param>
        internal SimpleAnnotationWrapper(AnnotationData sourceAnnotation, PdfMarkupAnnotation annotation)
            :
            base(sourceAnnotation, annotation)
        {
            // The typed copy avoids casting the base Annotation property.
            this.annotation = annotation;
        }

        #endregion
    }
}
