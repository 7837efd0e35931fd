using App.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    public partial class PdfFont
    {
        /// <summary>
        /// Gets the encoding dictionary of the font (null when the font names a predefined encoding or none).
        /// </summary>
        internal FontEncoding Encoding
        {
            get
            {
                return FontEncoding.Read(GetDictionary().GetDictionary("Encoding"));
            }
        }
    }
}
