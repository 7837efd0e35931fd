/*
 * Rotates an acquired image by any angle given in degrees. Process chooses the border fill values
 * and sizes a new buffer to the rotated bounding box. It passes that buffer and the fill values to
 * a PendingStep, then dispatches on bit count to one of seven routines that copy pixels into the
 * buffer. Each routine has exact copy paths for 90, 180 and 270 degrees and a nearest-neighbour
 * inverse mapping for other angles. Each routine reports progress after every output row and stops
 * when ReportProgress returns false. The fill fields are state shared across calls: Process may
 * overwrite them, and the getters expose what it chose.
 */
#pragma warning disable

using System;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    /// <summary>
    /// Rotates the acquired image by the specified angle.
    /// </summary>
    internal class ImageRotationAction : AcquiredImageProcessorBase
    {
        /// <summary>
        /// Angle in degrees as normalized by the constructor. Process converts it to radians and
        /// treats exactly zero as nothing to do.
        /// </summary>
        float angle;

        /// <summary>
        /// Decides how fill values are obtained. Black and White set fixed values on every Process
        /// call, while any other value falls through to a one-time detection guarded by
        /// borderDetected.
        /// </summary>
        BorderColor borderColor;

        /// <summary>
        /// Set to true by the first Process call that runs detection. Later calls on the same
        /// instance then keep the fillPattern and fillByte found at that time instead of calling
        /// TryConvertPixels again.
        /// </summary>
        bool borderDetected;

        /// <summary>
        /// Holds the result of TryConvertPixels from that detection. Inside this class it is only
        /// read back through GetBorderFound.
        /// </summary>
        bool borderFound;

        /// <summary>
        /// Fill value passed to PendingStep. Process overwrites it with 0 for Black and with all 64
        /// bits set for White.
        /// </summary>
        ulong fillPattern;

        /// <summary>
        /// Single-byte fill value passed to PendingStep. For Black and White it is replaced by
        /// FindClosestPaletteIndex's result for 0 or 255, but only when inData is not null;
        /// otherwise the constructor value stays.
        /// </summary>
        byte fillByte;

        /// <summary>
        /// Creates new instance of the <see cref="ImageRotationAction"/> class.
        /// </summary>
        /// <param name="angle">Rotation angle (in degrees).</param>
        /// <param name="borderColor">Color of the rotated image border.</param>
        /// <param name="borderDetected">Specifies that the border color is already determined.</param>
        /// <param name="borderFound">Specifies that the border color was found.</param>
        /// <param name="fillPattern">Border fill value for black-and-white images.</param>
        /// <param name="fillByte">Border fill value for images with one byte per pixel.</param>
        internal ImageRotationAction(float angle, BorderColor borderColor, bool borderDetected,
            bool borderFound, ulong fillPattern, byte fillByte)
        {
            // Folds the angle by whole turns, so 450 becomes 90 and -90 becomes 270. The test is
            // strictly greater than 360, so exactly 360 stays 360 and goes through the rotation
            // paths in Process, where its computed sine and cosine decide the branch.
            while (angle > 360)
                angle -= 360;
            while (angle < 0)
                angle += 360;
            this.angle = angle;
            // The remaining arguments are stored unchanged; Process may later overwrite the fill
            // values and the detection flags.
            this.borderColor = borderColor;
            this.borderDetected = borderDetected;
            this.borderFound = borderFound;
            this.fillPattern = fillPattern;
            this.fillByte = fillByte;
        }

        /// <summary>
        /// Identifies this processor to the base class as the rotation action.
        /// </summary>
        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.Rotation;
        }

        /// <summary>
        /// These getters return the current field values, which reflect what the last Process call
        /// chose. For example, after a detection run GetBorderDetected is true and GetFillPattern
        /// returns the detected pattern.
        /// </summary>
        internal bool GetBorderDetected()
        {
            return this.borderDetected;
        }

        internal bool GetBorderFound()
        {
            return this.borderFound;
        }

        internal ulong GetFillPattern()
        {
            return this.fillPattern;
        }

        internal byte GetFillByte()
        {
            return this.fillByte;
        }

        /// <summary>
        /// Returns true only when rotated pixels were produced; then imageInfo gets the new size
        /// and outData is replaced by the new buffer. It returns false on cancellation (at the
        /// start or during a row), for a zero angle, and for a bit count the switch has no case
        /// for. In each false case outData is not reassigned.
        /// </summary>
        internal override bool Process(ImageInfo imageInfo, byte[] inData, ref byte[] outData)
        {
            // Progress 0 is reported first. A false answer is treated as cancellation, so
            // OnProcessed is raised and neither buffer nor imageInfo is touched.
            if (!ReportProgress(0, true))
            {
                OnProcessed();
                return false;
            }

            // A zero angle reports completion and returns false without calling OnProcessed,
            // unlike the other false paths, and leaves the fill fields as they were.
            if (this.angle == 0)
            {
                ReportProgress(100, false);
                return false;
            }
            else if (this.borderColor == BorderColor.Black)
            {
                // For a black border the pattern becomes all zero bits and the byte fill is looked
                // up from inData with target 0. The white branch below mirrors this with all one
                // bits and target 255.
                this.fillPattern = 0;
                if (inData != null)
                    this.fillByte = FindClosestPaletteIndex(inData, 0);
            }
            else if (this.borderColor == BorderColor.White)
            {
                this.fillPattern = UInt64.MaxValue;
                if (inData != null)
                    this.fillByte = FindClosestPaletteIndex(inData, 255);
            }
            else if (!this.borderDetected)
            {
                // The flag is set before detection runs, so detection is attempted only once per
                // instance even if TryConvertPixels returns false. Its out parameters replace both
                // fill fields.
                this.borderDetected = true;
                this.borderFound = TryConvertPixels(imageInfo, inData, outData,
                    out this.fillPattern, out this.fillByte);
            }

            int width = imageInfo.Width;
            int height = imageInfo.Height;

            byte[] outDataTemp = null;

            // Converts degrees to radians, e.g. 90 gives PI / 2. The sine and cosine are compared
            // exactly against 1 and -1 here and in every routine, so only angles whose computed
            // values hit those numbers take the quarter-turn and half-turn paths.
            double ang = this.angle * Math.PI / 180;
            double cosA = Math.Cos(ang);
            double sinA = Math.Sin(ang);

            // вычисляем высоту и ширину результирующего изображения
            if (sinA == 1 || sinA == -1)
            {
                // A quarter turn either way swaps the dimensions. A half turn (cosine exactly -1)
                // skips both branches and keeps the original size.
                width = imageInfo.Height;
                height = imageInfo.Width;
            }
            else if (cosA != -1)
            {
                // Other angles use the bounding box of the rotated pixel centres. Each new
                // half-extent is the source half-extents (size minus one, halved) projected onto
                // the new axes; it is then doubled and one is added. For a 100 x 50 image at 30
                // degrees: 0.866*49.5 + 0.5*24.5 = 55.118 gives width round(111.24) = 111, and
                // 0.5*49.5 + 0.866*24.5 = 45.968 gives height round(92.94) = 93.
                double sinHalfWidth, cosHalfHeight, absSin, absCos, newHypHalf1, newHypHalf2;
                double xWidth = imageInfo.Width;
                double yHeight = imageInfo.Height;
                sinHalfWidth = (xWidth - 1) / 2;
                cosHalfHeight = (yHeight - 1) / 2;

                absCos = Math.Abs(cosA);
                absSin = Math.Abs(sinA);

                newHypHalf1 = absCos * sinHalfWidth + absSin * cosHalfHeight;
                newHypHalf2 = absSin * sinHalfWidth + absCos * cosHalfHeight;

                height = (int)Math.Round(2 * newHypHalf2 + 1);
                width = (int)Math.Round(2 * newHypHalf1 + 1);
            }

            // outDataTemp was set to null just above, so this allocation always runs.
            if (outDataTemp == null)
            {
                // The new buffer holds height rows at the stride GetStride returns for the new
                // width, and every routine indexes output rows with that same stride.
                int outBytesPerLine = GetStride(width, imageInfo.BitCount);
                outDataTemp = new byte[outBytesPerLine * height];
            }

            // The fill values chosen above are passed on only here. PendingStep gets the new size
            // and the new buffer by reference before any pixel is copied. The routines then write
            // into that buffer, and positions they skip keep whatever it holds after this call.
            PendingStep pendingStep = new PendingStep(width, height, this.fillPattern, this.fillByte);
            pendingStep.Process(imageInfo, inData, ref outDataTemp);

            // Each routine reads source pixels from outData, the buffer as it arrived in this
            // call, not from inData, and writes into outDataTemp. It returns false if progress
            // reporting cancels. A bit count with no case leaves this false, so Process ends the
            // same way as a cancellation.
            bool repeatProcessing = false;

            // выбор обрабатываемого алгоритма
            switch (imageInfo.BitCount)
            {
                case 1: // 1 бит на пиксель
                    repeatProcessing = process1Bit(imageInfo, outData, outDataTemp, width, height, cosA, sinA);
                    break;
                case 4:	// 4 бита на пиксель 
                    repeatProcessing = process4Bit(imageInfo, outData, outDataTemp, width, height, cosA, sinA);
                    break;
                case 8:	// 8 бит на пиксель
                    repeatProcessing = process8Bit(imageInfo, outData, outDataTemp, width, height, cosA, sinA);
                    break;
                case 16:
                    repeatProcessing = process16Bit(imageInfo, outData, outDataTemp, width, height, cosA, sinA);
                    break;
                case 24:// 8 бит на канал с цветом
                    repeatProcessing = process24Bit(imageInfo, outData, outDataTemp, width, height, cosA, sinA);
                    break;
                case 32:
                    repeatProcessing = process32Bit(imageInfo, outData, outDataTemp, width, height, cosA, sinA);
                    break;
                case 48:// 16 бит на канал с цветом
                    repeatProcessing = process48Bit(imageInfo, outData, outDataTemp, width, height, cosA, sinA);
                    break;
            }

            // OnProcessed is called only on the false path. A successful rotation instead finishes
            // with a 100 percent progress report.
            if (!repeatProcessing)
            {
                OnProcessed();
            }
            else
            {
                // The size goes into imageInfo together with the buffer swap, so the new width and
                // height match the data now held in outData.
                imageInfo.SetWidth(width);
                imageInfo.SetHeight(height);
                outData = outDataTemp;
                ReportProgress(100, false);
            }
            return repeatProcessing;
        }

        /// <summary>
        /// Rotates the one bit per pixel image.
        /// </summary>
        private bool process1Bit(ImageInfo imageInfo, byte[] inData, byte[] outData, int width, int height, double cosVal, double sinVal)
        {
            // Pixels are packed most significant bit first: pixel x lives in byte x >> 3 under
            // mask 0x80 >> (x & 7), so x = 10 is byte 1, mask 0x20. Each destination bit is
            // cleared or set to match the source bit, and the other seven bits of that byte are
            // left as they were.
            int x, y, srcX, srcY, outIndex, inIndex, srcMask, dstMask;
            int inImageBytesPerLine = GetStride(imageInfo.Width, imageInfo.BitCount);
            byte[] tempInDataByte = inData;
            int outImageBytesPerLine = GetStride(width, imageInfo.BitCount);
            // Progress grows by 100 / height per output row, so a 200-row result adds 0.5 per row
            // and ends near 100.
            float size = (float)100 / height;
            float procent = 0;

            // Output pixel (x, y) takes source column y from source row width - 1 - x. Here width
            // is the source height, because Process swapped the sizes.
            if (sinVal == 1)// rotation is 90 degree
            {
                for (y = 0; y < height; y++)
                {
                    srcY = width - 1;
                    for (x = 0; x < width; x++, srcY--)
                    {
                        outIndex = (x >> 3) + y * outImageBytesPerLine;
                        inIndex = (y >> 3) + srcY * inImageBytesPerLine;
                        srcMask = 0x80 >> (y & 0x7);
                        dstMask = 0x80 >> (x & 0x7);
                        if ((tempInDataByte[inIndex] & srcMask) == 0)
                            outData[outIndex] = (byte)(outData[outIndex] & ~dstMask);
                        else
                            outData[outIndex] = (byte)(outData[outIndex] | dstMask);
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                }
            }
            else if (cosVal == -1)// rotation is 180 degree
            {
                // A half turn keeps the size, so the source stride also indexes output rows:
                // output (x, y) takes source (width - 1 - x, height - 1 - y).
                srcY = height - 1;
                for (y = 0; y < height; y++, srcY--)
                {
                    srcX = width - 1;
                    for (x = 0; x < width; x++, srcX--)
                    {
                        outIndex = (x >> 3) + y * inImageBytesPerLine;
                        inIndex = (srcX >> 3) + srcY * inImageBytesPerLine;
                        srcMask = 0x80 >> (srcX & 0x7);
                        dstMask = 0x80 >> (x & 0x7);
                        if ((tempInDataByte[inIndex] & srcMask) == 0)
                            outData[outIndex] = (byte)(outData[outIndex] & ~dstMask);
                        else
                            outData[outIndex] = (byte)(outData[outIndex] | dstMask);
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                }
            }
            else if (sinVal == -1)// rotation is 270 degree
            {
                // Output (x, y) takes source column height - 1 - y in source row x, so the first
                // output row reads the last source column from top to bottom.
                srcX = height - 1;
                for (y = 0; y < height; y++, srcX--)
                {
                    for (x = 0; x < width; x++)
                    {
                        outIndex = (x >> 3) + y * outImageBytesPerLine;
                        inIndex = (srcX >> 3) + x * inImageBytesPerLine;
                        srcMask = 0x80 >> (srcX & 0x7);
                        dstMask = 0x80 >> (x & 0x7);
                        if ((tempInDataByte[inIndex] & srcMask) == 0)
                            outData[outIndex] = (byte)(outData[outIndex] & ~dstMask);
                        else
                            outData[outIndex] = (byte)(outData[outIndex] | dstMask);
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                }
            }
            else // rotation is not multiple 90 degree
            {
                // Uses inverse mapping about the image centre: for each output pixel the matching
                // source position is found and rounded to the nearest pixel. The half-extents
                // below repeat Process's size formula without its rounding.
                double imageWidth = imageInfo.Width;
                double imageHeight = imageInfo.Height;
                double imageWidthMinus1 = (imageWidth - 1) / 2;
                double imageHeightMinus1 = (imageHeight - 1) / 2;

                double absCos, absSin, newHypWidthHalf, newHypHeightHalf;
                absCos = Math.Abs(cosVal);
                absSin = Math.Abs(sinVal);

                newHypWidthHalf = absCos * imageWidthMinus1 + absSin * imageHeightMinus1;
                newHypHeightHalf = absSin * imageWidthMinus1 + absCos * imageHeightMinus1;

                // This is the source position of output pixel (0, 0) relative to the source
                // centre, i.e. the output's top-left corner rotated back. For the 100 x 50 image
                // at 30 degrees it is about (-70.72, -12.25). Adding the centre (49.5, 24.5) below
                // puts it at (-21.22, 12.25), outside the source.
                double leftTopXpos = -cosVal * newHypWidthHalf - sinVal * newHypHeightHalf;
                double leftTopYpos = sinVal * newHypWidthHalf - cosVal * newHypHeightHalf;

                // Moving one output column steps the source position by (cos, -sin), and moving
                // one output row steps it by (sin, cos). Accumulating these steps avoids a
                // multiplication per pixel.
                double colStepX = cosVal;
                double colStepY = -sinVal;
                double rowStepX = sinVal;
                double rowStepY = cosVal;

                int w = imageInfo.Width;
                int h = imageInfo.Height;

                double xxy = leftTopXpos + imageWidthMinus1;
                double yxy = leftTopYpos + imageHeightMinus1;

                for (y = 0; y < height; y++)
                {
                    double xxyy = xxy;
                    double yxyy = yxy;
                    for (x = 0; x < width; x++, xxyy += colStepX, yxyy += colStepY)
                    {
                        // Math.Round rounds halves to even by default, so 2.5 picks pixel 2 and
                        // 3.5 picks 4. Positions outside the source are skipped, so those output
                        // pixels keep the buffer's earlier content.
                        srcX = (int)Math.Round(xxyy);
                        if (srcX >= 0 && srcX < w)
                        {
                            srcY = (int)Math.Round(yxyy);
                            if (srcY >= 0 && srcY < h)
                            {
                                outIndex = (x >> 3) + y * outImageBytesPerLine;
                                inIndex = (srcX >> 3) + srcY * inImageBytesPerLine;
                                srcMask = 0x80 >> (srcX & 0x7);
                                dstMask = 0x80 >> (x & 0x7);
                                if ((tempInDataByte[inIndex] & srcMask) == 0)
                                    outData[outIndex] = (byte)(outData[outIndex] & ~dstMask);
                                else
                                    outData[outIndex] = (byte)(outData[outIndex] | dstMask);
                            }
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    // The row step is added after the progress check, so a cancelled run stops
                    // with the rows below the current one not written.
                    xxy += rowStepX;
                    yxy += rowStepY;
                }
            }
            // Reached only when every output row was processed without cancellation.
            return true;
        }

        /// <summary>
        /// Rotates the four bits per pixel image.
        /// </summary>
        private bool process4Bit(ImageInfo imageInfo, byte[] inData, byte[] outData, int width, int height, double cosVal, double sinVal)
        {
            // Two pixels share a byte, with the even pixel in the high nibble. nibblePos combines
            // destination parity (bit 0) with source parity (bit 1) to pick one of four masks. For
            // example, destination x = 3 and source column 4 give 1: keep the destination high
            // nibble and move the source high nibble down into the low one.
            int x, y, srcX, srcY, outIndex, inIndex, nibblePos;
            int inImageBytesPerLine = GetStride(imageInfo.Width, imageInfo.BitCount);
            byte[] tempInDataByte = inData;
            int outImageBytesPerLine = GetStride(width, imageInfo.BitCount);
            float size = (float)100 / height;
            float procent = 0;

            if (sinVal == 1)// rotation is 90 degree
            {
                for (y = 0; y < height; y++)
                {
                    srcY = width - 1;
                    for (x = 0; x < width; x++, srcY--)
                    {
                        outIndex = (x >> 1) + y * outImageBytesPerLine;
                        inIndex = (y >> 1) + srcY * inImageBytesPerLine;
                        // In this branch the source column is y, so the source parity is y & 1.
                        nibblePos = (x & 1) + ((y & 1) << 1);
                        switch (nibblePos)
                        {
                            case 0:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] & 0xf0);
                                break;
                            case 1:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] >> 4);
                                break;
                            case 2:
                                // Shifting left by four moves the source low nibble up. The cast
                                // to byte drops the bits pushed past the top, so only that nibble
                                // lands in the high half.
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] << 4);
                                break;
                            case 3:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] & 0xf);
                                break;
                        }
                    }

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                }
            }
            else if (cosVal == -1)// rotation is 180 degree
            {
                srcY = height - 1;
                for (y = 0; y < height; y++, srcY--)
                {
                    srcX = width - 1;
                    for (x = 0; x < width; x++, srcX--)
                    {
                        // Both sides have the same size at a half turn, so the input stride is
                        // used for output rows as well.
                        outIndex = (x >> 1) + y * inImageBytesPerLine;
                        inIndex = (srcX >> 1) + srcY * inImageBytesPerLine;
                        nibblePos = (x & 1) + ((srcX & 1) << 1);
                        switch (nibblePos)
                        {
                            case 0:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] & 0xf0);
                                break;
                            case 1:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] >> 4);
                                break;
                            case 2:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] << 4);
                                break;
                            case 3:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] & 0xf);
                                break;
                        }
                    }

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                }
            }
            else if (sinVal == -1)// поворот на 270 градусов
            {
                // The source column runs down from the last one as output rows advance, and the
                // source row equals the output column x.
                srcX = height - 1;
                for (y = 0; y < height; y++, srcX--)
                {
                    for (x = 0; x < width; x++)
                    {
                        outIndex = (x >> 1) + y * outImageBytesPerLine;
                        inIndex = (srcX >> 1) + x * inImageBytesPerLine;
                        nibblePos = (x & 1) + ((srcX & 1) << 1);
                        switch (nibblePos)
                        {
                            case 0:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] & 0xf0);
                                break;
                            case 1:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] >> 4);
                                break;
                            case 2:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] << 4);
                                break;
                            case 3:
                                outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] & 0xf);
                                break;
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                }
            }
            else // rotation is not multiple 90 degree
            {
                double imageWidth = imageInfo.Width;
                double imageHeight = imageInfo.Height;
                double imageWidthMinus1 = (imageWidth - 1) / 2;
                double imageHeightMinus1 = (imageHeight - 1) / 2;

                double absCos, absSin, newHypWidthHalf, newHypHeightHalf;
                absCos = Math.Abs(cosVal);
                absSin = Math.Abs(sinVal);

                newHypWidthHalf = absCos * imageWidthMinus1 + absSin * imageHeightMinus1;
                newHypHeightHalf = absSin * imageWidthMinus1 + absCos * imageHeightMinus1;

                double leftTopXpos = -cosVal * newHypWidthHalf - sinVal * newHypHeightHalf;
                double leftTopYpos = sinVal * newHypWidthHalf - cosVal * newHypHeightHalf;

                double colStepX = cosVal;
                double colStepY = -sinVal;
                double rowStepX = sinVal;
                double rowStepY = cosVal;

                int w = imageInfo.Width;
                int h = imageInfo.Height;

                double xxy = leftTopXpos + imageWidthMinus1;
                double yxy = leftTopYpos + imageHeightMinus1;

                for (y = 0; y < height; y++)
                {
                    double xxyy = xxy;
                    double yxyy = yxy;
                    for (x = 0; x < width; x++, xxyy += colStepX, yxyy += colStepY)
                    {
                        // Same inverse mapping and rounding as the one-bit routine; only the copy
                        // of the hit pixel differs.
                        srcX = (int)Math.Round(xxyy);
                        if (srcX >= 0 && srcX < w)
                        {
                            srcY = (int)Math.Round(yxyy);
                            if (srcY >= 0 && srcY < h)
                            {
                                outIndex = (x >> 1) + y * outImageBytesPerLine;
                                inIndex = (srcX >> 1) + srcY * inImageBytesPerLine;
                                // Parity here comes from x and srcX, since the source column
                                // changes freely at arbitrary angles.
                                nibblePos = (x & 1) + ((srcX & 1) << 1);
                                switch (nibblePos)
                                {
                                    case 0:
                                        outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] & 0xf0);
                                        break;
                                    case 1:
                                        outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] >> 4);
                                        break;
                                    case 2:
                                        outData[outIndex] = (byte)(outData[outIndex] & 0xf | tempInDataByte[inIndex] << 4);
                                        break;
                                    case 3:
                                        outData[outIndex] = (byte)(outData[outIndex] & 0xf0 | tempInDataByte[inIndex] & 0xf);
                                        break;
                                }
                            }
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    // Moves the row start one output row further in source space, by (sin, cos).
                    xxy += rowStepX;
                    yxy += rowStepY;
                }
            }

            return true;
        }

        /// <summary>
        /// Rotates the eight bits per pixel image.
        /// </summary>
        private bool process8Bit(ImageInfo imageInfo, byte[] inData, byte[] outData, int width, int height, double cosVal, double sinVal)
        {
            // At one byte per pixel the bytes are copied directly, and the loops advance by whole
            // row offsets or single bytes instead of tracking two pixel coordinates.
            int x, srcX, srcY, outIndex, inIndex, outRowStart, inRowStart;
            int inImageBytesPerLine = GetStride(imageInfo.Width, imageInfo.BitCount);
            byte[] tempInDataByte = inData;
            int outImageBytesPerLine = GetStride(width, imageInfo.BitCount);
            // For height 0 this float division gives infinity rather than throwing; in that case
            // only the half-turn branch below throws.
            float size = (float)100 / height;
            float procent = 0;

            if (sinVal == 1)// rotation is 90 degree
            {
                // Each output row x is source column x, read from the last source row upward. The
                // inner loop starts at the last row's offset and subtracts the stride until it
                // passes row 0, writing width bytes, one per source row.
                int lastInRowStart = (width - 1) * inImageBytesPerLine;
                outRowStart = 0;
                for (x = 0; x < height; x++)
                {
                    outIndex = outRowStart;
                    // The loop ends on inRowStart becoming negative, so it runs exactly width
                    // times when lastInRowStart is a whole multiple of the stride.
                    for (inRowStart = lastInRowStart; inRowStart >= 0; outIndex++, inRowStart -= inImageBytesPerLine)
                        outData[outIndex] = tempInDataByte[inRowStart + x];

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else if (cosVal == -1)// rotation is 180 degree
            {
                // When height is 0 and the stride is positive, this product is negative and the
                // method throws ApplicationException before writing anything.
                int heightByInByte = (height - 1) * inImageBytesPerLine;
                if (heightByInByte < 0)
                    throw new System.ApplicationException();
                outRowStart = 0;
                inRowStart = heightByInByte;
                // Output rows advance and source rows retreat by the same stride. Within a row the
                // bytes are copied in reverse, e.g. with width 4, output bytes 0..3 take source
                // bytes 3..0 of the mirrored row.
                while (outRowStart <= heightByInByte)
                {
                    int outRowEnd = outRowStart + width;
                    for (outIndex = outRowStart, inIndex = width - 1 + inRowStart; outIndex < outRowEnd; outIndex++, inIndex--)
                        outData[outIndex] = tempInDataByte[inIndex];

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += inImageBytesPerLine;
                    inRowStart -= inImageBytesPerLine;
                }
            }
            else if (sinVal == -1)// rotation is 270 degree
            {
                // inLimit stays one past the current source column's pixel in the last source row,
                // dropping by one as srcX does. For a source 3 wide and 2 tall with stride 4:
                // inLimit starts at 7, srcX = 2 reads indices 2 and 6; then inLimit is 6 and srcX
                // = 1 reads 1 and 5.
                int inLimit = (width - 1) * inImageBytesPerLine + height;
                outRowStart = 0;
                for (srcX = height - 1; srcX >= 0; srcX--)
                {
                    outIndex = outRowStart;
                    for (inIndex = srcX; inIndex < inLimit; outIndex++, inIndex += inImageBytesPerLine)
                        outData[outIndex] = tempInDataByte[inIndex];
                    inLimit--;

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else
            {
                double imageWidth = imageInfo.Width;
                double imageHeight = imageInfo.Height;

                double imageWidthMinus1 = (imageWidth - 1) / 2;
                double imageHeightMinus1 = (imageHeight - 1) / 2;

                double absCos, absSin, newHypWidthHalf, newHypHeightHalf;
                absCos = Math.Abs(cosVal);
                absSin = Math.Abs(sinVal);

                newHypWidthHalf = absCos * imageWidthMinus1 + absSin * imageHeightMinus1;
                newHypHeightHalf = absSin * imageWidthMinus1 + absCos * imageHeightMinus1;

                double leftTopXpos = -cosVal * newHypWidthHalf - sinVal * newHypHeightHalf;
                double leftTopYpos = sinVal * newHypWidthHalf - cosVal * newHypHeightHalf;

                double colStepX = cosVal;
                double colStepY = -sinVal;
                double rowStepX = sinVal;
                double rowStepY = cosVal;

                int lastOutRowStart = (height - 1) * outImageBytesPerLine;
                int w = imageInfo.Width;
                int h = imageInfo.Height;

                outRowStart = 0;

                double xxy = leftTopXpos + imageWidthMinus1;
                double yxy = leftTopYpos + imageHeightMinus1;

                // Rows are walked by byte offset up to the start of the last output row rather
                // than by a row counter.
                while (outRowStart <= lastOutRowStart)
                {
                    int outRowEnd = outRowStart + width;
                    double units = xxy;
                    double tens = yxy;

                    for (outIndex = outRowStart; outIndex < outRowEnd; outIndex++, units += colStepX, tens += colStepY)
                    {
                        // units and tens hold the running source x and y for this output row,
                        // starting from the row's left end.
                        srcX = (int)Math.Round(units);
                        if (srcX >= 0 && srcX < w)
                        {
                            srcY = (int)Math.Round(tens);
                            if (srcY >= 0 && srcY < h)
                            {
                                // The source offset is column plus row times the input stride, one
                                // byte per pixel.
                                outData[outIndex] = tempInDataByte[srcX + srcY * inImageBytesPerLine];
                            }
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                    xxy += rowStepX;
                    yxy += rowStepY;
                }
            }

            return true;
        }

        /// <summary>
        /// Rotates the sixteen bits per pixel image.
        /// </summary>
        private bool process16Bit(ImageInfo imageInfo, byte[] inData, byte[] outData, int width, int height, double cosVal, double sinVal)
        {
            // Two bytes per pixel. Every branch copies both bytes of a pixel together, in their
            // stored order.
            int x, y, srcX, srcY, srcOffset, outIndex, inIndex, outRowStart, inRowStart;
            int inImageBytesPerLine = GetStride(imageInfo.Width, imageInfo.BitCount);
            byte[] tempInDataByte = inData;
            int outImageBytesPerLine = GetStride(width, imageInfo.BitCount);
            float size = (float)100 / height;
            float procent = 0;

            if (sinVal == 1)// rotation is 90 degree
            {
                int lastInRowStart = (width - 1) * inImageBytesPerLine;
                // height is the source width here, so height << 1 is the unpadded byte length of a
                // source row. Stepping srcOffset by 2 visits each source column once.
                int inRowBytes = height << 1;
                outRowStart = 0;

                for (srcOffset = 0; srcOffset < inRowBytes; srcOffset += 2)
                {
                    outIndex = outRowStart;
                    for (inIndex = lastInRowStart; inIndex >= 0; outIndex += 2, inIndex -= inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex + srcOffset];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex + srcOffset];
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else if (cosVal == -1)// rotation is 180 degree
            {
                // rowBytes is the unpadded row length. The inner loop starts at the last pixel of
                // the mirrored source row (rowBytes - 2 past its start) and walks back two bytes
                // per pixel.
                int rowBytes = width << 1;
                int heightByInByte = (height - 1) * inImageBytesPerLine;
                if (heightByInByte < 0)
                    throw new System.ApplicationException();
                outRowStart = 0;
                inRowStart = heightByInByte;

                while (outRowStart <= heightByInByte)
                {
                    int outRowEnd = outRowStart + rowBytes;
                    // For width 3, output bytes 0, 2, 4 take source pixels starting at 4, 2, 0 of
                    // the mirrored row.
                    for (outIndex = outRowStart, inIndex = rowBytes - 2 + inRowStart; outIndex < outRowEnd; outIndex += 2, inIndex -= 2)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += inImageBytesPerLine;
                    inRowStart -= inImageBytesPerLine;
                }
            }
            else if (sinVal == -1)// поворот на 270 градусов
            {
                int doubleHeigthInBytes = height << 1;
                // The bound sits just past the last byte of the current column's pixel in the last
                // source row. It drops by 2 with srcOffset, so the inner loop reads exactly one
                // pixel per source row.
                int inLimit = (width - 1) * inImageBytesPerLine + (height << 1);
                outRowStart = 0;

                for (srcOffset = doubleHeigthInBytes - 2; srcOffset >= 0; srcOffset -= 2)
                {
                    outIndex = outRowStart;
                    for (inIndex = srcOffset; inIndex < inLimit; outIndex += 2, inIndex += inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                    }
                    inLimit -= 2;
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else// поворот не кратен 90
            {
                double imageWidth = imageInfo.Width;
                double imageHeight = imageInfo.Height;

                double imageWidthMinus1 = (imageWidth - 1) / 2;
                double imageHeightMinus1 = (imageHeight - 1) / 2;

                double absCos, absSin, newHypWidthHalf, newHypHeightHalf;
                absCos = Math.Abs(cosVal);
                absSin = Math.Abs(sinVal);

                newHypWidthHalf = absCos * imageWidthMinus1 + absSin * imageHeightMinus1;
                newHypHeightHalf = absSin * imageWidthMinus1 + absCos * imageHeightMinus1;

                // Same corner as the other depths, with the factors written in the other order.
                double leftTopXpos = -newHypWidthHalf * cosVal - newHypHeightHalf * sinVal;
                double leftTopYpos = newHypWidthHalf * sinVal - newHypHeightHalf * cosVal;

                double colStepX = cosVal;
                double colStepY = -sinVal;
                double rowStepX = sinVal;
                double rowStepY = cosVal;

                int w = imageInfo.Width;
                int h = imageInfo.Height;

                double xxy = leftTopXpos + imageWidthMinus1;
                double yxy = leftTopYpos + imageHeightMinus1;

                for (y = 0; y < height; y++)
                {
                    double loan = xxy;
                    double tens = yxy;

                    for (x = 0; x < width; x++, loan += colStepX, tens += colStepY)
                    {
                        srcX = (int)Math.Round(loan);
                        if (srcX >= 0 && srcX < w)
                        {
                            srcY = (int)Math.Round(tens);
                            if (srcY >= 0 && srcY < h)
                            {
                                // Pixel coordinates become byte offsets by doubling, e.g. srcX = 7
                                // starts at byte 14 of its source row.
                                int xx = srcX << 1;
                                int yyXPlus = x << 1;
                                outData[yyXPlus + y * outImageBytesPerLine] = tempInDataByte[xx + srcY * inImageBytesPerLine];
                                outData[1 + yyXPlus + y * outImageBytesPerLine] = tempInDataByte[1 + xx + srcY * inImageBytesPerLine];
                            }
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    xxy += rowStepX;
                    yxy += rowStepY;
                }
            }

            return true;
        }

        /// <summary>
        /// Rotates the twenty four bits per pixel image.
        /// </summary>
        private bool process24Bit(ImageInfo imageInfo, byte[] inData, byte[] outData, int width, int height, double cosVal, double sinVal)
        {
            // Three bytes per pixel, copied as a group. Offsets are multiplied by 3, since that is
            // not a power of two and cannot be a shift.
            int srcX, srcY, srcOffset, outIndex, inIndex, outRowStart, inRowStart;
            int inImageBytesPerLine = GetStride(imageInfo.Width, imageInfo.BitCount);
            byte[] tempInDataByte = inData;
            int outImageBytesPerLine = GetStride(width, imageInfo.BitCount);
            float size = (float)100 / height;
            float procent = 0;

            if (sinVal == 1)// поворот на 90 градусов
            {
                int inImageWidthInByte = (width - 1) * inImageBytesPerLine;
                // Holds height * 3, the unpadded byte length of a source row, because height is
                // the source width in this quarter-turn branch.
                int heightShiftPlus1 = height * 3;
                outRowStart = 0;

                for (srcOffset = 0; srcOffset < heightShiftPlus1; srcOffset += 3)
                {
                    outIndex = outRowStart;
                    for (inIndex = inImageWidthInByte; inIndex >= 0; outIndex += 3, inIndex -= inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex + srcOffset];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex + srcOffset];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex + srcOffset];
                    }
                    procent += size;

                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else if (cosVal == -1)// поворот на 180 градусов
            {
                // For a 5-pixel row rowBytes is 15, and the first source pixel read starts at byte
                // 12 of the mirrored row.
                int rowBytes = width * 3;
                int heightByInByte = (height - 1) * inImageBytesPerLine;
                if (heightByInByte < 0)
                    throw new System.ApplicationException();
                outRowStart = 0;
                inRowStart = heightByInByte;

                while (outRowStart <= heightByInByte)
                {
                    int outRowEnd = outRowStart + rowBytes;
                    for (outIndex = outRowStart, inIndex = rowBytes - 3 + inRowStart; outIndex < outRowEnd; outIndex += 3, inIndex -= 3)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex];
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += inImageBytesPerLine;
                    inRowStart -= inImageBytesPerLine;
                }
            }
            else if (sinVal == -1)// поворот на 270 градусов
            {
                int doubleHeigthInBytes = height * 3;
                // The bound sits just past the current column's pixel in the last source row.
                // Lowering it by 3 per outer step keeps it aligned with srcOffset.
                int inLimit = (width - 1) * inImageBytesPerLine + doubleHeigthInBytes;
                outRowStart = 0;

                for (srcOffset = doubleHeigthInBytes - 3; srcOffset >= 0; srcOffset -= 3)
                {
                    outIndex = outRowStart;
                    for (inIndex = srcOffset; inIndex < inLimit; outIndex += 3, inIndex += inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex];
                    }
                    inLimit -= 3;

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else
            {
                double imageWidth = imageInfo.Width;
                double imageHeight = imageInfo.Height;

                double imageWidthMinus1 = (imageWidth - 1) / 2;
                double imageHeightMinus1 = (imageHeight - 1) / 2;

                double absCos, absSin, newHypWidthHalf, newHypHeightHalf;
                absCos = Math.Abs(cosVal);
                absSin = Math.Abs(sinVal);

                newHypWidthHalf = absCos * imageWidthMinus1 + absSin * imageHeightMinus1;
                newHypHeightHalf = absSin * imageWidthMinus1 + absCos * imageHeightMinus1;

                double leftTopXpos = -newHypWidthHalf * cosVal - newHypHeightHalf * sinVal;
                double leftTopYpos = newHypWidthHalf * sinVal - newHypHeightHalf * cosVal;

                double colStepX = cosVal;
                double colStepY = -sinVal;
                double rowStepX = sinVal;
                double rowStepY = cosVal;

                int w = imageInfo.Width;
                int h = imageInfo.Height;
                int lastOutRowStart = (height - 1) * outImageBytesPerLine;

                outRowStart = 0;

                double xxy = leftTopXpos + imageWidthMinus1;
                double yxy = leftTopYpos + imageHeightMinus1;
                // The row loop ends after the row starting at lastOutRowStart, giving height rows.
                while (outRowStart <= lastOutRowStart)
                {
                    // yyy is the offset of the last pixel in the output row, so the loop runs
                    // while outIndex <= yyy. For example, width 4 from row start 0 gives 9 and
                    // visits 0, 3, 6, 9.
                    int yyy = outRowStart + (width - 1) * 3;
                    double units = xxy;
                    double tens = yxy;

                    for (outIndex = outRowStart; outIndex <= yyy; outIndex += 3, units += colStepX, tens += colStepY)
                    {
                        srcX = (int)Math.Round(units);
                        if (srcX >= 0 && srcX < w)
                        {
                            srcY = (int)Math.Round(tens);
                            if (srcY >= 0 && srcY < h)
                            {
                                // For srcX = 5 the source pixel begins at byte 15 of its row.
                                int xx = srcX * 3;
                                outData[outIndex] = tempInDataByte[xx + srcY * inImageBytesPerLine];
                                outData[1 + outIndex] = tempInDataByte[1 + xx + srcY * inImageBytesPerLine];
                                outData[2 + outIndex] = tempInDataByte[2 + xx + srcY * inImageBytesPerLine];
                            }
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                    xxy += rowStepX;
                    yxy += rowStepY;
                }
            }

            return true;
        }

        /// <summary>
        /// Rotates the thirty two bits per pixel image.
        /// </summary>
        private bool process32Bit(ImageInfo imageInfo, byte[] inData, byte[] outData, int width, int height, double cosVal, double sinVal)
        {
            // Four bytes per pixel, so offsets use shifts by 2, and each pixel's four bytes are
            // copied in stored order.
            int x, y, srcX, srcY, srcOffset, outIndex, inIndex, outRowStart, inRowStart;
            int inImageBytesPerLine = GetStride(imageInfo.Width, imageInfo.BitCount);
            byte[] tempInDataByte = inData;
            int outImageBytesPerLine = GetStride(width, imageInfo.BitCount);
            float size = (float)100 / height;
            float procent = 0;

            if (sinVal == 1)// поворот на 90 градусов
            {
                int inImageWidthInByte = (width - 1) * inImageBytesPerLine;
                // height << 2 is the unpadded source row length, since height here is the source
                // width; e.g. 10 pixels give 40 bytes.
                int heightShiftPlus1 = (height << 2);
                outRowStart = 0;

                for (srcOffset = 0; srcOffset < heightShiftPlus1; srcOffset += 4)
                {
                    outIndex = outRowStart;
                    for (inIndex = inImageWidthInByte; inIndex >= 0; outIndex += 4, inIndex -= inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex + srcOffset];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex + srcOffset];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex + srcOffset];
                        outData[3 + outIndex] = tempInDataByte[3 + inIndex + srcOffset];
                    }
                    procent += size;

                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else if (cosVal == -1)// поворот на 180 градусов
            {
                int rowBytes = (width << 2);
                int heightByInByte = (height - 1) * inImageBytesPerLine;
                if (heightByInByte < 0)
                    throw new System.ApplicationException();
                outRowStart = 0;
                inRowStart = heightByInByte;

                while (outRowStart <= heightByInByte)
                {
                    int outRowEnd = outRowStart + rowBytes;
                    for (outIndex = outRowStart, inIndex = rowBytes - 4 + inRowStart; outIndex < outRowEnd; outIndex += 4, inIndex -= 4)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex];
                        outData[3 + outIndex] = tempInDataByte[3 + inIndex];
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += inImageBytesPerLine;
                    inRowStart -= inImageBytesPerLine;
                }
            }
            else if (sinVal == -1)// поворот на 270 градусов
            {
                int doubleHeigthInBytes = (height << 2);
                // Same shrinking bound as the narrower depths, lowered by 4 per source column.
                int inLimit = (width - 1) * inImageBytesPerLine + doubleHeigthInBytes;
                outRowStart = 0;

                for (srcOffset = doubleHeigthInBytes - 4; srcOffset >= 0; srcOffset -= 4)
                {
                    outIndex = outRowStart;
                    for (inIndex = srcOffset; inIndex < inLimit; outIndex += 4, inIndex += inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex];
                        outData[3 + outIndex] = tempInDataByte[3 + inIndex];
                    }
                    inLimit -= 4;

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else//rotation is not multiple to 90 degree
            {
                double imageWidth = imageInfo.Width;
                double imageHeight = imageInfo.Height;

                double imageWidthMinus1 = (imageWidth - 1) / 2;
                double imageHeightMinus1 = (imageHeight - 1) / 2;

                double absCos, absSin, newHypWidthHalf, newHypHeightHalf;
                absCos = Math.Abs(cosVal);
                absSin = Math.Abs(sinVal);

                newHypWidthHalf = absCos * imageWidthMinus1 + absSin * imageHeightMinus1;
                newHypHeightHalf = absSin * imageWidthMinus1 + absCos * imageHeightMinus1;

                // Same corner and steps as the other depths; only the per-pixel copy differs.
                double leftTopXpos = -cosVal * newHypWidthHalf - sinVal * newHypHeightHalf;
                double leftTopYpos = sinVal * newHypWidthHalf - cosVal * newHypHeightHalf;

                double colStepX = cosVal;
                double colStepY = -sinVal;
                double rowStepX = sinVal;
                double rowStepY = cosVal;

                int w = imageInfo.Width;
                int h = imageInfo.Height;

                double xxy = leftTopXpos + imageWidthMinus1;
                double yxy = leftTopYpos + imageHeightMinus1;

                for (y = 0; y < height; y++)
                {
                    double units = xxy;
                    double tens = yxy;

                    for (x = 0; x < width; x++, units += colStepX, tens += colStepY)
                    {
                        srcX = (int)Math.Round(units);
                        if (srcX >= 0 && srcX < w)
                        {
                            srcY = (int)Math.Round(tens);
                            if (srcY >= 0 && srcY < h)
                            {
                                // Shifting by 2 multiplies by 4, so srcX = 3 starts at byte 12 of
                                // its source row, and output x = 3 starts at byte 12 of its output
                                // row.
                                int tempByInDataX = srcX << 2;
                                int yoX = x << 2;
                                outData[yoX + y * outImageBytesPerLine] = tempInDataByte[tempByInDataX + srcY * inImageBytesPerLine];
                                outData[1 + yoX + y * outImageBytesPerLine] = tempInDataByte[1 + tempByInDataX + srcY * inImageBytesPerLine];
                                outData[2 + yoX + y * outImageBytesPerLine] = tempInDataByte[2 + tempByInDataX + srcY * inImageBytesPerLine];
                                outData[3 + yoX + y * outImageBytesPerLine] = tempInDataByte[3 + tempByInDataX + srcY * inImageBytesPerLine];
                            }
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    xxy += rowStepX;
                    yxy += rowStepY;
                }
            }
            return true;
        }

        /// <summary>
        /// Rotates the forty eight bits per pixel image.
        /// </summary>
        private bool process48Bit(ImageInfo imageInfo, byte[] inData, byte[] outData, int width, int height, double cosVal, double sinVal)
        {
            // Six bytes per pixel, copied byte by byte in stored order in every branch.
            int x, y, srcX, srcY, srcOffset, outIndex, inIndex, outRowStart, inRowStart;
            int inImageBytesPerLine = GetStride(imageInfo.Width, imageInfo.BitCount);
            byte[] tempInDataByte = inData;
            int outImageBytesPerLine = GetStride(width, imageInfo.BitCount);
            float size = (float)100 / height;
            float procent = 0;

            if (sinVal == 1)// поворот на 90 градусов
            {
                int inImageWidthInByte = (width - 1) * inImageBytesPerLine;
                // height * 6 is the unpadded byte length of a source row, height being the source
                // width in this quarter-turn branch.
                int heightShiftPlus1 = height * 6;
                outRowStart = 0;

                for (srcOffset = 0; srcOffset < heightShiftPlus1; srcOffset += 6)
                {
                    outIndex = outRowStart;
                    for (inIndex = inImageWidthInByte; inIndex >= 0; outIndex += 6, inIndex -= inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex + srcOffset];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex + srcOffset];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex + srcOffset];
                        outData[3 + outIndex] = tempInDataByte[3 + inIndex + srcOffset];
                        outData[4 + outIndex] = tempInDataByte[4 + inIndex + srcOffset];
                        outData[5 + outIndex] = tempInDataByte[5 + inIndex + srcOffset];
                    }
                    procent += size;

                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else if (cosVal == -1)// поворот на 180 градусов
            {
                // For a 5-pixel row rowBytes is 30, and the copy starts 24 bytes into the mirrored
                // source row.
                int rowBytes = width * 6;
                int heightByInByte = (height - 1) * inImageBytesPerLine;
                if (heightByInByte < 0)
                    throw new System.ApplicationException();
                outRowStart = 0;
                inRowStart = heightByInByte;

                while (outRowStart <= heightByInByte)
                {
                    int outRowEnd = outRowStart + rowBytes;
                    for (outIndex = outRowStart, inIndex = rowBytes - 6 + inRowStart; outIndex < outRowEnd; outIndex += 6, inIndex -= 6)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex];
                        outData[3 + outIndex] = tempInDataByte[3 + inIndex];
                        outData[4 + outIndex] = tempInDataByte[4 + inIndex];
                        outData[5 + outIndex] = tempInDataByte[5 + inIndex];
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += inImageBytesPerLine;
                    inRowStart -= inImageBytesPerLine;
                }
            }
            else if (sinVal == -1)// поворот на 270 градусов
            {
                int doubleHeigthInBytes = height * 6;
                // The bound sits just past the current column's pixel in the last source row and
                // is lowered by 6 per outer step.
                int inLimit = (width - 1) * inImageBytesPerLine + doubleHeigthInBytes;
                outRowStart = 0;

                for (srcOffset = doubleHeigthInBytes - 6; srcOffset >= 0; srcOffset -= 6)
                {
                    outIndex = outRowStart;
                    for (inIndex = srcOffset; inIndex < inLimit; outIndex += 6, inIndex += inImageBytesPerLine)
                    {
                        outData[outIndex] = tempInDataByte[inIndex];
                        outData[1 + outIndex] = tempInDataByte[1 + inIndex];
                        outData[2 + outIndex] = tempInDataByte[2 + inIndex];
                        outData[3 + outIndex] = tempInDataByte[3 + inIndex];
                        outData[4 + outIndex] = tempInDataByte[4 + inIndex];
                        outData[5 + outIndex] = tempInDataByte[5 + inIndex];
                    }
                    inLimit -= 6;

                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    outRowStart += outImageBytesPerLine;
                }
            }
            else//rotate is not multiple to 90 degree
            {
                double imageWidth = imageInfo.Width;
                double imageHeight = imageInfo.Height;

                double imageWidthMinus1 = (imageWidth - 1) / 2;
                double imageHeightMinus1 = (imageHeight - 1) / 2;

                double absCos, absSin, newHypWidthHalf, newHypHeightHalf;
                absCos = Math.Abs(cosVal);
                absSin = Math.Abs(sinVal);

                newHypWidthHalf = absCos * imageWidthMinus1 + absSin * imageHeightMinus1;
                newHypHeightHalf = absSin * imageWidthMinus1 + absCos * imageHeightMinus1;

                double leftTopXpos = -cosVal * newHypWidthHalf - sinVal * newHypHeightHalf;
                double leftTopYpos = sinVal * newHypWidthHalf - cosVal * newHypHeightHalf;

                double colStepX = cosVal;
                double colStepY = -sinVal;
                double rowStepX = sinVal;
                double rowStepY = cosVal;

                int w = imageInfo.Width;
                int h = imageInfo.Height;

                double xxy = leftTopXpos + imageWidthMinus1;
                double yxy = leftTopYpos + imageHeightMinus1;

                for (y = 0; y < height; y++)
                {
                    double units = xxy;
                    double tens = yxy;

                    for (x = 0; x < width; x++, units += colStepX, tens += colStepY)
                    {
                        srcX = (int)Math.Round(units);
                        if (srcX >= 0 && srcX < w)
                        {
                            srcY = (int)Math.Round(tens);
                            if (srcY >= 0 && srcY < h)
                            {
                                // Source and destination pixels start at 6 times their columns,
                                // e.g. column 4 at byte 24.
                                int tempByInDataX = srcX * 6;
                                int yoX = 6 * x;
                                outData[yoX + y * outImageBytesPerLine] = tempInDataByte[tempByInDataX + srcY * inImageBytesPerLine];
                                outData[1 + yoX + y * outImageBytesPerLine] = tempInDataByte[1 + tempByInDataX + srcY * inImageBytesPerLine];
                                outData[2 + yoX + y * outImageBytesPerLine] = tempInDataByte[2 + tempByInDataX + srcY * inImageBytesPerLine];
                                outData[3 + yoX + y * outImageBytesPerLine] = tempInDataByte[3 + tempByInDataX + srcY * inImageBytesPerLine];
                                outData[4 + yoX + y * outImageBytesPerLine] = tempInDataByte[4 + tempByInDataX + srcY * inImageBytesPerLine];
                                outData[5 + yoX + y * outImageBytesPerLine] = tempInDataByte[5 + tempByInDataX + srcY * inImageBytesPerLine];
                            }
                        }
                    }
                    procent += size;
                    if (!ReportProgress(procent, true))// ошибка отмены
                        return false;
                    xxy += rowStepX;
                    yxy += rowStepY;
                }
            }
            // Reached only when all output rows were written without cancellation, which lets
            // Process adopt the new buffer.
            return true;
        }
    }
}
