using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// A markup annotation with an interior color (the IC entry of square, circle and line
    /// annotations, PDF 32000-1, 12.5.6.7 and 12.5.6.8).
    /// </summary>
    public partial class PdfSimpleAnnotation : PdfMarkupAnnotation
    {

        #region Constructors

        internal PdfSimpleAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        internal PdfSimpleAnnotation(PdfPage page, string subtype)
            : base(page, subtype)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the interior color (empty: no interior color).
        /// </summary>
        public Color InteriorColor
        {
            get { return App.Text.ColorConverter.ConvertFromPdfObjectToColor(GetDictionary().GetArray("IC")); }
            set
            {
                if (value.IsEmpty)
                    GetDictionary().Remove("IC");
                else
                    GetDictionary()["IC"] = App.Text.ColorConverter.ConvertFromColorToPdfObject(value);
            }
        }

        #endregion

    }
}
