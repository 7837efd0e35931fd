using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// An embedded font program stream (FontFile, FontFile2, FontFile3; ISO 32000-1, 9.9).
    /// </summary>
    internal class FontProgramSettings : PdfResource
    {
        internal FontProgramSettings(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>Gets the length of the clear-text part of a Type 1 program (or of a TrueType program).</summary>
        internal int Length1
        {
            get { return StreamObject.GetInt("Length1"); }
        }

        /// <summary>Gets the length of the encrypted part of a Type 1 program.</summary>
        internal int Length2
        {
            get { return StreamObject.GetInt("Length2"); }
        }

        /// <summary>Gets the length of the fixed-content part of a Type 1 program.</summary>
        internal int Length3
        {
            get { return StreamObject.GetInt("Length3"); }
        }

        /// <summary>Returns the Subtype of the stream (FontFile3).</summary>
        internal string GetSubtypeName()
        {
            return StreamObject.GetName("Subtype");
        }
    }
}
