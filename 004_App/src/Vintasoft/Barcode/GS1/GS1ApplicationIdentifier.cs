/*
 * Models GS1 application identifiers and the values encoded with them. A GS1ApplicationIdentifier
 * parses its format into Gs1Segment entries: the first describes the identifier itself, and the
 * rest give the lengths of the value's parts, with the last one possibly variable-length.
 * SplitValue cuts user text along those segments, fills or checks check digits, validates
 * characters and, for decimal AIs, turns the separator position into a digit count.
 * GS1ApplicationIdentifierValue uses it to build encoded and display forms, and CreateFromRaw goes
 * the other way through FormatDisplayValue.
 */
using System;
using System.Text;
using Vintasoft.Barcode.GS1;
using App.Strings;

namespace Vintasoft.Barcode.GS1
{
    #region GS1ApplicationIdentifierValue

    /// <summary>
    /// Contains the AI value.
    /// </summary>
    public class GS1ApplicationIdentifierValue
    {
        #region Fields

        string stringRepresentation;
        GS1ApplicationIdentifier ai;
        string value;
        string inputString;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GS1ApplicationIdentifierValue"/> class.
        /// </summary>
        /// <param name="applicationIdentifier">The applicationIdentifier.</param>
        /// <param name="value">The value.</param>
        public GS1ApplicationIdentifierValue(GS1ApplicationIdentifier applicationIdentifier, string value)
        {
            
            this.value = value;
            this.ai = applicationIdentifier;

            string decimalVaue, valueWitoutDecimalPoint;
            // SplitValue throws ArgumentException on bad lengths, characters or check digits, so
            // invalid input never yields an instance.
            applicationIdentifier.SplitValue(value, out decimalVaue, out valueWitoutDecimalPoint);

            // inputString is the AI, then the digit count for decimal AIs, then the segment text
            // without the separator.
            inputString = decimalVaue + valueWitoutDecimalPoint;


            // With a check-digit segment, Value becomes the segment text, with any trailing C
            // replaced by the computed digit; otherwise it stays exactly as passed.
            if (applicationIdentifier.HasCheckDigitSegment())
                this.value = valueWitoutDecimalPoint;

            stringRepresentation = string.Format(BlobTextReader.ReadText275(), decimalVaue, valueWitoutDecimalPoint);
        }

        internal GS1ApplicationIdentifierValue(GS1ApplicationIdentifier applicationIdentifier)
        {
            this.ai = applicationIdentifier;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets GS1 application identifier.
        /// </summary>
        /// <value>GS1 application identifier.</value>
        public GS1ApplicationIdentifier ApplicationIdentifier
        {
            get
            {
                return ai;
            }
        }

        /// <summary>
        /// Gets the value of GS1 application identifier.
        /// </summary>
        /// <value>The value of GS1 application identifier.</value>
        public string Value
        {
            get
            {
                return value;
            }
        }

        internal string GetRawValue()
        {
            return inputString;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a <see cref="String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return stringRepresentation;
        }

        #endregion

        #region Static

        /// <summary>
        /// str is the encoded text after the AI, and a decimal AI's first character is the digit
        /// count. For str "2001250" on a decimal AI, Value is "0012", the ReadText270 text, then
        /// "50". The display form splits into the AI plus "2", and "001250".
        /// </summary>
        internal static GS1ApplicationIdentifierValue CreateFromRaw(GS1ApplicationIdentifier ai, string str)
        {
            GS1ApplicationIdentifierValue cs = new GS1ApplicationIdentifierValue(ai);
            cs.inputString = str;

            cs.value = ai.FormatDisplayValue(str);

            string sstr = ai.ApplicationIdentifier;
            string s2 = str;
            if (ai.IsContainsDecimalPoint)
            {
                sstr += s2[0].ToString();
                s2 = s2.Substring(1);
            }

            cs.stringRepresentation = string.Format(BlobTextReader.ReadText275(), sstr, s2);

            return cs;
        }

        #endregion
    }

    #endregion

    #region GS1DataIdentifier

    /// <summary>
    /// Data Identifiers of GS1-128 Application Identifier.
    /// </summary>
    public class GS1ApplicationIdentifier
    {
        /// <summary>
        /// Index 0 describes the identifier itself; indexes 1 onward describe the value's parts in
        /// order.
        /// </summary>
        Gs1Segment[] itemsSet;
        string applicationIdentifier;
        string dataContent;
        string dataTitle;
        string format;
        string rawFormat;
        /// <summary>
        /// -1 means not yet computed.
        /// </summary>
        int valueLength = -1;

        internal GS1ApplicationIdentifier(string applicationIdentifier, string content, string format, string name)
        {
            format = format.ToUpper();

            this.applicationIdentifier = applicationIdentifier;
            this.dataContent = content;
            this.dataTitle = name;
            this.rawFormat = format;
            itemsSet = Gs1Lookup.bma(format);
            this.format = GetFormat(format);
        }

        internal string GetRawIdentifier()
        {
            return rawFormat;
        }

        #region Properties

        /// <summary>
        /// Gets the application identifier.
        /// </summary>
        /// <value>The application identifier.</value>
        public string ApplicationIdentifier
        {
            get
            {
                return applicationIdentifier;
            }
        }
        /// <summary>
        /// Gets the data content of AI.
        /// </summary>
        /// <value>The data content of AI.</value>
        public string DataContent
        {
            get
            {
                return dataContent;
            }
        }
        /// <summary>
        /// Gets the data title of AI.
        /// </summary>
        /// <value>The data title of AI.</value>
        public string DataTitle
        {
            get
            {
                return dataTitle;
            }
        }
        /// <summary>
        /// Gets the format of values, which represents AI.
        /// </summary>
        /// <value>The format of values, which represents AI.</value>
        public string Format
        {
            get
            {
                return this.format;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the AI has variable-length value.
        /// </summary>
        /// <value>
        /// <b>True</b>, if the AI has variable-length value; otherwise <b>false</b>.
        /// </value>
        public bool IsVariableLength
        {
            get
            {
                // A prefixed last segment gives an upper bound on the length rather than a fixed
                // length.
                return itemsSet[itemsSet.Length - 1].HasPrefix();
            }
        }

        public bool IsContainsDecimalPoint
        {
            get
            {
                // True when the AI text is one shorter than the first segment's value and the last
                // segment is numeric, e.g. a 3-character AI whose first segment has value 4.
                return this.ApplicationIdentifier.Length == (itemsSet[0].GetValue() - 1) && itemsSet[itemsSet.Length - 1].StartsWithN();
            }
        }
        /// <summary>
        /// Gets the length of value.
        /// </summary>
        /// <value>The length of value.</value>
        public int ValueLength
        {
            get
            {
                // Cached on first use. Check-suffixed segments count their check digit, so value
                // segments 6 and "N13C" give 6 + 14 = 20.
                if (valueLength < 0)
                {
                    valueLength = 0;
                    for (int i = 1; i < itemsSet.Length; i++)
                        valueLength += itemsSet[i].GetValue();
                }

                return valueLength;
            }
        }
        /// <summary>
        /// Gets the length of the AI.
        /// </summary>
        /// <value>The length of the AI.</value>
        public int TotalLength
        {
            get
            {
                // One extra character holds the decimal digit count: 3 + 20 + 1 = 24.
                int res = ValueLength + ApplicationIdentifier.Length;
                if (IsContainsDecimalPoint)
                    res++;

                return res;
            }
        }
        #endregion

        #region Methods

        internal bool HasCheckDigitSegment()
        {
            for (int i = 0; i < itemsSet.Length; i++)
            {
                if (itemsSet[i].HasCheckSuffix())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Calculates the standard check digit.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns the standard check digit.</returns>
        public static int CalculateStandardCheckDigit(string value)
        {
            // stat is the weighted total, and sum counts positions from the right starting at 0.
            // Each digit is weighted 3 when GeometryHelper.IsEven reports that count even,
            // otherwise 1.
            int stat = 0;
            int sum = 0;
            for (int i = value.Length - 1; i >= 0; i--)
            {
                stat += GeometryHelper.DigitValue(value[i]) * (GeometryHelper.IsEven(sum) ? 3 : 1);
                sum++;
            }

            // Returns what reaches the next multiple of 10: a total of 57 gives 3, and 60 gives 0,
            // not 10.
            stat %= 10;
            if (stat == 0)
            {
                return 0;
            }

            return 10 - stat;
        }

        #endregion

        #region For Internal Use

        internal static bool IsNumeric(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] < '0' || str[i] > '9')
                {
                    return false;
                }
            }
            return true;
        }

        internal static bool IsValidCharacterSet(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (!Gs1CharacterSet.IsAllowed(str[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// N segments accept only the digits 0-9, and so does an empty string; others accept
        /// Gs1CharacterSet characters.
        /// </summary>
        internal static void ValidateSegment(string str, Gs1Segment it)
        {
            if (it.StartsWithN())
            {
                if (!IsNumeric(str))
                {
                    throw new ArgumentException(BlobTextReader.ReadText273());
                }
            }
            else
            {
                if (!IsValidCharacterSet(str))
                {
                    throw new ArgumentException(BlobTextReader.ReadText274());
                }
            }
        }

        /// <summary>
        /// Cuts segments 1 to n-2 as fixed-length slices off the front of val, then checks the
        /// remainder against the last segment. Each part goes through check-digit handling and
        /// validation before it is joined into result.
        /// </summary>
        internal void SplitValue(string val, out string decimalValue, out string result)
        {

            StringBuilder sb = new StringBuilder();
            int index;
            for (index = 1; index < itemsSet.Length - 1; index++)
            {
                int length = itemsSet[index].GetValue();

                if (val.Length < length)
                    throw new ArgumentException(string.Format(BlobTextReader.ReadText271(), length));

                string value = val.Substring(0, length);

                if (itemsSet[index].HasCheckSuffix())
                    value = ConvertStringWithDigit(value);

                ValidateSegment(value, itemsSet[index]);

                sb.Append(value);
                val = val.Substring(length);
            }

            Gs1Segment it = itemsSet[itemsSet.Length - 1];

            decimalValue = applicationIdentifier;

            // decimalValue gets the number of characters after the first ReadText270 separator,
            // e.g. 2 when two characters follow it, and every separator is removed; otherwise
            // BlobTextReader.Ҳ() is appended.
            if (this.IsContainsDecimalPoint)
            {

                if (val.Contains(BlobTextReader.ReadText270()))
                {
                    decimalValue += (val.Length - val.IndexOf(BlobTextReader.ReadText270()) - 1);
                    val = val.Replace(BlobTextReader.ReadText270(), "");
                }
                else
                    decimalValue += BlobTextReader.Ҳ();


            }


            // A prefixed last segment may be shorter than its value but not longer, and gets no
            // check-digit handling.
            if (it.HasPrefix())
            {
                if (val.Length > it.GetValue())
                    throw new ArgumentException(string.Format(BlobTextReader.ReadText272(), it.GetValue()));
            }
            else
            {
                // A fixed last segment must match exactly, with a trailing C counting as one
                // character, before its check digit is filled or checked.
                if (val.Length != it.GetValue())
                    throw new ArgumentException(string.Format(BlobTextReader.ReadText271(), it.GetValue()));

                if (it.HasCheckSuffix())
                    val = ConvertStringWithDigit(val);
            }

            ValidateSegment(val, it);

            sb.Append(val);

            result = sb.ToString();
        }

        internal string FormatDisplayValue(string str)
        {

            // Undoes SplitValue's digit count: "2001250" gives "0012", the separator, then "50"; a
            // count of 0 only drops the first character. A count beyond the remaining length makes
            // Insert throw.
            if (this.IsContainsDecimalPoint)
            {
                int i = Convert.ToInt32(str[0].ToString());
                str = str.Substring(1);
                if (i > 0)
                    str = str.Insert(str.Length - i, BlobTextReader.ReadText270());

                return str;

            }

            return str;
        }

        private string ConvertStringWithDigit(string str)
        {
            // A trailing C becomes the digit computed over the preceding characters, so "12345C"
            // turns into "12345" plus that digit. Otherwise the last character must already equal
            // it, or an ArgumentException reports the found digit, the expected digit and the
            // length.
            if (str[str.Length - 1] == 'C')
            {
                str = str.Substring(0, str.Length - 1);
                str += CalculateStandardCheckDigit(str);
            }
            else
            {
                int digit = CalculateStandardCheckDigit(str.Substring(0, str.Length - 1));
                if (str[str.Length - 1].ToString() != digit.ToString())
                    throw new ArgumentException(string.Format(BlobTextReader.ReadText269(), str[str.Length - 1], digit, str.Length));
            }

            return str;
        }

        private string GetFormat(string str)
        {
            // Takes the text after the first '+', or the whole string when there is none, since
            // IndexOf then gives -1: "N2+N6" gives "N6".
            return str.Substring(str.IndexOf('+') + 1);
        }


        #endregion
    }

    #endregion
}
