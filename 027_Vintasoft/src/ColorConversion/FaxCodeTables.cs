using BitStreams;

namespace ColorConversion
{
    /// <summary>
    /// The run-length codes of CCITT T.4 (fax): terminating codes for runs 0..63 and makeup codes
    /// indexed by run / 64 (1..40, index 0 unused), for white and black runs. Public: the CCITT
    /// fax decoding of Vintasoft.Imaging.Pdf reads them. The codes are those of Vintasoft.Twain's
    /// BitStreams.CodeTables (its Group 4 encoder), given here as BitCode.
    /// </summary>
    public sealed class FaxCodeTables
    {
        static FaxCodeTables _instance;

        public readonly BitCode[] WhiteTerminatingCodes;
        public readonly BitCode[] BlackTerminatingCodes;
        public readonly BitCode[] WhiteMakeupCodes;
        public readonly BitCode[] BlackMakeupCodes;

        FaxCodeTables()
        {
            CodeTables tables = CodeTables.getInstance();
            WhiteTerminatingCodes = ToCodes(tables.PASS_MODE_CODES_WHITE);
            BlackTerminatingCodes = ToCodes(tables.PASS_MODE_CODES_BLACK);
            WhiteMakeupCodes = ToCodes(tables.ADDITIONAL_MAKEUP_CODES_WHITE);
            BlackMakeupCodes = ToCodes(tables.ADDITIONAL_MAKEUP_CODES_BLACK);
        }

        public static FaxCodeTables GetInstance()
        {
            if (_instance == null)
                _instance = new FaxCodeTables();
            return _instance;
        }

        static BitCode[] ToCodes(TagValuePair[] pairs)
        {
            BitCode[] codes = new BitCode[pairs.Length];
            for (int i = 0; i < pairs.Length; i++)
                codes[i] = new BitCode(pairs[i].Tag, pairs[i].Value);
            return codes;
        }
    }
}
