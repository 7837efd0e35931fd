/*
 * Holds up to four DC and four AC Huffman tables, each addressed by table id. LoadTable builds a
 * HuffmanTable from a parsed table segment and stores it in the slot given by its class and id,
 * replacing any table already there. The getters and GetTable hand out those references. The copy
 * constructor makes a new set that shares the same table objects.
 */
namespace ColorConversion
{
    using System.Runtime.CompilerServices;

    internal partial class HuffmanTableSet
    {
        private HuffmanTable dcTable0;
        private HuffmanTable dcTable1;
        private HuffmanTable dcTable2;
        private HuffmanTable dcTable3;
        private HuffmanTable acTable0;
        private HuffmanTable acTable1;
        private HuffmanTable acTable2;
        private HuffmanTable acTable3;

        internal HuffmanTableSet()
        {
        }

        internal HuffmanTableSet(HuffmanTableSet other)
        {
            // Only references are copied, so both sets point at the same HuffmanTable instances
            // until either one loads a new table into a slot.
            this.dcTable0 = other.dcTable0;
            this.dcTable1 = other.dcTable1;
            this.dcTable2 = other.dcTable2;
            this.dcTable3 = other.dcTable3;
            this.acTable0 = other.acTable0;
            this.acTable1 = other.acTable1;
            this.acTable2 = other.acTable2;
            this.acTable3 = other.acTable3;
        }

        [SpecialName]
        internal HuffmanTable GetDcTable1() =>
            this.dcTable1;

        [SpecialName]
        internal HuffmanTable GetAcTable1() =>
            this.acTable1;

        [SpecialName]
        internal HuffmanTable GetAcTable2() =>
            this.acTable2;

        [SpecialName]
        internal HuffmanTable GetAcTable3() =>
            this.acTable3;

        /// <summary>
        /// Ids 0 to 3 map only to the AC slots; any other id returns null, and so does an empty
        /// slot.
        /// </summary>
        internal HuffmanTable GetTable(int tableId)
        {
            switch (tableId)
            {
                case 0:
                    return this.GetAcTable0();
                case 1:
                    return this.GetAcTable1();
                case 2:
                    return this.GetAcTable2();
                case 3:
                    return this.GetAcTable3();
                default:
                    return null;
            }
        }

        internal void LoadTable(SegmentReader table)
        {
            // hasValues is true when the segment carries code values, and it is passed on to every
            // HuffmanTable built below.
            bool hasValues = table.GetCodeValues() != null;
            // Class 0 selects the DC slots; any other class value falls through to the AC slots.
            if (table.GetTableClass() == 0)
            {
                switch (table.GetTableId())
                {
                    case 0:
                        this.dcTable0 = new HuffmanTable(table, hasValues, true);
                        return;
                    case 1:
                        this.dcTable1 = new HuffmanTable(table, hasValues, true);
                        return;
                    case 2:
                        this.dcTable2 = new HuffmanTable(table, hasValues, true);
                        return;
                    case 3:
                        this.dcTable3 = new HuffmanTable(table, hasValues, true);
                        return;
                    // An id outside 0–3 is ignored without error, leaving every slot unchanged.
                    default:
                        return;
                }
            }
            switch (table.GetTableId())
            {
                case 0:
                    this.acTable0 = new HuffmanTable(table, hasValues, true);
                    return;
                case 1:
                    this.acTable1 = new HuffmanTable(table, hasValues, true);
                    return;
                case 2:
                    this.acTable2 = new HuffmanTable(table, hasValues, true);
                    return;
                case 3:
                    this.acTable3 = new HuffmanTable(table, hasValues, true);
                    return;
                default:
                    return;
            }
        }
    }
}
