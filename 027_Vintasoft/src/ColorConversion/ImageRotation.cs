/*
 * Rotates a VintasoftImage by 180 degrees in place, working on the bits of each line. Rotate180
 * locks the whole image for read-write and works out how many bits of each line lie past the
 * width. It then passes the locked pixels to RotateLines, which swaps mirrored lines and calls
 * ReverseLine to flip each line's bit order and move it back to the line start. Unlocking and
 * closing the manipulator come only after RotateLines returns.
 */
namespace ColorConversion
{
    using System;
    using System.Drawing;
    using Vintasoft.Imaging;

    internal partial class ImageRotation
    {
        private ImageRotation()
        {
        }

        internal static void Rotate180(VintasoftImage vintasoftImage)
        {
            int imageWidth = vintasoftImage.Width;
            int imageHeight = vintasoftImage.Height;
            Rectangle rectangle = new Rectangle(0, 0, imageWidth, imageHeight);
            PixelManipulator pixelManipulator = vintasoftImage.GetPixelManipulator();
            pixelManipulator.LockPixels(rectangle, BitmapLockMode.ReadWrite);
            // Stride in bits minus the width, which equals the padding per line only when each
            // pixel takes one bit; for example, width 5 and stride 4 give 32 - 5 = 27.
            int numberOfBits = (Math.Abs(pixelManipulator.Stride) << 3) - imageWidth;
            switch (numberOfBits)
            {
                case 0:
                    ImageRotation.RotateLines(imageHeight, pixelManipulator, numberOfBits);
                    break;
                case 8:
                case 16:
                case 24:
                    ImageRotation.RotateLines(imageHeight, pixelManipulator, numberOfBits);
                    break;
                default:
                    ImageRotation.RotateLines(imageHeight, pixelManipulator, numberOfBits);
                    break;
            }
            pixelManipulator.UnlockPixels();
            vintasoftImage.ClosePixelManipulator(true);
        }

        /// <summary>
        /// Swaps the image lines from top to bottom and reverses the bits of each line.
        /// </summary>
        unsafe private static void RotateLines(int imageHeight, PixelManipulator pixelManipulator2, int numberOfBits)
        {
            // image line stride
            int stride = pixelManipulator2.Stride;
            // absolute value of stride
            int strideAbsValue = Math.Abs(stride);
            // pointer for the first line of current image frame
            byte* upsideData = (byte*)pixelManipulator2.Scan0.ToPointer();
            // pointer for the last line of current image frame
            byte* bottomsideData = upsideData + (imageHeight - 1) * stride;
            byte[] buffer1 = new byte[strideAbsValue];
            byte[] buffer2 = new byte[strideAbsValue];
            // Each pass handles one mirrored pair of lines; with an odd height the middle line is
            // left for the step after the loop.
            for (int line = 0; line < imageHeight >> 1; line++)
            {
                // Both lines are read into buffers before either is written back, so neither line
                // is overwritten before it has been read.
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)upsideData, buffer1, 0, strideAbsValue);
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)bottomsideData, buffer2, 0, strideAbsValue);

                ImageRotation.ReverseLine(buffer1, numberOfBits);
                ImageRotation.ReverseLine(buffer2, numberOfBits);

                System.Runtime.InteropServices.Marshal.Copy(buffer1, 0, (IntPtr)bottomsideData, strideAbsValue);
                System.Runtime.InteropServices.Marshal.Copy(buffer2, 0, (IntPtr)upsideData, strideAbsValue);

                // Stepping by the signed stride keeps both pointers on neighbouring lines whatever
                // the sign of the stride.
                upsideData += stride;
                bottomsideData -= stride;
            }
            // The middle line of an odd-height image maps onto itself, so it is only reversed.
            if (imageHeight % 2 == 1)
            {
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)upsideData, buffer1, 0, strideAbsValue);
                ImageRotation.ReverseLine(buffer1, numberOfBits);
                System.Runtime.InteropServices.Marshal.Copy(buffer1, 0, (IntPtr)upsideData, strideAbsValue);
            }
        }

        private static void ReverseLine(byte[] buffer, int numberOfBits)
        {
            // number of bytes that is shifted
            int numberOfBytesShift = numberOfBits >> 3;
            // number of bits that is shifted in byte
            int numberOfBitsShift = numberOfBits % 8;
            // Bits of a reversed byte that spill into the next byte; when the shift is 0 this is
            // 8, the spilled part is 0 and the OR below adds nothing.
            int numberOfBitsShift2 = 8 - numberOfBitsShift;
            // index of first byte
            int firstByteIndex = buffer.Length - numberOfBytesShift - 1;
            // index of last byte
            int lastByteIndex = buffer.Length - 1;
            // value of first byte
            int firstByte = buffer[firstByteIndex];
            // value of last byte
            int lastByteValue = 0;
            // Bit-reverses the last byte holding pixel data; shifting left by the remainder drops
            // the padding bits, which the reversal moved to the low end.
            for (int i = 0; i < 8; i++)
            {
                lastByteValue = lastByteValue << 1 | firstByte & 1;
                firstByte = firstByte >> 1;
            }
            buffer[lastByteIndex] = (byte)(lastByteValue << numberOfBitsShift);
            firstByteIndex--;
            lastByteIndex--;
            while (firstByteIndex >= 0)
            {
                firstByte = buffer[firstByteIndex];
                lastByteValue = 0;
                for (int i = 0; i < 8; i++)
                {
                    lastByteValue = lastByteValue << 1 | firstByte & 1;
                    firstByte = firstByte >> 1;
                }
                // High bits go into the byte already written after it and low bits stay here, so
                // pixel bits pack against the buffer end.
                buffer[lastByteIndex + 1] |= (byte)(lastByteValue >> numberOfBitsShift2);
                buffer[lastByteIndex] = (byte)(lastByteValue << numberOfBitsShift);
                firstByteIndex--;
                lastByteIndex--;
            }
            // Reversing byte order moves the packed, bit-reversed data to the line start. Example:
            // width 5, stride 4, byte 0 = abcde000; the shift of 27 gives 3 bytes and 3 bits, so
            // index 3 becomes edcba000, and after the reverse index 0 holds edcba000.
            Array.Reverse(buffer);
        }
    }
}
