namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a MicroPDF417 value that emulates Code-128 function.
    /// </summary>
    public class MicroPDF417AsCode128EmulationValueItem : NonDataFlagValueItem
    {

        #region Fields

        /// <summary>
        /// Default text, read once when the class is first used.
        /// </summary>
        internal static readonly string defaultText = App.Strings.BlobTextReader.ReadText303();

        private MicroPDF417AsCode128EmulationCodeword _codeword;

        /// <summary>
        /// One shared instance exists per codeword. Codeword 913 has none. These fields are created
        /// when the class is first used, after defaultText, because static initializers run in
        /// order.
        /// </summary>
        private static MicroPDF417AsCode128EmulationValueItem _codeword903value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword903);
        private static MicroPDF417AsCode128EmulationValueItem _codeword904value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword904);
        private static MicroPDF417AsCode128EmulationValueItem _codeword905value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword905);
        private static MicroPDF417AsCode128EmulationValueItem _codeword906value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword906);
        private static MicroPDF417AsCode128EmulationValueItem _codeword907value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword907);
        private static MicroPDF417AsCode128EmulationValueItem _codeword908value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword908);
        private static MicroPDF417AsCode128EmulationValueItem _codeword909value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword909);
        private static MicroPDF417AsCode128EmulationValueItem _codeword910value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword910);
        private static MicroPDF417AsCode128EmulationValueItem _codeword911value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword911);
        private static MicroPDF417AsCode128EmulationValueItem _codeword912value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword912);
        private static MicroPDF417AsCode128EmulationValueItem _codeword914value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword914);
        private static MicroPDF417AsCode128EmulationValueItem _codeword915value = new MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword.Codeword915);

        #endregion


        #region Constructors

        /// <summary>
        /// The name is the ReadText304 format applied to the codeword number, and the item is
        /// flagged by the base's boolean argument.
        /// </summary>
        private MicroPDF417AsCode128EmulationValueItem(MicroPDF417AsCode128EmulationCodeword codeword) :
            base(string.Format(App.Strings.BlobTextReader.ReadText304(), (int)codeword), true)
        {
            this._codeword = codeword;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value of MicroPDF417 barcode.
        /// </summary>
        /// <value>
        /// MicroPDF417 barcode.
        /// </value>
        public MicroPDF417AsCode128EmulationCodeword Codeword
        {
            // Each shared instance returns the codeword it was built with.
            get { return _codeword; }
        }
        #endregion

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-903 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-903 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword903
        {
            get
            {
                return _codeword903value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-904 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-904 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword904
        {
            get
            {
                return _codeword904value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-905 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-905 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword905
        {
            get
            {
                return _codeword905value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-906 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-906 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword906
        {
            get
            {
                return _codeword906value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-907 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-907 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword907
        {
            get
            {
                return _codeword907value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-908 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-908 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword908
        {
            get
            {
                return _codeword908value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-909 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-909 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword909
        {
            get
            {
                return _codeword909value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-910 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-910 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword910
        {
            get
            {
                return _codeword910value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-911 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-911 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword911
        {
            get
            {
                return _codeword911value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-912 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-912 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword912
        {
            get
            {
                return _codeword912value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-914 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-914 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword914
        {
            get
            {
                return _codeword914value;
            }
        }

        /// <summary>
        /// Gets a value that emulates MicroPDF417 Codeword-915 value of Code-128 symbology.
        /// </summary>
        /// <value>
        /// The value that emulates MicroPDF417 Codeword-915 value of Code-128 symbology.
        /// </value>
        public static MicroPDF417AsCode128EmulationValueItem Codeword915
        {
            get
            {
                return _codeword915value;
            }
        }
    }
}
