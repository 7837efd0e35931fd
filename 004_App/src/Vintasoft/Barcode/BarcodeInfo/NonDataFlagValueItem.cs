using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a control character or sequence of control characters.
    /// </summary>
    public class NonDataFlagValueItem : ValueItemBase
    {
        /// <summary>
        /// Name serves as the match pattern in ParseItems and is also the ToString text.
        /// </summary>
        string _name;
        bool _needRecursive;

        /// <summary>
        /// Initializes a new instance of the <see cref="NonDataFlagValueItem"/> class.
        /// </summary>
        /// <param name="value"></param>
        internal NonDataFlagValueItem(string value)
            : this(value, false)
        {
        }

        internal NonDataFlagValueItem(string value, bool needRecursive)
            : base(ValueItemDataType.NonDataFlag)
        {
            _name = value;
            _needRecursive = needRecursive;
        }

        /// <summary>
        /// Gets the name of the control character.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control character is recognized only at the start of a value.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal bool IsLeading()
        {
            // The flag given to the constructor as needRecursive; ParseItems treats it as a flag
            // that counts only at index 0 of the value.
            return _needRecursive;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
