using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    public partial class PdfDocumentInteractiveForm
    {
        /// <summary>
        /// Returns the default resources of the form (DR), or null.
        /// </summary>
        internal PdfResources GetDefaultResources()
        {
            PdfBasicObject resources = GetDictionary()["DR"];
            return resources == null || !(PdfBasicObject.Extract(resources) is PdfDictionary) ? null : new PdfResources(Document, resources);
        }
    }
}
