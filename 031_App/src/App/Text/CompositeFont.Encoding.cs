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
            get { return FontEncoding.Read(iqd().GetDictionary("Encoding")); }
            set
            {
                if (value == null)
                    iqd().Remove("Encoding");
                else
                    iqd()["Encoding"] = value.ToPdfObject(Document);
            }
        }
    }
}
