using System;
using System.Text;
using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.GS1
{
    /// <summary>
    /// Encodes an array of instances of the
    /// <see cref="GS1ApplicationIdentifierValue"/> class to a string value and decodes
    /// the GS1 barcode value to an array of instances of the
    /// <see cref="GS1ApplicationIdentifierValue"/> class.
    /// </summary>
    public class GS1Codec
    {

        /// <summary>
        /// ASCII group separator that ends a variable-length field inside a GS1 value.
        /// </summary>
        internal const char GroupSeparator = '\u001D';

        internal static string GroupSeparatorString = GroupSeparator.ToString();

        string symbologyIdentifier;
        string symbologyFormat;
        string separator;
        string prefix;

        /// <summary>
        /// Initializes a new instance of the <see cref="GS1Codec"/> class.
        /// </summary>
        /// <param name="identifier">The symbology identifier.</param>
        /// <param name="format">The symbology format.</param>
        /// <param name="separator">The separator in the regular GS1
        /// representation.</param>
        /// <param name="prefix">The prefix in the regular GS1
        /// representation.</param>
        internal GS1Codec(string identifier, string format,
            string separator, string prefix)
        {
            this.symbologyIdentifier = identifier;
            this.symbologyFormat = format;
            this.separator = separator;
            this.prefix = prefix;
        }

        /// <summary>
        /// Gets the symbology identifier.
        /// </summary>
        public string SymbologyIdentifier
        {
            get
            {
                return symbologyIdentifier;
            }
        }

        /// <summary>
        /// Gets the symbology format.
        /// </summary>
        public string SymbologyFormat
        {
            get
            {
                return symbologyFormat;
            }
        }

        /// <summary>
        /// Gets the codec for GS1 barcode which has a symbology type - Data Matrix.
        /// </summary>
        public static GS1Codec GS1DataMatrix
        {
            get
            {
                return dataMatrixCodec;
            }
        }

        /// <summary>
        /// Gets the codec for GS1 barcode which has a symbology type - Code 128.
        /// </summary>
        public static GS1Codec GS1_128
        {
            get
            {
                return gs1_128Codec;
            }
        }

        /// <summary>
        /// Gets the codec for GS1 barcode which has a symbology type - Data Bar.
        /// </summary>
        public static GS1Codec GS1DataBar
        {
            get
            {
                return dataBarCodec;
            }
        }

        /// <summary>
        /// Gets the codec for GS1 barcode which has a symbology type - Aztec.
        /// </summary>
        public static GS1Codec GS1Aztec
        {
            get
            {
                return aztecCodec;
            }
        }

        /// <summary>
        /// Gets the codec for GS1 barcode which has a symbology type - QR Code.
        /// </summary>
        public static GS1Codec GS1QR
        {
            get
            {
                return qrCodec;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal string GetFieldSeparator()
        {
            return separator;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal string GetSymbologyPrefix()
        {
            return prefix;
        }


        /// <summary>
        /// Encodes an array of instances of the
        /// <see cref="GS1ApplicationIdentifierValue"/> class to a string value.
        /// </summary>
        /// <param name="applicationIdentifierValues">An array of instances of the
        /// <see cref="GS1ApplicationIdentifierValue"/> class.</param>
        /// <returns>A string value.</returns>
        public virtual string Encode(GS1ApplicationIdentifierValue[] applicationIdentifierValues)
        {
            // Output is the symbology prefix followed by each raw identifier and value in array
            // order.
            StringBuilder result = new StringBuilder();

            result.Append(GetSymbologyPrefix());

            for (int i = 0; i < applicationIdentifierValues.Length; i++)
            {
                result.Append(applicationIdentifierValues[i].GetRawValue());

                // check that the current index is lesser
                // than the last index of the array
                if (i < applicationIdentifierValues.Length - 1 &&
                    applicationIdentifierValues[i].ApplicationIdentifier.IsVariableLength)
                    result.Append(GetFieldSeparator());

            }
            return result.ToString();
        }

        /// <summary>
        /// Decodes the GS1 barcode value to an array of instances of the
        /// <see cref="GS1ApplicationIdentifierValue"/> class.
        /// </summary>
        /// <param name="barcodeValue">The GS1 barcode value.</param>
        /// <returns>An array of instances of the
        /// <see cref="GS1ApplicationIdentifierValue"/> class.</returns>
        public static GS1ApplicationIdentifierValue[] Decode(string barcodeValue)
        {
            // Values shorter than three characters give null rather than an empty array.
            if (barcodeValue.Length < 3)
                return null;

            // removing the symbology identifier from the barcode value
            if (barcodeValue.StartsWith(NonDataFlags.Fnc1.Name))
                barcodeValue = barcodeValue.Substring(NonDataFlags.Fnc1.Name.Length);
            else
                barcodeValue = barcodeValue.Substring(3);

            System.Collections.Generic.List<GS1ApplicationIdentifierValue> agiValues = new System.Collections.Generic.List<GS1ApplicationIdentifierValue>();

            // Stops when at most one character is left, so a single trailing character is never
            // parsed.
            while (barcodeValue.Length > 1)
            {
                GS1ApplicationIdentifier ai = GS1ApplicationIdentifiers.ParseApplicationIdentifier(barcodeValue);
                // Parsing ends at the first unrecognised identifier, and fields already read are
                // still returned.
                if (ai == null)
                    // application identifier is not found
                    // return the result gathered
                    break;

                // remove the application identifier from the barcode value
                barcodeValue = barcodeValue.Substring(ai.ApplicationIdentifier.Length);

                string value;
                if (ai.IsVariableLength)
                {
                    // ai is a variable length

                    // trying to find the separator
                    int index = barcodeValue.IndexOf(GroupSeparatorString);

                    if (index >= 0)
                    {
                        // separator is found
                        value = barcodeValue.Substring(0, index);
                        barcodeValue = barcodeValue.Substring(index + GroupSeparatorString.Length);
                    }
                    else
                    {
                        // separator is not found, exit from the loop
                        
                        barcodeValue = barcodeValue.Replace(App.Strings.BlobTextReader.TextAt9752Len2(), "");
                        // With no separator, the value takes the rest of the input after these two
                        // substrings are removed, ending the loop.
                        barcodeValue = barcodeValue.Replace(App.Strings.BlobTextReader.TextAt5738Len2(), "");

                        value = barcodeValue;
                        barcodeValue = "";
                    }
                }
                else
                {
                    // ai is a fixed length
                    int length = ai.ValueLength;
                    // Fields containing a decimal point take one more character than their nominal
                    // value length.
                    if (ai.IsContainsDecimalPoint)
                        length++;

                    // Substring throws if fewer than length characters remain, so a truncated
                    // fixed-length field raises an exception instead of yielding a partial value.
                    value = barcodeValue.Substring(0, length);
                    barcodeValue = barcodeValue.Substring(length);
                }

                agiValues.Add(GS1ApplicationIdentifierValue.CreateFromRaw(ai, value));
            }
            return agiValues.ToArray();
        }

        /// <summary>
        /// Returns the symbology format of a GS1 barcode value.
        /// </summary>
        /// <param name="barcodeValue">A GS1 barcode value.</param>
        /// <returns>The symbology format of the barcode value
        /// or <b>null</b> if the barcode value is not a GS1 barcode value.</returns>
        public static string GetSymbologyFormat(string barcodeValue)
        {
            string fnc1 = NonDataFlags.Fnc1.Name;
            // Input shorter than the Fnc1 name gives null; the three-character prefix read next
            // assumes that name is at least three characters long.
            if (barcodeValue.Length < fnc1.Length)
                return null;

            string symbologyIdentifier = barcodeValue.Substring(0, 3);
            // Known symbology identifiers are checked first, so a match returns its codec's format
            // before the Fnc1 test.
            if (GS1DataMatrix.SymbologyIdentifier == symbologyIdentifier)
                return GS1DataMatrix.SymbologyFormat;

            if (GS1_128.SymbologyIdentifier == symbologyIdentifier)
                return GS1_128.SymbologyFormat;

            if (GS1DataBar.SymbologyIdentifier == symbologyIdentifier)
                return GS1DataBar.SymbologyFormat;

            if (GS1Aztec.SymbologyIdentifier == symbologyIdentifier)
                return GS1Aztec.SymbologyFormat;

            if (GS1QR.SymbologyIdentifier == symbologyIdentifier)
                return GS1QR.SymbologyFormat;

            // Without a known identifier, a leading Fnc1 followed by a valid application
            // identifier still counts as a GS1 value.
            if (barcodeValue.Length > fnc1.Length &&
                barcodeValue.StartsWith(fnc1) &&
                GS1ApplicationIdentifiers.IsValidApplicationIdentifier(barcodeValue.Substring(fnc1.Length)))
                return App.Strings.BlobTextReader.TextAt240Len14();

            return null;
        }

        /// <summary>
        /// Each public property returns the codec stored in the field initialised here, so the
        /// class name on the right is what decides its behaviour.
        /// </summary>
        private static GS1Codec dataMatrixCodec = new App.Strings.Gs1Ean128Codec();
        private static GS1Codec gs1_128Codec = new App.Strings.Gs1Code128Codec();
        private static GS1Codec dataBarCodec = new App.Strings.Gs1DatabarCodec();
        private static GS1Codec aztecCodec = new App.Strings.Gs1QrCodec();
        private static GS1Codec qrCodec = new App.Strings.Gs1DataMatrixCodec();
    }
}
