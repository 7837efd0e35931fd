namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Stores the collection of predefined flags that can be encoded in barcode.
    /// </summary>
    public sealed class NonDataFlags
    {

        /// <summary>
        /// Private constructor; all members are static, so no instance is ever created.
        /// </summary>
        private NonDataFlags()
        {
        }


        /// <summary>
        /// Gets the Fnc1 flag.
        /// </summary>
        public static NonDataFlagValueItem Fnc1
        {
            get { return fnc1; }
        }
        /// <summary>
        /// Gets the Fnc2 flag.
        /// </summary>
        public static NonDataFlagValueItem Fnc2
        {
            get { return fnc2; }
        }
        /// <summary>
        /// Gets the Fnc3 flag.
        /// </summary>
        public static NonDataFlagValueItem Fnc3
        {
            get { return fnc3; }
        }
        /// <summary>
        /// Gets the Fnc4 flag.
        /// </summary>
        public static NonDataFlagValueItem Fnc4
        {
            get { return fnc4; }
        }

        /// <summary>
        /// Gets the LinkageFlag.
        /// </summary>
        public static NonDataFlagValueItem LinkageFlag
        {
            get { return linkageFlag; }
        }

        /// <summary>
        /// Gets the EanUccLinkageFlag.
        /// </summary>
        public static NonDataFlagValueItem EanUccLinkageFlag
        {
            get { return eanUccLinkageFlag; }
        }


        /// <summary>
        /// Gets the reader programming.
        /// </summary>
        public static NonDataFlagValueItem ReaderProgramming
        {
            get { return readerProgramming; }
        }

        /// <summary>
        /// Gets the Data Matrix Macro char Post Magic 05.
        /// </summary>
        public static MacroCharacter Macro05
        {
            get { return macro05; }
        }

        /// <summary>
        /// Gets the Data Matrix Macro char Post Magic 06.
        /// </summary>
        public static MacroCharacter Macro06
        {
            get { return macro06; }
        }


        /// <summary>
        /// Creates the ECI character.
        /// </summary>
        /// <param name="eciAssignmentNumber"> The eci Assignment Number.</param>
        /// <returns> The <see cref="EciCharacterValueItem"/> object.</returns>
        public static EciCharacterValueItem CreateECICharacter(int eciAssignmentNumber)
        {
            return new EciCharacterValueItem(eciAssignmentNumber);
        }


        /// <summary>
        /// Creates the Data Matrix Structure Append character.
        /// </summary>
        /// <param name="symbolPosition">The symbol position.</param>
        /// <param name="symbolCount"> The symbol Count.</param>
        /// <param name="fileID"> The file ID value.</param>
        /// <returns> The <see cref="DataMatrixStructureAppendCharacter"/> object.</returns>
        public static DataMatrixStructureAppendCharacter CreateDataMatrixStructureAppendCharacter(int symbolPosition, int symbolCount, int fileID)
        {
            return new DataMatrixStructureAppendCharacter(symbolPosition, symbolCount, fileID);
        }


        /// <summary>
        /// Creates the Aztec Structure Append character.
        /// </summary>
        /// <param name="symbolPosition">The symbol position.</param>
        /// <param name="symbolCount"> The symbol Count.</param>
        /// <param name="messageID"> The Aztec message ID value.</param>
        /// <returns> The <see cref="AztecStructureAppendCharacter"/> object.</returns>
        public static AztecStructureAppendCharacter CreateAztecStructureAppendCharacter(int symbolPosition, int symbolCount, string messageID)
        {
            return new AztecStructureAppendCharacter(symbolPosition, symbolCount, messageID);
        }


        /// <summary>
        /// Creates the QR Structure Append character.
        /// </summary>
        /// <param name="symbolPosition">The symbol position.</param>
        /// <param name="symbolCount"> The symbol Count.</param>
        /// <param name="parityData"> The parity data Count.</param>
        /// <returns> The <see cref="QRStructureAppendCharacter"/> object.</returns>
        public static QRStructureAppendCharacter CreateQRStructureAppendCharacter(int symbolPosition, int symbolCount, byte parityData)
        {
            return new QRStructureAppendCharacter(symbolPosition, symbolCount, parityData);
        }


        /// <summary>
        /// Creates the MaxiCode Structure Append character.
        /// </summary>
        /// <param name="symbolPosition">The symbol position.</param>
        /// <param name="symbolCount"> The symbol count (symbol Count + 1 symbols in the structured package).</param>
        /// <returns> The <see cref="StructureAppendCharacter"/> object.</returns>
        public static StructureAppendCharacter CreateMaxiCodeStructureAppendCharacter(int symbolPosition, int symbolCount)
        {
            return new StructureAppendCharacter(symbolPosition, symbolCount);
        }

        /// <summary>
        /// These static instances are shared by every caller, so comparisons can use these same
        /// objects.
        /// </summary>
        private static NonDataFlagValueItem fnc1 = new NonDataFlagValueItem(App.Strings.BlobTextReader.ReadText266());
        private static NonDataFlagValueItem fnc2 = new NonDataFlagValueItem(App.Strings.BlobTextReader.TextAt17222Len12());
        private static NonDataFlagValueItem fnc3 = new NonDataFlagValueItem(App.Strings.BlobTextReader.TextAt19564Len12());
        private static NonDataFlagValueItem fnc4 = new NonDataFlagValueItem(App.Strings.BlobTextReader.TextAt24548Len12());
        private static NonDataFlagValueItem linkageFlag = new NonDataFlagValueItem(App.Strings.BlobTextReader.TextAt6012Len18());
        private static NonDataFlagValueItem eanUccLinkageFlag = new NonDataFlagValueItem(App.Strings.BlobTextReader.TextAt16092Len32());
        /// <summary>
        /// The second argument is passed only for the reader programming flag, setting it apart
        /// from the other function flags.
        /// </summary>
        private static NonDataFlagValueItem readerProgramming = new NonDataFlagValueItem(App.Strings.BlobTextReader.TextAt15576Len40(), true);
        /// <summary>
        /// Both macro characters stay null, so Macro05 and Macro06 always return null here.
        /// </summary>
        private static MacroCharacter macro05 = null;
        private static MacroCharacter macro06 = null;
    }
}
