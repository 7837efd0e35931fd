using System;
using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a escape character of extended channel interpretation.
    /// </summary>
    public sealed class EciCharacterValueItem : NonDataFlagValueItem
    {
        // Value of control character
        internal static readonly string EciPrefix = BlobTextReader.TextAt9042Len8();
        // Maximum number of escape sequence digits
        internal const int EciDigitCount = 6;

        int _eciAssignmentNumber = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="EciCharacterValueItem"/> class.
        /// </summary>
        /// <param name="eciAssignmentNumber">The ECI assignment number</param>
        /// <exception cref="ArgumentOutOfRangeException">The ECI assignment number is less than 0 or greater than 999999.</exception>
        public EciCharacterValueItem(int eciAssignmentNumber)
            : base(EciCharacterValueItem.EciPrefix + eciAssignmentNumber.ToString().PadLeft(EciDigitCount, '0') + BlobTextReader.Һ())
        {
            // The range 0 to 999999 fits within EciDigitCount digits, e.g. 26 is written as
            // "000026".
            if (eciAssignmentNumber < 0 || eciAssignmentNumber > 999999)
                throw new System.ArgumentOutOfRangeException(BlobTextReader.TextAt18658Len16());

            _eciAssignmentNumber = eciAssignmentNumber;
        }

        /// <summary>
        /// Gets the ECI assignment number.
        /// </summary>
        /// <value>
        /// The ECI assignment number.
        /// </value>
        public int EciAssignmentNumber
        {
            get { return _eciAssignmentNumber; }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Must give the same text as the name built in the constructor, so the value joins
            // back to its parsed form.
            return EciCharacterValueItem.EciPrefix + _eciAssignmentNumber.ToString().PadLeft(EciDigitCount, '0') + BlobTextReader.Һ();
        }
    }
}
