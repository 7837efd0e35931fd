/*
 * Decodes the packed bit stream of a patch-mesh shading into btg patch records. ReadPathData reads
 * the bit widths and the color component count from the shading dictionary and checks them and the
 * Decode array. It then reads patches one after another: a flag, then points, then colors, with
 * each raw value scaled into its Decode range. Every patch starts on a byte boundary.
 */
namespace App.Text
{
    using System.Drawing;
    using System.Collections.Generic;
    
    using Vintasoft.Imaging;
    
    using Vintasoft.Imaging.Pdf;
    using Vintasoft.Imaging.Pdf.BasicTypes;
    using Vintasoft.Imaging.Pdf.Tree;
    using Vintasoft.Imaging.Pdf.Tree.ShadingPatterns;
    
    internal abstract class TensorShadingPatternBase : PdfShadingPattern
    {
        private btg[] paths;

        protected abstract btg[] ReadTensorPathData();
        
        protected TensorShadingPatternBase(PdfDocument document, PdfBasicObject obj)
            : base(document, obj)
        {
        }

        /// <summary>
        /// Returns null, not a default range, when the key is absent, and ReadPathData then throws
        /// a FormatException.
        /// </summary>
        internal float[] Decode()
        {
            if (IsDictionaryContainsKey(StringTable.DecodeText319()))
                return GetDictionaryArray(StringTable.DecodeText319()).GetArray();

            return null;
        }
        
        /// <summary>
        /// Returns list of tensor-product patch for vertices directly from the stream data source.
        /// </summary>
        /// <param name="controlPointsCount">Number of control points.</param>
        protected btg[] ReadPathData(int controlPointsCount)
        {
            int bitsPerCoordinate = pvt();
            int bitsPerComponent = pvu();
            int bitsPerFlag = pvv();

            int componentCount;
            // A non-null pvx() means each color is a single value; otherwise each color has one
            // value per component of jvb()'s color space.
            if (pvx() != null)
                componentCount = 1;
            else
                componentCount = jvb().ColorComponentCount;

            // Each width must lie in 1..32. A zero or larger width stops parsing before the stream
            // is read.
            if (!IsValidBitWidth(bitsPerCoordinate) || !IsValidBitWidth(bitsPerComponent) || !IsValidBitWidth(bitsPerFlag))
                throw new System.FormatException("Invalid bit width in shading dictionary.");
            if (componentCount < 0)
                throw new System.FormatException("Invalid color component count in shading dictionary.");

            List<btg> pathData = new List<btg>();

            byte[] contentBytes = GetStream().Stream.GetBytes();
            BitReaderBase reader = BitReaderBase.Init(contentBytes, 0, contentBytes.Length, false);

            // This is the smallest patch in whole bytes, which is a nonzero-flag patch. For
            // example, with 16 points, an 8-bit flag, 16-bit coordinates, 8-bit components and
            // three components: (8 + 16*2*12 + 8*2*3) / 8 = 55.
            int dataSize = (bitsPerFlag + bitsPerCoordinate * 2 * (controlPointsCount - 4) + bitsPerComponent * 2 * componentCount) / 8;
            float[] decode = Decode();
            // Entries 0-3 give the x and y ranges, followed by one min/max pair for each color
            // component.
            if (decode == null || decode.Length < 4 + 2 * componentCount)
                throw new System.FormatException("Invalid Decode array in shading dictionary.");

            int shift = 0;
            while (shift + dataSize <= contentBytes.Length)
            {
                int flag = (int)reader.Read(bitsPerFlag);
                int pointsIndex, componentsIndex;
                // Flag 0 stores every control point and four colors. Any other flag stores four
                // fewer points and two colors.
                if (flag == 0)
                {
                    pointsIndex = controlPointsCount;
                    componentsIndex = 4;
                }
                else
                {
                    pointsIndex = controlPointsCount - 4;
                    componentsIndex = 2;
                }

                btg path = new btg(flag);
                pathData.Add(path);
                path.pwe(new PointF[pointsIndex]);

                int i;
                float x, y;
                for (i = 0; i < pointsIndex; i++)
                {
                    // Raw values span 0 to 2^bits and map linearly onto the Decode pair. The 1L
                    // shift allows 32-bit widths.
                    x = PdfValueNode.Interpolate((float)reader.Read(bitsPerCoordinate), 0, (float)(1L << bitsPerCoordinate), decode[0], decode[1]);
                    y = PdfValueNode.Interpolate((float)reader.Read(bitsPerCoordinate), 0, (float)(1L << bitsPerCoordinate), decode[2], decode[3]);
                    path.pwd()[i] = new PointF(x, y);
                }

                float[][] colorComponents = new float[componentsIndex][];
                path.pwf(colorComponents);
                int j, k;
                for (j = 0; j < componentsIndex; j++)
                {
                    colorComponents[j] = new float[componentCount];
                    for (k = 0; k < componentCount; k++)
                    {
                        colorComponents[j][k] = PdfValueNode.Interpolate((float)reader.Read(bitsPerComponent),
                            0, (float)(1 << bitsPerComponent), decode[4 + k * 2], decode[4 + k * 2 + 1]);
                    }
                }

                // calculate offset in bytes
                int bitsRead = bitsPerFlag + (bitsPerCoordinate * 2 * pointsIndex) + (bitsPerComponent * componentsIndex * componentCount);
                shift = shift + bitsRead / 8;
                // Each patch ends on a byte boundary: 101 bits advance shift by 13 and the reader
                // restarts there. After a whole-byte patch the reader simply continues.
                if (bitsRead % 8 != 0)
                {
                    shift++;
                    reader = BitReaderBase.Init(contentBytes, shift, contentBytes.Length, false);
                }
            }
            return pathData.ToArray();
        }

        private static bool IsValidBitWidth(int bits)
        {
            return bits > 0 && bits <= 32;
        }

        /// <summary>
        /// Sixteen entries hold each index from 0 to 15 exactly once, giving a fixed reordering of
        /// control points.
        /// </summary>
        protected static readonly int[] TensorControlPointIndexes = new int[]
            {
                3, 4, 5, 6, 2, 13, 14, 7, 1, 12, 15, 8, 0, 11, 10, 9
            };

        /// <summary>
        /// Swaps adjacent pairs: 0 with 1 and 2 with 3.
        /// </summary>
        internal static readonly int[] FlagPointOrder = new int[]
            {
                1, 0, 3, 2
            };
    }
}
