using System.Drawing;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A markup annotation (PDF 32000-1, 12.5.6.2): an annotation that marks up the page, with an
    /// intent, line endings and border effects.
    /// </summary>
    public partial class PdfMarkupAnnotation : PdfAnnotation
    {

        #region Fields

        /// <summary>
        /// The type of the annotation (set by the subclasses that share one class for several subtypes).
        /// </summary>
        internal PdfAnnotationType type;

        #endregion



        #region Constructors

        internal PdfMarkupAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        internal PdfMarkupAnnotation(PdfPage page, string subtype)
            : base(page, subtype)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the intent of the annotation (the IT entry; null when none).
        /// </summary>
        public string Intent
        {
            get { return GetDictionary().GetName("IT"); }
            set
            {
                if (value == null)
                    GetDictionary().Remove("IT");
                else
                    GetDictionary()["IT"] = new PdfName(value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the color to draw the appearance with: PDF colors have no alpha, so a color
        /// is drawn as it is.
        /// </summary>
        internal Color GetAppropriatePenColorForActiveForm(Color color)
        {
            return color;
        }

        /// <summary>
        /// Returns the border effect of the annotation (null when none).
        /// </summary>
        internal PdfAnnotationBorderEffect GetBorderEffectProperties()
        {
            return GetBorderEffect();
        }

        /// <summary>
        /// Sets the border effect of the annotation (null removes it).
        /// </summary>
        internal void SetBorderEffectProperties(PdfAnnotationBorderEffect value)
        {
            SetBorderEffect(value);
        }

        /// <summary>
        /// Returns the line ending style at an index of the LE array (0: start, 1: end).
        /// </summary>
        internal PdfAnnotationLineEndingStyle GetLineEndingStyle(int index)
        {
            PdfArray lineEndings = GetDictionary().GetArray("LE");
            if (lineEndings == null || lineEndings.Count <= index)
                return PdfAnnotationLineEndingStyle.None;
            return DestinationTypeNames.ParseLineEndingStyle(lineEndings.GetName(index));
        }

        /// <summary>
        /// Sets the line ending style at an index of the LE array (0: start, 1: end).
        /// </summary>
        internal void SetLineEndingStyle(int index, PdfAnnotationLineEndingStyle value)
        {
            PdfArray lineEndings = GetDictionary().GetArray("LE");
            if (lineEndings == null || lineEndings.Count < 2)
            {
                lineEndings = new PdfArray(Document, new PdfName("None"), new PdfName("None"));
                GetDictionary()["LE"] = lineEndings;
            }
            lineEndings[index] = new PdfName(DestinationTypeNames.GetLineEndingName(value));
        }

        #endregion

    }
}
