using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// The JavaScript "Annotation" object of an annotation.
    /// </summary>
    public class PdfJsAnnotation : PdfJsObject
    {
        PdfJsDoc _doc;

        PdfAnnotation _source;

        public PdfJsAnnotation(PdfJsDoc doc, PdfAnnotation source)
        {
            _doc = doc;
            _source = source;
        }
    }
}
