/*
 * Encodes a 1-bit image as a two-dimensional CCITT bit stream. Encode checks the image and maps
 * the white and black bit values onto the run-length code tables. EncodeRows then passes each
 * pixel row to EncodeRow, with the previous row as the reference. EncodeRow walks the changing
 * pixels through FindChange and FindNextChange, which scan packed bytes using two static lookup
 * tables, and for each change picks pass, vertical or horizontal mode. All codes go to one
 * CcittBitWriter, and per-image state lives in instance fields, so calls on one instance must not
 * overlap.
 */
using System;

namespace ColorConversion
{
    // public: Vintasoft.Imaging.Pdf writes its CCITT fax (Group 4) images with it
    public sealed class CcittEncoder
    {
        /// <summary>
        /// Index of the largest makeup code, which WriteRunLength writes once for every 40 × 64 =
        /// 2560 pixels of a run.
        /// </summary>
        private const byte MaxMakeupCodeIndex = 40;

        private const int MaxMakeupRunLength = 40 * 64;

        private const int MakeupShift = 6;

        private const byte TerminatingMask = (1 << MakeupShift) - 1;

        /// <summary>
        /// -8 clears the low three bits, rounding a pixel position down to the first pixel of its
        /// byte, e.g. 13 → 8.
        /// </summary>
        private const int ByteAlignMask = -8;

        /// <summary>
        /// Pixel masks indexed by position &amp; 7; pixel 0 of each byte is its most significant
        /// bit.
        /// </summary>
        private readonly byte[] _bitMasks = { 128, 64, 32, 16, 8, 4, 2, 1 };

        private static readonly BitCode _passCode;

        private static readonly BitCode _horizontalCode;

        private static readonly BitCode[] _verticalCodes;

        /// <summary>
        /// For each byte value, the index from the most significant bit of its first set bit (e.g.
        /// 32 → 2), or -1 for 0.
        /// </summary>
        private static int[] _firstSetBitTable;

        /// <summary>
        /// Indexed by position &amp; 7, each mask keeps that bit and all later ones in the byte, so
        /// earlier pixels are ignored; e.g. 3 → 31.
        /// </summary>
        private static byte[] _remainingBitsMasks;

        private int _width;

        private byte _blackValue;

        private byte _whiteValue;

        private CcittBitWriter _writer;

        private ImagePixelReader _reader;

        private BitCode[][] _terminatingCodes;

        private BitCode[][] _makeupCodes;
        private int _currentRow;

        internal int GetCurrentRow()
        {
            return _currentRow;
        }

        internal void SetCurrentRow(int value)
        {
            _currentRow = value;
        }

        static CcittEncoder()
        {
            _passCode = new BitCode(4, 1);
            _horizontalCode = new BitCode(3, 1);
            byte maxValue, minValue, bitIndex;
            int value;
            // Vertical codes for delta -3 through +3, read by WriteVerticalMode at index delta +
            // 3.
            _verticalCodes = new[]
                {
                    new BitCode(7, 2), new BitCode(6, 2), new BitCode(3, 2), new BitCode(1, 1), new BitCode(3, 3), new BitCode(6, 3), new BitCode(7, 3)
                };
            _remainingBitsMasks = new byte[] { 255, 127, 63, 31, 15, 7, 3, 1 };
            _firstSetBitTable = new int[256];
            // The loop fills 128–255 with 0, then 64–127 with 1, halving the range on each pass
            // down to value 1, which gets 7.
            maxValue = (1 << (1 << 3)) - 1;
            minValue = 1 << 7;
            for (bitIndex = 0; bitIndex < (1 << 3); bitIndex++)
            {
                for (value = minValue; value <= maxValue; value++)
                {
                    _firstSetBitTable[value] = bitIndex;
                }
                maxValue = (byte)(minValue - 1);
                minValue >>= 1;
            }
            _firstSetBitTable[0] = -1;
        }

        public CcittEncoder()
        {
        }

        public void Encode(Vintasoft.Imaging.VintasoftImage image, System.IO.Stream stream, bool whiteIsOne)
        {
            if (image.PixelFormat != Vintasoft.Imaging.PixelFormat.BlackWhite && image.PixelFormat != Vintasoft.Imaging.PixelFormat.Indexed1)
            {
                throw new System.ArgumentException(StringTable.GetUnsupportedPixelFormatMessage(), StringTable.GetImageParameterName());
            }
            if (image.Width == 0)
            {
                throw new System.ArgumentException(StringTable.GetZeroWidthMessage(), StringTable.GetImageParameterName());
            }
            if (image.Height == 0)
            {
                throw new System.ArgumentException(StringTable.GetZeroHeightMessage(), StringTable.GetImageParameterName());
            }
            if (whiteIsOne)
            {
                _blackValue = 0;
                _whiteValue = 1;
            }
            else
            {
                _blackValue = 1;
                _whiteValue = 0;
            }
            // Both tables are indexed by the pixel bit value, so a color held as 0 or 1 picks its
            // own codes directly, and color ^ 1 picks the other color.
            _terminatingCodes = new BitCode[2][];
            _makeupCodes = new BitCode[2][];
            _terminatingCodes[this._whiteValue] = FaxCodeTables.GetInstance().WhiteTerminatingCodes;
            _terminatingCodes[this._blackValue] = FaxCodeTables.GetInstance().BlackTerminatingCodes;
            _makeupCodes[this._whiteValue] = FaxCodeTables.GetInstance().WhiteMakeupCodes;
            _makeupCodes[this._blackValue] = FaxCodeTables.GetInstance().BlackMakeupCodes;
            _width = image.Width;
            _writer = new CcittBitWriter(stream);
            _reader = null;
            // The reader is disposed even if encoding throws; the writer is flushed only after
            // encoding completes without an exception.
            try
            {
                _reader = new ImagePixelReader(image);
                EncodeRows();
            }
            finally
            {
                if (_reader != null)
                {
                    _reader.Dispose();
                }
            }
            _writer.Flush();
        }

        private void EncodeRows()
        {
            int height = _reader.Height;
            // The first row is coded against an all-white row, so the buffer is set to 255 when
            // white is stored as 1 and left at zero otherwise.
            byte[] referenceRow = new byte[_reader.Stride];
            int i;
            if (_whiteValue != 0)
            {
                for (i = 0; i < _reader.Stride; i++)
                {
                    referenceRow[i] = 255;
                }
            }
            // Хранение сцепляемого состояния: и предыдущая, и текущие строки
            // изменяющие роли в строчка кодирование
            byte[] currentRow = new byte[_reader.Stride];
            for (int row = 0; row < height; row++)
            {
                _reader.ReadRow(currentRow);
                // Двумерное кодирование
                EncodeRow(currentRow, referenceRow);
                // Swapping the buffers makes the row just coded the reference for the next one
                // without allocating a buffer per row.
                byte[] temp = currentRow;
                currentRow = referenceRow;
                referenceRow = temp;
            }
            _writer.WriteBits(CodeLimits.EndMarker); /* RTC */
            _writer.WriteBits(CodeLimits.EndMarker); /* RTC */
        }

        private void EncodeRow(byte[] currentRow, byte[] referenceRow)
        {
            // a0 is the last coded position, a1 and a2 are the next changes on the current row,
            // and b1 and b2 are the changes on the reference row.
            int a0, a1, a2, b1, b2;
            int color = _whiteValue;
            bool colorIsOne = _whiteValue == 1;
            bool referenceBit;
            int width = _width;
            a0 = 0;
            // The first search starts at pixel 0, not at a0 + 1, so a row whose first pixel is
            // black gets a1 = 0.
            a1 = FindChange(currentRow, 0, !colorIsOne);
            b1 = FindChange(referenceRow, 0, !colorIsOne);
            if (b1 == width)
            {
                b2 = width;
            }
            else
            {
                b2 = FindNextChange(referenceRow, b1 + 1, colorIsOne);
            }
            // The loop exits only when a vertical or horizontal code reaches the row width; pass
            // mode leaves a0 = b2, which is below a1.
            while (true)
            {
                // Паса
                if (b2 < a1)
                {
                    WritePassMode();
                    a0 = b2;
                }
                else
                {
                    int delta = a1 - b1;
                    // An offset between -3 and +3 fits a vertical code; e.g. a1 = 10 and b1 = 12
                    // give delta -2 and code index 1.
                    if (delta > -4 && delta < 4)
                    {
                        // Вертикальное кодирование 
                        WriteVerticalMode(delta);
                        if (a1 == width)
                        {
                            return;
                        }
                        a0 = a1;
                        color ^= 1;
                        colorIsOne = !colorIsOne;
                    }
                    else
                    {
                        if (a1 == _width)
                        {
                            a2 = a1;
                        }
                        else
                        {
                            // a2 is where the current row returns to a0's color, which bounds the
                            // second run.
                            a2 = FindNextChange(currentRow, a1 + 1, colorIsOne);
                        }
                        WriteHorizontalMode(a0, a1, a2, color);
                        if (a2 == _width)
                        {
                            return;
                        }
                        // Horizontal mode codes two runs, so the color at a0 is unchanged.
                        a0 = a2;
                    }
                    a1 = FindNextChange(currentRow, a0 + 1, !colorIsOne);
                }
                // b1 is found in two steps: first the next change in the reference row after a0,
                // then the first pixel at or after it whose color is opposite to the current
                // color.
                referenceBit = IsBitSet(referenceRow, a0);
                b1 = FindNextChange(referenceRow, a0 + 1, !referenceBit);
                b1 = FindNextChange(referenceRow, b1, !colorIsOne);
                if (b1 == width)
                {
                    b2 = width;
                }
                else
                {
                    b2 = FindNextChange(referenceRow, b1 + 1, colorIsOne);
                }
            }
        }

        private void WriteRunLength(int color, int runLength)
        {
            // Example: a run of 3000 writes one 2560 makeup code, then makeup index 440 >> 6 = 6
            // and terminating index 440 & 63 = 56.
            for (; runLength >= MaxMakeupRunLength; runLength -= MaxMakeupRunLength)
            {
                _writer.WriteBits(_makeupCodes[color][MaxMakeupCodeIndex]);
            }
            if (runLength > (1 << MakeupShift) - 1)
            {
                _writer.WriteBits(_makeupCodes[color][runLength >> MakeupShift]);
                runLength &= TerminatingMask;
            }
            // A terminating code is always written, with index 0 when the run is an exact multiple
            // of 64, such as 2560.
            _writer.WriteBits(_terminatingCodes[color][runLength]);
        }
        // Вернуть значение true, если значение bit pixel equals 1
        private bool IsBitSet(byte[] row, int position)
        {
            return !((row[position >> 3] & _bitMasks[position & 7]) == 0);
        }
        
        private int FindNextChange(byte[] row, int position, bool findSetBit)
        {
            if (position >= _width)
            {
                return _width;
            }
            return FindChange(row, position, findSetBit);
        }
        
        /// <summary>
        /// Returns the first position at or after position whose bit is set (findSetBit) or clear,
        /// or _width when there is none; padding bits past the width never count.
        /// </summary>
        private int FindChange(byte[] row, int position, bool findSetBit)
        {
            int bitIndex;
            if (findSetBit)
            {
                // Example: position 11 in byte 36 masks to 36 & 31 = 4, the table gives 5, and the
                // result is 8 | 5 = 13.
                bitIndex = _firstSetBitTable[row[position >> 3] & _remainingBitsMasks[position & 7]];
                if (bitIndex != -1)
                {
                    position = position & ByteAlignMask | bitIndex;
                    if (position >= _width)
                    {
                        return _width;
                    }
                    return position;
                }
                // Skips whole bytes with no match; adding 8 moves to the next byte index even from
                // a position that is not byte-aligned.
                do
                {
                    position += 1 << 3;
                } while (position < _width && row[position >> 3] == 0);
                // Aligning back can land below the width inside a partly used last byte, which is
                // why a -1 lookup below still returns _width.
                position &= ByteAlignMask;

                if (position >= _width)
                {
                    return _width;
                }
                bitIndex = _firstSetBitTable[row[position >> 3]];
            }
            else
            {
                // XOR with 255 inverts the byte, so the same first-set-bit table finds the first
                // clear bit.
                bitIndex = _firstSetBitTable[(row[position >> 3] ^ 255) & _remainingBitsMasks[position & 7]];
                if (bitIndex != -1)
                {
                    position = position & ByteAlignMask | bitIndex;
                    if (position >= _width)
                    {
                        return _width;
                    }
                    return position;
                }
                do
                {
                    position += (1 << 3);
                } while (position < _width && row[position >> 3] == 255);
                position &= ByteAlignMask;

                if (position >= _width)
                {
                    return _width;
                }
                bitIndex = _firstSetBitTable[row[position >> 3] ^ 255];
            }
            if (bitIndex == -1)
            {
                return _width;
            }
            position |= bitIndex;
            if (position >= _width)
            {
                return _width;
            }
            return position;
        }
        
        private void WritePassMode()
        {
            _writer.WriteBits(_passCode);
        }
        
        private void WriteVerticalMode(int delta)
        {
            _writer.WriteBits(_verticalCodes[delta + 3]);
        }
        
        /// <summary>
        /// Writes the mode code, then the a0–a1 run in a0's color, then the a1–a2 run in the
        /// opposite color.
        /// </summary>
        private void WriteHorizontalMode(int a0, int a1, int a2, int color)
        {
            _writer.WriteBits(_horizontalCode);
            WriteRunLength(color, a1 - a0);
            WriteRunLength(color ^ 1, a2 - a1);
        }    
    }

    internal sealed partial class CcittEncoderDefaults
    {
        
        public CcittEncoderDefaults()
        {
            
        }
    }
}
