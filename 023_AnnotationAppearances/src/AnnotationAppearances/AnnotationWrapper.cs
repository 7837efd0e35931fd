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
    /// Represents the wrapper around Vintasoft.Imaging.Pdf.Tree.Annotations.PdfAnnotation.
    /// </summary>
    internal partial class AnnotationWrapper
    {
        #region Fields

        /// <summary>
        /// The source annotation.
        /// </summary>
        AnnotationData sourceAnn;

        /// <summary>
        /// The PDF annotation.
        /// </summary>
        PdfAnnotation annotation;

        /// <summary>
        /// This field is not read in the code shown.
        /// </summary>
        int state;

        bool hasBorder = true;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationWrapper"/> class.
        /// </summary>
        /// <param name="sourceAnnotation">The source annotation.</param>
        /// <param name="annotation">The PDF annotation.</param>
        internal AnnotationWrapper(AnnotationData sourceAnnotation, PdfAnnotation annotation)
        {
            // Keeps the source data so derived wrappers can read its styling when building the
            // appearance.
            this.sourceAnn = sourceAnnotation;
            this.annotation = annotation;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the source annotation.
        /// </summary>
        /// <value>The source annotation.</value>
        protected AnnotationData SourceAnnotation
        {
            get
            {
                // Derived wrappers read their colors and styling from this source annotation.
                return sourceAnn;
            }
        }

        /// <summary>
        /// Gets the PDF annotation.
        /// </summary>
        /// <value>The PDF annotation.</value>
        protected PdfAnnotation Annotation
        {
            get
            {
                // Derived wrappers cast this to their specific PDF annotation type.
                return this.annotation;
            }
        }

        #endregion


        #region Methods


        #region PROTECTED

        /// <summary>
        /// Renders the Pdf appearance of the annotation.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected virtual void RenderPdfAppearance(PdfGraphics graphics)
        {

        }
        #endregion


        #endregion
    }
}
