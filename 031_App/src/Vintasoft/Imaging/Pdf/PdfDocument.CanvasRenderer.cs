namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The renderer of canvases drawn for the pages of the document.
    /// </summary>
    public partial class PdfDocument
    {
        PdfCanvasRenderer _renderer;

        /// <summary>
        /// Gets the renderer of canvases drawn for the pages of the document.
        /// </summary>
        internal PdfCanvasRenderer Renderer
        {
            get
            {
                if (_renderer == null)
                    _renderer = new PdfCanvasRenderer();
                return _renderer;
            }
        }
    }
}
