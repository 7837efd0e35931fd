using System.Globalization;

using App.Text;

namespace Vintasoft.Imaging.Pdf.BasicTypes
{
    /// <summary>
    /// The PDF real object.
    /// </summary>
    public sealed class PdfRealNumber : PdfNumber
    {
        double _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRealNumber"/> class.
        /// </summary>
        public PdfRealNumber()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRealNumber"/> class.
        /// </summary>
        public PdfRealNumber(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set { _value = value; }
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
            get { return PdfBasicObjectType.RealNumber; }
        }

        internal override bool ReadFrom(PdfObjectParser parser)
        {
            string token = parser.LastToken;
            // a sign doubled by a careless writer ("--5") is read as one sign
            if (token.Length > 1 && (token[0] == '-' || token[0] == '+') && (token[1] == '-' || token[1] == '+'))
                token = token.Substring(1);
            return double.TryParse(token, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _value);
        }

        internal override void Write(PdfObjectWriter writer)
        {
            writer.WriteToken(Format(_value));
        }

        /// <summary>
        /// Formats a real number as PDF allows it (no exponent).
        /// </summary>
        internal static string Format(double value)
        {
            string text = value.ToString("0.######", CultureInfo.InvariantCulture);
            if (text == "-0")
                text = "0";
            return text;
        }
    }
}
