using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    internal partial class CompositeFont
    {
        /// <summary>
        /// Gets or sets the encoding (Differences) of the font.
        /// </summary>
        internal FontEncoding Encoding
        {
            get { return FontEncoding.Read(GetDictionary().GetDictionary("Encoding")); }
            set
            {
                // A null value removes the Encoding entry instead of writing a PDF null object.
                if (value == null)
                    GetDictionary().Remove("Encoding");
                else
                    GetDictionary()["Encoding"] = value.ToPdfObject(Document);
            }
        }
    }
}
