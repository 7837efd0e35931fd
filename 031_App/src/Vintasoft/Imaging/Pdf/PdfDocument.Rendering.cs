namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Rendering settings of a document.
    /// </summary>
    public partial class PdfDocument
    {
        PdfRenderingSettings _renderingSettings;

        /// <summary>
        /// Gets or sets the settings the pages of the document are rendered with by default.
        /// </summary>
        public PdfRenderingSettings RenderingSettings
        {
            get
            {
                if (_renderingSettings == null)
                    _renderingSettings = new PdfRenderingSettings();
                return _renderingSettings;
            }
            set
            {
                _renderingSettings = value;
            }
        }

        /// <summary>
        /// Forgets the errors reported while the document was read and rendered.
        /// </summary>
        internal void ClearRuntimeMessages()
        {
            _processingErrors.Clear();
        }
    }
}
