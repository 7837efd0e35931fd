using Vintasoft.Imaging.Pdf.Drawing;

using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Generates appearance of <see cref="Tree.Annotations.PdfCircleAnnotation">Circle annotation</see>.
    /// </summary>
    public class PdfCircleAnnotationAppearanceGenerator : 
        Tree.Annotations.PdfRectangularAnnotationAppearanceGenerator
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCircleAnnotationAppearanceGenerator" /> class.
        /// </summary>
        public PdfCircleAnnotationAppearanceGenerator()
        {
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// When overridden in a derived class, creates new copy of this <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </summary>
        /// <returns>
        /// A new copy of this <see cref="Tree.Annotations.PdfAnnotationAppearanceGenerator" /> object.
        /// </returns>
        public override Tree.Annotations.PdfAnnotationAppearanceGenerator Clone()
        {
            PdfCircleAnnotationAppearanceGenerator generator = new PdfCircleAnnotationAppearanceGenerator();
            CopyTo(generator);
            return generator;
        }

        #endregion




        #region PROTECTED

        /// <summary>
        /// Draws the rectangle appearance of annotation with specified parameters.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="pen">The pen.</param>
        /// <param name="backgroundColor">Color of the background.</param>
        /// <param name="rect">The rectangle.</param>
        protected override void DrawAppearance(Tree.Annotations.PdfRectangularAnnotation annotation, PdfPen pen, System.Drawing.Color backgroundColor, System.Drawing.RectangleF rect)
        {
            // The ellipse is drawn into the normal appearance stream; disposing the graphics at
            // the end of the using block completes that stream.
            using (PdfGraphics graphics = annotation.CreateNormalAppearanceGraphics())
            {
                // When border effects apply, the border-effect generator draws both the fill and
                // the outline, so the plain ellipse is not drawn as well.
                if (PdfAnnotationBorderStyleGenerator.AreBorderEffectsSupported(annotation))
                {
                    PdfAnnotationBorderStyleGenerator.DrawEllipseBorderEffect(annotation, graphics, pen, backgroundColor, rect);
                }
                else
                {
                    // An empty background color means no fill, so the interior stays transparent.
                    if (!backgroundColor.IsEmpty)
                    {
                        graphics.FillEllipse(new PdfBrush(backgroundColor), rect);
                    }
                    // An empty pen color means no outline; only the fill, if any, is drawn.
                    if (!pen.Color.IsEmpty)
                    {
                        graphics.DrawEllipse(pen, rect);
                    }
                }
            }
        }

        #endregion

        #endregion

    }
}
