using System.Globalization;

using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF integer object.
    /// </summary>
    public sealed class PdfIntegerNumber : PdfNumber
    {
        long _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfIntegerNumber"/> class.
        /// </summary>
        public PdfIntegerNumber()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfIntegerNumber"/> class.
        /// </summary>
        public PdfIntegerNumber(long value)
        {
            _value = value;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public int Value
        {
            get { return (int)_value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the value with 64 bits (file offsets and lengths).
        /// </summary>
        internal long LongValue
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets the value as a double.
        /// </summary>
        public override double ValueAsDouble
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public override PdfBasicObjectType ObjectType
        {
            get { return PdfBasicObjectType.IntegerNumber; }
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            return long.TryParse(parser.LastToken, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _value);
        }

        internal override void Write(PdfObjectWriter writer)
        {
            writer.WriteToken(_value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
