using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF null object.
    /// </summary>
    public sealed class PdfNull : PdfBasicObject
    {
        /// <summary>
        /// The null object.
        /// </summary>
        public static readonly PdfNull Null = new PdfNull();

        PdfNull()
        {
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.Null; }
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            return parser.LastToken == "null";
        }

        internal override void Write(PdfObjectWriter writer)
        {
            writer.WriteToken("null");
        }
    }
}
