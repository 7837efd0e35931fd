/*
 * Builds an 8×8 integer coefficient table once, at type initialisation, together with its
 * transpose and 64 static copies of the entries. The copies let callers read each entry as a field
 * instead of indexing. The table comes from CreateBasisMatrix, the transpose is derived from it,
 * and each coefRC field is filled from row R, column C in row-major order. ScaleToFixed is a
 * separate instance helper that maps an integer through a fixed multiply, shift and offset.
 */
namespace ColorConversion
{
    internal partial class FastDctTables
    {
        private const double Scale = 512.0;
        /// <summary>
        /// Row-major table of 64 entries: entry (row, column) sits at index row*8+column.
        /// </summary>
        private static readonly int[] coefficients;
        /// <summary>
        /// Same entries with rows and columns swapped, filled by BuildTransposedTable.
        /// </summary>
        private static readonly int[] transposedCoefficients;
        /// <summary>
        /// Each coefRC field equals coefficients[R*8+C]. For example, coef37 is table[0x1f], which
        /// is 3*8+7 = 31.
        /// </summary>
        private static readonly int coef00;
        private static readonly int coef01;
        private static readonly int coef02;
        private static readonly int coef03;
        private static readonly int coef04;
        private static readonly int coef05;
        private static readonly int coef06;
        private static readonly int coef07;
        private static readonly int coef10;
        private static readonly int coef11;
        private static readonly int coef12;
        private static readonly int coef13;
        private static readonly int coef14;
        private static readonly int coef15;
        private static readonly int coef16;
        private static readonly int coef17;
        private static readonly int coef20;
        private static readonly int coef21;
        private static readonly int coef22;
        private static readonly int coef23;
        private static readonly int coef24;
        private static readonly int coef25;
        private static readonly int coef26;
        private static readonly int coef27;
        private static readonly int coef30;
        private static readonly int coef31;
        private static readonly int coef32;
        private static readonly int coef33;
        private static readonly int coef34;
        private static readonly int coef35;
        private static readonly int coef36;
        private static readonly int coef37;
        private static readonly int coef40;
        private static readonly int coef41;
        private static readonly int coef42;
        private static readonly int coef43;
        private static readonly int coef44;
        private static readonly int coef45;
        private static readonly int coef46;
        private static readonly int coef47;
        private static readonly int coef50;
        private static readonly int coef51;
        private static readonly int coef52;
        private static readonly int coef53;
        private static readonly int coef54;
        private static readonly int coef55;
        private static readonly int coef56;
        private static readonly int coef57;
        private static readonly int coef60;
        private static readonly int coef61;
        private static readonly int coef62;
        private static readonly int coef63;
        private static readonly int coef64;
        private static readonly int coef65;
        private static readonly int coef66;
        private static readonly int coef67;
        private static readonly int coef70;
        private static readonly int coef71;
        private static readonly int coef72;
        private static readonly int coef73;
        private static readonly int coef74;
        private static readonly int coef75;
        private static readonly int coef76;
        private static readonly int coef77;

        static FastDctTables()
        {
            // Order matters here: BuildTransposedTable reads the static coefficients field, so it
            // must run after this assignment or it would index a null array.
            coefficients = CreateBasisMatrix();
            transposedCoefficients = BuildTransposedTable();
            // The indices below mix hex and decimal literals but run without gaps from 0 to 63.
            int[] table = coefficients;
            coef00 = table[0];
            coef01 = table[1];
            coef02 = table[2];
            coef03 = table[3];
            coef04 = table[4];
            coef05 = table[5];
            coef06 = table[6];
            coef07 = table[7];
            coef10 = table[8];
            coef11 = table[9];
            coef12 = table[10];
            coef13 = table[11];
            coef14 = table[12];
            coef15 = table[13];
            coef16 = table[14];
            coef17 = table[15];
            coef20 = table[0x10];
            coef21 = table[0x11];
            coef22 = table[0x12];
            coef23 = table[0x13];
            coef24 = table[20];
            coef25 = table[0x15];
            coef26 = table[0x16];
            coef27 = table[0x17];
            coef30 = table[0x18];
            coef31 = table[0x19];
            coef32 = table[0x1a];
            coef33 = table[0x1b];
            coef34 = table[0x1c];
            coef35 = table[0x1d];
            coef36 = table[30];
            coef37 = table[0x1f];
            coef40 = table[0x20];
            coef41 = table[0x21];
            coef42 = table[0x22];
            coef43 = table[0x23];
            coef44 = table[0x24];
            coef45 = table[0x25];
            coef46 = table[0x26];
            coef47 = table[0x27];
            coef50 = table[40];
            coef51 = table[0x29];
            coef52 = table[0x2a];
            coef53 = table[0x2b];
            coef54 = table[0x2c];
            coef55 = table[0x2d];
            coef56 = table[0x2e];
            coef57 = table[0x2f];
            coef60 = table[0x30];
            coef61 = table[0x31];
            coef62 = table[50];
            coef63 = table[0x33];
            coef64 = table[0x34];
            coef65 = table[0x35];
            coef66 = table[0x36];
            coef67 = table[0x37];
            coef70 = table[0x38];
            coef71 = table[0x39];
            coef72 = table[0x3a];
            coef73 = table[0x3b];
            coef74 = table[60];
            coef75 = table[0x3d];
            coef76 = table[0x3e];
            coef77 = table[0x3f];
        }

        /// <summary>
        /// Multiplies by 32761, shifts right by 10 and adds 0x80000 (524288). For value 1024:
        /// 1024*32761 = 33,547,264, the shift gives 32761, and the result is 557,049. For -1:
        /// -32761 &gt;&gt; 10 is -32, because the arithmetic shift rounds toward negative infinity,
        /// giving 524,256. Inputs above 65,550 in magnitude push the product outside the int range.
        /// </summary>
        internal int ScaleToFixed(int value) => 
            (0x80000 + ((value * 32761) >> 10));

        private static int[] BuildTransposedTable()
        {
            // Copies entry (i, j) of coefficients to position (j, i). For i = 1, j = 2, index 10
            // is copied to index 17.
            int[] table = new int[0x40];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    table[(j << 3) + i] = coefficients[(i << 3) + j];
                }
            }
            return table;
        }
    }
}
