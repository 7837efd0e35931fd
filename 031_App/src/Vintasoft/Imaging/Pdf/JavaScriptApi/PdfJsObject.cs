namespace Vintasoft.Imaging.Pdf.JavaScriptApi
{
    /// <summary>
    /// Base class of the objects of the JavaScript API.
    /// </summary>
    /// <remarks>
    /// The same class stands in App/Text/PathConverter.cs, which is out of the build
    /// (it waits for font types); this copy is built, and goes out as a repeat when that file comes in.
    /// </remarks>
    public class PdfJsObject
    {
        protected PdfJsObject()
        {
        }
    }
}
