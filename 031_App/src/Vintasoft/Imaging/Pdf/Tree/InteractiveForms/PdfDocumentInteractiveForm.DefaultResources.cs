namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    public partial class PdfDocumentInteractiveForm
    {
        /// <summary>
        /// Sets the default resources of the form (DR).
        /// </summary>
        internal void SetDefaultResources(PdfResources value)
        {
            GetDictionary()["DR"] = value == null ? null : value.BasicObject;
        }
    }
}
