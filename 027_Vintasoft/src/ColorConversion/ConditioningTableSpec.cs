/*
 * Holds one table reference made of a class, an ID and an index, each stored as a byte.
 */
namespace ColorConversion
{
    internal class ConditioningTableSpec
    {
        private byte _tableClass;
        private byte _tableId;
        private byte _tableIndex;

        internal TableClass2 TableClass
        {
            get
            {
                // The cast does no range check, so a stored byte other than 0 or 1 comes back as
                // an unnamed TableClass2 value rather than DcTable or AcTable.
                return (TableClass2)_tableClass;
            }
            set
            {
                _tableClass = (byte)value;
            }
        }

        internal byte TableId
        {
            get
            {
                return _tableId;
            }
            set
            {
                _tableId = value;
            }
        }

        internal byte TableIndex
        {
            get
            {
                return _tableIndex;
            }
            set
            {
                _tableIndex = value;
            }
        }

        internal enum TableClass2 : byte
        {
            DcTable = 0,
            AcTable = 1,
        }
    }
}
