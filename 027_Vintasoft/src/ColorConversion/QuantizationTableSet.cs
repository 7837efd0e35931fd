/*
 * Keeps up to four quantization tables in slots chosen by each table's identifier; JpegInverseDct
 * reads slot 0 through QuantTable and slot 1 through ChromaQuantTable.
 */
namespace ColorConversion
{
    /// <summary>
    /// Holds up to four quantization tables.
    /// </summary>
    internal class QuantizationTableSet
    {
        #region Fields

        private QuantizationTable firstTable;

        private QuantizationTable secondTable;

        private QuantizationTable thirdTable;

        private QuantizationTable fourthTable;

        #endregion



        #region Constructors

        internal QuantizationTableSet()
        {
        }

        /// <summary>
        /// Takes the four slot references from source, which must not be null.
        /// </summary>
        internal QuantizationTableSet(QuantizationTableSet source)
        {
            firstTable = source.firstTable;
            secondTable = source.secondTable;
            thirdTable = source.thirdTable;
            fourthTable = source.fourthTable;
        }

        #endregion



        #region Properties

        /// <summary>
        /// The table stored under destination identifier 0.
        /// </summary>
        internal QuantizationTable QuantTable
        {
            get
            {
                return firstTable;
            }
        }

        /// <summary>
        /// The table stored under destination identifier 1.
        /// </summary>
        internal QuantizationTable ChromaQuantTable
        {
            get
            {
                return secondTable;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Stores the table in the slot given by its destination identifier.
        /// </summary>
        internal void SetTable(QuantizationTable table)
        {
            // Identifiers 0 to 3 pick a slot and replace whatever table it held; any other
            // identifier leaves the set unchanged. table must not be null, since GetTableId is
            // called on it.
            switch (table.GetTableId())
            {
                case 0:
                    firstTable = table;
                    return;

                case 1:
                    secondTable = table;
                    return;

                case 2:
                    thirdTable = table;
                    return;

                case 3:
                    fourthTable = table;
                    return;

                default:
                    return;
            }
        }

        #endregion
    }
}
