/*
 * Converts one row of pixel samples at a time between storage layouts. Each PixelConverter
 * subclass takes a source row slice and a destination row slice. It fills the destination by one
 * of these means: narrowing wide integers, unpacking bit-packed fields, scaling floats, looking up
 * a palette, or running a CMYK colour transform. Converters for arbitrary bit widths first copy
 * the source slice into a zero-based buffer so MsbBitReader can pull successive fields from it.
 * Three-channel converters write the first source channel into the last destination slot.
 * PixelReorderer subclasses rearrange bytes in place within fixed-size groups, or copy one channel
 * plane into its slot in a three-channel interleaved buffer.
 */
namespace ColorConversion
{
    /// <summary>
    /// Turns 8-bit CMYK rows into BGR through the imaging library's colour transform. The
    /// constructor accepts only a transform whose source format is CMYK and whose destination
    /// format is BGR.
    /// </summary>
    internal class CmykToBgrConverter : PixelConverter
    {
        private Vintasoft.Imaging.ColorManagement.ColorTransform _transform;
        private Vintasoft.Imaging.ColorManagement.ColorTransform _optimizedTransform;

        internal CmykToBgrConverter(Vintasoft.Imaging.PixelManipulator pixelManipulator, Vintasoft.Imaging.ColorManagement.ColorTransform transform)
            : base(pixelManipulator)
        {
            // A null transform raises ArgumentNullException. A transform with the wrong source or
            // destination format raises ArgumentException, so later code can rely on the
            // CMYK-to-BGR pairing.
            if (transform == null)
                throw new System.ArgumentNullException();
            if (!transform.SourceColorFormat.Equals(Vintasoft.Imaging.ColorManagement.ColorSpaceFormats.Cmyk))
                throw new System.ArgumentException();
            if (!transform.DestColorFormat.Equals(Vintasoft.Imaging.ColorManagement.ColorSpaceFormats.Bgr))
                throw new System.ArgumentException();
            _transform = transform;
            // This builds a composite that reorders the four CMYK channels with order {3,2,1,0} to
            // {0,1,2,3} and then applies the transform. The optimizer result is stored in
            // _optimizedTransform, and the conversion below calls it.
            _optimizedTransform = Vintasoft.Imaging.ColorManagement.ColorTransformsOptimizer.GetOptimizedTransform(
                Vintasoft.Imaging.ColorManagement.SimpleCompositeColorTransform.Create(new Vintasoft.Imaging.ColorManagement.ColorTransform[]
                {
                    new Vintasoft.Imaging.ColorManagement.ChannelsOrderConverterTransform(
                        Vintasoft.Imaging.ColorManagement.ColorSpaceType.CMYK,
                        new Vintasoft.Imaging.ColorManagement.ColorChannelsOrder(new int[] { 3, 2, 1, 0 }),
                        new Vintasoft.Imaging.ColorManagement.ColorChannelsOrder(new int[] { 0, 1, 2, 3 })),
                    transform
                }));
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            // Four bytes per CMYK pixel, rounded up, so a trailing partial pixel is still counted.
            // For example, sourceLength 10 gives (10 + 3) / 4 = 3 pixels.
            int pixelCount = (sourceLength + 3) / 4;
            // When the optimized transform reports it can share buffers, it writes straight into
            // dest at destOffset. Otherwise it writes into a fresh destLength-byte buffer starting
            // at index 0, and that buffer is then copied into dest at destOffset.
            if (_optimizedTransform.CanUseSameBufferForSourceAndDestChannels)
            {
                _optimizedTransform.Transform8bitVector(source, sourceOffset, pixelCount, dest, destOffset);
            }
            else
            {
                byte[] buffer = new byte[destLength];
                _optimizedTransform.Transform8bitVector(source, sourceOffset, pixelCount, buffer, 0);
                System.Array.Copy(buffer, 0, dest, destOffset, destLength);
            }
        }
    }

    /// <summary>
    /// Converts 16-bit-per-channel CMYK, stored low byte first, into 16-bit-per-channel colour
    /// written as blue, green, red. Each channel becomes (1 − channel)(1 − k) scaled back to
    /// 0..65535.
    /// </summary>
    internal class Cmyk16ToRgb16Converter : PixelConverter
    {
        internal Cmyk16ToRgb16Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator)
            : base(pixelManipulator)
        {
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            double c, m, y, k, red, green, blue;
            int sourceIndex = sourceOffset;
            int destIndex = destOffset;
            // Each pixel consumes 8 source bytes and produces 6 destination bytes. The loop stops
            // as soon as either slice lacks room for a whole pixel, so trailing partial data is
            // ignored rather than read past.
            for (; sourceIndex + 8 <= sourceOffset + sourceLength && destIndex + 6 <= destOffset + destLength; sourceIndex += 8, destIndex += 6)
            {
                // Each channel is a little-endian 16-bit value normalised to 0..1. For example,
                // bytes 0x00,0x80 give 0x8000 / 65535 ≈ 0.5.
                c = (source[sourceIndex + 1] << 8 | source[sourceIndex]) / 65535d;
                m = (source[sourceIndex + 3] << 8 | source[sourceIndex + 2]) / 65535d;
                y = (source[sourceIndex + 5] << 8 | source[sourceIndex + 4]) / 65535d;
                k = (source[sourceIndex + 7] << 8 | source[sourceIndex + 6]) / 65535d;
                // Adds the black share on top of each ink. With c = 0.5 and k = 0.5 this gives 0.5
                // × 0.5 + 0.5 = 0.75, meaning 75% coverage for the red output.
                red = c * (1d - k) + k;
                green = m * (1d - k) + k;
                blue = y * (1d - k) + k;
                // Inverts coverage into intensity and adds 0.5 so the later integer conversion
                // rounds. Continuing the example: (1 − 0.75) × 65535 + 0.5 = 16384.25, whose
                // integer part 16384 has high byte 0x40.
                red = (1d - red) * 65535d + 0.5;
                green = (1d - green) * 65535d + 0.5;
                blue = (1d - blue) * 65535d + 0.5;
                // The output is written in blue, green, red order, each channel low byte first.
                dest[destIndex] = (byte)blue;
                dest[destIndex + 1] = (byte)((int)blue >> 8);
                dest[destIndex + 2] = (byte)green;
                dest[destIndex + 3] = (byte)((int)green >> 8);
                dest[destIndex + 4] = (byte)red;
                dest[destIndex + 5] = (byte)((int)red >> 8);
            }
        }
    }

    /// <summary>
    /// Reduces samples wider than 16 bits to 16-bit little-endian values. 32-bit and 64-bit samples
    /// take fixed byte pairs; other widths go through the bit reader.
    /// </summary>
    internal class HighBitDepthConverter : PixelConverter
    {
        private int _bitsPerSample;
        private Vintasoft.Imaging.Codecs.ImageFiles.Tiff.SampleFormat _sampleFormat;

        /// <summary>
        /// Accepted widths are 17 through 32 and 64. Anything else raises
        /// InvalidOperationException, so ConvertRow never sees a width of 16 or less.
        /// </summary>
        internal HighBitDepthConverter(Vintasoft.Imaging.PixelManipulator pixelManipulator, int bitsPerSample, Vintasoft.Imaging.Codecs.ImageFiles.Tiff.SampleFormat sampleFormat)
            : base(pixelManipulator)
        {
            if (bitsPerSample < 17 || bitsPerSample > 32)
                if (bitsPerSample != 64)
                    throw new System.InvalidOperationException();
            _bitsPerSample = bitsPerSample;
            _sampleFormat = sampleFormat;
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            int sampleCount, sourceIndex, destIndex;
            if (_bitsPerSample == 32)
            {
                // A 32-bit sample is 4 source bytes and each output is 2 bytes. The count is
                // capped by the destination, so a short dest slice truncates the row instead of
                // overrunning.
                sampleCount = sourceLength >> 2;
                if (sampleCount > destLength >> 1)
                    sampleCount = destLength >> 1;
                sourceIndex = sourceOffset;
                destIndex = destOffset;
                // For unsigned integer data, the first two bytes of each 4-byte sample are copied.
                // For any other sample format, the last two bytes (offsets 2 and 3) are copied.
                if (_sampleFormat == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.SampleFormat.UnsignedIntegerData)
                {
                    for (int i = 0; i < sampleCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex];
                        dest[destIndex + 1] = source[sourceIndex + 1];
                        sourceIndex += 4;
                        destIndex += 2;
                    }
                }
                else
                {
                    for (int i = 0; i < sampleCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex + 2];
                        dest[destIndex + 1] = source[sourceIndex + 3];
                        sourceIndex += 4;
                        destIndex += 2;
                    }
                }
                return;
            }
            if (_bitsPerSample == 64)
            {
                // The 64-bit case mirrors the 32-bit one with an 8-byte stride. For unsigned data
                // it copies bytes 0 and 1; otherwise it copies bytes 6 and 7.
                sampleCount = sourceLength >> 3;
                if (sampleCount > destLength >> 1)
                    sampleCount = destLength >> 1;
                sourceIndex = sourceOffset;
                destIndex = destOffset;
                if (_sampleFormat == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.SampleFormat.UnsignedIntegerData)
                {
                    for (int i = 0; i < sampleCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex];
                        dest[destIndex + 1] = source[sourceIndex + 1];
                        sourceIndex += 8;
                        destIndex += 2;
                    }
                }
                else
                {
                    for (int i = 0; i < sampleCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex + 6];
                        dest[destIndex + 1] = source[sourceIndex + 7];
                        sourceIndex += 8;
                        destIndex += 2;
                    }
                }
                return;
            }
            // MsbBitReader is constructed from a buffer and a length with no start offset. The
            // slice is therefore copied into its own array beginning at index 0.
            byte[] buffer = new byte[sourceLength];
            System.Array.Copy(source, sourceOffset, buffer, 0, buffer.Length);
            MsbBitReader reader = new MsbBitReader(buffer, buffer.Length);
            int valueCount = destLength >> 1;
            int value;
            // Dropping the low (width − 16) bits keeps the top 16 bits of each sample. For a
            // 24-bit sample 0xABCDEF, the shift is 8 and the result is 0xABCD, written as 0xCD
            // then 0xAB.
            int shift = _bitsPerSample - 16;
            destIndex = destOffset;
            // The loop count comes only from the destination length. The source slice must
            // therefore hold at least destLength / 2 samples' worth of bits.
            for (int i = 0; i < valueCount; i++)
            {
                value = (int)(reader.ReadBits(_bitsPerSample) >> shift);
                dest[destIndex] = (byte)value;
                dest[destIndex + 1] = (byte)(value >> 8);
                destIndex += 2;
            }
        }
    }

    /// <summary>
    /// Unpacks 2-, 3-, 5-, 6- or 7-bit samples into one byte each. It can optionally shift them up
    /// to fill the byte.
    /// </summary>
    internal class PackedBitsTo8Converter : PixelConverter
    {
        private int _bitsPerSample;
        private bool _scaleToByte;

        internal PackedBitsTo8Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator, int bitsPerSample, bool scaleToByte)
            : base(pixelManipulator)
        {
            // Only these five widths are accepted; others, including 1, 4 and 8, raise
            // InvalidOperationException.
            if (bitsPerSample != 2 && bitsPerSample != 3 && bitsPerSample != 5 && bitsPerSample != 6 && bitsPerSample != 7)
                throw new System.InvalidOperationException();
            _bitsPerSample = bitsPerSample;
            _scaleToByte = scaleToByte;
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            byte[] buffer = new byte[sourceLength];
            System.Array.Copy(source, sourceOffset, buffer, 0, buffer.Length);
            MsbBitReader reader = new MsbBitReader(buffer, buffer.Length);
            int shift = 0;
            // With scaling, the value moves into the top bits of the byte. For example, a 3-bit
            // value 5 shifted by 5 becomes 160. Without scaling, the raw field value is stored as
            // is.
            if (_scaleToByte)
                shift = 8 - _bitsPerSample;
            // One sample is read per destination byte, so destLength alone sets how many fields
            // are consumed from the source.
            for (int destIndex = destOffset; destIndex < destOffset + destLength; destIndex++)
                dest[destIndex] = (byte)(reader.ReadBits(_bitsPerSample) << shift);
        }
    }

    /// <summary>
    /// Unpacks 9- to 15-bit samples into 16-bit little-endian values by shifting each sample into
    /// the high bits.
    /// </summary>
    internal class PackedBitsTo16Converter : PixelConverter
    {
        private int _bitsPerSample;

        internal PackedBitsTo16Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator, int bitsPerSample)
            : base(pixelManipulator)
        {
            if (bitsPerSample < 9 || bitsPerSample > 15)
                throw new System.InvalidOperationException();
            _bitsPerSample = bitsPerSample;
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            byte[] buffer = new byte[sourceLength];
            System.Array.Copy(source, sourceOffset, buffer, 0, buffer.Length);
            MsbBitReader reader = new MsbBitReader(buffer, buffer.Length);
            // For 12-bit samples the shift is 4, so 0xABC becomes 0xABC0 and is stored as 0xC0
            // then 0xAB. The low bits stay zero rather than being filled.
            int shift = 16 - _bitsPerSample;
            int value;
            // Only whole 2-byte outputs are written; an odd final destination byte is left
            // untouched.
            for (int destIndex = destOffset; destIndex + 2 <= destOffset + destLength; destIndex += 2)
            {
                value = (int)reader.ReadBits(_bitsPerSample) << shift;
                dest[destIndex] = (byte)value;
                dest[destIndex + 1] = (byte)(value >> 8);
            }
        }
    }

    /// <summary>
    /// Converts single-channel 32-bit floats, read with BitConverter in platform byte order, into
    /// 16-bit little-endian values.
    /// </summary>
    internal class GrayFloat32To16Converter : PixelConverter
    {
        internal GrayFloat32To16Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator)
            : base(pixelManipulator)
        {
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            // The sample count is the smaller of the 4-byte inputs available and the 2-byte
            // outputs that fit.
            int sampleCount = sourceLength >> 2;
            int destCount = destLength >> 1;
            if (sampleCount > destCount)
                sampleCount = destCount;
            int value;
            int sourceIndex = sourceOffset;
            int destIndex = destOffset;
            for (int i = 0; i < sampleCount; i++)
            {
                // The float is scaled so 0..1 maps to 0..65535, and the cast truncates toward
                // zero. For example, 0.5 gives 32767.5, which becomes 32767 and is written as
                // 0xFF, 0x7F.
                value = (int)(System.BitConverter.ToSingle(source, sourceIndex) * 65535f);
                // Values outside 0..1 are clamped: negatives become 0, and anything above 1
                // becomes 65535.
                if (value < 0)
                    value = 0;
                if (value > 65535)
                    value = 65535;
                dest[destIndex] = (byte)value;
                dest[destIndex + 1] = (byte)(value >> 8);
                sourceIndex += 4;
                destIndex += 2;
            }
        }
    }

    /// <summary>
    /// Expands palette indices of 9 to 16 bits into 3-byte colours taken from the low three bytes
    /// of each palette entry.
    /// </summary>
    internal class PaletteBitsConverter : PixelConverter
    {
        private int _bitsPerIndex;
        private int[] _palette;

        internal PaletteBitsConverter(Vintasoft.Imaging.PixelManipulator pixelManipulator, int bitsPerIndex, int[] palette)
            : base(pixelManipulator)
        {
            // Widths outside 9..16 raise InvalidOperationException. The palette must hold an entry
            // for every index value that can appear, or the lookup throws
            // IndexOutOfRangeException.
            if (bitsPerIndex < 9 || bitsPerIndex > 16)
                throw new System.InvalidOperationException();
            _bitsPerIndex = bitsPerIndex;
            _palette = palette;
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            int index, color;
            // 16-bit indices are byte-aligned, so they are read directly as little-endian pairs
            // without the bit reader.
            if (_bitsPerIndex == 16)
            {
                for (int sourceIndex = sourceOffset, destIndex = destOffset;
                     sourceIndex + 2 <= sourceOffset + sourceLength && destIndex + 3 <= destOffset + destLength;
                     sourceIndex += 2, destIndex += 3)
                {
                    index = source[sourceIndex] | source[sourceIndex + 1] << 8;
                    color = _palette[index];
                    // The palette entry's lowest byte goes first, then bits 8–15, then bits 16–23;
                    // any top byte is dropped.
                    dest[destIndex] = (byte)color;
                    dest[destIndex + 1] = (byte)(color >> 8);
                    dest[destIndex + 2] = (byte)(color >> 16);
                }
            }
            else
            {
                // Narrower indices are bit-packed. The slice is copied to a zero-based buffer, and
                // one index is read for each whole 3-byte destination pixel.
                byte[] buffer = new byte[sourceLength];
                System.Array.Copy(source, sourceOffset, buffer, 0, buffer.Length);
                MsbBitReader reader = new MsbBitReader(buffer, buffer.Length);
                for (int destIndex = destOffset; destIndex + 3 <= destOffset + destLength; destIndex += 3)
                {
                    index = (int)reader.ReadBits(_bitsPerIndex);
                    color = _palette[index];
                    dest[destIndex] = (byte)color;
                    dest[destIndex + 1] = (byte)(color >> 8);
                    dest[destIndex + 2] = (byte)(color >> 16);
                }
            }
        }
    }

    /// <summary>
    /// Narrows three-channel pixels with channels wider than 16 bits to 16 bits per channel. The
    /// channel order is reversed on output.
    /// </summary>
    internal class PackedRgbChannelsConverter : PixelConverter
    {
        private int _bitsPerChannel;

        internal PackedRgbChannelsConverter(Vintasoft.Imaging.PixelManipulator pixelManipulator, int bitsPerPixel)
            : base(pixelManipulator)
        {
            // Valid totals are 51..96 bits per pixel, or 192. After division by three this gives
            // 17..32 or 64 bits per channel. For example, 51 bits per pixel gives 17 bits per
            // channel.
            if (bitsPerPixel < 51 || bitsPerPixel > 96)
                if (bitsPerPixel != 192)
                    throw new System.InvalidOperationException();
            _bitsPerChannel = bitsPerPixel / 3;
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            // 24-bit channels are byte-aligned, so each is read as three little-endian bytes.
            // Shifting right by 8 keeps the top 16 bits: bytes 0x12,0x34,0x56 form 0x563412, which
            // becomes 0x5634.
            if (_bitsPerChannel == 24)
            {
                int value;
                for (int s = sourceOffset, d = destOffset;
                     s + 9 <= sourceOffset + sourceLength && d + 6 <= destOffset + destLength;
                     s += 9, d += 6)
                {
                    value = (source[s] | source[s + 1] << 8 | source[s + 2] << 16) >> 8;
                    // The first source channel goes into bytes 4–5 and the last into bytes 0–1, so
                    // the channel order is reversed.
                    dest[d + 4] = (byte)value;
                    dest[d + 5] = (byte)(value >> 8);
                    value = (source[s + 3] | source[s + 4] << 8 | source[s + 5] << 16) >> 8;
                    dest[d + 2] = (byte)value;
                    dest[d + 3] = (byte)(value >> 8);
                    value = (source[s + 6] | source[s + 7] << 8 | source[s + 8] << 16) >> 8;
                    dest[d] = (byte)value;
                    dest[d + 1] = (byte)(value >> 8);
                }
            }
            else if (_bitsPerChannel == 32)
            {
                int value;
                for (int s = sourceOffset, d = destOffset;
                     s < sourceOffset + sourceLength && d < destOffset + destLength;
                     s += 12, d += 6)
                {
                    // Each 32-bit channel is assembled from four little-endian bytes and shifted
                    // right by 16 to keep its upper half. The byte casts then take only the low 16
                    // bits of the result, so sign extension from the top byte does not reach the
                    // output.
                    value = (source[s] | source[s + 1] << 8 | source[s + 2] << 16 | source[s + 3] << 24) >> 16;
                    dest[d + 4] = (byte)value;
                    dest[d + 5] = (byte)(value >> 8);
                    value = (source[s + 4] | source[s + 5] << 8 | source[s + 6] << 16 | source[s + 7] << 24) >> 16;
                    dest[d + 2] = (byte)value;
                    dest[d + 3] = (byte)(value >> 8);
                    value = (source[s + 8] | source[s + 9] << 8 | source[s + 10] << 16 | source[s + 11] << 24) >> 16;
                    dest[d] = (byte)value;
                    dest[d + 1] = (byte)(value >> 8);
                }
            }
            else if (_bitsPerChannel == 64)
            {
                int value;
                for (int s = sourceOffset, d = destOffset;
                     s < sourceOffset + sourceLength && d < destOffset + destLength;
                     s += 24, d += 6)
                {
                    // For 64-bit channels, bytes 6 and 7 of each 8-byte channel are taken
                    // directly. In little-endian order these are the most significant 16 bits.
                    value = source[s + 6] | source[s + 7] << 8;
                    dest[d + 4] = (byte)value;
                    dest[d + 5] = (byte)(value >> 8);
                    value = source[s + 14] | source[s + 15] << 8;
                    dest[d + 2] = (byte)value;
                    dest[d + 3] = (byte)(value >> 8);
                    value = source[s + 22] | source[s + 23] << 8;
                    dest[d] = (byte)value;
                    dest[d + 1] = (byte)(value >> 8);
                }
            }
            else
            {
                // Widths that are not byte-aligned (17–23 and 25–31 bits) are unpacked with the
                // bit reader. The shift drops each channel's bits below the top 16. For 17 bits
                // the shift is 1.
                byte[] buffer = new byte[sourceLength];
                System.Array.Copy(source, sourceOffset, buffer, 0, buffer.Length);
                MsbBitReader reader = new MsbBitReader(buffer, buffer.Length);
                int shift = _bitsPerChannel - 16;
                int value;
                for (int d = destOffset; d + 6 <= destOffset + destLength; d += 6)
                {
                    value = (int)(reader.ReadBits(_bitsPerChannel) >> shift);
                    dest[d + 4] = (byte)value;
                    dest[d + 5] = (byte)(value >> 8);
                    value = (int)(reader.ReadBits(_bitsPerChannel) >> shift);
                    dest[d + 2] = (byte)value;
                    dest[d + 3] = (byte)(value >> 8);
                    value = (int)(reader.ReadBits(_bitsPerChannel) >> shift);
                    dest[d] = (byte)value;
                    dest[d + 1] = (byte)(value >> 8);
                }
            }
        }
    }

    /// <summary>
    /// Converts three-channel 64-bit double pixels into 16-bit little-endian channels written in
    /// reverse order.
    /// </summary>
    internal class RgbFloat64To16Converter : PixelConverter
    {
        internal RgbFloat64To16Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator)
            : base(pixelManipulator)
        {
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            int red, green, blue;
            int sourceIndex = sourceOffset;
            int destIndex = destOffset;
            // Each pixel uses 24 source bytes, three doubles at offsets 0, 8 and 16, and produces
            // 6 output bytes. The loop ends when either side lacks a full pixel.
            for (; sourceIndex + 24 <= sourceOffset + sourceLength && destIndex + 6 <= destOffset + destLength; sourceIndex += 24, destIndex += 6)
            {
                // Scaling by 65535 and truncating maps 1.0 to 65535 and 0.25 to 16383. The clamps
                // below keep out-of-range inputs within 0..65535.
                red = (int)(System.BitConverter.ToDouble(source, sourceIndex) * 65535d);
                green = (int)(System.BitConverter.ToDouble(source, sourceIndex + 8) * 65535d);
                blue = (int)(System.BitConverter.ToDouble(source, sourceIndex + 16) * 65535d);
                if (red < 0) red = 0;
                if (red > 65535) red = 65535;
                if (green < 0) green = 0;
                if (green > 65535) green = 65535;
                if (blue < 0) blue = 0;
                if (blue > 65535) blue = 65535;
                dest[destIndex] = (byte)blue;
                dest[destIndex + 1] = (byte)(blue >> 8);
                dest[destIndex + 2] = (byte)green;
                dest[destIndex + 3] = (byte)(green >> 8);
                dest[destIndex + 4] = (byte)red;
                dest[destIndex + 5] = (byte)(red >> 8);
            }
        }
    }

    /// <summary>
    /// Converts three-channel 32-bit float pixels into 16-bit channels. It scales and clamps in
    /// double precision before writing the channels in reverse order.
    /// </summary>
    internal class RgbFloat32To16Converter : PixelConverter
    {
        internal RgbFloat32To16Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator)
            : base(pixelManipulator)
        {
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            double red, green, blue;
            int sourceIndex = sourceOffset;
            int destIndex = destOffset;
            // Each pixel is 12 source bytes, holding floats at offsets 0, 4 and 8, and produces 6
            // destination bytes.
            for (; sourceIndex + 12 <= sourceOffset + sourceLength && destIndex + 6 <= destOffset + destLength; sourceIndex += 12, destIndex += 6)
            {
                red = System.BitConverter.ToSingle(source, sourceIndex) * 65535f;
                green = System.BitConverter.ToSingle(source, sourceIndex + 4) * 65535f;
                blue = System.BitConverter.ToSingle(source, sourceIndex + 8) * 65535f;
                if (red < 0d) red = 0d;
                if (red > 65535d) red = 65535d;
                if (green < 0d) green = 0d;
                if (green > 65535d) green = 65535d;
                if (blue < 0d) blue = 0d;
                if (blue > 65535d) blue = 65535d;
                dest[destIndex] = (byte)blue;
                // The high byte comes from the integer part of the clamped value. For example,
                // 65535.0 gives 0xFF and 16383.75 gives 0x3F.
                dest[destIndex + 1] = (byte)((int)blue >> 8);
                dest[destIndex + 2] = (byte)green;
                dest[destIndex + 3] = (byte)((int)green >> 8);
                dest[destIndex + 4] = (byte)red;
                dest[destIndex + 5] = (byte)((int)red >> 8);
            }
        }
    }

    /// <summary>
    /// Unpacks three bit-packed channels per pixel into one byte each. The channel order is
    /// reversed, and each value is shifted up to fill the top bits of its byte.
    /// </summary>
    internal class PackedRgbTo8Converter : PixelConverter
    {
        private int _bitsPerChannel;

        internal PackedRgbTo8Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator, int bitsPerPixel)
            : base(pixelManipulator)
        {
            // Pixel sizes above 24 bits raise InvalidOperationException. The channel width is the
            // integer third of bitsPerPixel, so 15 bits gives 5 bits per channel.
            if (bitsPerPixel > 24)
                throw new System.InvalidOperationException();
            _bitsPerChannel = bitsPerPixel / 3;
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            byte[] buffer = new byte[sourceLength];
            System.Array.Copy(source, sourceOffset, buffer, 0, buffer.Length);
            MsbBitReader reader = new MsbBitReader(buffer, buffer.Length);
            // With 5-bit channels the shift is 3, so the maximum field 31 becomes 248.
            int shift = 8 - _bitsPerChannel;
            for (int destIndex = destOffset; destIndex + 3 <= destOffset + destLength; destIndex += 3)
            {
                // The first channel read is stored at offset 2 and the third at offset 0,
                // producing the reversed order.
                dest[destIndex + 2] = (byte)(reader.ReadBits(_bitsPerChannel) << shift);
                dest[destIndex + 1] = (byte)(reader.ReadBits(_bitsPerChannel) << shift);
                dest[destIndex] = (byte)(reader.ReadBits(_bitsPerChannel) << shift);
            }
        }
    }

    /// <summary>
    /// Unpacks three bit-packed channels of 9 to 15 bits into 16-bit little-endian channels written
    /// in reverse order.
    /// </summary>
    internal class PackedRgbTo16Converter : PixelConverter
    {
        private int _bitsPerChannel;

        internal PackedRgbTo16Converter(Vintasoft.Imaging.PixelManipulator pixelManipulator, int bitsPerPixel)
            : base(pixelManipulator)
        {
            // 27..45 bits per pixel gives 9..15 bits per channel after integer division by three.
            // Other sizes raise InvalidOperationException.
            if (bitsPerPixel < 27 || bitsPerPixel > 45)
                throw new System.InvalidOperationException();
            _bitsPerChannel = bitsPerPixel / 3;
        }

        internal override void ConvertRow(int count, byte[] source, int sourceOffset, int sourceLength, byte[] dest, int destOffset, int destLength)
        {
            byte[] buffer = new byte[sourceLength];
            System.Array.Copy(source, sourceOffset, buffer, 0, buffer.Length);
            MsbBitReader reader = new MsbBitReader(buffer, buffer.Length);
            // Each channel is left-aligned in 16 bits. For example, with 10-bit channels the shift
            // is 6, so 1023 becomes 0xFFC0.
            int shift = 16 - _bitsPerChannel;
            int value;
            for (int destIndex = destOffset; destIndex + 6 <= destOffset + destLength; destIndex += 6)
            {
                value = (int)reader.ReadBits(_bitsPerChannel) << shift;
                dest[destIndex + 4] = (byte)value;
                dest[destIndex + 5] = (byte)(value >> 8);
                value = (int)reader.ReadBits(_bitsPerChannel) << shift;
                dest[destIndex + 2] = (byte)value;
                dest[destIndex + 3] = (byte)(value >> 8);
                value = (int)reader.ReadBits(_bitsPerChannel) << shift;
                dest[destIndex] = (byte)value;
                dest[destIndex + 1] = (byte)(value >> 8);
            }
        }
    }

    /// <summary>
    /// Base for in-place byte rearrangers. Subclasses must supply SwapBytes. ReverseOrder,
    /// Interleave and Deinterleave do nothing unless overridden.
    /// </summary>
    internal abstract class PixelReorderer
    {
        internal abstract void SwapBytes(byte[] data, int offset, int length);

        internal virtual void ReverseOrder(byte[] data, int offset, int length)
        {
        }

        internal virtual void Interleave(int count, int index, int channel, byte[] source, byte[] dest)
        {
        }

        internal virtual void Deinterleave(int sourceCount, int destCount, int rowCount, int channel, byte[] source, byte[] dest)
        {
        }

        internal PixelReorderer()
        {
        }
    }

    /// <summary>
    /// Swaps the first and third byte of every 5-byte group and leaves bytes 1, 3 and 4 in place.
    /// </summary>
    internal class Stride5ChannelSwapper : PixelReorderer
    {
        internal Stride5ChannelSwapper()
            : base()
        {
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            // The loop steps in groups of 5 from offset. The last group must lie within the array,
            // or the access at i + 2 throws.
            for (int i = offset; i < offset + length; i += 5)
            {
                byte temp = data[i];
                data[i] = data[i + 2];
                data[i + 2] = temp;
            }
        }
    }

    /// <summary>
    /// Handles 8-byte samples. SwapBytes reverses each sample's bytes in place when reversal is
    /// enabled. The interleave methods copy one channel plane into its slot of a three-channel
    /// interleaved buffer, reversing bytes on the way when enabled.
    /// </summary>
    internal class Reverse64BitPixels : PixelReorderer
    {
        private bool _reverseBytes;

        internal Reverse64BitPixels(bool reverseBytes)
            : base()
        {
            _reverseBytes = reverseBytes;
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            int i = offset;
            // Without reversal SwapBytes is a no-op. With reversal each 8-byte group is mirrored:
            // byte 0 swaps with byte 7, byte 1 with byte 6, and so on.
            if (_reverseBytes)
            {
                for (; i < offset + length; i += 8)
                {
                    byte temp = data[i];
                    data[i] = data[i + 7];
                    data[i + 7] = temp;
                    temp = data[i + 1];
                    data[i + 1] = data[i + 6];
                    data[i + 6] = temp;
                    temp = data[i + 2];
                    data[i + 2] = data[i + 5];
                    data[i + 5] = temp;
                    temp = data[i + 3];
                    data[i + 3] = data[i + 4];
                    data[i + 4] = temp;
                }
            }
        }

        internal override void Interleave(int count, int index, int channel, byte[] source, byte[] dest)
        {
            // The source is a single-channel plane whose row `index` starts at index × count
            // samples. The destination row holds count three-channel pixels, so the channel's
            // first slot is (index × count × 3 + channel) × 8. For example, count 4, index 2 and
            // channel 1 give source 64 and destination 200.
            int sourceIndex = index * count * 8;
            int destIndex = (index * count * 3 + channel) * 8;
            if (_reverseBytes)
            {
                for (int i = 0; i < count; i++)
                {
                    dest[destIndex] = source[sourceIndex + 7];
                    dest[destIndex + 1] = source[sourceIndex + 6];
                    dest[destIndex + 2] = source[sourceIndex + 5];
                    dest[destIndex + 3] = source[sourceIndex + 4];
                    dest[destIndex + 4] = source[sourceIndex + 3];
                    dest[destIndex + 5] = source[sourceIndex + 2];
                    dest[destIndex + 6] = source[sourceIndex + 1];
                    dest[destIndex + 7] = source[sourceIndex];
                    sourceIndex += 8;
                    // The destination advances by three 8-byte samples to the same channel of the
                    // next pixel.
                    destIndex += 24;
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    dest[destIndex] = source[sourceIndex];
                    dest[destIndex + 1] = source[sourceIndex + 1];
                    dest[destIndex + 2] = source[sourceIndex + 2];
                    dest[destIndex + 3] = source[sourceIndex + 3];
                    dest[destIndex + 4] = source[sourceIndex + 4];
                    dest[destIndex + 5] = source[sourceIndex + 5];
                    dest[destIndex + 6] = source[sourceIndex + 6];
                    dest[destIndex + 7] = source[sourceIndex + 7];
                    sourceIndex += 8;
                    destIndex += 24;
                }
            }
        }

        internal override void Deinterleave(int sourceCount, int destCount, int rowCount, int channel, byte[] source, byte[] dest)
        {
            int sourceIndex, destIndex;
            if (_reverseBytes)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    // Source rows are sourceCount samples wide, but only destCount samples per row
                    // are copied. Any extra source samples at the end of each row are skipped.
                    sourceIndex = row * sourceCount * 8;
                    destIndex = (row * destCount * 3 + channel) * 8;
                    for (int i = 0; i < destCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex + 7];
                        dest[destIndex + 1] = source[sourceIndex + 6];
                        dest[destIndex + 2] = source[sourceIndex + 5];
                        dest[destIndex + 3] = source[sourceIndex + 4];
                        dest[destIndex + 4] = source[sourceIndex + 3];
                        dest[destIndex + 5] = source[sourceIndex + 2];
                        dest[destIndex + 6] = source[sourceIndex + 1];
                        dest[destIndex + 7] = source[sourceIndex];
                        sourceIndex += 8;
                        destIndex += 24;
                    }
                }
            }
            else
            {
                for (int row = 0; row < rowCount; row++)
                {
                    sourceIndex = row * sourceCount * 8;
                    destIndex = (row * destCount * 3 + channel) * 8;
                    for (int i = 0; i < destCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex];
                        dest[destIndex + 1] = source[sourceIndex + 1];
                        dest[destIndex + 2] = source[sourceIndex + 2];
                        dest[destIndex + 3] = source[sourceIndex + 3];
                        dest[destIndex + 4] = source[sourceIndex + 4];
                        dest[destIndex + 5] = source[sourceIndex + 5];
                        dest[destIndex + 6] = source[sourceIndex + 6];
                        dest[destIndex + 7] = source[sourceIndex + 7];
                        sourceIndex += 8;
                        destIndex += 24;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reverses the byte order of each 4-byte group in place when reversal is enabled; otherwise it
    /// leaves the data unchanged.
    /// </summary>
    internal class Reverse32BitChannels : PixelReorderer
    {
        private bool _reverseBytes;

        internal Reverse32BitChannels(bool reverseBytes)
            : base()
        {
            _reverseBytes = reverseBytes;
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            if (_reverseBytes)
            {
                for (int i = offset; i < offset + length; i += 4)
                {
                    byte temp = data[i];
                    data[i] = data[i + 3];
                    data[i + 3] = temp;
                    temp = data[i + 1];
                    data[i + 1] = data[i + 2];
                    data[i + 2] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Rewrites 2-byte samples in place according to the extra-samples mode and the byte-reversal
    /// flag.
    /// </summary>
    internal class AlphaChannelProcessor : PixelReorderer
    {
        private bool _reverseBytes;
        private Vintasoft.Imaging.Codecs.ImageFiles.Tiff.ExtraSamples _extraSamples;

        internal AlphaChannelProcessor(bool reverseBytes, Vintasoft.Imaging.Codecs.ImageFiles.Tiff.ExtraSamples extraSamples)
            : base()
        {
            _reverseBytes = reverseBytes;
            _extraSamples = extraSamples;
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            int i = offset;
            // For unassociated alpha with reversal, the first byte of every pair is zeroed.
            // Without reversal, the first byte is moved into the second position and then zeroed.
            // For example, a pair 0x7F,0x10 becomes 0x00,0x7F.
            if (_extraSamples == Vintasoft.Imaging.Codecs.ImageFiles.Tiff.ExtraSamples.UnassociatedAlpha)
            {
                if (_reverseBytes)
                {
                    for (; i < offset + length; i += 2)
                        data[i] = 0;
                }
                else
                {
                    for (; i < offset + length; i += 2)
                    {
                        data[i + 1] = data[i];
                        data[i] = 0;
                    }
                }
                return;
            }
            // For any other extra-samples mode, each 2-byte pair is byte-swapped when reversal is
            // enabled; otherwise nothing changes.
            if (_reverseBytes)
            {
                for (; i < offset + length; i += 2)
                {
                    byte temp = data[i];
                    data[i] = data[i + 1];
                    data[i + 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Swaps bytes 0 and 2 of every 3-byte pixel in place, exchanging the first and third channel.
    /// </summary>
    internal class Rgb24Swapper : PixelReorderer
    {
        internal Rgb24Swapper()
            : base()
        {
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            for (int i = offset; i < offset + length; i += 3)
            {
                byte temp = data[i];
                data[i] = data[i + 2];
                data[i + 2] = temp;
            }
        }
    }

    /// <summary>
    /// Works on 6-byte pixels, walking backward from the last whole group. If length is not a
    /// multiple of 6, groups are aligned to the end of the range. A length below 6 processes
    /// nothing.
    /// </summary>
    internal class Reverse48BitPixels : PixelReorderer
    {
        private bool _reverseBytes;

        internal Reverse48BitPixels(bool reverseBytes)
            : base()
        {
            _reverseBytes = reverseBytes;
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            int i = offset + length - 6;
            byte temp;
            if (_reverseBytes)
            {
                // With reversal all six bytes are mirrored. For three 16-bit channels this
                // byte-swaps each channel and also reverses the channel order.
                for (; i >= offset; i -= 6)
                {
                    temp = data[i];
                    data[i] = data[i + 5];
                    data[i + 5] = temp;
                    temp = data[i + 1];
                    data[i + 1] = data[i + 4];
                    data[i + 4] = temp;
                    temp = data[i + 2];
                    data[i + 2] = data[i + 3];
                    data[i + 3] = temp;
                }
                return;
            }
            // Without reversal the first and third 16-bit words are exchanged (bytes 0–1 with
            // bytes 4–5), while the middle word stays in place.
            for (; i >= offset; i -= 6)
            {
                temp = data[i];
                data[i] = data[i + 4];
                data[i + 4] = temp;
                temp = data[i + 1];
                data[i + 1] = data[i + 5];
                data[i + 5] = temp;
            }
        }
    }

    /// <summary>
    /// Swaps the two bytes of every 16-bit sample when reversal is enabled; otherwise it leaves the
    /// data unchanged.
    /// </summary>
    internal class Swap16BitBytes : PixelReorderer
    {
        private bool _reverseBytes;

        internal Swap16BitBytes(bool reverseBytes)
            : base()
        {
            _reverseBytes = reverseBytes;
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            int i = offset;
            if (_reverseBytes)
            {
                for (; i < offset + length; i += 2)
                {
                    byte temp = data[i];
                    data[i] = data[i + 1];
                    data[i + 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Exchanges the first and third byte of each 3-byte pixel only when channel swapping is
    /// enabled.
    /// </summary>
    internal class Bgr24Swapper : PixelReorderer
    {
        private bool _swapChannels;

        internal Bgr24Swapper(bool swapChannels)
            : base()
        {
            _swapChannels = swapChannels;
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            if (_swapChannels)
            {
                for (int i = offset; i < offset + length; i += 3)
                {
                    byte temp = data[i];
                    data[i] = data[i + 2];
                    data[i + 2] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Handles 4-byte samples the same way Reverse64BitPixels handles 8-byte ones: optional
    /// in-place byte reversal, plus plane-to-interleaved copies into a 12-byte three-channel
    /// stride.
    /// </summary>
    internal class Bgra32Converter : PixelReorderer
    {
        private bool _reverseBytes;

        internal Bgra32Converter(bool reverseBytes)
            : base()
        {
            _reverseBytes = reverseBytes;
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            if (_reverseBytes)
            {
                for (int i = offset; i < offset + length; i += 4)
                {
                    byte temp = data[i];
                    data[i] = data[i + 3];
                    data[i + 3] = temp;
                    temp = data[i + 1];
                    data[i + 1] = data[i + 2];
                    data[i + 2] = temp;
                }
            }
        }

        internal override void Interleave(int count, int index, int channel, byte[] source, byte[] dest)
        {
            int sourceIndex = index * count * 4;
            // The destination slot is (index × count × 3 + channel) × 4. For example, count 4,
            // index 1 and channel 2 give source 16 and destination 56.
            int destIndex = (index * count * 3 + channel) * 4;
            if (_reverseBytes)
            {
                for (int i = 0; i < count; i++)
                {
                    dest[destIndex] = source[sourceIndex + 3];
                    dest[destIndex + 1] = source[sourceIndex + 2];
                    dest[destIndex + 2] = source[sourceIndex + 1];
                    dest[destIndex + 3] = source[sourceIndex];
                    sourceIndex += 4;
                    destIndex += 12;
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    dest[destIndex] = source[sourceIndex];
                    dest[destIndex + 1] = source[sourceIndex + 1];
                    dest[destIndex + 2] = source[sourceIndex + 2];
                    dest[destIndex + 3] = source[sourceIndex + 3];
                    sourceIndex += 4;
                    destIndex += 12;
                }
            }
        }

        internal override void Deinterleave(int sourceCount, int destCount, int rowCount, int channel, byte[] source, byte[] dest)
        {
            int sourceIndex, destIndex;
            if (_reverseBytes)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    // Each row starts sourceCount samples further into the source, while destCount
                    // samples are copied per row. This lets the source rows carry trailing
                    // padding.
                    sourceIndex = row * sourceCount * 4;
                    destIndex = (row * destCount * 3 + channel) * 4;
                    for (int i = 0; i < destCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex + 3];
                        dest[destIndex + 1] = source[sourceIndex + 2];
                        dest[destIndex + 2] = source[sourceIndex + 1];
                        dest[destIndex + 3] = source[sourceIndex];
                        sourceIndex += 4;
                        destIndex += 12;
                    }
                }
            }
            else
            {
                for (int row = 0; row < rowCount; row++)
                {
                    sourceIndex = row * sourceCount * 4;
                    destIndex = (row * destCount * 3 + channel) * 4;
                    for (int i = 0; i < destCount; i++)
                    {
                        dest[destIndex] = source[sourceIndex];
                        dest[destIndex + 1] = source[sourceIndex + 1];
                        dest[destIndex + 2] = source[sourceIndex + 2];
                        dest[destIndex + 3] = source[sourceIndex + 3];
                        sourceIndex += 4;
                        destIndex += 12;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps bytes 0 and 2 of every 4-byte pixel in place and leaves bytes 1 and 3 unchanged.
    /// </summary>
    internal class Bgr32Swapper : PixelReorderer
    {
        internal Bgr32Swapper()
            : base()
        {
        }

        internal override void SwapBytes(byte[] data, int offset, int length)
        {
            for (int i = offset; i < offset + length; i += 4)
            {
                byte temp = data[i];
                data[i] = data[i + 2];
                data[i + 2] = temp;
            }
        }
    }
}
