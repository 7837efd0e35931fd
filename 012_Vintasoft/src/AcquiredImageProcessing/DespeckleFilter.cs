/*
 * Removes small specks from an acquired image by painting them with a fill color that the base
 * class works out once, from the first image processed. Process allocates a mask with one byte per
 * pixel and picks a method by bit depth. That method marks every pixel that differs from the fill
 * color, then calls Despeckle, which groups the marked pixels into 8-connected blobs and labels
 * each blob by its size. The method then writes the fill back in three passes: all small blobs,
 * medium blobs with no large or background-sized blob near them, and background-sized blobs that
 * touch the image border. The blob routines share the mask, the offset list and the running count
 * through fields, so the count is reset before each flood and each blob is classified before the
 * next one is collected.
 */
using System;

using Vintasoft.Twain;
using Vintasoft.Twain.ImageProcessing;

namespace AcquiredImageProcessing
{
    /// <summary>
    /// Represents a filter that removes dots from image. 
    /// </summary>
    internal class DespeckleFilter : AcquiredImageProcessorBase
    {
        /// <summary>
        /// Each argument goes through its setter, so out-of-range values are clamped rather than
        /// rejected. For example, minSize -5 becomes 0 and maximumBackgroundDiameter 5000 becomes
        /// 3000.
        /// </summary>
        internal DespeckleFilter(int minSize, int mediumSize, int maximumDiameter, int maximumBackgroundDiameter)
        {
            SetMinNoiseSize(minSize);
            SetSmallSize(mediumSize);
            SetClusterRadius(maximumDiameter);
            SetMaxSpeckleSize(maximumBackgroundDiameter);
        }

        #region Constants

        /// <summary>
        /// Equals the length that Process allocates for temp_image_list, the list into which
        /// FindBlobs and Fill_blob record blob offsets.
        /// </summary>
        const int MAX_BLOB_COUNT = 4000;

        /// <summary>
        /// Mask label for a pixel that differs from the fill color and is not yet in any blob;
        /// Despeckle starts a new blob at each pixel that still carries it. Pixels that match the
        /// fill color keep the zero the new array starts with, and no pass treats zero as a label.
        /// </summary>
        const byte DESPECKLE_WHITE = 255;

        /// <summary>
        /// Temporary label that FindBlobs puts on each pixel it visits, so the flood never returns
        /// to that pixel; FindBlobsSetColor then replaces it with the blob's class.
        /// </summary>
        const byte RED = 247;

        /// <summary>
        /// Class labels. BLACK blobs are left as they are. DARK blobs are always painted with the
        /// fill. MEDIUM blobs are painted only when IsInset finds no BLACK or BACKGROUND pixel near
        /// them. WINDOWED marks pixels that Fill_blob has already collected. BACKGROUND blobs are
        /// painted only when they touch the image border.
        /// </summary>
        const byte DESPECKLE_BLACK = 240;
        const byte DESPECKLE_DARK = 241;
        const byte DESPECKLE_MEDIUM = 242;
        const byte DESPECKLE_WINDOWED = 243;
        const byte DESPECKLE_BACKGROUND = 245;

        #endregion


        #region Fields

        /// <summary>
        /// Set by Process on its first call, so the fill color comes from the first image and is
        /// reused by later calls until SetInitialized(false) is called.
        /// </summary>
        bool m_Initialized = false;
        /// <summary>
        /// Result of that one computation; while it is false, every Process call returns false
        /// without touching the image.
        /// </summary>
        bool m_Succeeded = false;
        /// <summary>
        /// Fill color packed into a 64-bit value. Each per-format method unpacks different bytes of
        /// it, and FilterBpp1 only checks whether it is zero.
        /// </summary>
        ulong m_FillColor;
        /// <summary>
        /// Palette index for 4 and 8 bpp, or the pixel bit for 1 bpp, that FilterBpp1/4/8 use to
        /// decide which pixels match the fill.
        /// </summary>
        byte m_FillValue;

        /// <summary>
        /// Size thresholds in pixels, compared with a blob's pixel count in FindBlobsSetColor:
        /// below s_Size is DARK, below m_Size is MEDIUM, below m_Backgr_size is BACKGROUND.
        /// m_Diameter_size is the half-width of the square that IsInset searches, and 0 turns off
        /// the medium pass.
        /// </summary>
        int s_Size = 8;
        int m_Size = 25;
        int m_Diameter_size = 30;
        int m_Backgr_size = 400;

        /// <summary>
        /// Pixel count of the blob being collected, shared by FindBlobs, Fill_blob,
        /// FindBlobsSetColor and the write-back loops. Callers reset it to 0 before each flood and
        /// afterwards read it as the number of valid entries in temp_image_list.
        /// </summary>
        int m_Count;

        /// <summary>
        /// Label mask with one byte per pixel, indexed y * SourceWidth + x without the row padding
        /// of imageData; each Process call allocates a new one.
        /// </summary>
        byte[] temp_image;
        /// <summary>
        /// Mask offsets of the pixels in the current blob, in visiting order; x is recovered as
        /// offset % width and y as offset / width.
        /// </summary>
        int[] temp_image_list;

        /// <summary>
        /// Set by FindBlobs when the blob touches a BLACK pixel; that forces FindBlobsSetColor to
        /// keep the blob BLACK.
        /// </summary>
        bool m_ispeck;

        #endregion


        #region Settings

        /// <summary>
        /// Sets the minimum dot size, in pixels.
        /// </summary>
        internal void SetMinNoiseSize(int value)
        {
            // Clamps to 0..100. With 0, no blob becomes DARK, because a blob's count is at least 1
            // and the test is count < s_Size.
            if (value < 0)
                s_Size = 0;
            else if (value > 100)
                s_Size = 100;
            else
                s_Size = value;
        }

        /// <summary>
        /// Sets the medium dot size, in pixels.
        /// </summary>
        internal void SetSmallSize(int value)
        {
            // Clamps to 0..100. If it is not larger than s_Size, no blob becomes MEDIUM, because
            // the DARK test runs first.
            if (value < 0)
                m_Size = 0;
            else if (value > 100)
                m_Size = 100;
            else
                m_Size = value;
        }

        /// <summary>
        /// Sets the radius, in pixels, that is searched around a medium dot for black or background pixels.
        /// </summary>
        internal void SetClusterRadius(int value)
        {
            // Clamps to 0..100. A value of 0 skips the medium pass in every FilterBpp method, so
            // MEDIUM blobs keep their original pixels.
            if (value < 0)
                m_Diameter_size = 0;
            else if (value > 100)
                m_Diameter_size = 100;
            else
                m_Diameter_size = value;
        }

        /// <summary>
        /// Sets the maximum size, in pixels, of a blob that is treated as background.
        /// </summary>
        internal void SetMaxSpeckleSize(int value)
        {
            // Clamps to 0..3000. FindBlobs stops counting at 2000, so blobs of 2000 pixels or more
            // are classed BLACK even when this limit is higher.
            if (value < 0)
                m_Backgr_size = 0;
            else if (value > 3000)
                m_Backgr_size = 3000;
            else
                m_Backgr_size = value;
        }

        /// <summary>
        /// Gets a value indicating whether the fill color is already calculated.
        /// </summary>
        internal bool GetInitialized()
        {
            return m_Initialized;
        }

        /// <summary>
        /// Sets a value indicating whether the fill color is already calculated.
        /// </summary>
        internal void SetInitialized(bool value)
        {
            // Setting it to false makes the next Process call recompute the fill color from that
            // call's image.
            m_Initialized = value;
        }

        /// <summary>
        /// Gets a value indicating whether the fill color was calculated successfully.
        /// </summary>
        internal bool GetSucceeded()
        {
            return m_Succeeded;
        }

        /// <summary>
        /// Sets a value indicating whether the fill color was calculated successfully.
        /// </summary>
        internal void SetSucceeded(bool value)
        {
            m_Succeeded = value;
        }

        /// <summary>
        /// Gets the fill color.
        /// </summary>
        internal ulong GetFillColor()
        {
            return m_FillColor;
        }

        /// <summary>
        /// Sets the fill color.
        /// </summary>
        internal void SetFillColor(ulong value)
        {
            // Has a lasting effect only while m_Initialized is true; otherwise the next Process
            // call overwrites it with a computed color.
            m_FillColor = value;
        }

        /// <summary>
        /// Gets the fill value (palette index or bit value).
        /// </summary>
        internal byte GetFillValue()
        {
            return m_FillValue;
        }

        /// <summary>
        /// Sets the fill value (palette index or bit value).
        /// </summary>
        internal void SetFillValue(byte value)
        {
            // Same rule as SetFillColor: a later first-time computation in Process replaces this
            // value.
            m_FillValue = value;
        }

        #endregion


        #region Methods

        internal override AcquiredImageProcessingAction GetAction()
        {
            return AcquiredImageProcessingAction.Despeckle;
        }

        internal override bool Process(ImageInfo imageInfo, byte[] palette, ref byte[] imageData)
        {
            // A false result from the progress report stops the work before anything else is done.
            if (!ReportProgress(0f, true))
            {
                OnProcessed();
                return false;
            }

            // The fill color is computed only once per instance. TryConvertPixelsAlt sets both the
            // packed color and the fill value from this image, its palette and its pixels.
            if (!m_Initialized)
            {
                m_Initialized = true;
                m_Succeeded = TryConvertPixelsAlt(imageInfo, palette, imageData, out m_FillColor, out m_FillValue);
            }

            // Without a fill color nothing can be compared or painted, so the image is returned
            // unchanged.
            if (!m_Succeeded)
            {
                ReportProgress(100f, false);
                return false;
            }

            // A new zeroed mask on every call, so no labels carry over from an earlier image.
            temp_image = new byte[imageInfo.Width * imageInfo.Height];
            // FindBlobs caps a blob at 2000 entries, and Fill_blob lists only MEDIUM or BACKGROUND
            // blobs, which the size limits keep below 100 and 3000 pixels.
            temp_image_list = new int[4000];

            bool success = false;
            // A bit count with no case here leaves success false, and the image is returned
            // unchanged.
            switch (imageInfo.BitCount)
            {
                case 1:
                    success = FilterBpp1(imageInfo, palette, ref imageData);
                    break;
                case 4:
                    success = FilterBpp4(imageInfo, palette, ref imageData);
                    break;
                case 8:
                    success = FilterBpp8(imageInfo, palette, ref imageData);
                    break;
                case 16:
                    success = FilterBpp16(imageInfo, ref imageData);
                    break;
                case 24:
                case 32:
                    // Both depths share one routine that steps 3 or 4 bytes per pixel.
                    success = FilterBpp24And32(imageInfo, ref imageData);
                    break;
                case 48:
                    success = FilterBpp48(imageInfo, ref imageData);
                    break;
            }

            // m_Succeeded is always true at this point, so any failure of the per-format method,
            // including a progress report that returned false, ends with OnProcessed.
            if (!success && m_Succeeded)
                OnProcessed();
            if (success)
                ReportProgress(100.0f, false);
            return success;
        }

        /// <summary>
        /// Despeckles a 1-bpp image. Pixels whose bit differs from the fill bit form blobs. Removed
        /// blobs get their bits set when m_FillColor is nonzero, or cleared when it is zero.
        /// </summary>
        private bool FilterBpp1(ImageInfo imageInfo, byte[] palette, ref byte[] imageData)
        {
            // Moves the fill bit to the top of a byte so it can be compared with val & 0x80. A
            // fill value of 1 gives 0x80, and 0 gives 0.
            int m_blackleft = m_FillValue << 7;
            if (!ReportProgress(10, true))
                return false;

            SetSourceInfo(imageInfo);

            // Whole bytes per row and leftover pixels; a width of 13 gives 1 whole byte and 5
            // leftover pixels.
            int excess = SourceWidth % 8;
            int width = SourceWidth >> 3;

            int val, i, xx;
            int dest_index = 0, buf_index = 0, source_index = 0;
            for (int yy = 0; yy < SourceHeight; ++yy)
            {
                //Convert image values to image mask
                for (xx = 0; xx < width; ++xx)
                {
                    val = imageData[source_index + xx];

                    // Bits are read most significant first, so bit 7 is the leftmost pixel and
                    // each shift brings the next pixel to 0x80. buf_index advances once per pixel,
                    // which keeps the mask unpadded.
                    for (i = 0; i < 8; ++i)
                    {
                        if ((val & 0x80) != m_blackleft)
                            temp_image[buf_index] = DESPECKLE_WHITE;

                        val <<= 1;
                        buf_index++;
                    }
                }

                if (excess > 0)
                {
                    val = imageData[source_index + xx];
                    // The last byte of a row holds only excess valid pixels in its high bits. For
                    // example, with a width of 13, excess is 5, and the most significant bit already
                    // holds pixel 8, so the MSB-first loop reads pixel 8 first.

                    for (i = 0; i < excess; ++i)
                    {
                        if ((val & 0x80) != m_blackleft)
                            temp_image[buf_index] = DESPECKLE_WHITE;

                        val <<= 1;
                        buf_index++;
                    }
                }

                // The row start moves by the padded stride, not by the bytes actually read, so
                // padding at the end of each row is skipped.
                source_index += SourceStride;
            }

            if (!ReportProgress(20, true))
                return false;

            //Despeckle image
            Despeckle();

            if (!ReportProgress(30, true))
                return false;

            // Convert back the image mask to an image of palette type
            byte[] Pixel = new byte[8];
            // Pixel[t] is the mask for pixel t of a byte, most significant first: Pixel[0] = 0x80
            // down to Pixel[7] = 0x01. TestPixel holds their complements and is used for clearing.
            int Value = 7;
            int offset = 0;
            while (Value >= 0)
            {
                Pixel[offset] = (byte)(1 << Value);
                Value--;
                offset++;
            }
            byte[] TestPixel = new byte[8];
            for (int t = 0; t < 8; ++t)
            {
                TestPixel[t] = (byte)(0xff ^ Pixel[t]);
            }

            int xx2;
            dest_index = 0;
            // Each row adds 30 / SourceHeight, so this pass moves progress from 30 to 60. Any
            // pixels already written stay changed if a report stops the loop.
            float utemp = 30;
            float u_prog = 30f / SourceHeight;         // progress updates
            buf_index = 0;
            for (int yy = 0; yy < SourceHeight; ++yy)
            {
                // Whether to set or clear depends on the whole fill color being nonzero, not on
                // m_FillValue. For x = 10 the byte is 10 >> 3 = 1 and the mask is Pixel[10 & 7] =
                // 0x20.
                if (m_FillColor != 0)
                {
                    for (xx = 0; xx < SourceWidth; ++xx)			// set this color
                    {
                        if (temp_image[buf_index] == DESPECKLE_DARK)
                        {
                            xx2 = xx >> 3;
                            val = xx & 7;
                            imageData[dest_index + xx2] |= Pixel[val];
                        }
                        buf_index++;
                    }
                }
                else
                {
                    for (xx = 0; xx < SourceWidth; ++xx)
                    {
                        if (temp_image[buf_index] == DESPECKLE_DARK)
                        {
                            xx2 = xx >> 3;
                            val = xx & 7;
                            imageData[dest_index + xx2] &= TestPixel[val];
                        }
                        buf_index++;
                    }
                }

                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;

                dest_index += SourceStride;
            }

            if (!ReportProgress(60, true))
                return false;

            int blob_index, xoff, ii, yy2;

            // Handle medium sized dots
            if (m_Diameter_size != 0)
            {
                // Runs only for a nonzero cluster radius. Progress restarts at 60 and rises by 20
                // / SourceHeight per row.
                utemp = 60;
                u_prog = 20f / SourceHeight;
                blob_index = 0;
                bool inset;

                for (int YY = 0; YY < SourceHeight; ++YY)
                {
                    for (xx = 0; xx < SourceWidth; ++xx)
                    {
                        // Each MEDIUM pixel found in row-major order starts a dot. Fill_blob
                        // relabels the whole 8-connected dot as WINDOWED, so its other pixels no
                        // longer match and each dot is handled once.
                        if (temp_image[blob_index] == DESPECKLE_MEDIUM)	// dot is found
                        {
                            // remove it
                            m_Count = 0;
                            Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_MEDIUM);	// erase it from image mask

                            // if the dot is by an edge, ignore it
                            inset = false;
                            // The dot is kept if any of its pixels has a BLACK or BACKGROUND pixel
                            // within m_Diameter_size; the search stops at the first such pixel.
                            // This pass runs before the background pass, which relabels BACKGROUND
                            // blobs as WINDOWED and would hide them from IsInset.
                            for (ii = 0; ii < m_Count; ++ii)
                            {
                                xx2 = temp_image_list[ii] % SourceWidth;
                                yy2 = temp_image_list[ii] / SourceWidth;
                                inset = IsInset(xx2, yy2, SourceWidth, SourceHeight);
                                if (inset)
                                    break;
                            }

                            if (!inset)
                            {
                                for (ii = 0; ii < m_Count; ++ii)			// set to background
                                {
                                    xx2 = temp_image_list[ii] % SourceWidth;
                                    // The mask row is multiplied by SourceStride to address
                                    // imageData; x >> 3 and x & 7 pick the byte and bit as in the
                                    // DARK pass.
                                    yy2 = (temp_image_list[ii] / SourceWidth) * SourceStride;
                                    xoff = xx2 >> 3;
                                    val = xx2 & 7;
                                    if (m_FillColor != 0)
                                        imageData[yy2 + xoff] |= Pixel[val];	// set pixel
                                    else
                                        imageData[yy2 + xoff] &= TestPixel[val];	// set pixel
                                }
                            }
                        }
                        blob_index++;
                    }

                    // update the progress indicator
                    utemp += u_prog;
                    if (!ReportProgress(utemp, true))
                        return false;
                }
            }

            if (!ReportProgress(80, true))
                return false;

            utemp = 80;
            u_prog = 20f / SourceHeight;

            blob_index = 0;
            // Here inset means the blob touches the border: any pixel in the first or last row or
            // column. Only those blobs are painted, and blobs wholly inside the image keep their
            // pixels.
            for (int YY = 0; YY < SourceHeight; ++YY)					// search for background dots
            {
                for (xx = 0; xx < SourceWidth; ++xx)						// using blobs
                {
                    if (temp_image[blob_index] == DESPECKLE_BACKGROUND)			// background found
                    {
                        m_Count = 0;
                        Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_BACKGROUND);		// erase it from image mask

                        // if the dot is by an edge, whiteout it
                        bool inset = false;
                        for (ii = 0; ii < m_Count; ++ii)
                        {
                            xx2 = temp_image_list[ii] % SourceWidth;
                            yy2 = temp_image_list[ii] / SourceWidth;
                            if (xx2 == 0 || xx2 == SourceWidth - 1 || yy2 == 0 || yy2 == SourceHeight - 1)
                            {
                                inset = true;
                                break;
                            }
                        }

                        // The whole blob is painted, including its pixels away from the border.
                        if (inset)
                        {
                            for (ii = 0; ii < m_Count; ++ii)			// set to background
                            {
                                xx2 = temp_image_list[ii] % SourceWidth;
                                yy2 = (temp_image_list[ii] / SourceWidth) * SourceStride;
                                xoff = xx2 >> 3;
                                val = xx2 & 7;
                                if (m_FillColor != 0)
                                    imageData[yy2 + xoff] |= Pixel[val];	// set pixel to lightest. background
                                else
                                    imageData[yy2 + xoff] &= TestPixel[val];	// set pixel
                            }
                        }
                    }

                    blob_index++;
                }

                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Despeckles a 4-bpp palette image. A pixel counts as fill when its palette color matches
        /// the fill entry in the top five bits of each of the entry's first three bytes.
        /// </summary>
        private bool FilterBpp4(ImageInfo imageInfo, byte[] palette, ref byte[] imageData)
        {
            if (!ReportProgress(10, true))
                return false;

            SetSourceInfo(imageInfo);

            // Palette entries are four bytes each, so the fill entry starts at m_FillValue * 4.
            int pal_index = m_FillValue << 2;
            int pal_R = palette[pal_index] >> 3;
            int pal_G = palette[pal_index + 1] >> 3;
            int pal_B = palette[pal_index + 2] >> 3;

            // matchTable[j] is true when entry j matches the fill entry after dropping three low
            // bits per byte. Bytes 0xF8 and 0xFF both give 31 and match; 0xF7 gives 30 and does
            // not. Because colors are compared rather than indices, other entries with the same
            // color also count as fill.
            bool[] matchTable = new bool[16];
            for (int i = 0, j = 0; i < palette.Length; i += 4, ++j)
            {
                matchTable[j] = (pal_R == palette[i] >> 3 && pal_G == palette[i + 1] >> 3 && pal_B == palette[i + 2] >> 3);
            }

            // Two pixels per byte, high nibble first. An odd width leaves one pixel in the high
            // nibble of the last byte, and only that nibble is read.
            int excess = SourceWidth % 2;
            int width = SourceWidth >> 1;

            int val, pal_val, xx;

            int dest_index = 0, source_index = 0;
            for (int YY = 0; YY < SourceHeight; ++YY)
            {
                for (xx = 0; xx < width; ++xx)
                {
                    val = imageData[source_index + xx];

                    for (int i = 0; i < 2; ++i)
                    {
                        // The high nibble is the current pixel; shifting val by 4 brings the low
                        // nibble up for the second pass of the loop.
                        pal_val = (val & 0xf0) >> 4;

                        if (!matchTable[pal_val])
                            temp_image[dest_index] = DESPECKLE_WHITE;

                        val <<= 4;
                        dest_index++;
                    }
                }

                if (excess > 0)
                {
                    val = imageData[source_index + xx];
                    pal_val = (val & 0xf0) >> 4;

                    if (!matchTable[pal_val])
                        temp_image[dest_index] = DESPECKLE_WHITE;
                    dest_index++;
                }

                source_index += SourceStride;
            }

            if (!ReportProgress(20, true))
                return false;

            //Despeckle image
            Despeckle();

            if (!ReportProgress(30, true))
                return false;

            int offset;
            int dest_index2 = 0;
            int buf_index2 = 0;
            float utemp = 30;
            float u_prog = 30f / SourceHeight;         // progress updates
            for (int yy = 0; yy < SourceHeight; ++yy)
            {
                for (xx = 0; xx < SourceWidth; ++xx)
                {
                    if (temp_image[buf_index2] == DESPECKLE_DARK)
                    {
                        // Even x is the high nibble and odd x the low one. For x = 5 the byte is
                        // dest_index2 + 2, its low nibble gets m_FillValue and its high nibble is
                        // kept.
                        offset = dest_index2 + (xx >> 1);

                        if ((xx % 2) == 0)
                            imageData[offset] = (byte)(m_FillValue << 4 | imageData[offset] & 0x0f);
                        else
                            imageData[offset] = (byte)(imageData[offset] & 0xf0 | m_FillValue);
                    }
                    buf_index2++;
                }

                // update the progress indicator
                utemp += u_prog;

                if (!ReportProgress(utemp, true))
                    return false;

                dest_index2 += SourceStride;
            }

            if (!ReportProgress(60, true))
                return false;

            // Handle medium sized dots
            if (m_Diameter_size != 0)
            {
                // Same rule as the 1-bpp medium pass: a dot is painted only when none of its
                // pixels has a BLACK or BACKGROUND pixel within the cluster radius.
                utemp = 60;
                u_prog = 20f / SourceHeight;

                int xx2, yy2, blob_index = 0;

                for (int YY = 0; YY < SourceHeight; ++YY)
                {
                    for (xx = 0; xx < SourceWidth; ++xx)
                    {
                        if (temp_image[blob_index] == DESPECKLE_MEDIUM)	// dot is found
                        {
                            // remove it
                            m_Count = 0;
                            Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_MEDIUM);	// erase it from image mask

                            // if the dot is by an edge, ignore it
                            bool inset = false;
                            for (int ii = 0; ii < m_Count; ++ii)
                            {
                                xx2 = temp_image_list[ii] % SourceWidth;
                                yy2 = temp_image_list[ii] / SourceWidth;
                                inset = IsInset(xx2, yy2, SourceWidth, SourceHeight);
                                if (inset)
                                    break;
                            }

                            if (!inset)
                            {
                                for (int ii = 0; ii < m_Count; ++ii)			// set to background
                                {
                                    xx2 = temp_image_list[ii] % SourceWidth;
                                    yy2 = (temp_image_list[ii] / SourceWidth) * SourceStride;

                                    // The row start uses SourceStride, and x >> 1 picks the byte
                                    // that holds the pixel's nibble.
                                    offset = yy2 + (xx2 >> 1);

                                    if ((xx2 % 2) == 0)
                                        imageData[offset] = (byte)(m_FillValue << 4 | imageData[offset] & 0x0f);
                                    else
                                        imageData[offset] = (byte)(imageData[offset] & 0xf0 | m_FillValue);
                                }
                            }
                        }
                        blob_index++;
                    }
                    // update the progress indicator
                    utemp += u_prog;

                    if (!ReportProgress(utemp, true))
                        return false;
                }
            }

            if (!ReportProgress(80, true))
                return false;

            utemp = 80;
            u_prog = 20f / SourceHeight;

            int blob_index2 = 0;
            // Background pass: blobs with a pixel on the image border get the fill index in every
            // nibble; the others stay.
            for (int YY = 0; YY < SourceHeight; ++YY)					// search for background dots
            {
                for (xx = 0; xx < SourceWidth; ++xx)					// using blobs
                {
                    if (temp_image[blob_index2] == DESPECKLE_BACKGROUND)			// background found
                    {
                        m_Count = 0;
                        Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_BACKGROUND);		// erase it from image mask

                        // if the dot is by an edge, whiteout it
                        bool inset = false;
                        for (int ii = 0; ii < m_Count; ++ii)
                        {
                            int xx2 = temp_image_list[ii] % SourceWidth;
                            int yy2 = temp_image_list[ii] / SourceWidth;

                            if (xx2 == 0 || xx2 == SourceWidth - 1 || yy2 == 0 || yy2 == SourceHeight - 1)
                            {
                                inset = true;
                                break;
                            }
                        }

                        if (inset)
                        {
                            for (int ii = 0; ii < m_Count; ++ii)			// set to background
                            {
                                int xx2 = temp_image_list[ii] % SourceWidth;
                                int yy2 = (temp_image_list[ii] / SourceWidth) * SourceStride;

                                offset = yy2 + (xx2 >> 1);

                                if ((xx2 % 2) == 0)
                                    imageData[offset] = (byte)(m_FillValue << 4 | imageData[offset] & 0x0f);
                                else
                                    imageData[offset] = (byte)(imageData[offset] & 0xf0 | m_FillValue);
                            }
                        }
                    }
                    blob_index2++;
                }
                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Despeckles an 8-bpp palette image with one byte per pixel, using the same palette color
        /// match as FilterBpp4.
        /// </summary>
        private bool FilterBpp8(ImageInfo imageInfo, byte[] palette, ref byte[] imageData)
        {
            if (!ReportProgress(10, true))
                return false;

            SetSourceInfo(imageInfo);

            int pal_index = m_FillValue << 2;
            byte pal_R = (byte)(palette[pal_index] >> 3);
            byte pal_G = (byte)(palette[pal_index + 1] >> 3);
            byte pal_B = (byte)(palette[pal_index + 2] >> 3);

            // 256 entries cover every byte value. Entries past the end of the palette stay false,
            // so pixels that use them count as non-fill.
            bool[] matchTable = new bool[256];
            for (int i = 0, j = 0; i < palette.Length; i += 4, ++j)
            {
                matchTable[j] = (pal_R == palette[i] >> 3 && pal_G == palette[i + 1] >> 3 && pal_B == palette[i + 2] >> 3);
            }

            int rowOffset;
            int val;
            int dest_index = 0;
            for (int YY = 0; YY < SourceHeight; ++YY)
            {
                // Rows start at SourceStride * YY so padding is skipped, while dest_index stays
                // unpadded.
                rowOffset = SourceStride * YY;

                for (int xx = 0; xx < SourceWidth; ++xx)
                {
                    val = imageData[rowOffset++];

                    if (!matchTable[val])
                        temp_image[dest_index] = DESPECKLE_WHITE;

                    ++dest_index;
                }
            }

            if (!ReportProgress(20, true))
                return false;

            //Despeckle image
            Despeckle();

            if (!ReportProgress(30, true))
                return false;

            int dest_index2 = 0, source_index2 = 0;
            float utemp = 30;
            float u_prog = 30f / SourceHeight;         // progress updates
            for (int yy = 0; yy < SourceHeight; ++yy)
            {
                for (int xx = 0; xx < SourceWidth; ++xx)
                {
                    // DARK pixels get the fill palette index directly.
                    if (temp_image[source_index2] == DESPECKLE_DARK)
                        imageData[dest_index2 + xx] = m_FillValue;

                    source_index2++;
                }

                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;

                dest_index2 += SourceStride;
            }

            if (!ReportProgress(60, true))
                return false;

            int rowOffset2;

            // Handle medium sized dots
            if (m_Diameter_size != 0)
            {
                // Medium dots with no BLACK or BACKGROUND pixel within the radius get the fill
                // index. Each mask offset is split into x and y, and y is rescaled by
                // SourceStride.
                utemp = 60;
                u_prog = 20f / SourceHeight;

                int medium_index = 0;

                for (int YY = 0; YY < SourceHeight; ++YY)
                {
                    for (int xx = 0; xx < SourceWidth; ++xx)
                    {
                        if (temp_image[medium_index] == DESPECKLE_MEDIUM)	// dot is found
                        {
                            // remove it
                            m_Count = 0;
                            Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_MEDIUM);	// erase it from image mask

                            // if the dot is by an edge, ignore it
                            bool inset = false;
                            for (int ii = 0; ii < m_Count; ++ii)
                            {
                                int xx2 = temp_image_list[ii] % SourceWidth;
                                int yy2 = temp_image_list[ii] / SourceWidth;
                                inset = IsInset(xx2, yy2, SourceWidth, SourceHeight);
                                if (inset)
                                    break;
                            }

                            if (!inset)
                            {
                                for (int ii = 0; ii < m_Count; ++ii)			// set to background
                                {
                                    int xx2 = temp_image_list[ii] % SourceWidth;
                                    int yy2 = (temp_image_list[ii] / SourceWidth) * SourceStride;

                                    rowOffset2 = yy2 + xx2;

                                    imageData[rowOffset2] = m_FillValue;
                                }
                            }
                        }
                        medium_index++;
                    }

                    // update the progress indicator
                    utemp += u_prog;
                    if (!ReportProgress(utemp, true))
                        return false;
                }
            }

            if (!ReportProgress(80, true))
                return false;

            utemp = 80;
            u_prog = 20f / SourceHeight;

            int blob_index = 0;
            // Background pass: every pixel of a border-touching BACKGROUND blob gets the fill
            // index.
            for (int YY = 0; YY < SourceHeight; ++YY)					// search for background dots
            {
                for (int xx = 0; xx < SourceWidth; ++xx)					// using blobs
                {
                    if (temp_image[blob_index] == DESPECKLE_BACKGROUND)			// background found
                    {
                        m_Count = 0;
                        Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_BACKGROUND);		// erase it from image mask

                        // if the dot is by an edge, whiteout it
                        bool inset = false;
                        for (int ii = 0; ii < m_Count; ++ii)
                        {
                            int xx2 = temp_image_list[ii] % SourceWidth;
                            int yy2 = temp_image_list[ii] / SourceWidth;
                            if (xx2 == 0 || xx2 == SourceWidth - 1 || yy2 == 0 || yy2 == SourceHeight - 1)
                            {
                                inset = true;
                                break;
                            }
                        }

                        if (inset)
                        {
                            for (int ii = 0; ii < m_Count; ++ii)			// set to background
                            {
                                int xx2 = temp_image_list[ii] % SourceWidth;
                                int yy2 = (temp_image_list[ii] / SourceWidth) * SourceStride;

                                imageData[yy2 + xx2] = m_FillValue;
                            }
                        }
                    }
                    blob_index++;
                }
                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Despeckles a 16-bpp image with one little-endian 16-bit sample per pixel, comparing
        /// samples with the fill after scaling both to 8 bits.
        /// </summary>
        private bool FilterBpp16(ImageInfo imageInfo, ref byte[] imageData)
        {
            if (!ReportProgress(10, true))
                return false;

            SetSourceInfo(imageInfo);

            // backgroundR and backgroundG are the low and high bytes of the fill color's low 16
            // bits and are written back unchanged. backgroundB is that 16-bit value scaled to
            // 0..255; a fill of 0x8000 gives 255 * 32768 / 65535, about 127.5, stored as 127.
            byte backgroundR = (byte)m_FillColor,
            backgroundG = (byte)(m_FillColor >> 8),
            backgroundB = (byte)(255.0f * (m_FillColor & 0xffff) / 65535.0f);

            // Top five bits of the scaled fill; 127 >> 3 gives 15.
            int pal_R = backgroundB >> 3;

            int val;
            byte tmp_val;

            int dest_index = 0;
            for (int YY = 0; YY < SourceHeight; ++YY)
            {
                int rowOffset = SourceStride * YY;

                int xOffset = 0;

                for (int xx = 0; xx < SourceWidth; ++xx)
                {
                    val = imageData[rowOffset + xOffset] | imageData[rowOffset + xOffset + 1] << 8;

                    // A sample matches when its scaled value has the same top five bits. 0x7C00
                    // scales to about 123.5, stored as 123, and 123 >> 3 = 15 matches the fill
                    // from the example above.
                    tmp_val = (byte)(255.0f * val / 65535.0f);

                    if (pal_R != tmp_val >> 3)
                        temp_image[dest_index] = DESPECKLE_WHITE;

                    xOffset += 2;
                    dest_index++;
                }
            }

            if (!ReportProgress(20, true))
                return false;

            //Despeckle image
            Despeckle();

            if (!ReportProgress(30, true))
                return false;

            int dest_index2 = 0, source_index2 = 0;
            float utemp = 30;
            float u_prog = 30f / SourceHeight;         // progress updates
            int rowOffset2, xOffset2;
            for (int yy = 0; yy < SourceHeight; ++yy)
            {
                rowOffset2 = dest_index2;
                xOffset2 = 0;

                for (int xx = 0; xx < SourceWidth; ++xx)
                {
                    // Both bytes of a DARK pixel get the fill's 16-bit value, low byte first.
                    if (temp_image[source_index2] == DESPECKLE_DARK)
                    {
                        imageData[rowOffset2 + xOffset2] = backgroundR;
                        imageData[rowOffset2 + xOffset2 + 1] = backgroundG;
                    }
                    source_index2++;
                    xOffset2 += 2;
                }

                // update the progress indicator
                utemp += u_prog;

                if (!ReportProgress(utemp, true))
                    return false;

                dest_index2 += SourceStride;
            }

            if (!ReportProgress(60, true))
                return false;

            // Handle medium sized dots
            if (m_Diameter_size != 0)
            {
                // Medium pass: dots with no BLACK or BACKGROUND pixel within the radius get the
                // two fill bytes.
                utemp = 60;
                u_prog = 20f / SourceHeight;

                int blob_index = 0, xx2, yy2;

                for (int YY = 0; YY < SourceHeight; ++YY)
                {
                    for (int xx = 0; xx < SourceWidth; ++xx)
                    {
                        if (temp_image[blob_index] == DESPECKLE_MEDIUM)	// dot is found
                        {
                            // remove it
                            m_Count = 0;
                            Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_MEDIUM);	// erase it from image mask

                            // if the dot is by an edge, ignore it
                            bool inset = false;
                            for (int ii = 0; ii < m_Count; ++ii)
                            {
                                xx2 = temp_image_list[ii] % SourceWidth;
                                yy2 = temp_image_list[ii] / SourceWidth;
                                inset = IsInset(xx2, yy2, SourceWidth, SourceHeight);
                                if (inset)
                                    break;
                            }

                            if (!inset)
                            {
                                for (int ii = 0; ii < m_Count; ++ii)			// set to background
                                {
                                    xx2 = temp_image_list[ii] % SourceWidth;
                                    rowOffset2 = (temp_image_list[ii] / SourceWidth) * SourceStride;

                                    // Two bytes per pixel, so x is doubled to get the byte offset
                                    // within the row.
                                    xOffset2 = xx2 << 1;

                                    imageData[rowOffset2 + xOffset2] = backgroundR;
                                    imageData[rowOffset2 + xOffset2 + 1] = backgroundG;
                                }
                            }
                        }
                        blob_index++;
                    }
                    // update the progress indicator
                    utemp += u_prog;
                    if (!ReportProgress(utemp, true))
                        return false;
                }
            }

            if (!ReportProgress(80, true))
                return false;

            utemp = 80;
            u_prog = 20f / SourceHeight;

            int blob_index2 = 0;
            // Background pass: BACKGROUND blobs touching the border get both fill bytes in each
            // pixel.
            for (int YY = 0; YY < SourceHeight; ++YY)					// search for background dots
            {
                for (int xx = 0; xx < SourceWidth; ++xx)						// using blobs
                {
                    if (temp_image[blob_index2] == DESPECKLE_BACKGROUND)			// background found
                    {
                        m_Count = 0;
                        Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_BACKGROUND);		// erase it from image mask

                        // if the dot is by an edge, whiteout it
                        bool inset = false;
                        for (int ii = 0; ii < m_Count; ++ii)
                        {
                            int xx2 = temp_image_list[ii] % SourceWidth;
                            int yy2 = temp_image_list[ii] / SourceWidth;
                            if (xx2 == 0 || xx2 == SourceWidth - 1 || yy2 == 0 || yy2 == SourceHeight - 1)
                            {
                                inset = true;
                                break;
                            }
                        }

                        if (inset)
                        {
                            for (int ii = 0; ii < m_Count; ++ii)			// set to background
                            {
                                int xx2 = temp_image_list[ii] % SourceWidth;
                                int rowOffset3 = (temp_image_list[ii] / SourceWidth) * SourceStride;

                                int xOffset3 = xx2 * 2;

                                imageData[rowOffset3 + xOffset3] = backgroundR;
                                imageData[rowOffset3 + xOffset3 + 1] = backgroundG;
                            }
                        }
                    }
                    blob_index2++;
                }
                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Despeckles 24- and 32-bpp images. Only the first three bytes of each pixel are compared
        /// and written, so a fourth byte keeps its value.
        /// </summary>
        private bool FilterBpp24And32(ImageInfo imageInfo, ref byte[] imageData)
        {
            SetSourceInfo(imageInfo);

            int rowOffset;
            // Bytes per pixel: 3 for 24 bpp, 4 for 32 bpp.
            int bpp = imageInfo.BitCount >> 3;

            if (!ReportProgress(10, true))
                return false;

            // The three bytes compared and written come from bits 32-39, 16-23 and 0-7 of
            // m_FillColor, for pixel bytes 0, 1 and 2.
            byte pal_B = (byte)(m_FillColor >> 32 & 0xff);
            byte pal_G = (byte)(m_FillColor >> 16 & 0xff);
            byte pal_R = (byte)(m_FillColor & 0xff);

            // A pixel matches the fill only when ColorHelper.GetHighMask gives the same result for
            // each of its three bytes as for the matching fill byte; any difference marks it for
            // the blob search.
            int BlueMask = ColorHelper.GetHighMask(pal_B);
            int GreenMask = ColorHelper.GetHighMask(pal_G);
            int RedMask = ColorHelper.GetHighMask(pal_R);

            int xOffset, offset;
            int dest_index = 0, source_index = 0;
            for (int YY = 0; YY < SourceHeight; ++YY)
            {
                rowOffset = YY * SourceStride;

                xOffset = 0;

                // xx counts bytes and only bounds the loop at SourceWidth pixels; xOffset is the
                // byte position within the row.
                for (int xx = 0; xx < SourceWidth*bpp; xx += bpp)
                {
                    offset = rowOffset + xOffset;
                    if ((ColorHelper.GetHighMask(imageData[offset]) != BlueMask) ||
                    (ColorHelper.GetHighMask(imageData[offset + 1]) != GreenMask) ||
                    (ColorHelper.GetHighMask(imageData[offset + 2]) != RedMask))
                    {
                        temp_image[dest_index] = DESPECKLE_WHITE; // remember this location
                    }
                    xOffset += bpp;
                    ++dest_index;
                }
            }

            if (!ReportProgress(20, true))
                return false;

            //Despeckle image
            Despeckle();

            if (!ReportProgress(30, true))
                return false;

            // Convert back the image mask to an image

            source_index = 0;
            float utemp = 30;
            float u_prog = 30f / SourceHeight;         // progress updates

            for (int yy = 0; yy < SourceHeight; ++yy)
            {
                rowOffset = yy * SourceStride;

                xOffset = 0;

                for (int xx = 0; xx < SourceWidth*bpp; xx += bpp)
                {
                    offset = rowOffset + xOffset;
                    // DARK pixels get the three fill bytes.
                    if (temp_image[source_index] == DESPECKLE_DARK)							// set pixel to dark
                    {
                        imageData[offset] = pal_B;
                        imageData[offset + 1] = pal_G;
                        imageData[offset + 2] = pal_R;
                    }
                    xOffset += bpp;
                    ++source_index;
                }

                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;

            }

            if (!ReportProgress(60, true))
                return false;

            // Handle medium sized dots
            if (m_Diameter_size != 0)
            {
                // Medium pass: dots with no BLACK or BACKGROUND pixel within the radius get the
                // three fill bytes.
                utemp = 60;
                u_prog = 20f / SourceHeight;

                int blob_index = 0, xoff, yy2;

                for (int yy = 0; yy < SourceHeight; ++yy)
                {
                    for (int xx = 0; xx < SourceWidth; ++xx)
                    {
                        if (temp_image[blob_index] == DESPECKLE_MEDIUM)	// dot is found
                        {
                            // remove it
                            m_Count = 0;
                            Fill_blob(xx, yy, SourceWidth, SourceHeight, DESPECKLE_MEDIUM);	// erase it from image mask

                            // if the dot is by an edge, ignore it
                            bool inset = false;
                            for (int ii = 0; ii < m_Count; ++ii)
                            {
                                xoff = temp_image_list[ii] % SourceWidth;
                                yy2 = temp_image_list[ii] / SourceWidth;
                                inset = IsInset(xoff, yy2, SourceWidth, SourceHeight);
                                if (inset)
                                    break;
                            }

                            if (!inset)
                            {
                                for (int ii = 0; ii < m_Count; ++ii)			// set to background
                                {
                                    // Mask x times bpp plus mask y times SourceStride gives the
                                    // pixel's first byte.
                                    xoff = temp_image_list[ii] % SourceWidth * bpp;
                                    yy2 = temp_image_list[ii] / SourceWidth * SourceStride;

                                    offset = yy2 + xoff;
                                    imageData[offset] = pal_B;
                                    imageData[offset + 1] = pal_G;
                                    imageData[offset + 2] = pal_R;
                                }
                            }
                        }
                        blob_index++;
                    }
                    // update the progress indicator
                    utemp += u_prog;
                    if (!ReportProgress(utemp, true))
                        return false;
                }
            }
            if (!ReportProgress(80, true))
                return false;

            utemp = 80;
            u_prog = 20f / SourceHeight;

            int blob_index2 = 0;
            // Background pass: border-touching BACKGROUND blobs get the three fill bytes.
            for (int YY = 0; YY < SourceHeight; ++YY)					// search for background dots
            {
                for (int xx = 0; xx < SourceWidth; ++xx)						// using blobs
                {
                    if (temp_image[blob_index2] == DESPECKLE_BACKGROUND)			// background found
                    {
                        m_Count = 0;
                        Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_BACKGROUND);		// erase it from image mask

                        // if the dot is by an edge, whiteout it
                        bool inset = false;
                        for (int ii = 0; ii < m_Count; ++ii)
                        {
                            // xOffset and rowOffset are reused here as plain mask x and y, and are
                            // rescaled to bytes only in the painting loop.
                            xOffset = temp_image_list[ii] % SourceWidth;
                            rowOffset = temp_image_list[ii] / SourceWidth;
                            if (xOffset == 0 || xOffset == SourceWidth - 1 || rowOffset == 0 || rowOffset == SourceHeight - 1)
                            {
                                inset = true;
                                break;
                            }
                        }

                        if (inset)
                        {
                            for (int ii = 0; ii < m_Count; ++ii)			// set to background
                            {
                                xOffset = temp_image_list[ii] % SourceWidth * bpp;
                                rowOffset = temp_image_list[ii] / SourceWidth * SourceStride;

                                offset = rowOffset + xOffset;
                                imageData[offset] = pal_B;
                                imageData[offset + 1] = pal_G;
                                imageData[offset + 2] = pal_R;
                            }
                        }
                    }
                    blob_index2++;
                }
                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Despeckles a 48-bpp image with three little-endian 16-bit samples per pixel. Samples are
        /// scaled to 8 bits for matching, and removed pixels get six bytes taken from the fill
        /// color.
        /// </summary>
        private bool FilterBpp48(ImageInfo imageInfo, ref byte[] imageData)
        {
            SetSourceInfo(imageInfo);

            // bpp is 6 bytes per pixel here.
            int bpp = imageInfo.BitCount >> 3;

            if (!ReportProgress(10, true))
                return false;

            // The six bytes written back are bytes 0 to 5 of m_FillColor, lowest first, placed at
            // pixel offsets 0 to 5.
            byte backgroundB = (byte)m_FillColor;
            byte backgroundG = (byte)(m_FillColor >> 8);
            byte backgroundR = (byte)(m_FillColor >> 16);
            byte backgroundAlpha = (byte)(m_FillColor >> 24);
            byte backgroundBlue16 = (byte)(m_FillColor >> 32);
            byte backgroundGreen16 = (byte)(m_FillColor >> 40);

            // Match targets: the first sample is compared with bits 32-39 of the fill, the second
            // with bits 16-23 and the third with bits 0-7, each reduced to its top five bits.
            byte pal_B = (byte)(m_FillColor >> 32 & 0xff);
            byte pal_G = (byte)(m_FillColor >> 16 & 0xff);
            byte pal_R = (byte)(m_FillColor & 0xff);

            byte pal_RShift = (byte)(pal_B >> 3);
            byte pal_GShift = (byte)(pal_G >> 3);
            byte pal_BShift = (byte)(pal_R >> 3);

            int pBlue, pGreen, pRed;
            byte R, G, B;

            int dest_index = 0;
            for (int YY = 0; YY < SourceHeight; ++YY)
            {
                int rowOffset = SourceStride * YY;

                int xOffset = 0;

                for (int xx = 0; xx < SourceWidth; ++xx)
                {
                    pBlue = imageData[rowOffset + xOffset] | imageData[rowOffset + xOffset + 1] << 8;
                    pGreen = imageData[rowOffset + xOffset + 2] | imageData[rowOffset + xOffset + 3] << 8;
                    pRed = imageData[rowOffset + xOffset + 4] | imageData[rowOffset + xOffset + 5] << 8;

                    // Each 16-bit sample is scaled to 0..255 and truncated, so 65535 gives 255 and
                    // 0x8000 gives 127.
                    R = (byte)(255.0f * pBlue / 65535.0f);
                    G = (byte)(255.0f * pGreen / 65535.0f);
                    B = (byte)(255.0f * pRed / 65535.0f);

                    if (pal_RShift != R >> 3 || pal_GShift != G >> 3 || pal_BShift != B >> 3)
                        temp_image[dest_index] = DESPECKLE_WHITE;

                    xOffset += bpp;
                    ++dest_index;
                }
            }

            if (!ReportProgress(20, true))
                return false;

            //Despeckle image
            Despeckle();

            if (!ReportProgress(30, true))
                return false;

            int source_index2 = 0;
            float utemp = 30;
            float u_prog = 30f / SourceHeight;         // progress updates

            for (int yy = 0; yy < SourceHeight; ++yy)
            {
                int rowOffset = yy * SourceStride;

                int xOffset = 0;

                for (int xx = 0; xx < SourceWidth; ++xx)
                {
                    // DARK pixels get all six fill bytes.
                    if (temp_image[source_index2] == DESPECKLE_DARK) // set pixel to dark
                    {
                        imageData[rowOffset + xOffset] = backgroundB;
                        imageData[rowOffset + xOffset + 1] = backgroundG;
                        imageData[rowOffset + xOffset + 2] = backgroundR;
                        imageData[rowOffset + xOffset + 3] = backgroundAlpha;
                        imageData[rowOffset + xOffset + 4] = backgroundBlue16;
                        imageData[rowOffset + xOffset + 5] = backgroundGreen16;
                    }
                    xOffset += bpp;
                    ++source_index2;
                }
                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;
            }

            if (!ReportProgress(60, true))
                return false;

            // Handle medium sized dots
            if (m_Diameter_size != 0)
            {
                // Medium pass: dots with no BLACK or BACKGROUND pixel within the radius get the
                // six fill bytes.
                utemp = 60;
                u_prog = 20f / SourceHeight;

                int xOffset1, yy2, blob_index = 0;
                for (int yy = 0; yy < SourceHeight; ++yy)
                {
                    for (int xx = 0; xx < SourceWidth; ++xx)
                    {
                        if (temp_image[blob_index] == DESPECKLE_MEDIUM)	// dot is found
                        {
                            // remove it
                            m_Count = 0;
                            Fill_blob(xx, yy, SourceWidth, SourceHeight, DESPECKLE_MEDIUM);	// erase it from image mask

                            // if the dot is by an edge, ignore it
                            bool inset = false;
                            for (int ii = 0; ii < m_Count; ++ii)
                            {
                                xOffset1 = temp_image_list[ii] % SourceWidth;
                                yy2 = temp_image_list[ii] / SourceWidth;
                                inset = IsInset(xOffset1, yy2, SourceWidth, SourceHeight);
                                if (inset)
                                    break;
                            }

                            if (!inset)
                            {
                                for (int ii = 0; ii < m_Count; ++ii)			// set to background
                                {
                                    xOffset1 = temp_image_list[ii] % SourceWidth;
                                    yy2 = temp_image_list[ii] / SourceWidth * SourceStride;
                                    // x is taken from the mask offset first and multiplied by bpp
                                    // only afterwards, because the same variable serves as mask x
                                    // and as byte offset.
                                    xOffset1 *= bpp;

                                    imageData[yy2 + xOffset1] = backgroundB;
                                    imageData[yy2 + xOffset1 + 1] = backgroundG;
                                    imageData[yy2 + xOffset1 + 2] = backgroundR;
                                    imageData[yy2 + xOffset1 + 3] = backgroundAlpha;
                                    imageData[yy2 + xOffset1 + 4] = backgroundBlue16;
                                    imageData[yy2 + xOffset1 + 5] = backgroundGreen16;
                                }
                            }
                        }
                        blob_index++;
                    }
                    // update the progress indicator
                    utemp += u_prog;
                    if (!ReportProgress(utemp, true))
                        return false;
                }
            }

            if (!ReportProgress(80, true))
                return false;

            utemp = 80;
            u_prog = 20f / SourceHeight;

            int xx2;
            int blob_index2 = 0;
            // Background pass: border-touching BACKGROUND blobs get the six fill bytes.
            for (int YY = 0; YY < SourceHeight; ++YY)					// search for background dots
            {
                for (int xx = 0; xx < SourceWidth; ++xx)						// using blobs
                {
                    if (temp_image[blob_index2] == DESPECKLE_BACKGROUND)			// background found
                    {
                        m_Count = 0;
                        Fill_blob(xx, YY, SourceWidth, SourceHeight, DESPECKLE_BACKGROUND);		// erase it from image mask

                        // if the dot is by an edge, whiteout it
                        bool inset = false;
                        for (int ii = 0; ii < m_Count; ++ii)
                        {
                            xx2 = temp_image_list[ii] % SourceWidth;
                            int yy2 = temp_image_list[ii] / SourceWidth;
                            if (xx2 == 0 || xx2 == SourceWidth - 1 || yy2 == 0 || yy2 == SourceHeight - 1)
                            {
                                inset = true;
                                break;
                            }
                        }

                        if (inset)
                        {
                            for (int ii = 0; ii < m_Count; ++ii)			// set to background
                            {
                                xx2 = temp_image_list[ii] % SourceWidth;
                                int yy2 = temp_image_list[ii] / SourceWidth * SourceStride;
                                xx2 *= bpp;

                                imageData[yy2 + xx2] = backgroundB;
                                imageData[yy2 + xx2 + 1] = backgroundG;
                                imageData[yy2 + xx2 + 2] = backgroundR;
                                imageData[yy2 + xx2 + 3] = backgroundAlpha;
                                imageData[yy2 + xx2 + 4] = backgroundBlue16;
                                imageData[yy2 + xx2 + 5] = backgroundGreen16;
                            }
                        }
                    }
                    blob_index2++;
                }
                // update the progress indicator
                utemp += u_prog;
                if (!ReportProgress(utemp, true))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Recursively collects the 8-connected WHITE region containing (x, y). It marks each pixel
        /// RED, counts it in m_Count, records its offset, and sets m_ispeck when a visited pixel
        /// has a BLACK neighbor. Collection stops once the count reaches 2000, which also bounds
        /// the recursion depth. The rest of such a region stays WHITE and borders the part just
        /// classed BLACK, so a later Despeckle scan picks it up and classes it BLACK too.
        /// </summary>
        private void FindBlobs(int x, int y, int width, int height)
        {
            if (m_Count == 2000)
                return;

            m_Count++;
            int tempOffset = y * width + x;
            // Marking the pixel before checking its neighbors keeps the recursion from coming back
            // to it.
            temp_image[tempOffset] = RED;

            if (m_Count <= 4000)
                temp_image_list[m_Count - 1] = tempOffset;

            byte comp;

            // Neighbors are checked in the order up-left, up, left, up-right, right, down-left,
            // down, down-right, each only when inside the image. A BLACK neighbor means the blob
            // touches a blob already kept.
            if (x > 0 && y > 0)
            {
                comp = temp_image[tempOffset - width - 1];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x - 1, y - 1, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }

            if (m_Count == 4000)
                return;

            if (y > 0)
            {
                comp = temp_image[tempOffset - width];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x, y - 1, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }

            if (m_Count == 4000)
                return;

            if (x > 0)
            {
                comp = temp_image[tempOffset - 1];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x - 1, y, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }

            if (m_Count == 4000)
                return;

            if (x < width - 1 && y > 0)
            {
                comp = temp_image[tempOffset - width + 1];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x + 1, y - 1, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }

            if (m_Count == 4000)
                return;

            if (x < width - 1)
            {
                comp = temp_image[tempOffset + 1];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x + 1, y, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }

            if (m_Count == 4000)
                return;

            if (x > 0 && y < height - 1)
            {
                comp = temp_image[tempOffset + width - 1];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x - 1, y + 1, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }

            if (m_Count == 4000)
                return;

            if (y < height - 1)
            {
                comp = temp_image[tempOffset + width];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x, y + 1, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }

            if (m_Count == 4000)
                return;

            if (x < width - 1 && y < height - 1)
            {
                comp = temp_image[tempOffset + width + 1];
                if (comp == DESPECKLE_WHITE)
                    FindBlobs(x + 1, y + 1, width, height);
                else if (comp == DESPECKLE_BLACK)
                    m_ispeck = true;
            }
        }

        /// <summary>
        /// Recursively relabels the 8-connected pixels that carry the label find, starting at (x,
        /// y), as WINDOWED. It appends each offset to temp_image_list and increments m_Count. There
        /// is no count cap, so list use and depth follow the region size, which classification kept
        /// below m_Size for MEDIUM and below m_Backgr_size for BACKGROUND.
        /// </summary>
        private void Fill_blob(int x, int y, int width, int height, byte find)
        {

            m_Count++;
            int offset = y * width + x;
            // Relabelling before recursing stops a pixel from being collected twice.
            temp_image[offset] = DESPECKLE_WINDOWED;
            temp_image_list[m_Count - 1] = offset;

            if (x > 0 && temp_image[offset - 1] == find)			// left
                Fill_blob(x - 1, y, width, height, find);

            if (x < width - 1 && temp_image[offset + 1] == find)		// right
                Fill_blob(x + 1, y, width, height, find);

            if (y > 0 && temp_image[offset - width] == find)			// up
                Fill_blob(x, y - 1, width, height, find);

            if (y < height - 1 && temp_image[offset + width] == find)	// down
                Fill_blob(x, y + 1, width, height, find);

            if (x > 0 && y > 0 && temp_image[offset - width - 1] == find)	// left up
                Fill_blob(x - 1, y - 1, width, height, find);

            if (x < width - 1 && y > 0 && temp_image[offset - width + 1] == find)	// right up
                Fill_blob(x + 1, y - 1, width, height, find);

            if (x > 0 && y < height - 1 && temp_image[offset + width - 1] == find)	// left down
                Fill_blob(x - 1, y + 1, width, height, find);

            if (x < width - 1 && y < height - 1 && temp_image[offset + width + 1] == find) // right down
                Fill_blob(x + 1, y + 1, width, height, find);
        }


        /// <summary>
        /// Searches a square around (x, y), clipped to the image; with a radius of 30 at (5, 5) it
        /// scans x and y from 0 to 35. DARK, MEDIUM and WINDOWED labels do not count, so the dot's
        /// own pixels, already WINDOWED, never make it true.
        /// </summary>
        private bool IsInset(int x, int y, int width, int height)
        {
            // look around the specified pixel within m_Diameter_size pixels.
            // If a black or background pixel is found, then return true, otherwise return false.

            int minx = x - m_Diameter_size;
            if (minx < 0)
                minx = 0;

            int maxx = x + m_Diameter_size;
            if (maxx > width - 1)
                maxx = width - 1;

            int miny = y - m_Diameter_size;
            if (miny < 0)
                miny = 0;

            int maxy = y + m_Diameter_size;
            if (maxy > height - 1)
                maxy = height - 1;

            // offset starts at the mask row miny and moves down one unpadded row per y; xx is
            // added for each pixel.
            int offset = miny * width;

            int xx;
            byte comp;
            for (int yy = miny; yy <= maxy; ++yy)
            {
                for (xx = minx; xx <= maxx; ++xx)
                {
                    comp = temp_image[offset + xx];

                    if (comp == DESPECKLE_BLACK || comp == DESPECKLE_BACKGROUND)
                        return true;
                }
                offset += width;
            }
            return false;
        }


        /// <summary>
        /// Classifies the blob FindBlobs just collected, using m_Count and m_ispeck, and writes the
        /// class label over every listed pixel. Capped blobs and blobs touching BLACK stay BLACK;
        /// otherwise the first limit the count is below decides. With the defaults 8, 25 and 400, a
        /// 5-pixel blob is DARK, 20 is MEDIUM, 100 is BACKGROUND and 500 is BLACK.
        /// </summary>
        void FindBlobsSetColor()
        {
            byte color = DESPECKLE_BLACK;

            if (m_Count == 2000 || m_ispeck)
                color = DESPECKLE_BLACK;			// convert blob back to black
            else if (m_Count < s_Size)
                color = DESPECKLE_DARK;				// convert blob to dark
            else if (m_Count < m_Size)
                color = DESPECKLE_MEDIUM;			// convert blob to medium
            else if (m_Count < m_Backgr_size)
                color = DESPECKLE_BACKGROUND;		// convert blob to background level

            for (int i = 0; i < m_Count; ++i)
                temp_image[temp_image_list[i]] = color;
        }


        /// <summary>
        /// Scans the mask in row-major order. At each pixel still WHITE it resets the count and the
        /// black flag, collects that blob and classifies it at once, so later blobs can see the
        /// BLACK labels of earlier ones through m_ispeck.
        /// </summary>
        private void Despeckle()
        {
            int tempOffset = 0;
            for (int y = 0; y < SourceHeight; ++y)
            {
                for (int x = 0; x < SourceWidth; ++x)
                {
                    // 255 is the WHITE label; pixels already in a classified blob carry other
                    // labels and are skipped.
                    if (temp_image[tempOffset] == 255)
                    {
                        m_Count = 0;
                        m_ispeck = false;
                        FindBlobs(x, y, SourceWidth, SourceHeight);
                        FindBlobsSetColor();
                    }
                    ++tempOffset;
                }
            }
        }

        #endregion
    }
}
