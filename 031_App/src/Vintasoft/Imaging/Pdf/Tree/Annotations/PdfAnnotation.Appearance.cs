using System.Drawing;

using Vintasoft.Imaging.Pdf.Drawing;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The appearance of an annotation: its generator and the graphics that draw it.
    /// </summary>
    public partial class PdfAnnotation
    {

        /// <summary>
        /// The appearance generator of the annotation.
        /// </summary>
        PdfAnnotationAppearanceGenerator _appearanceGenerator;

        /// <summary>
        /// Gets the appearance generator of the annotation (by default the generator of
        /// the annotation type, or null when the type has none).
        /// </summary>
        public PdfAnnotationAppearanceGenerator AppearanceGenerator
        {
            get
            {
                if (_appearanceGenerator == null)
                    _appearanceGenerator = CreateDefaultAppearanceGenerator();
                return _appearanceGenerator;
            }
        }

        /// <summary>
        /// Creates a PDF graphics that draws the normal appearance of the annotation.
        /// </summary>
        public PdfGraphics CreateNormalAppearanceGraphics()
        {
            return CreateAppearanceGraphics(PdfAnnotationAppearanceStateType.Normal);
        }

        /// <summary>
        /// Creates a PDF graphics that draws the appearance of the specified type.
        /// </summary>
        public PdfGraphics CreateAppearanceGraphics(PdfAnnotationAppearanceStateType appearanceStateType)
        {
            return CreateAppearanceGraphics(appearanceStateType, null);
        }

        /// <summary>
        /// Creates a PDF graphics that draws the appearance of the specified type and state: the
        /// appearance is a new form XObject as large as the annotation rectangle.
        /// </summary>
        /// <param name="appearanceStateType">Type of annotation appearance state.</param>
        /// <param name="appearanceStateName">Name of annotation appearance state (null: the appearance has no states).</param>
        public virtual PdfGraphics CreateAppearanceGraphics(PdfAnnotationAppearanceStateType appearanceStateType, string appearanceStateName)
        {
            PdfAnnotationAppearances appearances = Appearances;
            if (appearances == null)
            {
                appearances = new PdfAnnotationAppearances(Document);
                Appearances = appearances;
            }
            RectangleF rect = Rectangle;
            PdfFormXObjectResource form = new PdfFormXObjectResource(Document, new RectangleF(0, 0, rect.Width, rect.Height));
            form.Resources = new PdfResources(Document);
            appearances.SetForm(form, appearanceStateType, appearanceStateName);
            return PdfGraphics.FromForm(form, false);
        }

        /// <summary>
        /// Creates the default appearance generator of the annotation type (none here).
        /// </summary>
        protected virtual PdfAnnotationAppearanceGenerator CreateDefaultAppearanceGenerator()
        {
            return null;
        }

    }
}
