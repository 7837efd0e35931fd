/*
 * Represents a PDF boolean as a leaf node. Read matches a lowercased token against two strings
 * from the table, and ToString and Write produce those same strings, so the value reads back as it
 * was written. SetValue reports the change up to the parent.
 */
namespace Pdf.Objects
{
    using System.Globalization;
    using EncodedStrings;
    using Pdf.Parsing;

    internal class PdfBoolean : PdfNode
    {
        #region Fields

        bool value;

        #endregion

        #region Constructors

        internal PdfBoolean()
        {
            kind = PdfKind.Boolean;
        }

        internal PdfBoolean(bool initialValue)
        {
            kind = PdfKind.Boolean;
            value = initialValue;
        }

        #endregion

        #region Methods

        [System.Runtime.CompilerServices.SpecialName]
        internal bool GetValue()
        {
            return value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetValue(bool newValue)
        {
            this.value = newValue;
            this.NotifyChanged();
        }

        /// <summary>
        /// Case is ignored, so the token is compared in lowercase. Any token other than the two
        /// known strings gives false and leaves the value unchanged.
        /// </summary>
        internal override bool Read(PdfSource source)
        {
            string token;
            if ((token = source.ReadToken().ToLower(CultureInfo.InvariantCulture)) != null)
            {
                if (token == EncodedStringTable.DecodeAt1276Len8())
                {
                    value = true;
                    return true;
                }
                if (token == EncodedStringTable.DecodeAt8848Len10())
                {
                    value = false;
                    return true;
                }
            }
            return false;
        }

        internal override void Write(PdfSource source)
        {
            source.WriteText(this.ToString());
        }

        public override string ToString()
        {
            // Returns the same table strings that Read accepts.
            if (!value)
            {
                return EncodedStringTable.DecodeAt8848Len10();
            }
            return EncodedStringTable.DecodeAt1276Len8();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Leaf status makes PdfArray.Write put a space before this value.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsLeaf()
        {
            return true;
        }

        #endregion
    }
}
