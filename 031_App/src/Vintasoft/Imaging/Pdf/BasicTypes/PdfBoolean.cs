using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF boolean object.
    /// </summary>
    public sealed class PdfBoolean : PdfBasicObject
    {
        bool _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBoolean"/> class.
        /// </summary>
        public PdfBoolean()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBoolean"/> class.
        /// </summary>
        public PdfBoolean(bool value)
        {
            _value = value;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.Boolean; }
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            if (parser.LastToken == "true")
                _value = true;
            else if (parser.LastToken == "false")
                _value = false;
            else
                return false;
            return true;
        }

        internal override void Write(PdfObjectWriter writer)
        {
            writer.WriteToken(_value ? "true" : "false");
        }
    }
}
