/*
 * Runs an 8x8 integer inverse transform over a block of coefficients and prepares per-table
 * dequantization multipliers. The static constructor builds one shared integer matrix through
 * CreateCoefficients, then its transpose, then 64 named copies of its entries, all before any
 * instance exists. Each instance turns up to two quantization tables into 64 double multipliers
 * each, combining every table value with a pair of ScaleFactors. InverseDct works in two passes:
 * each input row is weighted against one matrix column, and the eight row sums are recombined with
 * the named entries, scaled down by 2^14 and offset by 32768. ScaleToSample applies a similar
 * scale and offset to a single value.
 */
using System;

namespace ColorConversion
{
    /// <summary>
    /// Integer inverse discrete cosine transform with quantization scaling.
    /// </summary>
    internal partial class JpegInverseDct
    {
        #region Constants

        private const int BlockSize = 8;

        private const double OutputScale = 2048d;

        #endregion



        #region Fields

        /// <summary>
        /// Eight factors indexed by row or column position; the instance constructor multiplies the
        /// row factor and the column factor into each table value, so a position whose row and
        /// column are each 0 or 4 uses factor 1 on both axes.
        /// </summary>
        private static readonly double[] ScaleFactors;

        /// <summary>
        /// Integer matrix in row-major order, with entry (r, c) at index r*8 + c;
        /// TransposedCoefficients and every Coef field are derived from it, so it has to be
        /// assigned first.
        /// </summary>
        private static readonly int[] Coefficients;

        /// <summary>
        /// Same entries as Coefficients with rows and columns swapped, so row k of this array holds
        /// column k of Coefficients and InverseDct reads one matrix column as eight consecutive
        /// ints.
        /// </summary>
        private static readonly int[] TransposedCoefficients;

        /// <summary>
        /// CoefRC holds Coefficients[R*8 + C], so Coef13 is c[11]; the second pass of InverseDct
        /// takes Coef0j through Coef7j, one matrix column, for output row j.
        /// </summary>
        private static readonly int Coef00;
        private static readonly int Coef01;
        private static readonly int Coef02;
        private static readonly int Coef03;
        private static readonly int Coef04;
        private static readonly int Coef05;
        private static readonly int Coef06;
        private static readonly int Coef07;
        private static readonly int Coef10;
        private static readonly int Coef11;
        private static readonly int Coef12;
        private static readonly int Coef13;
        private static readonly int Coef14;
        private static readonly int Coef15;
        private static readonly int Coef16;
        private static readonly int Coef17;
        private static readonly int Coef20;
        private static readonly int Coef21;
        private static readonly int Coef22;
        private static readonly int Coef23;
        private static readonly int Coef24;
        private static readonly int Coef25;
        private static readonly int Coef26;
        private static readonly int Coef27;
        private static readonly int Coef30;
        private static readonly int Coef31;
        private static readonly int Coef32;
        private static readonly int Coef33;
        private static readonly int Coef34;
        private static readonly int Coef35;
        private static readonly int Coef36;
        private static readonly int Coef37;
        private static readonly int Coef40;
        private static readonly int Coef41;
        private static readonly int Coef42;
        private static readonly int Coef43;
        private static readonly int Coef44;
        private static readonly int Coef45;
        private static readonly int Coef46;
        private static readonly int Coef47;
        private static readonly int Coef50;
        private static readonly int Coef51;
        private static readonly int Coef52;
        private static readonly int Coef53;
        private static readonly int Coef54;
        private static readonly int Coef55;
        private static readonly int Coef56;
        private static readonly int Coef57;
        private static readonly int Coef60;
        private static readonly int Coef61;
        private static readonly int Coef62;
        private static readonly int Coef63;
        private static readonly int Coef64;
        private static readonly int Coef65;
        private static readonly int Coef66;
        private static readonly int Coef67;
        private static readonly int Coef70;
        private static readonly int Coef71;
        private static readonly int Coef72;
        private static readonly int Coef73;
        private static readonly int Coef74;
        private static readonly int Coef75;
        private static readonly int Coef76;
        private static readonly int Coef77;

        private ushort[][] tables = new ushort[2][];

        /// <summary>
        /// One 64-entry multiplier array per table: slot 0 is built from QuantTable and slot 1 from
        /// ChromaQuantTable, and a slot stays null when its table is absent.
        /// </summary>
        private double[][] quantMultipliers = new double[2][];

        #endregion



        #region Constructors

        static JpegInverseDct()
        {
            // Order matters: Coefficients must be set before TransposeCoefficients runs and before
            // the Coef fields are copied, since both read it; the static constructor runs once,
            // before the type is first used.
            ScaleFactors = new double[] { 1d, 1.387039845, 1.306562965, 1.175875602, 1d, 0.785694958, 0.5411961, 0.275899379 };
            Coefficients = CreateCoefficients();
            TransposedCoefficients = TransposeCoefficients();
            int[] c = Coefficients;
            Coef00 = c[0];
            Coef01 = c[1];
            Coef02 = c[2];
            Coef03 = c[3];
            Coef04 = c[4];
            Coef05 = c[5];
            Coef06 = c[6];
            Coef07 = c[7];
            Coef10 = c[8];
            Coef11 = c[9];
            Coef12 = c[10];
            Coef13 = c[11];
            Coef14 = c[12];
            Coef15 = c[13];
            Coef16 = c[14];
            Coef17 = c[15];
            Coef20 = c[16];
            Coef21 = c[17];
            Coef22 = c[18];
            Coef23 = c[19];
            Coef24 = c[20];
            Coef25 = c[21];
            Coef26 = c[22];
            Coef27 = c[23];
            Coef30 = c[24];
            Coef31 = c[25];
            Coef32 = c[26];
            Coef33 = c[27];
            Coef34 = c[28];
            Coef35 = c[29];
            Coef36 = c[30];
            Coef37 = c[31];
            Coef40 = c[32];
            Coef41 = c[33];
            Coef42 = c[34];
            Coef43 = c[35];
            Coef44 = c[36];
            Coef45 = c[37];
            Coef46 = c[38];
            Coef47 = c[39];
            Coef50 = c[40];
            Coef51 = c[41];
            Coef52 = c[42];
            Coef53 = c[43];
            Coef54 = c[44];
            Coef55 = c[45];
            Coef56 = c[46];
            Coef57 = c[47];
            Coef60 = c[48];
            Coef61 = c[49];
            Coef62 = c[50];
            Coef63 = c[51];
            Coef64 = c[52];
            Coef65 = c[53];
            Coef66 = c[54];
            Coef67 = c[55];
            Coef70 = c[56];
            Coef71 = c[57];
            Coef72 = c[58];
            Coef73 = c[59];
            Coef74 = c[60];
            Coef75 = c[61];
            Coef76 = c[62];
            Coef77 = c[63];
        }

        /// <summary>
        /// quantizationTables must be non-null because its properties are read directly; the
        /// two-slot arrays from the field initializers already exist when this body runs.
        /// </summary>
        internal JpegInverseDct(QuantizationTableSet quantizationTables)
            : this()
        {
            int index;
            if (quantizationTables.QuantTable != null)
            {
                ushort[] values = quantizationTables.QuantTable.GetValues();
                double[] multipliers = new double[64];
                index = 0;
                // index runs 0..63 as row*8 + column while the table value is fetched through
                // JpegTables.ZigZagOrder[index]; each multiplier is 1 / (value * ScaleFactors[row]
                // * ScaleFactors[column] * 8), rounded to 15 decimals. Example: a value of 16 at
                // row 0, column 0 gives 1 / (16 * 1 * 1 * 8) = 0.0078125. A value of 0 makes the
                // double division give infinity instead of throwing.
                for (int row = 0; row < 8; row++)
                {
                    for (int column = 0; column < 8; column++)
                    {
                        multipliers[index] = Math.Round(
                            1d / (values[JpegTables.ZigZagOrder[index]] * ScaleFactors[row] * ScaleFactors[column] * 8d), 15);
                        index++;
                    }
                }
                quantMultipliers[0] = multipliers;
            }
            if (quantizationTables.ChromaQuantTable != null)
            {
                ushort[] values = quantizationTables.ChromaQuantTable.GetValues();
                double[] multipliers = new double[64];
                index = 0;
                // Same computation as for the first table, with the results stored in slot 1.
                for (int row = 0; row < 8; row++)
                {
                    for (int column = 0; column < 8; column++)
                    {
                        multipliers[index] = Math.Round(
                            1d / (values[JpegTables.ZigZagOrder[index]] * ScaleFactors[row] * ScaleFactors[column] * 8d), 15);
                        index++;
                    }
                }
                quantMultipliers[1] = multipliers;
            }
        }

        internal JpegInverseDct()
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Transforms an 8x8 block of coefficients to samples.
        /// </summary>
        internal void InverseDct(int[] coefficients, int[] samples)
        {
            // Both arrays must hold at least 64 ints, and every product and sum here is 32-bit int
            // arithmetic; each pass of the loop produces one output column, all eight of its rows.
            int offset = 0;
            for (int column = 0; column < 8; column++, offset += 8)
            {
                // wk is TransposedCoefficients[column*8 + k], which equals Coefficients[k*8 +
                // column], one entry from matrix column "column".
                int w1 = TransposedCoefficients[offset + 1];
                int w2 = TransposedCoefficients[offset + 2];
                int w3 = TransposedCoefficients[offset + 3];
                int w4 = TransposedCoefficients[offset + 4];
                int w5 = TransposedCoefficients[offset + 5];
                int w6 = TransposedCoefficients[offset + 6];
                int w7 = TransposedCoefficients[offset + 7];

                // rowR sums coefficients[r*8 + k] * wk over k = 1..7, plus coefficients[r*8] times
                // the constant 724, which is used in place of the k = 0 matrix entry.
                int row0 = coefficients[0] * 724 + coefficients[1] * w1 + coefficients[2] * w2 + coefficients[3] * w3
                    + coefficients[4] * w4 + coefficients[5] * w5 + coefficients[6] * w6 + coefficients[7] * w7;
                int row1 = coefficients[8] * 724 + coefficients[9] * w1 + coefficients[10] * w2 + coefficients[11] * w3
                    + coefficients[12] * w4 + coefficients[13] * w5 + coefficients[14] * w6 + coefficients[15] * w7;
                int row2 = coefficients[16] * 724 + coefficients[17] * w1 + coefficients[18] * w2 + coefficients[19] * w3
                    + coefficients[20] * w4 + coefficients[21] * w5 + coefficients[22] * w6 + coefficients[23] * w7;
                int row3 = coefficients[24] * 724 + coefficients[25] * w1 + coefficients[26] * w2 + coefficients[27] * w3
                    + coefficients[28] * w4 + coefficients[29] * w5 + coefficients[30] * w6 + coefficients[31] * w7;
                int row4 = coefficients[32] * 724 + coefficients[33] * w1 + coefficients[34] * w2 + coefficients[35] * w3
                    + coefficients[36] * w4 + coefficients[37] * w5 + coefficients[38] * w6 + coefficients[39] * w7;
                int row5 = coefficients[40] * 724 + coefficients[41] * w1 + coefficients[42] * w2 + coefficients[43] * w3
                    + coefficients[44] * w4 + coefficients[45] * w5 + coefficients[46] * w6 + coefficients[47] * w7;
                int row6 = coefficients[48] * 724 + coefficients[49] * w1 + coefficients[50] * w2 + coefficients[51] * w3
                    + coefficients[52] * w4 + coefficients[53] * w5 + coefficients[54] * w6 + coefficients[55] * w7;
                int row7 = coefficients[56] * 724 + coefficients[57] * w1 + coefficients[58] * w2 + coefficients[59] * w3
                    + coefficients[60] * w4 + coefficients[61] * w5 + coefficients[62] * w6 + coefficients[63] * w7;

                // Output (row j, column) = 32768 + ((sum over r of Coefficients[r*8 + j] * rowR)
                // >> 14). The arithmetic shift rounds toward negative infinity, so a sum of -1
                // gives 32767 and 16384 gives 32769; an all-zero input yields 32768 in all 64
                // samples.
                samples[column] = 32768 + ((Coef00 * row0 + Coef10 * row1 + Coef20 * row2 + Coef30 * row3
                    + Coef40 * row4 + Coef50 * row5 + Coef60 * row6 + Coef70 * row7) >> 14);
                samples[8 + column] = 32768 + ((Coef01 * row0 + Coef11 * row1 + Coef21 * row2 + Coef31 * row3
                    + Coef41 * row4 + Coef51 * row5 + Coef61 * row6 + Coef71 * row7) >> 14);
                samples[16 + column] = 32768 + ((Coef02 * row0 + Coef12 * row1 + Coef22 * row2 + Coef32 * row3
                    + Coef42 * row4 + Coef52 * row5 + Coef62 * row6 + Coef72 * row7) >> 14);
                samples[24 + column] = 32768 + ((Coef03 * row0 + Coef13 * row1 + Coef23 * row2 + Coef33 * row3
                    + Coef43 * row4 + Coef53 * row5 + Coef63 * row6 + Coef73 * row7) >> 14);
                samples[32 + column] = 32768 + ((Coef04 * row0 + Coef14 * row1 + Coef24 * row2 + Coef34 * row3
                    + Coef44 * row4 + Coef54 * row5 + Coef64 * row6 + Coef74 * row7) >> 14);
                samples[40 + column] = 32768 + ((Coef05 * row0 + Coef15 * row1 + Coef25 * row2 + Coef35 * row3
                    + Coef45 * row4 + Coef55 * row5 + Coef65 * row6 + Coef75 * row7) >> 14);
                samples[48 + column] = 32768 + ((Coef06 * row0 + Coef16 * row1 + Coef26 * row2 + Coef36 * row3
                    + Coef46 * row4 + Coef56 * row5 + Coef66 * row6 + Coef76 * row7) >> 14);
                samples[56 + column] = 32768 + ((Coef07 * row0 + Coef17 * row1 + Coef27 * row2 + Coef37 * row3
                    + Coef47 * row4 + Coef57 * row5 + Coef67 * row6 + Coef77 * row7) >> 14);
            }
        }

        /// <summary>
        /// Scales a value to the sample range.
        /// </summary>
        internal int ScaleToSample(int value)
        {
            // The multiply happens before the shift, and 524176 is 32 * 16384 - 112, so one unit
            // maps to just under 32 steps: 1 gives 31 + 32768 = 32799, -1 gives -32 + 32768 =
            // 32736 and 0 gives 32768. The int product stays in range only for values from -4096
            // to 4096.
            return (value * 524176 >> 14) + 32768;
        }

        /// <summary>
        /// Returns the transposed coefficient matrix.
        /// </summary>
        private static int[] TransposeCoefficients()
        {
            // Entry (row, column) of Coefficients goes to (column, row): index row*8 + column
            // moves to column*8 + row, so c[1] lands at 8 while the diagonal stays put. It reads
            // the static Coefficients field, so it can only run after that field is set.
            int[] result = new int[64];
            for (int row = 0; row < 8; row++)
            {
                for (int column = 0; column < 8; column++)
                    result[(column << 3) + row] = Coefficients[(row << 3) + column];
            }
            return result;
        }

        #endregion
    }
}
