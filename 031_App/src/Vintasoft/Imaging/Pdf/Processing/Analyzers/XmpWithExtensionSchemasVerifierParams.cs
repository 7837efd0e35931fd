using App.Text;

namespace Vintasoft.Imaging.Pdf.Processing.Analyzers
{
    /// <summary>
    /// Provides data for verification of XMP metadata with extension schemas.
    /// </summary>
    public class XmpWithExtensionSchemasVerifierParams
    {
        /// <summary>
        /// Set once by the constructor and never reassigned, so each getter returns exactly what
        /// the creator passed in.
        /// </summary>
        PdfDocumentContext documentContext;
        XmpVerifierOptions options;
        bool allowExtensions;
        /// <summary>
        /// Kept apart from the main options so a caller can apply either set; nothing here decides
        /// which one wins.
        /// </summary>
        XmpVerifierOptions fallbackOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmpWithExtensionSchemasVerifierParams"/>
        /// class.
        /// </summary>
        /// <param name='documentContext'>Document context to be verified.</param>
        /// <param name='options'>Verifier options.</param>
        /// <param name='allowExtensions'>Whether extensions are allowed.</param>
        /// <param name='fallbackOptions'>Fallback verifier options.</param>
        internal XmpWithExtensionSchemasVerifierParams(
            PdfDocumentContext documentContext,
            XmpVerifierOptions options,
            bool allowExtensions,
            XmpVerifierOptions fallbackOptions)
        {
            this.documentContext = documentContext;
            this.options = options;
            this.allowExtensions = allowExtensions;
            // No argument is checked, so null options or a null context are stored as given and
            // only fail where a caller uses them.
            this.fallbackOptions = fallbackOptions;
        }

        /// <summary>
        /// Returns the document context.
        /// </summary>
        internal PdfDocumentContext GetDocumentContext()
        {
            return documentContext;
        }

        /// <summary>
        /// Returns the verifier options.
        /// </summary>
        internal XmpVerifierOptions GetOptions()
        {
            return options;
        }

        /// <summary>
        /// Returns whether extensions are allowed.
        /// </summary>
        internal bool GetAllowExtensions()
        {
            return allowExtensions;
        }

        /// <summary>
        /// Returns the fallback verifier options.
        /// </summary>
        internal XmpVerifierOptions GetFallbackOptions()
        {
            return fallbackOptions;
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The text ignores the stored context and options, so every instance describes itself
            // the same way.
            return StringTable.DecodeText1984();
        }
    }
}
