namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    public partial class PdfWidgetAnnotation
    {
        /// <summary>
        /// Gets the appearance characteristics of the widget (MK), or null.
        /// </summary>
        public PdfAnnotationAppearanceCharacteristics AppearanceCharacteristics
        {
            get
            {
                if (!GetDictionary().ContainsKey("MK"))
                    return null;
                return new PdfAnnotationAppearanceCharacteristics(Document, GetDictionary()["MK"]);
            }
        }
    }
}
