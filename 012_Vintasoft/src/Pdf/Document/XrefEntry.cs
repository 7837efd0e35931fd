/*
 * Holds one cross-reference entry of a PDF file: a byte offset, an object number, a generation and
 * an entry state. Equality and hashing use only the object number and generation, as reported by
 * the getters. Offset and state therefore don't affect matching in hash-based collections.
 */
namespace Pdf.Document {
    internal class XrefEntry {
        private long offset;
        
        private int objectNumber;
        
        private int generation;
        
        private PdfXrefEntryState type;
        
        /// <summary>
        /// Generation comes before object number in the parameter list; swapped arguments still
        /// compile because both are int.
        /// </summary>
        internal XrefEntry(long offset, int generation, int objectNumber, PdfXrefEntryState type) {
            this.offset = offset;
            this.objectNumber = objectNumber;
            this.generation = generation;
            this.type = type;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal long get_Offset() {
            return this.offset;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal void set_Offset(long value) {
            this.offset = value;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal int get_Offset32() {
            // A plain cast narrows the 64-bit offset; values up to int.MaxValue come back
            // unchanged.
            return ((int)(this.offset));
        }
        
        /// <summary>
        /// Compressed entries report 0, the generation of the object stream that holds them
        /// (PdfFileReader.ReadEntry opens that stream with it).
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        internal int get_ObjectNumber() {
            if ((this.type != PdfXrefEntryState.Compressed)) {
                return this.objectNumber;
            }
            return 0;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal int get_Generation() {
            return this.generation;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfXrefEntryState get_Type() {
            return this.type;
        }
        
        public override bool Equals(object obj) {
            if ((obj is XrefEntry)) {
                XrefEntry entry = ((XrefEntry)(obj));
                // Uses the getters rather than the fields, so two compressed entries with the same
                // generation are equal whatever object numbers they store.
                return ((entry.get_ObjectNumber() == this.get_ObjectNumber()) 
                            && (entry.get_Generation() == this.get_Generation()));
            }
            return false;
        }
        
        /// <summary>
        /// The hash comes from the object number and generation, the same fields Equals compares.
        /// </summary>
        public override int GetHashCode() {
            // Object 5, generation 0 gives 5 * 31 = 155; with generation 2 it gives 155 ^ 2 = 153.
            return ((this.get_ObjectNumber() * 31) ^ this.get_Generation());
        }
    }
}
