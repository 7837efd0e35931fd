using System;
using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        PdfFontManager _fontManager;

        FontProgramsControllerBase _fontProgramsController;

        PdfFontCache _fontCache;

        /// <summary>
        /// Gets the font manager of this document.
        /// </summary>
        public PdfFontManager FontManager
        {
            get
            {
                if (_fontManager == null)
                    _fontManager = new PdfFontManager(this);
                return _fontManager;
            }
        }

        /// <summary>
        /// Gets or sets the finder of font programs that the document does not hold.
        /// </summary>
        internal FontProgramsControllerBase FontProgramsController
        {
            get
            {
                if (_fontProgramsController == null)
                    _fontProgramsController = new FontProgramsControllerBase();
                return _fontProgramsController;
            }
            set { _fontProgramsController = value; }
        }

        /// <summary>
        /// Returns the fonts of the pages, their annotations and the interactive form, each once.
        /// </summary>
        internal PdfFont[] GetFonts()
        {
            return GetFonts(null);
        }

        internal PdfFont[] GetFonts(IActionProgressController progressController)
        {
            List<PdfFont> fonts = new List<PdfFont>();
            foreach (PdfPage page in Pages)
            {
                if (progressController != null && progressController.IsCanceled)
                    break;
                foreach (PdfFont font in new AnnotationFontCollector(page).GetFonts())
                    if (!fonts.Contains(font))
                        fonts.Add(font);
            }
            if (InteractiveForm != null)
            {
                PdfResources resources = InteractiveForm.GetDefaultResources();
                if (resources != null)
                    foreach (PdfFont font in resources.Fonts.Values)
                        if (font != null && !fonts.Contains(font))
                            fonts.Add(font);
            }
            return fonts.ToArray();
        }

        /// <summary>
        /// Returns the cache of what was read from the fonts of this document.
        /// </summary>
        internal PdfFontCache GetFontCache()
        {
            if (_fontCache == null)
                _fontCache = new PdfFontCache();
            return _fontCache;
        }

        internal void OnProcessingErrorDetected(string message, Exception exception)
        {
            AddProcessingError(message + ": " + exception.Message, exception);
        }

        internal void OnProcessingErrorDetected(string message, string warning)
        {
            AddProcessingError(message + ": " + warning, null);
        }

        /// <summary>
        /// Reports the problems a font program met while read; TrueType programs throw instead, so there is none.
        /// </summary>
        internal void OnProcessingErrorDetected(FontProgram fontProgram)
        {
        }
    }
}
