using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfResources
    {
        /// <summary>
        /// Gets the fonts of these resources by their resource names (the Font entry).
        /// </summary>
        public PdfFontDictionary Fonts
        {
            get { return new PdfFontDictionary(this); }
            set { GetDictionary()["Font"] = value == null ? null : value.GetFontCategory(); }
        }

        /// <summary>
        /// Sets a font under a resource name.
        /// </summary>
        internal void SetFont(string name, PdfFont font)
        {
            Fonts[name] = font;
        }

        /// <summary>
        /// Sets the font resources that name the listed fonts to their current objects.
        /// </summary>
        internal void UpdateFonts(List<PdfFont> fonts)
        {
            PdfFontDictionary fontResources = Fonts;
            foreach (string name in new List<string>(fontResources.Keys))
            {
                PdfFont font = fontResources[name];
                if (font != null && fonts.Contains(font))
                    fontResources[name] = font;
            }
        }
    }
}
