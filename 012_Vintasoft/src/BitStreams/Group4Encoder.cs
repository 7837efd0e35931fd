using System;
using System.IO;

namespace BitStreams
{
    /// <summary>
    /// Defines the methods for compressing images with CCITT Group 4 coding.
    /// </summary>
    internal sealed class Group4Encoder
    {
        #region Constants

        /// <summary>
        /// Index of the makeup code for the longest run length.
        /// </summary>
        const byte MAX_MAKEUP_CODE_INDEX = 40;

        /// <summary>
        /// Run lengths of at least this value are emitted as repeats of the longest makeup code.
        /// </summary>
        const int MAX_RUN_LENGTH = 2560;

        /// <summary>
        /// Bit mask of the terminating code part of a run length.
        /// </summary>
        internal static byte ShortRunMask = 63;

        /// <summary>
        /// pass mode code (0001)
        /// </summary>
        static readonly TagValuePair passModeCode = new TagValuePair(4, 1u);

        /// <summary>
        /// horizontal mode code (001)
        /// </summary>
        static readonly TagValuePair horizontalModeCode = new TagValuePair(3, 1u);

        /// <summary>
        /// Vertical mode codes
        /// </summary>
        static readonly TagValuePair[] vertical = {
                new TagValuePair(7, 2u),
                new TagValuePair(6, 2u),
                new TagValuePair(3, 2u),
                new TagValuePair(1, 1u),
                new TagValuePair(3, 3u),
                new TagValuePair(6, 3u),
                new TagValuePair(7, 3u)
	        };

        /// <summary>
        /// The table for determining the number of trailing 0s in a byte (undefined for 0)
        /// </summary>
        static int[] trailing0sTable;

        /// <summary>
        /// Masks of the bits starting at each position in a byte
        /// </summary>
        static readonly byte[] bitMask = { 0xFF, 0x7F, 0x3F, 0x1F, 0x0F, 0x07, 0x03, 0x01 };

        /// <summary>
        /// EOL
        /// </summary>
        static readonly TagValuePair eolCode = new TagValuePair(12, 1u);

        #endregion



        #region Fields

        /// <summary>
        /// Values of the single bits in a byte
        /// </summary>
        readonly byte[] bitValues = { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };

        /// <summary>
        /// Image width
        /// </summary>
        int width;

        /// <summary>
        /// Set to 1 on a white pixel, 0 on a black pixel
        /// </summary>
        byte whitePixel;

        /// <summary>
        /// Set to 0 on a white pixel, 1 on a black pixel
        /// </summary>
        byte blackPixel;

        /// <summary>
        /// The filtered output
        /// </summary>
        BitStreamWriter writer;

        /// <summary>
        /// The image data
        /// </summary>
        ScanlineBuffer reader;

        /// <summary>
        /// Terminating and makeup code tables indexed by pixel bit value, so the tables follow the
        /// mask polarity given to Encode.
        /// </summary>
        TagValuePair[][] passMode;
        TagValuePair[][] addPassMode;

        #endregion



        #region Constructor

        /// <summary>
        /// Inits the table.
        /// </summary>
        static Group4Encoder()
        {
            // Fills a table mapping each byte to the position, counted from the most significant
            // bit, of its highest set bit; for example 0x80 gives 0, 0x10 gives 3, 0x01 gives 7.
            int tt = 0xff, it = 0x80;
            int usedBit = 0;

            trailing0sTable = new int[256];
            while (it > 0)
            {
                for (int j = it; j <= tt; ++j)
                    trailing0sTable[j] = usedBit;


                tt = it - 1;
                it /= 2;
                ++usedBit;
            }
            // Zero has no set bit; -1 tells findBlackRun to keep searching.
            trailing0sTable[0] = -1;
        }

        internal Group4Encoder()
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Compress an image with CCITT Group 4 coding.
        /// Compression result will be written to given stream.
        /// </summary>
        /// <param name="imageWidth">Image width.</param>
        /// <param name="imageHeight">Image height.</param>
        /// <param name="bpc">Bits per component.</param>
        /// <param name="imageMask">Image mask (black and white images - (bpc == 1)).
        /// <para>If it is '0', then '0' bit associated with black color;</para>
        /// <para>otherwise, '0' bit associated with white color.</para>
        /// </param>
        /// <param name="imageData">The image data.</param>
        /// <param name="writer">The stream where will be written result of compression.</param>
        internal void Encode(int imageWidth, int imageHeight, int bpc, byte[] imageMask, byte[] imageData, Stream writer)
        {
            // Only 1 bit images of nonzero size can be encoded; the first palette byte is read, so
            // the palette must not be empty.
            if (bpc != 1) 
                throw new ArgumentException();
            if (imageWidth == 0) 
                throw new ArgumentException();
            if (imageHeight == 0) 
                throw new ArgumentException();

            // The first palette entry decides polarity: if it is zero (black), a 0 bit is black.
            // whitePixel then holds the bit value of black pixels and blackPixel that of white
            // pixels, with which every row starts, so the code tables are indexed the same way.
            this.whitePixel = (byte) ((imageMask[0] == 0) ? 0 : 1);
            this.blackPixel = (byte) ((imageMask[0] == 0) ? 1 : 0);
  

            passMode = new TagValuePair[2][];
            addPassMode = new TagValuePair[2][];
            passMode[whitePixel] = CodeTables.getInstance().PASS_MODE_CODES_BLACK;
            passMode[blackPixel] = CodeTables.getInstance().PASS_MODE_CODES_WHITE;
            addPassMode[whitePixel] = CodeTables.getInstance().ADDITIONAL_MAKEUP_CODES_BLACK;
            addPassMode[blackPixel] = CodeTables.getInstance().ADDITIONAL_MAKEUP_CODES_WHITE;

            width = imageWidth;
            this.writer = new BitStreamWriter(writer);

            reader = null;
            try
            {
                reader = new ScanlineBuffer(imageWidth, imageHeight, bpc, imageData);
                CompressCCITT();
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            // Closing flushes any partly filled final byte of the bit writer.
            this.writer.Close();
        }

        /// <summary>
        /// Compress image.
        /// </summary>
        void CompressCCITT()
        {
            // Two row buffers alternate as current and reference rows.
            int rows = reader.RowCount;
            byte[] lastRow = reader.Line;

            // the reference row above the first row is white
            if (blackPixel != 0)
            {
                // With 0 as white, the imaginary white reference row is all 1 bits.
                for (int j = 0; j < lastRow.Length; j++)
                    lastRow[j] = 0xFF;
            }


            byte[] cRow = reader.Line;
            for (int i = 0; i < rows; i++)
            {
                reader.GetRow(cRow);
                writeRow(cRow, lastRow);

                // swap pointers - instead of copying the whole array, just switch references
                byte[] t = cRow;
                cRow = lastRow;
                lastRow = t;
            }

            //end of facsimile block
            writer.Write(eolCode);
            writer.Write(eolCode);
        }

        /// <summary>
        /// Compresses a row of bits according to the CCITT Group 4 encoding method,
        /// using the previous row as reference.
        /// </summary>
        /// <param name="bits">The row of bits to be compressed.</param>
        /// <param name="prevBits">The previous row in the image.</param>
        void writeRow(byte[] bits, byte[] prevBits)
        {
            // Coding follows the Group 4 scheme: a0 is the current position, a1 and a2 the next
            // changes in this row, and b1 and b2 the changes in the reference row.
            int a0 = 0;
            int a1;
            int a2;
            int b1;
            int b2;

            // the color of the run that starts at a0
            int color = blackPixel;

            // the bit value of the pixels in the run that starts at a0
            bool currentBit = blackPixel == 1;
            bool referenceBit;
            int nColumns = width;

            a1 = findBlackRun(bits, 0, !currentBit);
            b1 = findBlackRun(prevBits, 0, !currentBit);
            if (b1 == nColumns)
                b2 = nColumns;
            else
                b2 = findNextBlackRunEx(prevBits, b1 + 1, currentBit);

            while (true)
            {
                // When the reference run ends before a1, pass mode moves a0 to b2 without changing
                // color.
                if (b2 < a1)
                {
                    writePassMode();
                    a0 = b2;
                }
                else
                {
                    int delta = a1 - b1;
                    // Vertical mode covers only offsets from -3 to 3; the seven codes are indexed
                    // by delta plus 3.
                    if (delta > -4 && delta < 4)
                    {
                        // a1 is close to b1, so use vertical encoding
                        writeVerticalMode(delta);

                        // if we finished encoding a row, exit the loop
                        if (a1 == nColumns)
                            return;

                        a0 = a1;

                        // the next run has the other color
                        color ^= 1;
                        currentBit = !currentBit;
                    }
                    else
                    {
                        // otherwise use horizontal encoding
                        if (a1 == width)
                            a2 = a1;
                        else
                            a2 = findNextBlackRunEx(bits, a1 + 1, currentBit);

                        writeHorizontalMode(a0, a1, a2, color);

                        // if we finished encoding a row, exit the loop
                        if (a2 == width)
                            return;
                        a0 = a2;
                    }

                    a1 = findNextBlackRunEx(bits, a0 + 1, !currentBit);
                }

                // find the transitions in the reference row to the right of a0
                referenceBit = isWhite(prevBits, a0);
                // Two searches are needed so that b1 is a change to the opposite color of a0 that
                // lies right of a0.
                b1 = findNextBlackRunEx(prevBits, a0 + 1, !referenceBit);
                b1 = findNextBlackRunEx(prevBits, b1, !currentBit);
                if (b1 == nColumns)
                    b2 = nColumns;
                else
                    b2 = findNextBlackRunEx(prevBits, b1 + 1, currentBit);
            }
        }

        /// <summary>
        /// Writes out the horizontal mode code of a run length of the specified color.
        /// </summary>
        /// <param name="color">The color of the run length to be encoding.</param>
        /// <param name="runLength">The length of the run.</param>
        void writeCodeFromTable(int color, int runLength)
        {
            // For example, a run of 3000 writes the longest makeup code once, then makeup code 440
            // >> 6 = 6, then terminating code 440 & 63 = 56.
            while (runLength >= MAX_RUN_LENGTH)
            {
                writer.Write(addPassMode[color][MAX_MAKEUP_CODE_INDEX]);
                runLength -= MAX_RUN_LENGTH;
            }
            if (runLength > 63)
            {
                writer.Write(addPassMode[color][runLength >> 6]);
                runLength &= ShortRunMask;    // Bit mask the Terminating Code
            }
            writer.Write(passMode[color][runLength]);
        }

        /// <summary>
        /// Returns true if the indexed bit is set.
        /// </summary>
        /// <param name="data">Tested data.</param>
        /// <param name="index">Tested bit index.</param>
        /// <returns>True if the indexed bit is set.</returns>
        bool isWhite(byte[] data, int index)
        {
            // Reads bits from the most significant bit first; the name only holds when 1 means
            // white.
            return (data[index >> 3] & bitValues[index & 7]) != 0;
        }

        /// <summary>
        /// Returns the index of the first bit in 'data' starting at 'index'
        /// that doesn't match the state of the bit at 'index', clamped to the image width.
        /// </summary>
        /// <param name="data">
        /// A byte array containing the row of bits to check.
        /// </param>
        /// <param name="index">
        /// An int indicating the the index to begin searching from.
        /// </param>
        /// <param name="white">
        /// If it is true, searches for a set bit;
        /// otherwise, searches for a cleared bit.
        /// </param>
        int findNextBlackRunEx(byte[] data, int index, bool white)
        {
            // clamp the index so that we don't look beyond the end of the line for transitions.
            if (index >= width)
                return width;

            return findBlackRun(data, index, white);
        }

        /// <summary>
        /// Returns index of first searched bit in tested data.
        /// </summary>
        /// <param name="data">Tested data.</param>
        /// <param name="index">Index of first bit for searching.</param>
        /// <param name="inversionMode">
        /// If it is true, searches for a set bit;
        /// otherwise, searches for a cleared bit.
        /// </param>
        /// <returns>Index of first searched bit in tested data</returns>
        int findBlackRun(byte[] data, int index, bool inversionMode)
        {
            // the code is a bit verbose due to optimization - look for runs of whole bytes first, then try to get more granular
            int r;
            if (inversionMode)
            {
                // Masks off bits left of the start, so a set bit before the index is ignored.
                r = trailing0sTable[data[index >> 3] & bitMask[index & 7]];
                if (r != -1)
                {
                    // Clearing the low three bits gives the start of the byte, then the bit
                    // position inside it is added.
                    index = (index & -8) | r;
                    if (index >= width)
                        return width;
                    return index;
                }

                // Skips whole bytes with no set bit; the width check stops the scan before reading
                // past the row.
                do
                    index += 8;
                while (index < width && data[index >> 3] == 0);

                // align the index to a byte boundary and clamp it
                index = index & -8;
                if (index >= width)
                    return width;

                r = trailing0sTable[data[index >> 3]];
            }
            else
            {
                // Searches for a cleared bit by inverting the byte and reusing the same table.
                r = trailing0sTable[(data[index >> 3] ^ 0xFF) & bitMask[index & 7]];
                if (r != -1)
                {
                    index = (index & -8) | r;
                    if (index >= width)
                        return width;
                    return index;
                }

                do
                    index += 8;
                while (index < width && data[index >> 3] == 0xFF);

                // align the index to a byte boundary and clamp it
                index = index & -8;
                if (index >= width)
                    return width;

                r = trailing0sTable[data[index >> 3] ^ 0xFF];
            }

            // A byte with no match can remain only at the row end, so the width is returned.
            if (r == -1)
                return width;

            index = index | r;
            if (index >= width)
                return width;

            return index;
        }

        /// <summary>
        /// Writes out the pass mode code.
        /// </summary>
        void writePassMode()
        {
            writer.Write(passModeCode);
        }

        /// <summary>
        /// Writes out the vertical mode code.
        /// </summary>
        /// <param name="delta">The distance between a1 and b1.</param>
        void writeVerticalMode(int delta)
        {
            // Delta must be between -3 and 3; the caller checks this.
            writer.Write(vertical[delta + 3]);
        }

        /// <summary>
        /// Writes out the horizontal mode code and the lengths of two runs
        /// starting with a specific color.
        /// </summary>
        /// <param name="a0">The start of the first run.</param>
        /// <param name="a1">The end of the first run.</param>
        /// <param name="a2">The end of the second run.</param>
        /// <param name="color">The color to start the horizontal mode run encoding with.</param>
        void writeHorizontalMode(int a0, int a1, int a2, int color)
        {
            writer.Write(horizontalModeCode);

            // The first run has the color at a0, the second the other color.
            writeCodeFromTable(color, a1 - a0);
            writeCodeFromTable(color ^ 1, a2 - a1);
        }

        #endregion

    }
}
