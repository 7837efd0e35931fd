/*
 * Represents a PDF integer as a leaf number node. Read parses the next token through
 * PdfNumberParser, Write emits the bytes that PdfNumberParser produces, and ToString uses the
 * invariant culture.
 */
namespace Pdf.Objects
{
    using PdfParsing;
    using Pdf.Parsing;
    using System.Globalization;

    internal class PdfInteger : PdfNumber
    {
        #region Fields

        int value;
        #endregion

        #region Properties

        /// <summary>
        /// Leaf status makes PdfArray.Write put a space before the number.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsLeaf()
        {
            return true;
        }

        #endregion

        #region Constructors

        internal PdfInteger()
        {
            kind = PdfKind.Integer;
        }

        internal PdfInteger(int initialValue)
        {
            kind = PdfKind.Integer;
            value = initialValue;
        }

        #endregion

        #region Methods

        [System.Runtime.CompilerServices.SpecialName]
        internal int GetValue()
        {
            return value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetValue(int newValue)
        {
            value = newValue;
            NotifyChanged();
        }

        /// <summary>
        /// The parse writes straight into the field, and its success is the result.
        /// </summary>
        internal override bool Read(PdfSource source)
        {
            return PdfNumberParser.TryParseInt(source.ReadToken(), out value);
        }

        internal override void Write(PdfSource source)
        {
            source.WriteBytes(PdfNumberParser.ToBytes(value));
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Exposes the integer as a float for the shared number type. Above 2^24 precision drops;
        /// for example, 16777217 comes back as 16777216.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override float Value()
        {
            return GetValue();
        }

        #endregion
    }

}
