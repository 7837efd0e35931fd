using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// The fonts of a resource dictionary (its Font entry) by resource name.
    /// </summary>
    public sealed class PdfFontDictionary
    {
        readonly PdfResources _resources;

        internal PdfFontDictionary(PdfResources resources)
        {
            _resources = resources;
        }

        /// <summary>
        /// Initializes a new, empty font dictionary of a document.
        /// </summary>
        internal PdfFontDictionary(PdfDocument document)
            : this(new PdfResources(document))
        {
        }

        /// <summary>
        /// Returns the font category dictionary (created when missing).
        /// </summary>
        internal PdfDictionary GetFontCategory()
        {
            return _resources.GetCategory("Font", true);
        }

        /// <summary>
        /// Gets the number of fonts.
        /// </summary>
        public int Count
        {
            get
            {
                PdfDictionary fonts = _resources.GetCategory("Font", false);
                return fonts == null ? 0 : fonts.Count;
            }
        }

        /// <summary>
        /// Gets the resource names of the fonts.
        /// </summary>
        public ICollection<string> Keys
        {
            get
            {
                PdfDictionary fonts = _resources.GetCategory("Font", false);
                return fonts == null ? new string[0] : fonts.Keys;
            }
        }

        /// <summary>
        /// Gets the fonts.
        /// </summary>
        public ICollection<PdfFont> Values
        {
            get
            {
                List<PdfFont> result = new List<PdfFont>();
                foreach (string key in Keys)
                {
                    PdfFont font = this[key];
                    if (font != null)
                        result.Add(font);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the font of a resource name (null: no such font; setting null removes it).
        /// </summary>
        public PdfFont this[string name]
        {
            get
            {
                PdfDictionary fonts = _resources.GetCategory("Font", false);
                PdfBasicObject font = fonts == null ? null : fonts[name];
                return font == null ? null : PdfFont.Create(_resources.Document, font);
            }
            set
            {
                if (value == null)
                {
                    PdfDictionary fonts = _resources.GetCategory("Font", false);
                    if (fonts != null)
                        fonts.Remove(name);
                }
                else
                {
                    _resources.GetCategory("Font", true)[name] = value.MakeIndirect();
                }
            }
        }
    }
}
