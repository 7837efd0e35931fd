using System.ComponentModel;

using Vintasoft.Imaging.Pdf.BasicTypes;
using App.Text;
// using Vintasoft.Imaging.Pdf.Tree.Interactive; (no type of this build stands in this namespace)

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Polygon annotation (<see cref="PdfPolygonalAnnotation">PDF polygonal annotation</see>).
    /// </summary>
    public sealed class PdfPolygonAnnotation : PdfPolygonalAnnotation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPolygonAnnotation" /> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public PdfPolygonAnnotation(PdfPage page)
            : base(page, StringTable.ReadSegment_214314_14())
        {

        }

        internal PdfPolygonAnnotation(PdfDocument document, PdfBasicObject pdfObject)
            : base(document, pdfObject)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the border effect properties.
        /// </summary>
        /// <value>The border effect properties.</value>
        [Browsable(false)]
        public PdfAnnotationBorderEffect BorderEffectProperties
        {
            // The getter reads through to the stored border-effect properties, which may be null
            // when none exist.
            get
            {
                return GetBorderEffectProperties();
            }
            set
            {
                SetBorderEffectProperties(value);
            }
        }

        /// <summary>
        /// Gets or sets border effect.
        /// </summary>
        [DefaultValue(PdfAnnotationBorderEffectType.Solid)]
        [System.ComponentModel.Description("The border effect.")]
        [System.ComponentModel.Category("Appearance")]
        public PdfAnnotationBorderEffectType BorderEffect
        {
            get
            {
                // With no border-effect entry the effect counts as Solid, which matches the
                // DefaultValue attribute.
                if (BorderEffectProperties == null)
                {
                    return PdfAnnotationBorderEffectType.Solid;
                }
                else
                {
                    return BorderEffectProperties.Effect;
                }
            }
            set
            {
                // An unchanged value returns early, so no border-effect object is created just to
                // store the default.
                if (BorderEffect != value)
                {
                    // The lock keeps a check-then-create on the properties from running in two
                    // threads at once and creating the object twice.
                    lock (SyncRoot)
                    {

                        if (BorderEffectProperties == null)
                            BorderEffectProperties = new PdfAnnotationBorderEffect(Document);
                        BorderEffectProperties.Effect = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets border effect intensity.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [DefaultValue(0)]
        [System.ComponentModel.Description("The border effect intensity (0 to 2).")]
        public float BorderEffectIntensity
        {
            get
            {
                // With no border-effect entry the intensity reads as 0, which matches the
                // DefaultValue attribute.
                if (BorderEffectProperties == null)
                {
                    return 0;
                }
                else
                {
                    return BorderEffectProperties.Intensity;
                }
            }
            set
            {
                // As with BorderEffect, setting the current value does not create a properties
                // object.
                if (BorderEffectIntensity != value)
                {
                    lock (SyncRoot)
                    {

                        if (BorderEffectProperties == null)
                            BorderEffectProperties = new PdfAnnotationBorderEffect(Document);
                        BorderEffectProperties.Intensity = value;
                    }
                }
            }
        }
        #endregion


        #region Methods

        #region PROTECTED

        /// <summary>
        /// When implemented in derived class, creates default PDF annotation appearance generator.
        /// </summary>
        /// <returns>
        /// An annotation appearance generator.
        /// </returns>
        protected override PdfAnnotationAppearanceGenerator CreateDefaultAppearanceGenerator()
        {
            return new PdfPolygonAnnotationAppearanceGenerator();
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Creates the PDF object by the specified reference.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="obj">The PDF object.</param>
        /// <returns></returns>
        internal override PdfTreeNodeBase CreateTreeNode(PdfDocument document, PdfBasicObject obj)
        {
            return new PdfPolygonAnnotation(document, obj);
        }

        #endregion

        #endregion
    }
}
